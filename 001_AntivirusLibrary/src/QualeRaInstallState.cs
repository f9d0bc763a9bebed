/*
 * Holds the install state, which is persisted and shared through the Instance singleton of the
 * Loadable base. It records the exit code, the broken-install and restart-needed flags, and a
 * thumbprint cache. UpdateMachineRebootNeeded sets one flag on that instance and saves it. The
 * serialize hooks return text unchanged, and the load path sits under the application data
 * directory.
 */
using System.Collections.Concurrent;
using Utilizr.Logging;

namespace AntivirusLibrary
{
    public class QualeRaInstallState : Utilizr.Util.Loadable<QualeRaInstallState>
    {
        public int ExitCode { get; set; }
        public bool BrokenInstall { get; set; }
        public bool AvEngineRemovedForAppUpdate { get; set; }
        public long QualeRaInstallerRunUtc { get; set; }
        public bool QualeRaLicenceAppliedOnce { get; set; }

        /// <summary>
        /// A concurrent map, because it may be touched from several threads; QualeRaRepairer
        /// empties it when the install is marked broken.
        /// </summary>
        public ConcurrentDictionary<string, bool> Thumbprints { get; set; } = new();

        public bool QualeRaMachineRestartNeededToReinstall { get; set; }

        /// <summary>
        /// Failures while setting or saving are logged and not rethrown, so callers never see an
        /// exception from here.
        /// </summary>
        public static void UpdateMachineRebootNeeded(bool isRebootNeeded)
        {
            try
            {
                QualeRaInstallState.Instance.QualeRaMachineRestartNeededToReinstall = isRebootNeeded;
                QualeRaInstallState.Instance.Save();
            }
            catch (Exception ex)
            {
                Log.Exception(ex, $"{nameof(isRebootNeeded)}={isRebootNeeded}");
            }
        }

        protected override string CustomDeserializeStep(string source)
        {
            return source;
        }

        protected override string CustomSerializeStep(string source)
        {
            return source;
        }

        protected override string GetLoadPath()
        {
            return Path.Combine(Utilizr.Info.AppInfo.DataDirectory, Name);
        }
    }
}
