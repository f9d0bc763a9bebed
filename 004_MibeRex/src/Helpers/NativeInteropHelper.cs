/*
 * Converts a .NET string to a NUL-terminated UTF-8 byte array for passing to native code.
 */
using System;

namespace MibeRex.Helpers
{
    internal static class NativeInteropHelper
    {
        // Helper function to convert strings to C-strings
        public static byte[] CStrBytes(string? s)
        {
            // Null and empty both yield a single zero byte, an empty C string.
            if (string.IsNullOrEmpty(s))
            {
                return new byte[1] { 0 };
            }

            var bytes = System.Text.Encoding.UTF8.GetBytes(s);
            var data = new byte[bytes.Length + 1];
            Buffer.BlockCopy(bytes, 0, data, 0, bytes.Length);
            data[bytes.Length] = 0;
            return data;
        }
    }
}
