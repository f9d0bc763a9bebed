using System.ComponentModel;
using System.Text.RegularExpressions;
namespace SystemTools.Applications;

/// <summary>
/// Contains information about application scan event
/// </summary>
public class ApplicationsEventArgs : EventArgs
{
    public event PropertyChangedEventHandler? PropertyChanged;

    public string DisplayName { get; set; }
    public string DisplayVersion { get; set; }
    
    public string Publisher { get; set; }
    
    public bool IsPackagedApp { get; set; }
    
    /// <summary>
    /// For packaged apps. In general, don't use this (or <see cref="PackageName"/>) unless <see cref="DisplayName"/> is null. Package names are entirely unreadable.
    /// </summary>
    public string PackageFullName { get; set; }

    public string IconPath { get; set; }

    /// <summary>
    /// An app whose display name contains one of our own brand strings.
    /// </summary>
    public bool IsOurApp { get; set; }


    /// <summary>
    /// If app is in list of nominated strings
    /// getting the LocalizedDisplayName. See https://msdn.microsoft.com/en-us/library/windows/desktop/cc144104(v=vs.85).aspx#indirect_localized_string
    ///  i.e. "@{Pack://SDXROOT}\Common\Src\PresentationFramework\system\windows\Localization\Generic.resources.dll?Microsoft.Windows.Common_Resources/string/PlaylistOpenTitle"
    /// </summary>
    public string IndirectStringDisplayNameRegistry { get; set; }

    /// <summary>
    /// For app's that have no Display Name in their registry key, extract it from a resource file such as generic.resources.dll
    /// </summary>
    public string IndirectStringDisplayNameResourceFile { get; set; }

    /// <summary>
    /// Is this app still pending uninstall?
    /// Note: app that are already uninstalled aren't show.
    /// </summary>
    public bool IsPendingUninstall { get; set; }

    /// <summary>
    /// Install date of the app
    /// </summary>
    public string InstallDate { get; set; }

    /// <summary>
    /// Installed app size (optional)
    /// </summary>
    public string? Size { get; set; }

    public int EstimatedSize { get; set; }

    /// <summary>
    /// Full name for packaged device name
    /// </summary>
    public string? PackageName { get; set; }

    /// <summary>
    /// The app cannot be uninstalled with the normal technique. It shows up in reg, but only show up in CMD if manual tasks are performed.
    /// Don't ask
    /// </summary>
    public bool IsNoRemove { get; set; }

    /// <summary>
    /// Required for programs installed with 32 bit setups on a 64 bit Windows OS
    /// </summary>
    public bool Use32BitRegView { get; set; }

    /// <summary>
    /// For installed programs: Gives the root path (not including relevant user SID) to the reg key holding the uninstall command.
    /// For packaged apps: no use for this value.
    /// </summary>
    public string RegistryPath { get; set; }

    public string UninstallString { get; set; }

    /// <summary>
    /// An app's uninstall string should ALWAYS result in automatic silent removal. However, may not always be the case, and we're unsure if even UninstallStringQuiet is guaranteed
    /// Use this method only when we don't really care if the uninstall is quiet.
    /// </summary>
    public string UninstallStringOptimal
    {
        get
        {
            if (!string.IsNullOrEmpty(UninstallStringQuiet))
            {
                return UninstallStringQuiet;
            }

            return UninstallString;
        }
    }

    /// <summary>
    /// An app's uninstall string should ALWAYS result in automatic silent removal. However, may not always be the case, and we're unsure if even UninstallStringQuiet is guaranteed
    /// Use this method when we really don't want to alert the user to anything. It's also more reliable to pass UninstallStringQuiet onto the Process class.
    /// </summary>
    public string UninstallStringQuiet { get; set; }

    /// <summary>
    /// Pull apart a command line uninstall string into executable and arguments seperately. Probably don't need to use this other that obtaining the default generated command
    /// </summary>
    /// <param name="targetExe"></param>
    /// <param name="targetArgs"></param>
    /// <returns></returns>
    public string GenerateUninstallCommand(out string targetExe, out string targetArgs)
    {
        string cliString = UninstallStringOptimal;

        var regex = new Regex(@"^(?:""(?<exe>[^""/*?]+)""|(?<exe>[^""/*?\s]+))\s?(?<args>.*)", RegexOptions.IgnoreCase);
        var match = regex.Match(cliString);

        targetExe = match.Groups["exe"].Value;
        targetArgs = match.Groups["args"].Value;

        return cliString;
    }
}
