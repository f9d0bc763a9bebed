/*
 * Lists subscribed email addresses with a GET that has no body. Each item gives the address, its
 * verification state as text and the time of its most recent breach.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class DataBreachSubscribedEmailsRequest : ApiRequest<BaseResponse<DataBreachSubscribedEmailsResponse>>
    {
        public override string Endpoint { get; } = CryptoX.Aes.Decrypt("NIZIHRGivT3T3jYhwcL48wKezAUyk9pafUHVDCqKSpyVN9g04I6Lo42dFu2IV4vg", "68fca21012462d00d5a23c619b2d2ffd48ab6332a514bb3157af16f26f3c975e", "578a2badc3ad5221f26f235ec53399e7");
        public override Method Method { get; } = Method.Get;
    }

    public class DataBreachSubscribedEmailItem
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Held as a string, not a bool.
        /// </summary>
        [JsonProperty("subscriptionVerified")]
        public string SubscriptionVerified { get; set; }

        /// <summary>
        /// Nullable, so an address with no recorded breach reads as null rather than 0.
        /// </summary>
        [JsonProperty("mostRecentBreachUtc")]
        public long? MostRecentBreachUtc { get; set; }
    }

    public class DataBreachSubscribedEmailsResponse
    {
        [JsonProperty("subscribedEmails")]
        public List<DataBreachSubscribedEmailItem> SubscribedEmails { get; set; } = new List<DataBreachSubscribedEmailItem>();
    }
}
