/*
 * One-way binding converter that maps a Browser enum value to that browser's icon image from the
 * brand resources. Converting back is not supported.
 */
using System;
using System.Globalization;
using Ipc.Protos.Browser;
using System.Windows.Data;
using Brand;
using Utilizr;
using Utilizr.WPF.Util;

namespace GUI.Converters
{
    public class BrowserEnumToRawTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Browser browser;
            if (value is Browser)
            {
                browser = (Browser)value;
            }
            else
            {
                // Any value that isn't a Browser, including null, yields an empty string instead
                // of an image, so the binding target gets no icon.
                return string.Empty;
            }

            switch (browser)
            {
                case Browser.Ie:
                    return ResourceHelper.GetImageSource(Res.IeIcon);
                case Browser.Chrome:
                    return ResourceHelper.GetImageSource(Res.ChromeIcon);
                case Browser.Firefox:
                    return ResourceHelper.GetImageSource(Res.FirefoxIcon);
                case Browser.Opera:
                    return ResourceHelper.GetImageSource(Res.OperaIcon);
                case Browser.Edge:
                    return ResourceHelper.GetImageSource(Res.EdgeIcon);
                // A Browser value without its own case also falls back to an empty string.
                default: return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
