/*
 * Licence assignment states, which tell apart having no licence before and after a check.
 */
namespace GUI.ViewModel;

public enum LicenceStates
{
    NoLicence,
    Checking,
    NoLicenceAfterCheck,
    Assigned,
    Error,
    Unknown
}
