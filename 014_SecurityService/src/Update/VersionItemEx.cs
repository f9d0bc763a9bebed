/*
 * Builds the update-info URL by removing the install package name and trailing slash from a
 * version item's URL, then appending a fixed file name.
 */
using DorveNia.Api.Requests;
using Utilizr.Extensions;

namespace SecurityService.Update;

public static class VersionItemEx
{
    public static string UpdateInfoFileName { get; } = "SnapAntiVirus 9.10.18.1 [update].pkg";
    
    public static string GetUpdateInfoUrl(this VersionItem versionItem)
    {
        return versionItem.Url.TrimEnd(Brand.Config.Instance.InstallPackageName).TrimEnd("/") + "/" + UpdateInfoFileName;
    }
}
