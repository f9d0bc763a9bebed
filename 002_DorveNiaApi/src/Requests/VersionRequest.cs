using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Asks which app version is current on each release stream; sent without sign-in.
    /// </summary>
    public class VersionRequest : ApiRequest<BaseResponse<VersionResponse>>
    {
        public override string Endpoint { get; } = "v1/versions";

        public override Method Method => Method.Get;

        public VersionRequest()
            : base()
        {
        }
    }

    /// <summary>
    /// Current version per release stream, keyed by the stream's name.
    /// </summary>
    public class VersionResponse
    {
        [JsonProperty("streams")]
        public Dictionary<string, VersionItem> Streams { get; set; } = new Dictionary<string, VersionItem>();

        /// <summary>
        /// The item for the stream, compared case-insensitively; null when the server sent none.
        /// </summary>
        public VersionItem GetItemByReleaseStream(string releaseStream)
        {
            foreach (var pair in Streams)
            {
                if (string.Equals(pair.Key, releaseStream, StringComparison.OrdinalIgnoreCase))
                    return pair.Value;
            }

            return null;
        }
    }

    public class VersionItem
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// An item needs a download address and a version of the form major.minor.build[.revision].
        /// </summary>
        public void ThrowIfInvalid()
        {
            if (string.IsNullOrEmpty(Url))
                throw new InvalidOperationException("Version item has no url");

            if (!System.Version.TryParse(Version, out _))
                throw new InvalidOperationException($"Version item has an invalid version '{Version}'");
        }
    }
}
