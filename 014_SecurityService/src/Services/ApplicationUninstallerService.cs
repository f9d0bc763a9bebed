/*
 * Serves two streaming gRPC calls over installed applications. UninstallApp sends a telemetry
 * event when any requested entry is this product. It then hands the list to
 * UninstallerHelper.RunToUninstall, streams each state change back, and tells the inbox manager
 * about each app reported Removed. StartScan passes the user SID to ApplicationsManagement and
 * writes one AppScanProgressItem to the stream for each app found. Errors inside the uninstall run
 * and inside each scan callback are logged, not returned to the client.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Grpc.Core;
using Google.Protobuf;
using SecurityService.Util;
using Google.Protobuf.WellKnownTypes;
using Ipc.Protos.Applications;
using Log = Utilizr.Logging.Log;
using metric_geezer;
using SecurityService.Services.ApplicationUninstaller;
using SystemTools.Applications;

namespace SecurityService.Services
{
    public class ApplicationUninstallerService : Ipc.Protos.Applications.ApplicationUninstaller.ApplicationUninstallerBase
    {
        private const string _logCat = "applicationuninstaller-service";
        /// <summary>
        /// One ApplicationsManagement per service instance, created in the constructor and shared
        /// by every StartScan call on it.
        /// </summary>
        private readonly ApplicationsManagement _appManagement;
        private readonly IAppStateProvider _appStateProvider;

        public ApplicationUninstallerService(IAppStateProvider appStateProvider)
        {
            _appStateProvider = appStateProvider;
            _appManagement = new ApplicationsManagement();
        }

        public override async Task<Empty> UninstallApp(UninstallRequest request, IServerStreamWriter<UninstallResponse> responseStream, ServerCallContext context)
        {
            // Copied to a list so it can be searched for this product's entry and then handed to
            // the uninstaller.
            var uninstallInfo = request.UninstallInfo.ToList();
            if (uninstallInfo.Any(x => x.IsOurApp))
            {
                // Only the first entry marked as this product names the telemetry event; if its
                // DisplayName is null, the app name is used instead.
                var item = uninstallInfo.Where(x => x.IsOurApp).FirstOrDefault();
                var props = new Dictionary<string, object>
                {
                    { Telemetry.PropsName, item?.DisplayName ?? Telemetry.AppName }
                };

                MetricGeezer.Send(p => p.OnBehaviourInteract(Telemetry.HelperClassName, Telemetry.BehaviourName_Help, Telemetry.ActionName_Uninstall, Telemetry.AppName, props));
            }

            var cachedProgressUpdate = new UninstallResponse();
            // The factory given to SafeReply returns the same message instance that the progress
            // callback mutates, so any ping response built from it carries the most recent state
            // and display name.
            using (var safeReply = SafeReply.CreateWithPingResponse<UninstallResponse>(context, responseStream, () => cachedProgressUpdate, Telemetry.UninstallAppOperationName))
            {
                try
                {
                    // RunToUninstall calls back on this thread, and each write finishes before the
                    // next update, so no write is still in flight when the method returns.
                    UninstallerHelper.RunToUninstall(uninstallInfo, request.UserSid, (state, item) =>
                    {
                        cachedProgressUpdate.UpdateState = state;
                        cachedProgressUpdate.UninstallDisplayName = item.DisplayName;

                        safeReply.WriteResponse(context, () => responseStream.WriteAsync(cachedProgressUpdate), Telemetry.UninstallProgressOperationName).GetAwaiter().GetResult();

                        // Only Removed reaches the inbox manager; other states are streamed to the
                        // client but change no app state.
                        if (state == UninstallProgressState.Removed)
                        {
                            _appStateProvider.AppState.InboxManager.OnUninstalledApp(item);
                        }
                    });
                }
                catch (Exception e)
                {
                    // Exceptions that escape RunToUninstall, including a failed write from the
                    // callback, are only logged, and the call still completes with Empty.
                    Log.Exception(_logCat, e, Telemetry.AppName);
                }


                return await Task.FromResult(new Empty());
            }
        }


        public override async Task<Empty> StartScan(
            StartScanRequest request,
            IServerStreamWriter<AppScanProgressItem> responseStream,
            ServerCallContext context)
        {
            var cachedProgressUpdate = new AppScanProgressItem();
            // Each scanned app reuses one progress message; every field is overwritten before each
            // write so nothing carries over from the previous app. The registry and packaged-app
            // scans call back on two threads, so one app is filled and written at a time, and
            // StartScan returns only after the last write.
            _appManagement.StartScan(request.UserSid, (args) =>
            {
                lock (cachedProgressUpdate)
                try
                {
                    var target = string.Empty;
                    var arguments = string.Empty;
                    // Builds the whole uninstall command and splits it into executable and
                    // arguments through the out parameters; the string.Empty initial values are
                    // overwritten by the call.
                    var whole = args.GenerateUninstallCommand(out target, out arguments);

                    // Protobuf string setters reject null, so a missing registry path, package
                    // full name or package name is sent as an empty string.
                    cachedProgressUpdate.RegistryPath = args.RegistryPath != null ? args.RegistryPath : string.Empty;
                    cachedProgressUpdate.Use32BitRegView = args.Use32BitRegView;
                    cachedProgressUpdate.WholePath = whole;
                    cachedProgressUpdate.TargetExe = target;
                    cachedProgressUpdate.TargetArgs = arguments;
                    cachedProgressUpdate.IsPackagedApp = args.IsPackagedApp;
                    cachedProgressUpdate.PackageFullName = args.PackageFullName ?? string.Empty;
                    cachedProgressUpdate.PackageName = args.PackageName ?? string.Empty;
                    cachedProgressUpdate.InstallDate = args.InstallDate;
                    cachedProgressUpdate.Size = args.Size;
                    // Cast to long to fit the message's 64-bit size field.
                    cachedProgressUpdate.EstimatedSize = (long)args.EstimatedSize;
                    cachedProgressUpdate.DisplayName = args.DisplayName;
                    cachedProgressUpdate.IconPath = args.IconPath;
                    cachedProgressUpdate.UninstallString = args.UninstallString;
                    cachedProgressUpdate.IsOurApp = args.IsOurApp;
                    cachedProgressUpdate.CannotUninstall = args.IsNoRemove;

                    // Waiting synchronously keeps the lock held until this write completes,
                    // because a gRPC stream accepts only one pending write at a time.
                    responseStream.WriteAsync(cachedProgressUpdate).GetAwaiter().GetResult();
                }
                catch (Exception e)
                {
                    // A failure for one app is logged and does not leave the callback, so it never
                    // reaches ApplicationsManagement.
                    Log.Exception(_logCat, e, Telemetry.AppName);
                }
            });

            return await Task.FromResult(new Empty());
        }
    }
}
