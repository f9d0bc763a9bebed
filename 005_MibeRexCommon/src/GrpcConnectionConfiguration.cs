using System;
using System.IO;

namespace MibeRex.Common
{
    /// <summary>
    /// Where and how the client reaches the AV engine.
    /// </summary>
    public class GrpcConnectionConfiguration
    {
        public GrpcConnectionType ConnectionType { get; set; } = GrpcConnectionType.Uds;

        public string UdsSocketPath { get; set; } = GetDefaultUdsSocketPath();

        public string TcpHost { get; set; } = "127.0.0.1";

        public int TcpPort { get; set; }

        public GrpcClientStack ClientStack { get; set; } = GrpcClientStack.GrpcCore;

        public bool UseProxy { get; set; }

        /// <summary>
        /// The socket the engine listens on when no other path is configured.
        /// </summary>
        public static string GetDefaultUdsSocketPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MibeRex", "miberex.sock");
        }
    }
}
