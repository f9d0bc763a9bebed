/*
 * Holds the settings for one brand build: product names and display names, web addresses, browser
 * extension IDs, service endpoints and installer options. Config derives from
 * LoadableEmbedded<Config> and contains no loading code of its own; it overrides the embedded
 * resource name, the load path and the text hooks that run around deserializing and serializing.
 * The deserialize hook passes the text through unchanged, while the serialize hook throws, so the
 * settings can be read but never written back. Static helpers combine values from Config.Instance
 * with strings supplied by StringLookup.
 */
using System;
using System.IO;
using Utilizr.Info;
using Utilizr.Win.Util;
using Newtonsoft.Json;
using StringResources;

namespace Brand
{
    public class Config : LoadableEmbedded<Config>
    {
        #region Properties
        /// <summary>
        /// The initializer runs once for each instance, and StringLookup caches the decoded text,
        /// so later reads do no extra work.
        /// </summary>
        public override string EmbeddedResourceName { get; } = StringLookup.GetEmbeddedResourceName();

        /// <summary>
        /// This matches CustomSerializeStep, which throws, so saving is not supported either way.
        /// </summary>
        public override bool ReadOnly { get; } = true;

        /// <summary>
        /// The property is excluded from JSON, so loaded data can never turn it off.
        /// </summary>
        [JsonIgnore]
        public bool SupportsPasswordExtension { get; } = true;
        #endregion

        #region Static Properties
        /// <summary>
        /// A static initializer, so the name is fixed once when the type is first used.
        /// </summary>
        public static string FileName { get; } = StringLookup.GetConfigFileName();
        #endregion

        #region Serialized Properties

        #region Services
        #region API ServiceUrl
        public string ApiServiceUrl { get; set; } = "http://127.0.0.1:5080";
        #endregion

        #region WebShield API
        public string WebShieldServiceApi { get; set; } = "http://127.0.0.1:5080";
        #endregion
        #endregion

        #region WebShield
        /// <summary>
        /// Starting with an instance means the property is not null even when the loaded data has
        /// no WebShield section.
        /// </summary>
        public WebShieldConfig WebShield { get; set; } = new WebShieldConfig();
        #endregion

        #region Antivirus Engine
        public string AntivirusEngineVersion { get; set; } = "1.0.0.0";
        #endregion

        #region Suite Menu
        public bool IncludeSuiteMenu { get; set; }
        public bool HasLegacyPasswordVault { get; set; }
        #endregion

        /// <summary>
        /// Newtonsoft skips static members by default, so these switches come from code and never
        /// from the config file.
        /// </summary>
        public static bool IncludeAdblockForZensaRel { get; } = true;
        public static bool IncludeAdblockForTotalAV { get; } = true;

        /// <summary>
        /// The one file extension entry that selects every file type for the real-time filter.
        /// </summary>
        public static string BlankExtension { get; } = string.Empty;

        #region Brand
        public string BrandUrl { get; set; }
        #endregion

        #region BrandID
        /// <summary>
        /// Without a StringEnumConverter, Newtonsoft writes this enum as its number, which is why
        /// the BrandID order matters.
        /// </summary>
        public BrandID BrandID { get; set; }

        /// <summary>
        /// Brands with no case of their own (ZensaRel, MelvaVio and any BrandID added later) all
        /// report ZensaRel, so a new brand needs its own case here to be counted separately.
        /// </summary>
        public metric_geezer.MetricBrand MetricBrandID
        {
            get
            {
                switch (BrandID)
                {
                    case BrandID.Talbelio:
                        return metric_geezer.MetricBrand.Talbelio;
                    case BrandID.PelbeRix:
                        // The two enums spell this brand differently, so converting by name would
                        // not match it; the case is mapped explicitly.
                        return metric_geezer.MetricBrand.Pelberix;
                    default:                                                                // ZensaRel | MelvaVio
                        return metric_geezer.MetricBrand.ZensaRel;
                }
            }
        }
        #endregion

        #region Brand Name
        public string BrandName { get; set; } = "ZensaRel";
        public string BrandDisplayName { get; set; } = "ZensaRel";
        #endregion

        #region AdBlock Brand Name
        /// <summary>
        /// The JSON key follows the property name exactly as written, so renaming this property
        /// changes which key is read.
        /// </summary>
        public string AdlbockBrandName { get; set; } = "ZensaRelAdblock";
        public string AdblockBrandDisplayName { get; set; } = "ZensaRel Adblock";
        public string AdblockBrandUrl { get; set; }
        #endregion

        #region Browser Brand Name
        public string BrowserBrandName { get; set; }
        public string BrowserBrandDisplayName { get; set; }
        public string BrowserBrandUrl { get; set; }
        #endregion

        #region Cleaner Brand Name
        public string CleanerBrandName { get; set; } = "ZensaRelCleaner";
        public string CleanerBrandDisplayName { get; set; } = "ZensaRel Cleaner";
        public string CleanerBrandUrl { get; set; }
        #endregion

