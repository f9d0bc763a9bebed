// Stand-in for the AV engine that MibeRex connects to: serves the Torroren.Sdk gRPC services on a
// Unix socket and scans, quarantines, restores and deletes files for real.

namespace AvEngine;

public static class Program
{
    /// <summary>
    /// Usage: AvEngine --socket &lt;path&gt; [--data &lt;folder&gt;] [--watch &lt;folder&gt;]...
    /// The data folder holds the quarantine; it defaults to a folder beside the socket.
    /// Real-time protection watches the --watch folders while it is on.
    /// </summary>
    public static async Task<int> Main(string[] args)
    {
        string socket = null;
        string data = null;
        var watch = new List<string>();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--socket": socket = args[i + 1]; break;
                case "--data": data = args[i + 1]; break;
                case "--watch": watch.Add(args[i + 1]); break;
                default:
                    Console.Error.WriteLine($"Unknown option {args[i]}");
                    return 2;
            }
        }

        if (string.IsNullOrEmpty(socket))
        {
            Console.Error.WriteLine("Usage: AvEngine --socket <path> [--data <folder>] [--watch <folder>]...");
            return 2;
        }

        data ??= Path.Combine(Path.GetDirectoryName(Path.GetFullPath(socket))!, "avengine-data");

        await using var engine = await EngineHost.StartAsync(socket, data, watch);
        Console.WriteLine($"AV engine stand-in listening on unix:{socket} (data: {data})");
        await engine.WaitForShutdownAsync();
        return 0;
    }
}
