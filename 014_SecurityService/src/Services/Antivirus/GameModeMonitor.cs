/*
 * Puts the service into a game mode while a game is running: it watches the system's process start
 * and stop traces and matches each new executable path against known game platform folders and
 * user-added folders, skipping user-excluded paths. Two long-running listener tasks pass every
 * trace to processTraceArrived, which records matching pids in _trackedPids under EVENT_LOCK and
 * subscribes to each process's Exited event. An exit can be reported by the stop trace, the Exited
 * event or a liveness sweep, and all of these go through HandleExit. GameModeStarted fires when
 * the tracked set goes from empty to one pid, and GameModeStopped fires when it becomes empty
 * again. Initialise must run before the path methods, because it creates _userAdditions and the
 * platform list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using Microsoft.Win32;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Logging.Handlers;
using Utilizr.Win;
using Utilizr.Win.Info;
using Utilizr.Win.Util;
using static Utilizr.Win.Info.ProcessHelper;

namespace SecurityService.Services.Antivirus
{
    public class GameModeMonitor
    {
        /// <summary>
        /// Handlers take no arguments; they read IsInGameMode if they need the state.
        /// </summary>
        public delegate void GameModeChangedDelegate();
        public event GameModeChangedDelegate GameModeStarted;
        public event GameModeChangedDelegate GameModeStopped;

        /// <summary>
        /// Set only by OnGameModeStarted and OnGameModeStopped, just before the matching event is
        /// raised.
        /// </summary>
        public bool IsInGameMode { get; private set; }

        // Anything not already caught by the other categories
        const string BigGamesUnableToDetect = "DorveNiaOther";

        // Users additions
        const string UserAdditions = "DorveNiaUser";

        /// <summary>
        /// Created once in the static constructor, with a rotating file handler in the application
        /// log directory.
        /// </summary>
        internal static Utilizr.Logging.Loggers.Logger Logger { get; }
        private List<DistributionPlatform> _platforms;
        private DistributionPlatform _userAdditions; // gets initialised on Initialise() because it requires a settled Logger

        #region Events

        /// <summary>
        /// WMI event queries for process creation and termination; each listener loop gets its own
        /// notification query.
        /// </summary>
        private const string StartQuery = "SELECT * FROM Win32_ProcessStartTrace";
        private const string StopQuery = "SELECT * FROM Win32_ProcessStopTrace";

        /// <summary>
        /// HResults that the listener loop treats as a wait timeout and retries without logging.
        /// </summary>
        private const int _sWebemEventSourceNextEventTimeout = unchecked((int)0x80043001);
        private const int _comExceptionTimeout = unchecked((int)0x80131604);

        // ConcurrentDictionary did not seem necessary here
        private Dictionary<uint, WMIProcessInfo> _trackedPids = new Dictionary<uint, WMIProcessInfo>();
        /// <summary>
        /// Holds lowercased full executable paths and is checked by exact match, so excluding a
        /// folder has no effect on the executables inside it.
        /// </summary>
        private HashSet<string> _userExcludedPaths = new HashSet<string>();
        /// <summary>
        /// Guards _trackedPids. It is static, so every instance shares this one lock.
        /// </summary>
        private static readonly object EVENT_LOCK = new object();

        /// <summary>
        /// Logger setup errors go to the global log and are not rethrown, so loading the type does
        /// not fail when the log directory is unavailable.
        /// </summary>
        static GameModeMonitor()
        {
            try
            {
                string logPath = Path.Combine(AppInfo.LogDirectory, Constants.GAME_MODE_MONITOR_LOG_FILE_NAME);
                Logger = new Utilizr.Logging.Loggers.Logger("GameModeMonitor");
                Logger.Handlers.Add(
                    new RotatingFileHandler(logPath, 1024 * 1024 * 100, 2, true, false));
            }
            catch (Exception ex)
            {
                Utilizr.Logging.Log.Exception(ex);
            }
        }

        private void HookProcessMonitor()
        {
            // Late-bound COM connection to the local machine's root\CIMV2 namespace; both
            // listeners share it.
            dynamic service = COMObject.CreateObject("wbemscripting.swbemlocator").ConnectServer(".", "Root\\CIMV2");

            #region Registered Process Start/Stop Watchers

            // Captured by both local loops as their shared run condition.
            bool traceListening = true;

            void ListenForTraces(string query, ProcessTraceType type)
            {
                dynamic watcher = service.ExecNotificationQuery(query);
                while (traceListening)
                {
                    try
                    {
                        // Blocks with no time limit; timeout HResults surface as exceptions and
                        // are handled in the catch below.
                        dynamic res = watcher.NextEvent(-1);
                        if (res == null) continue;

                        uint pid = (uint)res.ProcessID;
                        dynamic name = res.ProcessName;
                        uint parentPid = (uint)res.ParentProcessID;
                        // TIME_CREATED is a Windows FILETIME, converted here to local time.
                        var time = DateTime.FromFileTime(Convert.ToInt64(res.TIME_CREATED));
                        // Only stop traces carry an exit status; start traces pass null.
                        uint? exitStatus = type == ProcessTraceType.Stopped ? (uint?)res.ExitStatus : null;

                        ProcessTrace traceData = new ProcessTrace(pid, name, parentPid, type, time, exitStatus);
                        this.processTraceArrived(traceData);
                    }
                    catch (Exception ex)
                    {
                        // Timeouts continue silently. Other errors are logged and the loop keeps
                        // running, so a bad event does not end the listener.
                        if (ex.HResult == _sWebemEventSourceNextEventTimeout ||
                            ex.HResult == _comExceptionTimeout)
                        {
                            continue;
                        }

                        Logger.Exception(ex, $"{ex.HResult}");
                    }
                }
            }

            // RUNNING
            Task.Factory.StartNew(() => ListenForTraces(StartQuery, ProcessTraceType.Running), TaskCreationOptions.LongRunning);

            // STOPPED
            Task.Factory.StartNew(() => ListenForTraces(StopQuery, ProcessTraceType.Stopped), TaskCreationOptions.LongRunning);

            #endregion
        }

        /// <summary>
        /// Runs on the listener task threads, so start and stop traces can arrive here at the same
        /// time.
        /// </summary>
        private void processTraceArrived(ProcessTrace pTrace)
        {
            Action @event = null;
            bool isGameModeStarted = false;

            if (pTrace.ProcessTraceType == ProcessTraceType.Running)
            {
                // Clears stale pids before the new process is counted. For example, if dead pid
                // 100 is still tracked, it is removed first (raising GameModeStopped), so new game
                // pid 200 finds an empty set and raises GameModeStarted.
                CheckForDanglers();
            }

            lock (EVENT_LOCK)
            {
                if (pTrace.ProcessTraceType == ProcessTraceType.Running)
                {
                    // Looks the process up by the trace's name, not by its pid. The result can be
                    // null or have no path; the check below covers both.
                    WMIProcessInfo processInfo = ProcessHelper.GetRunningProcess(pTrace.ProcessName);

                    #region Running Game Process Found

                    string processPath = processInfo?.ExecutablePath?.ToLower();
                    if(!string.IsNullOrWhiteSpace(processPath) && // GetRunningProcess can set process to null
                        !_userExcludedPaths.Contains(processPath) &&
                        _platforms.Any(p => p.IsManagedPath(processPath)) &&
                        !_trackedPids.ContainsKey(pTrace.ProcessID))
                    {
                        @event = OnGameModeStarted;
                        // Worked out before the insert, so it is true only when this pid is the
                        // first one tracked.
                        isGameModeStarted = !_trackedPids.Any();

                        // Without EnableRaisingEvents the Exited event would never fire, leaving
                        // the stop trace and the sweep as the only exit signals.
                        processInfo.Process.EnableRaisingEvents = true;
                        processInfo.Process.Exited += Process_Exited;

                        _trackedPids[pTrace.ProcessID] = processInfo;

                        Logger.Info($"New game mode process found, pid = {pTrace.ProcessID}, was first? {isGameModeStarted}; tracked pids:: {string.Join(", ", _trackedPids.Select(p => p.Key))}; set as: {processPath}");
                    }
                    #endregion
                }
            }

            if(pTrace.ProcessTraceType == ProcessTraceType.Stopped)
            {
                // Kept outside the lock because HandleExit takes EVENT_LOCK itself and raises
                // GameModeStopped after releasing it.
                HandleExit(pTrace.ProcessID, "ProcessTrace");
            }

            // fire event after critical lock has ended, this lets us use resources again.
            if(isGameModeStarted)
            {
                // Invoked after the lock is released, so handlers can call back into this class
                // without blocking the listeners.
                @event?.Invoke();
            }
        }

        /// <summary>
        /// The sender is the tracked Process. Errors are logged because this runs on an event
        /// thread where an exception would go unobserved.
        /// </summary>
        private void Process_Exited(object sender, EventArgs e)
        {
            try
            {
                Process process = (Process)sender;
                HandleExit(Convert.ToUInt32(process.Id), "Process_Exited Event");
            }
            catch(Exception ex)
            {
                Logger.Exception(ex);
            }
        }

        /// <summary>
        /// Safe to call more than once for the same pid. If pid 200 is reported by both the stop
        /// trace and Exited, the first call removes it and may raise GameModeStopped; the second
        /// call finds nothing and returns.
        /// </summary>
        private void HandleExit(uint pid, string source)
        {
            bool isGameModeStopped = false;

            lock (EVENT_LOCK)
            {
                if (_trackedPids.ContainsKey(pid))
                {
                    WMIProcessInfo process = _trackedPids[pid];
                    // Unsubscribes so the Process object no longer calls back into this monitor
                    // once it stops being tracked.
                    process.Process.Exited -= Process_Exited;

                    _trackedPids.Remove(pid);
                    isGameModeStopped = !_trackedPids.Any(); // was this the last tracked pid?

                    Logger.Info($"Signal for exit {source} where we contain pid:: {process.Process.Id}, game process stopped? {isGameModeStopped}; remaining tracked pids:: {string.Join(", ", _trackedPids)}; determined from game path:: {process.ExecutablePath}");
                }
            }

            // GameModeStopped is raised outside the lock, and only when this call emptied the
            // tracked set.
            if (!isGameModeStopped) return;

            OnGameModeStopped();
        }

        /// <summary>
        /// At least one scenario where ProcessTraceType.Stopped and Process.Exited Event pair didn't get both called on a same process
        /// This mean there was one process still attached
        /// Check and revert back only if no game processes are still running
        /// </summary>
        private void CheckForDanglers()
        {
            try
            {
                // Works on a snapshot of the pids, so HandleExit can change _trackedPids while
                // this loop is running.
                var trackedPids = new List<uint>();

                lock (EVENT_LOCK)
                {
                    trackedPids.AddRange(_trackedPids.Keys);
                }

                foreach (var pid in trackedPids)
                {
                    bool alive = false;

                    try
                    {
                        // GetProcessById throws ArgumentException when no process has the id; that
                        // counts as dead.
                        Process.GetProcessById(Convert.ToInt32(pid));
                        alive = true;
                    }
                    catch (ArgumentException)
                    {
                        Log.Info($"Tracking pid {pid} but was not running when called for verification");
                    }
                    catch (Exception ex)
                    {
                        // Any other failure also leaves alive false, so that pid is dropped as
                        // well.
                        Log.Exception(ex, $"Tracking pid {pid}");
                    }

                    if (!alive)
                    {
                        HandleExit(pid, "Danglers Check");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }

        #endregion

        #region Category Path Setup

        private void SetupPlatforms()
        {
            // Created here and added as the last platform, so user-added folders are matched like
            // built-in ones.
            _userAdditions = new DistributionPlatform(UserAdditions);

            string programFilesPath = KnownFolders.GetProgramFiles();
            string programFilesx86Path = KnownFolders.GetProgramFilesx86();
            string driveRoot = Path.GetPathRoot(Environment.SystemDirectory); // in case they don't use the C drive
            // Default roaming folder from this process's own profile. It is replaced below by the
            // logged-on user's AppData shell folder when a user SID is found.
            string defaultLocalAppDataRoamingPath = Environment.ExpandEnvironmentVariables(@"%USERPROFILE%\AppData\Roaming");

            try
            {
                var userSid = User.GetLogonUserSID()?.ToString();
                if (!string.IsNullOrEmpty(userSid))
                {
                    using (RegistryKey uKey = RegistryHelper.GetKeyFromPath(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", userSid, false))
                    { 
                        if (uKey != null)
                        {
                            // On any error the expanded default is kept, and the error is logged.
                            defaultLocalAppDataRoamingPath = uKey.GetValue("AppData").ToString();
                        }
                    }
                }
            }
            catch(Exception e) 
            {
                Logger.Exception(e, "Username search for override");
            }

            // Used only for the log line below; matching uses the platform list.
            var folderData = new Dictionary<string, string>()
            {
                { "ProgramFiles", programFilesPath },
                { "ProgramFiles(x86)", programFilesx86Path },
                { "SystemDrive", driveRoot },
                { @"%USERPROFILE%\AppData\Roaming", defaultLocalAppDataRoamingPath }
            };

            var folderOutput = string.Join(", ", folderData.Select(p => String.Format("{0}[{1}]", p.Key, p.Value)));
            Logger.Info($"Platform path categories:: {folderOutput}");

            // processTraceArrived treats an executable as a game when any platform here reports
            // its path as managed.
            _platforms = new List<DistributionPlatform>()
            {
                new DistributionPlatform("epic", new[]
                {
                    Path.Combine(programFilesPath, "epic")
                }),

                new DistributionPlatform("steam",
                    new[]
                    {
                        Path.Combine(driveRoot, "Steam"),
                        Path.Combine(programFilesx86Path, "steam", @"steamapps\common"),
                        Path.Combine(programFilesPath, "steam", @"steamapps\common")
                    }),

                new DistributionPlatform("uplay",
                    new[]
                    {
                        Path.Combine(defaultLocalAppDataRoamingPath, "Ubisoft", @"Ubisoft Game Launcher\games")
                    }),

                new DistributionPlatform("origin",
                    new[]
                    {
                        Path.Combine(programFilesx86Path, "origin"),
                        Path.Combine(programFilesPath, "origin"),
                    }),

                new DistributionPlatform("galaxy",
                    new[]
                    {
                        Path.Combine(driveRoot, "galaxy")
                    },
                    new[]
                    {
                        Path.Combine(driveRoot, "galaxy", "client")
                    }),

                new DistributionPlatform("gog",
                    new[]
                    {
                        Path.Combine(programFilesx86Path, "gog", "galaxy", "games"),
                        Path.Combine(programFilesPath, "gog", "galaxy", "games"),
                        Path.Combine(programFilesx86Path, "gog", "Games"),
                        Path.Combine(programFilesPath, "gog", "Games")
                    }),

                new DistributionPlatform("launcher",
                    new[]
                    {
                        Path.Combine(programFilesx86Path, "riot games", "riot client", "launcher"),
                        Path.Combine(programFilesx86Path, "riot games", "riot client", "games", "launcher"),
                        Path.Combine(programFilesPath, "riot games", "riot client", "launcher"),
                        Path.Combine(programFilesPath, "riot games", "riot client", "games", "launcher")
                    }),

                new DistributionPlatform("games",
                    new[]
                    {
                        Path.Combine(driveRoot, "games")
                    }),

                new DistributionPlatform("bethesda.net launcher",
                    new[]
                    {
                        Path.Combine(programFilesPath, "bethesda.net launcher"),
                        Path.Combine(programFilesx86Path, "bethesda.net launcher"),
                    }),

                _userAdditions
            };
        }


        #endregion

        #region Public Start/Stop

        /// <summary>
        /// Platforms must exist before the hook, because traces can arrive at once and
        /// processTraceArrived reads _platforms.
        /// </summary>
        public void Initialise()
        {
            SetupPlatforms();
            HookProcessMonitor();

            // Game mode starts with no user additions or exclusions; callers add them after this
            // returns.
            _userAdditions.Paths.Clear();
            _userExcludedPaths.Clear();
        }

        #endregion

        #region Public Paths Functions

        /// <summary>
        /// Returns a copy, so callers cannot change the tracked folders through it.
        /// </summary>
        public List<string> GetUsersAdditionalPaths()
        {
            return _userAdditions.Paths.ToList() ?? new List<string>();
        }

        public void AddAdditionalPath(string path)
        {
            // Lowercased to match the lowercased process path that processTraceArrived compares
            // against.
            _userAdditions.Paths.Add(path.ToLower());
        }

        public void RemoveAdditionalPath(string path)
        {
            // Lowercased the same way, so removal works whatever case the caller passes.
            _userAdditions.Paths.Remove(path.ToLower());
        }

        #endregion

        #region Public Excluded Paths Functions

        public List<string> GetUsersExcludedPaths()
        {
            return _userExcludedPaths.ToList() ?? new List<string>();
        }

        public void AddExcludedPath(string path)
        {
            // Stored lowercased, matching the lowercased path checked in processTraceArrived.
            _userExcludedPaths.Add(path.ToLower());
        }

        #endregion

        #region Virtual Triggers

        /// <summary>
        /// Overrides should call the base method so that IsInGameMode and the GameModeStarted event
        /// stay in step.
        /// </summary>
        protected virtual void OnGameModeStarted()
        {
            IsInGameMode = true;
            GameModeStarted?.Invoke();
        }

        /// <summary>
        /// Called from HandleExit after the lock is released, once the last tracked pid has gone.
        /// </summary>
        protected virtual void OnGameModeStopped()
        {
            IsInGameMode = false;
            GameModeStopped?.Invoke();
        }

        #endregion
    }
}
