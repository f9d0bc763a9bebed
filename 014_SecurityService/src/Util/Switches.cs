/*
 * Parses the process command line once into a singleton of flags. The static constructor creates
 * Instance. The private constructor then fills each property by asking the SwitchesBase helpers
 * whether a switch, named in Strings, is present, using case-insensitive matching. Several
 * properties have public setters, so other code can change them after parsing.
 */
using System;
using Utilizr.Util;
namespace SecurityService.Util;

internal class Switches: SwitchesBase
{
    public static Switches Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// The runtime runs this once, before the first access to Instance, so parsing happens on first
    /// use.
    /// </summary>
    static Switches()
    {
        Instance = new Switches();
    }

    public bool PerformInstall
    {
        get;
        private set;
    }

    public bool PerformUninstall
    {
        get;
        private set;
    }
    
    public bool PerformUninstallForInstall
    {
        get;
        private set;
    }
    
    public bool RunService
    {
        get;
        private set;
    }

    /// <summary>
    /// Unlike the install and run flags, this and the following properties can be overwritten after
    /// parsing.
    /// </summary>
    public int RunServiceParentID
    {
        get;
        set;
    }
    
    public bool Restarted
    {
        get;
        set;
    }

    /// <summary>
    /// Exposes the same name that the constructor tests, so code assembling an argument list can
    /// use it and still match what parsing expects.
    /// </summary>
    public static string PostUpdateArgName
    {
        get
        {
            return Strings.PostUpdateArgName;
        }
    }

    public bool PostUpdate
    {
        get;
        set;
    }

    public static string PostUpdateUserInitiatedArgName
    {
        get
        {
            return Strings.PostUpdateUserInitiatedArgName;
        }
    }

    public bool PostUpdateUserInitiated
    {
        get;
        set;
    }
    
    public bool RelaunchPostUpdate
    {
        get;
        set;
    }
    
    public bool V7Migration
    {
        get;
        set;
    }
    
    public bool RelaunchPostUpdateUserInitiated
    {
        get;
        set;
    }
    
    public bool DisableKillswitch
    {
        get;
        set;
    }
    
    public bool KeepPreferencesOnUninstall
    {
        get;
        set;
    }

    private Switches()
    {
        PerformInstall = HasArgument(Strings.InstallSwitch, StringComparison.OrdinalIgnoreCase);
        PerformUninstall = HasArgument(Strings.UninstallSwitch, StringComparison.OrdinalIgnoreCase);
        PerformUninstallForInstall = HasArgument(Strings.UninstallForInstallSwitch, StringComparison.OrdinalIgnoreCase);
        KeepPreferencesOnUninstall = HasArgument(Strings.KeepPreferencesOnUninstallSwitch, StringComparison.OrdinalIgnoreCase);
        RunService = HasArgument(Strings.RunServiceSwitch, StringComparison.OrdinalIgnoreCase);
        // If the extracted value is null, Convert.ToInt32 yields 0. Text that is not an integer
        // throws, and because this runs during type initialization, the exception surfaces as a
        // TypeInitializationException when Instance is accessed.
        RunServiceParentID = Convert.ToInt32(ExtractValueFromArg(Strings.RunServiceParentIDSwitch, StringComparison.OrdinalIgnoreCase));

        // These two switches are looked up through the static name properties above rather than
        // Strings directly.
        PostUpdate = HasArgument(PostUpdateArgName, StringComparison.OrdinalIgnoreCase);
        PostUpdateUserInitiated = HasArgument(PostUpdateUserInitiatedArgName, StringComparison.OrdinalIgnoreCase);
        Restarted = HasArgument(Strings.RestartedSwitch, StringComparison.OrdinalIgnoreCase);
        RelaunchPostUpdate = HasArgument(Strings.RelaunchPostUpdateSwitch, StringComparison.OrdinalIgnoreCase);
        RelaunchPostUpdateUserInitiated = HasArgument(Strings.RelaunchPostUpdateUserInitiatedSwitch, StringComparison.OrdinalIgnoreCase);
        DisableKillswitch = HasArgument(Strings.DisableKillswitchSwitch, StringComparison.OrdinalIgnoreCase);
        V7Migration = HasArgument(Strings.V7MigrationSwitch, StringComparison.OrdinalIgnoreCase);
    }
}
