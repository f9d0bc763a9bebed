using Utilizr.Logging;

namespace Utilizr.Vpn
{
    /// <summary>
    /// How the VPN kill switch behaves.
    /// </summary>
    public enum KillswitchMode
    {
        Disabled = 0,
        Enabled = 1,
        AlwaysOn = 2,
    }

    /// <summary>
    /// The firewall kill switch of earlier versions: Windows Firewall rules named after the product
    /// that block traffic outside the VPN.
    /// </summary>
    public class Killswitch
    {
        private const string LOG_CAT = "killswitch";

        public string Name { get; }

        private string BlockRuleName => Name + " Killswitch";
        private string AllowRuleName => Name + " Killswitch Allow";

        public Killswitch(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Whether the blocking firewall rule exists.
        /// </summary>
        public bool IsEngaged() => Shell.Exec("netsh", "advfirewall", "firewall", "show", "rule", "name=" + BlockRuleName).ExitCode == 0;

        /// <summary>
        /// Removes the kill switch's firewall rules.
        /// </summary>
        public void Disengage()
        {
            foreach (var rule in new[] { BlockRuleName, AllowRuleName })
            {
                var result = Shell.Exec("netsh", "advfirewall", "firewall", "delete", "rule", "name=" + rule);
                Log.Info(LOG_CAT, "Removing rule '{0}': exit code {1}", rule, result.ExitCode);
            }
        }
    }
}
