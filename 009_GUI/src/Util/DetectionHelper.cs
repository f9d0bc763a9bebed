/*
 * Turns detection messages into UI reactions. Blocked files open the threat callback window. A
 * blocked URL raises a website-blocked notification and may start a rate-us prompt. UI work is
 * sent through the dispatcher, and a static lock with a task field stops a second rate-us prompt
 * from starting while one is still running.
 */
using System.Threading.Tasks;
using System.Windows;
using Ipc.Protos.SSApp;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.WPF.Extension;
using System;
using System.Linq;
using GUI.Util;
using GUI.ViewModel;
using GUI.ViewModel.Windows;

namespace GUI.Util;

class DetectionHelper
{
    internal static void HandleDetections(DetectedFiles? blockedFiles = null, DetectedUrl? blockedUrl = null)
    {
        try
        {
            // A null message, null list or empty list skips the window, because the lifted
            // comparison of null with 0 is false.
            if (blockedFiles?.Files?.Count > 0)
            {
                Application.Current.Dispatcher.SafeInvoke(async () =>
                {
                    MainWindowViewModel.Instance.ShowThreatCallbackWindow(blockedFiles.Files.ToList());
                });
            }

            if (blockedUrl is not null)
            {
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    MainWindowViewModel.Instance.Notifications.WebsiteBlocked(blockedUrl.Url, ServiceState.Account.IsEvaluationTrialAndNotExpired);
                });
                
                lock (WEB_BLOCK_LOCK)
                {
                    // A new prompt starts only when none has started yet or the previous one has
                    // completed.
                    if (_websiteBlockedRateUsTask == null || _websiteBlockedRateUsTask.IsCompleted)
                    {
                        _websiteBlockedRateUsTask = MainWindowViewModel.Instance.ShowRateUsWindow(false, false, ReviewAppSource.TotalWebShield);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and not rethrown, so the caller continues.
            Log.Exception(AppCredentials.IPC_GUI, ex);
        }
    }

    static readonly object WEB_BLOCK_LOCK = new();
    static Task? _websiteBlockedRateUsTask;
}
