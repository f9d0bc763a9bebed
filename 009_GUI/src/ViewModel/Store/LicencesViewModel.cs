/*
 * Lists four extra licence offers. Adding one opens the matching website page and records an
 * interaction metric that carries the offer's tracking name. The header texts are created once. On
 * a locale change, the code raises notifications and invalidates each licence item. The parent
 * flyout supplies the analytics view name used in the web link.
 */
using GUI.Model;
using GUI.Util;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;
using GUI.View.Store;
using metric_geezer;
using HelperClient;

namespace GUI.ViewModel.Store
{
    public class LicencesViewModel : ParentViewModel
    {
        private List<AdditionalLicenceInfo>? _licences;

        #region ILicencesViewModel

        /// <summary>
        /// Every read builds a new four-item list, with additional, household, family and unlimited
        /// URLs in that order, and assigns it to _licences, so each caller gets fresh instances.
        /// </summary>
        public List<AdditionalLicenceInfo>? Licences => _licences = new List<AdditionalLicenceInfo>
        {
            new(L._I(ami.bol.fH()), L._I(ami.bol.fh()), ami.bol.fI(), SS_URL.EXTRA_LICENCE_ADDITIONAL, ami.bol.fi()),
            new(L._I(ami.bol.fJ()), L._I(ami.bol.fj()), ami.bol.fK(), SS_URL.EXTRA_LICENCE_HOUSEHOLD, ami.bol.fk()),
            new(L._I(ami.bol.fL()), L._I(ami.bol.fl()), ami.bol.fM(), SS_URL.EXTRA_LICENCE_FAMILY, ami.bol.fm()),
            new(L._I(ami.bol.fN()), L._I(ami.bol.fn()), ami.bol.fO(), SS_URL.EXTRA_LICENCE_UNLIMITED, ami.bol.fo())
        };

        public ITranslatable? HeaderText { get; } = L._I(ami.bol.fP());

        public ITranslatable? SubheaderText { get; } = L._I(ami.bol.fp(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));

        public ITranslatable? AddButtonText { get; } = L._I(ami.bol.fQ());

        public ICommand? AddCommand { get; }


        #endregion

        public LicencesFlyoutMenuViewModel FlyoutViewModel { get; }

        public LicencesViewModel(LicencesFlyoutMenuViewModel flyoutMenuViewModel)
        {
            AddCommand = new RelayCommand(Add);
            FlyoutViewModel = flyoutMenuViewModel;
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(ami.bol.dl(), ami.bol.fR(), ami.bol.fr());
                Licences!.ForEach(p => p.InvalidateLocale());
            };
            MainWindowViewModel.ThemeUpdated += () => OnPropertyChanged(ami.bol.fg());
        }

        /// <summary>
        /// Scrolls only when the element is a Licences view; null or any other element is ignored.
        /// </summary>
        public void BeforeUiShown(UIElement ui)
        {
            (ui as Licences)?.ScrollToTop();
        }

        private void Add(object? parameter = null)
        {
            // The command parameter must be an AdditionalLicenceInfo; null or any other type
            // returns without opening a page or sending a metric.
            if (parameter is not AdditionalLicenceInfo licInfo)
            {
                return;
            }

            // The page comes from the chosen item's Url. The call is not awaited, so the metric is
            // sent straight after.
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, licInfo.Url,
                FlyoutViewModel.NavigationBarMenuItem.AnalyticsViewName,
                ami.bol.fq(), null),
                SS_URL_ORIGIN.STORE_EXTRA_LICENCES);
            // The final metric argument joins a fixed prefix with the item's
            // AnalyticsTrackingSourceName, which tells the four offers apart.
            MetricGeezer.Send(p =>
                p.OnBehaviourInteract(
                    ami.bol.ff(),
                    ami.bol.yN(),
                    ami.bol.dI(),
                    ami.bol.yn() + licInfo.AnalyticsTrackingSourceName
                ));
        }
    }
}
