/*
 * Runs as a Windows service that supervises a child copy of its own executable. On start it reads
 * cached account, preference and update state from the local LiteDB store. For OEM installs it may
 * first wait for Windows OOBE to finish. It then launches the child with command-line switches and
 * relaunches it whenever it exits, backing off after quick failures. Named ServiceMutex objects
 * coordinate startup and shutdown with the child and the GUI. Session logon and logoff events
 * close or launch the GUI, and stopping polls the child and force-kills it if needed.
 */
using Brand;
using Utilizr.Info;
using Utilizr.Logging;
using SecurityService.Configuration;
using SecurityService.Configuration.IpcDtoHelpers;
using SecurityService.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using Ipc.Util;
using Microsoft.Win32;
using System.ComponentModel;
using metric_geezer;
using Utilizr.Async;
using Utilizr.Win.Extensions;
using Utilizr.Win.Util;
using Utilizr.Win32.Advapi32;
using Utilizr.Win32.Advapi32.Flags;
using Utilizr.Win32.Advapi32.Structs;
using Utilizr.Win32.Kernel32;
using InstallOptions = SecurityService.Configuration.LocalDisk.InstallOptions;
using LocalDisk = SecurityService.Configuration.LocalDisk;

// ReSharper disable once CheckNamespace
namespace SecurityService
{
  /// <summary>
  /// Service host that owns the child-process supervisor loop, the startup watchdog task and the
  /// shutdown listener. All of these are started from StartAction.
  /// </summary>
  internal class SecurityService : ServiceBase
  {
    private const string LOG_CAT = "security_service";

    /// <summary>
    /// Start arguments joined with spaces, kept so the unhandled-exception handler can attach them
    /// to its error report.
    /// </summary>
    private string _cachedArgs;

    /// <summary>
    /// Process id of the most recently started child; StopEverything looks this id up when
    /// stopping.
    /// </summary>
    private uint _currChildPid;
    /// <summary>
    /// Created unsignalled and set after every child start; being manual-reset, it stays set once
    /// the first child has launched, which the watchdog waits for.
    /// </summary>
    private readonly ManualResetEvent _childProcAlive;
    private CancellationTokenSource _kestrelProtectedCancelTokenSource;

    /// <summary>
    /// These cached values are filled by ReloadDatabase at startup and after each child exit. If a
    /// read fails they keep their previous values.
    /// </summary>
    private Ipc.Protos.SSApp.Account? _cachedAccountOnStartup;
    private bool _cachedOobeCompletedAtStartup;
    private Ipc.Protos.SSApp.UserPreferences? _cachedUserPreferencesOnStartup;
    private Configuration.LocalDisk.ServiceState _cachedServiceState;
    private Configuration.LocalDisk.Updates _cachedUpdateState;

    private bool _cachedIsLoggedIn;
    /// <summary>
    /// Non-null only when an OEM install started before OOBE was complete; OnSessionChange checks
    /// it to decide whether to ignore events.
    /// </summary>
    private Task _oobeWaitTask;
    /// <summary>
    /// Created only on OEM installs, from the OOBE flag read at startup.
    /// </summary>
    private Util.WindowsRebootModes _winRebootModes;

    private IContainer components;

    /// <summary>
    /// Returns the primary token of the user logged on to the given session; the handle must be
    /// closed by the caller.
    /// </summary>
    [DllImport("wtsapi32.dll", SetLastError = true)]
    static extern bool WTSQueryUserToken(uint sessionId, out IntPtr Token);

