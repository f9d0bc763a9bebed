using Grpc.Core;
using Grpc.Core.Interceptors;
using MibeRex.License;

namespace MibeRex.Helpers;

// Interceptor to add the JWT token to the headers of each request
internal class AuthInterceptor(IAvLicense license, params string[] authExceptions) : Interceptor
{
    /// <summary>
    /// A new token is made for every call that needs one, so a token that has expired is never
    /// reused.
    /// </summary>
    private readonly IAvLicense _license = license;
    /// <summary>
    /// Full gRPC method names that are sent without an Authorization header.
    /// </summary>
    private readonly string[] _authExceptions = authExceptions;

    /// <summary>
    /// Generates a JWT token and adds it to the headers.
    /// </summary>
    /// <param name="headers">The header collection to add the token to.</param>
    /// <returns>The updated metadata with the Authorization header.</returns>
    private Metadata AddAuthorizationHeader(Metadata headers)
    {
        // GenerateDeviceJWT throws on failure, so a failed token aborts the call before it is
        // sent.
        string token = string.Empty;
        token = _license.GenerateDeviceJWT();

        // Calls made without headers have a null collection, so an empty one is made before the
        // token is added.
        headers ??= [];
        headers.Add("Authorization", $"Bearer {token}");
        return headers;
    }

    /// <summary>
    /// Determines whether the authorization header should be added based on the method name.
    /// </summary>
    /// <param name="methodName">The name of the RPC method.</param>
    /// <returns>True if the method is not in the exception list; otherwise, false.</returns>
    private bool ShouldEncrypt(string methodName)
    {
        // Names are compared exactly, so an exception entry must be the full method name including
        // its service prefix.
        return !Array.Exists(_authExceptions, m => m == methodName);
    }

    public override TResponse BlockingUnaryCall<TRequest, TResponse>(
        TRequest request,
        ClientInterceptorContext<TRequest, TResponse> context,
        BlockingUnaryCallContinuation<TRequest, TResponse> continuation)
    {
        if (ShouldEncrypt(context.Method.FullName))
        {
            // Only protobuf request messages get the header; other request types go through
            // unchanged.
            if (request is Google.Protobuf.IMessage)
            {
                // WithHeaders returns new options, so the call goes on with a new context carrying
                // them.
                var callOptions = context.Options.WithHeaders(AddAuthorizationHeader(context.Options.Headers));
                var newContext = new ClientInterceptorContext<TRequest, TResponse>(context.Method, context.Host, callOptions);
                return base.BlockingUnaryCall(request, newContext, continuation);
            }
        }

        return continuation(request, context);
    }

    public override AsyncUnaryCall<TResponse> AsyncUnaryCall<TRequest, TResponse>(
        TRequest request,
        ClientInterceptorContext<TRequest, TResponse> context,
        AsyncUnaryCallContinuation<TRequest, TResponse> continuation)
    {
        if (ShouldEncrypt(context.Method.FullName))
        {
            if (request is Google.Protobuf.IMessage)
            {
                var callOptions = context.Options.WithHeaders(AddAuthorizationHeader(context.Options.Headers));
                var newContext = new ClientInterceptorContext<TRequest, TResponse>(context.Method, context.Host, callOptions);
                return base.AsyncUnaryCall(request, newContext, continuation);
            }
        }

        return continuation(request, context);
    }
}
