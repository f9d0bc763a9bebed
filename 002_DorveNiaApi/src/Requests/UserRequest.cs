using System.Collections.Generic;
using RestSharp;
using Utilizr.Rest.Client;

namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Fetches the signed-in account; the reply's data.user and data.plan sections carry it, so
    /// the payload itself is the user section again.
    /// </summary>
    public class UserRequest : ApiRequest<BaseResponse<UserResponse>>
    {
        /// <summary>
        /// Asks the server for fresh account data rather than a cached copy.
        /// </summary>
        public bool ForceFresh { get; set; }

        public override string Endpoint { get; } = "v1/user";

        public override Method Method => Method.Get;

        public UserRequest(bool skipCache = false)
            : base()
        {
            ForceFresh = skipCache;
        }

        public override Dictionary<string, string> GetExtraRequestSpecificHeaders()
        {
            var headers = base.GetExtraRequestSpecificHeaders();
            if (ForceFresh)
            {
                headers["Cache-Control"] = "no-cache";
            }
            return headers;
        }
    }
}
