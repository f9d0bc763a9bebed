using System;
using System.IO;
using System.Text;

namespace Utilizr.Crypto
{
    /// <summary>
    /// Digests as lower-case hex strings. Strings are hashed as UTF-8.
    /// </summary>
    public static class Hash
    {
        /// <summary>
        /// Null text hashes the same as an empty string.
        /// </summary>
        public static string MD5(string text) => MD5(Encoding.UTF8.GetBytes(text ?? string.Empty));
        public static string MD5(byte[] data) => ToHex(System.Security.Cryptography.MD5.HashData(data));

        public static string SHA256(string text) => SHA256(Encoding.UTF8.GetBytes(text ?? string.Empty));
        public static string SHA256(byte[] data) => ToHex(System.Security.Cryptography.SHA256.HashData(data));
        /// <summary>
        /// Reads from the stream's current position to its end.
        /// </summary>
        public static string SHA256(Stream stream) => ToHex(System.Security.Cryptography.SHA256.HashData(stream));

        /// <summary>
        /// Convert gives upper case. A SHA-256 digest gives 64 characters and MD5 gives 32.
        /// </summary>
        internal static string ToHex(byte[] digest) => Convert.ToHexString(digest).ToLowerInvariant();
    }
}
