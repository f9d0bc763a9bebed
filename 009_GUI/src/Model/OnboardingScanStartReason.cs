/*
 * Records why an onboarding scan started: a user action, a post-setup timeout, or the account
 * type.
 */
namespace GUI.Model;

public enum OnboardingScanStartReason
{
    UserInitiated,
    TimedOutPostSetup,
    AccountType
}
