/*
 * Drives a rate-us window: the user picks a rating, and sending it opens a review page in the
 * browser, records a rating metric and tells the app service over IPC that a review was submitted.
 * The window is then hidden and closed. The product to review comes from the caller or, when none
 * is given, from the configured brand. Closing is delegated to the callback given to the
 * constructor. Both the decline path and the send path invoke that callback when it is not null.
 */
using Brand;
using GUI.Shapes;
using GUI.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;

namespace GUI.ViewModel.Windows
{
    public class RateUsViewModel : ParentViewModel
    {
        private readonly Action _closeWindow;
        private readonly ReviewProduct _reviewProduct;
        private readonly ReviewAppSource? _appSource;

        /// <summary>
        /// Checks the brand IDs in order. The VPN product is chosen only for the third brand ID,
        /// and only when the account reports IsOriginalBrandVpn. Every other combination falls
        /// through to the default at the end.
        /// </summary>
        public static ReviewProduct GetReviewProduct()
        {
            if (Config.Instance.BrandID == BrandID.ScanGuard)
                return ReviewProduct.ScanGuard;
            else if (Config.Instance.BrandID == BrandID.PCProtect)
                return ReviewProduct.PcProtect;
            else if (Config.Instance.BrandID == BrandID.TotalAV && ServiceState.Account.IsOriginalBrandVpn)
                return ReviewProduct.TotalVPN;
            
            return ReviewProduct.TotalAV;
        }

        /// <summary>
        /// Uses the VPN display name only when the product under review is the VPN one; otherwise
        /// it uses the main brand display name.
        /// </summary>
        public ITranslatable Header => L._I(
            ami.bol.eW(),
            () => L.Args
            (
                SwishTextShape.DefaultSwitchCharacter,
                _reviewProduct == ReviewProduct.TotalVPN ? Config.Instance.VpnBrandDisplayName : Config.Instance.BrandDisplayName
            )
        );

        public ITranslatable SubHeader { get; } = L._I(ami.bol.ex());
        public ITranslatable ButtonText { get; } = L._I(ami.bol.eY());
        public ITranslatable ButtonNoThanksText { get; } = L._I(ami.bol.Dq());
        public ITranslatable SubmittedText { get; } = L._I(ami.bol.ey());
        public ITranslatable ExcellentText { get; } = L._I(ami.bol.eZ());

        public ICommand SendFeedbackCommand { get; }
        public ICommand NoThankYouCommand { get; }

        public RateUsViewModel(Action closeCallback, ReviewProduct? reviewBrand, ReviewAppSource? appSource = default)
        {
            _closeWindow = closeCallback;
            // A null reviewBrand means the product is worked out from the configuration once, at
            // construction, and then kept.
            _reviewProduct = reviewBrand ?? GetReviewProduct();
            _appSource = appSource;
            SendFeedbackCommand = new RelayCommand(SendFeedback);
            NoThankYouCommand = new RelayCommand(NoThankYou);
            // Re-raises change notification for the listed names whenever the locale changes, so
            // the bound texts are fetched again in the new language.
            L.LocaleChanged += (s, e) => OnPropertyChanged(
                ami.bol.bZ(),
                ami.bol.bz(),
                ami.bol.U(),
                ami.bol.Dr(),
                ami.bol.Fc(),
                ami.bol.FD()
            );
        }

        private void NoThankYou(object parameter = null)
        {
            _closeWindow?.Invoke();
        }

        /// <summary>
        /// -1 means no rating has been chosen yet, so IsEnabled stays false until a value of 0 or
        /// more is set.
        /// </summary>
        private int ratingIndex = -1;
        public int RatingIndex
        {
            get => ratingIndex;
            set
            {
                if (ratingIndex == value) { return; }
                ratingIndex = value;
                OnPropertyChanged(ami.bol.ce());
                OnPropertyChanged(ami.bol.ew());
            }
        }

        public bool IsEnabled => RatingIndex > -1;

        private bool _isVisible = true;
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible == value) { return; }
                _isVisible = value;
                OnPropertyChanged(ami.bol.eX());
            }
        }

        private bool took;
        public bool WasActioned
        {
            get => took;
            private set
            {
                if (took == value) { return; }
                took = value;
                OnPropertyChanged(ami.bol.Cr());
            }
        }

        private void SendFeedback(object parameter = null)
        {
            // The index is zero-based, so the rating sent is one higher: index 4 gives rating 5.
            var rating = RatingIndex + 1;

            WasActioned = true;
            
            // CreateReviewUrl also returns reviewResult through its out parameter. When that value
            // is null, the metric property falls back to the text from ami.bol.Fb().
            WebLinks.OpenBrowser(WebLinks.CreateReviewUrl(_reviewProduct, _appSource, SS_URL_ORIGIN.RATE_US, rating, out var reviewResult),
                new WebAnalyticsInfo(true, ami.bol.ez(), ami.bol.FA(), ami.bol.Fa()));

            var props = new Dictionary<string, object>() { { ami.bol.FB(), reviewResult ?? ami.bol.Fb() } };

            metric_geezer.MetricGeezer.Send(p => p.OnBehaviourRate(ami.bol.dI(), rating, props));
            try
            {
                // The IPC call is started without being awaited. Failures inside it are logged by
                // the inner catch and do not stop the window from hiding and closing.
                IpcClients.InvokeAsync<Ipc.Protos.SSApp.SSApp.SSAppClient>(async ssAppClient =>
                {
                    try
                    {
                        var rq = new Ipc.Protos.SSApp.SetReviewSubmittedRequest { IsSaved = true };

                        await ssAppClient.SetReviewSubmittedAsync(rq);
                    }
                    catch (Exception e)
                    {
                        Log.Exception(LogCat, e, ami.bol.FC());
                    }
                });

                IsVisible = false;
                _closeWindow?.Invoke();
            }
            catch (Exception e)
            {
                // Reached only if starting the IPC call throws. In that case the window stays
                // visible and this path does not close it, although the browser and metric steps
                // have already run.
                Log.Exception(LogCat, e, ami.bol.FC());
            }
        }
    }
}