    /// <summary>
    /// Returns true only when the session's user resolves to a MACHINE\name account whose machine
    /// part equals this computer's name, compared case-insensitively. For example, a local account
    /// on this PC gives true, while a domain account or a session without a user gives false.
    /// Exceptions from the SID translation are not caught here.
    /// </summary>
    public static bool IsLocalUser(uint dwSessionId)
    {
      bool retVal = false;
      IntPtr userToken = IntPtr.Zero;

      try
      {
        if (WTSQueryUserToken(dwSessionId, out userToken))
        {
          WindowsIdentity wi = new WindowsIdentity(userToken);
          if (wi.User == null)
          {
            Log.Info(LOG_CAT, $"Failed to query user token for session {dwSessionId}");
            return false;
          }

          Log.Info($"Security ID: {wi.User.Value}");
          // Translating the SID to an NTAccount yields "DOMAIN\name", so a two-part split isolates
          // the domain or machine part.
          string[] parts = new SecurityIdentifier(wi.User.Value).Translate(typeof(NTAccount)).Value.Split('\\');
          if (parts.Length == 2 && parts[0].Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
          {
            retVal = true;
          }
        }
      }
      finally
      {
        // Runs on every path, including the early return, so the token handle is always released
        // once obtained.
        if (userToken != IntPtr.Zero)
        {
          Kernel32.CloseHandle(userToken);
        }
      }

      return retVal;
    }

    /// <summary>
    /// Read on every supervisor-loop iteration, so changing these affects only the next child
    /// launch.
    /// </summary>
    public static bool ShouldForceNoClientDelay { get; set; }
    public static bool OpenAppInForeground { get; set; }

    /// <summary>
    /// Set by the OOBE wait task just before StartAction, so that the first child launch receives
    /// the OOBE-just-finished switch.
    /// </summary>
    public static bool OemOobeNowComplete { get; private set; }

    /// <summary>
    /// Cleared by StopEverything or by child exit code 3. The loop only re-checks it after the
    /// current child exits and the delay elapses.
    /// </summary>
    private bool _keepChildProcAlive = true;

    /// <summary>
    /// Enabling session-change and shutdown notifications is what makes OnSessionChange and
    /// OnShutdown get called.
    /// </summary>
    public SecurityService()
    {
      Log.Info(LOG_CAT, "SecurityService constructor: enter");
      InitializeComponent();
      CanHandleSessionChangeEvent = true;
      CanShutdown = true;
      ServiceName = Globals.SERVICE_NAME;
      _childProcAlive = new ManualResetEvent(false);

      Log.Info(LOG_CAT, "SecurityService constructor: exit");
    }

    protected override void OnStart(string[] args)
    {
      // A null argument array becomes empty, so the join and later launches never see null.
      _cachedArgs = string.Join(" ", args ?? Array.Empty<string>());
      Log.Info(LOG_CAT, $"OnStart: enter - args: [{_cachedArgs}]");

      // Registered first so that failures during the rest of startup still reach the error report
      // and exit path.
      AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;

      try
      {
        // A 1 ms probe; only if AppUpdating cannot be acquired at once does startup wait up to 5
        // minutes. The outcome is only logged and startup continues either way.
        if (!ServiceMutex.AppUpdating.SafeWaitOne(1))
        {
          Log.Info(LOG_CAT, $"App is updating, so delay initial startup by 5 min in case app startup has not synchronously created the ServiceImplRunningMutex mutex yet.");
          bool isAppRunning = ServiceMutex.AppUpdating.SafeWaitOne((int)TimeSpan.FromMinutes(5).TotalMilliseconds);
          Log.Info(LOG_CAT, $"{ServiceMutex.ServiceImplRunning._normalisedName} = {isAppRunning} after waiting.");
        }
      }
      catch (Exception exception)
      {
        Log.Exception(LOG_CAT, exception);
      }

      // Must run before AnalyticsHelper.Init and the OEM check, because it fills the login,
      // account and OOBE values they read.
      this.ReloadDatabase();
      AnalyticsHelper.Init(AnalyticsProcess.Parent_Service, _cachedIsLoggedIn, _cachedAccountOnStartup);

      bool skipOobeWait = false;
      // OEM installs take one of three paths. In audit mode skipOobeWait stays false, so no child
      // is started. If OOBE is incomplete, a background task starts it later. If OOBE is complete,
      // startup proceeds immediately.
      if (InstallOptions.Instance.OEM)
      {
        Log.Info(LOG_CAT, $"OnStart: Initial oobe check");
        try
        {
          _winRebootModes = new Util.WindowsRebootModes(_cachedOobeCompletedAtStartup);
          if (_winRebootModes.IsWindowsInAuditMode())
          {
            // Do nothing i.e. leave the SecurityService running unfettered
            Log.Info(LOG_CAT, $"{LOG_CAT}_1, Windows in audit mode. Do nothing.");
          }
          else if (!_winRebootModes.IsOOBEComplete())
          {
            // Just wait here until we're out and let's not start any services
            Log.Info(LOG_CAT, $"{LOG_CAT}_2, Windows oobe is not complete yet. Wait.");
            // LongRunning gives the blocking OOBE wait its own thread instead of tying up a
            // thread-pool worker.
            _oobeWaitTask = new Task(() =>
            {
              Log.Info(LOG_CAT, $"Starting task to monitor oobe_complete. Will ping every 2s.");
              // The callback persists OOBEComplete = true in stored preferences; the finally block
              // closes the database even when the write fails.
              _winRebootModes.WaitOOBEComplete(() =>
              {
                try
                {
                  LiteDbManager.UnlockDb();
                  var prefs = LiteDbManager.GetSingle<LocalDisk.UserPreferences>(false);
                  prefs.OOBEComplete = true;
                  LiteDbManager.Save(prefs, false);
                }
                catch (Exception e)
                {
                  Log.Exception(LOG_CAT, e, "Failed to override db oobe_complete value to true");
                }
                finally
                {
                  LiteDbManager.Close(false);
                }
              });
              Log.Info(LOG_CAT, $"Oobe now complete. Carry on.");
              OemOobeNowComplete = true;
              this.StartAction(args ?? Array.Empty<string>());
            }, TaskCreationOptions.LongRunning);
            _oobeWaitTask.Start();
          }
          else
          {
            skipOobeWait = true;
          }
        }
        catch (Exception e)
        {
          Log.Exception(LOG_CAT, e);
          // Rethrowing lets the exception escape OnStart, so ServiceBase treats the start as
          // failed.
          throw;
        }
      }
      Log.Info(LOG_CAT, $"{LOG_CAT}_3, OnStart: OEM: {InstallOptions.Instance.OEM}, skipOobeWait: {skipOobeWait}");


      // Non-OEM installs and OEM installs with OOBE already done start immediately; the OOBE-wait
      // path calls StartAction from its task instead.
      if (!InstallOptions.Instance.OEM || skipOobeWait)
      {
        this.StartAction(args ?? Array.Empty<string>());
      }

      Log.Info(LOG_CAT, "OnStart: exit");

      try
      {
        // Only the state is set; the other status fields keep their zero defaults.
        var serviceStatus = new ServiceStatus();
        serviceStatus.dwCurrentState = ServiceState.SERVICE_RUNNING;
        Advapi32.SetServiceStatus(ServiceHandle, ref serviceStatus);
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
      }
    }

    /// <summary>
    /// Unlocks the database, reads the singleton records into the cached fields, then always closes
    /// it. A failure partway leaves the fields read so far updated and the rest unchanged.
    /// </summary>
    private void ReloadDatabase()
    {
      try
      {
        Log.Info(LOG_CAT, $"Reload db");
        LiteDbManager.UnlockDb();
        var localDiskAcount = LiteDbManager.GetSingle<LocalDisk.Account>(false);
        var apiCredentials = LiteDbManager.GetSingle<LocalDisk.ApiCredentials>(false);
        var addonStatus = LiteDbManager.GetSingle<LocalDisk.AddonStatus>(false);
        _cachedUpdateState = LiteDbManager.GetSingle<LocalDisk.Updates>(false);
        _cachedServiceState = LiteDbManager.GetSingle<LocalDisk.ServiceState>(false);
        _cachedAccountOnStartup = AccountEx.ToGrpcDto(localDiskAcount, apiCredentials, addonStatus);
        _cachedIsLoggedIn = apiCredentials.IsLoggedIn;
        var currentUserPrefs = LiteDbManager.GetSingle<LocalDisk.UserPreferences>(false);
        _cachedOobeCompletedAtStartup = currentUserPrefs.OOBEComplete;
        _cachedUserPreferencesOnStartup = UserPreferencesEx.ToGrpcDto(currentUserPrefs, true);
      }
      catch (Exception e)
      {
        Log.Exception(LOG_CAT, e, "Won't be able to start ui, ipc or ab because try getting cached installation info from db");
      }
      finally
      {
        try
        {
          // Wrapped separately so a failure to close cannot escape after the reads succeeded.
          LiteDbManager.Close(false);
        }
        catch (Exception e2)
        {
          Log.Exception(LOG_CAT, e2);
        }
      }
    }

    /// <summary>
    /// Logs the exception, sends a synchronous quit metric and a Raygun error with the cached
    /// account and start arguments. It then sleeps 5 s so the reports can go out, shuts metrics
    /// down and exits the process with code 0.
    /// </summary>
    private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      Log.Exception("CurrentDomain_UnhandledException", e.ExceptionObject as Exception ?? new Exception("Unknown exception type"));
      var dic = new Dictionary<string, object>();
      try
      {
        // An empty argument string is replaced by a placeholder so the report field is never
        // blank.
        dic["UnhandledExceptionArgs"] = string.IsNullOrEmpty(this._cachedArgs) ? "<null/empty_string>" : this._cachedArgs;
      }
      catch (Exception)
      {
      }

      MetricGeezer.Send(p1 => p1.OnLifeQuit(new Dictionary<string, object> { { "SEND_SYNCHRONOUSLY", true } }));
      RaygunHelper.SendRaygunError(this._cachedAccountOnStartup, e.ExceptionObject as Exception, dic, null, null);
      Sleeper.Sleep(5000);
      MetricGeezer.Shutdown(false);
      Environment.Exit(0);
    }

