/*
 * Carries the terms-consent details used as the Terms of AutoRenewalEnableRequestDto.
 */
using Newtonsoft.Json;

namespace DorveNia.Api
{
    public class TermsDto
    {
        [JsonProperty("deltaShown")]
        public int DeltaShown { get; set; }

        [JsonProperty("deltaChecked")]
        public int? DeltaChecked { get; set; }

        [JsonProperty("deltaUnchecked")]
        public int? DeltaUnchecked { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        /// <summary>
        /// Only Text and Location are set here; DeltaShown stays 0 and the two nullable deltas stay
        /// null until they are assigned.
        /// </summary>
        public TermsDto(string text, string location)
        {
            Text = text;
            Location = location;
        }
    }
}
