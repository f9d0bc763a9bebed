/*
 * Drives the device-licence screen. One LicenceState value picks the header, subheader, button
 * texts, centre icon, colour and visibility flags, and its setter raises change notifications for
 * each property derived from it. The two button commands branch on that same state. Depending on
 * it they refresh the licence over IPC, open a website page, or re-enable protection and then
 * return home or start a scan. Refresh moves the state through Checking to Assigned, Unknown or
 * Error, and locale changes re-raise the text properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Google.Protobuf.WellKnownTypes;
using GUI.Controls;
using GUI.Model;
using GUI.Shapes;
using GUI.Util;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;

namespace GUI.ViewModel
{
	public class LicenseViewModel : ParentViewModel
	{
		/// <summary>
		/// Written only through the LicenceState setter, so the derived properties are always
		/// notified.
		/// </summary>
		private LicenceStates _licenceState;

		private readonly MainWindowViewModel _mainWindowViewModel;

		public ICommand NoLicensesCommand { get; }

		/// <summary>
		/// Only the NoLicence state shows this link; NoLicenceAfterCheck does not.
		/// </summary>
		public bool ShowLinkButton => LicenceState == LicenceStates.NoLicence;

		public ITranslatable Header
		{
			get
			{
				switch (LicenceState)
				{
				case LicenceStates.Unknown:
					return L._I(LCodes.Device_licence_header);
				case LicenceStates.Checking:
					return L._I(LCodes.Device_licence_checking_header);
				case LicenceStates.NoLicenceAfterCheck:
				{
					return L._I(LCodes.Device_licence_noLicence_check_header, () => L.Args(SwishTextShape.DefaultSwitchCharacter));
				}
				case LicenceStates.Assigned:
				{
					return L._I(LCodes.Device_licence_protected_header, () => L.Args(SwishTextShape.DefaultSwitchCharacter));
				}
				case LicenceStates.NoLicence:
				// Error and any other unlisted state fall back to the no-licence header.
				default:
					return L._I(LCodes.Device_licence_noLicence_header, () => L.Args(SwishTextShape.DefaultSwitchCharacter));
				}
			}
		}

		private void DoNoLicences(object parameter = null)
		{
			// The async call is not awaited, so the command returns before the website opens.
			WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.KB_NO_LICENSE,
				LCodes.Marketing_Ad_ServerLicences_Button, LCodes.Marketing_Ad_ServerLicences_Button_MTTT), SS_URL_ORIGIN.OUT_OF_DEVICE_LICENCES,
				SS_URL_ACTION.NONE);
		}

		public ITranslatable SubHeader
		{
			get
			{
				switch (LicenceState)
				{
				case LicenceStates.Unknown:
				{
					// Accounts with the unlimited-devices addon get fixed text instead of
					// used/total counts.
					if (UnlimitedDevices)
					{
						return L._I(LCodes.Device_licence_subHeader_unlimitedDevices);
					}

					// With 3 of 5 licences used, the arguments are 3 and 5.
					return L._I(LCodes.Device_licence_subHeader_clamsAccountDevices, () => L.Args(ServiceState.Account.UsedLicenses, ServiceState.Account.TotalLicenses));
				}
				case LicenceStates.Checking:
					// Checking shows an empty subheader while the spinner is visible.
					return string.Empty.WrapAsTranslatable();
				case LicenceStates.NoLicenceAfterCheck:
					return L._I(LCodes.Device_licence_noLicence_check_subHeader);
				case LicenceStates.Assigned:
					return L._I(LCodes.Device_licence_protected_subHeader, () =>
						L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
				case LicenceStates.NoLicence:
				default:
					return L._I(LCodes.Device_licence_noLicence_subHeader, () =>
						L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
				}
			}
		}

		public List<StartScanButtonOption> StartOptions { get; }

		public ITranslatable LeftButtonText
		{
			get
			{
				// Assigned turns the left button into Return and the right into Scan; every other
				// state shows Refresh and Protect.
				if (LicenceState == LicenceStates.Assigned)
				{
					return L._I(LCodes.Generic_Return);
				}

				return L._I(LCodes.Device_licence_button_refresh);
			}
		}

		public ITranslatable RightButtonText
		{
			get
			{
				if (LicenceState == LicenceStates.Assigned)
				{
					return L._I(LCodes.Scan_Menu_Title);
				}

				return L._I(LCodes.Device_licence_button_protect);
			}
		}

		public ICommand LeftButtonCommand { get; }

		public ICommand RightButtonCommand { get; }

		public bool IsScanButtonVisible => LicenceState == LicenceStates.Assigned;

		private string _icon = BrandResources.Instance.LogoBlueAssigned;
		public string Icon
		{
			get { return _icon; }
			set
			{
				// Skips notification when the same icon path is set again.
				if (string.Equals(_icon,value))
				{
					return;
				}
				_icon = value;
				OnPropertyChanged(nameof(Icon));
			}
		}

		public string IconCentre
		{
			get
			{
				// Only Checking and Assigned differ; Error and every other state show the
				// exclamation icon.
				switch (LicenceState)
				{
				case LicenceStates.Checking:
					return ResourceHelper.ActivityIcon;
				case LicenceStates.Assigned:
					return ResourceHelper.LockIcon;
				case LicenceStates.Error:
					return ResourceHelper.ExclamationIcon;
				default:
					return ResourceHelper.ExclamationIcon;
				}
			}
		}

		public bool IsChecking => LicenceState == LicenceStates.Checking;

		/// <summary>
		/// False only while a refresh is in progress.
		/// </summary>
		public bool IsEnabled => LicenceState != LicenceStates.Checking;

		public ProgressCircleColour Colour
		{
			get
			{
				if (LicenceState == LicenceStates.Assigned)
				{
					return ProgressCircleColour.Green;
				}

				return ProgressCircleColour.Grey;
			}
		}

		public LicenceStates LicenceState
		{
			get => _licenceState;
			set
			{
				// A repeated value raises no notifications.
				if (_licenceState == value)
				{
					return;
				}

				_licenceState = value;
				OnPropertyChanged(nameof(LicenceState));
				OnPropertyChanged(nameof(Header));
				OnPropertyChanged(nameof(SubHeader));
				OnPropertyChanged(nameof(LeftButtonText));
				OnPropertyChanged(nameof(RightButtonText));
				OnPropertyChanged(nameof(IsScanButtonVisible));
				OnPropertyChanged(nameof(IsEnabled));
				OnPropertyChanged(nameof(IsChecking));
				OnPropertyChanged(nameof(IconCentre));
				OnPropertyChanged(nameof(ShowLinkButton));
				OnPropertyChanged(nameof(Colour));
			}
		}

		public LicenseViewModel(MainWindowViewModel mainWindowViewModel)
		{
			StartOptions = new List<StartScanButtonOption>
			{
				new StartScanButtonOption(OnDemandScanType.Quick, L._I(LCodes.Scan_TypeItem_QuickScan)),
				new StartScanButtonOption(OnDemandScanType.CustomUi, L._I(LCodes.Scan_TypeItem_CustomScan))
			};

			NoLicensesCommand = new RelayCommand(DoNoLicences);
			_mainWindowViewModel = mainWindowViewModel;
			// Unknown, NoLicenceAfterCheck and Error re-query the licence. Any other state enables
			// protection and goes back to the status view.
			LeftButtonCommand = new RelayCommand(obj =>
			{
				if (LicenceState == LicenceStates.Unknown || LicenceState == LicenceStates.NoLicenceAfterCheck || LicenceState == LicenceStates.Error)
				{
					Refresh(obj);
				}
				else
				{
					_mainWindowViewModel.HomeViewModel.StatusFlyoutMenuViewModel.StatusViewModel.EnableProtectionForAccount();
					ReturnHome(obj);
				}
			});
			// Unknown and NoLicenceAfterCheck open the manage-devices page. Other states need an
			// OnDemandScanType parameter; without one the command does nothing.
			RightButtonCommand = new RelayCommand(obj =>
			{
				if (LicenceState == LicenceStates.Unknown || LicenceState == LicenceStates.NoLicenceAfterCheck)
				{
					ProtectDevice(obj);
				}
				else
				{
					if (obj is not OnDemandScanType onDemandScanType)
					{
						return;
					}
					_mainWindowViewModel.HomeViewModel.StatusFlyoutMenuViewModel.StatusViewModel.EnableProtectionForAccount();
					// forceReset restarts the scan view for the chosen scan type.
					_mainWindowViewModel.StartAntivirusScan(onDemandScanType, forceReset: true, LCodes.CC_Promo_Refund);
					EnableMenuAgain();
				}
			});
			// Text is rebuilt per locale, so the four text properties are re-raised and each scan
			// option refreshes its own label.
			L.LocaleChanged += delegate
			{
				OnPropertyChanged(nameof(Header), nameof(SubHeader), nameof(LeftButtonText), nameof(RightButtonText));
				StartOptions.ForEach(delegate(StartScanButtonOption p)
				{
					p.InvalidateLocale();
				});
			};
		}

		private void ReturnHome(object parameter = null)
		{
			// Menu state is restored before the status view is shown.
			EnableMenuAgain();
			_mainWindowViewModel.ShowStatus(true);
		}

		private void EnableMenuAgain()
		{
			// Clearing PriorityView and re-enabling the navigation button and tray icon undoes the
			// lock-down that kept the user on this screen.
			_mainWindowViewModel.HomeViewModel.NavigationBarButton.PriorityView = null;
			_mainWindowViewModel.UpdateNavigationBarButtonEnableState(true);
			_mainWindowViewModel.TrayIcon.UpdateEnabledState(true);
		}

		/// <summary>
		/// async void, so every failure must be caught here; any exception is turned into the Error
		/// state.
		/// </summary>
		private async void Refresh(object parameter = null)
		{
			LicenceState = LicenceStates.Checking;

			LicenceStatusResponse? response = null;
			bool hasDeviceClaimedLicence = false;
			try
			{
				// The two-second delay makes Checking stay visible for at least that long, even
				// when IPC answers at once. WhenAll waits for both tasks, so an IPC failure also
				// surfaces only after the delay.
				await Task.WhenAll([
					IpcClients.InvokeAsync<Ipc.Protos.SSApp.SSApp.SSAppClient>(async ssAppClient =>
					{
						response = await ssAppClient.LicenceStatusAsync(new Empty());
					}),
					Task.Delay(2000)
				]);

				hasDeviceClaimedLicence = response.HasDeviceClaimedLicence;
				// A device with no claimed licence goes back to Unknown, not NoLicence.
				LicenceState = hasDeviceClaimedLicence ? LicenceStates.Assigned : LicenceStates.Unknown;
			}
			catch (Exception e)
			{
				Log.Exception(LogCat, e, nameof(Refresh));
				// Error lets the left button run Refresh again.
				LicenceState = LicenceStates.Error;
			}
		}

		private void ProtectDevice(object parameter = null)
		{
			// Unlike DoNoLicences, this uses the synchronous LoginToWebsite.
			WebLinks.LoginToWebsite(new WebAnalyticsInfo(true, SS_URL.MANAGE_DEVICES,
				LCodes.Device_licence_Button_FixMe, LCodes.Device_licence_Button_FixMe_MTTT), SS_URL_ORIGIN.OUT_OF_DEVICE_LICENCES,
				SS_URL_ACTION.NONE);
		}

		/// <summary>
		/// False when the account has no addons; true if any addon carries the unlimited-devices
		/// plan code.
		/// </summary>
		private bool UnlimitedDevices => ServiceState.Account.Addons.Any(a =>
			a.RealPlanCode == AddonPlanCodes.PLAN_UNLIMITED_DEVICES_ESSENTIAL);
	}
}