    /// <summary>
    /// Runs once per service start, from OnStart or from the OOBE wait task. It does one-time
    /// setup, then starts the supervisor loop and the watchdog task and returns without waiting for
    /// either.
    /// </summary>
    private void StartAction(String[] args)
    {
      Log.Info("security_service", "StartAction: " + String.Join(",", args));
      try
      {
        Log.Info("security_service", "Set uninstaller mutex");
        ServiceMutex.Uninstaller.Set();
        Log.Info("security_service", "Set uninstaller mutex complete");
      }
      catch (Exception e1)
      {
        Log.Exception(e1);
      }


      // ServiceBase.Stop is passed in, so signalling ShutdownService makes the service stop itself
      // through OnStop.
      ListenForShutdownRequest(Stop);

      ProgramDataMigrationCleanup();
      SecurityService.ValidatePermissions();
      ContextMenuHelper.CreateContextMenus();
      SecurityService.StartLanmanServer();
      try
      {
        // Opens the local machine hive; Memory Management is created if missing.
        // FeatureSettingsOverride is written as 0 only when absent, so an existing value is left
        // alone.
        RegistryKey hkcu = Microsoft.Win32.RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Default);
        RegistryKey subkey = hkcu.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager", true);

        RegistryKey kptiOverridesKey = subkey.OpenSubKey("Memory Management", true);
        if (kptiOverridesKey == null)
        {
          kptiOverridesKey = subkey.CreateSubKey("Memory Management");
        }

        if (kptiOverridesKey.GetValue("FeatureSettingsOverride") == null)
        {
          kptiOverridesKey.SetValue("FeatureSettingsOverride", 0, RegistryValueKind.DWord);
        }
      }
      catch (Exception e)
      {
        Log.Exception(e, "Failed to stop Session Manager\\Memory Management -> FeatureSettingsOverride");
      }

