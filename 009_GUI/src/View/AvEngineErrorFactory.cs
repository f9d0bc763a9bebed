/*
 * Maps an antivirus engine install error to the error view model to show. One error case gets its
 * own out-of-disk-space view, and every other error gets the general view.
 */
using GUI.ViewModel;
using Ipc.Protos.Antivirus;
using System;

namespace GUI.View
{
    public static class AvEngineErrorFactory
    {
        public static IAvEngineErrorViewModel FromError(QualeRaInstallError error, bool isViaRepairMode, bool isCachedInitialSetupError, MainWindowViewModel mainWindowViewModel, Action<IAvEngineErrorViewModel> retryAction)
        {
            return error switch
            {
                QualeRaInstallError.FailToCopyFileDuringPduUpgrade => new OutOfDiskSpaceErrorViewModel(mainWindowViewModel, retryAction),
                _ => new AvEngineErrorViewModel(error, isViaRepairMode, isCachedInitialSetupError, retryAction)
            };
        }
    }
}
