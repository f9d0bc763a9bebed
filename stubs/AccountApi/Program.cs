// Stand-in for the account backend (sign-in service) that 002_DorveNiaApi's SSApiClient calls.
// Usage: AccountApi [--port N] [--data accounts.json]; it listens on http://127.0.0.1:N/ only.
namespace AccountApi;

public static class Program
{
    public static int Main(string[] args)
    {
        var port = 5080;
        var data = Path.Combine(Environment.CurrentDirectory, "accounts.json");
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--data") data = args[++i];
        }

        using var server = new AccountApiServer(port, data);
        server.Start();
        Console.WriteLine($"AccountApi stand-in listening on {server.BaseUrl} (accounts in {data})");

        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();
        stop.Wait();
        return 0;
    }
}