      // Supervisor loop. lastExec stays null until the first child exits; afterwards it marks
      // relaunches and suppresses the one-time switches. backoffMultiplier counts consecutive
      // quick failures.
      Task.Factory.StartNew(() =>
      {
        int? lastExec = null;
        int backoffMultiplier = 0;
        while (_keepChildProcAlive)
        {
          try
          {
            Process me = Process.GetCurrentProcess();
            string mePath = Environment.ProcessPath;
            // The child gets the service's own arguments plus the running-as-service switch and
            // this process's id, so it can identify its parent.
            List<string> additionalArgs = new List<string>(args)
              { Globals.SWITCH_RUNNINGASSERVICE, $"{Ipc.Util.Globals.SWITCH_PARENTSERVICEPID}={me.Id}" };
            if (OpenAppInForeground)
            {
              additionalArgs.Add(Globals.SWITCH_OPEN_APP);
            }

            if (ShouldForceNoClientDelay)
            {
              additionalArgs.Add(Globals.SWITCH_NOCLIENTDELAY);
            }

            // Added on every relaunch, whatever the previous exit code was, including 0.
            if (lastExec.HasValue)
            {
              additionalArgs.Add(Globals.SWITCH_IS_RECOVERING_FROM_CRASH);
            }

            if (OemOobeNowComplete && !lastExec.HasValue)
            {
              additionalArgs.Add(Globals.SWITCH_OOBEJUSTFINISHED);
            }

            // True only on the first launch, and only when the stored old version is non-empty and
            // differs from the running version. Relaunches never repeat the post-update switches.
            bool isPostUpdate =
              !String.IsNullOrEmpty(this._cachedUpdateState?.OldVersion)
              && SSAppVersion.VERSION_STRING != this._cachedUpdateState.OldVersion
              && !lastExec.HasValue;

            if (isPostUpdate)
            {
              additionalArgs.Add(Util.Switches.PostUpdateArgName);
            }

            if (isPostUpdate)
            {
              if (this._cachedUpdateState?.WasUserInitiated ?? false)
              {
                additionalArgs.Add(Util.Switches.PostUpdateUserInitiatedArgName);
              }
            }

            string usedArgs = string.Join(" ", additionalArgs);
            Log.Info(LOG_CAT, $"Starting new security service instance {Path.GetFileName(mePath)} {usedArgs}");

            // Opening the main log for append fails when access was lost; reapplying admin-only
            // control on the data root is attempted, and failure is ignored.
            if (!CanWriteToFile(Path.Combine(AppInfo.LogDirectory, Program.MainServiceLogName)))
            {
              try
              {
                PermissionsHelper.AdminFullControlOnly(AppInfo.DirectoryRootPath);
              }
              catch (Exception)
              {
              }
            }

            Log.Info(LOG_CAT, $"Stated firing up child process. Last mainserivce exit code: {this._cachedServiceState?.LastMainServiceExitCode}");
            ProcessStartInfo info = new ProcessStartInfo
            {
              FileName = mePath,
              Arguments = usedArgs,
              CreateNoWindow = true,
            };

            // Only the child's copy of the environment is changed. The first PATH key, matched
            // case-insensitively, gets the QualeRa directory appended, and nothing is added if
            // there is no PATH.
            foreach (DictionaryEntry entry in info.EnvironmentVariables)
            {
              string key = entry.Key?.ToString();
              if (string.Equals(key, "PATH", StringComparison.OrdinalIgnoreCase))
              {
                string newValue = entry.Value + ";" + AntivirusLibrary.QualeRaHelper.QualeRaDirectory;
                info.EnvironmentVariables[key] = newValue;
                break;
              }
            }

            var start = DateTime.UtcNow;
            Process child = Process.Start(info);
            // Recorded before the event is set so StopEverything can find the current child.
            _currChildPid = Convert.ToUInt32(child.Id);
            Log.Info(LOG_CAT, $"Started child process {this._currChildPid}");

            try
            {
              this._childProcAlive.Set();
            }
            catch (Exception e)
            {
              Log.Exception(LOG_CAT, e);
            }

            // Blocks this dedicated thread until the child exits.
            child.WaitForExit();
            lastExec = child.ExitCode;
            var ellapsed = DateTime.UtcNow - start;
            var elapsedMs = ellapsed.TotalMilliseconds;
            Log.Info(LOG_CAT, $"Ran process '{Path.GetFileName(mePath)} {usedArgs}' with exit code [{lastExec}] and total time [{ellapsed:g}]. ...");
            // Exit code 3 ends supervision for good; the service process itself keeps running
            // without a child.
            if (lastExec == 3)
            {
              Log.Info(LOG_CAT, $"Child process reports it could not start IPC server in time. We cannot expect it to continue running. Stopping entire redistributor process.");
              _keepChildProcAlive = false;
              break;
            }

            // A non-zero exit within 60 s counts as a quick failure. Its delay is 60000 × min(m²/2
            // + 1, 60) ms using integer division: m = 0 or 1 gives 1 min, 2 gives 3 min, 3 gives 5
            // min, and from m = 11 it is capped at 60 min. Any other exit waits 1 s and resets m.
            int delayMs = 1000;
            if (lastExec != 0 && elapsedMs < 60000)
            {
              int backoff = Math.Min((int)Math.Pow(backoffMultiplier, 2) / 2 + 1, 60);
              delayMs = 60000 * backoff;
              backoffMultiplier++;
            }
            else
            {
              backoffMultiplier = 0;
            }
            // Reloading after the delay lets the next launch see update and exit-code state
            // written while the child ran.
            Sleeper.Sleep(delayMs);
            this.ReloadDatabase();
          }
          catch (Exception e)
          {
            // Failures such as a start error retry after 1 s without touching the backoff.
            Log.Exception(e);
            Sleeper.Sleep(1000);
          }
        }
      }, TaskCreationOptions.LongRunning);

