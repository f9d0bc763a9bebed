// Stand-in for the AV engine that MibeRex connects to: its only signature is the EICAR test string.

using System.Text;
using Mono.Unix.Native;

namespace AvEngine;

public static class EicarDetector
{
    public const string MalwareName = "EICAR-Test-File";

    // Put together at run time so that this source and its assembly do not hold the test string.
    private static readonly byte[] Signature = Encoding.ASCII.GetBytes(string.Concat(
        @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EIC",
        "AR-STANDARD-ANTIV",
        "IRUS-TEST-FILE!$H+H*"));

    /// <summary>
    /// True when the path (or the file a link there leads to) is a regular file.
    /// </summary>
    public static bool IsRegularFile(string path) =>
        Syscall.stat(path, out var stat) == 0 && (stat.st_mode & FilePermissions.S_IFMT) == FilePermissions.S_IFREG;

    /// <summary>
    /// True when the file holds the EICAR test string anywhere in its contents.
    /// </summary>
    public static bool IsInfected(string path)
    {
        using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        var buffer = new byte[64 * 1024 + Signature.Length];
        int carried = 0;
        int read;
        while ((read = stream.Read(buffer, carried, buffer.Length - carried)) > 0)
        {
            int filled = carried + read;
            if (buffer.AsSpan(0, filled).IndexOf(Signature) >= 0)
                return true;

            // Keep the tail so that a string split across two reads is still found.
            carried = Math.Min(Signature.Length - 1, filled);
            Buffer.BlockCopy(buffer, filled - carried, buffer, 0, carried);
        }
        return false;
    }
}
