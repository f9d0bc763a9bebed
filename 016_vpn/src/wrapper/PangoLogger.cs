using UnifiedSDK.Core.Model;
using UnifiedSDK.Core.Model.Enums;
using Utilizr.Logging;

namespace vpn.wrapper
{
    /// <summary>
    /// Passes the SDK's own log lines into the app log.
    /// </summary>
    public class PangoLogger : ILogger
    {
        private const string LOG_CAT = "pango_sdk";

        public void Write(LogLevel level, string message)
        {
            switch (level)
            {
                case LogLevel.Error:
                    Log.Error(LOG_CAT, message);
                    break;
                case LogLevel.Debug:
                    // The message is passed as the argument to "{0}", so braces in SDK text are
                    // not read as placeholders.
                    Log.Debug(LOG_CAT, "{0}", message);
                    break;
                // Every other level is logged as Info.
                default:
                    Log.Info(LOG_CAT, message);
                    break;
            }
        }
    }
}
