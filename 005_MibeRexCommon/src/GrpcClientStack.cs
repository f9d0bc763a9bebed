namespace MibeRex.Common
{
    /// <summary>
    /// gRPC client stack
    /// </summary>
    public enum GrpcClientStack
    {
        /// <summary>
        /// Default stack. Uses gRPC's core C++ implementation.
        /// </summary>
        GrpcCore,

        /// <summary>
        /// Managed .NET implementation.
        /// </summary>
        GrpcNetClient
    }
}
