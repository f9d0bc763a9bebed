/*
 * Backs one product tile on the complete-setup page, mapping a SuiteProduct value through switch
 * expressions to its icon paths, localized texts, download link, analytics name and installed
 * status. Commands built in the constructor either call back into the owner (open, dismiss) or
 * start Install. Install reports the attempt over IPC, then opens the store page in the browser or
 * downloads and runs an installer, and on success reports the install over IPC.
 * ProductInstallState drives the install button through PropertyChanged. Computed properties such
 * as IsInstalled, HasBeenDismissed and the localized texts are only re-read when the owner calls
 * the matching Invalidate method.
 */
using System;

using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Brand;
using GUI.Util;
using GUI.ViewModel.Store;
using Ipc.Protos.SSApp;
using SecurityService.Util;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Network;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.Win.FileSystem;
using Utilizr.Win.Info;

using WPF = System.Windows;

namespace GUI.Model
{
    /// <summary>
    /// Shows the English form of the title when the item is inspected in the debugger.
    /// </summary>
    [DebuggerDisplay("Title={Title.English}")]
    public class CompleteSetupSuiteItem : INarrattable, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The install button moves from InstallNeeded to Downloading to Installing, and returns to
        /// InstallNeeded after a failure or after the suite state has been refreshed.
        /// </summary>
        public enum InstallState
        {
            InstallNeeded = 0,
            Downloading = 1,
            Installing = 2
        }

        public SuiteProduct Product { get; }

        public string Icon32 { get { return GetIcon(32); } }
        public string Icon40 { get { return GetIcon(40); } }
        public string Icon48 { get { return GetIcon(48); } }

        private string GetIcon(int size) {
            return Product switch
                   {
                       SuiteProduct.PasswordBrowserExtension      => $"resource://Assets/Images/PasswordManager{size}.png",
                       SuiteProduct.CouponBrowserExtension      => $"resource://Assets/Images/Coupon{size}.png",
                       SuiteProduct.AdblockBrowserExtension     => $"resource://Assets/Images/Adblock{size}.png",
                       SuiteProduct.WebShieldBrowserExtension   => $"resource://Assets/Images/WebShield{size}.png",
                       SuiteProduct.CleanerWinApp        => $"resource://Assets/Images/Cleaner{size}.png",
                       SuiteProduct.DriveWinApp          => $"resource://Assets/Images/Drive{size}.png",
                       SuiteProduct.ScreenshotsApp       => $"resource://Assets/Images/Screenshots{size}.png",
                       SuiteProduct.VpnWinApp            => $"resource://Assets/Images/Vpn{size}.png",
                       _                                 => $"resource://Assets/Images/Product{size}.png"
                   };
        }

        /// <summary>
        /// Because this is constant false, Install always takes the web-browser path.
        /// </summary>
        public bool CanExecuteDownloadedBinary { get { return false; } }
        
        /// <summary>
        /// Determines if this product is installed.
        /// </summary>
        public bool IsInstalled
        {
            // Reads the shared SuiteState on every get and raises no change itself, so the owner
            // calls InvalidateInstalled after SuiteState changes. ScreenshotsApp always counts as
            // installed, and unlisted products never do.
            get
            {
                return Product switch
                       {
                           SuiteProduct.AdblockBrowserExtension     => GUI.Util.SuiteState.AdblockExtension.IsInstalled,
                           SuiteProduct.CouponBrowserExtension      => GUI.Util.SuiteState.CouponExtension.IsInstalled,
                           SuiteProduct.PasswordBrowserExtension      => GUI.Util.SuiteState.PasswordExtension.IsInstalled,
                           SuiteProduct.WebShieldBrowserExtension   => GUI.Util.SuiteState.WebShieldExtension.IsInstalled,
                           SuiteProduct.CleanerWinApp        => GUI.Util.SuiteState.CleanerWinApp.IsInstalled,
                           SuiteProduct.DriveWinApp          => GUI.Util.SuiteState.DriveWinApp.IsInstalled,
                           SuiteProduct.VpnWinApp            => GUI.Util.SuiteState.VpnWinApp.IsInstalled,
                           SuiteProduct.ScreenshotsApp       => true,
                           SuiteProduct.AntivirusWinApp => GUI.Util.SuiteState.AntivirusWinApp.IsInstalled,
                           _                                 => false,
                       };
            }
        }

