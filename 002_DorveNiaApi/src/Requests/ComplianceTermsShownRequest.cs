/*
 * Records that a terms text was shown by POSTing its hash together with the location and the text
 * itself. The reply has the same string-only shape as the checked and submitted replies, with
 * shown, checked, unchecked and submitted fields alongside hash, location and text.
 */
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
  public class ComplianceTermsShownDto
  {
    [JsonProperty("hash")]
    public string Hash { get; set; }

    [JsonProperty("location")]
    public string Location { get; set; }

    [JsonProperty("text")]
    public string Text { get; set; }

    /// <summary>
    /// The text is sent as given along with its hash; nothing here checks that the hash matches the
    /// text.
    /// </summary>
    public ComplianceTermsShownDto(string hash, string location, string text)
    {
      Hash = hash;
      Location = location;
      Text = text;
    }
  }

  public class ComplianceTermsShownRequest : ApiRequest<BaseResponse<ComplianceTermsShownResponse>>
  {
    /// <summary>
    /// The endpoint is computed in the getter, so it is rebuilt on each access.
    /// </summary>
    public override string Endpoint
    {
      get
      {
        return CryptoX.Aes.Decrypt("Y0BFD4FU3TxdUhER1JbfozsH2j8eQoaMC+G7KFgq5aTyJeUZSho66koThYhF76GM", "ab18b78873fac17463b14c281dec238a5a6f6ea5fdc8caa1aa8ea1fd4e225fa4", "33602d41c5b4291d112f8b9bc05af9bc");
      }
    }

    public override Method Method { get; } = Method.Post;

    public ComplianceTermsShownRequest(string hash, string location, string text) : base(null)
    {
      Body = new ComplianceTermsShownDto(hash, location, text);
    }
  }

  public class ComplianceTermsShownResponse
  {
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
