using Newtonsoft.Json;

namespace vpn.wrapper
{
    /// <summary>
    /// A VPN location as the wrapper lists it. Two wrappers are the same location when their ids
    /// match, so the fastest-location choice compares equal however often it is created.
    /// </summary>
    [JsonObject]
    public class LocationWrapper
    {
        private const string FASTEST_LOCATION_ID = "fastest";

        [JsonProperty]
        public string Id { get; set; }

        [JsonProperty]
        public string Description { get; set; }

        [JsonProperty]
        public string Country { get; set; }

        [JsonProperty]
        public string CountryCode { get; set; }

        [JsonProperty]
        public string City { get; set; }

        [JsonProperty]
        public bool IsBestLocation { get; set; }

        /// <summary>
        /// Lets the service pick the server; connecting to it asks the SDK for the optimal node.
        /// </summary>
        public static LocationWrapper FastestLocation()
        {
            return new LocationWrapper
            {
                Id = FASTEST_LOCATION_ID,
                Description = "Fastest location",
                Country = "Fastest location",
                CountryCode = FASTEST_LOCATION_ID,
                City = "Fastest location",
                IsBestLocation = true,
            };
        }

        public override bool Equals(object obj)
        {
            return obj is LocationWrapper other && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id?.GetHashCode() ?? 0;
        }

        public static bool operator ==(LocationWrapper a, LocationWrapper b)
        {
            return a is null ? b is null : a.Equals(b);
        }

        public static bool operator !=(LocationWrapper a, LocationWrapper b)
        {
            return !(a == b);
        }
    }
}
