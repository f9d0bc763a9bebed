/*
 * Sets up the metrics client for a given process kind and attaches or clears the user. The public
 * Init falls back to unauthenticated setup when no account is given. Otherwise it runs the private
 * Init and then SetUserStatus, which sends the account id with its billing state.
 */
using HelperClient;
using Ipc.Protos.SSApp;
using metric_geezer;
using SecurityService.Configuration.LocalDisk;
using SecurityService.Raygun.Users;
using SecurityService.Services;
using System;
using System.Linq;
using System.Linq.Expressions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;


namespace SecurityService.Util;

public static class AnalyticsHelper
{
    public static void Init(
        AnalyticsProcess process,
        bool isLoggedIn,
        Ipc.Protos.SSApp.Account accountInfo)
    {
        if (accountInfo == null)
        {
            Log.Warning(LogCategory.Analytics, "Accountstate nll forcing unauthenticated analytics");
            InitForUnauth(process);
            return;
        }

        Init(process);
        SetUserStatus(isLoggedIn, accountInfo);
    }

    public static void InitForUnauth(AnalyticsProcess process)
    {
        Init(process);
        MetricGeezer.ClearUser();
    }

    private static void Init(AnalyticsProcess process)
    {
        MetricGeezer.Init(new MetricGeezerOptions(Loadable<Brand.Config>.Instance.MetricBrandID)
        {
            ProductVersion = Brand.SSAppVersion.Version,
            Logger = Log.CreateILogger(),
        });

        // On each request for extra info, the handler adds the process kind in lower case, the
        // arguments without the executable path, the runtime description and the store flag. A
        // failure reading the store flag just leaves it out.
        MetricGeezer.ApplyInfo += (object s, AdditionalInfoEventArgs e) =>
        {
            e.Info[HelperMetricConst.Prop_EditionSubType] = $"{process}".ToLowerInvariant();
            e.Info[HelperMetricConst.Prop_cliArgs] = string.Join(' ', Environment.GetCommandLineArgs().Skip(1));
            e.Info[HelperMetricConst.Prop_dotnetVer] = System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription?.ToLowerInvariant() ?? string.Empty;
            try
            {
                e.Info[HelperMetricConst.Prop_msstore] = InstallOptions.Instance.IsMsStoreApp;
            }
            catch
            {
            }
        };
    }

    public static void SetUserStatus(bool isLoggedIn, Ipc.Protos.SSApp.Account account)
    {
        try
        {
            if (account != null)
            {
                // The billing state depends on both the account and whether the user is logged in.
                MetricGeezer.SetUserStatus(account.Id,
                    account.GetAnalyticsBillingState(isLoggedIn));
            }
            else
            {
                MetricGeezer.ClearUser();
            }
        }
        catch (Exception e)
        {
            Log.Exception(LogCategory.Analytics, e, Resources.lang.Lang.General_InternalError);
        }
    }
}
