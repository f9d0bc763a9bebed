/*
 * POSTs one email address to the data-breach subscribe endpoint and reads back a single success
 * flag.
 */
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class DataBreachSubscribeDto
    {
        /// <summary>
        /// The JSON key is emailAddress, not email as in the other breach DTOs, so any rename must
        /// keep this attribute.
        /// </summary>
        [JsonProperty("emailAddress")]
        public string Email { get; set; }

        public DataBreachSubscribeDto(string email)
        {
            Email = email;
        }
    }

    public class DataBreachSubscribeRequest : ApiRequest<BaseResponse<DataBreachSubscribeResponse>>
    {
        public override string Endpoint { get; } = CryptoX.Aes.Decrypt("WlX/qSLW1ZIgWQejMbiyGLXGqRvv8X5wDdOkWVpjGymmVMHbT5OTNmUvodOTZ7uU", "cc34a2d2ee9153f31a4efa217fe56fd8bcb2130e5fd20c3049e3640106c33f42", "9ed2c8facdc9e9d475bf45cafaed5f4b");
        public override Method Method { get; } = Method.Post;

        public DataBreachSubscribeRequest(string email) : base(null)
        {
            Body = new DataBreachSubscribeDto(email);
        }
    }

    public class DataBreachSubscribeResponse
    {
        /// <summary>
        /// Success is false when the reply omits the field.
        /// </summary>
        [JsonProperty("success")]
        public bool Success { get; set; }
    }
}
