/*
 * Pairs an event with the user status snapshot taken when it was queued; the JSON names set the
 * layout of the temp file the queue saves and reloads.
 */
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json;

namespace metric_geezer
{
    [Serializable]
    internal class MetricQueueItem
    {
        [JsonProperty("evt")]
        public AppMetricSdk.Model.MpCollectPostRequestEventsInner Evt { get; set; }
        [JsonProperty("u_stat")]
        public MetricUserStatus Status { get; set; }

        public MetricQueueItem(AppMetricSdk.Model.MpCollectPostRequestEventsInner evt, MetricUserStatus userStatus)
        {
            Evt = evt;
            Status = userStatus;
        }
    }
}
