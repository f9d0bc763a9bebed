using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Fetches the push notification with the given id, to show as a toast.
    /// </summary>
    public class NotificationRequest : ApiRequest<BaseResponse<NotificationResponse>>
    {
        public long NotificationId { get; }

        /// <summary>
        /// The id is part of the path, so each instance targets one notification. Zero or negative
        /// ids are sent as they are.
        /// </summary>
        public override string Endpoint => $"v1/notification/{NotificationId}";

        public override Method Method => Method.Get;

        public NotificationRequest(long notificationId)
            : base()
        {
            NotificationId = notificationId;
        }
    }

    /// <summary>
    /// Fields absent from the reply stay null.
    /// </summary>
    public class NotificationResponse
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("link")]
        public string Link { get; set; }

        [JsonProperty("buttonText")]
        public string ButtonText { get; set; }
    }
}
