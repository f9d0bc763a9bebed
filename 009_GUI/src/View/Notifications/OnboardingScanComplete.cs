using System.Collections.Generic;
using GUI.ViewModel;
using Utilizr.Globalisation;

namespace GUI.View.Notifications
{
    /// <summary>
    /// Tray notification shown when the onboarding scan has finished; its button opens the app.
    /// </summary>
    public class OnboardingScanComplete : AdhocTrayNotification
    {
        /// <summary>
        /// _IP chooses the singular or plural text from the count: 1 gives "1 threat was found", 3
        /// gives "3 threats were found". A count of 0 or below uses the separate no-threats text.
        /// </summary>
        public OnboardingScanComplete(MainWindowViewModel mainWindowViewModel, int malwareCount)
            : base("onboarding_scan_complete", "scan", "onboarding",
                L._I("Scan complete"),
                malwareCount > 0
                    ? L._IP("{0} threat was found", "{0} threats were found", () => malwareCount, () => L.Args(malwareCount))
                    : L._I("No threats were found"),
                L._I("View results"),
                () => mainWindowViewModel.OpenWindowAndBringIntoFocus(null, true),
                analyticsProperties: new Dictionary<string, object> { { "malware_count", malwareCount } })
        {
        }
    }
}
