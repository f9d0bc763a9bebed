/*
 * Read-only value recording whether web shield can be enabled, whether the account is paid, and an
 * optional account id, all set by the constructor.
 */
namespace AntivirusLibrary.WebShield
{
    public struct WebShieldPermissionsInfo
    {
        public bool CanEnable { get; }

        public bool IsPaid { get; }
        public string? AccountId { get; }
        public WebShieldPermissionsInfo(bool canEnable, bool isPaid, string? accountId)
        {
            CanEnable = canEnable;
            IsPaid = isPaid;
            AccountId = accountId;
        }
    }
}
