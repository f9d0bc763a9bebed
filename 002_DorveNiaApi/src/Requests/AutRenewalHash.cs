/*
 * Fetches an auto-renewal hash with a GET to v1/autorenewal/hash and turns it into offer details.
 * DecodeHash reads the hash as Base64-encoded UTF-8 JSON and unpacks it into
 * AutoRenewalHashResponseDto, keeping the original string in SourceHash. The DTO derives a term
 * text and a currency code from the decoded values. HasValidData tells whether those values are
 * complete enough to use.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Text;
using DorveNia.Api;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests;

public class AutoRenewalHashRequest : ApiRequest<BaseResponse<AutoRenewalHashResponse>>
{
    public override string Endpoint { get; } = "v1/autorenewal/hash";

    public override Method Method => Method.Get;

    public override BaseResponse<AutoRenewalHashResponse> GetObjectForResponseLogging()
    {
        var response = base.GetObjectForResponseLogging();
        response.Result.Hash = Mask;
        return response;
    }
}

public class AutoRenewalHashResponse
{
    [JsonProperty("hash")]
    public string? Hash { get; set; }

    public static AutoRenewalHashResponseDto? DecodeHash(string? hash)
    {
        // Null or empty input returns null without logging anything.
        if (string.IsNullOrEmpty(hash))
            return null;

        try
        {
            // Invalid Base64 or malformed JSON throws in these lines and lands in the catch, so
            // callers get either a DTO or null, never an exception.
            var bytes = Convert.FromBase64String(hash);
            var jsonString = Encoding.UTF8.GetString(bytes);
            var data = JsonConvert.DeserializeObject<AutoRenewalHashResponseDto>(jsonString);
            // JSON that deserializes to null, such as the literal null, returns null; otherwise
            // SourceHash records the exact input string.
            if (data != null)
                data.SourceHash = hash;
            return data;
        }
        catch (Exception ex)
        {
            Log.Exception(ex, "Failed to decode auto renewal hash");
            return null;
        }
    }
}

public class AutoRenewalHashResponseDto
{
    [JsonIgnore]
    public string? SourceHash { get; set; }

    [JsonProperty("amount")]
    public double Amount { get; set; }

    [JsonProperty("date")]
    public DateTime? Date { get; set; }

    [JsonProperty("term")]
    public int Term { get; set; }

    [JsonIgnore]
    public ITranslatable TermText
    {
        get
        {
            // Only terms of 12, 3 and 1 get fixed texts; any other value, e.g. 6, or 0, goes to
            // the final call with Term as both count and argument.
            if (Term == 12) return L._I("Every year");
            if (Term == 3) return L._I("Every quarter");
            if (Term == 1) return L._I("Every month");

            return L._IP("Every {0} month", "Every {0} months", () => Term, () => L.Args(new object[] { Term }));
        }
    }

    [JsonProperty("rate")]
    public double Rate { get; set; }

    [JsonProperty("paymentMethod")]
    public string? PaymentMethod { get; set; }

    [JsonProperty("currency")]
    public string? CurrencySymbol { get; set; }

    [JsonIgnore]
    public string CurrencyCode
    {
        get
        {
            // Maps the symbol from the JSON to a code, e.g. "A$" gives "AUD"; "$", a null symbol
            // and any unlisted symbol all give "USD".
            switch (CurrencySymbol)
            {
                case "€":
                    return "EUR";
                case "£":
                    return "GBP";
                case "$":
                    return "USD";
                case "CA$":
                    return "CAD";
                case "A$":
                    return "AUD";
                case "C$":
                    return "HKD";
                default:
                    return "USD";
            }
        }
    }

    public bool HasValidData()
    {
        // True only when payment method and currency are non-empty, a date is present and rate,
        // amount and term are each at least 1; e.g. an Amount of 0.99 makes it false.
        return !(string.IsNullOrEmpty(PaymentMethod)
            || string.IsNullOrEmpty(CurrencySymbol)
            || !Date.HasValue
            || Rate < 1
            || Amount < 1
            || Term < 1);
    }
}
