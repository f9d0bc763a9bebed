/*
 * Converts registry value kinds in both directions between the Microsoft.Win32 enum and the
 * same-named RegistryValueKind type of this namespace, as extension methods. Inside this namespace
 * the unqualified name resolves to the local type ahead of the using directive, so framework
 * values are always written fully qualified.
 */
using Microsoft.Win32;
using System;

namespace Ipc.Protos.StartupPrograms
{
    public static class RegistryValueKindHelper
    {
        public static RegistryValueKind ToGrpcDto(this Microsoft.Win32.RegistryValueKind valueKind)
        {
            // The six concrete kinds map one-to-one; None, Unknown or any undefined numeric value
            // falls to Unknown, so a None value comes back from FromGrpcDto as Unknown.
            return valueKind switch
            {
                Microsoft.Win32.RegistryValueKind.Binary => RegistryValueKind.Binary,
                Microsoft.Win32.RegistryValueKind.DWord => RegistryValueKind.Dword,
                Microsoft.Win32.RegistryValueKind.ExpandString => RegistryValueKind.ExpandString,
                Microsoft.Win32.RegistryValueKind.MultiString => RegistryValueKind.MultiString,
                Microsoft.Win32.RegistryValueKind.QWord => RegistryValueKind.Qword,
                Microsoft.Win32.RegistryValueKind.String => RegistryValueKind.String,
                _ => RegistryValueKind.Unknown
            };
        }

        public static Microsoft.Win32.RegistryValueKind FromGrpcDto(this RegistryValueKind valueKind)
        {
            // Any value outside the six named kinds, including Unknown itself, becomes the
            // framework's Unknown rather than throwing.
            return valueKind switch
            {
                RegistryValueKind.Binary => Microsoft.Win32.RegistryValueKind.Binary,
                RegistryValueKind.Dword => Microsoft.Win32.RegistryValueKind.DWord,
                RegistryValueKind.ExpandString => Microsoft.Win32.RegistryValueKind.ExpandString,
                RegistryValueKind.MultiString => Microsoft.Win32.RegistryValueKind.MultiString,
                RegistryValueKind.Qword => Microsoft.Win32.RegistryValueKind.QWord,
                RegistryValueKind.String => Microsoft.Win32.RegistryValueKind.String,
                _ => Microsoft.Win32.RegistryValueKind.Unknown
            };
        }
    }
}
