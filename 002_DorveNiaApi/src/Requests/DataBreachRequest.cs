/*
 * POSTs an email and a language to look up data breaches, and receives a last breach id plus a
 * list of breach records. Each record gives the breach's title, domain, logo path, description,
 * dates as both text and timestamps, count and data classes. It also carries flags for whether the
 * user is affected, whether the breach is sensitive and whether passwords were exposed.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class DataBreachDto
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        public DataBreachDto(string email, string language)
        {
            Email = email;
            Language = language;
        }
    }

    public class DataBreachRequest : ApiRequest<BaseResponse<DataBreachResponse>>
    {
        public override string Endpoint { get; } = CryptoX.Aes.Decrypt("h8m55xBh1Lh97mcz4lMvZrslfoAiMbWvOfQb9cX40to3Bofngpynr+7m+UEJ/6bO", "98ff2857e851f965ec30d4ed45824f0b2cbfceb950f8ddaf1b28dd5c50f0c6f2", "5971150d22e5e0187dd28510730f0c33");
        public override Method Method { get; } = Method.Post;

        public DataBreachRequest(string email, string language) : base(null)
        {
            Body = new DataBreachDto(email, language);
        }
    }

    public class DataBreachResponse
    {
        [JsonProperty("lastBreachId")]
        public long LastBreachId { get; set; }

        /// <summary>
        /// Initialised empty, so a reply lacking the breaches field still yields a list.
        /// </summary>
        [JsonProperty("breaches")]
        public List<DataBreachResponseItem> Breaches { get; set; } = new List<DataBreachResponseItem>();
    }

    public class DataBreachResponseItem
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("logoPath")]
        public string LogoPath { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("domain")]
        public string Domain { get; set; }

        /// <summary>
        /// Each date comes twice, as received text and as a numeric timestamp; nothing here
        /// converts one into the other.
        /// </summary>
        [JsonProperty("breachDate")]
        public string BreachDate { get; set; }

        [JsonProperty("breachTimestamp")]
        public long BreachTimestamp { get; set; }

        [JsonProperty("addedDate")]
        public string AddedDate { get; set; }

        [JsonProperty("addedTimestamp")]
        public long AddedTimestamp { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("pwnCount")]
        public int PwnCount { get; set; }

        /// <summary>
        /// Defaults to an empty array, so a missing dataClasses field does not leave it null; note
        /// that the JSON name is plural while the property name is not.
        /// </summary>
        [JsonProperty("dataClasses")]
        public string[] DataClass { get; set; } = Array.Empty<string>();

        [JsonProperty("userIsAffected")]
        public bool UserIsAffected { get; set; }

        [JsonProperty("sensitive")]
        public bool Sensitive { get; set; }

        [JsonProperty("hasPasswords")]
        public bool HasPasswords { get; set; }

        [JsonProperty("breachType")]
        public string BreachType { get; set; }
    }
}
