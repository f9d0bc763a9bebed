using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Utilizr.WPF.Util
{
    /// <summary>
    /// Reads the icon a program file shows in Explorer.
    /// </summary>
    public static class IconExtractor
    {
        /// <summary>
        /// PNG bytes of the icon of the file at the path (an icon index after a comma is ignored);
        /// when the file has none or cannot be read, the bytes of the fallback image resource.
        /// </summary>
        public static byte[] GetInstallerIcon(string iconDataPath, Uri fallbackImage)
        {
            try
            {
                var path = iconDataPath?.Split(',')[0].Trim().Trim('"');
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    using var icon = Icon.ExtractAssociatedIcon(path);
                    if (icon != null)
                    {
                        var source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                        var encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(source));
                        using var stream = new MemoryStream();
                        encoder.Save(stream);
                        return stream.ToArray();
                    }
                }
            }
            catch (Exception)
            {
                // Unreadable files show the fallback image.
            }

            return ReadResource(fallbackImage);
        }

        private static byte[] ReadResource(Uri uri)
        {
            if (uri == null)
                return null;

            var info = Application.GetResourceStream(uri);
            if (info == null)
                return null;

            using var stream = new MemoryStream();
            info.Stream.CopyTo(stream);
            return stream.ToArray();
        }
    }
}
