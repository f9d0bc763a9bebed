/*
 * Produces a troubleshooting log archive by asking the service over IPC to zip the logs into a
 * time-stamped file on the desktop, while the GUI's notification helper shows start, success or
 * failure. GenerateLogFilesAsync runs the synchronous GenerateLogFiles on the thread pool. That
 * method reads streamed status updates, takes its result from the last Complete or Failure status,
 * and then sends an analytics event with the outcome and the caller's postfix.
 */
using HelperClient;
using Ipc.Protos.SSApp;
using static Ipc.Protos.SSApp.SSApp;
using metric_geezer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Brand;
using Grpc.Core;
using Utilizr.Extensions;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Util;

namespace GUI.Util
{
    internal static class TroubleShootingDataHelper
    {
        public static Task GenerateLogFilesAsync(NotificationHelper notificationHelper, string generateLogsAnalyticsPostFix)
        {
            try
            {
                // Exceptions thrown by the work end up in the returned task, though
                // GenerateLogFiles catches most of its own failures and returns false instead.
                return Task.Run(() =>
                {
                    return GenerateLogFiles(notificationHelper, generateLogsAnalyticsPostFix);
                });
            }
            catch (Exception ex)
            {
                Log.Exception(ConsoleConstants.LogCat_TroubleShootingHelper, ex);
                return Task.FromException(ex);
            }
        }

        public static bool GenerateLogFiles(NotificationHelper notificationHelper, string generateLogsAnalyticsPostFix)
        {
            var wasGenerated = false;
            string desiredDestination = null;
            try
            {
                var desktopPath = Environment.GetFolderPath(
                    Environment.SpecialFolder.Desktop);

                // The archive name is the brand name, the logs infix, the current UTC Unix
                // timestamp and the zip extension.
                desiredDestination = Path.Combine(desktopPath,
                     $"{Loadable<Config>.Instance.BrandName}{ConsoleConstants.Logs_}{DateTime.UtcNow.ToUnixTimestamp()}{ConsoleConstants.Logs_ZipExtension}");

                string processUpTime = string.Empty;
                try
                {
                    // Uptime is best effort: any error leaves it empty and the request is still
                    // sent.
                    processUpTime = (DateTime.Now - Process.GetCurrentProcess().StartTime).ToString(ConsoleConstants.Time_Format_ElapsedHoursMinutesSeconds);
                }
                catch { }

                notificationHelper?.GenerateTroubleshootingDataStarting();
                var request = new GenerateLogFilesRequest
                {
                    ZipDestination = desiredDestination,
                    GuiProcessUpTime = processUpTime,
                    GuiDirectoryRoot = AppInfo.DirectoryRootPath
                };

                IpcClients.Invoke<SSAppClient>(async (ssAppClient) =>
                {
                    var resultStream = ssAppClient.GenerateLogFiles(request);
                    await foreach (var response in resultStream.ResponseStream.ReadAllAsync())
                    {
                        // Cancelled and Started leave wasGenerated unchanged, so Started,
                        // Complete, Cancelled yields true, and Complete followed by Failure yields
                        // false.
                        switch (response.Status)
                        {
                            case LogGenerationState.Complete:
                                wasGenerated = true;
                                break;
                            case LogGenerationState.Failure:
                                wasGenerated = false;
                                break;
                            case LogGenerationState.Cancelled:
                                break;
                            case LogGenerationState.Started:
                                break;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                wasGenerated = false;
            }
            finally
            {
                // Success is announced only with a non-empty destination; anything else, including
                // a caught exception, reports failure.
                if (wasGenerated && !string.IsNullOrEmpty(desiredDestination))
                {
                    notificationHelper?.GenerateTroubleshootingDataComplete(desiredDestination);
                }
                else
                {
                    notificationHelper?.GenerateTroubleshootingDataFailure();
                }
            }

            var props = new Dictionary<string, object>()
            {
                { ConsoleConstants.SuccessfullyGenerated, wasGenerated }
            };
            

            // The action name is the generate-logs constant plus the caller's postfix, such as the
            // tray postfix passed by TrayIcon.
            MetricGeezer.Send(p => p.OnBehaviourSupport(
                                  ConsoleConstants.MenuSourcetroubleShootingDataGeneration,
                                  ConsoleConstants.BehaviourSupportGenerateLogs + generateLogsAnalyticsPostFix,
                                  props)
            );

            return wasGenerated;
        }
    }

}
