using System;
using System.Globalization;

namespace Ipc.Protos.Applications
{
    public sealed partial class AppScanProgressItem
    {
        /// <summary>
        /// Install dates are shown in the registry's InstallDate form, yyyyMMdd (for example
        /// 20190109), whatever the source of the date.
        /// </summary>
        public static string StandardInstallTimeFormat(DateTime installTime)
        {
            return installTime.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }
}
