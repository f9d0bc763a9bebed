namespace MibeRex.Common
{
    /// <summary>
    /// The client application registered with the engine.
    /// </summary>
    public class ClientAppInfo
    {
        public string ClientName { get; set; }

        public string ClientVersion { get; set; }
    }
}
