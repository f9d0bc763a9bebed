/*
 * Exposes a suite product's install and account state, with RefreshState to re-evaluate that
 * state.
 */
using Ipc.Protos.SSApp;

namespace GUI.Util;

public interface ISuiteCompleteSetupItem
{
    SuiteProduct Product { get; }
    bool IsInstalled { get; }

    bool HasDismissedInstallPrompt();
    bool HasProductOnAccount();
    void RefreshState();
}
