/*
 * Carries the single email address sent to unsubscribe, under the JSON key email.
 */
using Newtonsoft.Json;

namespace DorveNia.Api.Requests
{
    public class DataBreachUnsubscribeDto
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        public DataBreachUnsubscribeDto(string email)
        {
            Email = email;
        }
    }
}
