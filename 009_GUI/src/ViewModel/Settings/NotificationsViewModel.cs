/*
 * Holds the notification toggles shown in settings as seven private flags, which the UI binds to
 * through public properties. BeforeUiShown loads the flags from ServiceState.UserPreferences
 * without side effects. After that, each toggle setter ignores unchanged values, reports a
 * setting-change metric, stores the flag, raises change notification and calls SaveSettings.
 * SaveSettings sends all seven flags in one IPC request to the SSApp service and then asks the
 * inbox view model to reload its badge count. Bindings to the translated labels are refreshed
 * whenever the locale changes.
 */
using System.Xml.Schema;
using AppMetricSdk.Api;
using Brand;
using Google.Protobuf.WellKnownTypes;
using GUI.Util;
using Ipc.Protos.SSApp;
using Microsoft.Win32;
using HelperClient;
using Mindscape.Raygun4Net;
using Newtonsoft.Json;
using PasswordManager;
using SystemTools;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using metric_geezer;

namespace GUI.ViewModel.Settings;

public class NotificationsViewModel : ParentViewModel
{
	#region fields

	/// <summary>
	/// Backing flags for the toggles; the setters and LoadSettings write them, and SaveSettings
	/// reads all of them together.
	/// </summary>
	private bool _enabledStartFinish;
	private bool _enabledVpn;
	private bool _enabledWiFi;
	private bool _enabledOffers;
	private bool _showBadgeSecurityRoundup;
	private bool _passwordVaultAutoLock;
	private bool _silentModeEnabled;

	#endregion fields

	#region
	/// <summary>
	/// Maps a flag to a translatable word for narration: false gives Off and true gives On.
	/// </summary>
	public ITranslatable ToggleStateText(bool state)
	{
		if (!state)
			return L._I("Off");
		else
		{ return L._I("On"); }
	}

	/// <summary>
	/// Built anew on each read from the silent-mode title and the current state, so with silent
	/// mode on it gives the translated title, a comma, then the On text.
	/// </summary>
	public string SilentModeNarrationText
	{
		get
		{
			return $"{ToggleTitle.Translation}, {ToggleStateText(SilentModeEnabled)}";
		}
	}
	#endregion


	#region properties
	public ITranslatable Title { get; } = L._I("Notifications");
	public ITranslatable BadgeTitle { get; } = L._I("Show badge");
	/// <summary>
	/// Entries that pass L.Args hand over a delegate, so the brand name is read from Config each
	/// time the text is produced rather than once at construction.
	/// </summary>
	public ITranslatable SecurityRoundUpDescription { get; } = L._I("Monthly security roundup", () => L.Args(Config.Instance.BrandDisplayName));
	public ITranslatable ToggleTitle { get; } = L._I("Enable silent mode");
	public ITranslatable ToggleDescription { get; } = L._I("Let {0} save data and work faster by hiding non critical notifications", () => L.Args(Config.Instance.BrandDisplayName));
	public ITranslatable ChkScanStartFinish { get; } = L._I("AntiVirus scan start / finish");
	public ITranslatable ChkVpn { get; } = L._I("VPN");
	public ITranslatable ChkWiFi { get; } = L._I("Insecure Wi-Fi connection");
	public ITranslatable ChkOffers { get; } = L._I("Offers, new software & special deals from {0}", () => L.Args(Config.Instance.BrandDisplayName));
	public ITranslatable PasswordVaultAutoLockText { get; } = L._I("Notify when the Password Vault is locked");

	
	/// <summary>
	/// Six of the seven toggle setters follow this order: return early when the value is unchanged,
	/// so no metric or save happens; send the metric with the new state and the field's state;
	/// assign; notify; save. SilentModeEnabled adds a second notification before saving.
	/// </summary>
	public bool EnabledStartFinish
	{
		get
		{
			return _enabledStartFinish;
		}
		set
		{
			if (_enabledStartFinish == value)
				return;

			var action = value ? ami.bol.hF() : ami.bol.he();
			// The fourth and fifth arguments turn the new flag and the field's flag into one of
			// the same two values, one for true and one for false.
			MetricGeezer.Send(p => p.OnSettingChange(ami.bol.aAi(), action, ami.bol.aAk(), (value ? ami.bol.GU() : ami.bol.Gt()), (_enabledStartFinish ? ami.bol.GU() : ami.bol.Gt()), null));

			_enabledStartFinish = value;
			OnPropertyChanged(ami.bol.hf());
			// Not awaited, so the setter returns before the IPC request finishes; errors are
			// logged inside SaveSettings.
			SaveSettings();
		}
	}

