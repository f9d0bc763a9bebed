using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Utilizr.FileSystem
{
    /// <summary>
    /// Splits executable paths from their arguments and compares names without executable extensions.
    /// </summary>
    public static class ExecutableExtensionRemover
    {
        public static List<string> FileExtensions { get; } = new List<string>
        {
            ".exe", ".com", ".bat", ".cmd", ".msc", ".scr", ".vbs", ".vbe", ".js", ".jse", ".wsf", ".wsh", ".ps1", ".lnk", ".cpl", ".pif",
        };

        /// <summary>
        /// The executable path of a command line: the quoted part when it starts with a quote, else
        /// the text up to the end of the first executable extension; the whole text when there is none.
        /// </summary>
        public static string GetExecutablePathWithoutArguments(string commandLine)
        {
            if (string.IsNullOrWhiteSpace(commandLine))
                return commandLine;

            var cmd = commandLine.Trim();
            if (cmd.StartsWith("\""))
            {
                var end = cmd.IndexOf('"', 1);
                return end > 0 ? cmd.Substring(1, end - 1) : cmd.Trim('"');
            }

            int best = -1;
            foreach (var ext in FileExtensions)
            {
                int index = 0;
                while ((index = cmd.IndexOf(ext, index, StringComparison.OrdinalIgnoreCase)) >= 0)
                {
                    int after = index + ext.Length;
                    if (after == cmd.Length || char.IsWhiteSpace(cmd[after]) || cmd[after] == ',')
                    {
                        if (best < 0 || after < best)
                            best = after;
                        break;
                    }
                    index = after;
                }
            }
            return best > 0 ? cmd.Substring(0, best) : cmd;
        }

        /// <summary>
        /// Whether the two names are equal (ignoring case) once an executable extension is removed from each.
        /// </summary>
        public static bool NamesMatchWithoutExecutableExtension(string name1, string name2)
        {
            if (name1 == null || name2 == null)
                return name1 == name2;
            return string.Equals(RemoveExtension(name1), RemoveExtension(name2), StringComparison.OrdinalIgnoreCase);
        }

        private static string RemoveExtension(string name)
        {
            var ext = Path.GetExtension(name);
            return FileExtensions.Any(e => e.Equals(ext, StringComparison.OrdinalIgnoreCase))
                ? name.Substring(0, name.Length - ext.Length)
                : name;
        }
    }
}
