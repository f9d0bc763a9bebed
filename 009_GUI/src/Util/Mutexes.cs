/*
 * Holds the named mutex and auto-reset events that GUI instances and other processes use to signal
 * each other, such as asking a running GUI to show itself. Each name joins the scope, the brand
 * name and a suffix, so different brands get distinct handles.
 */
using System.Threading;
using Brand;
using Utilizr.Util;
using Utilizr.Win.Threading;

namespace GUI.Util;

public static class Mutexes
{
    /// <summary>
    /// This is joined directly to the brand name. For example, brand "Foo" makes APP_RUNNING equal
    /// "GlobalFoo_GUI_RUN".
    /// </summary>
    private const string MUTEX_SCOPE = "Global";
    private static string APP_RUNNING = MUTEX_SCOPE + Loadable<Config>.Instance.BrandName + "_GUI_RUN";
    private static string APP_SHOW_EVENT = MUTEX_SCOPE + Loadable<Config>.Instance.BrandName + "_GUI_SHOW";

    private static string WSC_UPDATE_EVENT = MUTEX_SCOPE + Loadable<Config>.Instance.BrandName + "_WSC_UPDATE";
    private static string WSC_ENABLE_EVENT = MUTEX_SCOPE + Loadable<Config>.Instance.BrandName + "_WSC_ENABLE";
    private static string WSC_DISABLE_EVENT = MUTEX_SCOPE + Loadable<Config>.Instance.BrandName + "_WSC_DISABLE";
    private static string WSC_RENEW_EVENT = MUTEX_SCOPE + Loadable<Config>.Instance.BrandName + "_WSC_RENEW";

    private static string CUSTOM_SCAN = MUTEX_SCOPE + Loadable<Config>.Instance.BrandName + "_CUSTOM_SCAN";
    private static string START_TRIAL = MUTEX_SCOPE + Loadable<Config>.Instance.BrandName + "_START_TRIAL";
    private static string WEBSHIELD_WHITELIST = MUTEX_SCOPE + Loadable<Config>.Instance.BrandName + "_WEBSHIELD_WHITELIST";
    private static string GENERATE_TROUBLESHOOTING_DATA = MUTEX_SCOPE + Loadable<Config>.Instance.BrandName + "_GENERATE_TROUBLESHOOTING_DATA";

    /// <summary>
    /// Static initializers run in textual order, so the name strings above must stay above these
    /// handles, or the handles would be created with null names.
    /// </summary>
    public static GlobalMutex AppRunning = GlobalMutex.New(true, APP_RUNNING);
    /// <summary>
    /// With auto-reset, each Set releases one waiter and then clears itself, so a single request is
    /// consumed once.
    /// </summary>
    public static GlobalEventWaitHandle ShowApp = GlobalEventWaitHandle.New(false, APP_SHOW_EVENT, EventResetMode.AutoReset);

    /// <summary>
    /// Each security-center action has its own event, so the meaning of a signal comes from which
    /// handle is set.
    /// </summary>
    public static GlobalEventWaitHandle WSCUpdate = GlobalEventWaitHandle.New(false, WSC_UPDATE_EVENT, EventResetMode.AutoReset);
    public static GlobalEventWaitHandle WSCEnable = GlobalEventWaitHandle.New(false, WSC_ENABLE_EVENT, EventResetMode.AutoReset);
    public static GlobalEventWaitHandle WSCDisable = GlobalEventWaitHandle.New(false, WSC_DISABLE_EVENT, EventResetMode.AutoReset);
    public static GlobalEventWaitHandle WSCRenew = GlobalEventWaitHandle.New(false, WSC_RENEW_EVENT, EventResetMode.AutoReset);

    public static GlobalEventWaitHandle CustomScan = GlobalEventWaitHandle.New(false, CUSTOM_SCAN, EventResetMode.AutoReset);
    public static GlobalEventWaitHandle StartTrial = GlobalEventWaitHandle.New(false, START_TRIAL, EventResetMode.AutoReset);
    public static GlobalEventWaitHandle WebShieldWhitelist = GlobalEventWaitHandle.New(false, WEBSHIELD_WHITELIST, EventResetMode.AutoReset);
}
