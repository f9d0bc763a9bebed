/*
 * Four flags saying which licence tiers may use a view model.
 */
namespace GUI.ViewModel;

public interface IRestrictedViewModel
{
    bool AllowedOnFree { get; }

    bool AllowedOnTrial { get; }

    bool AllowedOnExpiredTrial { get; }

    bool AllowedOnExpiredPaid { get; }
}
