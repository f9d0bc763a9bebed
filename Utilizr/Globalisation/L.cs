using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Utilizr.Logging;

namespace Utilizr.Globalisation
{
    /// <summary>
    /// Translation lookup, gettext style: the key is the source text (or a message id).
    /// A key is looked up in the current language, then in the fallback language (en); when
    /// neither has it the key itself is used.
    ///
    /// Language resources are embedded resources, in any loaded assembly, whose names end with
    /// "{tag}.locale.json" (e.g. "Gui.Resources.de.locale.json", "pt_BR.locale.json"). Each holds one JSON object:
    /// key -> text, or key -> [singular, plural] for plural forms.
    /// </summary>
    public static class L
    {
        private const string FallbackLanguage = "en";
        // "<tag>.locale.json": a name ending "locale.<tag>.json" would make MSBuild treat the
        // file as a culture resource and move it into a satellite assembly.
        private const string RESOURCE_SUFFIX = ".locale.json";

        private static readonly object LOCK = new object();
        private static readonly ConcurrentDictionary<string, Dictionary<string, string[]>> _languages =
            new ConcurrentDictionary<string, Dictionary<string, string[]>>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<Assembly> _scannedAssemblies = new HashSet<Assembly>();
        private static int _scannedAssemblyCount;

        private static string _currentLanguage = FallbackLanguage;

        public static event EventHandler LocaleChanged;

        /// <summary>IETF tag of the current language, e.g. "en" or "pt-BR".</summary>
        public static string CurrentLanguage => _currentLanguage;

        public static CultureInfo CurrentLanguageCulture
        {
            get
            {
                try
                {
                    return CultureInfo.GetCultureInfo(_currentLanguage);
                }
                catch (CultureNotFoundException)
                {
                    return CultureInfo.InvariantCulture;
                }
            }
        }

        /// <summary>
        /// The languages that language resources exist for (always including the fallback).
        /// </summary>
        public static ICollection<SupportedLanguage> SupportedLanguages
        {
            get
            {
                ScanResources();
                return _languages.Keys.Append(FallbackLanguage)
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .OrderBy(k => k, StringComparer.OrdinalIgnoreCase)
                    .Select(k => new SupportedLanguage(k))
                    .ToList();
            }
        }

