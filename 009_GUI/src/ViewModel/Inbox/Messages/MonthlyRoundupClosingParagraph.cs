/*
 * Choices of closing paragraph for the monthly roundup message; None omits the paragraph.
 */
namespace GUI.ViewModel.Inbox.Messages;

public enum MonthlyRoundupClosingParagraph
{
    ShareLicence,
    InviteFriends,
    ScheduledScanOffMajority,
    RealTimeOffMajority,
    WebShieldOffMajority,
    TwoOrMoreOff,
    None
}
