using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Clone is shallow, so the copy shares its TermsDto with the original. Only replacing
    /// top-level values such as Token leaves the original untouched.
    /// </summary>
    public class PurchaseAddonDto : IRequestDto<PurchaseAddonDto>
    {
        [JsonProperty("plancode")]
        public string PlanCode { get; set; }

        /// <summary>
        /// Named Token in C# but sent as requestPurchaseToken.
        /// </summary>
        [JsonProperty("requestPurchaseToken")]
        public string Token { get; set; }

        [JsonProperty("terms")]
        public TermsDto Terms { get; set; }

        public PurchaseAddonDto(string planCode, string token, TermsDto terms)
        {
            PlanCode = planCode;
            Token = token;
            Terms = terms;
        }

        public PurchaseAddonDto Clone()
            => (PurchaseAddonDto)MemberwiseClone();
    }

    /// <summary>
    /// Buys an add-on with the purchase token that AddonPurchaseTokenRequest gave.
    /// </summary>
    public class PurchaseAddonRequest : ApiRequest<BaseResponse<PurchaseAddonResponse>>
    {
        public PurchaseAddonDto RequestDto { get; }

        public override string Endpoint { get; } = "v1/plan/addonpurchase";

        public override Method Method => Method.Post;

        public PurchaseAddonRequest(string planCode, string token, TermsDto agreedTerms)
            : base()
        {
            // The same object is both Body and RequestDto, so editing RequestDto edits the body
            // object.
            Body = RequestDto = new PurchaseAddonDto(planCode, token, agreedTerms);
        }

        public override object GetObjectForRequestLogging()
        {
            // A clone is masked, so the real token stays in RequestDto. Terms is shared and must
            // not be edited here.
            var clone = RequestDto.Clone();
            clone.Token = Mask;
            return clone;
        }
    }

    public class PurchaseAddonResponse
    {
        [JsonProperty("result")]
        public bool Result { get; set; }

        [JsonProperty("orderId")]
        public long OrderId { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("vat")]
        public double Vat { get; set; }

        [JsonProperty("totalPrice")]
        public double TotalPrice { get; set; }

        [JsonProperty("descriptor")]
        public string Descriptor { get; set; }

        [JsonProperty("supportLink")]
        public string SupportLink { get; set; }

        [JsonProperty("supportMailLink")]
        public string SupportMailLink { get; set; }

        [JsonProperty("liveChatLink")]
        public string LiveChatLink { get; set; }
    }
}
