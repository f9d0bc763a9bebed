using System;
using System.Threading.Tasks;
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
            // Matching is by exact Type, so a subclass of a listed client falls through to the
            // null arm. A new service needs a case here as well as a pair of overloads below.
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
            // as gives null rather than throwing if a field holds a client of a different type
            // than its case names.
            return client as T;
        }

        // Calls that leave the client type to the lambda: the one service whose client has the
        // called method is picked.
        public static Task InvokeAsync(Func<SSApp.SSAppClient, Task> callback) => InvokeAsync<SSApp.SSAppClient>(callback);

        public static Task InvokeAsync(Func<Antivirus.AntivirusClient, Task> callback) => InvokeAsync<Antivirus.AntivirusClient>(callback);

        public static Task InvokeAsync(Func<ApplicationUninstaller.ApplicationUninstallerClient, Task> callback) => InvokeAsync<ApplicationUninstaller.ApplicationUninstallerClient>(callback);

        public static Task InvokeAsync(Func<BrowserCleaner.BrowserCleanerClient, Task> callback) => InvokeAsync<BrowserCleaner.BrowserCleanerClient>(callback);

        public static Task InvokeAsync(Func<JunkCleaner.JunkCleanerClient, Task> callback) => InvokeAsync<JunkCleaner.JunkCleanerClient>(callback);

        public static Task InvokeAsync(Func<StartupPrograms.StartupProgramsClient, Task> callback) => InvokeAsync<StartupPrograms.StartupProgramsClient>(callback);

        public static Task InvokeAsync(Func<Vpn.VpnClient, Task> callback) => InvokeAsync<Vpn.VpnClient>(callback);

        public static Task InvokeAsync(Func<DataBreach.DataBreachClient, Task> callback) => InvokeAsync<DataBreach.DataBreachClient>(callback);

        public static Task InvokeAsync(Func<Inbox.InboxClient, Task> callback) => InvokeAsync<Inbox.InboxClient>(callback);

        /// <summary>
        /// Overload resolution picks the client type whose method the lambda calls. If two clients
        /// have a method with the same name and fitting arguments, the call becomes ambiguous and
        /// needs the explicit type argument. When the lambda yields a Task&lt;TResult&gt;, C#
        /// prefers these overloads over the plain Task ones. Only reference-type results fit the
        /// class constraint, so a Task&lt;int&gt; callback binds to none of them.
        /// </summary>
        public static Task<TResult> InvokeAsync<TResult>(Func<SSApp.SSAppClient, Task<TResult>> callback) where TResult : class => InvokeAsync<SSApp.SSAppClient, TResult>(callback);

        public static Task<TResult> InvokeAsync<TResult>(Func<Antivirus.AntivirusClient, Task<TResult>> callback) where TResult : class => InvokeAsync<Antivirus.AntivirusClient, TResult>(callback);

        public static Task<TResult> InvokeAsync<TResult>(Func<ApplicationUninstaller.ApplicationUninstallerClient, Task<TResult>> callback) where TResult : class => InvokeAsync<ApplicationUninstaller.ApplicationUninstallerClient, TResult>(callback);

        public static Task<TResult> InvokeAsync<TResult>(Func<BrowserCleaner.BrowserCleanerClient, Task<TResult>> callback) where TResult : class => InvokeAsync<BrowserCleaner.BrowserCleanerClient, TResult>(callback);

        public static Task<TResult> InvokeAsync<TResult>(Func<JunkCleaner.JunkCleanerClient, Task<TResult>> callback) where TResult : class => InvokeAsync<JunkCleaner.JunkCleanerClient, TResult>(callback);

        public static Task<TResult> InvokeAsync<TResult>(Func<StartupPrograms.StartupProgramsClient, Task<TResult>> callback) where TResult : class => InvokeAsync<StartupPrograms.StartupProgramsClient, TResult>(callback);

        public static Task<TResult> InvokeAsync<TResult>(Func<Vpn.VpnClient, Task<TResult>> callback) where TResult : class => InvokeAsync<Vpn.VpnClient, TResult>(callback);

        public static Task<TResult> InvokeAsync<TResult>(Func<DataBreach.DataBreachClient, Task<TResult>> callback) where TResult : class => InvokeAsync<DataBreach.DataBreachClient, TResult>(callback);

        public static Task<TResult> InvokeAsync<TResult>(Func<Inbox.InboxClient, Task<TResult>> callback) where TResult : class => InvokeAsync<Inbox.InboxClient, TResult>(callback);
    }
}