      try
      {
        // Watchdog. It waits up to 2 minutes for the first child start, then up to 5 minutes for
        // ServiceImplRunning, and ends the whole process through Exit if either times out.
        // Otherwise it sets ServiceRunning.
        Task.Run(() =>
        {
          try
          {
            Log.Info(LOG_CAT, $"Waiting for service starter to signal it's started its ipc pipe");
            if (!this._childProcAlive.SafeWaitOne(2 * (int)TimeSpan.FromMinutes(1).TotalMilliseconds))
            {
              Log.Info(LOG_CAT, $"Timed out waiting for service starter to start its ipc pipe");
              Exit(ExitCodes.ChildProcStartTimeout);
            }

            Log.Info(LOG_CAT, $"Signal received. v5 ipc server is free to start.");
          }
          catch (Exception e)
          {
            Log.Exception(LOG_CAT, e);
          }

          try
          {
            Log.Info(LOG_CAT, $"Waiting for gui to start ipc server");
            if (!ServiceMutex.ServiceImplRunning.SafeWaitOne((int)(TimeSpan.FromMinutes(5).TotalMilliseconds)))
            {
              Log.Info(LOG_CAT, $"Ipc server doesn't appear to be running. KILLING SERVICESTARTERSERVER immediately");
              Exit(ExitCodes.IpcServerNotStarted);
            }

            Log.Info(LOG_CAT, $"Indeed it is.");
          }
          catch (Exception e)
          {
            Log.Exception(LOG_CAT, e);
          }

          try
          {
            ServiceMutex.ServiceRunning.Set();
          }
          catch (Exception e)
          {
            Log.Exception(LOG_CAT, e);
          }
        });
      }
      catch (Exception ex)
      {
        Log.Exception("security_service", ex, "Failed to start raygun kestrel api on a task");
      }
    }

