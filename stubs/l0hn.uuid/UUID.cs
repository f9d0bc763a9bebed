// Stand-in for the l0hn.uuid package: the machine's id as Windows keeps it (the MachineGuid value
// under HKLM\SOFTWARE\Microsoft\Cryptography). Throws where there is no such value or no registry.
using System;
using Microsoft.Win32;

namespace l0hn.uuid
{
    public static class UUID
    {
        public static string Get()
        {
            using var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                .OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
            return key?.GetValue("MachineGuid") as string
                ?? throw new InvalidOperationException("machine id not found");
        }
    }
}
