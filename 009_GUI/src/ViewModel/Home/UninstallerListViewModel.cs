/*
 * View model for a list of scanned applications that the user can select and uninstall. Selection
 * lives on each item's IsSelected flag, and AllChecked and ButtonsEnabled are worked out from
 * UninstallerData on every read, so the view only refreshes them when a change notification is
 * raised. Re-Scan switches the parent uninstaller view to the scanning screen and runs the scan on
 * a worker thread. Uninstall first shows a confirmation light box, and only its confirm callback
 * hands the selected items to the scanning view model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Ipc.Protos.Applications;
using GUI.Util;
using GUI.View.LightBox;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Model;
using Application = System.Windows.Application;

namespace GUI.ViewModel.Home
{
    public class UninstallerListViewModel : ParentViewModel, IRestrictedViewModel
    {
        /// <summary>
        /// Every licence state returns true; these flags are what IRestrictedViewModel exposes to
        /// the restriction check run before uninstalling.
        /// </summary>
        public bool AllowedOnFree => true;
        public bool AllowedOnTrial => true;
        public bool AllowedOnExpiredTrial => true;
        public bool AllowedOnExpiredPaid => true;

        public ICommand ReScanCommand { get; }
        public ICommand UninstallCommand { get; }
        /// <summary>
        /// This is computed on each read and is false when the list is empty or nothing is
        /// selected, so bindings only see a change when a notification for it is raised.
        /// </summary>
        public bool ButtonsEnabled => UninstallerData.Any(p => p.IsSelected);
        
        private List<AppScanProgressItem> _installedApplications;
        public List<AppScanProgressItem> InstalledApplications
        {
            get => _installedApplications;
            set
            {
                if (Equals(_installedApplications, value)) return;
                _installedApplications = value;
                OnPropertyChanged(nameof(InstalledApplications));
            }
        }

        /// <summary>
        /// Starting with an empty list lets AllChecked and ButtonsEnabled enumerate before data
        /// arrives; All over an empty list is true, so AllChecked reads true then.
        /// </summary>
        private List<AppScanProgressItem> _uninstallerData = new List<AppScanProgressItem>();
        public List<AppScanProgressItem> UninstallerData
        {
            get => _uninstallerData;
            set
            {
                // List does not override Equals, so this is a reference check: assigning the same
                // list instance again raises no notifications.
                if (Equals(_uninstallerData, value)) return;
                _uninstallerData = value;
                OnPropertyChanged(nameof(UninstallerData));
                // ButtonsEnabled and AllChecked are derived from the list, so they are announced
                // along with it.
                OnPropertyChanged(nameof(ButtonsEnabled));
                OnPropertyChanged(nameof(AllChecked));
            }
        }

        public bool AllChecked
        {
            get { return UninstallerData.All(p => p.IsSelected); }
            set
            {
                // With three items and two selected, AllChecked reads false, and setting it true
                // selects all three and enables the buttons.
                if (AllChecked == value) return;
                UninstallerData.ForEach(p => { p.IsSelected = value; });
                // Items were changed in place, so the list is re-announced to make bindings
                // re-read each item's state.
                OnPropertyChanged(nameof(UninstallerData));
                OnPropertyChanged(nameof(ButtonsEnabled)); 
            }
        }

        public ITranslatable ApplicationNameColumnHeader { get; } = L._I("Application Name");
        public ITranslatable InstallDateColumnHeader { get; } = L._I("Install Date");
        public ITranslatable SizeColumnHeader { get; } = L._I("Size");
        public ITranslatable Title { get; } = L._I("Title");
        public ITranslatable Message { get; } = L._I("Message");
        public ITranslatable ReScanButtonText { get; } = L._I("Re-Scan");
        public ITranslatable UninstallButtonText { get; } = L._I("Uninstall");

        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly UninstallerViewModel _uninstallerViewModel;

        public UninstallerListViewModel(MainWindowViewModel mainWindowViewModel, UninstallerViewModel uninstallerViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            _uninstallerViewModel = uninstallerViewModel;
            ReScanCommand = new RelayCommand(ReScan);
            UninstallCommand = new RelayCommand(Uninstall);

            L.LocaleChanged += (s, e) =>
            {
                // These notifications make bound labels re-read their translated text after a
                // locale change.
                OnPropertyChanged(nameof(ApplicationNameColumnHeader), nameof(InstallDateColumnHeader), nameof(SizeColumnHeader),
                    nameof(Title), nameof(Message), nameof(ReScanButtonText), nameof(UninstallButtonText));
            };
        }
        
        private async void ReScan(object parameter = null)
        {
            // The view switches to scanning first, and StartScan then runs off the calling thread.
            _uninstallerViewModel.UpdateView(ScanUiView.Scanning);
            await Task.Run(() => { _uninstallerViewModel.StartScan(); });
        }

        private void Uninstall(object parameter = null)
        {
            ShowConfirmLightBox();
        }

        public void UninstallerData_IsSelectedChanged(object sender, System.EventArgs e)
        {
            OnPropertyChanged(nameof(ButtonsEnabled), nameof(UninstallerData));
        }
        
         private void ShowConfirmLightBox()
        {
            // When the check fails the method returns; the log notes that the user has already
            // been prompted.
            if (!UserEnvironment.CanPreformRestrictionCheck(this))
            {
                Log.Info(LogCat, "Trial has expired, user already prompted");
                return;
            }
            
            // The selected items are copied now, and this copy is what the confirm callback
            // uninstalls, so later selection changes do not alter it.
            var selected = UninstallerData.Where(p => p.IsSelected).ToList();
            var singleSelect = selected.Count == 1;
            // Each name gets a "- " prefix, and these lines are passed to the light box as its
            // list.
            var applications = selected.Select(x => "- " + x.DisplayName).ToList();
            
            if (!selected.Any())
            {
                Log.Info(LogCat, "No apps to uninstall - early exit");
                return;
            }
    
            // Items flagged IsOurApp choose the warning text below.
            var whiteListed = selected.Where(x => x.IsOurApp).ToList();
            var lightBox = LightBoxInfo.Empty();

            // A single selection names the app in the question; with several, the question is
            // generic and the names come from the list.
            ITranslatable message = singleSelect ?
                L._I("Are you sure you wish to proceed to uninstall {0}?", () => L.Args(UninstallerData.Where(p=>p.IsSelected).First().DisplayName)) :
                L._I("Are you sure you wish to proceed to uninstall the following application(s)?");

            ITranslatable addition;
            if (whiteListed.Count > 0)
            {
                string gamerFirewall = "Gamer Firewall";
                string wipeITOne = "WipeIT";
                string norton = "Norton";
                addition = singleSelect ?
                    L._I("The application you are attempting to uninstall is part of {0}. If you uninstall this, {1} and {2} things will break.", () => L.Args(whiteListed.Where(p=>p.IsSelected).First().DisplayName, gamerFirewall, wipeITOne, norton)) :
                        L._I("Some of the applications you selected to uninstall, are part of {0}. If you proceed, {1} and {2} will break.", () => L.Args(whiteListed.Where(p => p.IsSelected).First().DisplayName, gamerFirewall, wipeITOne, norton));
            }
            else
            {
                addition = singleSelect ?
                    L._I("The application you are uninstalling will be unretrievable to you.") :
                    L._I("All selected applications will be unretrievable to you.");
            }
            // The additional text is passed as its current translation, or as an empty string when
            // that is null.
            new ConfirmLightBox(
                message, 
                (addition.Translation ?? string.Empty).WrapAsTranslatable(),
                L._I("Uninstall"),
                Localization.Cancel,
                L._I("Confirm"),
                () => {
                    // Confirming switches the view to scanning and uninstalls the copied selection
                    // on a worker thread.
                    Task.Run(() =>
                    {
                        _uninstallerViewModel.UpdateView(ScanUiView.Scanning);
                        _uninstallerViewModel.ScanningViewModel.Uninstall(selected);
                    });
                },
                null, 
                lightBox,
                applications,
                ConfirmButtonColour.Red);
            // The empty LightBoxInfo given to ConfirmLightBox is shown by assigning it to the main
            // window's CurrentLightBox through the uninstaller view model.
            _uninstallerViewModel._mainWindowViewModel.CurrentLightBox = lightBox;
        }
    }
}
