/*
 * Protection item states, which separate partial enablement and expiry from plain on or off, plus
 * Unknown.
 */
namespace GUI.Model;

public enum StatusProtectionItemState
{
    Enabled,
    PartiallyEnabled,
    Disabled,
    Expired,
    Unknown
}
