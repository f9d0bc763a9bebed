/*
 * Flag values for the kinds of change an account update can carry. Each member is a separate bit,
 * so members combine with |. Data is zero, which means no bit is set.
 */
using System;

// ReSharper disable once CheckNamespace
namespace SecurityService
{
    [Flags]
    public enum AccountUpdateType
    {
        Data = 0,
        DeviceLicenced = 1,
        Reactivated = 2,
        SwitchedFreeToTrial = 4,
        ElsaToConfigure = 8,
        TypeChanged = 16,
        UpgradedToPaid = 32,
        Expired = 64,
        AutoRenewalState = 128,
    }
}
