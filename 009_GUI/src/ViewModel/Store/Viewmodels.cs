/*
 * View models for a WPF store section reached from the navigation bar. StoreViewModel builds the
 * store flyout menu in a fixed order: a home entry, a "My plan" group, the pages the account's
 * suite includes, an "Add-ons" group with the remaining pages, and a licences entry. It rebuilds
 * that menu on each account update. PasswordViewModel supplies one listing's content, creating its
 * texts and lists on first read, and refreshes its showcase button between BeforeUiShown and
 * BeforeUiRemoved. SuiteHomeFlyoutMenuViewModel makes the home entry, whose view and view model
 * are built only when first needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GUI.Controls;
using GUI.Model;
using GUI.Util;
using GUI.View.Store;
using GUI.ViewModel.Navigation;
using Ipc.Protos.Browser;
using Ipc.Protos.SSApp;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Utilizr.WPF.Extension;
using AppMetricSdk.Model;
using System.Windows;
using HelperClient;
using metric_geezer;
using RelayCommand = Utilizr.WPF.RelayCommand;

namespace GUI.ViewModel.Store;
using Account = Ipc.Protos.SSApp.Account;

#region PasswordViewModel

public class PasswordViewModel : ParentViewModel, IPasswordViewModel, IStoreListingViewModel
{
	/// <summary>
	/// Built once, on first read. DoInstall is its button action. UpdateView sets ButtonType
	/// afterwards, so the button state is refreshed whenever the view is shown or the account
	/// changes.
	/// </summary>
	public ShowcaseItem ShowcaseItem => _showcaseItem ??=
		new ShowcaseItem
		{
			Header = Brand.Config.Instance.PasswordBrandDisplayName.WrapAsTranslatable(),
			Message = L._I("Automatic and secure. Always there when you need it"),
			Picture = Resources.StorePasswordShowcaseIcon,
			Icon = Resources.StoreIcon_Password,
			ButtonCommand = new RelayCommand(DoInstall)
		};

	public ITranslatable TitleText => _titleText ??= L._I("Your new password manager that works everywhere");

	/// <summary>
	/// The lambda passes the brand's password display name as the argument to the translated
	/// message, so the brand name is filled in each time the text is translated.
	/// </summary>
	public ITranslatable MessageText => _messageText ??= L._I("Elsato lets you securely store and share sensitive information.\n\nEverything you add to your password vault can be accessed anytime, anywhere, and on any device.", () => L.Args(Brand.Config.Instance.PasswordBrandDisplayName));

	public List<BulletPointInfo> BulletPoints => _bulletPoints ??=
	[
		new BulletPointInfo(Resources.IQ_AntiTheft, L._I("Autofill"), L._I("Automatically fill usernames, passwords, emails, and more - without manually typing.")),
		new BulletPointInfo(Resources.StoreList_Icon_Passwords, L._I("Generate strong passwords"), L._I("Create hard-to-crack passwords that help keep your information and accounts safe.")),
		new BulletPointInfo(Resources.IQ_Parental, L._I("Share with confidence"), L._I("Easily share credit card and contact details with just a few clicks.")),
		new BulletPointInfo(Resources.DarkWebMonitoring, L._I("Dark web monitoring"), L._I("Scans the dark web* and duly notifies you whenever your exact login details are up for grabs.")),
	];

	public List<Browser> SupportedBrowsers => _supportedBrowsers ??=
	[
		Browser.Chrome,
		Browser.Firefox,
		Browser.Safari,
		Browser.Edge,
	];

	public ITranslatable SupportedBrowsersLabel => _supportedBrowsersLabel ??= L._I("Supported browsers");

	public List<StorePlatformSupportItem> SupportedPlatforms => _supportedPlatforms ??=
	[
		StorePlatformSupportItem.Browser,
		StorePlatformSupportItem.AppleAppStore,
		StorePlatformSupportItem.GooglePlayStore
	];

	/// <summary>
	/// Read from the current account on every get rather than cached, so it reflects the latest
	/// account data.
	/// </summary>
	public string? QrCode => ServiceState.Account.MobileAppDownloadQrCodePassword;

	public bool ShowQrCode => true;
	public LazyUI? AlternativeQrCodeUI => null;

	/// <summary>
	/// The setter raises a change only when the value differs. BeforeUiShown sets it true and
	/// BeforeUiRemoved sets it false, so each new showing is a false-to-true change the view can
	/// react to.
	/// </summary>
	public bool ResetScrollViewerToTop
	{
		get => _resetScrollViewerToTop;
		set
		{
			if(_resetScrollViewerToTop == value)
				return;

			_resetScrollViewerToTop = value;
			OnPropertyChanged(nameof(ResetScrollViewerToTop));
		}
	}

	/// <summary>
	/// When the locale changes, the cached translatables raise property changes. Only the showcase
	/// item and bullet points created so far are told to re-translate, which is why the
	/// null-conditional calls are used.
	/// </summary>
	public PasswordViewModel(PasswordFlyoutMenuViewModel passwordFlyoutMenuViewModel)
	{
		_passwordFlyoutMenuViewModel = passwordFlyoutMenuViewModel;

		L.LocaleChanged += (_, _) =>
		{
			OnPropertyChanged([nameof(MessageText), nameof(TitleText), nameof(SupportedBrowsersLabel)]);
			_showcaseItem?.InvalidateLocale();
			_bulletPoints?.ForEach(p => p.InvalidateLocale());
		};
	}

	/// <summary>
	/// Pair this with BeforeUiRemoved. The account subscription lives only while the UI is shown,
	/// so hidden listings do no refresh work.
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

	void ServiceState_AccountUpdated(Account account) => UpdateView();

	/// <summary>
	/// Property updates are posted to the UI dispatcher because account updates may arrive off the
	/// UI thread. The button shows Owned when the password page is in the user's suite, otherwise
	/// InstallExtension. The catch logs only failures to post; the delegate itself runs later.
	/// </summary>
	void UpdateView()
	{
		try
		{
			Application.Current.Dispatcher.SafeBeginInvoke(() =>
			{
				OnPropertyChanged(nameof(ShowcaseItem));
				ShowcaseItem.ButtonType = _passwordFlyoutMenuViewModel.IncludedInUsersSuite ? ShowcaseButton.Owned : ShowcaseButton.InstallExtension;
			});
		}
		catch(Exception e)
		{
			Log.Exception(LogCat, e);
		}
	}

	#region private

	/// <summary>
	/// The parameter is ignored. The website call is tagged with the password menu item's analytics
	/// view name and the action "install", and an upsell engagement metric is sent alongside it.
	/// </summary>
	void DoInstall(object? parameter = null)
	{
		WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(userInitiated: true, SS_URL.ELSATO, _passwordFlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, "install"), SS_URL_ORIGIN.STORE_PASSWORD);
		MetricGeezer.Send(p => p.OnBehaviourInteract(
			BehaviourEngagementCustom.INSTALL_PASSWORD_BUTTON_STORE,
			BehaviourEngagementCategory.UPSELL_PAGE_TYPE,
			BehaviourEngagementActionType.EXTERNAL_LINK_CLICK,
			BehaviourEngagementName.STORE_FLYOUT));
	}
	#endregion

	ShowcaseItem? _showcaseItem;
	ITranslatable? _titleText;
	ITranslatable? _messageText;
	List<BulletPointInfo>? _bulletPoints;
	List<Browser>? _supportedBrowsers;
	ITranslatable? _supportedBrowsersLabel;
	List<StorePlatformSupportItem>? _supportedPlatforms;
	bool _resetScrollViewerToTop;
	readonly PasswordFlyoutMenuViewModel _passwordFlyoutMenuViewModel;
}

#endregion

#region StoreViewModel

public class StoreViewModel : ParentViewModel, IStoreViewModel, INavigationBarButtonProvider
{
	public INavigationBarButton NavigationBarButton { get; }

	readonly NavigationBarFlyoutDefaultMenuItemGroupViewModel _mySuiteGroup;
	readonly NavigationBarFlyoutDefaultMenuItemGroupViewModel _addonGroupVm;
	readonly NavigationBarFlyoutDefaultMenuViewModel _flyoutMenuVm;

	public SuiteHomeFlyoutMenuViewModel SuiteHomeFlyoutMenuViewModel { get; }
	public MobileAntivirusAppFlyoutMenuViewModel MobileAntivirusAppFlyoutMenuViewModel { get; }
	public AdblockFlyoutMenuViewModel AdblockFlyoutMenuViewModel { get; }
	public PasswordFlyoutMenuViewModel PasswordFlyoutMenuViewModel { get; }
	public WebShieldFlyoutMenuViewModel WebShieldFlyoutMenuViewModel { get; }
	public VpnFlyoutMenuViewModel VpnFlyoutMenuViewModel { get; }
	public IdentityProtectionFlyoutMenuViewModel IdentityProtectionFlyoutMenuViewModel { get; }
	public LicencesFlyoutMenuViewModel LicencesFlyoutMenuViewModel { get; }
	public CleanerFlyoutMenuViewModel CleanerFlyoutMenuViewModel { get; }
	public DriveFlyoutMenuViewModel DriveFlyoutMenuViewModel { get; }

	/// <summary>
	/// The order of steps matters. The page view models must exist before _allDynamicStorePages,
	/// the two groups before UpdateMenu, and _flyoutMenuVm before NavigationBarButton, which
	/// UpdateCompleteSetupCount then writes to. The initial selection is the first view entry in
	/// the list, which is the suite home entry.
	/// </summary>
	public StoreViewModel(MainWindowViewModel mainVm)
	{
		SuiteHomeFlyoutMenuViewModel = new SuiteHomeFlyoutMenuViewModel(mainVm);
		MobileAntivirusAppFlyoutMenuViewModel = new MobileAntivirusAppFlyoutMenuViewModel();
		AdblockFlyoutMenuViewModel = new AdblockFlyoutMenuViewModel();
		WebShieldFlyoutMenuViewModel = new WebShieldFlyoutMenuViewModel();
		PasswordFlyoutMenuViewModel = new PasswordFlyoutMenuViewModel();
		VpnFlyoutMenuViewModel = new VpnFlyoutMenuViewModel(mainVm);
		IdentityProtectionFlyoutMenuViewModel = new IdentityProtectionFlyoutMenuViewModel(mainVm);
		LicencesFlyoutMenuViewModel = new LicencesFlyoutMenuViewModel();
		CleanerFlyoutMenuViewModel = new CleanerFlyoutMenuViewModel();
		DriveFlyoutMenuViewModel = new DriveFlyoutMenuViewModel();

		_allDynamicStorePages =
		[
			MobileAntivirusAppFlyoutMenuViewModel,
			AdblockFlyoutMenuViewModel,
			WebShieldFlyoutMenuViewModel,
			PasswordFlyoutMenuViewModel,
			VpnFlyoutMenuViewModel,
			IdentityProtectionFlyoutMenuViewModel,
			CleanerFlyoutMenuViewModel,
			DriveFlyoutMenuViewModel
		];

		_mySuiteGroup = new NavigationBarFlyoutDefaultMenuItemGroupViewModel(L._I("My plan"));
		_addonGroupVm = new NavigationBarFlyoutDefaultMenuItemGroupViewModel(L._I("Add-ons"));

		var flyoutMenuItems = UpdateMenu();
		var selectedMenuItem = flyoutMenuItems.OfType<INavigationBarDefaultFlyoutMenuItemViewEntry>().First();
		_flyoutMenuVm = new NavigationBarFlyoutDefaultMenuViewModel(L._I("Store"), flyoutMenuItems, selectedMenuItem);
		NavigationBarButton = new NavigationBarButtonViewModel(Resources.NavigationBar_Icon_Store, L._I("Store"), this, _flyoutMenuVm);
		UpdateCompleteSetupCount();

		// The active item is read before the list is replaced and written back afterwards, so the
		// user's selection carries over the rebuild.
		ServiceState.AccountUpdated += _ =>
		{
			var flyoutMenuItems = UpdateMenu();
			var selectedMenuItem = _flyoutMenuVm.ActiveMenuItem;
			_flyoutMenuVm.FlyoutMenuItems = flyoutMenuItems;
			_flyoutMenuVm.ActiveMenuItem = selectedMenuItem;
		};

		SuiteState.SuiteOverallStateChanged += UpdateCompleteSetupCount;
	}

	/// <summary>
	/// Sets the badge on the store button to the number of outstanding installs. SafeInvoke runs it
	/// on the UI thread because SuiteOverallStateChanged may be raised elsewhere.
	/// </summary>
	void UpdateCompleteSetupCount() => Application.Current.Dispatcher.SafeInvoke(() => NavigationBarButton.NotificationCount = SuiteState.InstallOutstanding);

	/// <summary>
	/// Each call returns a new list. Example: if the suite includes Vpn (PriorityIndex 1) and
	/// Password (PriorityIndex 3), the result is home, My plan, Vpn, Password, Add-ons, the other
	/// six pages by ascending PriorityIndex, then Licences. Pages that aren't menu item providers
	/// are skipped. Pages with CanShow false stay in the list but have ShowInFlyoutMenu set to
	/// false.
	/// </summary>
	List<INavigationBarFlyoutDefaultMenuItem> UpdateMenu()
	{
		List<INavigationBarFlyoutDefaultMenuItem> flyoutMenuItems =
		[
			SuiteHomeFlyoutMenuViewModel.NavigationBarMenuItem,
			_mySuiteGroup
		];

		var ownedPages = _allDynamicStorePages.Where(p => p.IncludedInUsersSuite).OrderBy(p => p.PriorityIndex);
		// Defined as the complement of ownedPages, so each page falls into exactly one of the two
		// sections.
		var additionalPages = _allDynamicStorePages.Where(p => !ownedPages.Contains(p)).OrderBy(p => p.PriorityIndex);

		foreach(var ownedPage in ownedPages)
		{
			if(ownedPage is not INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry> provider)
				continue;

			flyoutMenuItems.Add(provider.NavigationBarMenuItem);
			provider.NavigationBarMenuItem.ShowInFlyoutMenu = ownedPage.CanShow;
		}

		flyoutMenuItems.Add(_addonGroupVm);

		foreach(var additionalPage in additionalPages)
		{
			if(additionalPage is not INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry> provider)
				continue;

			flyoutMenuItems.Add(provider.NavigationBarMenuItem);
			provider.NavigationBarMenuItem.ShowInFlyoutMenu = additionalPage.CanShow;
		}

		flyoutMenuItems.Add(LicencesFlyoutMenuViewModel.NavigationBarMenuItem);

		return flyoutMenuItems;
	}

	/// <summary>
	/// Holds the eight pages that can move between the owned and add-on sections. Home and licences
	/// keep fixed positions and are not included here.
	/// </summary>
	readonly IStoreListingFlyoutMenuViewModel[] _allDynamicStorePages;
}

#endregion

#region SuiteHomeFlyoutMenuViewModel

public class SuiteHomeFlyoutMenuViewModel : ParentViewModel, INavigationBarFlyoutMenuItemProvider<INavigationBarDefaultFlyoutMenuItemViewEntry>
{
	public INavigationBarDefaultFlyoutMenuItemViewEntry NavigationBarMenuItem { get; }

	/// <summary>
	/// Created on first access. This happens when the LazyUI below first builds the view or runs a
	/// callback.
	/// </summary>
	public SuiteHomeViewModel SuiteHomeViewModel => _suiteHomeViewModel ??= new SuiteHomeViewModel(_mainWindowViewModel, this);

	public SuiteHomeFlyoutMenuViewModel(MainWindowViewModel mainWindowViewModel)
	{
		_mainWindowViewModel = mainWindowViewModel;
		// The LazyUI factory builds the SuiteHome view bound to the shared view model. Its show
		// and remove callbacks forward to that view model's BeforeUiShown and BeforeUiRemoved.
		NavigationBarMenuItem = new NavigationBarFlyoutMenuItemViewEntryViewModel(Resources.Store_Home__24dp, Resources.Store_Icon_Home, Resources.Store_Icon_Home_Selected, L._I("Suite home"),
			new LazyUI(
				() => new SuiteHome { DataContext = SuiteHomeViewModel },
				null,
				(ui) => SuiteHomeViewModel.BeforeUiShown(),
				() => SuiteHomeViewModel.BeforeUiRemoved()
			)
		);
	}

	SuiteHomeViewModel? _suiteHomeViewModel;
	readonly MainWindowViewModel _mainWindowViewModel;
}

#endregion
