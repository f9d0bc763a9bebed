/*
 * Describes control of web protection, with the same shape as the realtime manager. It takes user
 * preferences, switches scan and cloud scanning modes, and edits exclusions and advanced settings.
 * It raises events for status changes, blocked URLs with their category, and E3 in-app hit
 * callback requests.
 */
using MibeRex.Common;
using Ipc.Protos.SSApp;
using Api.WebShield.Requests;

namespace AntivirusLibrary.WebShield;

public delegate void WebShieldProtectionStatusChangedDelegate(bool isEnabled);

public delegate void WebShieldProtectionPageBlockedDelegate(string url, string category);

public delegate void E3InAppHitCallbackRequiredDelegate(E3InAppHitCallbackRequest request);

public interface IWebShieldManager : IVerboseLogging, IDisposable
{
    #region Events

    event WebShieldProtectionStatusChangedDelegate WebShieldProtectionStatusChanged;
    event WebShieldProtectionStatusChangedDelegate WebShieldProtectionCloudScanningStatusChanged;
    event WebShieldProtectionPageBlockedDelegate WebShieldProtectionUrlBlocked;
    event E3InAppHitCallbackRequiredDelegate E3InAppHitCallbackRequired;

    #endregion

    /// <summary>
    /// Nullable, so either state can be absent as well as true or false.
    /// </summary>
    bool? IsNetProtectionEnabled { get; }
    bool? IsCloudScanningEnabled { get; }

    void Initialise(UserPreferences userPreferences);
    /// <summary>
    /// Unlike the realtime manager's void versions, both exclusion methods here return a bool.
    /// </summary>
    bool ReapplyExclusionSettings(UserPreferences userPreferences);

    bool UpdateExclusions(
        List<AllowListItem> toAdd,
        List<AllowListItem> toRemove,
        bool forceMatchAllowOnly = false
    );
    void UpdateAdvancedSettings(AdvancedPreferences preferences, bool forStartup);
    /// <summary>
    /// This setter's wait flag is named for pending Epp updates, not a general update.
    /// </summary>
    bool SetScanMode(bool isActive, bool waitForAnyEppUpdates);
    bool SetCloudScanMode(bool isActive, bool waitForUpdateToFinish, bool notifySubscribers);
    void UpdateEnabledStateForAccount(string logCat, bool waitForUpdateToFinish);
}

/// <summary>
/// The permissions callback returns its info synchronously rather than as a Task.
/// </summary>
public delegate WebShieldPermissionsInfo CheckWebShieldPermissionsDelegate();