    /// <summary>
    /// Stores the code as LastMainServiceExitCode so the next start can log it, then terminates the
    /// process. The store is closed before exiting whether or not the save worked.
    /// </summary>
    private static void Exit(ExitCodes exitCode)
    {
      int exitCodeInt = (int)exitCode;

      try
      {
        LiteDbManager.UnlockDb();
        var item = LiteDbManager.GetSingle<LocalDisk.ServiceState>(false);
        item.LastMainServiceExitCode = exitCodeInt;
        LiteDbManager.Save(item, false);
      }
      catch (Exception e)
      {
        Log.Exception(LOG_CAT, e, $"Could not save exit code {exitCode} to db");
      }
      finally
      {
        LiteDbManager.Close(false);
      }

      Environment.Exit(exitCodeInt);
    }

    /// <summary>
    /// Append mode creates a missing file and needs write access, so any failure to open, for
    /// whatever reason, yields false.
    /// </summary>
    private static bool CanWriteToFile(string path)
    {
      try
      {
        using (var fs = new FileStream(path, FileMode.Append))
        {
          return fs.CanWrite;
        }
      }catch 
      {
        return false;
      }
    }

    /// <summary>
    /// Reports STOP_PENDING with a 100 s wait hint because StopEverything runs synchronously and
    /// can take around 25 s or more, then reports STOPPED.
    /// </summary>
    protected override void OnStop()
    {
      ServiceStatus serviceStatus = new();
      serviceStatus.dwWaitHint = 100000;
      serviceStatus.dwCurrentState = ServiceState.SERVICE_STOP_PENDING;
      Advapi32.SetServiceStatus(ServiceHandle, ref serviceStatus);

      StopEverything();

      serviceStatus = new();
      serviceStatus.dwCurrentState = ServiceState.SERVICE_STOPPED;
      Advapi32.SetServiceStatus(ServiceHandle, ref serviceStatus);
    }

