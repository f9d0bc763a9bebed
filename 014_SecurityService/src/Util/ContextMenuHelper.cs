/*
 * Registers, relabels and removes Explorer context-menu entries that run the brand's security
 * client on a chosen item. Three HKEY_CLASSES_ROOT shell keys, for folders, folder backgrounds and
 * all files, each get a localised label, an icon and a command. The static constructor hooks
 * locale changes so the labels follow the current language. The public create and remove methods
 * log any exception instead of throwing.
 */
using System;
using Brand;
using Microsoft.Win32;
using Utilizr.Globalisation;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Util;

namespace SecurityService.Util;
public static class ContextMenuHelper
{
    private const bool ENABLE_CONTEXT_MENU_SCANS = true;
    private const string MULTI_SELECT_MODEL     = "Single";
    
    /// <summary>
    /// Runs on first use of the class, so locale changes are followed only after some member has
    /// been touched.
    /// </summary>
    static ContextMenuHelper()
    {
        L.LocaleChanged += (s, e) => InvalidateLocale();
    }

    public static void CreateContextMenus()
    {
        try
        {
            CreateContextMenuRegistryKeys();
        }
        catch (Exception ex)
        {
            Log.Exception(ex, nameof(ContextMenuHelper));
        }
    }
    
    public static void RemoveContextMenus()
    {
        try
        {
            DeleteContextMenuRegistryKeys();
        }
        catch (Exception ex)
        {
            Log.Exception(ex, nameof(ContextMenuHelper));
        }
    }
    
    private static void CreateContextMenuRegistryKeys()
    {
        // Despite the name, this is the client executable's full path, used both as the icon and
        // as the program in each command.
        var securityDir = Path.Combine(AppInfo.AppDirectory, Config.Instance.BrandName + "SecurityClient.exe");

        // CreateSubKey opens an existing key or creates it, so running this again overwrites the
        // values rather than failing.
        using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"Folder\Shell\" + Config.Instance.BrandName))
        {
            key.SetValue("", GetScanText());
            key.SetValue("Icon", $"\"{securityDir}\"");
            key.SetValue("MultiSelectModel", MULTI_SELECT_MODEL);
            key.SetValue("ExplorerCommandHandler", "{a8fc161f-a202-453c-a6be-4514bf8c816e}");
            key.SetValue("CommandStateHandler", "");
            key.SetValue("CommandStateSync", "");

            using (RegistryKey commandKey = key.CreateSubKey(@"Command"))
            {
                // Explorer replaces %V with the item's path, or with the open folder for the
                // background entry; both parts are quoted, so the client receives -cs followed by
                // one path argument even when it has spaces.
                commandKey.SetValue("", $"\"{securityDir}\" -cs \"%V\"");
            }
        }

        using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"Directory\background\shell\" + Config.Instance.BrandName))
        {
            key.SetValue("", GetScanText());
            key.SetValue("Icon", $"\"{securityDir}\"");
            key.SetValue("MultiSelectModel", MULTI_SELECT_MODEL);
            key.SetValue("ExplorerCommandHandler", "{a8fc161f-a202-453c-a6be-4514bf8c816e}");
            key.SetValue("CommandStateHandler", "");
            key.SetValue("CommandStateSync", "");

            using (RegistryKey commandKey = key.CreateSubKey(@"Command"))
            {
                commandKey.SetValue("", $"\"{securityDir}\" -cs \"%V\"");
            }
        }

        // The all-files entry sets no ExplorerCommandHandler, unlike the two folder entries.
        using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"*\shell\" + Config.Instance.BrandName))
        {
            key.SetValue("", GetScanText());
            key.SetValue("Icon", $"\"{securityDir}\"");
            key.SetValue("MultiSelectModel", MULTI_SELECT_MODEL);
            key.SetValue("CommandStateHandler", "");
            key.SetValue("CommandStateSync", "");

            using (RegistryKey commandKey = key.CreateSubKey(@"Command"))
            {
                commandKey.SetValue("", $"\"{securityDir}\" -cs \"%V\"");
            }
        }
    }

    private static void DeleteContextMenuRegistryKeys()
    {
        // Deletes run in order; an exception from one, such as for a key that does not exist,
        // stops the rest and is caught in RemoveContextMenus.
        Registry.ClassesRoot.DeleteSubKeyTree(@"*\shell\" + Config.Instance.BrandName);
        Registry.ClassesRoot.DeleteSubKeyTree(@"Directory\background\shell\" + Config.Instance.BrandName);
        Registry.ClassesRoot.DeleteSubKeyTree(@"Folder\Shell\" + Config.Instance.BrandName);
    }


    private static string GetScanText()
    {
        // {0} is filled with the brand display name inside the current locale's translation of the
        // label.
        return L._("Scan with {0}", Config.Instance.BrandDisplayName);
    }
    
    private static void InvalidateLocale()
    {
        try
        {
            // The keys are only opened, so a missing key is skipped.
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"Folder\Shell\" + Config.Instance.BrandName, true))
            {
                key?.SetValue("", GetScanText());
            }

            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"Directory\background\shell\" + Config.Instance.BrandName, true))
            {
                key?.SetValue("", GetScanText());
            }

            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"*\shell\" + Config.Instance.BrandName, true))
            {
                key?.SetValue("", GetScanText());
            }
        }
        catch (Exception ex)
        {
            Log.Exception(ex, nameof(ContextMenuHelper));
        }
    }
}
