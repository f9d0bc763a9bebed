// Stand-in for the AV engine that MibeRex connects to: the paths it is given.

namespace AvEngine;

public static class LongPath
{
    /// <summary>
    /// The path less Windows' long-path prefix (\\?\C:\..., \\?\UNC\server\...), in which the
    /// project sends its paths.
    /// </summary>
    public static string Strip(string path) =>
        path == null ? null
        : path.StartsWith(@"\\?\UNC\", StringComparison.Ordinal) ? @"\\" + path.Substring(8)
        : path.StartsWith(@"\\?\", StringComparison.Ordinal) ? path.Substring(4)
        : path;
}
