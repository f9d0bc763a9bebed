/*
 * Decides which menu entries the GUI shows. Each check reads account, UI, brand or
 * password-manager state, and only the VPN check is async because it may have to query kill-switch
 * state.
 */
using Ipc.Protos.SSApp;
using Ipc.Protos.Vpn;
using GUI.ViewModel.Settings;
using PasswordManager;

namespace GUI.Util;

internal static class MenuHelper
{
    /// <summary>
    /// A null country gives false instead of throwing, and the match ignores case, so "us" also
    /// counts.
    /// </summary>
    public static bool IsUsaAccount => ServiceState.Account.Country?.Equals("US", StringComparison.OrdinalIgnoreCase) == true;

    public static bool CanShowIdentityProtection()
    {
        var ipAddon = ServiceState.Account.Addons.FirstOrDefault(p => p.AddonKey == Addons.IDENTITY_PROTECTION);
        // The entry shows if the identity-protection addon can be bought or is owned, and US
        // accounts see it even without the addon.
        return ipAddon?.UserCanBuy == true || ipAddon?.UserHasAddon == true || IsUsaAccount;
    }

    public static bool CanShowCustomScanSettings() => ServiceState.UIState.WasCustomScanSetOnce;

    public static async Task<bool> CanShowVpnSettings()
    {
        if (ServiceState.Account.HasVpn)
        {
            return true;
        }
        
        if (VpnViewModel.HasKillSwitchStateBeenSet && VpnViewModel.IsKillSwitchEnabledOrArmed)
        {
            return true;
        }

        // Checks run from cheapest to costliest: the account flag, then the cached kill-switch
        // state, and only then an awaited query. A null reply counts as shown, so the settings
        // stay reachable when the state is unknown.
        var killSwitchState = (await VpnViewModel.GetKillSwitchState())?.State;
        return killSwitchState is null || killSwitchState.IsArmed || killSwitchState.IsEnabled;
    }

    public static bool CanShowTotalDrive() => true;

    public static bool CanShowTotalCoupon() => ServiceState.Account.Country.ToLowerInvariant() == "us";

    public static bool CanShowPassword()
    {
        // Brands with the legacy vault show it only once a master password exists, and other
        // brands follow the suite-menu flag.
        return Brand.Config.Instance.HasLegacyPasswordVault
            ? PwdManager.IsMasterPasswordConfigured
            : Brand.Config.Instance.IncludeSuiteMenu;
    }
}
