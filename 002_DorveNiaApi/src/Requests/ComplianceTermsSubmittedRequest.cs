/*
 * Marks a terms item as submitted by POSTing only its hash. The reply repeats the string-only
 * record used by the shown and checked calls.
 */
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
  public class ComplianceTermsSubmittedDto
  {
    [JsonProperty("hash")]
    public string Hash { get; set; }

    public ComplianceTermsSubmittedDto(string hash)
    {
      Hash = hash;
    }
  }

  public class ComplianceTermsSubmittedRequest : ApiRequest<BaseResponse<ComplianceTermsSubmittedResponse>>
  {
    /// <summary>
    /// The getter runs the decrypt call on each read instead of storing the result.
    /// </summary>
    public override string Endpoint
    {
      get
      {
        return CryptoX.Aes.Decrypt("RgjolNXO90A2t3ukkECCGSQmx+Lkw8HO/tgNf+QTMxsVx8rhZoPVabCidwekEH+q", "60dcc065f3df97f3f78c5eac593cbce2e1bb924d83dd630fc26c7df3b510e10f", "ec36dd9f8b9e5ac6becbd559c75fd4af");
      }
    }

    public override Method Method { get; } = Method.Post;

    /// <summary>
    /// The hash is the only input; a null hash is placed in the body unchanged.
    /// </summary>
    public ComplianceTermsSubmittedRequest(string hash) : base(null)
    {
      Body = new ComplianceTermsSubmittedDto(hash);
    }
  }

  public class ComplianceTermsSubmittedResponse
  {
    /// <summary>
    /// Every field, including the state markers, is typed as a string.
    /// </summary>
    [JsonProperty("hash")]
    public string Hash { get; set; }

    [JsonProperty("shown")]
    public string Shown { get; set; }

    [JsonProperty("checked")]
    public string Checked { get; set; }

    [JsonProperty("unchecked")]
    public string Unchecked { get; set; }

    [JsonProperty("submitted")]
    public string Submitted { get; set; }

    [JsonProperty("location")]
    public string Location { get; set; }

    [JsonProperty("text")]
    public string Text { get; set; }
  }
}
