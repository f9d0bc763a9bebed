// Stand-in for the vendor's VPN SDK (UnifiedSDK.*): the location and credential models the wrapper reads.
using UnifiedSDK.Core.Model.Enums;

namespace UnifiedSDK.Core.Model
{
    public interface ILogger
    {
        void Write(LogLevel level, string message);
    }

    public class Labels
    {
        public string Country { get; set; }
        public string City { get; set; }
    }

    public class Location
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public Labels Labels { get; set; } = new Labels();
    }

    /// <summary>
    /// A node the SDK can hand out credentials for.
    /// </summary>
    public abstract class VpnNode
    {
    }

    /// <summary>
    /// Lets the service pick the server.
    /// </summary>
    public class OptimalLocationNode : VpnNode
    {
    }

    public class VpnCustomLocation : VpnNode
    {
        public string Location { get; set; }
    }

    public class Credentials
    {
        public string Country { get; set; }
    }
}
