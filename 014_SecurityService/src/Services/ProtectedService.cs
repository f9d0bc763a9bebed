/*
 * Exposes the Protected gRPC service without overriding any of its methods.
 */
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Utilizr.Logging;

namespace SecurityService.Services;
public class ProtectedService : Ipc.Protos.Protected.ProtectedBase
{
}
