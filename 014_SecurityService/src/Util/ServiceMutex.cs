/*
 * Declares the named, machine-wide synchronization objects that service processes share: one mutex
 * and a set of event wait handles. Each name joins a fixed prefix, the configured brand name and a
 * fixed GUID suffix, so installs of different brands on one machine get separate objects while
 * every process of the same brand opens the same ones. The objects are created when the class is
 * first touched, through static field initializers.
 */
using System.Threading;
using Utilizr.Win.Threading;

namespace SecurityService.Util
{
    public static class ServiceMutex
    {
        private const string MUTEX_SCOPE = "Global";

        // If this mutex is locked, it means the current service build didn't get clean uninstalled.
        private static string WSC_LOCK = "SecurityServiceLock__" + Brand.Config.Instance.BrandName + "_88b17ccb-a5e1-4678-9d50-04a1e314c8de";
        /// <summary>
        /// As with WSC_LOCK, the brand name sits between the prefix and the GUID, so every name is
        /// per brand. These strings are not readonly, but reassigning one after the class has
        /// initialized would not affect the handle already created from it.
        /// </summary>
        private static string APP_UPDATING = "SecurityServiceAppUpdating__" + Brand.Config.Instance.BrandName + "_08b9ec0c-a757-455c-a10d-0ad17f54499c";
        private static string AV_INITIALIZE_DONE = "SecurityServiceAvInitializeDone__" + Brand.Config.Instance.BrandName + "_196b209f-0f96-4a4b-8ec2-8e438e936799";
        private static string VPN_INITIALIZE_DONE = "SecurityServiceVpnInitializeDone__" + Brand.Config.Instance.BrandName + "_2f49d36f-cd01-4f2a-93d3-8364f274b1cb";
        private static string SERVICE_RUNNING = "SecurityServiceRunning__" + Brand.Config.Instance.BrandName + "_b6562314-c8a5-4ce3-bbac-c02e489c366e";
        private static string SERVICE_IMPL_RUNNING = "SecurityServiceImplRunning__" + Brand.Config.Instance.BrandName + "_d1843646-c545-42bc-a31c-b10d0f5d49b3";
        private static string KESTREL_LISTENING = "SecurityServiceKestrelListening__" + Brand.Config.Instance.BrandName + "_301414f0-6990-402b-bea7-0f0cd7dcace8";
        private static string TESTER_INVALIDATE_SERVICE = "SecurityServiceTesterInvalidateService__" + Brand.Config.Instance.BrandName + "_1da760a2-bd04-4009-bdb6-d92eaafc360b";
        private static string SHUTDOWN_SERVICE = "SecurityServiceShutdownService__" + Brand.Config.Instance.BrandName + "_8631d04a-065a-452f-8846-32bb44d0d059";
        private static string UNPROTECT_SERVICE = "SecurityServiceUnprotectService__" + Brand.Config.Instance.BrandName + "_7dd623f9-f2a0-4612-80e8-775df507fd75";
        private static string REPROTECT_SERVICE = "SecurityServiceReprotectService__" + Brand.Config.Instance.BrandName + "_3a4a29ac-0329-4bcd-96fe-fecf2145dec9";
        private static string REFRESH_STATE = "SecurityServiceRefreshState__" + Brand.Config.Instance.BrandName + "_9cdc0004-ab20-4b34-acc1-71ecb6fa621e";
        private static string UNINSTALLER = "SecurityServiceUninstaller__" + Brand.Config.Instance.BrandName + "_a658db30-726a-480e-bc9d-022f12550682";
        private static string CLOSE_GUI_USER_CHANGE = "SecurityServiceCloseGuiUserChange__" + Brand.Config.Instance.BrandName + "_ba6e8b19-1057-4d84-bec8-82374a4b4d24";

        /// <summary>
        /// Static field initializers run in declaration order, so these handle fields must stay
        /// below the name strings. If they were moved above, they would read the names while those
        /// fields are still null.
        /// </summary>
        public static GlobalMutex WSCLock = GlobalMutex.New(false, WSC_LOCK);
        /// <summary>
        /// With ManualReset, a Set stays signalled and releases every waiter until something resets
        /// it. AppUpdating, AvInitializeDone, VpnInitializeDone, KestrelListening and Uninstaller
        /// all behave this way, so a process that starts waiting after the Set still sees it.
        /// </summary>
        public static GlobalEventWaitHandle AppUpdating = GlobalEventWaitHandle.New(true, APP_UPDATING, EventResetMode.ManualReset);
        public static GlobalEventWaitHandle AvInitializeDone = GlobalEventWaitHandle.New(false, AV_INITIALIZE_DONE, EventResetMode.ManualReset);
        public static GlobalEventWaitHandle VpnInitializeDone = GlobalEventWaitHandle.New(false, VPN_INITIALIZE_DONE, EventResetMode.ManualReset);
        /// <summary>
        /// With AutoReset, each Set releases a single waiting thread and the event then clears
        /// itself, so one signal is consumed by one waiter. A Set made while nobody is waiting
        /// stays pending until the next wait.
        /// </summary>
        public static GlobalEventWaitHandle AppRefresh = GlobalEventWaitHandle.New(false, REFRESH_STATE, EventResetMode.AutoReset);
        public static GlobalEventWaitHandle ServiceRunning = GlobalEventWaitHandle.New(false, SERVICE_RUNNING, EventResetMode.AutoReset);
        public static GlobalEventWaitHandle ServiceImplRunning = GlobalEventWaitHandle.New(false, SERVICE_IMPL_RUNNING, EventResetMode.AutoReset);
        public static GlobalEventWaitHandle KestrelListening = GlobalEventWaitHandle.New(false, KESTREL_LISTENING, EventResetMode.ManualReset);
        public static GlobalEventWaitHandle TesterInvalidateService = GlobalEventWaitHandle.New(false, TESTER_INVALIDATE_SERVICE, EventResetMode.AutoReset);
        public static GlobalEventWaitHandle ShutdownService = GlobalEventWaitHandle.New(false, SHUTDOWN_SERVICE, EventResetMode.AutoReset);
        public static GlobalEventWaitHandle UnprotectService = GlobalEventWaitHandle.New(false, UNPROTECT_SERVICE, EventResetMode.AutoReset);
        public static GlobalEventWaitHandle ReprotectService = GlobalEventWaitHandle.New(false, REPROTECT_SERVICE, EventResetMode.AutoReset);
        /// <summary>
        /// Uninstaller is the only handle besides AppUpdating that passes true as the first
        /// argument to New.
        /// </summary>
        public static GlobalEventWaitHandle Uninstaller = GlobalEventWaitHandle.New(true, UNINSTALLER, EventResetMode.ManualReset);
        public static GlobalEventWaitHandle CloseGuiUserChange = GlobalEventWaitHandle.New(false, CLOSE_GUI_USER_CHANGE, EventResetMode.AutoReset);
    }
}