        /// <summary>
        /// Scans the service's dismissed-products list on each read. Bindings see a change only
        /// after InvalidateHasBeenDismissed.
        /// </summary>
        public bool HasBeenDismissed => ServiceState.UIState.DismissedCompletedSetupProducts.Any(p => p == Product);

        /// <summary>
        /// Install reads this once and stops before any IPC call or download if it has no value.
        /// </summary>
        public SS_URL? DownloadUrl
        {
            get
            {
                return Product switch
                {
                    SuiteProduct.AdblockBrowserExtension      => SS_URL.TOTALADBLOCK_DOWNLOAD,
                    SuiteProduct.CouponBrowserExtension       => SS_URL.TOTALCOUPON_DOWNLOAD,
                    SuiteProduct.PasswordBrowserExtension       => SS_URL.ELSATO_DOWNLOAD,
                    SuiteProduct.WebShieldBrowserExtension    => SS_URL.TOTALWEBSHIELD_DOWNLOAD,
                    SuiteProduct.CleanerWinApp         => SS_URL.TOTALCLEANER_DOWNLOAD,
                    SuiteProduct.DriveWinApp           => SS_URL.TOTALDRIVE_DOWNLOAD,
                    SuiteProduct.VpnWinApp             => SS_URL.TOTALVPN_DOWNLOAD,
                    _ => default,
                };
            }
        }

        /// <summary>
        /// An empty name, from any product GetAnalyticsName doesn't list, makes Install skip the
        /// install-attempt report.
        /// </summary>
        public string AnalyticsFeatureName => GetAnalyticsName(Product);

        /// <summary>
        /// Taken from the store view model's menu text, so DismissText and the narrator texts embed
        /// the same title through L.Args.
        /// </summary>
        public ITranslatable Title => ViewModel.NavigationBarMenuItem.Text;

        /// <summary>
        /// Shared by every item as the fixed ButtonText.
        /// </summary>
        private static readonly ITranslatable _openButtonTextDefault = L._I(SS.Text_General_Open);
        
        /// <summary>
        /// Descriptive text for the product
        /// </summary>
        public ITranslatable Text => Product switch 
            {
                SuiteProduct.AdblockBrowserExtension     => L._I(".Page.GettingStarted.CompleteSetup.Adblock.Description"),
                SuiteProduct.CouponBrowserExtension      => L._I(".Page.GettingStarted.CompleteSetup.Coupon.Description"),
                SuiteProduct.PasswordBrowserExtension      => L._I(".Page.GettingStarted.CompleteSetup.Password.Description"),
                SuiteProduct.WebShieldBrowserExtension   => L._I(".Page.GettingStarted.CompleteSetup.WebShield.Description"),
                SuiteProduct.CleanerWinApp        => L._I(".Page.GettingStarted.CompleteSetup.Cleaner.Description"),
                SuiteProduct.DriveWinApp          => L._I(".Page.GettingStarted.CompleteSetup.Drive.Description"),
                SuiteProduct.ScreenshotsApp       => L._I(".Page.GettingStarted.CompleteSetup.Screenshot.Description"),
                SuiteProduct.VpnWinApp            => L._I(".Page.GettingStarted.CompleteSetup.Vpn.Description"),
                SuiteProduct.AntivirusWinApp => ServiceState.Account.IsFreeScanTrial 
                    ? L._I(".Page.GettingStarted.CompleteSetup.Antivirus.Description")
                    : L._I(".Page.GettingStarted.CompleteSetup.AntivirusPaid.Description"),
                    
                _ => string.Empty.WrapAsTranslatable(),
            };

