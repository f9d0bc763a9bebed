/*
 * Writes environment details to the log, dumps extra diagnostics into the log directory and packs
 * them with application logs into a zip archive. Generate runs each stage in order and tells an
 * optional callback before each one starts. Each dump helper has its own try block, so one failing
 * stage is logged and the rest still run. The dump helpers write into AppInfo.LogDirectory, which
 * the archive includes, so they must finish before the archiving step. Archiving runs under a
 * static lock, and the folders it maps depend on whether the caller runs under the service
 * account.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace SecurityService.Util
{
    public static class TroubleshootingData
    {
        /// <summary>
        /// Static lock held while the archive is built, so two Generate calls in this process never
        /// assemble or write a zip at the same time.
        /// </summary>
        private static readonly object LOG_LOCK = new object();
        private const string _logCat = "SUPPORT";

        /// <summary>
        /// Stages passed to the progress callback. Generate reports them in the order it reaches
        /// them, not in declaration order; for example InstalledAppList is reported before
        /// Archiving.
        /// </summary>
        public enum TroubleShootingDataProgress
        {
            Starting,
            GeneralLogStatements,
            UiLogs,
            SetupApiDev,
            DxDiag,
            AllDrivers,
            EventLogs,
            Savapi,
            Archiving,
            InstalledAppList
        }

        /// <summary>
        /// Callback that Generate invokes synchronously on its own thread just before each stage
        /// begins.
        /// </summary>
        public delegate void TroubleShootingDataProgressDelegate(TroubleShootingDataProgress progress);

        /// <summary>
        /// Returns true once ZipLogsSelective completes without throwing. It returns false only
        /// when an exception escapes every per-stage handler. The request supplies the GUI up time,
        /// the GUI directory root and the zip destination.
        /// </summary>
        public static bool Generate(bool runningUnderServiceAccount, Ipc.Protos.SSApp.GenerateLogFilesRequest request, TroubleShootingDataProgressDelegate progressDelegate = null)
        {
            // Starting is reported outside the try block, so an exception thrown by the callback
            // here reaches the caller instead of producing false.
            if (progressDelegate != null)
                progressDelegate(TroubleShootingDataProgress.Starting);
            try
            {
                if (progressDelegate != null)
                    progressDelegate(TroubleShootingDataProgress.GeneralLogStatements);

                Utilizr.Logging.Log.Info(_logCat, "Generating troubleshooting data");
                Utilizr.Logging.Log.Info(_logCat, "Version: {0}", Brand.SSAppVersion.VERSION_STRING);
                Utilizr.Logging.Log.Info(_logCat, "OS: {0}", Utilizr.Info.Platform.OSVersion.ToString());
                Utilizr.Logging.Log.Info(_logCat, "Culture: {0}", Thread.CurrentThread.CurrentCulture.IetfLanguageTag);
                Utilizr.Logging.Log.Info(_logCat, ".NET frameworks installed: {0}", string.Join(",", Utilizr.Win.Info.WinPlatform.DotNetFrameworksInstalled));
                Utilizr.Logging.Log.Info(_logCat, "Runtime version: {0}", Environment.Version);
                Utilizr.Logging.Log.Info(_logCat, "Environment OS version: {0}", Environment.OSVersion);
                Utilizr.Logging.Log.Info(_logCat, "Processor count: {0}", Environment.ProcessorCount);
                // Converts bytes to whole gigabytes. For example 17,179,869,184 / 1024³ = 16.0
                // gives 16, and 8,500,000,000 gives 7.92, which rounds to 8. Math.Round rounds
                // midpoints to even, so 2.5 gives 2.
                Utilizr.Logging.Log.Info(_logCat, "Installed RAM (GB): {0}", Math.Round(Utilizr.Win.Info.HardwareInfo.GetInstalledRamBytes() / 1024.0 / 1024.0 / 1024.0, 0));
                Utilizr.Logging.Log.Info(_logCat, "Framework: {0}", System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription);
                Utilizr.Logging.Log.Info(_logCat, "Hardware ID: {0}", Utilizr.Win.Info.HardwareInfo.GenerateUniqueHardwareID());
                // The result is wrapped in an object array so the whole value binds to {0} as one
                // format argument.
                Utilizr.Logging.Log.Info(_logCat, "Installed known AVs: {0}", new object[] { AntivirusLibrary.ConflictingAntivirusCheck.GetInstalledKnownAVs(true) });
                Utilizr.Logging.Log.Info(_logCat, "GUI process up time: " + request.GuiProcessUpTime);
                Utilizr.Logging.Log.Info(_logCat, $"SAVAPI legacy installed: {AntivirusLibrary.Legacy.SavapiUninstaller.IsEngineInstalled}");

                // Only when running as the service is the current process the service, so its own
                // start time gives the service up time. Reading StartTime can throw, and any
                // failure is ignored.
                if (runningUnderServiceAccount)
                {
                    try
                    {
                        Utilizr.Logging.Log.Info(_logCat, "Service process up time: {0}", System.DateTime.Now - Process.GetCurrentProcess().StartTime);
                    }
                    catch { }
                }

                try
                {
                    // Reading the install options can fail, and that failure is ignored so the
                    // remaining log lines and stages still run.
                    Utilizr.Logging.Log.Info(_logCat, $"Package.Current.IsMsStoreApp(): {Utilizr.Util.Loadable<Configuration.LocalDisk.InstallOptions>.Instance.IsMsStoreApp}");
                }
                catch { }

                if (progressDelegate != null)
                    progressDelegate(TroubleShootingDataProgress.SetupApiDev);

                try
                {
                    // Copies every file in %windir%\inf matching *setupapi.dev* into the log
                    // directory, overwriting earlier copies. The first failure stops the remaining
                    // copies and is logged.
                    string[] files = Directory.GetFiles(System.IO.Path.Combine(System.Environment.ExpandEnvironmentVariables("%windir%"), "inf"), "*setupapi.dev*");
                    foreach (string file in files)
                        File.Copy(file, System.IO.Path.Combine(Utilizr.Info.AppInfo.LogDirectory, System.IO.Path.GetFileName(file)), true);
                }
                catch (Exception ex)
                {
                    Utilizr.Logging.Log.Exception(_logCat, ex, string.Empty);
                }

                if (progressDelegate != null)
                    progressDelegate(TroubleShootingDataProgress.DxDiag);

                try
                {
                    DumpDxdiag();
                }
                catch (Exception ex)
                {
                    Utilizr.Logging.Log.Exception(_logCat, ex, string.Empty);
                }

                if (progressDelegate != null)
                    progressDelegate(TroubleShootingDataProgress.AllDrivers);

                try
                {
                    DumpInstalledDrivers();
                }
                catch (Exception ex)
                {
                    Utilizr.Logging.Log.Exception(_logCat, ex, string.Empty);
                }

                if (progressDelegate != null)
                    progressDelegate(TroubleShootingDataProgress.EventLogs);

                try
                {
                    DumpEventLogs();
                }
                catch (Exception ex)
                {
                    Utilizr.Logging.Log.Exception(_logCat, ex, string.Empty);
                }

                if (progressDelegate != null)
                    progressDelegate(TroubleShootingDataProgress.Savapi);

                // Starts as null, and the ?? in the archiving step replaces it with an empty list
                // if it is still null.
                List<Utilizr.Info.ZipLogsAdditionalItem> savapiLogs = null;
                try
                {
                    GetLegacySavapi(out savapiLogs);
                }
                catch (Exception ex)
                {
                    Utilizr.Logging.Log.Exception(_logCat, ex, string.Empty);
                }

                if (progressDelegate != null)
                    progressDelegate(TroubleShootingDataProgress.InstalledAppList);

                try
                {
                    DumpInstalledAppList();
                }
                catch (Exception ex)
                {
                    Utilizr.Logging.Log.Exception(_logCat, ex, string.Empty);
                }

                if (progressDelegate != null)
                    progressDelegate(TroubleShootingDataProgress.Archiving);

                lock (LOG_LOCK)
                {
                    List<Utilizr.Info.ZipLogsAdditionalItem> additionalFolders;
                    // Outside the service account, this process's own log and data folders become
                    // logs/data, and the user-rooted folders become userlogs/userdata.
                    if (!runningUnderServiceAccount)
                    {
                        additionalFolders = new()
                        {
                            new() { Path = Utilizr.Info.AppInfo.LogDirectory, PathInArchive = "logs" },
                            new() { Path = Utilizr.Info.AppInfo.DataDirectory, PathInArchive = "data" },
                            new() { Path = Utilizr.Info.AppInfo.GetAppDirectory(Utilizr.Info.AppInfo.LogDirectoryName, Utilizr.Info.AppInfoRoot.User), PathInArchive = "userlogs" },
                            new() { Path = Utilizr.Info.AppInfo.GetAppDirectory(Utilizr.Info.AppInfo.DataDirectory, Utilizr.Info.AppInfoRoot.User), PathInArchive = "userdata" }
                        };
                    }
                    else
                    {
                        // Under the service account the mapping is reversed. The service's own
                        // folders go under userlogs/userdata, and the GUI folders, built from
                        // request.GuiDirectoryRoot, become logs/data.
                        additionalFolders = new()
                        {
                            new() { Path = Utilizr.Info.AppInfo.LogDirectory, PathInArchive = "userlogs" },
                            new() { Path = Utilizr.Info.AppInfo.DataDirectory, PathInArchive = "userdata" },
                            new() { Path = System.IO.Path.Combine(request.GuiDirectoryRoot, Utilizr.Info.AppInfo.LogDirectoryName), PathInArchive = "logs" },
                            new() { Path = System.IO.Path.Combine(request.GuiDirectoryRoot, Utilizr.Info.AppInfo.DataDirectoryName), PathInArchive = "data" }
                        };
                    }

                    try
                    {
                        // Optional folders are added only if they exist. A missing folder is
                        // logged and skipped, and so is a failing check, so neither stops the
                        // archive.
                        if (System.IO.Directory.Exists(AntivirusLibrary.QualeRaHelper.QualeRaLogDirectory))
                            additionalFolders.Add(new() { Path = AntivirusLibrary.QualeRaHelper.QualeRaLogDirectory, PathInArchive = AntivirusLibrary.QualeRaHelper.QualeRaDirectoryName + "/logs" });
                        else
                            Utilizr.Logging.Log.Info(_logCat, "Not found, won't add to zip: " + AntivirusLibrary.QualeRaHelper.QualeRaLogDirectory);
                    }
                    catch (Exception ex)
                    {
                        Utilizr.Logging.Log.Exception(_logCat, ex, "Failed to add to zip: " + AntivirusLibrary.QualeRaHelper.QualeRaLogDirectory);
                    }

                    try
                    {
                        if (System.IO.Directory.Exists(AntivirusLibrary.QualeRaHelper.QualeRaServiceLogDirectory))
                            additionalFolders.Add(new() { Path = AntivirusLibrary.QualeRaHelper.QualeRaServiceLogDirectory, PathInArchive = AntivirusLibrary.QualeRaHelper.QualeRaDirectoryName + "/service_logs" });
                        else
                            Utilizr.Logging.Log.Info(_logCat, "Not found, won't add to zip: " + AntivirusLibrary.QualeRaHelper.QualeRaServiceLogDirectory);
                    }
                    catch (Exception ex)
                    {
                        Utilizr.Logging.Log.Exception(_logCat, ex, "Failed to add to zip: " + AntivirusLibrary.QualeRaHelper.QualeRaServiceLogDirectory);
                    }

                    // The default path is computed outside the try block, so an exception here
                    // reaches the outer catch and makes Generate return false. Outside the service
                    // account it is replaced with %ProgramData%\<BrandName>\VPN\data.
                    var vpnDataPath = System.IO.Path.Combine(Services.Vpn.PangoVpnServiceProvider.Config.PangoDataFolderPath, "data");
                    try
                    {
                        if (!runningUnderServiceAccount)
                            vpnDataPath = System.IO.Path.Combine(System.Environment.ExpandEnvironmentVariables("%ProgramData%"), Utilizr.Util.Loadable<Brand.Config>.Instance.BrandName, "VPN", "data");

                        if (System.IO.Directory.Exists(vpnDataPath))
                            additionalFolders.Add(new() { Path = vpnDataPath, PathInArchive = "vpn-data" });
                        else
                            Utilizr.Logging.Log.Info(_logCat, "Not found, won't add VPN data to zip");
                    }
                    catch (Exception ex)
                    {
                        Utilizr.Logging.Log.Exception(_logCat, ex, "Failed to add to zip: " + vpnDataPath);
                    }

                    // The SAVAPI list is reused as the file list, so the install option files are
                    // appended to that same instance.
                    var additionalFiles = savapiLogs ?? new();
                    var optionsPath = System.IO.Path.Combine(Utilizr.Info.AppInfo.AppDirectory, Configuration.LocalDisk.InstallOptions.FileName);
                    try
                    {
                        if (System.IO.File.Exists(optionsPath))
                            additionalFiles.Add(new() { Path = optionsPath, PathInArchive = Configuration.LocalDisk.InstallOptions.FileName });
                        else
                            Utilizr.Logging.Log.Info(_logCat, "Not found, won't add install options to zip");
                    }
                    catch (Exception ex)
                    {
                        Utilizr.Logging.Log.Exception(_logCat, ex, "Failed to add to zip: " + optionsPath);
                    }

                    var optionsUserPath = System.IO.Path.Combine(Utilizr.Info.AppInfo.AppDirectory, "options-user.json");
                    try
                    {
                        if (System.IO.File.Exists(optionsUserPath))
                            additionalFiles.Add(new() { Path = optionsUserPath, PathInArchive = System.IO.Path.GetFileName(optionsUserPath) });
                        else
                            Utilizr.Logging.Log.Info(_logCat, "Not found, won't add user options to zip");
                    }
                    catch (Exception ex)
                    {
                        Utilizr.Logging.Log.Exception(_logCat, ex, "Failed to add to zip: " + optionsUserPath);
                    }

                    // Writes the archive to request.ZipDestination. Any exception here goes to the
                    // outer catch and turns the result into false.
                    Utilizr.Info.AppInfo.ZipLogsSelective(request.ZipDestination, additionalFolders.ToArray(), additionalFiles.ToArray());
                }
            }
            catch (Exception ex)
            {
                Utilizr.Logging.Log.Exception(_logCat, ex, "Failed generating zip.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes any earlier output, then starts a hidden powershell process. That process
        /// creates a COM type from a fixed CLSID, invokes its Windows member and calls ShellExecute
        /// on Document.Application to launch a second powershell, whose command line carries the
        /// output path.
        /// </summary>
        private static void DumpInstalledAppList()
        {
            var outputFile = System.IO.Path.Combine(Utilizr.Info.AppInfo.LogDirectory, "installed-app-list.txt");
            if (System.IO.File.Exists(outputFile))
                System.IO.File.Delete(outputFile);

            var script = @"
(([System.Type]::GetTypeFromCLSID('{13709620-C279-11CE-A49E-444553540000}')).InvokeMember('Windows', 'InvokeMethod, Public, Static', $null, $null, $null)).Document.Application.ShellExecute( 'powershell', '-ExecutionPolicy Bypass -File """;
            // The output path is wrapped in double quotes so a path containing spaces stays one
            // argument.
            script += "\"" + outputFile + "\"";

            using var prc = Process.Start(new ProcessStartInfo
            {
                FileName = "powershell",
                Arguments = "-NoProfile -ExecutionPolicy Bypass -Command \"& {" + script + "}\"",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            });
            // Process.Start may return null, hence the null-conditional. Only the directly started
            // powershell process is awaited.
            prc?.WaitForExit();
        }

        /// <summary>
        /// Runs dxdiag with WHQL checks turned off (-whql:off) and text output (-t) to dxdiag.txt
        /// in the log directory, after deleting any earlier copy. A nonzero exit code is logged
        /// rather than thrown, while exceptions from Shell.Exec reach Generate's per-stage catch.
        /// </summary>
        private static void DumpDxdiag()
        {
            var outputFile = System.IO.Path.Combine(Utilizr.Info.AppInfo.LogDirectory, "dxdiag.txt");
            if (System.IO.File.Exists(outputFile))
                System.IO.File.Delete(outputFile);

            var args = new string[]
            {
                "-whql:off",
                "-t",
                outputFile
            };

            var res = Utilizr.Shell.Exec("dxdiag", args);
            if(res.ExitCode != 0)
                Utilizr.Logging.Log.Info(_logCat, $"dxdiag failed (exit: {res.ExitCode}):\nStdout: '{res.Output}'\nStderr: '{res.ErrorOutput}'\n");
        }

        private static void DumpInstalledDrivers()
        {
            var outputFile = "setupapi.dev.log";
            var serialized = new Dictionary<string, Dictionary<string, object>>();
            var serializedRaw = string.Empty;

            // Binds late to the COM object through dynamic. The using block releases the wrapper
            // once enumeration ends.
            dynamic setupApi = Utilizr.Win.COMObject.CreateObject("Setup.API");
            using (setupApi)
            {
                var session = setupApi.Open(".", "devices");
                var result = session.ParseSetupAPILog(outputFile);
                foreach (var entry in result.Devices)
                {
                    // Each device is keyed by DeviceInstanceID. A repeated ID replaces the earlier
                    // entry with a fresh dictionary.
                    dynamic device = new Utilizr.Win.COMObject(entry);
                    serialized[device.DeviceInstanceID] = new Dictionary<string, object>();
                    // If reading a property throws, the device keeps the properties read before
                    // the failure. The error is logged at DEBUG level and the loop moves to the
                    // next device.
                    try
                    {
                        serialized[device.DeviceInstanceID]["ProblemCode"] = device.ProblemCode;
                        serialized[device.DeviceInstanceID]["DeviceDescription"] = device.DeviceDescription;
                        serialized[device.DeviceInstanceID]["DriverKey"] = device.DriverKey;
                        serialized[device.DeviceInstanceID]["DriverClassGuid"] = device.DriverClassGuid;
                        serialized[device.DeviceInstanceID]["DriverManufacturer"] = device.DriverManufacturer;
                        serialized[device.DeviceInstanceID]["DriverDate"] = device.DriverDate;
                        serialized[device.DeviceInstanceID]["DriverVersion"] = device.DriverVersion;
                        serialized[device.DeviceInstanceID]["DriverFileCount"] = device.DriverFileCount;
                        serialized[device.DeviceInstanceID]["DriverService"] = device.DriverService;
                        serialized[device.DeviceInstanceID]["FirmwareRevision"] = device.FirmwareRevision;
                        serialized[device.DeviceInstanceID]["Capabilities"] = device.Capabilities;
                        serialized[device.DeviceInstanceID]["ConfigFlags"] = device.ConfigFlags;
                        serialized[device.DeviceInstanceID]["DeviceClass"] = device.DeviceClass;
                        serialized[device.DeviceInstanceID]["HardwareID"] = device.HardwareID;
                        serialized[device.DeviceInstanceID]["InfName"] = device.InfName;
                        serialized[device.DeviceInstanceID]["IsSigned"] = device.IsSigned;
                        serialized[device.DeviceInstanceID]["Signer"] = device.Signer;
                        serialized[device.DeviceInstanceID]["Location"] = device.Location;
                        serialized[device.DeviceInstanceID]["Status"] = device.Status;
                        serialized[device.DeviceInstanceID]["FriendlyName"] = device.FriendlyName;
                    }
                    catch (Exception ex)
                    {
                        Utilizr.Logging.Log.Exception(Utilizr.Logging.LoggingLevel.DEBUG, _logCat, ex, string.Empty);
                    }
                }
            }
            // Serialization happens only after enumeration completes. If the COM calls throw
            // earlier, no file is written, and Generate logs the exception.
            serializedRaw = Newtonsoft.Json.JsonConvert.SerializeObject(serialized, Newtonsoft.Json.Formatting.Indented);
            File.WriteAllText(System.IO.Path.Combine(Utilizr.Info.AppInfo.LogDirectory, "ser-drivers.txt"), serializedRaw);
        }

        /// <summary>
        /// One record per event log entry, serialized by Newtonsoft from its public fields as one
        /// JSON line.
        /// </summary>
        private struct EventEntry
        {
            public string Timestamp;
            public short CategoryNumber;
            public string Category;
            public long EventID;
            public string Source;
            public string Message;
        }

        private static void DumpEventLogs()
        {
            var eventLogs = System.Diagnostics.EventLog.GetEventLogs();

            // One struct instance is reused, and every field is overwritten for each entry, so no
            // value carries over between lines.
            var eventEntry = new EventEntry();
            foreach (EventLog eventLog in eventLogs)
            {
                // Only the Application and System logs are dumped, each to its own file.
                if (eventLog.Log != "Application" && eventLog.Log != "System")
                    continue;

                // FileMode.Create truncates any earlier dump, for example
                // event-log-System-dump.txt. FileShare.Read lets other readers open the file while
                // it is being written.
                using (FileStream fs = new FileStream(System.IO.Path.Combine(Utilizr.Info.AppInfo.LogDirectory, "event-log-" + eventLog.Log + "-dump.txt"), FileMode.Create, FileAccess.Write, FileShare.Read))
                using (var w = new StreamWriter(fs, System.Text.Encoding.UTF8))
                {
                    // A fixed marker line is written before the entries, and the same line is
                    // written after them.
                    w.WriteLine("CENSORED;CENSORED;CENSORED;CENSORED;CENSORED;CENSORED");
                    foreach (EventLogEntry entry in eventLog.Entries)
                    {
                        // Skips entries generated more than 14 days before the current
                        // DateTime.UtcNow.
                        if (entry.TimeGenerated < DateTime.UtcNow.AddDays(-14))
                            continue;

                        eventEntry.Source = entry.Source;
                        // Converted to UTC and formatted with the logging default format, so
                        // timestamps match the style of the log files.
                        eventEntry.Timestamp = entry.TimeGenerated.ToUniversalTime().ToString(Utilizr.Logging.Defaults.DateFormat);
                        eventEntry.Message = entry.Message;
                        eventEntry.Category = entry.Category;
                        eventEntry.CategoryNumber = entry.CategoryNumber;
                        // InstanceId is stored as EventID, keeping the full value that
                        // EventLogEntry exposes.
                        eventEntry.EventID = entry.InstanceId;

                        w.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(eventEntry, Newtonsoft.Json.Formatting.None));
                    }
                    w.WriteLine("CENSORED;CENSORED;CENSORED;CENSORED;CENSORED;CENSORED");
                }
            }
        }

        /// <summary>
        /// The out list is assigned first, so the caller always receives a non-null list. It stays
        /// empty when the engine is not installed or none of the files exist.
        /// </summary>
        private static void GetLegacySavapi(out List<Utilizr.Info.ZipLogsAdditionalItem> amsLogs)
        {
            amsLogs = new List<Utilizr.Info.ZipLogsAdditionalItem>();

            if (!AntivirusLibrary.Legacy.SavapiUninstaller.IsEngineInstalled)
                return;

            try
            {
                // Paths are relative to SavapiDirectory. Two of them sit in a logs subfolder and
                // are joined with the platform separator.
                var logFilenames = new string[] { "savapi_user.log", "savapi_system.log", $"logs{System.IO.Path.DirectorySeparatorChar}incs.log", $"logs{System.IO.Path.DirectorySeparatorChar}component.log" };
                foreach (var log in logFilenames)
                {
                    try
                    {
                        var path = System.IO.Path.Combine(AntivirusLibrary.Legacy.SavapiUninstaller.SavapiDirectory, log);
                        if (!System.IO.File.Exists(path))
                            continue;
                        // Only files that exist are listed, and each one is mapped to the archive
                        // path savapi/logs/.
                        amsLogs.Add(new() { Path = path, PathInArchive = "savapi/logs/" });
                    }
                    catch (Exception ex)
                    {
                        // The per-file catch logs a bad path and moves on to the remaining names,
                        // while the outer catch covers anything thrown outside the loop body.
                        Utilizr.Logging.Log.Exception(_logCat, ex, string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilizr.Logging.Log.Exception(_logCat, ex, string.Empty);
            }
        }
    }
}
