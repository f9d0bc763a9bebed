using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Utilizr.Util;

namespace Utilizr.Win.Util
{
    /// <summary>
    /// Loadable whose JSON ships as an embedded resource of the subclass's assembly.
    /// The file at GetLoadPath is read first (an override beside the app), then the resource; with neither, the defaults of a new T are kept.
    /// </summary>
    public abstract class LoadableEmbedded<T> : Loadable<T> where T : LoadableEmbedded<T>, new()
    {
        /// <summary>
        /// Resource name, matched whole or as the end of the manifest name (after the default namespace).
        /// </summary>
        [JsonIgnore]
        public abstract string EmbeddedResourceName { get; }

        protected override string ReadSource()
        {
            return base.ReadSource() ?? ReadEmbeddedResource(typeof(T).Assembly, EmbeddedResourceName);
        }

        private static string ReadEmbeddedResource(Assembly assembly, string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
                return null;

            var names = assembly.GetManifestResourceNames();
            var match = names.FirstOrDefault(n => n == resourceName)
                ?? names.FirstOrDefault(n => n.EndsWith("." + resourceName, StringComparison.OrdinalIgnoreCase));
            if (match == null)
                return null;

            using var stream = assembly.GetManifestResourceStream(match);
            if (stream == null)
                return null;
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
    }
}
