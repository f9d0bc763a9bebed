namespace Ipc.Protos.DataBreach
{
    public sealed partial class DataBreachSubscribedEmail
    {
        /// <summary>
        /// A monitored address stays awaiting verification until the service has a verification
        /// value for it.
        /// </summary>
        public bool IsAwaitingVerification => string.IsNullOrEmpty(SubscriptionVerified);

        /// <summary>Nothing of a monitored address is translated, so there is nothing to redo.</summary>
        public void InvalidateLocale()
        {
        }
    }
}
