/*
 * Provides the content of the drive store listing: cached texts, a showcase item, four bullet
 * points, four supported platforms and a QR code taken from the account, with no supported
 * browsers. Unlike the coupon listing, the showcase button type follows the account. BeforeUiShown
 * sets it at once and subscribes to account updates, and BeforeUiRemoved unsubscribes, so the
 * button is kept current only while the view is shown. A locale change raises notifications for
 * the cached texts and refreshes the cached showcase item and bullet points in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Utilizr;
using Utilizr.WPF;
using GUI.Model;
using System.Windows.Controls;
using System.Web;
using Brand;
using GUI.Controls;
using GUI.Util;
using Ipc.Protos.Browser;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF.Extension;
using Utilizr.Win;
using WebLinks = GUI.Util.WebLinks;
using metric_geezer.Schema;
using Component = metric_geezer.Schema.Component;
using Control = metric_geezer.Schema.Control;

namespace GUI.ViewModel.Store
{
	public class DriveViewModel : ParentViewModel, IDriveViewModel
	{
		#region Private methods

		private void ServiceState_AccountUpdated(Ipc.Protos.SSApp.Account account)
		{
			UpdateView();
		}

		/// <summary>
		/// Queues the button change on the application dispatcher at Normal priority; an exception
		/// thrown while queueing is logged, not rethrown. For example, an account with drive that
		/// has not expired gets InstallWinApp, and any other account gets Drive2GbFree.
		/// </summary>
		private void UpdateView()
		{
			try
			{
				System.Windows.Application.Current.Dispatcher.SafeBeginInvoke(() =>
				{
					ShowcaseItem.ButtonType = ServiceState.Account.HasDriveAndNotExpired ? ShowcaseButton.InstallWinApp : ShowcaseButton.Drive2GbFree;
				}, System.Windows.Threading.DispatcherPriority.Normal);
			}
			catch (Exception e)
			{
				Log.Exception(LogCat, e);
			}
		}

		/// <summary>
		/// Opens the drive dashboard through a website login request tagged with the flyout menu's
		/// analytics view name, then sends an install-click metric; the parameter is ignored.
		/// </summary>
		private void DoInstall(object parameter = null)
		{
			WebLinks.LoginToWebsiteAsync(new(
					userInitiated: true,
					url: SS_URL.TOTALDRIVE_DASHBOARD,
					FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName,
					source: SS_URL_ACTION.NONE
			), SS_URL_ORIGIN.STORE_DRIVE, SS_URL_ACTION.NONE);

			metric_geezer.MetricGeezer.Send(p => p.OnBehaviourInteract(UILocation.PageStore, Behaviour.Clicked_Install, Component.TotalDriveStoreListing, Control.BtnInstall));
		}

		#endregion

		#region Private properties

		private ShowcaseItem _showcaseItem;
		private ITranslatable _titleText;
		private ITranslatable _messageText;
		private List<BulletPointInfo> _bulletPoints;
		private List<StorePlatformSupportItem> _supportedPlatforms;

		#endregion

		#region Public properties

		public ShowcaseItem ShowcaseItem
		{
			get
			{
				// ButtonType is not set here, so it keeps its default value until UpdateView
				// assigns it.
				return _showcaseItem ??= new()
				{
					Header = Brand.Config.Instance.DriveBrandDisplayName.WrapAsTranslatable(),
					Message = lang.Store_Drive_Message.I(),
					Picture = Branding.Instance.DriveLargeBanner,
					Icon = Branding.Instance.BrandList256,
					ButtonCommand = new RelayCommand(DoInstall)
				};
			}
		}

		public ITranslatable TitleText
		{
			get
			{
				return _titleText ??= lang.Store_Drive_Title.I();
			}
		}

		public ITranslatable MessageText
		{
			get
			{
				// The intro text takes the drive product's maximum device count as its argument.
				return _messageText ??= lang.Store_Drive_Intro.I(() => L.Args(TranslatableRes.ProductMaxDevices_Drive));
			}
		}

		public List<BulletPointInfo> BulletPoints
		{
			get
			{
				if (_bulletPoints == null)
				{
					_bulletPoints =
					[
						new BulletPointInfo(Res.Assets.Images.Icon_Drive_LayoutedWhite16, lang.Product_Drive_CryptoFolders.I(), lang.Product_Drive_CryptoFolders_Desc.I()),
						new BulletPointInfo(Res.Assets.Images.Icon_CopyFiles_LayoutedWhite16, lang.Product_Drive_EmergencyProtect.I(), lang.Product_Drive_EmergencyProtect_Desc.I()),
						new BulletPointInfo(Res.Assets.Images.Icon_SendFiles_LayoutedWhite16, lang.Product_Drive_CloudStorage.I(), lang.Product_Drive_CloudStorage_Desc.I()),
						new BulletPointInfo(Res.Assets.Images.Icon_Files_LayoutedWhite16, lang.Store_Drive_Recover.I(), lang.Store_Drive_Recover_Desc.I())
					];
				}

				return _bulletPoints;
			}
		}

		/// <summary>
		/// This listing has no supported browser list or label; both getters return null.
		/// </summary>
		public List<Ipc.Protos.Browser.Browser> SupportedBrowsers
		{
			get
			{
				return null;
			}
		}

		public ITranslatable SupportedBrowsersLabel
		{
			get
			{
				return null;
			}
		}

		public List<StorePlatformSupportItem> SupportedPlatforms
		{
			get
			{
				return _supportedPlatforms ??=
					[
						StorePlatformSupportItem.Windows,
						StorePlatformSupportItem.MacOS,
						StorePlatformSupportItem.AppleAppStore,
						StorePlatformSupportItem.GooglePlayStore
					];
			}
		}

		#endregion

		#region Show QR code

		/// <summary>
		/// Read from the account on every get, so it is not cached like the other properties.
		/// </summary>
		public string QrCode => ServiceState.Account.MobileAppDownloadQrCodeDrive;

		public bool ShowQrCode => true;

		public LazyUI AlternativeQrCodeUI => null;

		#endregion

		#region ResetScrollViewerToTop : bool

		private bool _resetScrollViewerToTop;
		public bool ResetScrollViewerToTop
		{
			get => _resetScrollViewerToTop;

			set
			{
				if (_resetScrollViewerToTop == value)
					return;

				_resetScrollViewerToTop = value;
				OnPropertyChanged(nameof(ResetScrollViewerToTop));
			}
		}

		#endregion

		public DriveFlyoutMenuViewModel FlyoutMenuViewModel { get; }

		public DriveViewModel(DriveFlyoutMenuViewModel flyoutMenuViewModel)
		{
			FlyoutMenuViewModel = flyoutMenuViewModel;

			L.LocaleChanged += (s, e) =>
			{
				OnPropertyChanged(nameof(TitleText),
					nameof(MessageText),
					nameof(SupportedBrowsersLabel));

				_showcaseItem?.InvalidateLocale();
				_bulletPoints?.ForEach(p => p.InvalidateLocale());
			};
		}

		/// <summary>
		/// UpdateView runs before the subscription so the button reflects the current account even
		/// if no update arrives. Each call here needs a matching BeforeUiRemoved; otherwise the
		/// handler is added twice and UpdateView then runs twice per update.
		/// </summary>
		public void BeforeUiShown()
		{
			ResetScrollViewerToTop = true;

			UpdateView();

			ServiceState.AccountUpdated += ServiceState_AccountUpdated;
		}

		public void BeforeUiRemoved()
		{
			ResetScrollViewerToTop = false;

			ServiceState.AccountUpdated -= ServiceState_AccountUpdated;
		}
	}
}
