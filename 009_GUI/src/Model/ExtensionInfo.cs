/*
 * Tracks the state of one browser extension in one browser for the UI. UpdateState asks the
 * wrapped AbstractWebData whether the browser is installed and default, and whether the extension
 * with the stored ID is installed and enabled. It then maps the answers onto BrowserState and
 * ExtensionState values. Each state setter raises change notifications for the Is* properties
 * derived from it. Before each update the current extension state is copied into
 * PreviousExtensionStatus, so RefreshDetectedChanges shows whether the latest update changed
 * anything.
 */
using GUI.Util;
using Ipc.Protos.Browser;
using SystemTools.WebData.Implementation;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Utilizr.Globalisation;
using GUI.ViewModel;
using Utilizr.Logging;

namespace GUI.Model
{
    public class ExtensionInfo : INotifyPropertyChanged, IRestrictedViewModel
    {
        private readonly AbstractWebData _browser;
        /// <summary>
        /// Flags required by IRestrictedViewModel. UpdateState passes this instance to
        /// UserEnvironment.CanPreformRestrictionCheck when it decides whether an installed
        /// extension counts as enabled.
        /// </summary>
        public bool AllowedOnFree
        {
            get;
        }
        public bool AllowedOnTrial
        {
            get;
        }
        public bool AllowedOnExpiredTrial
        {
            get;
        }
        public bool AllowedOnExpiredPaid
        {
            get;
        }

        public Browser Browser
        {
            get
            {
                return _browser.WebBrowser;
            }
        }
        public ITranslatable BrowserName
        {
            get
            {
                return WebExtensions.ToFriendlyName(this.Browser);
            }
        }

        private readonly string _extensionID;

        private BrowserState _browserStatus;
        /// <summary>
        /// The setter is private, so only UpdateState changes it. It also notifies
        /// IsBrowserInstalled and IsDefaultBrowser because both are computed from this value.
        /// </summary>
        public BrowserState BrowserStatus {
            get => _browserStatus;
            private set {
                if (_browserStatus == value)
                    return;
                _browserStatus = value;

                OnPropertyChanged(nameof(IsBrowserInstalled));
                OnPropertyChanged(nameof(IsDefaultBrowser));
                OnPropertyChanged(nameof(BrowserStatus));
            }
        }

        private ExtensionState _extensionStatus;
        public ExtensionState ExtensionStatus
        {
            get => _extensionStatus;
            // A change also notifies every Is* property and RefreshDetectedChanges, because each
            // one is computed from this value on every read.
            private set
            {
                if (_extensionStatus == value)
                    return;
                _extensionStatus = value;

                OnPropertyChanged(nameof(RefreshDetectedChanges));
                OnPropertyChanged(nameof(IsExtensionInstalled));
                OnPropertyChanged(nameof(IsExtensionEnabled));
                OnPropertyChanged(nameof(IsExtensionDisabled));
                OnPropertyChanged(nameof(IsExtensionNotInstalled));
                OnPropertyChanged(nameof(IsExtensionInstalledButStateUnknown));
                OnPropertyChanged(nameof(ExtensionStatus));
            }
        }

        private ExtensionState _previousExtensionStatus;
        public ExtensionState PreviousExtensionStatus
        {
            get => _previousExtensionStatus;
            private set
            {
                if (_previousExtensionStatus == value)
                    return;
                _previousExtensionStatus = value;

                OnPropertyChanged(nameof(RefreshDetectedChanges));
                OnPropertyChanged(nameof(PreviousExtensionStatus));
            }
        }

        public bool RefreshDetectedChanges
        {
            get
            {
                // True when the latest UpdateState changed ExtensionStatus. For example,
                // NotInstalled followed by Enabled gives true. A second call that finds Enabled
                // again copies Enabled into the previous value first, so the result becomes false.
                return !(this.PreviousExtensionStatus == this.ExtensionStatus);
            }
        }

