/*
 * Logs in by posting an encrypted email and password to v1/authenc and reading back an API token.
 * GenerateEncryptedPayload must run before the request is sent or logged, because it is the only
 * place Body and RequestDto are set. PostProcessing copies the returned token and email onto an
 * SSApiClient. The logging overrides mask the payload and the token.
 */
using System.Security;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Utilizr.Crypto;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Rest.Client;
using RestSharp;
using System.Net;

namespace DorveNia.Api.Requests
{
    public class AuthEncRequestDto : IRequestDto<AuthEncRequestDto>
    {
        [JsonProperty("payload")]
        public string Payload { get; set; }

        public AuthEncRequestDto(string payload)
        {
            Payload = payload;
        }

        public AuthEncRequestDto Clone()
            => (AuthEncRequestDto)this.MemberwiseClone();
    }

    public class AuthEncRequest : ApiRequest<BaseResponse<AuthEncResponse>>
    {
        public AuthEncRequestDto RequestDto { get; private set; }

        public override string Endpoint { get; } = "v1/authenc";

        public override Method Method { get; } = Method.Post;

        public AuthEncRequest()
            : base()
        {
        }

        public void GenerateEncryptedPayload(string email, string password, string key)
        {
            // The credentials are serialized as {"email":...,"password":...} and encrypted in CBC
            // mode with the given key; the IV used comes back through the out parameter.
            var encryptedEmailPassword = AES.Encrypt(
                Newtonsoft.Json.JsonConvert.SerializeObject(new PayloadInput()
                {
                    email = email,
                    password = password
                }), key,
                out byte[] iv,
                CipherMode.CBC,
                16, 128);

            // The IV comes first and the ciphertext follows, so the two can be split by the IV
            // length; e.g. a 16-byte IV and 32 bytes of ciphertext give a 48-byte buffer, which is
            // 64 Base64 characters.
            byte[] combinedIvCt = new byte[iv.Length + encryptedEmailPassword.Length];
            System.Array.Copy(iv, combinedIvCt, iv.Length);
            System.Array.Copy(encryptedEmailPassword, 0, combinedIvCt, iv.Length, encryptedEmailPassword.Length);

            Body = RequestDto = new AuthEncRequestDto(System.Convert.ToBase64String(combinedIvCt));
        }

        protected void PostProcessing(BaseResponse<AuthEncResponse> response, SSApiClient client)
        {
            Log.Info("API token from endpoint authenc " + Mask);

            client.Token = response.Result.Token.ToSecureString() ?? new SecureString();
            // The client's email is only overwritten when the response carries one; otherwise it
            // keeps its previous address and an error is logged.
            if (!response.Data.User.Email.IsNullOrEmpty())
            {
                client.EmailAddress = response.Data.User.Email;
            }
            else
            {
                Log.Error("AuthEnc", "Response doesn't contain the email");
            }
        }

        public override object GetObjectForRequestLogging()
        {
            // Clones before masking, so the Body that is sent keeps the real payload; the cast
            // needs Body to have been set by GenerateEncryptedPayload.
            var masked = ((AuthEncRequestDto)Body).Clone();
            masked.Payload = Mask;
            return masked;
        }

        public override BaseResponse<AuthEncResponse> GetObjectForResponseLogging()
        {
            var masked = base.GetObjectForResponseLogging();
            masked.Result.Token = Mask;
            return masked;
        }

        public override string GetCustomApiExceptionDescriptionOnUnsuccessfulStatusCode(HttpStatusCode statusCode, BaseResponse<AuthEncResponse> response)
        {
            // Joins the server's message texts into the error description; a null response or an
            // empty message list yields null.
            return SSApiClient.GetStandardErrorMessage(response?.Messages);
        }
    }

    public class PayloadInput
    {
        [JsonProperty("email")]
        public string email { get; set; }
        [JsonProperty("password")]
        public string password { get; set; }
    }




    public class AuthEncResponse
    {
        [JsonProperty("token")]
        public string Token { get; set; } = string.Empty;
    }
}
