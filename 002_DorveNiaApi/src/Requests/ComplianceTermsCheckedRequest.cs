/*
 * Reports whether a terms item, identified by its hash, was checked, by POSTing the hash and a
 * flag. The reply echoes the hash along with its shown, checked, unchecked and submitted values,
 * location and text, all as strings.
 */
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
  public class ComplianceTermsCheckedDto
  {
    [JsonProperty("hash")]
    public string Hash { get; set; }

    [JsonProperty("checked")]
    public bool Checked { get; set; }

    public ComplianceTermsCheckedDto(string hash, bool isChecked)
    {
      Hash = hash;
      Checked = isChecked;
    }
  }

  public class ComplianceTermsCheckedRequest : ApiRequest<BaseResponse<ComplianceTermsCheckedResponse>>
  {
    /// <summary>
    /// The endpoint is computed in the getter, so the decrypt call runs on every read rather than
    /// once per instance.
    /// </summary>
    public override string Endpoint
    {
      get
      {
        return CryptoX.Aes.Decrypt("gL7orvWJW3XpGRpc4gRgoIk++lNIzrv1akjaJNZ0BFFwYfbmLsdUTxFWTwDYAuVq", "ccef90087a8a26cd15a7és20cb05d16d4e39e2202af78775", "3c0ede990ed311248a63386925ca9761");
      }
    }

    public override Method Method { get; } = Method.Post;

    public ComplianceTermsCheckedRequest(string hash, bool isChecked) : base(null)
    {
      // No RequestDto property is exposed; the DTO can be reached only through Body.
      Body = new ComplianceTermsCheckedDto(hash, isChecked);
    }
  }

  public class ComplianceTermsCheckedResponse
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
