/*
 * Numbers each core technology from 1 and gives it the lowercase string that EnumMember-aware
 * serializers write instead of the member name.
 */
using System.Runtime.Serialization;
namespace HelperClient;

public enum CoreTechnologyEnum
{
    [EnumMember(Value = "av")]
    Av = 1,

    [EnumMember(Value = "vpn")]
    Vpn = 2,

    [EnumMember(Value = "adblock")]
    Adblock = 3,

    [EnumMember(Value = "cleaner")]
    Cleaner = 4,

    [EnumMember(Value = "password")]
    Password = 5,

    [EnumMember(Value = "sdk")]
    Sdk = 6,

    [EnumMember(Value = "integration")]
    Integration = 7
}
