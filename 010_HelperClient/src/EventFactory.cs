/*
 * Builds analytics events ready to send in a collect request. Each On... method starts from
 * DefaultEvent, which fills in the event name, a microsecond UTC timestamp and the product and
 * platform details fixed at construction. The method then adds its own named parameters, adds any
 * caller-supplied extras, and passes the event through ValidateAndCleanEvent. Validation either
 * throws ArgumentException or repairs the event in place, depending on one mutable flag that
 * starts false and is changed through ThrowOnValidationErrors. Because every builder on the
 * instance reads that flag, set it before building events whose handling should differ.
 */
using AppMetricSdk.Model;
using Microsoft.Extensions.Logging;

namespace HelperClient;

/// <summary>
/// The primary-constructor arguments are copied once into readonly fields and reused unchanged for
/// every event this instance builds. The logger is optional; every warning goes through a
/// null-conditional call, so with no logger the problems are still repaired or thrown, just not
/// reported.
/// </summary>
public class EventFactory(System.Version productVersion, MpCollectPostRequestEventsInnerParams.PlatformEnum platform, double platformMajorVersion, System.Version platformFullVersion, string platformArchitechture, MpCollectPostRequestEventsInnerParams.CoreTechnologyEnum coreTechnology, ILogger? logger = null)
{
    /// <summary>
    /// These product and platform values end up in every event's params object, because
    /// DefaultEvent reads them on each call.
    /// </summary>
    private readonly System.Version _productVersion = productVersion;
    private readonly MpCollectPostRequestEventsInnerParams.PlatformEnum _platform = platform;
    private readonly double _platformMajorVersion = platformMajorVersion;
    /// <summary>
    /// Kept as a Version and converted to text per event, so a platform version of 10.0.19045 is
    /// sent as "10.0.19045".
    /// </summary>
    private readonly System.Version _platformFullVersion = platformFullVersion;
    private readonly string _platformArchitechture = platformArchitechture;
    private readonly MpCollectPostRequestEventsInnerParams.CoreTechnologyEnum _coreTechnology = coreTechnology;
    private readonly ILogger? _logger = logger;

    /// <summary>
    /// False means invalid names, keys and values are repaired or dropped rather than rejected. It
    /// is not readonly because ThrowOnValidationErrors can change it at any time after
    /// construction.
    /// </summary>
    private bool _throwOnValidationErrors = false;

    /// <summary>
    /// Static and independent of instance state. It returns whole microseconds elapsed since
    /// 1970-01-01 UTC.
    /// </summary>
    public static long GetTimestampMicros()
    {
        // Subtracting from DateTime.UtcNow keeps the result free of the local time zone and
        // daylight-saving shifts.
        TimeSpan sinceEpoch = DateTime.UtcNow - DateTime.UnixEpoch;
        // TotalMicroseconds is a double, and the cast drops any fraction. For example, 1.5 seconds
        // after the epoch gives 1500000, and 1500000.9 would also give 1500000.
        return (long)sinceEpoch.TotalMicroseconds;
    }
    
    /// <summary>
    /// Produces an event with no extra parameters and without any validation. Code that calls this
    /// directly and sends the result skips the name checks and parameter checks that the On...
    /// methods apply.
    /// </summary>
    public MpCollectPostRequestEventsInner DefaultEvent(string eventName)
    {
        // A new params object is created on every call from the stored fields. Both Version values
        // are turned into strings with Version.ToString.
        MpCollectPostRequestEventsInnerParams evtParams = new MpCollectPostRequestEventsInnerParams(
            _productVersion.ToString(),
            _platform,
            _platformMajorVersion,
            _platformFullVersion.ToString(),
            _platformArchitechture,
            _coreTechnology
        );
        // The timestamp is read here. Every On... method reads it again straight afterwards and
        // overwrites it, so the two readings differ only by the time between the calls.
        return new MpCollectPostRequestEventsInner(eventName, GetTimestampMicros(), evtParams);
    }
    
    /// <summary>
    /// Takes effect for every later ValidateAndCleanEvent call on this instance, including those
    /// made by the On... builders. Events already built are not rechecked.
    /// </summary>
    public void ThrowOnValidationErrors(bool throwOnValidationErrors)
    {
        _throwOnValidationErrors = throwOnValidationErrors;
    }
    
