namespace SystemTools.Applications;

/// <summary>
/// Enumerate, and perform maintenance on installed applications.
/// Currently this class only enumerates apps - however in future should provide all management required to manage installed apps
/// </summary>
public class ApplicationsManagement : IManagement
{
    const string Powershell = "powershell.exe";
    public static string LogCat => nameof(ApplicationsManagement);

    public static string[] ExcludedAvStrings { get; } =
    [
        "Avast", "AVG",
        "Kaspersky",
        "Symantec",
        "Trend Micro",
        "Webroot",
        "ESET",
        "BullGuard",
        "McAfee",
        "Sophos",
        "F-Secure",
        "G DATA",
        "Open Systems",
        "AhnLab"
    ];

    public static string[] ExcludedBrandStrings { get; } =
    [
        "Zalmetia", "ElviRix",
        "TalnoTix"
    ];



    /// <summary>
    /// When asked to stop - do we
    /// </summary>
    public bool StopWork
    {
        get; set;
    }

    /// <summary>
    /// Is the work currently paused
    /// </summary>
    public bool IsPaused
    {
        get;
        set;
    }


    public void StartScan(string? userSID, OnScannerProgressDelegate progressDelegate)
    {
        var scanner = new ApplicationScanning();
        scanner.Progress += progressDelegate;

        //Skip security apps and flag our own brand apps.
        scanner.WhitelistApp(ExcludedAvStrings);
        scanner.ExcludedBrandListApp(ExcludedBrandStrings);

        try
        {
            scanner.StartScan(userSID);
        }
        finally
        {
            //Tidy up!
            scanner.Progress -= progressDelegate;
        }
    }



}
