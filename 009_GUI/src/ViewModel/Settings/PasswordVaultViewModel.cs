/*
 * Backs the password vault settings page with two option lists: auto-lock timeouts, and actions
 * for unsaved items when the vault auto-locks. Both selection properties read and write
 * ServiceState.UserPreferences.PasswordVaultPreferences directly, so the stored preference alone
 * decides the current choice. Setting either one reports a metric, updates the preference and
 * pushes the whole preferences object to the SSApp service. A timeout change is also passed to
 * PwdAutoLock.
 */
using GUI.Model;
using GUI.View;
using System.Windows;
using Ipc.Protos.SSApp;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using PasswordManager;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Controls;
using Utilizr.WPF.Util;
using Line = System.Windows.Shapes.Line;
using GUI.Util;
using HelperClient;
using Brand;
using SystemTools;
using metric_geezer;

namespace GUI.ViewModel.Settings;

public class PasswordVaultViewModel : ParentViewModel
{



	public Utilizr.Globalisation.ITranslatable Title { get; } = L._I(ami.bol.hs());
	public Utilizr.Globalisation.ITranslatable LockLabelText { get; } = L._I(ami.bol.hU());
	public List<PasswordVaultTimeoutWrapper> VaultTimeouts { get; }

	public PasswordVaultTimeoutWrapper SelectedVaultTimeout
	{
		// Single requires the stored timeout to equal exactly one option in milliseconds; a value
		// outside PwdVaultAutoLockOptionsMilliseconds makes this getter throw.
		get => VaultTimeouts.Single(p => p.VaultTimeoutMs == ServiceState.UserPreferences.PasswordVaultPreferences.AutoLockTimeoutMs);
		set
		{
			// Read through the getter before the preference is changed, so the metric's old value
			// is the timeout stored until now.
			var oldValue = $"{SelectedVaultTimeout.VaultTimeoutMs}";
			var newValue = value?.VaultTimeoutMs;
			MetricGeezer.Send(p => p.OnSettingChange(ami.bol.OJ(), ami.bol.aAF(), ami.bol.aAo(), $"{newValue}", oldValue, null));

			// A null selection is still logged but changes and saves nothing, so the stored value
			// stays one of the options.
			if (newValue.HasValue)
			{
				ServiceState.UserPreferences.PasswordVaultPreferences.AutoLockTimeoutMs = newValue.Value;
				SaveSettingsAsync();
			}

			try
			{
				if (newValue.HasValue)
				{
					// Applied after the preference is updated and the save is started; a failure
					// here is logged and does not undo the stored preference.
					PwdAutoLock.SetAutoLock((long)newValue);
				}
			}
			catch (Exception exception)
			{
				Log.Exception(LogCat, exception, ami.bol.g());
			}

			OnPropertyChanged(ami.bol.hT());
		}
	}

	public Utilizr.Globalisation.ITranslatable UnsavedNotifcationLabelText { get; } = L._I(ami.bol.hu());
	public List<PasswordVaultAutoLockUnsavedActionWrapper> AutoLockUnsavedActions { get; }



	public PasswordVaultAutoLockUnsavedActionWrapper SelectedAutoLockUnsavedAction
	{
		// The list is built from every value of the enum, so this matches exactly one entry as
		// long as the stored action is a defined member.
		get => AutoLockUnsavedActions.Single(p => p.Action == ServiceState.UserPreferences.PasswordVaultPreferences.UnsavedAction);
		set
		{
			var oldValue = SelectedAutoLockUnsavedAction?.Action.ToLowerSnakeCase() ?? ami.bol.g();
			var newValue = value?.Action;
			// For a null selection, the fallback text is sent as the new value.
			MetricGeezer.Send(p => p.OnSettingChange(ami.bol.OJ(), ami.bol.aAF(), ami.bol.aAP(), newValue?.ToLowerSnakeCase() ?? ami.bol.g(), oldValue, null));

			if (newValue.HasValue)
			{
				ServiceState.UserPreferences.PasswordVaultPreferences.UnsavedAction = newValue.Value;
				SaveSettingsAsync();
			}

			OnPropertyChanged(ami.bol.ht());
		}
	}

	public PasswordVaultViewModel()
	{
		VaultTimeouts = new List<PasswordVaultTimeoutWrapper>();

		// prepare List of vault timeout options from Ipc.Protos.SSApp.PasswordVaultPreferences.PwdVaultAutoLockOptionsMilliseconds
		foreach (var option in PasswordVaultPreferences.PwdVaultAutoLockOptionsMilliseconds)
		{
			// Each option wrapper gets the page's lock label as its narrator description, so
			// narration of an option includes its group label.
			VaultTimeouts.Add(new(option){NarratorItemDescription = LockLabelText});
		}
	
		
		// prepare List of unsaved action options from Ipc.Protos.SSApp.PasswordVaultAutoLockUnsavedAction
		AutoLockUnsavedActions = new();

		foreach (var option in Enum.GetValues<PasswordVaultAutoLockUnsavedAction>())
		{
			AutoLockUnsavedActions.Add(new(option){NarratorItemDescription = UnsavedNotifcationLabelText});
		}
		
		
		

		L.LocaleChanged += (s, e) =>
		{
			OnPropertyChanged(ami.bol.aJ(), ami.bol.hV(), ami.bol.hv());
			// The option wrappers are invalidated as well, because their text is not covered by
			// the page's own change notifications.
			VaultTimeouts.ForEach(p => p.InvalidateLocale());
			AutoLockUnsavedActions.ForEach(p => p.InvalidateLocale());
		};
			
	}
	
	/// <summary>
	/// Sends the entire preferences object, the same one the setters have just changed; any
	/// failure, including one in the IPC call, is logged and not rethrown.
	/// </summary>
	async Task SaveSettingsAsync(bool reloadInboxBadgeCount = false)
	{
		try
		{
			// Inform the SSApp service of the changed value
			await GUI.Util.IpcClients.InvokeAsync<SSApp.SSAppClient>(async ssAppClient =>
			{
				await ssAppClient.UpdatePasswordVaultSettingsAsync(new()
				{
					Preferences = ServiceState.UserPreferences.PasswordVaultPreferences
				});
			}).ConfigureAwait(false);
		}
		catch (Exception exception)
		{
			Log.Exception(LogCat,
			              exception,
			              $"{ami.bol.aAp()}");
		}
	}

}
