/*
 * POSTs an email, a language and the last breach id already seen, and receives a new last breach
 * id together with a list of breach items. The item type is shared with the full breach lookup
 * request.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class DataBreachPollDto
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        /// <summary>
        /// Sent under the same JSON name that the reply uses for its own lastBreachId.
        /// </summary>
        [JsonProperty("lastBreachId")]
        public long LastBreachId { get; set; }

        public DataBreachPollDto(string email, string language, long lastBreachId)
        {
            Email = email;
            Language = language;
            LastBreachId = lastBreachId;
        }
    }

    public class DataBreachPollRequest : ApiRequest<BaseResponse<DataBreachPollResponse>>
    {
        public override string Endpoint { get; } = CryptoX.Aes.Decrypt("r0QzuWZ5SVLOzgiXSbIOK1ROXaNiURMh6mkPNCjMi9o8e49q28KLUx7yRf1xN2qa", "afbb030933cb5d75eaffe73feacf2e95eda791394b1d14208c4884b62bf38cd3", "9f9df7d9e04c11bc386eda8c0996c08f");
        public override Method Method { get; } = Method.Post;

        public DataBreachPollRequest(string email, string language, long lastBreachId) : base(null)
        {
            Body = new DataBreachPollDto(email, language, lastBreachId);
        }
    }

    public class DataBreachPollResponse
    {
        [JsonProperty("lastBreachId")]
        public long LastBreachId { get; set; }

        [JsonProperty("breaches")]
        public List<DataBreachResponseItem> Breaches { get; set; } = new List<DataBreachResponseItem>();
    }
}