        /// <summary>
        /// Short product names used as the heading of the dismiss prompt. Unlisted products get an
        /// empty translatable.
        /// </summary>
        public ITranslatable DismissTitle => Product switch 
            {
                SuiteProduct.AdblockBrowserExtension     => L._I(".Product.Adblock.Names.CasualContracted"),
                SuiteProduct.CouponBrowserExtension      => L._I(".Product.Coupon.Names.CasualContracted"),
                SuiteProduct.PasswordBrowserExtension      => L._I(".Product.Password.Names.CasualContracted"),
                SuiteProduct.WebShieldBrowserExtension   => L._I(".Product.WebShield.Names.CasualContracted"),
                SuiteProduct.CleanerWinApp        => L._I(".Product.Cleaner.Names.CasualContracted"),
                SuiteProduct.DriveWinApp          => L._I(".Product.Drive.Names.CasualContracted"),
                SuiteProduct.ScreenshotsApp       => L._I(".Product.Screenshot.Names.CasualContracted"),
                SuiteProduct.VpnWinApp            => L._I(".Product.Vpn.Names.CasualContracted"),
                SuiteProduct.AntivirusWinApp => L._I(".Product.Antivirus.Names.CasualContracted"),
                    
                _ => string.Empty.WrapAsTranslatable(),
            };


        /// <summary>
        /// This text is displayed when the 'dismiss installation prompt' button is hovered
        /// over on the complete setup page
        /// </summary>
        public ITranslatable DismissText => Product switch 
            {
                SuiteProduct.AdblockBrowserExtension     => L._I(".CompleteSetup.TooltipDescriptions.Adblock", () => L.Args(Title)),
                SuiteProduct.CouponBrowserExtension      => L._I(".CompleteSetup.TooltipDescriptions.Coupon", () => L.Args(Title)),
                SuiteProduct.PasswordBrowserExtension      => L._I(".CompleteSetup.TooltipDescriptions.Password", () => L.Args(Title)),
                SuiteProduct.WebShieldBrowserExtension   => L._I(".CompleteSetup.TooltipDescriptions.WebShield", () => L.Args(Title)),
                SuiteProduct.CleanerWinApp        => L._I(".CompleteSetup.TooltipDescriptions.Cleaner", () => L.Args(Title)),
                SuiteProduct.DriveWinApp          => L._I(".CompleteSetup.TooltipDescriptions.Drive", () => L.Args(Title)),
                SuiteProduct.ScreenshotsApp       => L._I(".CompleteSetup.TooltipDescriptions.Screenshot", () => L.Args(Title)),
                SuiteProduct.VpnWinApp            => L._I(".CompleteSetup.TooltipDescriptions.Vpn", () => L.Args(Title)),
                SuiteProduct.AntivirusWinApp => L._I(".CompleteSetup.TooltipDescriptions.Antivirus", () => L.Args(Title)),
                _                                 => string.Empty.WrapAsTranslatable(),
            };

        /// <summary>
        /// Browser extensions share the Addon key and desktop apps share the App key, each filled
        /// with Title. ScreenshotsApp and anything else falls to the generic unknown text.
        /// </summary>
        public ITranslatable NarratorInstallDescription => Product switch
        {
            SuiteProduct.AdblockBrowserExtension     => L._I(".CompleteSetup.Narrator.InstallSummary.Addon", () => L.Args(Title)),
            SuiteProduct.CouponBrowserExtension      => L._I(".CompleteSetup.Narrator.InstallSummary.Addon", () => L.Args(Title)),
            SuiteProduct.PasswordBrowserExtension      => L._I(".CompleteSetup.Narrator.InstallSummary.Addon", () => L.Args(Title)),
            SuiteProduct.WebShieldBrowserExtension   => L._I(".CompleteSetup.Narrator.InstallSummary.Addon", () => L.Args(Title)),
            SuiteProduct.AntivirusWinApp => L._I(".CompleteSetup.Narrator.InstallSummary.App", () => L.Args(Title)),
            SuiteProduct.CleanerWinApp        => L._I(".CompleteSetup.Narrator.InstallSummary.App", () => L.Args(Title)),
            SuiteProduct.DriveWinApp          => L._I(".CompleteSetup.Narrator.InstallSummary.App", () => L.Args(Title)),
            SuiteProduct.VpnWinApp            => L._I(".CompleteSetup.Narrator.InstallSummary.App", () => L.Args(Title)),
            _ => L._I(SS.Text_General_Unknown)
        };

