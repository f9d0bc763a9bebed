/*
 * Two states, 1 and 2, serialized as "not_authed" and "authed"; 0 has no member.
 */
using System.Runtime.Serialization;
namespace HelperClient;

public enum UserPropertyAuthedEnum
{
    [EnumMember(Value = "not_authed")]
    NotAuthed = 1,

    [EnumMember(Value = "authed")]
    Authed = 2
}
