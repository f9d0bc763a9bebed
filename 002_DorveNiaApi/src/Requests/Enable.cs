/*
 * Accepts auto-renewal by posting the hash and the agreed terms to v1/V11/trialaccept; the
 * response holds a single result flag.
 */
using Newtonsoft.Json;
using RestSharp;
using DorveNia.Api;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests;

public class AutoRenewalEnableRequestDto : IRequestDto<AutoRenewalEnableRequestDto>
{
    [JsonProperty("hash")]
    public string? Hash { get; set; }

    [JsonProperty("terms")]
    public TermsDto? Terms { get; set; }

    public AutoRenewalEnableRequestDto(string hash, TermsDto agreedTerms)
    {
        Hash = hash;
        Terms = agreedTerms;
    }

    public AutoRenewalEnableRequestDto Clone()
        => (AutoRenewalEnableRequestDto)MemberwiseClone();
}

public class AutoRenewalEnableRequest : ApiRequest<BaseResponse<AutoRenewalEnableResponse>>
{
    public override string Endpoint
        => "v1/V11/trialaccept";

    public override Method Method => Method.Post;

    public AutoRenewalEnableRequestDto RequestDto { get; }

    public AutoRenewalEnableRequest(string hash, TermsDto agreedTerms)
        : base()
    {
        // Body and RequestDto point at the same object, and that object is what gets serialized
        // and sent.
        Body = RequestDto = new AutoRenewalEnableRequestDto(hash, agreedTerms);
    }

    public override object GetObjectForRequestLogging()
    {
        // MemberwiseClone copies shallowly, so masking Hash on the clone leaves the sent body
        // intact, while the Terms object stays shared with it.
        var logDto = RequestDto.Clone();
        logDto.Hash = Mask;
        return logDto;
    }
}

public class AutoRenewalEnableResponse
{
    [JsonProperty("result")]
    public bool Result { get; set; }
}
