/*
 * User id and billing status attached to each queued event. Copy gives each event its own
 * snapshot, and SameStatus compares both fields so the queue starts a new batch whenever either
 * one changes.
 */
using System;
using HelperClient;
using Newtonsoft.Json;

namespace metric_geezer
{
    [Serializable]
    internal class MetricUserStatus
    {
        [JsonProperty("id")]
        public int UserId { get; set; }

        [JsonProperty("b_status")]
        public UserPropertyBillingStatusEnum BillingStatus { get; set; }

        public MetricUserStatus Copy()
        {
            return new MetricUserStatus()
            {
                UserId = this.UserId,
                BillingStatus = this.BillingStatus
            };
        }

        public bool SameStatus(MetricUserStatus status)
        {
            return (status.BillingStatus == this.BillingStatus && status.UserId == this.UserId);
        }
    }
}
