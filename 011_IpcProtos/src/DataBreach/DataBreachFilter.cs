/*
 * Converts API breach items into DataBreachInfo DTOs and picks which ones the inbox shows. ToDto
 * copies each field and turns null strings into empty ones, and FilterBreaches then keeps the
 * non-sensitive results.
 */
using System.Collections.Generic;
using System.Linq;
using DorveNia.Api.Requests;

namespace Ipc.Protos.DataBreach;

#nullable enable

/// <summary>
/// Filtering functions.
/// </summary>
public static class DataBreachFilter
{
    /// <summary>Filters data breaches for the inbox. Excludes sensitive breaches, and breaches without passwords unless they are email-only.</summary>
    public static List<DataBreachInfo> FilterBreaches(IEnumerable<DataBreachInfo> all)
    {
        // A breach is kept if it is not sensitive and either has passwords or is email-only. For
        // example, a non-sensitive, password-free, email-only breach is kept, while any sensitive
        // breach is dropped.
        return all.Where(P =>
                !P.IsSensitive && 
                (P.HasPasswords || (!P.HasPasswords && P.IsEmailOnly)))
            .ToList();
    }

    /// <summary>Converts an API breach item to a DataBreachInfo.</summary>
    public static DataBreachInfo ToDto(this DataBreachResponseItem apiBreachItem)
    {
        var info = new DataBreachInfo
        {
            Id = apiBreachItem.Id,
            Title = apiBreachItem.Title ?? string.Empty,
            Description = apiBreachItem.Description ?? string.Empty,
            AddedDateTimestamp = apiBreachItem.AddedTimestamp,
            BreachDateTimestamp = apiBreachItem.BreachTimestamp,
            LogoPath = apiBreachItem.LogoPath ?? string.Empty,
            PwnCount = apiBreachItem.PwnCount,
            BreachType = apiBreachItem.BreachType ?? string.Empty,
            Domain = apiBreachItem.Domain ?? string.Empty,
            IsSensitive = apiBreachItem.Sensitive,
            UserIsAffected = apiBreachItem.UserIsAffected,
            HasPasswords = apiBreachItem.HasPasswords
        };
        // Each data class is appended to the DTO's existing DataClasses collection instead of
        // replacing that collection.
        foreach (var c in apiBreachItem.DataClass)
        {
            info.DataClasses.Add(c);
        }
        return info;
    }
}
