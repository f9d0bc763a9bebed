/*
 * Runs the VPN SDK executable as a child process on Windows and manages its lifecycle. Start
 * removes any legacy SDK service, has the executable write its config file, installs the network
 * filter driver where supported, then launches it inside a job object. Stop sends a console break
 * to the child, waits, and kills it if needed. Uninstall chains legacy cleanup, stop, the SDK's
 * own uninstall command and driver removal, logging and continuing past failures of the first and
 * third steps. State shared across calls is the tracked Process, the job handle and two once-only
 * flags, and exits that Stop did not start raise UnplannedProcessExit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Win;
using Utilizr.Win32.Kernel32;
using Utilizr.Win32.Kernel32.Flags;
using Utilizr.Win32.Kernel32.Structs;
using Utilizr.Win.Util;

namespace vpn.wrapper;

/// <summary>
/// One instance tracks at most one SDK process at a time, in _pangoProcess, and Dispose stops it
/// synchronously.
/// </summary>
public class PangoSdkRunner : IDisposable
{
    #region constants

    /// <summary>
    /// Written under the data folder by the -configure run, then passed back to the SDK with -r
    /// when it is launched.
    /// </summary>
    private const string CONFIG_FILENAME = "svcproc.conf";

    #endregion

    #region private fields

    private PangoSDKConfig _config;
    private NetFilterInstall _netfilter;

    /// <summary>
    /// track if old service has been checked, to avoid running twice
    /// </summary>
    bool _oldServiceCheckComplete = false;

    /// <summary>
    /// pango process
    /// </summary>
    Process? _pangoProcess;

    /// <summary>
    /// process job handle
    /// </summary>
    IntPtr _jobHandle;

    /// <summary>
    /// pango process executable file path
    /// </summary>
    string _pangoExePath;

    /// <summary>
    /// pango config file path
    /// </summary>
    string _configFile;

    /// <summary>
    /// disable console
    /// </summary>
    bool _disableConsole;

    #endregion

    #region private static

    /// <summary>
    /// Held in a static field so the delegate stays reachable while native code keeps the handler
    /// registered through SetConsoleCtrlHandler.
    /// </summary>
    private static Kernel32.HandlerRoutine _ctrlEventHandler = HandleCtrlEvent;

    /// <summary>
    /// Returning true marks the control event as handled, so Ctrl+C or Ctrl+Break reaching this
    /// process's console does not end it.
    /// </summary>
    private static bool HandleCtrlEvent(uint dwCtrlType)
    {
        return true;
    }

    #endregion

    #region events

    /// <summary>
    /// notify unplanned process exit
    /// </summary>
    public event EventHandler? UnplannedProcessExit;

    #endregion

    #region ctor

    public PangoSdkRunner(PangoSDKConfig config)
    {
        _config = config;
        _netfilter = new NetFilterInstall(_config.NetfilterDriverName, _config.SdkPath);
        _pangoExePath = _config.PangoExePath;
        _configFile = Path.Combine(_config.PangoDataFolderPath, CONFIG_FILENAME);
    }

    #endregion

    #region public methods

    public async Task Start()
    {
        await StartPangoProcess();
    }

    public async Task Stop()
    {
        await StopPangoProcess();
    }

    /// <summary>
    /// Legacy service cleanup and the SDK uninstall are best effort, but a failure in stopping the
    /// process or removing the driver propagates to the caller.
    /// </summary>
    public async Task Uninstall()
    {
        try
        {
            await UninstallLegacyPangoService();
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
        }

        await StopPangoProcess();

        try
        {
            await RunUnifiedSdkUninstall();
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
        }

        await _netfilter.Uninstall();
    }

    /// <summary>
    /// Refresh discards cached state so that HasExited reflects the process now. Any exception is
    /// logged and reported as not running.
    /// </summary>
    public bool IsRunning()
    {
        if (_pangoProcess == null)
        {
            return false;
        }
        try
        {
            _pangoProcess.Refresh();
            return !_pangoProcess.HasExited;
        }
        catch (Exception ex)
        {
            //InvalidOperationException should not have been executed immediately after a process
            //call but is caught as a safeguard against the API usage changing
            Log.Exception(ex);
        }
        return false;
    }

    #endregion

    #region private methods

    /// <summary>
    /// Runs the SDK executable once to produce _configFile. This process's own executable path
    /// follows -perm_exe. ThrowIfError turns a failed run into an exception, which aborts
    /// StartPangoProcess before launch.
    /// </summary>
    private async Task ConfigurePangoProcess()
    {
        Log.Info("configuring pango process");

        var failde = $"Failed to get own running process path";
        var exe = Environment.ProcessPath ?? throw new Exception(failde);

        var args = new List<string>()
        {
            "-configure", _configFile,
            "-data", _config.PangoDataFolderPath,
            "-cmd", _config.PangoCommandPipeName,
            "-event", _config.PangoEventPipeName,
            "-perm_admin",
            "-perm_exe", exe,
            "-ll", "ERROR"
        };
        // The -nf argument is added only under the same platform check that gates
        // _netfilter.Install during start.
        if (NetFilterInstall.IsPlatformSupported())
        {
            args.AddRange(["-nf", _config.NetfilterDriverName]);
        }
        var result = await Shell.ExecAsync(_pangoExePath, args.ToArray());
        Log.Info(result.CommandWithArgs);
        result.ThrowIfError();
        Log.Info("pango process config complete");
    }

    /// <summary>
    /// KILL_ON_JOB_CLOSE ties the child's life to this handle, which stays open while the object
    /// lives. When this process ends, the OS closes the handle, and that kills the SDK process too.
    /// </summary>
    private void CreateJobObject()
    {
        _jobHandle = Kernel32.CreateJobObject(IntPtr.Zero, null);
        var extLimitInfo = new JOBOBJECT_EXTENDED_LIMIT_INFORMATION();
        extLimitInfo.BasicLimitInformation.LimitFlags = (uint)LimitFlags.JOB_OBJECT_LIMIT_KILL_ON_JOB_CLOSE;
        var setRes = Kernel32.SetInformationJobObject(
            _jobHandle,
            (int)JOBOBJECTINFOCLASS.JobObjectExtendedLimitInformation,
            ref extLimitInfo,
            (uint)Marshal.SizeOf(extLimitInfo)
        );
        if (!setRes)
        {
            throw new Win32Exception(Marshal.GetLastPInvokeError());
        }
    }

    /// <summary>
    /// GenerateConsoleCtrlEvent only reaches processes that share the caller's console, so the host
    /// needs one, and the child inherits it. An existing console returns early. A failed
    /// AllocConsole is retried on the next start, but later failures set _disableConsole so that
    /// later starts skip the attempt.
    /// </summary>
    private void AllocateConsole()
    {
        if (_disableConsole)
        {
            return;
        }
        nint hwnd = Kernel32.GetConsoleWindow();
        if (hwnd != 0)
        {
            return;
        }
        if (!Kernel32.AllocConsole())
        {
            Log.Error(Marshal.GetLastPInvokeErrorMessage());
            return;
        }

        hwnd = Kernel32.GetConsoleWindow();

        if (hwnd == 0)
        {
            Log.Error(Marshal.GetLastPInvokeErrorMessage());
            _disableConsole = true;
            return;
        }

        // If the handler cannot be registered, the new console is freed, since a break sent to the
        // child could otherwise also end this process.
        if (!Kernel32.SetConsoleCtrlHandler(_ctrlEventHandler, true))
        {
            _disableConsole = true;
            Log.Error(Marshal.GetLastPInvokeErrorMessage());
            Kernel32.FreeConsole(hwnd);
        }
    }

    /// <summary>
    /// Order matters. The legacy service is removed before configuring, and the config file and
    /// driver must exist before the -r launch reads them.
    /// </summary>
    private async Task StartPangoProcess()
    {
        if (IsRunning())
        {
            return;
        }

        // The job is created on the first start and reused across restarts.
        if (_jobHandle == IntPtr.Zero)
        {
            CreateJobObject();
        }

        AllocateConsole();

        try
        {
            await UninstallLegacyPangoService();
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
        }

        await ConfigurePangoProcess();

        if (NetFilterInstall.IsPlatformSupported())
        {
            await _netfilter.Install();
        }

        var si = new STARTUPINFO();
        si.cb = (uint)Marshal.SizeOf(si);
        var pi = new PROCESS_INFORMATION();
        // Both paths are wrapped with Quote before joining, because a path with spaces would
        // otherwise split into separate arguments.
        var commandLine = $"{_pangoExePath.Quote()} -r {_configFile.Quote()}";
        var res = Kernel32.CreateProcess(
            null,
            commandLine,
            IntPtr.Zero,
            IntPtr.Zero,
            false,
            (uint)ProcessCreationFlags.CREATE_NEW_PROCESS_GROUP,
            IntPtr.Zero,
            null,
            ref si,
            ref pi
        );
        if (!res)
        {
            throw new Win32Exception(Marshal.GetLastPInvokeError());
        }

        // A failed assignment is only logged, and the child then runs without kill-on-close.
        if (!Kernel32.AssignProcessToJobObject(_jobHandle, pi.hProcess))
        {
            Log.Error(Marshal.GetLastPInvokeErrorMessage());
        }
        // The native handles are closed because the process is tracked through a separate Process
        // object looked up by id.
        if (pi.hThread != 0)
        {
            Kernel32.CloseHandle(pi.hThread);
        }
        if (pi.hProcess != 0)
        {
            Kernel32.CloseHandle(pi.hProcess);
        }
        _pangoProcess = Process.GetProcessById((int)pi.dwProcessId);
        // Exited fires only when EnableRaisingEvents is set.
        _pangoProcess.EnableRaisingEvents = true;
        _pangoProcess.Exited += HandleProcessExit;
    }

    /// <summary>
    /// Reached only for exits that Stop did not start, since Stop unsubscribes before signalling.
    /// </summary>
    private void HandleProcessExit(object? sender, EventArgs e)
    {
        Log.Warning("unplanned vpn sdk process exit");
        UnplannedProcessExit?.Invoke(this, EventArgs.Empty);
    }

    private async Task StopPangoProcess()
    {
        if (!IsRunning())
        {
            return;
        }

        if (_pangoProcess == null)
        {
            return;
        }
        // Detaching first stops a requested shutdown from being reported as unplanned.
        _pangoProcess!.EnableRaisingEvents = false;
        _pangoProcess!.Exited -= HandleProcessExit;

        var ctrlres = Kernel32.GenerateConsoleCtrlEvent(CtrlEvent.CTRL_BREAK_EVENT, (uint)_pangoProcess.Id);
        if (!ctrlres)
        {
            Log.Error(Marshal.GetLastPInvokeErrorMessage());
        }

        // Cancels the wait after the given number of seconds. The resulting cancellation exception
        // is logged and swallowed, so shutdown moves on to the kill step.
        var withTimeout = async (int timeout, Func<CancellationToken, Task> action) =>
        {
            try
            {
                using var cancelToken = new CancellationTokenSource(TimeSpan.FromSeconds(timeout));
                await action.Invoke(cancelToken.Token);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
        };

        // The graceful wait of up to 20 s runs only if the break was delivered, then a kill and a
        // wait of up to 10 s follow, so Stop takes about 30 s at worst.
        if (ctrlres)
        {
            Log.Info("waiting for sdk graceful process exit");
            await withTimeout(20, _pangoProcess.WaitForExitAsync);
        }

        if (!_pangoProcess.HasExited)
        {
            Log.Info("no graceful sdk process shutdown, killing process");
            _pangoProcess.Kill();
            await withTimeout(10, _pangoProcess.WaitForExitAsync);
        }

        _pangoProcess?.Dispose();
        _pangoProcess = null;

        Log.Info("sdk process shutdown complete");
    }

    private async Task<bool> IsPangoServiceInstalled()
    {
        // Moves the service query onto the thread pool so that callers are not blocked.
        return await Task.Run(async () =>
        {
            return ServiceUtil.IsInstalled(_config.PangoServiceName);
        });
    }

    /// <summary>
    /// Completes once per instance, and only after a found service has been uninstalled. If
    /// RunUnifiedSdkUninstall throws, the flag stays false and the next start retries. When no
    /// service is found, each call queries again.
    /// </summary>
    private async Task UninstallLegacyPangoService()
    {
        if (_oldServiceCheckComplete)
        {
            return;
        }

        if (!await IsPangoServiceInstalled())
        {
            return;
        }
        Log.Info("uninstalling pango service");
        try
        {
            Log.Info("waiting for pango service to stop");
            await Task.Run(() => ServiceUtil.StopWindowsService(_config.PangoServiceName, TimeSpan.FromSeconds(15)));
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
        }
        await RunUnifiedSdkUninstall();
        _oldServiceCheckComplete = true;

        Log.Info("waiting for pango processes to stop");
        try
        {
            await WaitForOldPangoProcsToExit();
        }
        catch (Exception ex)
        {
            Log.Exception(ex);
        }
        Log.Info("pango service uninstalled without errors");
    }

    private async Task RunUnifiedSdkUninstall()
    {
        Log.Info("runnning pango service uninstaller");
        var result = await Shell.ExecAsync(_pangoExePath, ["-uninstall", _config.PangoServiceName]);
        result.ThrowIfError();
    }

    async private Task WaitForOldPangoProcsToExit()
    {
        // Each process with the SDK exe name is waited on for up to 10 s if its module path
        // contains the SDK path, then its whole tree is killed if it is still running. Processes
        // from other paths are left alone.
        Process[] processes = Process.GetProcessesByName(_config.PangoExeName);
        foreach (var pangoProc in processes)
        {
            bool notOurs = false;
            try
            {
                Log.Info($"checking to stop pango process: {pangoProc.Id}");

                try
                {
                    //check exe is ours for older versions
                    if (pangoProc.MainModule?.FileName.Contains(_config.SdkPath) ?? false)
                    {
                        Log.Info($"waiting for pango process: {pangoProc.Id}");
                        await pangoProc.WaitForExitAsync(new CancellationTokenSource(10 * 1000).Token);
                    }
                    else
                    {
                        notOurs = true;
                    }
                }
                catch (Win32Exception ex)
                {
                    // When the module path cannot be read (error 299), the process is treated as
                    // ours. It is waited on, the rethrow is logged by the outer catch, notOurs
                    // stays false, and the kill below still runs.
                    if (ex.NativeErrorCode == 299) //ERROR_PARTIAL_COPY
                    {
                        Log.Info($"unable to verify pango process {pangoProc.Id} belongs to us, fallback to stopping");
                        await pangoProc.WaitForExitAsync(new CancellationTokenSource(10 * 1000).Token);
                    }
                    throw;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
            if (!notOurs && !pangoProc.HasExited)
            {
                try
                {
                    Log.Info($"terminating pango process: {pangoProc.Id}");
                    pangoProc.Kill(true);
                }
                catch (Exception ex)
                {
                    Log.Exception(ex);
                }
            }
        }
    }


    #endregion

    #region IDisposable

    /// <summary>
    /// Blocks on Stop so a running process gets its graceful shutdown, and does nothing when none
    /// is running.
    /// </summary>
    public void Dispose()
    {
        if (IsRunning())
        {
            Stop().Wait();
        }
    }

    #endregion
}
