namespace MibeRex.Common
{
    /// <summary>
    /// Type of connection established between SDK and Service.
    /// </summary>
    public enum GrpcConnectionType
    {
        /// <summary>
        /// Unix domain sockets
        /// </summary>
        Uds,

        /// <summary>
        /// TCP
        /// </summary>
        Tcp
    }
}
