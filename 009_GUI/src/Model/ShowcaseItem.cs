/*
 * Holds the content of one showcase card: header, message, images, a command, and a button kind
 * from which the button label is worked out. The weaver attribute raises notifications when the
 * settable properties change, and InvalidateLocale re-raises the translatable ones so bound text
 * refreshes in a new language.
 */
using ViewModel = GUI.ViewModel;
using System.ComponentModel;
using System.Windows.Input;
using Utilizr.Globalisation;
using Microsoft.Win32;
using PropertyChanged;

namespace GUI.Model
{
    [AddINotifyPropertyChangedInterface]
    public class ShowcaseItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public ShowcaseButton ButtonType { get; set; }
        public ITranslatable Header { get; set; }
        public ITranslatable Message { get; set; }
        public string Icon { get; set; }
        public string Picture { get; set; }
        public ICommand ButtonCommand { get; set; }
        public bool ShowAppStoreLogos { get; set; }

        /// <summary>
        /// Recomputed from ButtonType on every read, with no stored value of its own.
        /// </summary>
        public ITranslatable ButtonText
        {
            get
            {
                switch (ButtonType)
                {
                    // Both install kinds share the 'Install' label.
                    case ShowcaseButton.InstallExtension:
                    case ShowcaseButton.InstallWinApp:
                        return L._I("Install");
                    case ShowcaseButton.CompleteSetup:
                        return L._I("Complete");
                    case ShowcaseButton.ManageAccount:
                        return L._I("Manage");
                    case ShowcaseButton.ConnectVpn:
                        return L._I("Connect");
                    case ShowcaseButton.Owned:
                        return L._I("Owned");
                    case ShowcaseButton.Drive2GbFree:
                        return L._I("Get free space");
                    // Any other ShowcaseButton value gets the generic 'Get' label.
                    default:
                        return L._I("Get");
                }
            }
        }


        /// <summary>
        /// Only the three translatable properties are announced; Icon, Picture and the command keep
        /// their values untouched.
        /// </summary>
        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(ButtonText), nameof(Header), nameof(Message));
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
