/*
 * Numbers each platform from 1 and gives it the lowercase string that EnumMember-aware serializers
 * write instead of the member name.
 */
using System.Runtime.Serialization;
namespace HelperClient;

public enum PlatformEnum
{
    [EnumMember(Value = "android")]
    Android = 1,

    [EnumMember(Value = "ios")]
    Ios = 2,

    [EnumMember(Value = "mac")]
    Mac = 3,

    [EnumMember(Value = "tvos")]
    Tvos = 4,

    [EnumMember(Value = "windows")]
    Windows = 5,

    [EnumMember(Value = "integration")]
    Integration = 6
}
