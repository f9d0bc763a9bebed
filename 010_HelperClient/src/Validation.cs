/*
 * Checks and repairs event, user property and parameter names and values against length limits, a
 * letters-digits-underscore character set, a first-letter rule and reserved lists. Each kind has a
 * Valid* predicate that reports whether input already complies and a Clean* function that rewrites
 * it: lowercase, cut to the limit, strip disallowed characters, prefix "v_" when the first
 * character is not a letter, prefix "alt_" when reserved, then cut again. Values pass when they
 * are strings within length or boxed bool, int or double (parameters also long). All checks go
 * through ValidGenericString, CleanGenericString and two source-generated regexes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
namespace HelperClient;

public partial class Validation
{
    /// <summary>
    /// Lengths are compared against string.Length, so they count UTF-16 chars.
    /// </summary>
    public const int EventNameLength = 40;
    public const int UserPropertyNameLength = 24;
    public const int UserPropertyValueLength = 36;
    public const int ParameterNameLength = 40;
    public const int ParameterValueLength = 100;
    public const int DefaultParameterCount = 6;
    /// <summary>
    /// Not read in this file: EventFactory caps parameters at ParameterLimit and Client closes a
    /// batch at EventLimit events or RequestBodykBLimit characters of JSON.
    /// </summary>
    public const int ParameterLimit = 19;
    public const int EventLimit = 25;
    public const int UserPropertyLimit = 25;
    public const int RequestBodykBLimit = 120000;

    public static List<string> ReservedEventNames = new List<string>()
    {
        "ad_activeview",
        "ad_click",
        "ad_exposure",
        "ad_query",
        "ad_reward",
        "adunit_exposure",
        "app_clear_data",
        "app_exception",
        "app_install",
        "app_remove",
        "app_store_refund",
        "app_update",
        "app_upgrade",
        "dynamic_link_app_open",
        "dynamic_link_app_update",
        "dynamic_link_first_open",
        "error",
        "firebase_campaign",
        "firebase_in_app_message_action",
        "firebase_in_app_message_dismiss",
        "firebase_in_app_message_impression",
        "first_open",
        "first_visit",
        "in_app_purchase",
        "notification_dismiss",
        "notification_foreground",
        "notification_open",
        "notification_receive",
        "notification_send",
        "os_update",
        "session_start",
        "user_engagement"
    };

    public static List<string> ReservedParameterNames = new List<string>() { "firebase_conversion" };
    public static List<string> ReservedUserPropertyNames = new List<string>() { "first_open_time",
        "first_visit_time",
        "last_deep_link_referrer",
        "user_id",
        "first_open_after_install" };
    public static List<string> ReservedUserPropertyNamePrefixes = new List<string>() { "_",
        "firebase_",
        "ga_",
        "google_" };

    /// <summary>
    /// The lowercase test plus the ASCII-only regex means the first char, checked with IsLetter,
    /// must be a-z. A null name throws at ToLower.
    /// </summary>
    public static bool ValidUserPropertyName(string name)
    {
        // ValidGenericString runs before name[0], so && short-circuits on empty input before the
        // index could throw.
        return name.ToLower().Equals(name) &&
        ValidGenericString(name, 1, UserPropertyNameLength, MatchAlphaNumericUnderscore()) &&
        char.IsLetter(name[0]) &&
        !ReservedUserPropertyNames.Contains(name) &&
        !ReservedUserPropertyNamePrefixes.Any(name.StartsWith);

    }

    /// <summary>
    /// The input is cut to 24 chars before the disallowed chars are removed, so the result can be
    /// shorter than 24. The "v_" and "alt_" prefixes are added after the cut, and the result is
    /// then cut again to 24.
    /// </summary>
    public static string CleanUserPropertyName(string name)
    {
        // Example: "9Lives!" becomes "9lives!", then "9lives" after stripping, then "v_9lives" at
        // the letter check.
        string cleaned_name = CleanGenericString(name.ToLower(), UserPropertyNameLength, ReplaceNonAlphaNumericUnderscore());

        // Empty means nothing usable survived; callers get "", which ValidUserPropertyName
        // rejects.
        if (cleaned_name.Length == 0) { return ""; }

        if (!char.IsLetter(cleaned_name[0])) { cleaned_name = "v_" + cleaned_name; }

        if (ReservedUserPropertyNames.Contains(cleaned_name)) { cleaned_name = "alt_" + cleaned_name; }

        // Catches names such as "firebase_x", which become "alt_firebase_x"; a leading "_" never
        // reaches here because the letter check already added "v_".
        if (ReservedUserPropertyNamePrefixes.Any(cleaned_name.StartsWith)) { cleaned_name = "alt_" + cleaned_name; }

        // No regex here, so this only trims the up to 4 added prefix chars back to 24.
        return CleanGenericString(cleaned_name, UserPropertyNameLength);
    }

    /// <summary>
    /// Type tests match the exact boxed type, so long, float, decimal and null all fail.
    /// </summary>
    public static bool ValidUserPropertyValue(object value)
    {
        if (value is string strVal)
        {
            return ValidGenericString(strVal, 1, UserPropertyValueLength);
        }

        if (value is bool || value is int || value is double)
        {
            return true;
        }

        return false; // value doesnt fit modeled casting
    }

    /// <summary>
    /// Strings are only truncated, not stripped of characters, and an empty string stays empty even
    /// though ValidUserPropertyValue needs at least one char.
    /// </summary>
    public static object CleanUserPropertyValue(object value)
    {
        if (value is string strVal)
        {
            return CleanGenericString(strVal, UserPropertyValueLength);
        }

        if (value is bool || value is int || value is double)
        {
            return value;
        }

        // Reached for null too, since a pattern test is false on null.
        return "invalid_value";
    }

    public static bool ValidEventName(string eventName)
    {
        return eventName.ToLower().Equals(eventName) &&
               ValidGenericString(eventName, 1, EventNameLength, MatchAlphaNumericUnderscore()) &&
               char.IsLetter(eventName[0]) &&
               !ReservedEventNames.Contains(eventName);
    }

    public static string CleanEventName(string eventName)
    {
        // Same pipeline as CleanUserPropertyName but with the 40-char limit and no reserved-prefix
        // step, only exact reserved names.
        string cleaned_event_name = CleanGenericString(eventName.ToLower(), EventNameLength, ReplaceNonAlphaNumericUnderscore());

        if (cleaned_event_name.Length == 0) { return ""; }

        if (!char.IsLetter(cleaned_event_name[0])) { cleaned_event_name = "v_" + cleaned_event_name; }

        // Example: "Session_Start" lowercases to "session_start" and becomes "alt_session_start".
        if (ReservedEventNames.Contains(cleaned_event_name)) { cleaned_event_name = "alt_" + cleaned_event_name; }

        return CleanGenericString(cleaned_event_name, EventNameLength);
    }

    public static bool ValidParameterName(string parameterName)
    {
        return parameterName.ToLower().Equals(parameterName) &&
               ValidGenericString(parameterName, 1, ParameterNameLength, MatchAlphaNumericUnderscore()) &&
               char.IsLetter(parameterName[0]) && !ReservedParameterNames.Contains(parameterName);
    }

    public static string CleanParameterName(string parameterName)
    {
        string cleaned_parameter_name = CleanGenericString(parameterName.ToLower(), ParameterNameLength, ReplaceNonAlphaNumericUnderscore());

        if (cleaned_parameter_name.Length == 0) { return ""; }

        if (!char.IsLetter(cleaned_parameter_name[0])) { cleaned_parameter_name = "v_" + cleaned_parameter_name; }

        if (ReservedParameterNames.Contains(cleaned_parameter_name)) { cleaned_parameter_name = "alt_" + cleaned_parameter_name; }

        return CleanGenericString(cleaned_parameter_name, ParameterNameLength);
    }

    public static bool ValidParameterValue(object value)
    {
        if (value is string strVal)
        {
            return ValidGenericString(strVal, 1, ParameterValueLength);
        }

        // Unlike user property values, long is accepted here.
        if (value is bool || value is int || value is long || value is double)
        {
            return true;
        }

        return false; // value doesnt fit modeled casting
    }

    public static object CleanParameterValue(object value)
    {
        if (value is string strVal)
        {
            return CleanGenericString(strVal, ParameterValueLength);
        }

        if (value is bool || value is int || value is long || value is double)
        {
            return value;
        }

        return "invalid_value";
    }

    public static bool ValidGenericString(string str, int minLength, int maxLength, Regex? regex = null)
    {
        // Null or empty fails even when minLength is 0.
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }

        if (str.Length < minLength || str.Length > maxLength)
        {
            return false;
        }

        // The anchored pattern allows an empty match, so the empty check above is what enforces
        // content.
        if (regex != null && !regex.IsMatch(str))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Truncation happens before replacement, so a 30-char input with 10 disallowed chars in its
    /// first 24 yields 14 chars. A null str throws at Length.
    /// </summary>
    public static string CleanGenericString(string str, int maxLength, Regex? regex = null)
    {
        if (str.Length > maxLength)
        {
            str = str.Substring(0, maxLength);
        }

        if (regex != null)
        {
            return regex.Replace(str, "");
        }

        return str;
    }

    /// <summary>
    /// Anchored, so IsMatch succeeds only when every char is an ASCII letter, digit or underscore.
    /// </summary>
    [GeneratedRegex(@"^[a-zA-Z0-9_]*$")]
    private static partial Regex MatchAlphaNumericUnderscore();

    /// <summary>
    /// Matches one disallowed char at a time; Replace with "" deletes each of them.
    /// </summary>
    [GeneratedRegex(@"[^a-zA-Z0-9_]")]
    private static partial Regex ReplaceNonAlphaNumericUnderscore();
}
