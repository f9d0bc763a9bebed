/*
 * Forwards allowed-process checks and launch requests to the gRPC stub exposed by an AVClient,
 * after first checking that the client exists and that its stub has been set up. Each successful
 * call logs its request and response at debug level. gRPC failures are logged and rethrown as
 * whatever GrpcExceptionHandler.Map produces. Any other exception is wrapped in MibeRexException
 * with the original as its inner exception.
 */
using MibeRex.Common;
using MibeRex.Common.Exceptions;
using MibeRex.Helpers;
using Grpc.Core;
using Microsoft.Extensions.Logging;
using Torroren.Sdk.Allowedprocess;
using Torroren.Sdk.Common;

namespace MibeRex;

/// <summary>
/// Wraps the service's allowed-process gRPC calls, logging each one and turning failures into
/// MibeRexException or the mapped gRPC error.
/// </summary>
public class AllowedProcessManager : IAllowedProcessManager
{
   private readonly AVClient _avClient;
    private readonly ILogger<AllowedProcessManager>? _logger;
    /// <summary>
    /// The logger may be null, since every log call goes through ?. and is skipped. The client is
    /// not checked here, so a null client only surfaces on the first operation.
    /// </summary>
    public AllowedProcessManager(AVClient client, ILogger<AllowedProcessManager>? logger)
    {
        _avClient = client;
        _logger = logger;
    }

    public bool IsAllowedProcess(uint pid)
    {
        if (_avClient == null)
        {
            throw new MibeRexException("AVClient has not been initialized.");
        }

        // A null stub on the client is reported as not started, which is distinct from the
        // missing-client case above.
        if (_avClient.AllowedProcessManager == null)
        {
            throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
        }

        var request = new ProcessIdRequest { Pid = pid };
        try
        {
            var response = _avClient.AllowedProcessManager.IsAllowedProcess(request);
            _logger?.LogDebug(
                "[gRPC] Command: {commandName} | Request payload: [Pid={pid}] | Response payload: [IsAllowed={allowed}]",
                "IsAllowedProcess",
                request.Pid,
                response.Value);
            // The response's Value is returned as-is, with no extra handling on the result.
            return response.Value;
        }
        catch (RpcException rex)
        {
            _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", rex.StatusCode, rex.Status.Detail);
            // Map produces the exception to throw through its out parameter, and the
            // RpcException's details were already logged on the line above.
            GrpcExceptionHandler.Map(rex, out var ex);
            // Throwing from inside this catch block means the general catch below does not wrap it
            // a second time.
            throw ex!;
        }
        catch (Exception ex)
        {
            // Any other failure is wrapped with the original kept as its inner exception, so
            // callers only ever see MibeRexException from here.
            _logger?.LogError(ex, "Error trying to retrieve if it is allowed process: {message}", ex.Message);
            throw new MibeRexException("Unexpected error: " + ex.Message, ex);
        }
    }

    /// <summary>
    /// The four arguments are copied unchanged into the request, and the result is the Pid field of
    /// the reply.
    /// </summary>
    public int StartAllowedProcess(string path, string commandArgs, int token, int tokenOwnerPid)
    {
        if (_avClient == null)
        {
            throw new MibeRexException("AVClient has not been initialized.");
        }

        if (_avClient.AllowedProcessManager == null)
        {
            throw new MibeRexException("AVClient has not been started. Call Start() before using this operation.");
        }

        var request = new StartAllowedProcessRequest
        {
            Path = path,
            CommandArgs = commandArgs,
            Token = token,
            TokenOwnerPid = tokenOwnerPid
        };
        try
        {
            var response = _avClient.AllowedProcessManager.StartAllowedProcess(request);
            _logger?.LogDebug(
                "[gRPC] Command: {commandName} | Request payload: [Path={path}, CommandArgs={args}, Token={token}, TokenOwnerPid={ownerPid}] | Response payload: [Pid={pid}]",
                "StartAllowedProcess",
                request.Path,
                request.CommandArgs,
                request.Token,
                request.TokenOwnerPid,
                response.Pid);
            return response.Pid;
        }
        catch (RpcException rex)
        {
            _logger?.LogError("[gRPC] Error: Code={code}, Detail={detail}", rex.StatusCode, rex.Status.Detail);
            GrpcExceptionHandler.Map(rex, out var ex);
            // As in IsAllowedProcess, the mapped exception leaves directly instead of being
            // rewrapped as MibeRexException.
            throw ex!;
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error trying to start allowed process: {message}", ex.Message);
            throw new MibeRexException("Unexpected error: " + ex.Message, ex);
        }
    }
    
}
