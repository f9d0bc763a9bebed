using RestSharp;
using Utilizr.Rest.Client;

namespace Api.WebShield.Requests;

/// <summary>
/// Tells the web shield backend about a page or download the engine blocked, so the browser
/// extension can show it.
/// </summary>
public class E3InAppHitCallbackRequest : ApiRequest<object>
{
    public override string Endpoint => "e3/inapphit";
    public override Method Method => Method.Post;

    public E3InAppHitCallbackRequest(E3InAppHit hit)
        : base(hit)
    {
    }
}

/// <summary>
/// Body of <see cref="E3InAppHitCallbackRequest"/>; the property names are the JSON names.
/// </summary>
public class E3InAppHit
{
    public string url { get; set; }
    public string category { get; set; }
    public bool download { get; set; }
}
