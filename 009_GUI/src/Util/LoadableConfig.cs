using Utilizr.Util;

namespace GUI
{
    /// <summary>
    /// Shorthand for the loaded brand configuration.
    /// </summary>
    internal static class LoadableConfig
    {
        public static Brand.Config Instance => Loadable<Brand.Config>.Instance;
    }
}
