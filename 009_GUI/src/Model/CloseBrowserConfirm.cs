/*
 * Bindable model for confirming that one browser should be closed. It exposes the browser's icon
 * code and friendly name, and holds a KillProcess choice that raises PropertyChanged only when its
 * value actually changes.
 */
using Ipc.Protos.Browser;
using Utilizr.Globalisation;

namespace GUI.Model
{
	public class CloseBrowserConfirm : System.ComponentModel.INotifyPropertyChanged
	{
		private bool _killProcess;
		public CloseBrowserConfirm(Browser browser)
		{
			WebBrowser = browser;
		}

		public string Icon
        {
            get
            {
                // Chrome, Firefox, Edge and Brave each get their own icon code. Any other browser
                // value falls back to "k".
                return WebBrowser switch
                {
                    Browser.Chrome => "0",
                    Browser.Firefox => "1",
                    Browser.Edge => "2",
                    Browser.Brave => "3",
                    _ => "k"
                };
            }
        }
		public Browser WebBrowser{get;}
        /// <summary>
        /// Translated on every read, so the text follows the current language without a stored
        /// copy.
        /// </summary>
        public ITranslatable WebBrowserText => WebBrowser.ToFriendlyName();
		public bool KillProcess
		{
			get => _killProcess;
			set
			{
				if (_killProcess == value) return;
				_killProcess = value;
				OnPropertyChanged(nameof(KillProcess));
			}
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(params string[] propertyNames)
		{
			foreach (var item in propertyNames)
				PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(item));
		}
	}
}
