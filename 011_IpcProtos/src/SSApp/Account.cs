using System;

namespace Ipc.Protos.SSApp
{
    /// <summary>
    /// The account kinds derived from the plan fields. Expires and Created are unix seconds. An
    /// evaluation has an EvaluationLength above 0; a paid plan has a plan code; every other account
    /// is a free account.
    /// </summary>
    public sealed partial class Account
    {
        /// <summary>Ending of the e-mail address of an account made by an anonymous sign-up.</summary>
        public const string AutoSignupEmailDomain = "@autosignup.invalid";

        private const long SixtyDaysSeconds = 60L * 24 * 60 * 60;

        private static long NowUnix => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public bool IsAnonymousEmailAccount =>
            !string.IsNullOrEmpty(Email) && Email.EndsWith(AutoSignupEmailDomain, StringComparison.InvariantCultureIgnoreCase);

        /// <summary>True once the plan's expiry time has passed; an unset expiry (0) never expires.</summary>
        public bool IsExpired => Expires > 0 && Expires < NowUnix;

        public bool IsEvaluationTrial => EvaluationLength > 0;

        public bool IsPaid => !IsEvaluationTrial && !string.IsNullOrEmpty(PlanCode);

        public bool IsFreeScanTrial => !IsPaid && !IsEvaluationTrial;

        public bool IsFreeOrEvaluation => IsFreeScanTrial || IsEvaluationTrial;

        public bool IsPaidAndNotExpired => IsPaid && !IsExpired;

        public bool IsExpiredPaidUser => IsPaid && IsExpired;

        public bool IsEvaluationTrialAndNotExpired => IsEvaluationTrial && !IsExpired;

        public bool IsExpiredEvaluation => IsEvaluationTrial && IsExpired;

        public bool IsExpiredEvaluationOver60Days => IsExpiredEvaluation && Expires < NowUnix - SixtyDaysSeconds;

        /// <summary>A free account created more than 60 days ago.</summary>
        public bool IsFreeAccountOver60Days => IsFreeScanTrial && Created > 0 && Created < NowUnix - SixtyDaysSeconds;
    }
}
