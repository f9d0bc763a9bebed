using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Win.Info;
using Utilizr.Util;
using System;

namespace SecurityService.Configuration.LocalDisk
{
    public class InstallOptions : Loadable<InstallOptions>
    {
        // ReSharper disable once InconsistentNaming
        public static string FileName { get; } = caa.cmy.CeI();

        public const string FRESS_SCAN_STR_CHECK = "Setup";

        /// <summary>
        /// Whether the free fixes should be done or not
        /// </summary>
        public const bool FREE_FIXES = true;
        /// <summary>
        /// Only check the source name once, because it might change as the user moves it to the download folder (or other) after the first run
        /// which would mean any installs before the user logs in, would not use the correct install route
        /// </summary>
        private bool _checkedSourceName;

        public bool LoginIsInitialView { get; set; }

        public bool AnonymousLogin { get; set; }

        [JsonProperty("OEM")]
        public bool OEM { get; set; }

        /// <summary>
        /// OEM or Store installs force the trial flag to true each call, and that result is kept in
        /// the field.
        /// </summary>
        public bool ShouldRequestTrial()
        {
            //If we are an OEM we want to always request a trial, so that the user will be able to activate it,
            //If the user is running on an OEM machine
            if (this.OEM || this.IsMsStoreApp)
            {
                _requestTrial = true;
            }

            // The source file is checked only once per instance; later calls return the cached
            // flag even if the file changes.
            if (!_checkedSourceName)
            {
                string isSourceFile = Path.Combine(AppInfo.AppDirectory, caa.cmy.Ceg());
                try
                {
                    if (File.Exists(isSourceFile))
                    {
                        string sourceFile = Path.GetFileName(File.ReadAllText(isSourceFile).Trim());
                        // A matching installer name turns the trial off only on non-OEM installs,
                        // but a Store install is still forced back on next call.
                        if (sourceFile.ToLowerInvariant().Contains(caa.cmy.CeH().ToLowerInvariant()) && !this.OEM)
                            _requestTrial = false;
                    }
                }
                catch (Exception e)
                {
                    // Read errors are logged and skipped, leaving the flag unchanged.
                    Log.Exception(caa.cmy.Ceh(), e, caa.cmy.J());
                }
                finally
                {
                    // This is marked checked even after a failure, so a bad read is never retried.
                    _checkedSourceName = true;
                }
            }
            return _requestTrial;
        }

        /// <summary>
        /// Defaults to true when the options file doesn't set requestTrial.
        /// </summary>
        [JsonProperty("requestTrial")]
        private bool _requestTrial = true;

        /// <summary>
        /// Default trial length is 7 when the file doesn't set it.
        /// </summary>
        [JsonProperty("requestTrialLength")]
        public int RequestTrialLength { get; set; } = 7;

        [JsonProperty("tOption")]
        public TrialOption TrialOptions { get; set; } = new TrialOption();

        [JsonProperty("DelayStartupGui")]
        public bool DelayStartupGui { get; set; }

        [JsonProperty("PreventAutoTrialUpgrade")]
        public bool PreventAutoTrialUpgrade { get; set; }


        [JsonProperty("IsMsStoreApp")]
        public bool IsMsStoreApp { get; set; }

        #region utilizrdata

        /// <summary>
        /// JSON is loaded and saved as is, with no extra transform.
        /// </summary>
        protected override string CustomDeserializeStep(string source)
        {
            return source;
        }

        protected override string CustomSerializeStep(string source)
        {
            return source;
        }

        protected override string GetLoadPath()
        {
            // The options file is read from the application directory.
            return Path.Combine(AppInfo.AppDirectory, FileName);
        }


        #endregion
    }

    public class TrialOption
    {
        public bool NoDelay { get; set; }
        public bool NoAutoDelay { get; set; }
        public bool DisableAutoTrialUpgrade { get; set; }
    }
}