        /// <summary>
        /// Switches the current language and raises LocaleChanged when it changed.
        /// </summary>
        public static void SetLanguage(string ietfLanguageTag)
        {
            if (string.IsNullOrWhiteSpace(ietfLanguageTag))
                ietfLanguageTag = FallbackLanguage;

            bool changed;
            lock (LOCK)
            {
                changed = !string.Equals(_currentLanguage, ietfLanguageTag, StringComparison.OrdinalIgnoreCase);
                _currentLanguage = ietfLanguageTag;
            }

            if (changed)
                LocaleChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Adds (or replaces) one translation for one language.
        /// </summary>
        public static void AddCustomTranslation(string key, string ietfLanguageTag, string translation)
        {
            if (key == null || ietfLanguageTag == null)
                return;

            var table = _languages.GetOrAdd(ietfLanguageTag, _ => new Dictionary<string, string[]>());
            lock (table)
            {
                table[key] = new[] { translation };
            }
        }

        /// <summary>
        /// Marks a text for translation without translating it; returns it unchanged.
        /// </summary>
        public static string _M(string text) => text;

        /// <summary>Keys of language resource texts (each key is its own name).</summary>
        public static class Key
        {
            public const string BreachedAccount_DataBreachFindNewBreaches = nameof(BreachedAccount_DataBreachFindNewBreaches);
            public const string BreachedAccount_DataBreachFindNewBreachesHref = nameof(BreachedAccount_DataBreachFindNewBreachesHref);
            public const string DataBreachList_InfoText = nameof(DataBreachList_InfoText);
            public const string DataBreachList_InfoTextNoResults = nameof(DataBreachList_InfoTextNoResults);
            public const string DataBreachList_InfoTextPart1 = nameof(DataBreachList_InfoTextPart1);
            public const string DataBreachList_InfoTextWithResults = nameof(DataBreachList_InfoTextWithResults);
            public const string DataBreachList_NewBreaches = nameof(DataBreachList_NewBreaches);
            public const string DataBreachList_NewBreachesHeaderText = nameof(DataBreachList_NewBreachesHeaderText);
            public const string DataBreachList_NoNewBreachesHeaderText = nameof(DataBreachList_NoNewBreachesHeaderText);
            public const string DataBreachList_PreviousBreaches = nameof(DataBreachList_PreviousBreaches);
            public const string DataBreach_ProgressScreen_MessageText_CheckingDatabase = nameof(DataBreach_ProgressScreen_MessageText_CheckingDatabase);
            public const string DataBreach_ProgressScreen_MessageText_Done = nameof(DataBreach_ProgressScreen_MessageText_Done);
            public const string DataBreach_ProgressScreen_MessageText_Finishing = nameof(DataBreach_ProgressScreen_MessageText_Finishing);
            public const string DataBreach_ProgressScreen_MessageText_ScanningForBreaches = nameof(DataBreach_ProgressScreen_MessageText_ScanningForBreaches);
            public const string DataBreach_ProgressScreen_MessageText_SystemCheck = nameof(DataBreach_ProgressScreen_MessageText_SystemCheck);
            public const string DataBreach_ProgressScreen_ProgressBar_Segment_CheckingDatabase = nameof(DataBreach_ProgressScreen_ProgressBar_Segment_CheckingDatabase);
            public const string DataBreach_ProgressScreen_ProgressBar_Segment_Finished = nameof(DataBreach_ProgressScreen_ProgressBar_Segment_Finished);
            public const string DataBreach_ProgressScreen_ProgressBar_Segment_Pending = nameof(DataBreach_ProgressScreen_ProgressBar_Segment_Pending);
            public const string DataBreach_ProgressScreen_ProgressBar_Segment_ScanningForBreaches = nameof(DataBreach_ProgressScreen_ProgressBar_Segment_ScanningForBreaches);
            public const string DataBreach_ProgressScreen_ProgressBar_Segment_SystemCheck = nameof(DataBreach_ProgressScreen_ProgressBar_Segment_SystemCheck);
            public const string DataBreach_ScanningTitle = nameof(DataBreach_ScanningTitle);
        }

        public const string Main_A11y_Description = nameof(Main_A11y_Description);
        public const string Main_Opt_Antivirus_FriendlyName_Default = nameof(Main_Opt_Antivirus_FriendlyName_Default);
        public const string Main_Opt_Antivirus_FriendlyName_Executable = nameof(Main_Opt_Antivirus_FriendlyName_Executable);
        public const string Main_Opt_Antivirus_FriendlyName_Thorough = nameof(Main_Opt_Antivirus_FriendlyName_Thorough);
        public const string Main_Opt_Antivirus_Mode_Configure = nameof(Main_Opt_Antivirus_Mode_Configure);
        public const string Main_Opt_Antivirus_Mode_CustomScan_Description = nameof(Main_Opt_Antivirus_Mode_CustomScan_Description);
        public const string Main_Opt_Antivirus_Mode_FullScan_Description = nameof(Main_Opt_Antivirus_Mode_FullScan_Description);
        public const string Main_Opt_Antivirus_Mode_QuickScan_Description = nameof(Main_Opt_Antivirus_Mode_QuickScan_Description);
        public const string Main_Opt_Antivirus_Mode_Run = nameof(Main_Opt_Antivirus_Mode_Run);

        /// <summary>Common texts.</summary>
        public static class GENERAL
        {
            public static ITranslatable Cancel { get; } = _I("Cancel");
        }

        /// <summary>Source texts of browser data categories.</summary>
        public static class Str
        {
            public const string Cache = "Cache";
            public const string Cookies = "Cookies";
            public const string Downloads = "Downloads";
            public const string History = "History";
            public const string SavedLogins = "Saved logins";
        }

        /// <summary>Icon-font glyphs (Segoe MDL2 Assets code points).</summary>
        public static class FontIcon
        {
            public static class Browser
            {
                public const string Cache = "\uE7B8";
                public const string Cookies = "\uE7C3";
                public const string Download = "\uE896";
                public const string History = "\uE81C";
                public const string Logins = "\uE8D7";
            }
        }

        /// <summary>Packs format arguments; used as <c>() =&gt; L.Args(a, b)</c>.</summary>
        public static object[] Args(params object[] args) => args ?? Array.Empty<object>();

        /// <summary>
        /// The translated, formatted text. It converts to string implicitly and, as an
        /// ITranslatable, is translated again on every read.
        /// </summary>
        public static TranslatedText _(string text, params object[] args)
        {
            return new TranslatedText(() => Translate(text, args), () => FormatSafe(text, args));
        }

        /// <summary>As <see cref="_(string, object[])"/>, for a key read on every use.</summary>
        public static TranslatedText _(Func<string> text, params object[] args)
        {
            return new TranslatedText(() => Translate(text(), args), () => FormatSafe(text(), args));
        }

        /// <summary>As <see cref="_(string, object[])"/>, for a numeric text id (its key is the number).</summary>
        public static TranslatedText _(int id, params object[] args) => _(id.ToString(CultureInfo.InvariantCulture), args);

        /// <summary>A translatable for a numeric text id (its key is the number).</summary>
        public static ITranslatable _I(int id, Func<object[]> args = null) => _I(id.ToString(CultureInfo.InvariantCulture), args);

        /// <summary>A translatable for a key.</summary>
        public static ITranslatable I(string key) => _I(key);

        /// <summary>A translatable for a key, formatted with the arguments.</summary>
        public static ITranslatable I(string key, Func<object[]> args) => _I(key, args);

        /// <summary>A translatable for a key read on every use.</summary>
        public static ITranslatable I(Func<string> key) => new TranslatedText(() => Translate(key(), null), key);

        /// <summary>A translatable for a source text.</summary>
        public static ITranslatable T(string text) => _I(text);

        /// <summary>Joins two texts in one line.</summary>
        public const string SpacedDash = " - ";

        internal static string Translate(string text, object[] args) => FormatSafe(Lookup(text, 0) ?? text, args);

        /// <summary>Translates a plural text for the count n and formats now.</summary>
        public static string _P(string singular, string plural, long n, params object[] args)
        {
            int form = n == 1 ? 0 : 1;
            var translated = Lookup(singular, form);
            if (translated == null && plural != null && !ReferenceEquals(plural, singular))
                translated = Lookup(plural, 0);
            return FormatSafe(translated ?? (form == 0 ? singular : plural ?? singular), args);
        }

        /// <summary>A translatable read again on every use.</summary>
        public static ITranslatable _I(string text, Func<object[]> args = null)
        {
            return new Translatable(text, null, null, args);
        }

        /// <summary>A plural translatable read again on every use.</summary>
        public static ITranslatable _IP(string singular, string plural, Func<long> n, Func<object[]> args = null)
        {
            return new Translatable(singular, plural, n ?? (() => 1), args);
        }

        /// <summary>
        /// A plural translatable whose forms are both held by the one key in the language resources.
        /// </summary>
        public static ITranslatable _IP(string key, Func<long> n, Func<object[]> args = null)
        {
            return new Translatable(key, key, n ?? (() => 1), args);
        }

        internal static string FormatSafe(string text, object[] args)
        {
            if (text == null || args == null || args.Length == 0)
                return text;
            try
            {
                return string.Format(CurrentLanguageCulture, text, args);
            }
            catch (FormatException ex)
            {
                Log.Exception(LoggingLevel.Debug, nameof(L), ex, "Bad format string '{0}'", text);
                return text;
            }
        }

        /// <summary>
        /// The plural form (0 singular, 1 plural) of the key in the current language, then the
        /// fallback language (also trying the language without its region, "pt" for "pt-BR").
        /// </summary>
        private static string Lookup(string key, int form)
        {
            if (key == null)
                return null;

            ScanResources();
            foreach (var language in LanguageChain())
            {
                if (!_languages.TryGetValue(language, out var table))
                    continue;

                string[] forms;
                lock (table)
                {
                    if (!table.TryGetValue(key, out forms))
                        continue;
                }
                if (forms == null || forms.Length == 0)
                    continue;

                var value = forms[Math.Min(form, forms.Length - 1)];
                if (!string.IsNullOrEmpty(value))
                    return value;
            }
            return null;
        }

        private static IEnumerable<string> LanguageChain()
        {
            var current = _currentLanguage;
            yield return current;
            var dash = current.IndexOf('-');
            if (dash > 0)
                yield return current.Substring(0, dash);
            if (!string.Equals(current, FallbackLanguage, StringComparison.OrdinalIgnoreCase))
                yield return FallbackLanguage;
        }

        /// <summary>
        /// Reads the language resources of every loaded assembly not read yet.
        /// </summary>
        private static void ScanResources()
        {
            Assembly[] assemblies;
            lock (_scannedAssemblies)
            {
                var loaded = AppDomain.CurrentDomain.GetAssemblies();
                if (loaded.Length == _scannedAssemblyCount)
                    return;
                _scannedAssemblyCount = loaded.Length;
                assemblies = loaded
                    .Where(a => !a.IsDynamic && _scannedAssemblies.Add(a))
                    .ToArray();
            }

            foreach (var assembly in assemblies)
            {
                string[] names;
                try
                {
                    names = assembly.GetManifestResourceNames();
                }
                catch (Exception)
                {
                    continue;
                }

                foreach (var name in names)
                {
                    var tag = GetResourceLanguage(name);
                    if (tag == null)
                        continue;

                    try
                    {
                        using var stream = assembly.GetManifestResourceStream(name);
                        using var reader = new StreamReader(stream);
                        AddLanguageResource(tag, reader.ReadToEnd());
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(nameof(L), ex, "Failed to read language resource {0}", name);
                    }
                }
            }
        }

        private static string GetResourceLanguage(string resourceName)
        {
            if (!resourceName.EndsWith(RESOURCE_SUFFIX, StringComparison.OrdinalIgnoreCase))
                return null;

            var withoutSuffix = resourceName.Substring(0, resourceName.Length - RESOURCE_SUFFIX.Length);
            var dot = withoutSuffix.LastIndexOf('.');
            var tag = dot < 0 ? withoutSuffix : withoutSuffix.Substring(dot + 1);
            return tag.Length == 0 ? null : tag.Replace('_', '-');
        }

        private static void AddLanguageResource(string tag, string json)
        {
            var table = _languages.GetOrAdd(tag, _ => new Dictionary<string, string[]>());
            var obj = JObject.Parse(json);
            lock (table)
            {
                foreach (var prop in obj.Properties())
                {
                    if (table.ContainsKey(prop.Name))
                        continue;   // custom translations added at run time win

                    table[prop.Name] = prop.Value.Type == JTokenType.Array
                        ? prop.Value.Values<string>().ToArray()
                        : new[] { prop.Value.ToString() };
                }
            }
        }
    }
}
