/*
 * Fetches the add-on catalogue with a GET to v1/plan/addons and maps it to AddonsResponse, which
 * holds a string-keyed dictionary of Addon entries and a tier number. Each Addon keeps its price,
 * discount, term and ownership flags as the API sends them. From those values it derives a display
 * currency symbol and the free share of its term.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using DorveNia.Api;
using Utilizr.Extensions;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    public class AddonsRequest : ApiRequest<BaseResponse<AddonsResponse>>
    {
        public override Method Method => Method.Get;

        public override string Endpoint { get; } = "v1/plan/addons";

        public AddonsRequest()
            : base()
        {
        }
    }

    public class AddonsResponse
    {
        [JsonProperty("addons")]
        public Dictionary<string, Addon> Addons { get; set; }

        [JsonProperty("tier")]
        public int Tier { get; set; }
    }

    public class Addon
    {
        [JsonProperty("planCode")]
        public string PlanCode { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("imageLink")]
        public string ImageLink { get; set; }

        [JsonProperty("term")]
        public int Term { get; set; }

        [JsonProperty("discount")]
        public int Discount { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("regularPrice")]
        public double RegularPrice { get; set; }

        [JsonProperty("hidden")]
        public bool Hidden { get; set; }

        [JsonProperty("userHas")]
        public bool UserHasAddon { get; set; }

        [JsonProperty("userCanBuy")]
        public bool UserCanBuy { get; set; }

        [JsonProperty("countPurchasedPast24")]
        public int PurchasedCountLast24 { get; set; }

        [JsonIgnore]
        public char CurrencySymbol
        {
            get
            {
                // Matching uses the lower-cased code, so "EUR" and "eur" both give '€'; any code
                // other than eur or gbp, e.g. "usd" or "cad", shows '$'. Currency must be non-null
                // when this is read.
                switch (Currency.ToLower())
                {
                    case "eur":
                        return '€';
                    case "gbp":
                        return '£';
                    default:
                        return '$';
                }
            }
        }

        /// <summary>
        /// Treats Discount as a percentage of Term and computes it in double: Term 12 with Discount
        /// 25 gives 3.0, Discount 33 gives 3.96, and Discount 0 gives 0.
        /// </summary>
        [JsonIgnore]
        public double TermFree => Term * (Discount / 100d);
    }
}
