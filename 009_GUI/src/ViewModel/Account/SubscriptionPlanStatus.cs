namespace GUI.ViewModel.Account;

/// <summary>
/// default(SubscriptionPlanStatus) is Paid.
/// </summary>
public enum SubscriptionPlanStatus
{
    Paid,
    Upgrade,
    Expired
}
