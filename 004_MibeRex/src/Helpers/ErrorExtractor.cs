/*
 * Reads structured error details from an RpcException: the first grpc-status-details-bin trailer
 * is decoded as UTF-8 JSON into ErrorsInfo, skipping unknown fields, and null is returned when no
 * such trailer exists.
 */
using System.Text;
using Google.Protobuf;
using Grpc.Core;
using Torroren.Sdk.Errors;

namespace MibeRex.Helpers
{
    internal class ErrorExtractor
    {
        public static ErrorsInfo? Get(RpcException ex)
        {
            foreach (var entry in ex.Trailers)
            {
                if (entry.Key == "grpc-status-details-bin")
                {
                    var jsonStr = Encoding.UTF8.GetString(entry.ValueBytes);
                    var parser = new JsonParser(JsonParser.Settings.Default.WithIgnoreUnknownFields(true));
                    return parser.Parse<ErrorsInfo>(jsonStr);
                }
            }
            return null;
        }
    }
}
