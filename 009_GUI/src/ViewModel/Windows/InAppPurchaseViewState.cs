/*
 * Five display states for an in-app purchase view, from splash to order result.
 */
namespace GUI.ViewModel.Windows
{
    public enum InAppPurchaseViewState
    {
        Splash,
        ProcessingPayment,
        PurchaseComplete,
        OrderPending,
        OrderFailed
    }
}
