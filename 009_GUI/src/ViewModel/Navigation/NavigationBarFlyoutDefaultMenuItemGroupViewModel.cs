/*
 * Holds the text, icon, and active, enabled and visibility flags for a group entry in a navigation
 * bar flyout menu, and raises PropertyChanged only when a flag actually changes. It announces Text
 * again whenever the app's locale changes, so bound views show the new translation.
 */
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.ViewModel.Navigation
{
    public class NavigationBarFlyoutDefaultMenuItemGroupViewModel : ParentViewModel, INavigationBarDefaultFlyoutMenuItemGroup
    {
        public ITranslatable Text { get; }
        public string Icon { get; }
        public bool IsActive
        {
            get => isActive;
            set
            {
                if (isActive == value) return;
                isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }
        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
        public bool ShowInFlyoutMenu
        {
            get => showInFlyoutMenu;
            set
            {
                if (showInFlyoutMenu == value) return;
                showInFlyoutMenu = value;
                OnPropertyChanged(nameof(ShowInFlyoutMenu));
            }
        }
        public ICommand EnterKeyPressedCommand { get; }

        /// <summary>
        /// Unlike showInFlyoutMenu, which starts true, the group starts inactive and disabled until
        /// a caller sets these flags.
        /// </summary>
        private bool isActive;
        private bool isEnabled;
        private bool showInFlyoutMenu = true;


        public NavigationBarFlyoutDefaultMenuItemGroupViewModel(ITranslatable text, string icon = null)
        {
            Text = text;
            Icon = icon;

            // Text is the same object after a locale change; the notification makes bindings read
            // its translation again.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(Text));
            };
        }
    }
}