        public ITranslatable NarratorDismissDescription =>     
            L._I(".CompleteSetup.Narrator.DismissDescription", () => L.Args(Title));

        /// <summary>
        /// Rebuilt on each read from ProductInstallState. The state setter raises this name so the
        /// button label follows the state.
        /// </summary>
        public ITranslatable InstallButtonText =>
            ProductInstallState switch
            {
                InstallState.Downloading => L._I(".Page.GettingStarted.CompleteSetup.Downloading"),
                InstallState.Installing  => L._I(".Page.GettingStarted.CompleteSetup.Installing"),
                _                        => L._I(SS.Text_Page_GettingStarted_CompleteSetup_InstallNeeded),
            };

        /// <summary>
        /// The button can only be pressed while no download or install is running, which stops a
        /// second Install from overlapping the first.
        /// </summary>
        public bool IsInstallButtonEnabled => ProductInstallState == InstallState.InstallNeeded;

        private InstallState _productInstallState;
        /// <summary>
        /// Assigning the current value does nothing. A real change raises the button text, the
        /// enabled flag and the state itself in one call, so bound controls update together.
        /// </summary>
        public InstallState ProductInstallState
        {
            get => _productInstallState; 
            set
            {
                if (_productInstallState != value)
                {
                    _productInstallState = value;
                    OnPropertyChanged(nameof(InstallButtonText), nameof(IsInstallButtonEnabled), nameof(ProductInstallState));
                }
            }
        }

        /// <summary>
        /// Fixed for every product, as is ButtonText below.
        /// </summary>
        public bool ShowOpenButton { get; } = true;

        public ITranslatable ButtonText { get; } = _openButtonTextDefault;

        public ICommand OpenCommand { get; }

        /// <summary>
        /// Menu item installation command.
        /// </summary>
        public ICommand InstallCommand { get; }

        public ICommand DismissInstallPromptCommand { get; }

        /// <summary>
        /// This and the next two properties are read live from the store view model, with no change
        /// notification of their own.
        /// </summary>
        public bool IncludedInUsersSuite => ViewModel.IncludedInUsersSuite;

        public bool CanShow => ViewModel.CanShow;

        public int PriorityIndex => ViewModel.PriorityIndex;

        public IStoreListingFlyoutMenuViewModel ViewModel { get; }

        /// <summary>
        /// Stored as given. It is null when the caller omits it.
        /// </summary>
        public Action LaunchAction { get; }

        private ITranslatable _narratorItemDescription;
        /// <summary>
        /// Raises a change only when the new value differs by Equals. The constructor seeds it with
        /// the menu text.
        /// </summary>
        public ITranslatable NarratorItemDescription
        {
            get => _narratorItemDescription;
            set
            {
                if (!Equals(_narratorItemDescription, value))
                {
                    _narratorItemDescription = value;
                    OnPropertyChanged(nameof(NarratorItemDescription));
                }
            }
        }

        /// <summary>
        /// Prefix of the screen name sent with the browser analytics in InstallViaWebBrowser.
        /// </summary>
        private readonly string _analyticsViewName;

        /// <summary>
        /// Static, so callers can map a product without an item. Unlisted products give an empty
        /// string.
        /// </summary>
        public static string GetAnalyticsName(SuiteProduct product)
        {
            return product switch
            {
                SuiteProduct.AdblockBrowserExtension     => "Adblock",
                SuiteProduct.CouponBrowserExtension      => "Coupon",
                SuiteProduct.PasswordBrowserExtension      => "Password",
                SuiteProduct.WebShieldBrowserExtension   => "WebShield",
                SuiteProduct.CleanerWinApp        => "Cleaner",
                SuiteProduct.DriveWinApp          => "Drive",
                SuiteProduct.ScreenshotsApp       => "Screenshot",
                SuiteProduct.VpnWinApp            => "VPN",
                SuiteProduct.AntivirusWinApp => "Antivirus",
                _                                 => string.Empty
            };
        }
        
