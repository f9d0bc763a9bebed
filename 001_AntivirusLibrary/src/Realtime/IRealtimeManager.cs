/*
 * Describes control of realtime file protection. Initialise takes user preferences. Scan mode,
 * cloud scanning, exclusions and advanced settings can then be changed. Status changes, detections
 * and quick-scan requests are raised as synchronous events.
 */
using MibeRex.Common;
using Ipc.Protos.SSApp;
using Ipc.Protos.Antivirus;

namespace AntivirusLibrary.Realtime;

public delegate void RealtimeProtectionStatusChangedDelegate(bool isEnabled);

public delegate void RealtimeFileDetectedDelegate(MalwareEventData data);

public delegate void QuickScanNeededDelegate();

public interface IRealtimeManager : IVerboseLogging, IDisposable
{
    #region Events

    event RealtimeProtectionStatusChangedDelegate RealtimeProtectionStatusChanged;
    event RealtimeProtectionStatusChangedDelegate RealtimeProtectionCloudScanningStatusChanged;
    event RealtimeFileDetectedDelegate RealtimeDetection;
    event QuickScanNeededDelegate QuickScanNeeded;

    #endregion

    /// <summary>
    /// Both states are nullable bools, so a state can be absent as well as true or false.
    /// </summary>
    bool? IsRealtimeEnabled { get; }
    bool? IsCloudScanningEnabled { get; }

    VirusDetectedAction CachedDetectionAction { get; }

    void Initialise(UserPreferences userPreferences);
    /// <summary>
    /// Both mode setters return a bool, and the cloud one also lets the caller decide whether
    /// subscribers are notified.
    /// </summary>
    bool SetScanMode(bool isActive, bool waitForUpdateToFinish);
    bool SetCloudScanMode(bool isActive, bool waitForUpdateToFinish, bool notifySubscribers);
    void ReapplyExclusionSettings(UserPreferences userPreferences);
    /// <summary>
    /// forceMatchAllowOnly defaults to false, so a call with only the two lists leaves it off.
    /// </summary>
    void UpdateExclusions(
        List<AllowListItem> toAdd,
        List<AllowListItem> toRemove,
        bool forceMatchAllowOnly = false
    );
    void UpdateAdvancedSettings(AdvancedPreferences preferences, bool forStartup);
    void UpdateEnabledStateForAccount(string logCat, bool waitForUpdateToFinish);
}

/// <summary>
/// These callbacks return plain values rather than Task, so each answers synchronously.
/// </summary>
public delegate RealtimePermissionsInfo CheckRealtimePermissionsDelegate();

public delegate VirusDetectedAction CheckVirusDetectedActionDelegate();