    /// <summary>
    /// Mutates the event passed in and returns that same instance. It checks the name first, then
    /// walks the parameters. In throwing mode it stops at the first problem. Otherwise it fixes
    /// what it can, logging a warning for each problem found.
    /// </summary>
    public MpCollectPostRequestEventsInner ValidateAndCleanEvent (MpCollectPostRequestEventsInner evt)
    {
        // A warning is logged before the flag is consulted, so an invalid name is reported in both
        // modes.
        if (!Validation.ValidEventName(evt.Name))
        {
            _logger?.LogWarning("Invalid event name: {EventName}", evt.Name);
            if (_throwOnValidationErrors)
            {
                // In throwing mode the name stays as it was, and the parameters are not examined
                // at all.
                throw new ArgumentException($"Invalid event name: {evt.Name}");
            }
            else
            {
                // Cleaning can strip every character of the name. That case is handled next.
                evt.Name = Validation.CleanEventName(evt.Name);
                // An empty event name is replaced with a fixed placeholder so the event still has
                // a name. An empty parameter key, by contrast, causes that entry to be dropped.
                // The placeholder is not passed back through ValidEventName.
                if (evt.Name.Length == 0)
                {
                    _logger?.LogWarning("Empty event name after cleaning, setting to: invalid_event_name");
                    evt.Name = "invalid_event_name";
                }
            }
        }

        // The cleaned parameters go into a fresh dictionary while the original is only read.
        // Because entries are stored with the indexer, two original keys that clean to the same
        // text do not throw; the later one in enumeration order replaces the earlier one.
        Dictionary<string, object> newProps = new Dictionary<string, object>();
        // The loop runs over the original entries by position. The position counts every entry,
        // including ones later dropped for having an empty key.
        for (int i = 0; i < evt.Params.AdditionalProperties.Count; i++)
        {
            // The limit applies to the original position, not to how many entries survive. For
            // example, with a limit of 3 and five entries, positions 3 and 4 are never looked at,
            // even if one of positions 0 to 2 was dropped.
            if (i >= Validation.ParameterLimit)
            {
                _logger?.LogWarning("Additional properties limit reached, trimming to limit");
                if (!_throwOnValidationErrors)
                {
                    // In cleaning mode the remaining entries are discarded by leaving the loop.
                    // Entries already copied into the new dictionary are kept.
                    break;
                }
                
                // In throwing mode, exceeding the limit is an error. Earlier entries have already
                // passed their checks by this point, since any invalid one would have thrown
                // first.
                throw new ArgumentException("Additional properties limit reached, trimming to limit");
            }
            // Get the key and value of the additional property
            string key = evt.Params.AdditionalProperties.ElementAt(i).Key;
            // ElementAt walks the original dictionary each time. This stays consistent only
            // because that dictionary is not modified until the loop has finished.
            object value = evt.Params.AdditionalProperties.ElementAt(i).Value;
            // The key is checked before the value. A value warning therefore names the cleaned
            // key, not the original one.
            if (!Validation.ValidParameterName(key))
            {
                _logger?.LogWarning("Invalid parameter name: {ParameterName}", key);
                if (_throwOnValidationErrors)
                {
                    throw new ArgumentException($"Invalid parameter name: {key}");
                }

                key = Validation.CleanParameterName(key);
                // A key that cleans to nothing means the entry is skipped entirely: its value is
                // not checked and it uses a position without adding an entry.
                if (key.Length == 0)
                {
                    _logger?.LogWarning("Empty parameter name after cleaning, removing parameter");
                    continue;
                }
            }
            // Values are checked whatever their type. Which types and contents count as valid is
            // decided entirely by Validation.
            if (!Validation.ValidParameterValue(value))
            {
                _logger?.LogWarning("Invalid parameter value for {ParameterName}: {ParameterValue}", key, value);
                if (_throwOnValidationErrors)
                {
                    throw new ArgumentException($"Invalid parameter value for {key}: {value}");
                }
                
                // The cleaned value may be of a different runtime type than the original, so the
                // next check tests the type before reading Length.
                value = Validation.CleanParameterValue(value);
                // An empty string after cleaning is only logged. The entry is still kept, with an
                // empty value, unlike an empty key.
                if (value is string && value.ToString()!.Length == 0)
                {
                    _logger?.LogWarning("Empty parameter value after cleaning: {ParameterName}", key);
                }
            }

            // Only entries that reach this line survive into the event.
            newProps[key] = value;
        }
        // The whole dictionary is replaced only after the loop. An exception thrown partway
        // through therefore leaves the event's original parameters untouched, although the name
        // may already have been cleaned.
        evt.Params.AdditionalProperties = newProps;
        return evt;
    }
    
