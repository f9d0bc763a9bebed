// Stand-in for the AV engine that MibeRex connects to: refuses calls without a valid request token.

using Grpc.Core;
using Grpc.Core.Interceptors;

namespace AvEngine;

/// <summary>
/// Every method except those a client needs before the handshake requires the token made from the
/// key of the last handshake.
/// </summary>
public sealed class TokenInterceptor(Engine engine) : Interceptor
{
    private static readonly HashSet<string> OpenMethods = new(StringComparer.Ordinal)
    {
        "/torroren.sdk.EventService/StreamEvents",
        "/torroren.sdk.config.ConfigurationService/SecurityHandshake",
        "/torroren.sdk.extra_auth_session.ExtraAuthSessionService/Initialize",
        "/torroren.sdk.extra_auth_session.ExtraAuthSessionService/SetExtraAuthRefreshToken",
        "/torroren.sdk.extra_auth_session.ExtraAuthSessionService/IsSignedIn",
        "/grpc.health.v1.Health/Check",
    };

    private void Check(ServerCallContext context)
    {
        if (OpenMethods.Contains(context.Method))
            return;

        var authorization = context.RequestHeaders.GetValue("authorization");
        if (!engine.IsAuthorized(authorization))
            throw new RpcException(new Status(StatusCode.PermissionDenied, "Missing or invalid request token."));
    }

    public override Task<TResponse> UnaryServerHandler<TRequest, TResponse>(TRequest request, ServerCallContext context, UnaryServerMethod<TRequest, TResponse> continuation)
    {
        Check(context);
        return continuation(request, context);
    }

    public override Task ServerStreamingServerHandler<TRequest, TResponse>(TRequest request, IServerStreamWriter<TResponse> responseStream, ServerCallContext context, ServerStreamingServerMethod<TRequest, TResponse> continuation)
    {
        Check(context);
        return continuation(request, responseStream, context);
    }
}
