/*
 * Caches the add-on catalogue, the tier and the active plan codes for LiteDB storage, and each
 * accessor locks on the instance before touching them. Callers replace the whole set through
 * SetAddons or SetActivePlanCodes and read it back through the getters, which turn a missing value
 * into an empty one.
 */
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using DorveNia.Api.Requests;

namespace SecurityService.Configuration.LocalDisk;

internal class AddonStatus
{
    [BsonId]
    public ObjectId AddonStatusId { get; set; }
    
    [BsonField("Addons")]
    private Dictionary<string, Addon> _addons { get; set; } = new Dictionary<string, Addon>();
    
    [BsonField("Tier")]
    private int _tier;
    
    [BsonField("ActivePlanCodes")]
    private string[] _activePlanCodes;

    public Dictionary<string, Addon> GetAddons(out int tier)
    {
        lock (this)
        {
            tier = _tier;
            // Copies the dictionary so callers cannot alter the cached key set, but the Addon
            // objects inside are still shared.
            return _addons?.ToDictionary(p => p.Key, p => p.Value) ?? new Dictionary<string, Addon>();
        }
    }

    public Addon GetAddon(string key)
    {
        lock (this)
        {
            if (_addons?.ContainsKey(key) == true)
            {
                return _addons[key];
            }
            
            return null;
        }
    }

    public Addon GetAddonWithInAppPurchaseChecks(string key)
    {
        var addon = GetAddon(key);
        if (addon == null)
        {
            return null;
        }

        // Any failing check hides the add-on. For example, a price of 0.5, an empty currency or a
        // term of -1 each return null, while a term of 0 passes.
        if (addon.Price < 1 || !addon.UserCanBuy || addon.UserHasAddon || string.IsNullOrEmpty(addon.Currency) ||
            addon.Term < 0)
        {
            return null;
        }

        return addon;
    }

    public void SetAddons(AddonsResponse addonResponse)
    {
        lock (this)
        {
            _tier = addonResponse.Tier;
            _addons = addonResponse.Addons ?? new Dictionary<string, Addon>();
        }
    }

    public void SetActivePlanCodes(string[] activePlanCodes)
    {
        lock (this)
        {
            _activePlanCodes = activePlanCodes;
        }
    }

    public string[] GetActivePlanCodes()
    {
        lock (this)
        {
            return _activePlanCodes ?? new string[0];
        }
    }
}