    /// <summary>
    /// Every builder follows the same order: default event, fresh timestamp, its own named
    /// parameters, then the extras, then validation. Source must not be null, because its Length is
    /// read. The default empty string means the "source" key is left out entirely.
    /// </summary>
    public MpCollectPostRequestEventsInner OnLifeInstall(string source = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("life_install");
        // Reads the clock again, so the timestamp reflects the moment this builder ran rather than
        // the moment DefaultEvent ran.
        evt.TimestampMicros = GetTimestampMicros();
        if (source.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("source", source);
        }

        if (additionalProperties != null)
        {
            // Extras are added after the builder's own keys with Add. A dictionary's Add throws on
            // a key that is already present, so an extra named "source" together with a non-empty
            // source fails before validation runs, whatever the throw flag says.
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Same shape as OnLifeInstall, with an optional "reason" key that is omitted when empty.
    /// </summary>
    public MpCollectPostRequestEventsInner OnLifeUninstall(string reason = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("life_uninstall");
        evt.TimestampMicros = GetTimestampMicros();
        if (reason.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("reason", reason);
        }

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Both version strings are always added, even when empty. They are passed through as given,
    /// unlike the product version, which is formatted from a Version object.
    /// </summary>
    public MpCollectPostRequestEventsInner OnLifeUpdate(string old_version, string new_version, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("life_update");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("old_version", old_version);
        evt.Params.AdditionalProperties.Add("new_version", new_version);

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// With no extras, the event's params carry only the constructor values. Validation then only
    /// checks the fixed event name.
    /// </summary>
    public MpCollectPostRequestEventsInner OnLifeHeartbeat(IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("life_heartbeat");
        evt.TimestampMicros = GetTimestampMicros();

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Identical to OnLifeClose except for the event name. Source is optional and omitted when
    /// empty.
    /// </summary>
    public MpCollectPostRequestEventsInner OnLifeOpen(string source = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("life_open");
        evt.TimestampMicros = GetTimestampMicros();
        if (source.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("source", source);
        }

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Same parameters as OnLifeOpen under a different event name.
    /// </summary>
    public MpCollectPostRequestEventsInner OnLifeClose(string source = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("life_close");
        evt.TimestampMicros = GetTimestampMicros();
        if (source.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("source", source);
        }

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Like the heartbeat builder, it takes only extras.
    /// </summary>
    public MpCollectPostRequestEventsInner OnLifeQuit(IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("life_quit");
        evt.TimestampMicros = GetTimestampMicros();

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Success is stored as a boxed bool, not as text. Whether a bool value is accepted is decided
    /// by ValidParameterValue. The "issue" key appears only when a non-empty issue is given.
    /// </summary>
    public MpCollectPostRequestEventsInner OnAccountSignup(string type, bool success, string issue = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("account_signup");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("success", success);
        if (issue.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("issue", issue);
        }
        
        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Same handling as signup, but without a "type" key.
    /// </summary>
    public MpCollectPostRequestEventsInner OnAccountLogin(bool success, string issue = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("account_login");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("success", success);
        if (issue.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("issue", issue);
        }
        
        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Takes only extras, like OnLifeQuit.
    /// </summary>
    public MpCollectPostRequestEventsInner OnAccountLogout(IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("account_logout");
        evt.TimestampMicros = GetTimestampMicros();

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Days and expiry are stored as an int and a long, not as strings. The factory performs no
    /// range check on them beyond what ValidParameterValue applies.
    /// </summary>
    public MpCollectPostRequestEventsInner OnBillingTrial(string action, int days, long expiry, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("billing_trial");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("action", action);
        evt.Params.AdditionalProperties.Add("days", days);
        evt.Params.AdditionalProperties.Add("expiry", expiry);
        
        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Both values are required and are added even when empty.
    /// </summary>
    public MpCollectPostRequestEventsInner OnBillingPurchase(string source, string feature_type, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("billing_purchase");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("source", source);
        evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        
        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Single required "feature_type" key plus extras.
    /// </summary>
    public MpCollectPostRequestEventsInner OnBillingExpire(string feature_type, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("billing_expire");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        
        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Three keys are always present. "offer_name" is added only when non-empty, so any extra named
    /// "offer_name" collides only in that case.
    /// </summary>
    public MpCollectPostRequestEventsInner OnBillingOffer(string action, string type, string feature_type, string offer_name = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("billing_offer");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("action", action);
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        if (offer_name.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("offer_name", offer_name);
        }

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// The two optional strings are checked separately, so an event can carry either one, both or
    /// neither. "user_initiated" and "view_name" are always present.
    /// </summary>
    public MpCollectPostRequestEventsInner OnBehaviourView(bool user_initiated, string view_name, string feature_type = "", string source = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("behaviour_view");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("user_initiated", user_initiated);
        evt.Params.AdditionalProperties.Add("view_name", view_name);
        if (feature_type.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        }
        if (source.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("source", source);
        }

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// The rating is passed as an int with no range check here. Any bound on it would have to come
    /// from ValidParameterValue.
    /// </summary>
    public MpCollectPostRequestEventsInner OnBehaviourRate(string action, int rating, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("behaviour_rate");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("action", action);
        evt.Params.AdditionalProperties.Add("rating", rating);

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Three required keys, with "source" optional and omitted when empty.
    /// </summary>
    public MpCollectPostRequestEventsInner OnBehaviourInteract(string feature_type, string feature_name, string action, string source = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("behaviour_interact");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        evt.Params.AdditionalProperties.Add("feature_name", feature_name);
        evt.Params.AdditionalProperties.Add("action", action);
        if (source.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("source", source);
        }

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Two required keys, added even when empty.
    /// </summary>
    public MpCollectPostRequestEventsInner OnBehaviourSupport(string type, string action, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("behaviour_support");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("action", action);

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Unlike OnBehaviourView, source is required here and is added even when it is an empty
    /// string.
    /// </summary>
    public MpCollectPostRequestEventsInner OnBehaviourWebsite(bool user_initiated, string location, string view_name, string source, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("behaviour_website");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("user_initiated", user_initiated);
        evt.Params.AdditionalProperties.Add("location", location);
        evt.Params.AdditionalProperties.Add("view_name", view_name);
        evt.Params.AdditionalProperties.Add("source", source);

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// All values are sent as strings. With old_value left empty, the "old_value" key is missing,
    /// so a change from an empty value looks the same as one whose old value was not supplied.
    /// </summary>
    public MpCollectPostRequestEventsInner OnSettingChange(string type, string action, string setting_name, string new_value, string old_value = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("setting_change");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("action", action);
        evt.Params.AdditionalProperties.Add("setting_name", setting_name);
        evt.Params.AdditionalProperties.Add("new_value", new_value);
        if (old_value.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("old_value", old_value);
        }

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Same keys as OnFeatureRevoke. Only the event name tells the two apart.
    /// </summary>
    public MpCollectPostRequestEventsInner OnFeatureGrant(string feature_type, string feature_name, string source, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("feature_grant");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        evt.Params.AdditionalProperties.Add("feature_name", feature_name);
        evt.Params.AdditionalProperties.Add("source", source);

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Mirror of OnFeatureGrant under the "feature_revoke" event name.
    /// </summary>
    public MpCollectPostRequestEventsInner OnFeatureRevoke(string feature_type, string feature_name, string source, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("feature_revoke");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        evt.Params.AdditionalProperties.Add("feature_name", feature_name);
        evt.Params.AdditionalProperties.Add("source", source);

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Complete is stored as a boxed bool alongside the two feature strings.
    /// </summary>
    public MpCollectPostRequestEventsInner OnFeatureSetup(string feature_type, string feature_name, bool complete, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("feature_setup");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        evt.Params.AdditionalProperties.Add("feature_name", feature_name);
        evt.Params.AdditionalProperties.Add("complete", complete);

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// The "event_name" parameter is separate data inside params. The event's own name is always
    /// "feature_event" and is not affected by this argument.
    /// </summary>
    public MpCollectPostRequestEventsInner OnFeatureEvent(string feature_type, string feature_name, string type, string event_name, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("feature_event");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        evt.Params.AdditionalProperties.Add("feature_name", feature_name);
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("event_name", event_name);
        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// The three notification builders add the same four required keys and differ only in event
    /// name.
    /// </summary>
    public MpCollectPostRequestEventsInner OnNotificationInApp(string source, string action, string type, string notification_name, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("notification_in_app");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("source", source);
        evt.Params.AdditionalProperties.Add("action", action);
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("notification_name", notification_name);
        
        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Same keys as OnNotificationInApp, under "notification_tray".
    /// </summary>
    public MpCollectPostRequestEventsInner OnNotificationTray(string source, string action, string type, string notification_name, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("notification_tray");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("source", source);
        evt.Params.AdditionalProperties.Add("action", action);
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("notification_name", notification_name);
        
        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Same keys as OnNotificationInApp, under "notification_os".
    /// </summary>
    public MpCollectPostRequestEventsInner OnNotificationOs(string source, string action, string type, string notification_name, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("notification_os");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("source", source);
        evt.Params.AdditionalProperties.Add("action", action);
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("notification_name", notification_name);
        
        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// "feature_type" is optional and is dropped when empty. The other two keys are always sent.
    /// </summary>
    public MpCollectPostRequestEventsInner OnPermissionRequest(string type, string permission_name, string feature_type = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("permission_request");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("permission_name", permission_name);
        if (feature_type.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        }

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Same parameter rules as OnPermissionRequest, under "permission_revoke".
    /// </summary>
    public MpCollectPostRequestEventsInner OnPermissionRevoke(string type, string permission_name, string feature_type = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("permission_revoke");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("permission_name", permission_name);
        if (feature_type.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        }

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// One required "type" key plus extras.
    /// </summary>
    public MpCollectPostRequestEventsInner OnMonitorGameMode(string type, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("monitor_game_mode");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("type", type);

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// "seconds" is always added, so its default of 0 is sent whether or not the caller supplied a
    /// value. "action" is omitted when empty.
    /// </summary>
    public MpCollectPostRequestEventsInner OnInternalProfile(string profile_name, int seconds = 0, string action = "", IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("internal_profile");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("profile_name", profile_name);
        evt.Params.AdditionalProperties.Add("seconds", seconds);
        if (action.Length > 0)
        {
            evt.Params.AdditionalProperties.Add("action", action);
        }

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Takes only extras. Everything the caller wants recorded must go through
    /// additionalProperties.
    /// </summary>
    public MpCollectPostRequestEventsInner OnInternalDebug(IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("internal_debug");
        evt.TimestampMicros = GetTimestampMicros();

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Both strings are required and added as given.
    /// </summary>
    public MpCollectPostRequestEventsInner OnInternalUiError(string type, string issue, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("internal_ui_error");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("issue", issue);

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// The response code is taken and sent as a string, so a numeric code has to be converted by
    /// the caller first.
    /// </summary>
    public MpCollectPostRequestEventsInner OnInternalApiError(string type, string api_type, string api_name, string response_code, string issue, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("internal_api_error");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("api_type", api_type);
        evt.Params.AdditionalProperties.Add("api_name", api_name);
        evt.Params.AdditionalProperties.Add("response_code", response_code);
        evt.Params.AdditionalProperties.Add("issue", issue);

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// The string form that the two int overloads below forward to. Validation and logging
    /// therefore behave the same whichever overload is called.
    /// </summary>
    public MpCollectPostRequestEventsInner OnInternalFeatureError(string type, string feature_type, string issue, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("internal_feature_error");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        evt.Params.AdditionalProperties.Add("issue", issue);

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
    
    /// <summary>
    /// Callers that pass a number as the type or the issue get it sent as its text.
    /// </summary>
    public MpCollectPostRequestEventsInner OnInternalFeatureError(int type, string feature_type, string issue, IDictionary<string, object>? additionalProperties = null)
        => OnInternalFeatureError(type.ToString(), feature_type, issue, additionalProperties);

    /// <summary>
    /// Converts only the issue with int.ToString and leaves the type string untouched.
    /// </summary>
    public MpCollectPostRequestEventsInner OnInternalFeatureError(string type, string feature_type, int issue, IDictionary<string, object>? additionalProperties = null)
        => OnInternalFeatureError(type, feature_type, issue.ToString(), additionalProperties);
    
    /// <summary>
    /// Same keys and handling as the string OnInternalFeatureError, under the
    /// "internal_permission_error" event name.
    /// </summary>
    public MpCollectPostRequestEventsInner OnInternalPermissionError(string type, string feature_type, string issue, IDictionary<string, object>? additionalProperties = null)
    {
        MpCollectPostRequestEventsInner evt = DefaultEvent("internal_permission_error");
        evt.TimestampMicros = GetTimestampMicros();
        evt.Params.AdditionalProperties.Add("type", type);
        evt.Params.AdditionalProperties.Add("feature_type", feature_type);
        evt.Params.AdditionalProperties.Add("issue", issue);

        if (additionalProperties != null)
        {
            foreach (string key in additionalProperties.Keys)
            {
                evt.Params.AdditionalProperties.Add(key, additionalProperties[key]);
            }
        }
        
        return ValidateAndCleanEvent(evt);
    }
}