	public bool EnabledVpn
	{
		get
		{
			return _enabledVpn;
		}
		set
		{
			if (_enabledVpn == value)
				return;

			var action = value ? ami.bol.hF() : ami.bol.he();
			MetricGeezer.Send(p => p.OnSettingChange(ami.bol.aAi(), action, ami.bol.aAL(), (value ? ami.bol.GU() : ami.bol.Gt()), (_enabledVpn ? ami.bol.GU() : ami.bol.Gt()), null));

			_enabledVpn = value;
			OnPropertyChanged(ami.bol.hG());
			SaveSettings();
		}
	}

	public bool EnabledWiFi
	{
		get
		{
			return _enabledWiFi;
		}
		set
		{
			if (_enabledWiFi == value)
				return;

			var action = value ? ami.bol.hF() : ami.bol.he();
			MetricGeezer.Send(p => p.OnSettingChange(ami.bol.aAi(), action, ami.bol.aAl(), (value ? ami.bol.GU() : ami.bol.Gt()), (_enabledWiFi ? ami.bol.GU() : ami.bol.Gt()), null));

			_enabledWiFi = value;
			OnPropertyChanged(ami.bol.hg());
			SaveSettings();
		}
	}

	public bool EnabledOffers
	{
		get
		{
			return _enabledOffers;
		}
		set
		{
			if (_enabledOffers == value)
				return;

			var action = value ? ami.bol.hF() : ami.bol.he();
			MetricGeezer.Send(p => p.OnSettingChange(ami.bol.aAi(), action, ami.bol.aAM(), (value ? ami.bol.GU() : ami.bol.Gt()), (_enabledOffers ? ami.bol.GU() : ami.bol.Gt()), null));

			_enabledOffers = value;
			OnPropertyChanged(ami.bol.hH());
			SaveSettings();
		}
	}

	public bool ShowBadgeSecurityRoundup
	{
		get
		{
			return _showBadgeSecurityRoundup;
		}
		set
		{
			if (_showBadgeSecurityRoundup == value)
				return;

			var action = value ? ami.bol.hF() : ami.bol.he();
			MetricGeezer.Send(p => p.OnSettingChange(ami.bol.aAi(), action, ami.bol.aAm(), (value ? ami.bol.GU() : ami.bol.Gt()), (_showBadgeSecurityRoundup ? ami.bol.GU() : ami.bol.Gt()), null));

			_showBadgeSecurityRoundup = value;
			OnPropertyChanged(ami.bol.hh());
			// This setter and PasswordVaultAutoLock pass true for reloadInboxBadgeCount, while the
			// other toggles use the default false.
			SaveSettings(true);
		}
	}
	
	public bool PasswordVaultAutoLock
	{
		get
		{
			return _passwordVaultAutoLock;
		}
		set
		{
			if (_passwordVaultAutoLock == value)
				return;

			var action = value ? ami.bol.hF() : ami.bol.he();
			MetricGeezer.Send(p => p.OnSettingChange(ami.bol.aAi(), action, ami.bol.aAN(), (value ? ami.bol.GU() : ami.bol.Gt()), (_passwordVaultAutoLock ? ami.bol.GU() : ami.bol.Gt()), null));

			_passwordVaultAutoLock = value;
			OnPropertyChanged(ami.bol.hI());
			SaveSettings(true);
		}
	}

	public bool ShowPasswordVaultOption
	{
		get
		{
			// True only when the configuration has a legacy vault and the password flyout menu
			// item is set to appear; both values are read again on every get through the main
			// window view model.
			return Config.Instance.HasLegacyPasswordVault && this._mainWindowViewModel.HomeViewModel.PasswordFlyoutMenuViewModel.NavigationBarMenuItem.ShowInFlyoutMenu;
		}
	}

