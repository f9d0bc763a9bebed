using System;
using System.IO;
using System.Linq;

namespace Utilizr.Util
{
    /// <summary>
    /// Reads embedded resources (brand images and the like) of the loaded assemblies by name.
    /// </summary>
    public class ResourceLoadable : Loadable<ResourceLoadable>
    {
        /// <summary>
        /// The resource whose manifest name is the name or ends with "." + name; null when there is none.
        /// </summary>
        public MemoryStream Get(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            var resourceName = name.Replace('/', '.').Replace('\\', '.');
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                string match;
                try
                {
                    match = assembly.GetManifestResourceNames().FirstOrDefault(n =>
                        n.Equals(resourceName, StringComparison.OrdinalIgnoreCase) ||
                        n.EndsWith("." + resourceName, StringComparison.OrdinalIgnoreCase));
                }
                catch (Exception)
                {
                    continue;
                }
                if (match == null)
                    continue;

                using var stream = assembly.GetManifestResourceStream(match);
                var copy = new MemoryStream();
                stream.CopyTo(copy);
                copy.Position = 0;
                return copy;
            }
            return null;
        }
    }
}
