/*
 * Stores VPN region and Pango location arrays through LiteDB behind one lock; readers get copies,
 * or an empty array when nothing is stored.
 */
using LiteDB;
using Utilizr.Logging;

namespace SecurityService.Configuration.LocalDisk;

internal class VpnRegionList
{
    [BsonId]
    public ObjectId VpnRegionListId { get; set; }

    [BsonIgnore]
    private readonly object LOCK = new();

    [BsonField("Regions")]
    private MergedVpnRegion[] _regions;

    [BsonField("PangoLocations")]
    private PangoLocation[] _pangoLocations;

    [BsonField]
    public bool PangoMigrated { get; set; }

    public MergedVpnRegion[] Get()
    {
        lock (LOCK)
        {
            // Clone is shallow, so callers may change the array but share the region objects.
            return _regions == null ? Array.Empty<MergedVpnRegion>() : (MergedVpnRegion[])_regions.Clone();
        }
    }

    public PangoLocation[] GetPango()
    {
        lock (LOCK)
        {
            return _pangoLocations == null ? Array.Empty<PangoLocation>() : (PangoLocation[])_pangoLocations.Clone();
        }
    }

    public void SetPangoLocations(List<PangoLocation> locations)
    {
        lock (LOCK)
        {
            // ToArray snapshots the list, so later edits to the caller's list don't reach it.
            _pangoLocations = locations.ToArray();
        }
    }
}
