using System.Runtime.Serialization;
namespace HelperClient;

/// <summary>
/// "not_authed" is the same serialized string as UserPropertyAuthedEnum.NotAuthed. The default 0 is
/// Unknown.
/// </summary>
public enum UserPropertyBillingStatusEnum
{
    [EnumMember(Value = "unknown")]
    Unknown = 0,

    [EnumMember(Value = "not_authed")]
    NotAuthed = 1,

    [EnumMember(Value = "free")]
    Free = 2,

    [EnumMember(Value = "trial")]
    Trial = 3,

    [EnumMember(Value = "paid")]
    Paid = 4,

    [EnumMember(Value = "suspended")]
    Suspended = 5,

    [EnumMember(Value = "cancelled")]
    Cancelled = 6,

    [EnumMember(Value = "expired_trial")]
    ExpiredTrial = 7,

    [EnumMember(Value = "expired_paid")]
    ExpiredPaid = 8
}
