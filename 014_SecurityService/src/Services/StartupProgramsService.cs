/*
 * Serves startup-program scans and enable/disable requests over gRPC, handing the real work to one
 * StartupProgramManagement instance created with the service. StartScan streams each program to
 * the client as the manager reports it. It then ends the stream with a summary of the count, the
 * elapsed seconds and how many programs are enabled. ChangeState applies a single change
 * synchronously and echoes the program back with a success flag.
 */
using System;
using System.Threading.Tasks;
using Ipc.Protos.StartupPrograms;
using Grpc.Core;
using SecurityService.Configuration;
using System.Collections.Concurrent;
using SystemTools.StartupPrograms;
using System.Linq;
using Utilizr.Logging;
using System.Security.Principal;
using Microsoft.Win32;
using Utilizr;
using Utilizr.Async;
using Ipc;
using Utilizr.Extensions;

namespace SecurityService.Services
{
    public class StartupProgramsService : StartupPrograms.StartupProgramsBase
    {
        private const string _logCat = "startup-program-service";
        private readonly StartupProgramManagement _startupProgramManagement;

        public StartupProgramsService()
        {
            _startupProgramManagement = new StartupProgramManagement();
        }

        public override async Task StartScan(StartStartupProgramScanRequest request, IServerStreamWriter<StartupProgramProgressUpdate> responseStream, ServerCallContext context)
        {
            // Taken before the scan starts, so the summary duration also counts the time spent
            // writing each found item to the stream.
            var start = DateTime.UtcNow;
            
            Log.Info(_logCat, "startuprunho2 Starting scan [" + request.ScannerId + "]");

            // The callback runs once per program found; a failed write, such as to a disconnected
            // client, is only logged, so the exception never escapes into StartScanning.
            var results = await _startupProgramManagement.StartScanning(request.UserContext.UserSid, async (startupProgram) =>
            {
                try
                {
                    await responseStream.WriteAsync(new StartupProgramProgressUpdate
                    {
                        Found = startupProgram
                    });
                }
                catch(Exception ex)
                {
                    Log.Exception(_logCat, ex);
                }
            });

            // The summary goes out as the last message; Convert.ToUInt64 rounds the seconds to the
            // nearest whole number, so a 1.6 second scan is reported as 2.
            try
            {
                await responseStream.WriteAsync(new StartupProgramProgressUpdate
                {
                    Summary = new StartupProgramSummary
                    {
                        Found = results.Count,
                        ScanDurationSeconds = Convert.ToUInt64((DateTime.UtcNow - start).TotalSeconds),
                        NumberOfStartupEnabled = results.Count(x => x.IsEnabled)
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }

            Log.Info(_logCat, "Finished scan [" + request.ScannerId + "]");
        }

        public override Task<StartupProgramChangeStateResponse> ChangeState(StartupProgramChangeStateRquest request, ServerCallContext context)
        {
            Log.Info(_logCat, "startuprunho1 ",
                request.NewState ? "enabling" : "disabling", 
                request.StartupProgram.Name
            );

            // Takes the SID from request.UserSid, whereas StartScan reads it from
            // request.UserContext.
            var success = _startupProgramManagement.ApplyStateChange(request.StartupProgram, request.NewState, request.UserSid);

            var response = new StartupProgramChangeStateResponse
            {
                StartupProgram = request.StartupProgram,
                SuccessfullyChanged = success
            };

            // Logged again after the change so the outcome appears next to the program name.
            Log.Info(_logCat, "startuprunho1 ",
                request.NewState ? "enabling" : "disabling",
                request.StartupProgram.Name,
                success
            );

            // Nothing here is awaited, so the finished response is wrapped in an already completed
            // task.
            return Task.FromResult(response);
        }
    }
}
