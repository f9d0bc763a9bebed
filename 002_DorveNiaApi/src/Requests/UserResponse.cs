using System;
using Newtonsoft.Json;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// The account section the server may attach to any response (data.user).
    /// </summary>
    public class UserResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("displayEmail")]
        public string DisplayEmail { get; set; }

        [JsonProperty("isLicenced")]
        public bool IsLicenced { get; set; }

        [JsonProperty("tpwConfigured")]
        public bool TpwConfigured { get; set; }

        [JsonProperty("isChildAccount")]
        public bool IsChildAccount { get; set; }

        /// <summary>
        /// Reads 0 when absent.
        /// </summary>
        [JsonProperty("childAccountCount")]
        public long ChildAccountCount { get; set; }

        [JsonProperty("childDomain")]
        public string ChildDomain { get; set; }

        /// <summary>
        /// A missing id reads as 0, which NotificationRequest would still put in its path.
        /// </summary>
        [JsonProperty("notificationId")]
        public long NotificationId { get; set; }

        [JsonProperty("emailBouncedPendingUpdate")]
        public bool EmailBouncedPendingUpdate { get; set; }

        /// <summary>
        /// Not nullable, so a missing created date reads as DateTime.MinValue.
        /// </summary>
        [JsonProperty("created")]
        public DateTime Created { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("groupUser")]
        public bool GroupUser { get; set; }

        [JsonProperty("verified")]
        public bool Verified { get; set; }
    }
}