        #region Coupon Brand Name
        public string CouponBrandName { get; set; } = "ZensaRelCoupon";
        public string CouponBrandDisplayName { get; set; } = "ZensaRel Coupon";
        public string CouponBrandUrl { get; set; }
        #endregion

        #region Drive Brand Name
        public string DriveBrandName { get; set; } = "ZensaRelDrive";
        public string DriveBrandDisplayName { get; set; } = "ZensaRel Drive";
        public string DriveBrandUrl { get; set; }
        #endregion

        #region Identity
        public string IdentityBrandDisplayName { get; set; } = "ZensaRel Identity";
        /// <summary>
        /// The {0} placeholder appears twice. For example, string.Format with "|" yields "ZensaRel
        /// |Identity|".
        /// </summary>
        public string IdentityBrandDisplayNameSwishFormatText { get; set; } = "ZensaRel {0}Identity{0}";
        #endregion

        #region Password Brand Name
        public string PasswordBrandName { get; set; } = "ZensaRelPassword";
        public string PasswordBrandDisplayName { get; set; } = "ZensaRel Password";
        public string PasswordBrandUrl { get; set; }
        #endregion

        #region WebShield Brand Name
        public string WebShieldBrandName { get; set; } = "ZensaRelWebShield";
        public string WebShieldBrandDisplayName { get; set; } = "ZensaRel WebShield";
        public string WebShieldBrandUrl { get; set; }
        #endregion

        #region VPN
        public string VpnBrandName { get; set; } = "ZensaRelVpn";
        public string VpnBrandDisplayName{ get; set; } = "ZensaRel VPN";
        public string VpnBrandUrl{ get; set; }
        #endregion

        #region Gui
        /// <summary>
        /// This is recomputed on each read from Config.Instance, so it follows whatever BrandName
        /// was loaded.
        /// </summary>
        [JsonIgnore]
        public static string GuiExecutableName => Config.Instance.BrandName + StringLookup.GetExecutableExtension();

        [JsonIgnore]
        public static string PasswordExecutableName => Config.Instance.PasswordBrandName + StringLookup.GetExecutableExtension();
        #endregion

        #region Chrome/Edge/Opera
        #region AdBlock
        public string AdblockChromeExtensionId { get; set; }
        public string AdblockEdgeExtensionId { get; set; }
        public string AdblockOperaExtensionId { get; set; }
        #endregion

        #region Coupon
        public string CouponChromeExtensionId { get; set; }
        public string CouponEdgeExtensionId { get; set; }
        public string CouponOperaExtensionId { get; set; }
        #endregion

        #region Password
        public string PasswordChromeExtensionId { get; set; }
        public string PasswordEdgeExtensionId { get; set; }
        public string PasswordOperaExtensionId { get; set; }
        #endregion

        #region WebShield
        public string WebShieldChromeExtensionId { get; set; }
        public string WebShieldEdgeExtensionId { get; set; }
        public string WebShieldOperaExtensionId { get; set; }
        #endregion
        #endregion Chrome/Edge/Opera
        #endregion Serialized Properties

        #region Dashboard
        /// <summary>
        /// These sit outside the Serialized Properties region but have no JsonIgnore, so they are
        /// read from JSON like the others.
        /// </summary>
        public string DashboardManageDevicesLink { get; set; }
        public string DashboardProductsIdentityLink { get; set; }
        public string DashboardProductsPasswordLink { get; set; }
        public string DashboardProductsVpnLink { get; set; }
        #endregion Dashboard

        #region HelpUrl
        /// <summary>
        /// String concatenation treats null as empty, so if BrandUrl is not set the result is the
        /// prefix alone.
        /// </summary>
        [JsonIgnore]
        public static string HelpUrl => StringLookup.GetHelpUrlPrefix() + Config.Instance.BrandUrl;
        #endregion HelpUrl

        /// <summary>
        /// The file is expected directly in the application directory, under the name fixed by
        /// FileName.
        /// </summary>
        public static string FilePath => Path.Combine(AppInfo.AppDirectory, FileName);

        #region Installer
        /// <summary>
        /// Like the dashboard links, these are serialized even though they appear after that region
        /// ends.
        /// </summary>
        public bool InstallerSuggestWebShieldForUnsupportedPlatform { get; set; }
        public string InstallPackageName { get; set; }
        #endregion

        #region Load/Save
        /// <summary>
        /// This is a pass-through hook: the loaded text goes on to deserialization unchanged.
        /// </summary>
        protected override string CustomDeserializeStep(string source)
        {
            return source;
        }

        protected override string CustomSerializeStep(string source)
        {
            // Any attempt to save fails here, which keeps the loaded brand settings fixed.
            throw new InvalidOperationException(StringLookup.GetSerializeNotSupportedMessage());
        }

        /// <summary>
        /// Loading uses FilePath, the config file name combined with the application directory.
        /// </summary>
        protected override string GetLoadPath()
        {
            return Config.FilePath;
        }
        #endregion
    }
}
