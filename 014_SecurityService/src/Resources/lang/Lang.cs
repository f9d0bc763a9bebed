using System.Globalization;
using System.Resources;

namespace SecurityService.Resources.lang
{
    /// <summary>
    /// The service's language strings, read from the embedded Lang.resx for the current UI culture.
    /// </summary>
    internal class Lang
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                _resourceManager ??= new ResourceManager(typeof(Lang).FullName, typeof(Lang).Assembly);
                return _resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string General_InternalError => ResourceManager.GetString(nameof(General_InternalError), Culture);

        internal static string ERROR_OperationFailed => ResourceManager.GetString(nameof(ERROR_OperationFailed), Culture);
    }
}
