/*
 * Holds the settings MetricGeezer starts with and fills in missing ones. Sanitize takes the
 * product version from the entry assembly and derives a client id from a per-machine identifier,
 * read from the registry on Windows, system_profiler on macOS or /etc/machine-id on Linux, then
 * hashed with MD5 into a hex string. When no identifier can be read, MetricGeezerException is
 * thrown and Init fails.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Extensions.Logging;

namespace metric_geezer
{
    public class MetricGeezerOptions
    {
        public Version ProductVersion { get; set; }
        public MetricBrand Brand { get; set; }
        public string ClientId { get; set; }
        public ILogger Logger { get; set; }
        /// <summary>
        /// The queue's Add discards new events only once its count exceeds this value, so up to
        /// MaxQueueSize + 1 items can be waiting.
        /// </summary>
        public int MaxQueueSize { get; set; } = 2000;
        public TimeSpan BufferTime { get; set; }

        public MetricGeezerOptions(MetricBrand brand)
        {
            Brand = brand;
            // BufferTime is how long the queue waits for more events while a partly filled batch
            // is pending before sending it.
            BufferTime = TimeSpan.FromMilliseconds(200);
        }

        internal void Sanitize()
        {
            if (ProductVersion == null)
            {
                // Falls back to 0.0.0 when there is no entry assembly or it has no version.
                ProductVersion = System.Reflection.Assembly.GetEntryAssembly()?.GetName()?.Version ?? new Version(0, 0, 0);
            }

            if(ClientId == null)
            {
                ClientId = GenerateId();
            }
        }

        /// <summary>
        /// Only Windows, macOS and Linux have an id source; on other systems id stays empty and the
        /// throw fires. BitConverter prints the MD5 bytes as dash-separated upper-case hex, so
        /// removing the dashes gives a 32-character id.
        /// </summary>
        private string GenerateId()
        {
            string id = "";

            if (OperatingSystem.IsWindows())
            {
                id = GenerateIdWin();
            }
            else if (OperatingSystem.IsMacOS())
            {
                id = GenerateIdMac();
            }
            else if (OperatingSystem.IsLinux())
            {
                id = GenerateIdLinux();
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                throw new MetricGeezerException("unable to generate unique id for this platform");
            }

            //make sure we have non ambiguous client ids across brands
            return BitConverter.ToString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(id))).Replace("-", "");
        }

        private string GenerateIdWin()
        {
            if (!OperatingSystem.IsWindows())
            {
                throw new MetricGeezerException("wrong platform");
            }

            // Opening the hive in the view that matches the OS bitness lets a 32-bit process read
            // the 64-bit registry instead of the redirected one. A missing key or an empty
            // MachineGuid ends in the throw.
            Microsoft.Win32.RegistryView view = (Environment.Is64BitOperatingSystem ?
                Microsoft.Win32.RegistryView.Registry64 : Microsoft.Win32.RegistryView.Registry32);

            using (var baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, view))
            {
                using (var key = baseKey?.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    if (key != null)
                    {
                        var machineId = key.GetValue("MachineGuid")?.ToString();

                        if (!string.IsNullOrWhiteSpace(machineId))
                        {
                            return machineId;
                        }
                    }

                    throw new MetricGeezerException("unable to generate unique id for this platform");
                }
            }
        }

        private string GenerateIdMac()
        {
            var info = new System.Diagnostics.ProcessStartInfo();
            info.FileName = "system_profiler";
            info.Arguments = "SPHardwareDataType";
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.RedirectStandardOutput = true;
            using (var proc = System.Diagnostics.Process.Start(info))
            {
                // The tool runs to completion before its redirected output is scanned line by
                // line. The first line containing "uuid" in any case is split on spaces and its
                // third token returned, e.g. "Hardware UUID: ABC" gives "ABC". Output with no such
                // line ends in the throw.
                proc?.WaitForExit();
                while (true)
                {
                    var line = proc?.StandardOutput.ReadLine();
                    if (line == null)
                    {
                        break;
                    }
                    if (line.Contains("uuid", StringComparison.InvariantCultureIgnoreCase))
                    {
                        //seperate by spaces and take last string as uuid
                        return line.Split(' ', StringSplitOptions.RemoveEmptyEntries)[2];
                    }
                }
            }

            throw new MetricGeezerException("unable to generate unique id for this platform");
        }

        private string GenerateIdLinux()
        {
            // A missing file makes ReadAllText throw and an empty one reaches the throw below;
            // either way client id generation fails.
            var mach_id = System.IO.File.ReadAllText("/etc/machine-id");
            Console.WriteLine(mach_id);
            if (!string.IsNullOrEmpty(mach_id))
            {
                return mach_id;
            }

            throw new MetricGeezerException("unable to generate unique id for this platform");
        }
    }
}
