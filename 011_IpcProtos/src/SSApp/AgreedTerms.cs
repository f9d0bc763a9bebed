using System;
using DorveNia.Api;

namespace Ipc.Protos.SSApp
{
    /// <summary>
    /// What the user was shown and ticked before a purchase: the terms text, where it was shown and
    /// when it was shown, checked and unchecked (unix seconds). The deltas are the seconds from
    /// showing to submitting and to the last check/uncheck; they are sent to the account service.
    /// </summary>
    public sealed partial class AgreedTerms
    {
        private static long NowUnix => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public static AgreedTerms CreateWinStandardTerms(string location, string text)
        {
            return new AgreedTerms
            {
                Location = location ?? string.Empty,
                Text = text ?? string.Empty,
                ShownTimestamp = NowUnix
            };
        }

        public void SetCheckTimestamp(bool isChecked)
        {
            if (isChecked)
                CheckedTimestamp = NowUnix;
            else
                UncheckedTimestamp = NowUnix;
        }

        /// <summary>
        /// DeltaShown is the seconds the terms have been on screen; DeltaChecked and DeltaUnchecked
        /// are the seconds from showing to the last check and uncheck, left unset when that never
        /// happened.
        /// </summary>
        public void SetDeltas()
        {
            DeltaShown = (int)(NowUnix - ShownTimestamp);

            if (CheckedTimestamp > 0)
                DeltaChecked = (int)(CheckedTimestamp - ShownTimestamp);
            else
                ClearDeltaChecked();

            if (UncheckedTimestamp > 0)
                DeltaUnchecked = (int)(UncheckedTimestamp - ShownTimestamp);
            else
                ClearDeltaUnchecked();
        }

        public TermsDto ToApiTerms()
        {
            return new TermsDto(Text, Location)
            {
                DeltaShown = DeltaShown,
                DeltaChecked = HasDeltaChecked ? DeltaChecked : null,
                DeltaUnchecked = HasDeltaUnchecked ? DeltaUnchecked : null
            };
        }
    }
}