        /// <summary>
        /// The commands capture this item, so the callbacks receive the tile that raised them. A
        /// null open or dismiss action makes that command a no-op. InstallCommand ignores its
        /// parameter and does not await the returned Task, so Install handles its own errors.
        /// </summary>
        public CompleteSetupSuiteItem(string            analyticsContainingViewName, SuiteProduct product, IStoreListingFlyoutMenuViewModel detailsViewModel,
            Action<CompleteSetupSuiteItem>? openAction, Action<CompleteSetupSuiteItem>? dismissAction, Action? launchAction = null)
        {
            _analyticsViewName = analyticsContainingViewName;
            Product   = product;
            ViewModel = detailsViewModel;

            // Commands are created before NarratorItemDescription is set, so PropertyChanged
            // raised there has no subscribers yet.
            OpenCommand                  = new RelayCommand(obj => openAction?.Invoke(this));
            InstallCommand               = new RelayCommand(obj => Install());
            DismissInstallPromptCommand = new RelayCommand(obj => dismissAction?.Invoke(this));

            LaunchAction = launchAction;
            
            NarratorItemDescription = detailsViewModel.NavigationBarMenuItem.Text;
        }

        /// <summary>
        /// Call after a language change. The localized getters build new translatables on each
        /// read, so raising these names makes bindings fetch text in the new language.
        /// </summary>
        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(Title), nameof(Text), nameof(DismissTitle), nameof(DismissText), nameof(InstallButtonText));
        }
        
        /// <summary>
        /// Order of work: pick the link, report the attempt, install, then report success. Any
        /// exception from the install step is logged, resets the button and skips the success
        /// report.
        /// </summary>
        private async Task Install(object? parameter = null)
        {
            var downloadLink = DownloadUrl;

            // Logged with the interpolated link and then abandoned. The button state is left as it
            // was.
            if (!downloadLink.HasValue)
            {
                Log.Info(SS.Text_Log_GettingStarted_Source, $"Cannot install {DownloadUrl}");
                return;
            }
            
            try
            {
                // Copied to a local so the lambda below captures one value.
                string? analyticsFeatureName = AnalyticsFeatureName;
                if (!string.IsNullOrEmpty(analyticsFeatureName))
                {
                    // The discard means the attempt report runs without being awaited, so a slow
                    // or failing IPC call neither delays nor fails the install.
                    _ = IpcClients.InvokeAsync<Ipc.Protos.SSApp.SSApp.SSAppClient>(async p =>
                        await p.CrossBrandInstallAttemptAsync(new CrossBrandInstallRequest { Product = Product, AnalyticsName = analyticsFeatureName }));
                }

                if (CanExecuteDownloadedBinary)
                {
                    await InstallViaDownloadAndExecute(downloadLink.Value).ConfigureAwait(false);
                }
                else
                {
                    // ConfigureAwait(false) lets the rest of Install continue off the UI thread,
                    // which is why the catch block dispatches its state change.
                    await InstallViaWebBrowser(downloadLink.Value).ConfigureAwait(false);
                }
                
            }
            catch (Exception e)
            {
                Log.Exception(SS.Text_Log_GettingStarted_Source, e, $"Error installing from {Product}");
                
                // ProductInstallState raises PropertyChanged for bound controls, so the reset is
                // marshalled to the UI dispatcher.
                WPF.Application.Current.Dispatcher.SafeInvoke(() => 
                {
                    ProductInstallState = InstallState.InstallNeeded;
                }, WPF.Threading.DispatcherPriority.Normal);

                return;
            }
            
            // Sent only when the install step returned normally. For the browser path, that means
            // the page was opened, not that the product is installed.
            _ = IpcClients.InvokeAsync<Ipc.Protos.SSApp.SSApp.SSAppClient>(async ssAppClient =>
                await ssAppClient.SendCompleteSetupAppInstalledAsync(new()));
        }
        
        private async Task InstallViaWebBrowser(SS_URL installUrl)
        {
            // The screen name is the containing view's name plus the Screen suffix, and the
            // feature is the analytics name plus the product suffix. For example, DriveWinApp
            // sends "Drive" plus that suffix, with the origin marked as the store complete-setup
            // page.
            await WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, installUrl,
                                                                    _analyticsViewName + SS.Text_Screen, AnalyticsFeatureName + SS.VarLitGettingStarted_SelectProductList_AnalyticsProductSuffix), 
                                               SS_URL_ORIGIN.STORE_COMPLETE_SETUP, SS_URL_ACTION.NONE);
        }
        
        private async Task InstallViaDownloadAndExecute(SS_URL downloadLink)
        {
            // Set before Task.Run while still on the caller's thread, so the button disables at
            // once.
            ProductInstallState = InstallState.Downloading;

            await Task.Run(async () =>
                {
                    // The installer goes into the Downloads folder as "<Product>.exe", for example
                    // "DriveWinApp.exe". PathHelper.DistinctlyNumberedFileName then adjusts the
                    // name before the download writes to it.
                    var tempFileName = Path.Combine(KnownFolders.SafeGetDownloadsFolder(), $"{Product}.exe");
                    tempFileName = PathHelper.DistinctlyNumberedFileName(tempFileName);

                    // Builds the concrete address from the SS_URL with the complete-setup origin
                    // and no action, the same origin the browser path uses.
                    var installUrl = WebLinks.CreateUrl(downloadLink, SS_URL_ORIGIN.STORE_COMPLETE_SETUP, SS_URL_ACTION.NONE);
                    
                    Log.Info(SS.Text_Log_GettingStarted_Source, $"Downloading {Product}");
                    
                    // Joins brand, app major.minor version, Windows major.minor version and OS
                    // architecture with underscores. For example, Windows 10.0 on X64 ends in
                    // "_Windows-10.0_MidGetting-X64".
                    var userAgent =
                        $"{Config.Instance.BrandName}_{$"SSApp-{SSAppVersion.Version.ToString(2)}"}_Windows-{Environment.OSVersion.Version.ToString(2)}_MidGetting-{RuntimeInformation.OSArchitecture}";
                    await NetUtil.DownloadFileAsync(installUrl, tempFileName, userAgent: userAgent).ConfigureAwait(false);
                    
                    // This code runs inside Task.Run, so the Installing state is pushed to the UI
                    // dispatcher.
                    WPF.Application.Current.Dispatcher.SafeInvoke(() => ProductInstallState = InstallState.Installing, WPF.Threading.DispatcherPriority.Normal);

                    try
                    {
                        // A false result is turned into an exception so it reaches Install's catch
                        // block, after the finally below has removed the file.
                        if (!AppLauncher.RunAsCurrentUser(tempFileName, null, true))
                        {
                            throw new Exception($"Failed to launch installer for {Product}");
                        }
                    }
                    finally
                    {
                        // Try to delete the downloaded binary, but don't fail if this doesn't complete
                        try
                        {
                            // Runs whether the launch succeeded or threw. A delete failure is
                            // swallowed so it cannot replace the launch outcome.
                            File.Delete(tempFileName);
                        }
                        catch (Exception)
                        {
                            // Do nothing, doesn't matter
                        }
                    }
                    
                }).ConfigureAwait(false);
            
            // refresh install state now to stop it flashing 'install needed' instead of 'installed'
            await SuiteState.RefreshSuiteInstallState();

            // The state resets only after SuiteState has been refreshed, so when the button
            // reappears, IsInstalled already reflects the new install.
            ProductInstallState = InstallState.InstallNeeded;
        }

        /// <summary>
        /// Owners call this after SuiteState changes, because IsInstalled has no notification of
        /// its own.
        /// </summary>
        public void InvalidateInstalled()
        {
            OnPropertyChanged(nameof(IsInstalled));
        }

        /// <summary>
        /// Owners call this after the dismissed-products list changes.
        /// </summary>
        public void InvalidateHasBeenDismissed()
        {
            OnPropertyChanged(nameof(HasBeenDismissed));
        }

        /// <summary>
        /// The params array lets one call raise several names. Each one raises its own
        /// PropertyChanged event, in the order given.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// INarrattable member. Every item reports an empty state string.
        /// </summary>
        public string NarratorItemState()
        {
            return string.Empty;
        }
    }
}
