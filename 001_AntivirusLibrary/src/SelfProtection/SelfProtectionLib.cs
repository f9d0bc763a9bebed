/*
 * Wraps a native self-protection library through P/Invoke to read a certificate thumbprint,
 * register that thumbprint as a maintenance certificate, or switch off driver protection. Each
 * native call used here returns an NT status where zero means success. Any other value is mapped
 * to a Win32 error code and thrown as Win32Exception, which the public methods catch, log and turn
 * into false. Register records successful thumbprints in QualeRaInstallState, so later calls for
 * the same thumbprint skip the native registration.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using AntivirusLibrary;
using Utilizr.Logging;
using Utilizr.Win32.Ntdll;

namespace AntivirusLibrary.SelfProtection;

public static class SelfProtectionLib
{
    private const string SP_DLL = "SelfProtectionLib.dll";
    private const string LOG_CAT = "self-protection";
    /// <summary>
    /// Serializes Register so two threads cannot both check and update the saved thumbprint map at
    /// once; DisableProtectionUntilReboot does not take this lock.
    /// </summary>
    private static object REGISTER_LOCK = new object();


    [DllImport(SP_DLL, CallingConvention = CallingConvention.Cdecl)]
    private static extern int SP_RegisterMaintenanceCertificates([MarshalAs(UnmanagedType.LPStr)] string thumbprintsCsv);

    [DllImport(SP_DLL, CallingConvention = CallingConvention.Cdecl)]
    private static extern int SP_DisableDriverProtection();

    [DllImport(SP_DLL, CallingConvention = CallingConvention.Cdecl)]
    private static extern int SP_IsDriverAvailable();

    [DllImport(SP_DLL, CallingConvention = CallingConvention.Cdecl)]
    private static extern int SP_GetCallerThumbprint(StringBuilder thumbprintBuffer, int bufferSize);

    /// <summary>
    /// Returns the thumbprint text the native library writes into the buffer, or throws
    /// Win32Exception on a nonzero status rather than returning an empty string.
    /// </summary>
    private static string GetThumbprint()
    {
        int bufferSize = 41; // 40 characters for SHA1 + 1 for null terminator
        StringBuilder thumbprint = new StringBuilder(bufferSize);

        // A nonzero result is an NT status, so it is converted to a DOS/Win32 code before building
        // Win32Exception, which then carries a readable system message.
        var ret = SP_GetCallerThumbprint(thumbprint, bufferSize);
        Log.Info(LOG_CAT, $"GetThumbprint, ret = {ret}, nt = (0x{ret:X8})");

        if (ret != 0)
            throw new Win32Exception((int)Ntdll.RtlNtStatusToDosError(ret));

        return thumbprint.ToString();
    }

    /// <summary>
    /// Must accompany a reboot being required!
    /// </summary>
    public static bool Register()
    {
        lock (REGISTER_LOCK)
        {
            Log.Info(LOG_CAT, $"Register()");

            try
            {
                var thumbprint = GetThumbprint();
                Log.Info(LOG_CAT, $"THUMBPRINT == {thumbprint}");

                // Fast path: a thumbprint already recorded as true was registered earlier, so the
                // native call is skipped. A thumbprint stored as false, or missing from the map,
                // falls through to a real registration.
                if (QualeRaInstallState.Instance.Thumbprints.TryGetValue(thumbprint, out bool registered) && registered)
                {
                    Log.Info(LOG_CAT, $"success without doing actual registration");
                    return true;
                }

                Log.Info(LOG_CAT, "SP_RegisterMaintenanceCertificates...");
                var ret = SP_RegisterMaintenanceCertificates(thumbprint);
                Log.Info(LOG_CAT, $"SP_RegisterMaintenanceCertificates, ret = {ret}, nt = (0x{ret:X8})");

                if (ret != 0)
                    throw new Win32Exception((int)Ntdll.RtlNtStatusToDosError(ret));

                Log.Info(LOG_CAT, $"SP_RegisterMaintenanceCertificates success ^");
                // Recorded and saved only after the native call returned zero, so a failed
                // registration leaves no entry and is attempted again on the next call.
                QualeRaInstallState.Instance.Thumbprints[thumbprint] = true;
                QualeRaInstallState.Instance.Save(LOG_CAT);
                Log.Info(LOG_CAT, $"saved QualeRaInstallState");

                return true;
            }
            catch (Exception e)
            {
                // Exceptions from the thumbprint read, the native call or the save all end here,
                // so callers only ever see true or false.
                Log.Exception(LOG_CAT, e, LOG_CAT);
                return false;
            }
        }
    }

    public static bool DisableProtectionUntilReboot()
    {
        try
        {
            // The thumbprint is read first; if that read throws, driver protection is left
            // untouched and the method returns false.
            var thumbprint = GetThumbprint();
            Log.Info(LOG_CAT, $"THUMBPRINT == {thumbprint}");

            Log.Info(LOG_CAT, "SP_DisableDriverProtection...");
            var ret = SP_DisableDriverProtection();
            Log.Info(LOG_CAT, $"SP_DisableDriverProtection, ret = {ret}, nt = (0x{ret:X8})");

            if (ret != 0)
                throw new Win32Exception((int)Ntdll.RtlNtStatusToDosError(ret));

            return true;
        }
        catch (Exception e)
        {
            Log.Exception(LOG_CAT, e, LOG_CAT);
            return false;
        }
    }
}
