/*
 * Kinds of action button a showcase entry can present, from installs to account actions.
 */
namespace GUI.Model;

public enum ShowcaseButton
{
    InstallExtension,
    InstallWinApp,
    AddUpgrade,
    ManageAccount,
    ConnectVpn,
    Drive2GbFree,
    Owned,
    CompleteSetup
}
