using System;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace Utilizr.Win.Info
{
    public static class HardwareInfo
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct MEMORYSTATUSEX
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX buffer);

        /// <summary>
        /// Physical memory in bytes; 0 when it cannot be read.
        /// </summary>
        public static ulong GetInstalledRamBytes()
        {
            var status = new MEMORYSTATUSEX { dwLength = (uint)Marshal.SizeOf<MEMORYSTATUSEX>() };
            return GlobalMemoryStatusEx(ref status) ? status.ullTotalPhys : 0;
        }

        /// <summary>
        /// Physical processor cores (WMI Win32_Processor); null when WMI cannot tell.
        /// </summary>
        public static int? GetPhysicalProcessorCoreCount()
        {
            try
            {
                using var searcher = new ManagementObjectSearcher("SELECT NumberOfCores FROM Win32_Processor");
                using var results = searcher.Get();
                int cores = results.Cast<ManagementBaseObject>().Sum(mo => Convert.ToInt32(mo["NumberOfCores"]));
                return cores > 0 ? cores : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A stable id of this Windows installation: the MD5 of the machine GUID (HKLM\SOFTWARE\Microsoft\Cryptography),
        /// or of the machine name when that cannot be read.
        /// </summary>
        public static string GenerateUniqueHardwareID()
        {
            string machineGuid = null;
            try
            {
                using var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
                machineGuid = key?.GetValue("MachineGuid") as string;
            }
            catch (Exception)
            {
            }
            return Crypto.Hash.MD5(machineGuid ?? Environment.MachineName);
        }
    }
}
