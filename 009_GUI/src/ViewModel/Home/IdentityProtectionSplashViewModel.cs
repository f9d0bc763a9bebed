/*
 * Supplies the splash texts for identity protection and the command behind its call-to-action
 * button. The command's result depends on the account: a paid account with the addon refreshes the
 * parent into its owned view, a paid account without it opens the in-app purchase window, and any
 * other account is sent to the website after login. The Addon lookup made at construction feeds
 * the parent's AddonRealPlanCode.
 */
using System.Linq;
using HelperClient;
using metric_geezer;
using GUI.Locale;
using GUI.Util;
using Ipc.Protos.SSApp;
using Brand;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;

namespace GUI.ViewModel.Home
{
    public class IdentityProtectionSplashViewModel : ParentViewModel
    {
        private readonly IdentityProtectionViewModel _idProtectionViewModel;

        public ITranslatable HeaderText { get; }
        public ITranslatable SmallHeader1Text { get; }
        public ITranslatable SmallMessage1Text { get; }
        public ITranslatable SmallHeader2Text { get; }
        public ITranslatable SmallMessage2Text { get; }

        public ITranslatable Message1Text { get; }
        public ITranslatable PoweredBy { get; }

        /// <summary>
        /// Backing field for ButtonText, whose setter raises a change notification only when the
        /// value differs.
        /// </summary>
        private ITranslatable _buttonText;

        public ITranslatable ButtonText
        {
            get => _buttonText;
            set
            {
                if (Equals(_buttonText, value)) return;
                _buttonText = value;
                OnPropertyChanged(nameof(ButtonText));
            }
        }

        public System.Windows.Input.ICommand ProtectedCommand { get; }

        public string SplashBackgroundSvg => _idProtectionViewModel.InAppPurchaseBackgroundSvg;

        public Addon Addon { get; }

        public IdentityProtectionSplashViewModel(IdentityProtectionViewModel idProtectionViewModel)
        {
            _idProtectionViewModel = idProtectionViewModel;
            HeaderText = Loadable<Config>.Instance.IdentityBrandDisplayName.WrapAsTranslatable();
            Message1Text = L._(() => W._.KU4);

            SmallHeader1Text = L._(() => W._.KV1);
            SmallMessage1Text = L._(() => W._.KU5);

            SmallHeader2Text = L._(() => W._.KV5);
            SmallMessage2Text = L._(() => W._.KU6);

            PoweredBy = L._(() => W._.KUX);

            ButtonText = L._(() => W._.KV6);

            ProtectedCommand = new RelayCommand(GetProtectedClicked);
            // Looked up once, at construction, by matching the parent's AddonKey against the
            // account's addons. It is null when no addon matches, and AddonRealPlanCode falls back
            // to the key in that case.
            Addon = ServiceState.Account.Addons.FirstOrDefault(p => p.AddonKey == this._idProtectionViewModel.AddonKey);

            // Raises notifications for the listed texts so that the bound splash view re-reads
            // them after a language switch.
            L.LocaleChanged += (s, e) => OnPropertyChanged(new[] 
            { 
                nameof(HeaderText), 
                nameof(SmallHeader1Text), 
                nameof(SmallMessage1Text),
                nameof(SmallHeader2Text),
                nameof(SmallMessage2Text),
                nameof(PoweredBy),
                nameof(ButtonText)
            });
        }

        private void GetProtectedClicked(object parameter = null)
        {
            // The metric is sent before the account check, so every click is counted, whichever
            // branch follows.
            MetricGeezer.Send(
                p =>
                    p.OnBehaviourInteract(PrimaryNavigationBar.TOTAL_IDENTITY, PageArea.BODY_AREA, PageAreaPosition.LEFT_POSITION,
                        FeatureEvent.OPEN));

            if (ServiceState.Account.IsPaid)
            {
                // A paid account that already has the addon only needs the view refreshed.
                // UpdateView then moves the parent to the Owned state.
                if (_idProtectionViewModel.HasAddon)
                    _idProtectionViewModel.UpdateView();
                else
                    _idProtectionViewModel.ShowInAppUpgrade();
            }
            else
            {
                // For an account that is not paid, the web visit is tagged with the flyout entry's
                // analytics view name.
                var viewName = _idProtectionViewModel.FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName;
                WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.TOTALIDENTITY, viewName, AU._.ID5), SS_URL_ORIGIN.IDENTITY_SPASH_VIEW, SS_URL_ACTION.NONE);

            }
        }
    }
}
