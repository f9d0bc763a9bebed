/*
 * Holds the custom-scan settings (folders and files to scan, folders and files to skip, and three
 * flags) as one shared Loadable instance stored as JSON under the app data directory. The JSON
 * keys come from the private backing lists. The public list properties are excluded from
 * serialization and replace a null list with an empty one, so callers never receive null from
 * them. ClearCustomScanAsync resets every setting on the shared instance and then requests a save.
 * A static GlobalMutex is created when the type is first used, named from the configured brand
 * name placed between two constants.
 */
using Brand;
using System.Collections.Generic;
using System.IO;
using Utilizr;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.Win.Threading;
using Newtonsoft.Json;
using Utilizr.Async;

namespace GUI.Util
{
    public class ScanStoredSwitches : Loadable<ScanStoredSwitches>
    {
        /// <summary>
        /// Serialization reads and writes these private fields by their JSON keys. A null assigned
        /// through a setter, or a null in the loaded JSON, can leave a field null, and the getters
        /// below cover that case.
        /// </summary>
        [JsonProperty("CustomScanFolders")]
        private List<string> _customScanFolders;
        [JsonProperty("CustomScanFiles")]
        private List<string> _customScanFiles;
        [JsonProperty("CustomScanIgnoredFolders")]
        private List<string> _customScanIgnoredFolders;
        [JsonProperty("CustomScanIgnoredFiles")]
        private List<string> _customScanIgnoredFiles;
        [JsonIgnore]
        public List<string> CustomScanFolders
        {
            get
            {
                if (_customScanFolders == null)
                {
                    _customScanFolders = new List<string>();
                }
                return _customScanFolders;
            }
            set
            {
                _customScanFolders = value;
            }
        }
        [JsonIgnore]
        public List<string> CustomScanFiles
        {
            get
            {
                if (_customScanFiles == null)
                {
                    _customScanFiles = new List<string>();
                }
                return _customScanFiles;
            }
            set
            {
                _customScanFiles = value;
            }
        }
        [JsonIgnore]
        public List<string> CustomScanIgnoredFolders
        {
            get
            {
                if (_customScanIgnoredFolders == null)
                {
                    _customScanIgnoredFolders = new List<string>();
                }
                return _customScanIgnoredFolders;
            }
            set
            {
                _customScanIgnoredFolders = value;
            }
        }
        [JsonIgnore]
        public List<string> CustomScanIgnoredFiles
        {
            get
            {
                if (_customScanIgnoredFiles == null)
                {
                    _customScanIgnoredFiles = new List<string>();
                }
                return _customScanIgnoredFiles;
            }
            set
            {
                _customScanIgnoredFiles = value;
            }
        }
        public bool CustomScanIsShallowScan { get; set; }
        public bool CustomScanIncludeArchives { get; set; }
        public bool CustomScanViaContextMenu { get; set; }

        /// <summary>
        /// True only when at least one folder or file target is listed, so ignore lists alone never
        /// start a scan. For example, no folders and one file gives 0 &gt; 0 || 1 &gt; 0, which is
        /// true.
        /// </summary>
        [JsonIgnore]
        public bool RunCustomScan
        {
            get
            {
                return CustomScanFolders?.Count > 0 || CustomScanFiles?.Count > 0;
            }
        }

        /// <summary>
        /// Starts every list empty, so a fresh instance never needs the lazy creation in the
        /// getters.
        /// </summary>
        public ScanStoredSwitches()
        {
            _customScanFiles = new List<string>();
            _customScanFolders = new List<string>();
            _customScanIgnoredFiles = new List<string>();
            _customScanIgnoredFolders = new List<string>();
        }

        /// <summary>
        /// Clears the existing lists in place, so any list reference taken earlier from the getters
        /// sees the emptied contents. The save is handed to SaveAsync under the save-name constant,
        /// and this method does not wait for it to finish.
        /// </summary>
        public static void ClearCustomScanAsync()
        {
            Loadable<ScanStoredSwitches>.Instance.CustomScanFiles.Clear();
            Loadable<ScanStoredSwitches>.Instance.CustomScanFolders.Clear();
            Loadable<ScanStoredSwitches>.Instance.CustomScanIgnoredFiles.Clear();
            Loadable<ScanStoredSwitches>.Instance.CustomScanIgnoredFolders.Clear();
            Loadable<ScanStoredSwitches>.Instance.CustomScanIsShallowScan = false;
            Loadable<ScanStoredSwitches>.Instance.CustomScanIncludeArchives = false;
            Loadable<ScanStoredSwitches>.Instance.CustomScanViaContextMenu = false;
            Loadable<ScanStoredSwitches>.Instance.SaveAsync(WPFConstants.SCANSWITCHES_SAVE_NAME);
        }

        /// <summary>
        /// Both hooks return the JSON text unchanged, so the stored file is plain serializer
        /// output.
        /// </summary>
        protected override string CustomDeserializeStep(string source)
        {
            return source;
        }
        protected override string CustomSerializeStep(string source)
        {
            return source;
        }
        /// <summary>
        /// The settings file path is built from AppInfo.DataDirectory and the fixed file-name
        /// constant.
        /// </summary>
        protected override string GetLoadPath()
        {
            return Path.Combine(AppInfo.DataDirectory, WPFConstants.SCANSWITCHES_FILENAME);
        }
        [JsonIgnore]
        public static GlobalMutex GlobalMutex { get; private set; }
            = GlobalMutex.New(WPFConstants.SCANSWITCHES_MUTEX_ID_PREFIX + Loadable<Config>.Instance.BrandName + WPFConstants.SCANSWITCHES_MUTEX_ID_SUFFIX, false);
    }
}
