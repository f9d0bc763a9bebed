/*
 * Enumerates fifteen pill kinds with implicit values, so inserting a member shifts the integer
 * value of every member after it.
 */
namespace GUI.Controls
{
    public enum PillType
    {
        Extension,
        ExtensionDetected,
        Web,
        New,
        Active,
        Upgrade,
        Expired,
        QuarantinedMalware,
        DeletedMalware,
        Discount,
        OrderFailed,
        ProcessFailed,
        ReenableAutoRenew,
        SubscriptionVerified,
        QuarantineNewThreats
    }
}
