using System;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Utilizr.WPF.Util
{
    /// <summary>
    /// Loads the images the application carries as WPF resources.
    /// </summary>
    public static class ResourceHelper
    {
        // Icon names of the licence page's state icon.
        public const string ActivityIcon = "Icons/activity.png";
        public const string LockIcon = "Icons/lock.png";
        public const string ExclamationIcon = "Icons/exclamation.png";

        /// <summary>
        /// The pack URI of an image resource. A path that already is an absolute URI is kept. A
        /// theme prefix (a folder such as "Dark/") goes in front of the path; forceIncludeApp names
        /// the application's assembly in the URI, so it also resolves from other assemblies.
        /// </summary>
        public static Uri GetImageUri(string path, string themePrefix = null, bool forceIncludeApp = false)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            if (Uri.TryCreate(path, UriKind.Absolute, out var absolute) && !absolute.IsFile)
                return absolute;

            var relative = (themePrefix ?? string.Empty) + path.TrimStart('/');
            if (forceIncludeApp)
            {
                var app = Assembly.GetEntryAssembly()?.GetName().Name;
                return new Uri($"pack://application:,,,/{app};component/{relative}", UriKind.Absolute);
            }

            return new Uri($"pack://application:,,,/{relative}", UriKind.Absolute);
        }

        public static ImageSource GetImageSource(string path, string themePrefix = null, bool forceIncludeApp = false)
        {
            var uri = GetImageUri(path, themePrefix, forceIncludeApp);
            if (uri == null)
                return null;

            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = uri;
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            image.Freeze();
            return image;
        }

        /// <summary>
        /// A window icon from an image resource.
        /// </summary>
        public static ImageSource GetIconSource(string path)
        {
            return BitmapFrame.Create(GetImageUri(path, null, true));
        }
    }
}
