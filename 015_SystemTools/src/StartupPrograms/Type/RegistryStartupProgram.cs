/*
 * Disables a registry-type startup entry by deleting the value named after the program under the
 * key in the entry's Location. Enabling writes that value back with the stored data and value
 * kind. Both resolve the key through RegistryHelper.GetKeyFromPath for the given user SID. They
 * pick the 32-bit view when the entry says Registry32, or when it says Default and the OS is not
 * 64-bit. Errors are logged and returned as false.
 */
using Microsoft.Win32;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Win.Util;
using StartupProgram = Ipc.Protos.StartupPrograms.StartupProgram;
using StartupProgramData = Ipc.Protos.StartupPrograms.StartupProgramData;
using StartupProgramType = Ipc.Protos.StartupPrograms.StartupProgramType;

namespace SystemTools.StartupPrograms.Type;

public static class RegistryStartupProgram
{
    public static StartupProgramType StartupProgramType { get; } = StartupProgramType.Registry;

    public static bool Disable(StartupProgram toDisable, StartupProgramData toDisableData, string userSID)
    {
        bool success = false;
        try
        {
            // For example, Default on a 64-bit OS gives the 64-bit view, and Registry64 always
            // does.
            bool is32bit = toDisableData.RegistryView == Ipc.Protos.StartupPrograms.RegistryViewType.Registry32;
            if (toDisableData.RegistryView == Ipc.Protos.StartupPrograms.RegistryViewType.Default)
            {
                is32bit = !Platform.Is64BitOS;
            }
            RegistryKey key = RegistryHelper.GetKeyFromPath(toDisableData.Location, is32bit, userSID, true);
            // If the key cannot be resolved, nothing is deleted and the method still returns true.
            // A missing value makes DeleteValue throw, which returns false.
            key?.DeleteValue(toDisable.Name);

            success = true;
        }
        catch (Exception ex)
        {
            Log.Exception(StartupProgramManagement.LogCat, ex);
        }

        return success;
    }

    public static bool Enable(StartupProgram toEnable, StartupProgramData toEnableData, string userSID)
    {
        bool success = false;
        try
        {
            bool is32bit = toEnableData.RegistryView == Ipc.Protos.StartupPrograms.RegistryViewType.Registry32;
            if (toEnableData.RegistryView == Ipc.Protos.StartupPrograms.RegistryViewType.Default)
            {
                is32bit = !Platform.Is64BitOS;
            }
            RegistryKey key = RegistryHelper.GetKeyFromPath(toEnableData.Location, is32bit, userSID, true);
            RegistryValueKind kind = Ipc.Protos.StartupPrograms.RegistryValueKindHelper.FromGrpcDto(toEnableData.RegistryDataType);
            // Here a null key throws and is reported as failure. Data is stored as a string, so it
            // is converted to suit kind before it is written.
            key.SetValue(toEnable.Name, RegistryHelper.ConvertToCorrectType(toEnableData.Data, kind), kind);
            success = true;
        }
        catch (Exception ex)
        {
            Log.Exception(StartupProgramManagement.LogCat, ex);
        }

        return success;
    }
}
