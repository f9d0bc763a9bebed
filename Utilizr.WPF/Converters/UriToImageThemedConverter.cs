namespace Utilizr.WPF.Converters
{
    /// <summary>
    /// Holds the theme that themed images are read from.
    /// </summary>
    public class UriToImageThemedConverter
    {
        /// <summary>
        /// Folder prefix of the theme in use, e.g. "Dark/"; null when the plain images are used.
        /// </summary>
        public static string CurrentTheme { get; set; }
    }
}
