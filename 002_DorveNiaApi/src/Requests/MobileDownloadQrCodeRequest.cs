using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class MobileDownloadQrCodeDto
    {
        [JsonProperty("brand")]
        public string Brand { get; set; }

        [JsonProperty("app")]
        public string App { get; set; }

        public MobileDownloadQrCodeDto(string brand, string app)
        {
            Brand = brand;
            App = app;
        }
    }

    /// <summary>
    /// Fetches the QR code that links to the download of one mobile app of a brand.
    /// </summary>
    public class MobileDownloadQrCodeRequest : ApiRequest<BaseResponse<MobileDownloadQrCodeResponse>>
    {
        public MobileDownloadQrCodeApp App { get; }

        public override string Endpoint { get; } = "v1/mobile/qrcode";

        public override Method Method => Method.Post;

        public MobileDownloadQrCodeRequest(string brandName, MobileDownloadQrCodeApp app)
            : base()
        {
            App = app;
            Body = new MobileDownloadQrCodeDto(brandName, app.ToString());
        }
    }

    public class MobileDownloadQrCodeResponse
    {
        /// <summary>
        /// The image as base64, possibly as a data URI.
        /// </summary>
        [JsonProperty("qrCode")]
        public string QrCodeBase64 { get; set; }

        /// <summary>
        /// The bare base64 of the image: without a data URI prefix or whitespace.
        /// </summary>
        public string SanitizeQrCode()
        {
            var code = QrCodeBase64 ?? string.Empty;
            var comma = code.IndexOf(',');
            if (code.StartsWith("data:") && comma >= 0)
            {
                code = code.Substring(comma + 1);
            }

            return string.Concat(code.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
