/*
 * Supplies the texts and the manage command for the view shown once identity protection is owned.
 * Each text is created once, and a locale change raises change notifications so that bindings read
 * the texts again. The manage command opens the identity protection manage page on the website
 * after login, tagged with the parent's analytics view name.
 */
using System.Windows.Input;
using GUI.Locale;
using GUI.Shapes;
using GUI.Util;
using Ipc.Protos.SSApp;
using Brand;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;

namespace GUI.ViewModel.Home
{
    public class IdentityProtectionOwnsAddonViewModel : ParentViewModel
    {
        private readonly IdentityProtectionViewModel _idProtectionViewModel;

        public ICommand ManageCommand { get; }

        // Content
        // -----------------------------------
        public ITranslatable HeaderText { get; } = string.Format(Loadable<Config>.Instance.IdentityBrandDisplayNameSwishFormatText, SwishTextShape.DefaultSwitchCharacter).WrapAsTranslatable(); //never changes, just update on locale change notification as don't know what this is yet at build time
        public ITranslatable MessageText { get; } = L._(() => W._.KU1, () => L.Args(Loadable<Config>.Instance.IdentityBrandDisplayName, Loadable<Config>.Instance.BrandDisplayName, System.Environment.NewLine)); //dynamic
        public ITranslatable PoweredBy { get; } = L._(() => W._.KUX); //never changes, just update on locale change notification
        public ITranslatable ButtonText { get; } = L._(() => W._.KU2); //never changes, just update on locale change notification
        
        public IdentityProtectionOwnsAddonViewModel(IdentityProtectionViewModel idProtectionViewModel)
        {
            _idProtectionViewModel = idProtectionViewModel;
            ManageCommand = new RelayCommand(ManageClicked);

            // Raises notifications for all four texts in one call so that the bound view refreshes
            // them together.
            L.LocaleChanged += (s, e) => OnPropertyChanged(new[] {nameof(HeaderText), nameof(MessageText), nameof(PoweredBy), nameof(ButtonText)});
        }

        private void ManageClicked(object parameter = null)
        {
            // Reaches through the parent view model to its flyout menu item, so that the web visit
            // is reported under the same analytics view name as the menu entry.
            var viewName = _idProtectionViewModel.FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName;
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.IDENTITY_PROTECTION_MANAGE, viewName, W._.KUF), SS_URL_ORIGIN.IDENTITY_MANAGE_VIEW, SS_URL_ACTION.NONE);
        }
    }
}
