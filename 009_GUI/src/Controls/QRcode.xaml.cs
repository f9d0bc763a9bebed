/*
 * Shows a QR code decoded from a base64 string, with translated captions above it. Setting
 * QrCodeBase64 announces QrCodeImage and HasQrCode, and QrCodeImage decodes the string into a
 * BitmapImage on each read, falling back to a blank 100×100 PNG when decoding throws. The control
 * is the data context of its StackPanel, and while it is loaded it re-announces the caption
 * properties whenever the locale changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Utilizr.Globalisation;
using Image = System.Drawing.Image;

namespace GUI.Controls
{
    public partial class QRcode : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Caption objects created once per control; LocaleChanged re-announces them rather than
        /// replacing them.
        /// </summary>
        public ITranslatable Header { get; } = L._I(Tkeys.qr_header, null);
        public ITranslatable SubHeader { get; } = L._I(Tkeys.qr_code_description, null);
        public ITranslatable NoQrCode { get; } = L._I(Tkeys.no_qr_code, null);

        /// <summary>
        /// Default null, so HasQrCode starts false; OnPlatformsChanged runs on each change of the
        /// value.
        /// </summary>
        public static readonly DependencyProperty QrCodeBase64Property = DependencyProperty.Register(nameof(QrCodeBase64), typeof(string), typeof(QRcode), new PropertyMetadata (null, OnPlatformsChanged));

        /// <summary>
        /// Bindings and styles write through SetValue and bypass the CLR setter, so in that path
        /// this callback alone refreshes QrCodeImage and HasQrCode.
        /// </summary>
        static void OnPlatformsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not QRcode control)
                return;

            control?.OnPropertyChanged(nameof(QrCodeImage), nameof(HasQrCode));
        }

        public string QrCodeBase64
        {
            get => (string)GetValue(QrCodeBase64Property);

            set
            {
                // Ordinal comparison returns early for an identical string, and null counts as
                // equal to null.
                if (string.Equals(QrCodeBase64, value, StringComparison.Ordinal))
                    return;

                // SetValue also runs OnPlatformsChanged, so QrCodeImage and HasQrCode are
                // announced there as well as below, and QrCodeBase64 is announced last.
                SetValue(QrCodeBase64Property, value);

                OnPropertyChanged(nameof(QrCodeImage));
                OnPropertyChanged(nameof(HasQrCode));
                OnPropertyChanged(nameof(QrCodeBase64));
            }
        }

        /// <summary>
        /// Default 128.0; the setter skips notification only on an exactly equal double.
        /// </summary>
        public static readonly DependencyProperty QrCodeHeightProperty = DependencyProperty.Register(nameof(QrCodeHeight), typeof(double), typeof(QRcode), new PropertyMetadata(128.0));

        public double QrCodeHeight
        {
            get => (double)GetValue(QrCodeHeightProperty);

            set
            {
                if (QrCodeHeight == value)
                    return;

                SetValue(QrCodeHeightProperty, value);

                OnPropertyChanged(nameof(QrCodeHeight));
            }
        }

        /// <summary>
        /// Mirrors QrCodeHeight: default 128.0, with notification only when the value differs.
        /// </summary>
        public static readonly DependencyProperty QrCodeWidthProperty = DependencyProperty.Register(nameof(QrCodeWidth), typeof(double), typeof(QRcode), new PropertyMetadata(128.0));

        public double QrCodeWidth
        {
            get => (double)GetValue(QrCodeWidthProperty);

            set
            {
                if (QrCodeWidth == value)
                    return;

                SetValue(QrCodeWidthProperty, value);

                OnPropertyChanged(nameof(QrCodeWidth));
            }
        }

        /// <summary>
        /// Backing field for ShowText, which is a plain property rather than a dependency property;
        /// defaults to true.
        /// </summary>
        private bool _showText = true;

        /// <summary>
        /// Computed on every read, so each PropertyChanged for it makes a binding decode the string
        /// again.
        /// </summary>
        public BitmapImage QrCodeImage => CreateImage(QrCodeBase64);

        /// <summary>
        /// True for any non-empty string, including text that isn't valid base64, which then shows
        /// the fallback image.
        /// </summary>
        public bool HasQrCode => !string.IsNullOrEmpty(QrCodeBase64);

        public bool ShowText
        {
            get => _showText;
            set
            {
                if (_showText == value)
                    return;

                _showText = value;

                OnPropertyChanged(nameof(ShowText));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event TextChangedEventHandler TextChanged;

        public QRcode()
        {
            InitializeComponent();

            // Bindings under the StackPanel resolve against this control's properties.
            StackPanel.DataContext = this;

            // Re-raising these makes the bound captions read their text again in the new language.
            // The static event holds the handler only while the control is loaded, and a load
            // catches up on a change missed meanwhile.
            Loaded += (s, e) => { L.LocaleChanged -= LocaleChanged; L.LocaleChanged += LocaleChanged; LocaleChanged(this, EventArgs.Empty); };
            // Removing a handler that isn't attached does nothing, so the remove-then-add in
            // Loaded leaves exactly one subscription however often it runs.
            Unloaded += (s, e) => L.LocaleChanged -= LocaleChanged;
        }

        private void LocaleChanged(object s, EventArgs e)
        {
            // One call announces all three captions through the params array.
            OnPropertyChanged(nameof(Header), nameof(SubHeader), nameof(NoQrCode));
        }

        /// <summary>
        /// The parameter holds base64 text, not a stream; a null string makes FromBase64String
        /// throw, and bad base64 or any failure while initializing the image also ends in the
        /// catch.
        /// </summary>
        private BitmapImage CreateImage(string stream)
        {
            BitmapImage bitmapImage = new BitmapImage();

            try
            {
                byte[] fileData = Convert.FromBase64String(stream);

                bitmapImage.BeginInit();
                bitmapImage.StreamSource = new MemoryStream(fileData);
                bitmapImage.EndInit();
            }
            catch
            {
                MemoryStream stream1 = new MemoryStream();
                // A new 100×100 Bitmap saved as PNG serves as the blank placeholder.
                new Bitmap(100, 100).Save (stream1, ImageFormat.Png);
                // Rewinds after the save; otherwise the image would start reading at the end of
                // the stream and find no data.
                stream1.Position = 0;

                BitmapImage bitmapImage1 = new BitmapImage();
                bitmapImage1.BeginInit();
                bitmapImage1.StreamSource = stream1;
                bitmapImage1.EndInit();

                return bitmapImage1;
            }
            
            return bitmapImage;
        }

        /// <summary>
        /// Raises one PropertyChanged per name in the order given; an empty array raises nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] properties)
        {
            foreach (string name in properties)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
