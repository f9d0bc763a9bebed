/*
 * Groups the tracking cookies found for one browser with an icon, a localized browser name and a
 * pending-delete flag, all for binding. The cookie list is created empty in the constructor for
 * callers to fill. IsDeletePending starts true and notifies only on real changes.
 */
using System.Collections.Generic;
using Brand;
using Utilizr;
using Ipc.Protos.SSApp;
using Ipc.Protos.Vpn;
using Utilizr.Logging;
using Utilizr.Globalisation;
using Ipc.Protos.Browser;
using System.ComponentModel;

namespace GUI.Model
{
    public class TrackingCookieWrapper : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Icon
        {
            get
            {
                // Chrome, Opera and Firefox get their own image; every other Browser value falls
                // back to the browser_ie image.
                return WebBrowser switch
                {
                    Browser.Chrome => "Images/browser_chrome.png",
                    Browser.Opera => "Images/browser_opera.png",
                    Browser.Firefox => "Images/browser_firefox.png",
                    _ => "Images/browser_ie.png",
                };
            }
        }

        public Browser WebBrowser { get; }

        /// <summary>
        /// Computed on each read, so raising its change in InvalidateLocale is enough to refresh
        /// the localized name.
        /// </summary>
        public ITranslatable WebBrowserText => WebBrowser.ToFriendlyName();

        /// <summary>
        /// Getter-only but mutable: callers add cookies to this list, and adding them raises no
        /// change notification.
        /// </summary>
        public List<CookieInfo> TrackingCookies { get; }

        public bool IsDeletePending
        {
            get => _isDeletePending;
            set
            {
                if (_isDeletePending == value)
                    return;
                _isDeletePending = value;
                OnPropertyChanged(nameof(IsDeletePending));
            }
        }
        /// <summary>
        /// Entries start out marked for deletion.
        /// </summary>
        private bool _isDeletePending = true;

        public TrackingCookieWrapper(Browser browser)
        {
            WebBrowser = browser;
            TrackingCookies = new List<CookieInfo>();
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(WebBrowserText));
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
