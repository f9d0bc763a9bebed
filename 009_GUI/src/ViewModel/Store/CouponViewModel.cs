/*
 * Provides the content of a store listing for a coupon product: cached translatable title and
 * message texts, a showcase item, four bullet points, three supported browsers and one supported
 * platform. Each piece is built on its first read and kept in a private field. A locale change
 * raises change notifications for the cached texts and tells the cached showcase item and bullet
 * points to refresh in place. The install button runs DoInstall through a RelayCommand, and
 * BeforeUiShown and BeforeUiRemoved flip ResetScrollViewerToTop so a bound view can react each
 * time it is shown.
 */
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
using metric_geezer.Schema;
using Utilizr.Globalisation;
using Utilizr.Win;
using WebLinks = GUI.Util.WebLinks;
using Component = metric_geezer.Schema.Component;
using Control = metric_geezer.Schema.Control;

namespace GUI.ViewModel.Store
{
	public class CouponViewModel : ParentViewModel, ICouponViewModel
	{
		#region Private methods

		/// <summary>
		/// Ignores its parameter, which is there only to fit the RelayCommand signature. It opens
		/// the coupon dashboard through a website login request tagged with the flyout menu's
		/// analytics view name, then sends an install-click behaviour metric. It reads
		/// FlyoutMenuViewModel, which the constructor sets.
		/// </summary>
		private void DoInstall(object parameter = null)
		{
			WebLinks.LoginToWebsiteAsync(new(
					userInitiated: true,
					url: SS_URL.TOTALCOUPON_DASHBOARD,
					FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName,
					source: SS_URL_ACTION.NONE
			), SS_URL_ORIGIN.STORE_COUPON, SS_URL_ACTION.NONE);

			metric_geezer.MetricGeezer.Send(p => p.OnBehaviourInteract(UILocation.PageStore, Behaviour.Clicked_Install, Component.TotalCouponStoreListing, Control.BtnInstall));
		}

		#endregion

		#region Private properties

		/// <summary>
		/// Each field is null until its property is first read; the property then builds the value
		/// once and returns the same instance on every later read.
		/// </summary>
		private ShowcaseItem _showcaseItem;
		private ITranslatable _titleText;
		private ITranslatable _messageText;
		private List<BulletPointInfo> _bulletPoints;

		private List<Ipc.Protos.Browser.Browser> _supportedBrowsers;
		private ITranslatable _supportedBrowsersLabel;
		private List<StorePlatformSupportItem> _supportedPlatforms;

		#endregion

		#region Public properties

		public ShowcaseItem ShowcaseItem
		{
			get
			{
				// A locale change does not rebuild this item; the constructor's handler calls
				// InvalidateLocale on it instead.
				return _showcaseItem ??= new()
				{
					Header = Brand.Config.Instance.CouponBrandDisplayName.WrapAsTranslatable(),
					Message = lang.Store_Coupon_Message.I(() => L.Args(Brand.Config.Instance.CouponBrandDisplayName)),
					Picture = Branding.Instance.CouponDrmLargeBanner,
					Icon = Branding.Instance.BrandCreatorSky128,
					ButtonType = ShowcaseButton.InstallExtension,
					ButtonCommand = new RelayCommand(DoInstall)
				};
			}
		}

		public ITranslatable TitleText
		{
			get
			{
				return _titleText ??= lang.Common_ExclusiveOffer.I();
			}
		}

		public ITranslatable MessageText
		{
			get
			{
				return _messageText ??= lang.Coupon_Intro_Body.I(() => L.Args(Brand.Config.Instance.CouponBrandDisplayName));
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
							new BulletPointInfo(Res.Assets.Images.Icon_Scan_LayoutedWhite16, lang.Store_Coupon_VPNDetection.I(), lang.Store_Coupon_VPNDetection_Desc.I()),
							new BulletPointInfo(Res.Assets.Images.Icon_Geolocation_LayoutedWhite16, lang.Store_Coupon_GeolocationDetection.I(), lang.Store_Coupon_GeolocationDetection_Desc.I()),
							new BulletPointInfo(Res.Assets.Images.Icon_Favoris, lang.Store_Coupon_AutomaticSearch.I(), lang.Store_Coupon_AutomaticSearch_Desc.I()),
							new BulletPointInfo(Res.Assets.Images.Icon_Networks_LayoutedWhite16, lang.Store_Coupon_Action.I(), lang.Store_Coupon_Action_Desc.I(() => L.Args(Brand.Config.Instance.CouponBrandDisplayName)))
						];
				}

				return _bulletPoints;
			}
		}

		public List<Ipc.Protos.Browser.Browser> SupportedBrowsers
		{
			get
			{
				return _supportedBrowsers ??=
					[
						Ipc.Protos.Browser.Browser.Chrome,
						Ipc.Protos.Browser.Browser.Firefox,
						Ipc.Protos.Browser.Browser.Edge
					];
			}
		}

		public ITranslatable SupportedBrowsersLabel
		{
			get
			{
				return _supportedBrowsersLabel ??= lang.Common_SupportedBrowsers.I();
			}
		}

		public List<StorePlatformSupportItem> SupportedPlatforms
		{
			get
			{
				return _supportedPlatforms ??=
					[
						StorePlatformSupportItem.Browser
					];
			}
		}

		#endregion

		#region Show QR code

		public string QrCode => null;

		public bool ShowQrCode => false;

		public LazyUI AlternativeQrCodeUI => null;

		#endregion

		#region ResetScrollViewerToTop : bool

		private bool _resetScrollViewerToTop;
		public bool ResetScrollViewerToTop
		{
			get => _resetScrollViewerToTop;

			set
			{
				// Skipping equal values means a notification is raised only on a real change, so
				// BeforeUiRemoved must set false before the next BeforeUiShown can raise one
				// again.
				if (_resetScrollViewerToTop == value)
					return;

				_resetScrollViewerToTop = value;
				OnPropertyChanged(nameof(ResetScrollViewerToTop));
			}
		}

		#endregion

		public CouponFlyoutMenuViewModel FlyoutMenuViewModel { get; }

		public CouponViewModel(CouponFlyoutMenuViewModel flyoutMenuViewModel)
		{
			FlyoutMenuViewModel = flyoutMenuViewModel;

			// TitleText, MessageText and SupportedBrowsersLabel hold cached ITranslatable
			// instances, so the view is told to read them again; the showcase item and bullet
			// points are refreshed only if they have already been built.
			L.LocaleChanged += (s, e) =>
			{
				OnPropertyChanged(nameof(TitleText),
					nameof(MessageText),
					nameof(SupportedBrowsersLabel));

				_showcaseItem?.InvalidateLocale();
				_bulletPoints?.ForEach(p => p.InvalidateLocale());
			};
		}

		public void BeforeUiShown() => ResetScrollViewerToTop = true;

		public void BeforeUiRemoved() => ResetScrollViewerToTop = false;
	}
}
