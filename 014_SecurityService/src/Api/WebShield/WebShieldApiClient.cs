using Utilizr.Rest.Client;

namespace Api.WebShield
{
    /// <summary>
    /// REST client of the web shield backend (safelist updates and blocked-page reports). Every
    /// request carries the app version, the account id and whether the account is paid.
    /// </summary>
    public class WebShieldApiClient : AbstractRestClient
    {
        private readonly object _paramsLock = new object();
        private readonly Version _appVersion;
        private bool _isPaid;
        private string _userId;

        public WebShieldApiClient(string serviceUrl, Version appVersion, bool isPaid, string userId)
            : base(serviceUrl, $"SecurityService/{appVersion}")
        {
            _appVersion = appVersion;
            _isPaid = isPaid;
            _userId = userId;
        }

        /// <summary>
        /// Called when the account changes, so later requests carry the new values.
        /// </summary>
        public void UpdateApiClientParams(bool isPaid, string userId)
        {
            lock (_paramsLock)
            {
                _isPaid = isPaid;
                _userId = userId;
            }
        }

        protected override void ApplyClientSpecificHeaders(Dictionary<string, string> headers, IApiRequest requestObj, string postData)
        {
            lock (_paramsLock)
            {
                headers["X-App-Version"] = _appVersion?.ToString() ?? string.Empty;
                headers["X-User-Id"] = _userId ?? string.Empty;
                headers["X-User-Paid"] = _isPaid ? "1" : "0";
            }
        }
    }
}
