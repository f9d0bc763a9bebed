/*
 * View model for an add-on feature. It identifies the add-on by key and plan code and reports
 * owned, expired and recently-ordered state. It also offers upgrade, expiry, pending-order and
 * post-purchase hooks, and takes its tier restrictions from IRestrictedViewModel.
 */
using GUI.Util;

namespace GUI.ViewModel.Home;

public interface IAddonViewModel : IRestrictedViewModel
{
    string AddonKey { get; }

    string AddonRealPlanCode { get; }

    bool HasAddon { get; }

    bool HasAddonExpired { get; }
    bool HasOrderedAddonWithin24Hours { get; }

    string InAppPurchaseBackgroundSvg { get; }

    SS_URL_ORIGIN Origin { get; }

    void ShowInAppUpgrade();

    void ShowPremiumFeatureUpgrade(SS_URL_ORIGIN origin);

    void ShowAddonExpired();

    void ShowOrderPending();

    void SuccessfulAddonPurchaseHook();
}