    /// <summary>
    /// Clears the loop flag, sends an asynchronous quit metric, and cancels the Kestrel token if
    /// one exists. It then looks the child up by id up to five times, 5 s apart, and force-kills a
    /// found process.
    /// </summary>
    private void StopEverything()
    {
      Log.Info(LOG_CAT, $"StopEverything: enter");
      _keepChildProcAlive = false;
      MetricGeezer.Send(p => p.OnLifeQuit(new Dictionary<string, object> { { "SEND_SYNCHRONOUSLY", false } }));
      if (_kestrelProtectedCancelTokenSource != null)
      {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        bool cancelSucceeded = false;
        try
        {
          Log.Info(LOG_CAT, $"StopEverything: requesting kestrel shutdown");
          _kestrelProtectedCancelTokenSource.Cancel();
          Log.Info(LOG_CAT, $"StopEverything: waiting for kestrel shutdown");
          var cancelToken = _kestrelProtectedCancelTokenSource.Token;
          cancelToken.WaitHandle.WaitOne(TimeSpan.FromSeconds(10));
        }
        catch (Exception e)
        {
          // AbandonedMutexException and ObjectDisposedException are swallowed silently; anything
          // else is logged.
          if (e is not AbandonedMutexException and not ObjectDisposedException)
          {
            Log.Exception(LOG_CAT, e);
          }
        }
        Log.Info(LOG_CAT, $"StopEverything: kestrel shutdown finished in [{sw.Elapsed}]. Did cancel succeed: {cancelSucceeded}.");
      }
      Process? proc = null;
      int count = 0;
      do
      {
        try
        {
          Sleeper.Sleep(5000);
          proc = Process.GetProcessById((int)this._currChildPid);
          count++;
          Log.Info(LOG_CAT, $"StopEverything: Sent kill signal to child process, attempt [{count}/5].");
        }
        catch (ArgumentException)
        {
          // ArgumentException means no process has that id, so polling stops.
          break;
        }
        catch (Exception e)
        {
          Log.Exception(LOG_CAT, e);
        }
      } while (proc != null && count < 5);

      // Kill failures are logged, not thrown, so OnStop still reports STOPPED.
      if (proc != null)
      {
        try
        {
          Log.Info(LOG_CAT, $"StopEverything: Force killing process...");
          proc.Kill();
        }
        catch (Exception e)
        {
          Log.Exception(LOG_CAT, e, $"StopEverything: Force kill of child process {proc.Id} failed");
        }
      }
    }

    /// <summary>
    /// StopEverything runs on the thread pool without being awaited, so OnShutdown returns
    /// immediately.
    /// </summary>
    protected override void OnShutdown()
    {
      Log.Info(LOG_CAT, $"OnShutdown: enter");
      Task.Run(this.StopEverything);
      base.OnShutdown();
      Log.Info(LOG_CAT, $"OnShutdown: exit");
    }

    protected override void OnSessionChange(SessionChangeDescription changeDescription)
    {
      Log.Info("security_service", $"OnSessionChange: reason: {changeDescription.Reason}, sessionId: {changeDescription.SessionId}");
      base.OnSessionChange(changeDescription);

      // While an OEM OOBE wait was started and OOBE is still incomplete, session events are
      // ignored.
      if (this._oobeWaitTask != null)
      {
        if (this._winRebootModes?.IsOOBEComplete() == false)
        {
          // oobe may not be complete until after this, but then we need to ignore session change events
          Log.Info(LOG_CAT, $"Ignoring OnSessionChange event as OOBE is not complete.");
          return;
        }
      }

      // Events for sessions without a local machine account are ignored.
      var userSessionId = (uint)changeDescription.SessionId;
      if (!IsLocalUser(userSessionId))
      {
        Log.Info(LOG_CAT, $"OnSessionChange: sessionId {userSessionId} has no local user attached. Nothing to do.");
        return;
      }

      if (changeDescription.Reason == SessionChangeReason.SessionLogoff ||
          changeDescription.Reason == SessionChangeReason.ConsoleDisconnect)
      {
        try
        {
          Log.Info(LOG_CAT, $"OnSessionChange: About to set {ServiceMutex.CloseGuiUserChange._normalisedName}");
          // Logoff or console disconnect signals the GUI to close.
          ServiceMutex.CloseGuiUserChange.Set();
          Log.Info(LOG_CAT, $"OnSessionChange: Set {ServiceMutex.CloseGuiUserChange._normalisedName}");
        }
        catch (Exception e)
        {
          Log.Exception(LOG_CAT, e);
        }
      }
      else if (changeDescription.Reason == SessionChangeReason.SessionLogon ||
               changeDescription.Reason == SessionChangeReason.SessionUnlock ||
               changeDescription.Reason == SessionChangeReason.ConsoleConnect)
      {
        // Logon, unlock or console connect waits 1 minute, or 5 with DelayStartupGui, on this
        // event thread before launching the app.
        int delayGuiOpenForMs = 60000;
        if (InstallOptions.Instance.DelayStartupGui)
        {
          delayGuiOpenForMs = 5 * 60000;
        }
        Sleeper.Sleep(delayGuiOpenForMs);
        // The app is shown when the preference is ConnectedOrLoggedOut. With no preference or
        // Unknown, it is shown for OEM installs or paid accounts.
        bool isLoggedOut = this._cachedUserPreferencesOnStartup?.Advanced?.ShowUiOnStart ==
                           Ipc.Protos.SSApp.UIOnStartType.ConnectedOrLoggedOut;
        if (this._cachedUserPreferencesOnStartup?.Advanced == null || 
            this._cachedUserPreferencesOnStartup.Advanced.ShowUiOnStart == Ipc.Protos.SSApp.UIOnStartType.Unknown)
        {
          isLoggedOut = InstallOptions.Instance.OEM || (_cachedAccountOnStartup?.IsPaid == true);
        }

        // OEM installs whose QualeRa install is missing or needs repair ask the launcher for OEM
        // setup.
        bool isQualeraUnprocessed = InstallOptions.Instance.OEM && !AntivirusLibrary.QualeRaHelper.IsQualeraInstalledAndRepairNotNeeded;
        Log.Info(LOG_CAT, $"OnSessionChange: isLoggedOut = {isLoggedOut}, delayGuiOpenForMs: {delayGuiOpenForMs}, DelayStartupGui: {InstallOptions.Instance.DelayStartupGui}, isQualeraUnprocessed: {isQualeraUnprocessed}");

        AppLauncher.LaunchAntivirusAppAsync(
          forStartup: true,
          hideApp: !isLoggedOut,
          delayMs: delayGuiOpenForMs,
          oemSetup: isQualeraUnprocessed
        );
      }
    }

