/*
 * Backs the view shown once the password extension is installed. It provides header and
 * instruction texts naming the brand and the browser the extension is in, a list of the other
 * supported browsers, and a command that opens a help page through a logged-in web link. The texts
 * are re-announced when the locale changes, and RefreshState re-announces only the message that
 * depends on extension state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GUI.Model;
using GUI.Shapes;
using GUI.Util;
using Ipc.Protos.Browser;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.ViewModel.Home
{
	public class PasswordInstalledViewModel : ParentViewModel
	{
		public ITranslatable HeaderText { get; }= L._I(GUITranslationID.Label_Passwords_Manage_Controls_HeaderText, () => L.Args(Brand.Config.Instance.PasswordBrandDisplayName, SwishTextShape.DefaultSwitchCharacter));

		public ITranslatable MessageText
		{
			get
			{
				// Uses the installed browser's name, falling back to the default browser's name
				// when there is no installed browser or it has no name.
				string installed = SuiteState.PasswordExtension.InstalledBrowser?.BrowserName?.Translation ?? SuiteState.PasswordExtension.DefaultBrowser.BrowserName.Translation;
				return L._I(GUITranslationID.Label_Passwords_Management_ControlsInstructions_Fmt, () => L.Args(Brand.Config.Instance.PasswordBrandDisplayName, installed));
			}
		}

		public ITranslatable MessageInfo { get; } = L._I(GUITranslationID.Label_Passwords_Management_ControlsInstructions);
		public ITranslatable AlsoAvailableFor { get; } = L._I(GUITranslationID.Label_Also_Available_For);

        #region ICommands 

        public ICommand GetInfoCommand { get; }
		#endregion

		public List<Browser> AvailableBrowsers
		{
			get
			{
				Browser installedBrowser = SuiteState.PasswordExtension.InstalledBrowser?.Browser ?? SuiteState.PasswordExtension.DefaultBrowser.Browser;

				// Supported browsers minus the installed one, or minus the default when none is
				// installed; with three supported and one installed, two are returned.
				return SuiteState.PasswordExtension.SupportedBrowsers.Where(p => p.Browser != installedBrowser).Select(p => p.Browser).ToList();
			}
		}

		public PasswordViewModel PasswordViewModel { get; }
        public PasswordInstalledViewModel(PasswordViewModel passwordViewModel)
        {
            PasswordViewModel = passwordViewModel;
            GetInfoCommand = new RelayCommand(GetInfo);
            // Raising change notifications makes bindings re-read every text in the new language.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(
                    nameof(HeaderText),
                    nameof(MessageText),
                    nameof(MessageInfo),
                    nameof(AlsoAvailableFor));
            };
        }
        public void RefreshState()
        {
            OnPropertyChanged(nameof(MessageText));
        }

		private void GetInfo(object? parameter = null)
		{
			// The analytics view name is read through PasswordViewModel's menu item, so that chain
			// must already be set when the command runs.
			WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.KB_TOTPA_HOW_TO_ACCESS_PASSWORDS, PasswordViewModel.FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, GoogleAnalyticsConstants.ActionEventInformation.SubMenu.CLICK_EVENT, null), SS_URL_ORIGIN.PASSWORD_INSTALLED_VIEW);
		}
	}
}
