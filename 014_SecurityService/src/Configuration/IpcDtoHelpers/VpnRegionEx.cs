/*
 * Builds the gRPC server-location message for one VPN location and marks it as a favourite when
 * its id appears in the user's saved favourite servers.
 */
using Ipc.Protos.SSApp;
using Ipc.Protos.Vpn;
using SecurityService.Configuration.LocalDisk;
using UserPreferences = SecurityService.Configuration.LocalDisk.UserPreferences;

namespace SecurityService.Configuration.IpcDtoHelpers;

internal static class VpnRegionEx
{
  /// <summary>
  /// Null string fields become empty because protobuf setters reject null. IsFavourite compares ids
  /// case-insensitively, so a saved id "us-east" matches a location Id "US-EAST". A null favourites
  /// list or a null location Id gives false.
  /// </summary>
  public static Ipc.Protos.Vpn.ServerLocation ToGrpcDto(this PangoLocation location, UserPreferences userPreferences)
    => new()
    {
      Id = location.Id ?? string.Empty,
      City = location.City ?? string.Empty,
      Country = location.Country ?? string.Empty,
      CountryCode = location.CountryCode ?? string.Empty,
      Description = location.Description ?? string.Empty,
      IsBestLocation = location.IsBestLocation,
      IsFavourite = userPreferences.FavouritePangoServers?.Any(id => location?.Id?.Equals(id, StringComparison.OrdinalIgnoreCase) ?? false) ?? false
    };
}
