using System.IO;
using System.IO.Pipes;
using System.Net.Http;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace Ipc
{
    /// <summary>
    /// Opens the HTTP/2 connections of the gRPC channel over the service's named pipe instead of a
    /// TCP socket.
    /// </summary>
    public class NamedPipesConnectionFactory
    {
        private readonly string _pipeName;

        public NamedPipesConnectionFactory(string pipeName)
        {
            _pipeName = pipeName;
        }

        /// <summary>
        /// The context argument is unused. The signature matches
        /// SocketsHttpHandler.ConnectCallback, which is how CreateSocketHttpHandler plugs this
        /// method in.
        /// </summary>
        public async ValueTask<Stream> ConnectAsync(SocketsHttpConnectionContext _, CancellationToken cancellationToken = default)
        {
            // "." is the local machine. Asynchronous lets the connect, reads and writes run
            // without blocking threads. Anonymous impersonation keeps the server from acting under
            // the client's identity.
            var clientStream = new NamedPipeClientStream(
                serverName: ".",
                pipeName: _pipeName,
                direction: PipeDirection.InOut,
                options: PipeOptions.WriteThrough | PipeOptions.Asynchronous,
                impersonationLevel: TokenImpersonationLevel.Anonymous);

            try
            {
                // Waits until the server's pipe accepts the connection, or until the token is
                // cancelled.
                await clientStream.ConnectAsync(cancellationToken).ConfigureAwait(false);
                return clientStream;
            }
            catch
            {
                // On failure or cancellation, the unconnected stream is disposed so its handle is
                // released. Callers only ever receive connected streams.
                clientStream.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Each call builds a new handler with its own connection pool. Reusing one handler shares
        /// its connections.
        /// </summary>
        public SocketsHttpHandler CreateSocketHttpHandler()
        {
            return new SocketsHttpHandler
            {
                ConnectCallback = ConnectAsync
            };
        }
    }
}
