using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Utilizr
{
    /// <summary>
    /// Outcome of a program run by <see cref="Shell"/>.
    /// </summary>
    public class ShellResult
    {
        public int ExitCode { get; set; }
        public string Output { get; set; }
        public string ErrorOutput { get; set; }
        public string CommandWithArgs { get; set; }

        /// <summary>
        /// Throws when the program ended with a non-zero exit code.
        /// </summary>
        public ShellResult ThrowIfError()
        {
            if (ExitCode != 0)
                throw new InvalidOperationException($"'{CommandWithArgs}' exited with {ExitCode}: {ErrorOutput}".Trim());
            return this;
        }
    }

    /// <summary>
    /// Runs programs, waits for them and collects their output.
    /// </summary>
    public static class Shell
    {
        public static ShellResult Exec(string exe, params string[] args) => Exec(exe, null, true, args);

        /// <param name="workingDirectory">Folder the program starts in; null for the current one.</param>
        /// <param name="hideWindow">Start without a console window.</param>
        public static ShellResult Exec(string exe, string workingDirectory, bool hideWindow, params string[] args)
        {
            return ExecAsync(exe, workingDirectory, hideWindow, args).GetAwaiter().GetResult();
        }

        public static Task<ShellResult> ExecAsync(string exe, params string[] args) => ExecAsync(exe, null, true, args);

        public static async Task<ShellResult> ExecAsync(string exe, string workingDirectory, bool hideWindow, params string[] args)
        {
            args ??= Array.Empty<string>();
            var result = new ShellResult
            {
                CommandWithArgs = string.Join(" ", new[] { exe }.Concat(args)),
            };

            // Links (mailto:, https:) have no program of their own: hand them to the shell.
            if (Uri.TryCreate(exe, UriKind.Absolute, out var uri) && !uri.IsFile)
            {
                using var shellProcess = Process.Start(new ProcessStartInfo(exe) { UseShellExecute = true });
                result.Output = string.Empty;
                result.ErrorOutput = string.Empty;
                return result;
            }

            var psi = new ProcessStartInfo(exe)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = hideWindow,
            };
            if (!string.IsNullOrEmpty(workingDirectory))
                psi.WorkingDirectory = workingDirectory;
            foreach (var arg in args)
                psi.ArgumentList.Add(arg);

            using var process = new Process { StartInfo = psi };
            var output = new StringBuilder();
            var error = new StringBuilder();
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (error) error.AppendLine(e.Data); };

            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            await process.WaitForExitAsync().ConfigureAwait(false);

            result.ExitCode = process.ExitCode;
            result.Output = output.ToString();
            result.ErrorOutput = error.ToString();
            return result;
        }
    }
}
