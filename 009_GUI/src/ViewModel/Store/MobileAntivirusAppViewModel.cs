/*
 * Backs the store listing page for the mobile antivirus app. The showcase item, texts, bullet
 * points and platform list are built on first read and cached. The QR code is read live from the
 * account. The showcase has no button command and shows app store logos instead. BeforeUiShown
 * subscribes to account updates, and each update queues a change notification so the view re-reads
 * QrCode. BeforeUiRemoved drops that subscription, so the two calls must be paired.
 */
using Ipc.Protos.SSApp;
using GUI.Controls;
using GUI.Model;
using GUI.ViewModel.Navigation;
using System;
using System.Collections.Generic;
using GUI.Util;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;
using System.Windows;
using System.Windows.Threading;
using Brand;
using Utilizr.Util;
using Ipc.Protos.Browser;

namespace GUI.ViewModel.Store
{
    using Account = Ipc.Protos.SSApp.Account;
    public class MobileAntivirusAppViewModel : ParentViewModel, IMobileAntivirusAppViewModel, IStoreListingViewModel
    {
        private ShowcaseItem? _showcaseItem;
        private ITranslatable? _titleText;
        private ITranslatable? _messageText;
        private List<BulletPointInfo>? _bulletPoints;
        private List<StorePlatformSupportItem>? _supportedPlatforms;

        #region IMobileAntivirusAppViewModel

        /// <summary>
        /// The header and message receive the brand display name through a delegate rather than a
        /// fixed value. No ButtonCommand is set here.
        /// </summary>
        public ShowcaseItem? ShowcaseItem => _showcaseItem ??= new ShowcaseItem
        {
            Header = L._I(ami.bol.aHd(), () => L.Args(Loadable<Config>.Instance.BrandDisplayName)),
            Message = L._I(ami.bol.aHE(), () => L.Args(Loadable<Config>.Instance.BrandDisplayName)),
            Picture = ami.bol.fu(),
            Icon = ami.bol.fV(),
            ShowAppStoreLogos = true
        };

        public ITranslatable? TitleText => _titleText ??= L._I(ami.bol.aHe());

        public ITranslatable? MessageText => _messageText ??= L._I(ami.bol.aHF(), () => L.Args(Loadable<Config>.Instance.BrandDisplayName));

        public List<BulletPointInfo>? BulletPoints
        {
            get
            {
                if (_bulletPoints is null)
                {
                    // The three items are built once and reused, so the locale handler invalidates
                    // the same instances the view shows.
                    _bulletPoints = new List<BulletPointInfo>
                    {
                        new(ami.bol.dB(), L._I(ami.bol.aHf()), L._I(ami.bol.aHG())),
                        new(ami.bol.ER(), L._I(ami.bol.aHg()), L._I(ami.bol.aHH())),
                        new(ami.bol.dG(), L._I(ami.bol.aHh()), L._I(ami.bol.aHI()))
                    };
                }

                return _bulletPoints;
            }
        }

        public List<StorePlatformSupportItem>? SupportedPlatforms
        {
            get
            {
                // Only the two app stores are listed; there is no browser entry.
                _supportedPlatforms ??=
                [
                    StorePlatformSupportItem.AppleAppStore,
                    StorePlatformSupportItem.GooglePlayStore
                ];

                return _supportedPlatforms;
            }
        }

        /// <summary>
        /// Get-only properties with no assignment anywhere shown, so both stay null.
        /// </summary>
        public List<Browser>? SupportedBrowsers { get; }

        public ITranslatable? SupportedBrowsersLabel { get; }

        /// <summary>
        /// Not cached: each read takes the current account's value, so the notification raised by
        /// UpdateQrCode is enough to show a new code.
        /// </summary>
        public string? QrCode => ServiceState.Account.MobileAppDownloadQrCodeAntivirus;

        public bool ShowQrCode => true;

        public LazyUI? AlternativeQrCodeUI => null;

        /// <summary>
        /// Notifies only on an actual change. BeforeUiRemoved resets it to false so that the true
        /// set by the next BeforeUiShown raises a notification again.
        /// </summary>
        public bool ResetScrollViewerToTop
        {
            get => field;
            set
            {
                if (field != value)
                {
                    field = value;
                    OnPropertyChanged(ami.bol.fv());
                }
            }
        }

        #endregion


        public MobileAntivirusAppViewModel()
        {
            // Raises two property notifications. It invalidates the showcase item and bullet
            // points only if they have already been built.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(ami.bol.T(), ami.bol.t());
                _showcaseItem?.InvalidateLocale();
                _bulletPoints?.ForEach(p => p.InvalidateLocale());
            };
        }

        /// <summary>
        /// Each call adds an account-updated handler, so it must be matched by BeforeUiRemoved to
        /// avoid duplicate handlers.
        /// </summary>
        public void BeforeUiShown()
        {
            ResetScrollViewerToTop = true;
            UpdateQrCode();
            ServiceState.AccountUpdated += ServiceState_AccountUpdated;
        }

        public void BeforeUiRemoved()
        {
            ResetScrollViewerToTop = false;
            ServiceState.AccountUpdated -= ServiceState_AccountUpdated;
        }

        /// <summary>
        /// The account argument is ignored; the QrCode getter reads ServiceState.Account itself.
        /// </summary>
        private void ServiceState_AccountUpdated(Account account)
        {
            UpdateQrCode();
        }

        private void UpdateQrCode()
        {
            try
            {
                // Only queues a change notification on the dispatcher at Normal priority; the
                // value comes from the QrCode getter when re-read. Failures while scheduling are
                // logged, not rethrown.
                Application.Current.Dispatcher.SafeBeginInvoke(() =>
                {
                    OnPropertyChanged(ami.bol.agC());
                }, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, ami.bol.g());
            }
        }
    }
}
