using System;
using System.Collections.Generic;

namespace MibeRex.Common
{
    /// <summary>
    /// Controls Web scanning. 
    /// Use <see cref="MibeRex.Common.SdkFactory.CreateNetGuard"/> to create an object of this interface.
    /// </summary>
    public interface INetGuard
    {
        /// <summary>
        /// Event triggered when protection status is changed.
        /// </summary>
        event EventHandler<ProtectionStatus> StatusChanged;

        /// <summary>
        /// Event triggered when URL is blocked because of domain is on the blacklist.
        /// </summary>
        event EventHandler<InfoOnDomainBlacklisted> OnDomainBlocked;

        /// <summary>
        /// Event triggered when malware has been detected.
        /// </summary>
        event EventHandler<InfoOnFileDetected> OnFileDetected;

        /// <summary>
        /// Event triggered when URL is blocked because of website category.
        /// </summary>
        event EventHandler<InfoOnWebContentCategoryMatch> OnWebContentCategoryMatch;

        /// <summary>
        /// Event triggered when URL is blocked because of unrecognized website certificate.
        /// </summary>
        event EventHandler<InfoOnInvalidCertificate> OnInvalidCertificate;

        /// <summary>
        /// Sets block page where the IP addresses are blocked because of domain is on the blacklist.
        /// </summary>
        string DomainBlockPage { set; }

        /// <summary>
        /// Sets block page where the IP addresses are blocked because of malware has been detected.
        /// </summary>
        string MalwareBlockPage { set; }

        /// <summary>
        /// Sets block page where the IP addresses are blocked because of website category.
        /// </summary>
        string CategoryBlockPage { set; }

        /// <summary>
        /// Gets or sets a value indicating whether TLS Proxy is enabled or disabled.
        /// </summary>
        bool IsTlsProxyEnabled { get; set; }

        /// <summary>
        /// Enables web protection.
        /// </summary>
        void StartProtection();

        /// <summary>
        /// Disables web protection.
        /// </summary>
        void StopProtection();

        /// <summary>
        /// Gets indication whether web protection is active.
        /// </summary>
        /// <returns><b>true</b> if web protection is active; otherwise <b>false</b>.</returns>
        bool IsActive();

        /// <summary>
        /// Gets permitted domains.
        /// </summary>
        /// <returns>Collection of permitted domains as strings.</returns>
        IList<string> ListPermittedDomains();

        /// <summary>
        /// Adds a domain to the permitted domains.
        /// </summary>
        /// <param name="domain">Domain name.</param>
        void AddPermittedDomain(string domain);

        /// <summary>
        /// Removes a domain from the permitted domains.
        /// </summary>
        /// <param name="domain">Domain name.</param>
        void RemovePermittedDomain(string domain);

        /// <summary>
        /// Gets permitted URLs.
        /// </summary>
        /// <returns>Collection of permitted URLs as strings.</returns>
        IList<string> ListPermittedUrls();

        /// <summary>
        /// Adds an URL to the permitted URLs.
        /// </summary>
        /// <param name="url">URL.</param>
        void AddPermittedUrl(string url);

        /// <summary>
        /// Removes an URL from the permitted URLs.
        /// </summary>
        /// <param name="url">URL.</param>
        void RemovePermittedUrl(string url);

        /// <summary>
        /// Enables backend URL analysis on local URL detections. This will check if URL is detected as component of a malicious artifact. HTML content of the URL
        /// is going to be sent over to the backend for scanning based on the heuristics.
        /// </summary>
        /// <param name="enabled">The parameter defining if the analysis will be enabled</param>
        void EnableBackendUrlAnalysis(bool enabled);
    }
}
