using Grpc.Core;
using Ipc.Protos.Antivirus;
using Ipc.Protos.Applications;
using Ipc.Protos.Browser;
using Ipc.Protos.DataBreach;
using Ipc.Protos.Inbox;
using Ipc.Protos.JunkCleaner;
using Ipc.Protos.SSApp;
using Ipc.Protos.StartupPrograms;
using Ipc.Protos.Vpn;

namespace GUI.Util
{
    internal static partial class IpcClients
    {
        /// <summary>
        /// The client of the connected channel for the service T; null for a type the GUI has no
        /// client of, or before the channel was built.
        /// </summary>
        private static T GetClient<T>() where T : ClientBase<T>
        {
            object client = typeof(T) switch
            {
                var t when t == typeof(SSApp.SSAppClient) => _ssAppClient,
                var t when t == typeof(Antivirus.AntivirusClient) => _antivirusClient,
                var t when t == typeof(ApplicationUninstaller.ApplicationUninstallerClient) => _applicationUninstallerClient,
                var t when t == typeof(BrowserCleaner.BrowserCleanerClient) => _browserCleanerClient,
                var t when t == typeof(JunkCleaner.JunkCleanerClient) => _junkCleanerClient,
                var t when t == typeof(StartupPrograms.StartupProgramsClient) => _startupProgramsClient,
                var t when t == typeof(Vpn.VpnClient) => _vpnClient,
                var t when t == typeof(DataBreach.DataBreachClient) => _dataBreachClient,
                var t when t == typeof(Inbox.InboxClient) => _inboxClient,
                _ => null,
            };
            return client as T;
        }
    }
}
