using System;
using System.Globalization;
using System.Windows.Data;
using Utilizr.WPF.Util;

namespace Utilizr.WPF.Converters
{
    /// <summary>
    /// Turns an image path into an image from the folder of the current theme.
    /// </summary>
    public class UriToImageThemedConverter : IValueConverter
    {
        /// <summary>
        /// Folder prefix of the theme in use, e.g. "Dark/"; null when the plain images are used.
        /// </summary>
        public static string CurrentTheme { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not string path || path.Length == 0)
                return null;

            try
            {
                return ResourceHelper.GetImageSource(path, CurrentTheme, true);
            }
            catch (Exception)
            {
                return ResourceHelper.GetImageSource(path, null, true);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