    /// <summary>
    /// Applies admin-only full control to the app directory and the data root.
    /// </summary>
    internal static void ValidatePermissions()
    {
      PermissionsHelper.AdminFullControlOnly(AppInfo.AppDirectory);

      PermissionsHelper.AdminFullControlOnly(AppInfo.DirectoryRootPath);
    }

    /// <summary>
    /// Switches LanmanServer to automatic only if it is currently disabled, then starts it; any
    /// error is logged.
    /// </summary>
    internal static void StartLanmanServer()
    {
      string lanmanService = "LanmanServer";

      try
      {
        ServiceUtil.ChangeServiceStartupType(lanmanService, ServiceStartupType.SERVICE_AUTO_START, startupType => startupType == ServiceStartupType.SERVICE_DISABLED);
        ServiceUtil.StartWindowsService(lanmanService);
      }
      catch (Exception e)
      {
        Log.Exception(LOG_CAT, e, "Failed to start LanmanServer service");
      }
    }

    /// <summary>
    /// A dedicated task blocks on ShutdownService and then runs the callback once. Each call
    /// replaces the stored task.
    /// </summary>
    private static void ListenForShutdownRequest(Action callback)
    {
      _listenShutdownTask = new Task(() =>
        {
          ServiceMutex.ShutdownService.SafeWaitOne();
          Log.Info(LOG_CAT, "OnServiceStopCallbackMutex Set waithandle triggered");
          try
          {
            callback();
          }
          catch (Exception e)
          {
            Log.Exception("ListenForShutdownRequestThread", e);
          }

        },
        TaskCreationOptions.LongRunning);

      _listenShutdownTask.Start();
    }
    #region UPGRADETO540

    /// <summary>
    /// For each of the four old folders under the app directory, deletes it recursively only once
    /// the new location holds services.ini. A failure on one folder is logged and the rest are
    /// still tried.
    /// </summary>
    private static void ProgramDataMigrationCleanup()
    {
      try
      {
        List<(string OldDir, string NewLocation)> dataTuples = new()
          {
            ("log", AppInfo.LogDirectory),
            ("data", AppInfo.DataDirectory),
            ("cache", AppInfo.CacheDir),
            ("queue", AppInfo.QueueDirectory)
          };

        foreach ((string oldDir, string newLocation) in dataTuples)
        {
          string oldLocation = Path.Combine(AppInfo.AppDirectory, oldDir);

          // remove the old location if the new one exists
          string newDataFilePath = Path.Combine(newLocation, "services.ini");
          if (Directory.Exists(oldLocation) && File.Exists(newDataFilePath))
          {
            try
            {
              Directory.Delete(oldLocation, true);
            }
            catch (Exception e)
            {
              Log.Exception(e);
            }
          }
        }

      }
      catch (Exception e)
      {
        Log.Exception(e);
      }

    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new Container();
      ServiceName = Globals.SERVICE_NAME;
    }

    /// <summary>
    /// Values passed to Environment.Exit and saved as the last exit code by Exit.
    /// </summary>
    enum ExitCodes
    {
      Success = 0,
      ChildProcStartTimeout = -1,
      IpcServerNotStarted = -2,
    }
    private static Task _listenShutdownTask;
  }
}
