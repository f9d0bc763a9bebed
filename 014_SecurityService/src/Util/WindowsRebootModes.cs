/*
 * Tells whether Windows has finished its out-of-box experience (OOBE) and whether it is in audit
 * mode, using kernel32 OOBE functions and setup registry values. A constructor flag saying OOBE
 * was finished earlier forces the first answer to true and the second to false. WaitOOBEComplete
 * blocks the calling thread: it registers a native callback that sets a static ManualResetEvent,
 * waits on that event without a timeout, runs the caller's action, then unregisters. The wait
 * handle, event and callback are static, so every instance shares one registration.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using Utilizr;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Win.Extensions;

namespace SecurityService.Util;

internal class WindowsRebootModes
{
    /// <summary>
    /// Matches the native callback given to RegisterWaitUntilOOBECompleted; it receives the context
    /// pointer passed at registration, which is IntPtr.Zero here.
    /// </summary>
    public delegate void CallBack(IntPtr callbackContext);

    /// <summary>
    ///     Kernel32.dll
    /// </summary>
    private const string KERNEL32_DLL = "kernel32.dll";

    private static IntPtr _oobeWaithandle = IntPtr.Zero;

    private static ManualResetEvent? _oobeCompleteEvent;

    /// <summary>
    /// Kept in a static field so the garbage collector cannot collect the delegate while native
    /// code still holds its function pointer.
    /// </summary>
    private static CallBack? _oobeCallback;

    private readonly bool _previouslyCompletedOobe;

    public WindowsRebootModes(bool previouslyCompleted)
    {
        _previouslyCompletedOobe = previouslyCompleted;
    }

    [DllImport(KERNEL32_DLL, SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern bool OOBEComplete(ref bool bComplete);

    [DllImport(KERNEL32_DLL, SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern bool RegisterWaitUntilOOBECompleted(IntPtr cb, IntPtr context, ref IntPtr waithandle);

    [DllImport(KERNEL32_DLL, SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern bool UnregisterWaitUntilOOBECompleted(IntPtr waithandle);

    public bool IsOOBEComplete()
    {
        bool isComplete = false;
        // The return value is ignored; if the call fails, isComplete stays false.
        OOBEComplete(ref isComplete);
        Log.Info(nameof(WindowsRebootModes), $"OOBEComplete = {isComplete}, previouslyCompleted = {_previouslyCompletedOobe}");
        return _previouslyCompletedOobe | isComplete;
    }

    public bool IsWindowsInAuditMode()
    {
        bool isAuditMode = false;
        RegistryKey? registryKey = null;
        // On a 64-bit OS the 64-bit registry view is tried first; the 32-bit view is used when
        // that key is missing or the OS is 32-bit.
        if (Platform.Is64BitOS)
        {
            registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                .OpenSubKey(Statics.SETUP_STATE_KEY);
        }

        if (registryKey == null)
        {
            registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                .OpenSubKey(Statics.SETUP_STATE_KEY);
        }

        Log.Info(nameof(WindowsRebootModes), $"Win key array {registryKey}\nItems {string.Join(Statics.STRINGIFY_COMMA, registryKey?.GetValueNames() ?? Array.Empty<string>())}");

        string? imageState = registryKey?.GetValue(Statics.IMAGE_STATE_VALUE)?.ToString();

        // Audit mode when the image state contains the undeployable marker, compared
        // case-insensitively; a missing key or value gives false.
        isAuditMode = imageState?.Contains(Statics.IMAGE_STATE_UNDEPLOYABLE, StringComparison.OrdinalIgnoreCase) ?? false;

        if (!isAuditMode)
        {
            RegistryKey? statusKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default)
                .OpenSubKey(Statics.SETUP_STATUS_KEY);

            // A REG_DWORD value comes back as int; any other type becomes null and leaves
            // isAuditMode false.
            int? auditBoot = statusKey?.GetValue(Statics.AUDIT_BOOT_VALUE) as int?;

            Log.Info(nameof(WindowsRebootModes), $"Audit registry key: {auditBoot}");

            if (auditBoot.HasValue)
            {
                // Any positive audit-boot value means audit mode; 0 or a negative value does not.
                isAuditMode = auditBoot.GetValueOrDefault() > 0 && auditBoot.HasValue;
            }

            statusKey?.Dispose();
        }


        Log.Info(nameof(WindowsRebootModes), $"audit: {isAuditMode}, state: {imageState}");

        registryKey?.Dispose();

        // Applied after all the registry checks and logging, so the logged audit value can differ
        // from the result returned.
        if (_previouslyCompletedOobe)
        {
            isAuditMode = false;
            Log.Info(nameof(WindowsRebootModes), "Overriding audit mode based on previously completing OOBE");
        }

        return isAuditMode;
    }

    public void WaitOOBEComplete(Action oobeCompleteCallback)
    {
        // Returns at once, without invoking the callback, when OOBE is already complete.
        if (IsOOBEComplete())
        {
            return;
        }

        // Registration happens only while no handle is held; on failure the handle is reset and
        // the last Win32 error is thrown.
        if (_oobeWaithandle == IntPtr.Zero)
        {
            _oobeCompleteEvent = new ManualResetEvent(false);
            if (!RegisterWaitUntilOOBECompleted(
                    Marshal.GetFunctionPointerForDelegate(
                        _oobeCallback = new CallBack(delegate { _oobeCompleteEvent.Set(); })), IntPtr.Zero, ref _oobeWaithandle))
            {
                _oobeWaithandle = IntPtr.Zero;
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        Log.Info("Waiting on OEE complete event before trying to install VPN");
        // -1 waits with no timeout until the native callback sets the event.
        if (_oobeCompleteEvent!.SafeWaitOne(-1))
        {
            Log.Info("- OOBE Complete -");
        }

        if (!_previouslyCompletedOobe)
        {
            oobeCompleteCallback.Invoke();
        }

        try
        {
            // The handle is zeroed whether or not unregistering succeeds, so a later call
            // registers again; failures here are logged, not rethrown.
            if (!UnregisterWaitUntilOOBECompleted(_oobeWaithandle))
            {
                _oobeWaithandle = IntPtr.Zero;
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            _oobeWaithandle = IntPtr.Zero;
        }
        catch (Exception ex)
        {
            Log.Exception(nameof(WindowsRebootModes), ex,
                Logging.CurrentMethodName);
        }
    }
}
