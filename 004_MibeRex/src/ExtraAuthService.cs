namespace MibeRex
{
    using MibeRex.Common;
    using Microsoft.Extensions.Logging;

    /// <inheritdoc/>
    public class ExtraAuthService : IExtraAuthService
    {
        private readonly ILogger<ExtraAuthService> _logger;

        /// <summary>
        /// Creates a new instance of ExtraAuthService.
        /// </summary>
        /// <param name="logger">An instance of the ExtraAuthService logger to track performance.</param>
        public ExtraAuthService(ILogger<ExtraAuthService> logger)
        {
            // A null logger is allowed here; this class only passes it on to the core calls.
            _logger = logger;
        }

        /// <inheritdoc/>
        public string GetExtraAuthMode(string companyLicense)
        {
            // The instance keeps no state of its own; each call forwards the logger and arguments
            // to the static core.
            return ExtraAuthServiceCore.GetExtraAuthMode(_logger, companyLicense);
        }

        /// <inheritdoc/>
        public ExtraAuthSignInResult SignIn(string extraAuthConfig, string userName, string password)
        {
            return ExtraAuthServiceCore.SignIn(_logger, extraAuthConfig, userName, password);
        }
    }
}