	public bool SilentModeEnabled
	{
		get
		{
			return _silentModeEnabled;
		}
		set
		{
			if (_silentModeEnabled == value)
				return;

			var action = value ? ami.bol.hF() : ami.bol.he();
			MetricGeezer.Send(p => p.OnSettingChange(ami.bol.aAi(), action, ami.bol.aAn(), (value ? ami.bol.GU() : ami.bol.Gt()), (_silentModeEnabled ? ami.bol.GU() : ami.bol.Gt()), null));

			_silentModeEnabled = value;
			OnPropertyChanged(ami.bol.hi());
			// Two notifications are raised here, where the other setters raise one;
			// SilentModeNarrationText also reads this flag.
			OnPropertyChanged(ami.bol.hJ());
			SaveSettings();
		}
	}




	#endregion

	readonly MainWindowViewModel _mainWindowViewModel;

	public NotificationsViewModel(MainWindowViewModel mainWindowViewModel)
	{
		_mainWindowViewModel = mainWindowViewModel;

		// On a locale change the handler raises change notification for ten bindings, so bound
		// text is read again in the new language.
		L.LocaleChanged += (s, e) =>
		{
			OnPropertyChanged(ami.bol.aJ(),
							  ami.bol.Hi(),
							  ami.bol.HJ(),
							  ami.bol.hO(),
							  ami.bol.ho(),
							  ami.bol.hP(),
							  ami.bol.hp(),
							  ami.bol.hQ(),
							  ami.bol.hq(),
							  ami.bol.hR());
		};
	}

	/// <summary>
	/// Must run before the page is displayed, otherwise the toggles show the default false values
	/// instead of the stored preferences.
	/// </summary>
	public void BeforeUiShown()
	{
		LoadSettings();
	}

	/// <summary>
	/// The request carries every flag, not only the one that changed, so the service always
	/// receives a full snapshot of the current fields.
	/// </summary>
	async Task SaveSettings(bool reloadInboxBadgeCount = false)
	{
		// Because of ConfigureAwait(false), the badge reload after the await may run on a
		// thread-pool thread rather than the UI thread.
		try
		{
			// Inform the SSApp service of the changed value
			await GUI.Util.IpcClients.InvokeAsync<SSApp.SSAppClient>(async ssAppClient =>
			{
				// The inner catch logs a failed update call without rethrowing, so the badge
				// reload still runs after an IPC error.
				try
				{
					await ssAppClient.UpdateNotificationsSettingsAsync(new()
					{
						SilentMode = _silentModeEnabled,
						AvStartFinishScan = _enabledStartFinish,
						Vpn = _enabledVpn,
						Wifi = _enabledWiFi,
						Offers = _enabledOffers,
						ShowBadgeSecurityRoundup = _showBadgeSecurityRoundup,
						PasswordVaultAutoLock = _passwordVaultAutoLock,
					});
				}
				catch (Exception exception)
				{
					Log.Exception(LogCat,
								  exception,
								  ami.bol.aAK());
				}
			}).ConfigureAwait(false);

			// Reload the inbox badge count
			_mainWindowViewModel.InboxViewModel.ReloadBadgeCount();
		}
		catch (Exception exception)
		{
			// Catches failures of the IPC helper itself or of the badge reload; the logged message
			// includes the reloadInboxBadgeCount argument.
			Log.Exception(LogCat,
			              exception,
			              $"{ami.bol.aAO()}{reloadInboxBadgeCount}");
		}
	}

	/// <summary>
	/// Writes the fields directly instead of through the setters, so loading sends no metrics and
	/// no save back to the service; the eight notifications afterwards make the bindings pick up
	/// the loaded values.
	/// </summary>
	void LoadSettings()
	{
		_silentModeEnabled = ServiceState.UserPreferences.Notifications.SilentModeEnabled;
		_enabledStartFinish = ServiceState.UserPreferences.Notifications.AvStartFinishScanEnabled;
		_enabledVpn = ServiceState.UserPreferences.Notifications.VpnEnabled;
		_enabledWiFi = ServiceState.UserPreferences.Notifications.WifiInsecureEnabled;
		_enabledOffers = ServiceState.UserPreferences.Notifications.OffersEnabled;
		_showBadgeSecurityRoundup = ServiceState.UserPreferences.Notifications.ShowBadgeSecurityRoundup;
		_passwordVaultAutoLock = ServiceState.UserPreferences.Notifications.PasswordVaultAutoLock;

		OnPropertyChanged(ami.bol.hJ(),
						  ami.bol.hi(),
						  ami.bol.hf(),
						  ami.bol.hG(),
						  ami.bol.hg(),
						  ami.bol.hH(),
						  ami.bol.hh(),
						  ami.bol.hI());
	}
}
