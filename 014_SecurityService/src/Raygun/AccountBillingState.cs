using HelperClient;

namespace SecurityService.Raygun.Users
{
    /// <summary>
    /// The billing state that reports and metrics attach to the current user.
    /// </summary>
    public static class AccountBillingState
    {
        /// <summary>
        /// Signed out gives NotAuthed. Otherwise a paid account is Paid; a plan whose expiry lies in
        /// the past is an expired trial or an expired paid plan (by its evaluation length); an
        /// evaluation still running is Trial; everything else is Free.
        /// </summary>
        public static UserPropertyBillingStatusEnum GetAnalyticsBillingState(this Ipc.Protos.SSApp.Account account, bool isLoggedIn)
        {
            if (!isLoggedIn)
            {
                return UserPropertyBillingStatusEnum.NotAuthed;
            }

            if (account.IsPaid)
            {
                return UserPropertyBillingStatusEnum.Paid;
            }

            bool isEvaluation = account.IsEvaluationTrial;
            if (account.IsExpired)
            {
                return isEvaluation ? UserPropertyBillingStatusEnum.ExpiredTrial : UserPropertyBillingStatusEnum.ExpiredPaid;
            }

            return isEvaluation ? UserPropertyBillingStatusEnum.Trial : UserPropertyBillingStatusEnum.Free;
        }
    }
}