        public bool IsBrowserInstalled
        {
            get
            {
                // A default browser is also an installed one, so both Installed and Default count
                // as installed.
                return this.BrowserStatus == BrowserState.Installed || this.IsDefaultBrowser;
            }
        }
        public bool IsDefaultBrowser
        {
            get
            {
                return this.BrowserStatus == BrowserState.Default;
            }
        }

        public bool IsExtensionInstalled
        {
            get
            {
                // Unknown, NotInstalled and BrowserRequired all count as not installed.
                // InstalledButStateUnknown counts as installed, even though its enabled state
                // could not be read.
                return this.ExtensionStatus == ExtensionState.Enabled ||
                    this.ExtensionStatus == ExtensionState.Disabled ||
                    this.ExtensionStatus == ExtensionState.InstalledButStateUnknown;
            }
        }
        public bool IsExtensionEnabled
        {
            get
            {
                return this.ExtensionStatus == ExtensionState.Enabled;
            }
        }
        public bool IsExtensionDisabled
        {
            get
            {
                return this.ExtensionStatus == ExtensionState.Disabled;
            }
        }
        public bool IsExtensionNotInstalled
        {
            get
            {
                return this.ExtensionStatus == ExtensionState.NotInstalled;
            }
        }
        public bool IsExtensionInstalledButStateUnknown
        {
            get
            {
                return this.ExtensionStatus == ExtensionState.InstalledButStateUnknown;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ExtensionInfo(AbstractWebData browser, string extensionID)
        {
            this._browser = browser;
            this._extensionID = extensionID;
        }

        public void UpdateState()
        {
            try
            {
                // The snapshot is taken before anything else changes. If an exception is thrown
                // later in this method, the previous and current states stay equal and
                // RefreshDetectedChanges reads false.
                this.PreviousExtensionStatus = this.ExtensionStatus;

                if (!this._browser.IsInstalled())
                {
                    // With no browser, the extension check is skipped entirely and the extension
                    // is reported as needing the browser.
                    this.BrowserStatus = BrowserState.NotInstalled;
                    this.ExtensionStatus = ExtensionState.BrowserRequired;
                    return;
                }

                // The comparison with true is needed because IsDefaultBrowser returns a nullable
                // value here; both null and false map to Installed.
                this.BrowserStatus = this._browser.IsDefaultBrowser(true)==true ? BrowserState.Default : BrowserState.Installed;

                // The tri-state result separates "cannot tell" (null) from a definite yes or no.
                // The out value reports the enabled flag in the same way.
                bool? extensionInstalled = this._browser.HasExtensionInstalledByID(this._extensionID, out bool? extensionEnabled);

                if (extensionInstalled == null)
                {
                    this.ExtensionStatus = ExtensionState.Unknown;
                    return;
                }

                if (extensionInstalled == false)
                {
                    this.ExtensionStatus = ExtensionState.NotInstalled;
                }
                else if (extensionInstalled == true)
                {
                    // An installed extension whose enabled flag is null is reported as
                    // InstalledButStateUnknown. If the flag is false, or the restriction check on
                    // this instance fails, it is reported as Disabled. Only when the flag is true
                    // and the check passes is it reported as Enabled.
                    if (extensionEnabled == null)
                        this.ExtensionStatus = ExtensionState.InstalledButStateUnknown;
                    else if (extensionEnabled == false || !UserEnvironment.CanPreformRestrictionCheck(this, true))
                        this.ExtensionStatus = ExtensionState.Disabled;
                    else
                        this.ExtensionStatus = ExtensionState.Enabled;
                }
            }
            catch(Exception e)
            {
                // Any failure is logged with the extension ID and swallowed. States already
                // assigned earlier in this call keep their values.
                Log.Exception("InstallBrowserExtensionDialog::UpdateExtensionStatus", e, "Failed to detect the state of extension {}", this._extensionID);
            }
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
