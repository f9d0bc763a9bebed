/*
 * Starts the GUI executable in the interactive console user's session from the service, and also
 * offers a helper that starts a command without a user token. LaunchAntivirusApp first refuses to
 * launch if the uninstaller mutex can't be taken. It then builds the command line from its flags
 * and waits for the Kestrel listening mutex. After an optional cancellable delay, it skips the
 * launch if the GUI from the app directory is already running, and otherwise calls RunAsUser.
 * RunAsUser takes the console session's user token and its environment block and hands them to
 * ProcessHelper, optionally first trying the token's linked token under impersonation. The shared
 * _delayLaunchCts ties each launch to the one before it and to AbortAnyDelayedLaunched.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Brand;
using Microsoft.Win32.SafeHandles;
using Utilizr;
using Utilizr.Async;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.Win.Extensions;
using Utilizr.Win.FileSystem;
using Utilizr.Win.Info;
using Utilizr.Win32.Advapi32;
using Utilizr.Win32.Kernel32;

namespace SecurityService.Util;

public static class AppLauncher
{
    private const string LOG_CAT = "app-launcher";
    /// <summary>
    /// Shared between calls: each LaunchAntivirusApp call cancels the live source and replaces it,
    /// and AbortAnyDelayedLaunched cancels whichever one is current, so a call still inside its
    /// delay returns false. It starts as an uncancelled source, so the first call has one to
    /// cancel.
    /// </summary>
    private static CancellationTokenSource? _delayLaunchCts = new CancellationTokenSource();


    /// <summary>
    /// Win32 call that returns the primary access token of the user logged on to the given session;
    /// RunAsUser closes the handle it receives in its outer finally.
    /// </summary>
    [DllImport("wtsapi32.dll", SetLastError = true)]
    private static extern bool WTSQueryUserToken(uint SessionId, out nint Token);
    
    /// <summary>
    /// Actually just runs LaunchAntivirusApp via a task
    /// </summary>
    public static Task<bool> LaunchAntivirusAppAsync(bool forStartup = true, bool forPostUpdate = false, bool forPostUpdateUserInitiated = false, bool hideApp = true, bool signalUpdateIfRunning = false, int? delayMs = null, bool oemSetup = false)
    {
        // Task.Run unwraps the Task<bool> from the async method, so the returned task completes
        // with the launch result; retryOnNoProcess is not passed, so it stays false on this path.
        return Task.Run(() =>
        {
            return LaunchAntivirusApp(forStartup, forPostUpdate, forPostUpdateUserInitiated , hideApp, signalUpdateIfRunning, delayMs: delayMs, oemSetup: oemSetup);
        });
    }
    
    public static async Task<bool> LaunchAntivirusApp(bool forStartup = true, bool forPostUpdate = false, bool forPostUpdateUserInitiated = false, bool hideApp = true, bool signalUpdateIfRunning = false, bool retryOnNoProcess = false, int? delayMs = null, bool oemSetup = false)
    {
        try 
        {
            // A zero timeout makes this a non-blocking check: if the uninstaller mutex can't be
            // taken, the launch is refused, while an exception from the check is only logged and
            // the launch goes on.
            if (!ServiceMutex.Uninstaller.SafeWaitOne(0, abandonAnyWaiters: false))
            {
                Log.Info(LOG_CAT, "Uninstall mutex is held, not launching app");
                return false;
            }
        }
        catch (Exception ex)
        {
            Log.Exception(LOG_CAT, ex);
        }
        
        string appPath = Path.Combine(AppInfo.AppDirectory, Config.GuiExecutableName);
        // The path is quoted so spaces survive on the command line. Example: forStartup and
        // hideApp true with the rest false gives the quoted path followed by -runSilent -hidden.
        string launchCommand = $"\"{appPath}\"";

        if (forStartup)
        {
            launchCommand += " -runSilent";
        }

        if (forPostUpdate)
        {
            launchCommand += " -postUpdate";
        }

        if (forPostUpdateUserInitiated)
        {
            launchCommand += " -postUpdateUser";
        }

        // A user-initiated post-update launch is always shown: with forPostUpdateUserInitiated
        // true, -hidden is left off even when hideApp is true.
        if (hideApp && !forPostUpdateUserInitiated)
        {
            launchCommand += " -hidden";
        }
        
        if (oemSetup)
        {
            launchCommand += " -oem";
        }

        try
        {
            Log.Info(LOG_CAT, "Waiting for kestrel listening mutex...");
            // A timeout of -1 waits with no limit, so the launch blocks until the Kestrel
            // listening mutex can be taken; an exception here is logged and the launch continues.
            ServiceMutex.KestrelListening.SafeWaitOne(-1, abandonAnyWaiters: false);
            Log.Info(LOG_CAT, "Done waiting for kestrel listening mutex");
        }
        catch (Exception e)
        {
            Log.Exception(LOG_CAT, e, "Exception waiting for IPC");
        }

        // The comparison is true only when a source exists and is not yet cancelled; cancelling it
        // ends the Task.Delay of an earlier call still waiting, which then returns false.
        if (_delayLaunchCts?.IsCancellationRequested == false)
        {
            Log.Info(LOG_CAT, $"Delayed launch task was running, cancelling this first.");
            try
            {
                _delayLaunchCts.Cancel();
            }
            catch (Exception e)
            {
                Log.Exception(LOG_CAT, e);
            }
        }
        
        // A fresh source for this call, which a later call or AbortAnyDelayedLaunched can cancel.
        _delayLaunchCts = new CancellationTokenSource();
        
        if (delayMs.HasValue)
        {
            Log.Info($"{nameof(LaunchAntivirusApp)} delaying {delayMs.Value}ms before performing launch.");
            var delayTask = Task.Delay(delayMs.Value, _delayLaunchCts.Token);
            try
            {
                // Cancellation surfaces as TaskCanceledException and is swallowed here; IsCanceled
                // below then decides whether to go on.
                await delayTask;
            }
            catch (TaskCanceledException)
            {
            }
            if (delayTask.IsCanceled)
            {
                Log.Info("Delayed launch task was aborted, NOT continuing.");
                return false;
            }
        }
        
        Log.Info(LOG_CAT, $"Continuing with launch after {delayMs??0}ms delay");

        string appName = Config.Instance.BrandName;
        Process? foundApp = null;
        // Processes are matched first by the brand name and then by the full path of their main
        // module, compared case-insensitively, so a same-named executable from another folder does
        // not count. Reading MainModule can throw for a process this service can't inspect; that
        // process is logged and treated as no match.
        if (Process.GetProcessesByName(appName).Any(i =>
        {
            try
            {
                if (string.Equals(i.MainModule?.FileName, appPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    foundApp = i;
                        
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex, LOG_CAT);
            }
            
            return false;
        }))
        {
            try
            {
                // An already running GUI counts as success. When asked, the AppRefresh signal is
                // set so the running instance can react, and a failure to set it does not change
                // the result.
                if (signalUpdateIfRunning)
                {
                    Log.Info(LOG_CAT, "Signalling for ___.exe to update");
                    ServiceMutex.AppRefresh.Set(); 
                }
            } catch (Exception ex)
            {
                Log.Exception(ex, nameof(AppLauncher));
            }
            Log.Info(LOG_CAT, "Did not launch GUI app, already running");
            return true;
        }

        bool success = RunAsUser(launchCommand);;
        
        int retryCount = 1;
        // Retries only when retryOnNoProcess is set and the first launch succeeded. retryCount
        // starts at 1, so there are at most two polls, each after a five-second sleep. Each poll
        // that finds no process relaunches and bumps the count, giving at most three launches in
        // all, and a relaunch that returns false ends the loop.
        while (success && retryCount < 3 && retryOnNoProcess)
        {
            //poll a few times to see if the process exists. Only used for OEM installs, where the AV is started by the dealer process using the service only
            Sleeper.Sleep(5000);
            Process[] procList = Process.GetProcessesByName(appName);
            if (procList.Length > 0)
            {
                //AV is running, resume the process in case it's paused
                procList[0].ResumeProcess();
                Log.Info("Could see AV process running, assume we running in the same user-context as the AV");
                break;
            }
            else
            {
                Log.Info("Did not find AV process running, starting it now...");
                success = RunAsUser(launchCommand);;
                retryCount += 1;
            }
        }

        return success;
    }
          

    /// <summary>
    /// Launches cmd in the session attached to the physical console using that session's user
    /// token, and returns false when no token can be obtained. With tryAddAdminPrivileges it first
    /// tries the token's linked token; if that launch does not succeed, it falls through to a
    /// normal launch. The exception is a zero linked token, which returns false at once. The outer
    /// finally closes the user token on every path.
    /// </summary>
    public static bool RunAsUser(string cmd, Action<int>? pidSetCallback = null, bool waitForExit = false, bool tryAddAdminPrivileges = false)
    {
        var token = IntPtr.Zero;
        var sessionId = Kernel32.WTSGetActiveConsoleSessionId();
        Log.Info(LOG_CAT, $"Current session: {sessionId}");
        const uint tokenAllAccess = 0x000F01FF; // TOKEN_ALL_ACCESS
        var result = false;

        try
        {
            if (!WTSQueryUserToken(sessionId, out token))
            {
                var e = new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error(), $"{LOG_CAT}: Failed to extract user token from session {sessionId}");
                Log.Exception(LOG_CAT, e);
                return false;
            }

            if (tryAddAdminPrivileges)
            {
                Log.Info(LOG_CAT, "AppLauncher.RunAsUser: In resume context, trying to open process token from token from WTSQueryUserToken to try get admin priv");
                IntPtr hToken = IntPtr.Zero;
                // Failing to open the current process token ends the method with false before any
                // launch is tried.
                if (Advapi32.OpenProcessToken(Process.GetCurrentProcess().Handle, tokenAllAccess, ref hToken) == 0)
                {
                    return false;
                }

                var ptr = IntPtr.Zero;
                try
                {
                    // The buffer is sized to the pointer width so it holds the single handle in
                    // TOKEN_LINKED_TOKEN on both 32-bit and 64-bit builds.
                    var cb = IntPtr.Size;
                    ptr = Marshal.AllocHGlobal(cb);

                    // TokenLinkedToken asks Windows for the other half of a split token, such as
                    // the elevated token linked to a filtered user token; the returned struct
                    // carries that handle.
                    result = Advapi32.GetTokenInformation(token, Utilizr.Win32.Advapi32.Flags.TOKEN_INFORMATION_CLASS.TokenLinkedToken, ptr, cb, ref cb);
                    if (result)
                    {
                        Utilizr.Win32.Advapi32.Structs.TOKEN_LINKED_TOKEN tokenStruct = (Utilizr.Win32.Advapi32.Structs.TOKEN_LINKED_TOKEN)Marshal.PtrToStructure(ptr, typeof(Utilizr.Win32.Advapi32.Structs.TOKEN_LINKED_TOKEN));
                        
                        if (tokenStruct.LinkedToken == IntPtr.Zero)
                        {
                            Log.Error(LOG_CAT, $"We were elevated, so tried to run app adding admin priv but Can't get linked token");
                            return false;
                        }
                        else
                        {
                            var tokenHandle = new SafeAccessTokenHandle(tokenStruct.LinkedToken);
                            // The launch runs while impersonating the linked token and passes that
                            // token's handle to ProcessHelper, but the environment block is still
                            // built from the session user token.
                            result = WindowsIdentity.RunImpersonated(tokenHandle, () =>
                            {
                                var envBlock = ProcessHelper.GetEnvironmentBlock(token);
                                bool success = false;
                                try
                                {
                                    Log.Info(LOG_CAT, $"token: {token}, envBlock: {envBlock}, cmd: ```{cmd}``` ,public sessionId: {sessionId}");
                                    success = ProcessHelper.LaunchProcessAsUser(cmd, tokenHandle.DangerousGetHandle(), envBlock, false, waitForExit, pidSetCallback);
                                    Log.Info(LOG_CAT, $"Habitual RunAsUser returning: ```{result}```");
                                }
                                catch (Exception ex)
                                {
                                    Log.Exception(LOG_CAT, ex);
                                }

                                return success;
                            });
                        }
                    }
                    // result is false here when GetTokenInformation failed or the impersonated
                    // launch returned false; either way the code moves on to the normal launch
                    // below.
                    if (result)
                    {
                        return result;
                    }
                    else
                    {
                        Log.Info(LOG_CAT, $"Unable to start antivirus with admin privileges, will not try this again, moving on to normal start. Cmd: {cmd}");
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(LOG_CAT, ex);
                    // Exceptions in the linked-token path are rethrown after logging, so they skip
                    // the normal launch; the finally still frees the buffer and closes hToken.
                    throw;
                }
                finally
                {
                    if (ptr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(ptr);
                    }

                    if (hToken != IntPtr.Zero)
                    {
                        Kernel32.CloseHandle(hToken);
                    }
                }
            }


            try
            {
                // If SecurityPAC.dat sits in the data directory, it is moved into the console
                // user's Documents folder, under the brand name and the data directory's own
                // folder name. TrimEnd drops a trailing separator first, so a data directory
                // ending in \Data\ yields Data rather than an empty name. Any failure, including a
                // file already at the destination, is logged and the launch goes ahead.
                var fileName = "SecurityPAC.dat";
                var fi = Path.Combine(AppInfo.DataDirectory, fileName);
                if (File.Exists(fi))
                {
                    var txtDir = Path.Combine(KnownFolders.GetPath(KnownFolder.Personal, token), Config.Instance.BrandName, Path.GetFileName(AppInfo.DataDirectory.TrimEnd(Path.DirectorySeparatorChar)));
                    if (!Directory.Exists(txtDir))
                    {
                        Directory.CreateDirectory(txtDir);
                    }
                    var txtFi = Path.Combine(txtDir, fileName);
                    File.Move(fi, txtFi);
                    Log.Info(LOG_CAT, $"Found errant file in {fi}, moving to {txtFi}");
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LOG_CAT, ex);
            }
            
            // The environment block comes from the user token, so the launched process gets that
            // user's variables rather than the service's.
            var env = ProcessHelper.GetEnvironmentBlock(token);

            try
            {
                Log.Info(LOG_CAT, $"token: {token}, envBlock: {env}, cmd: ```{cmd}``` ,public sessionId: {sessionId}");
                bool bUseToken = false; 
                // Here the user token itself is passed with the flag false; exceptions from the
                // launch are logged and leave result false.
                result = ProcessHelper.LaunchProcessAsUser(cmd, token, env, bUseToken, waitForExit, pidSetCallback);
                Log.Info(LOG_CAT, $"Habitual RunAsUser returning: ```{result}```");
            }
            catch (Exception ex)
            {
                Log.Exception($"{LOG_CAT}.RunAsUser", ex);
            }

            return result;
        }
        finally
        {
            if (token != IntPtr.Zero)
            {
                Kernel32.CloseHandle(token);
            }
        }
    }
          

    public static bool RunAsCurrentUser(string cmd, Action<int>? pidSetCallback = null, bool waitForExit = false)
    {
        // Unlike RunAsUser, this passes no token and no environment block and sets the flag to
        // true; exceptions are logged and give false.
        var result = false;
        try
        {
            Log.Info(LOG_CAT, $"Starting antivirus (as curent user): {cmd}");
            result = ProcessHelper.LaunchProcessAsUser(cmd, IntPtr.Zero, IntPtr.Zero, true, waitForExit, pidSetCallback);
            Log.Info(LOG_CAT, $"RunAsCurrentUser returning: ```{result}```");
        }
        catch (Exception ex)
        {
            Log.Exception("AppLauncher.RunAsCurrentUser", ex);
        }
        return result;
    }

    public static void AbortAnyDelayedLaunched()
    {
        // Cancels the current delay source, so a LaunchAntivirusApp call still inside its delay
        // returns false; a call already past its delay is not stopped, and any exception from
        // Cancel is ignored.
        try
        {
            Log.Info(LOG_CAT, $"Aborting any 'delayed launch' currently running");
            _delayLaunchCts?.Cancel();
        }
        catch (Exception)
        {
        }
    }
}
