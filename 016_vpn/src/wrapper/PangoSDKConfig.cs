using System.IO;

namespace vpn.wrapper
{
    /// <summary>
    /// Where one installed copy of the VPN SDK lives and the names its engine runs under. Every
    /// name is derived from the brand, so two brands on one machine do not share pipes, services or
    /// drivers.
    /// </summary>
    public class PangoSDKConfig
    {
        public string SdkPath { get; }
        public string BrandName { get; }

        public string PangoExeName => "pangosdk.exe";
        public string PangoExePath => Path.Combine(SdkPath, PangoExeName);
        public string PangoDataFolderPath => Path.Combine(SdkPath, "data");
        public string PangoCommandPipeName => BrandName + "_cmd";
        public string PangoEventPipeName => BrandName + "_event";
        public string PangoServiceName => BrandName + "_service";
        public string NetfilterDriverName => BrandName + "_nf";

        public PangoSDKConfig(string sdkPath, string brandName)
        {
            SdkPath = sdkPath;
            BrandName = brandName;
        }
    }
}
