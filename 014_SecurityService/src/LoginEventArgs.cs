/*
 * Defines the event argument types raised around login, logout, account creation, trial start,
 * device licence changes and upgrades to paid. Each is a small carrier whose values are fixed when
 * it is created. TrialStartedEventArgs and AccountUpgradedToPaidEventArgs derive from
 * DefaultAccountUpdateEventArgs, so a handler written for the base type can also read
 * IsSameAccount from them.
 */
namespace SecurityService
{
    public class LoginEventArgs : EventArgs
    {
        public bool PushEventToSubscribers { get; }
        public bool WasSignUp { get; }

        public LoginEventArgs(bool pushEventToSubscribers, bool wasSignUp)
        {
            PushEventToSubscribers = pushEventToSubscribers;
            WasSignUp = wasSignUp;
        }
    }

    public class LogoutEventArgs : EventArgs
    {
        public enum LogOutReason
        {
            UserAction,
            ApiError
        }

        /// <summary>
        /// Private setters mean code outside the class gets values only through the factories
        /// below. UserAction leaves Message null, so handlers should check Reason before reading
        /// it.
        /// </summary>
        public LogOutReason Reason { get; private set; }
        public string Message { get; private set; }

        public static LogoutEventArgs UserAction()
        {
            return new LogoutEventArgs
            {
                Reason = LogOutReason.UserAction
            };
        }

        public static LogoutEventArgs ApiError(string message)
        {
            return new LogoutEventArgs
            {
                Reason = LogOutReason.ApiError,
                Message = message,
            };
        }
    }
    public class CreateAccountEventArgs : EventArgs
    {
        public int TrialLength { get; }
        public bool CreatedTrialAccount { get; }
        public long Expiry { get; }

        public CreateAccountEventArgs(bool createdTrialAccount, int trialLength, long expiry)
        {
            CreatedTrialAccount = createdTrialAccount;
            TrialLength = trialLength;
            Expiry = expiry;
        }
    }

    public class DefaultAccountUpdateEventArgs : EventArgs
    {
        public bool IsSameAccount { get; }
        public DefaultAccountUpdateEventArgs(bool isSameAccount) { IsSameAccount = isSameAccount; }
    }

    public class TrialStartedEventArgs : DefaultAccountUpdateEventArgs
    {
        public int TrialLength { get; }
        /// <summary>
        /// isSameAccount is passed up to the base, where it surfaces as IsSameAccount alongside the
        /// trial length.
        /// </summary>
        public TrialStartedEventArgs(bool isSameAccount, int trialLength) : base(isSameAccount)
        {
            TrialLength = trialLength;
        }
    }

    public class DeviceLicenceChangedEventArgs : EventArgs
    {
        public bool AccountTypeChanged { get; }
        public bool UpgradedToPaid { get; }
        /// <summary>
        /// The two flags are independent, so a licence change can be reported with the account type
        /// unchanged.
        /// </summary>
        public DeviceLicenceChangedEventArgs(bool accountTypeChanged, bool upgradedToPaid)
        {
            AccountTypeChanged = accountTypeChanged;
            UpgradedToPaid = upgradedToPaid;
        }
    }

    public class AccountUpgradedToPaidEventArgs : DefaultAccountUpdateEventArgs
    {
        public bool WasFree { get; }
        public bool WasEvaluationTrial { get; }

        /// <summary>
        /// The wasTrial argument populates WasEvaluationTrial.
        /// </summary>
        public AccountUpgradedToPaidEventArgs(bool isSameAccount, bool wasFree, bool wasTrial) : base(isSameAccount)
        {
            WasFree = wasFree;
            WasEvaluationTrial = wasTrial;
        }
    }
}
