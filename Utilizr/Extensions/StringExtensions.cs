using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Utilizr.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        public static bool IsNotNullOrEmpty(this string value) => !string.IsNullOrEmpty(value);

        /// <summary>
        /// The text with %VARIABLES% expanded.
        /// </summary>
        public static string ExpandVars(this string value) => value == null ? null : Environment.ExpandEnvironmentVariables(value);

        /// <summary>
        /// The version in the text ("8.1.2"); null when it is not one.
        /// </summary>
        public static Version ToVersion(this string value) => Version.TryParse(value?.Trim(), out var version) ? version : null;

        /// <summary>
        /// The version in the text, or 0.0.0.0 when it is not one.
        /// </summary>
        public static Version ToVersionSafe(this string value) => ToVersion(value) ?? new Version(0, 0, 0, 0);

        /// <summary>
        /// The text without trailing repeats of the suffix ("a//" with "/" gives "a").
        /// </summary>
        public static string TrimEnd(this string value, string suffix)
        {
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(suffix))
                return value;
            while (value.EndsWith(suffix, StringComparison.Ordinal))
                value = value.Substring(0, value.Length - suffix.Length);
            return value;
        }

        /// <summary>
        /// The text in double quotes: abc becomes "abc".
        /// </summary>
        public static string Quote(this string value) => "\"" + value + "\"";

        /// <summary>
        /// The last segment of a path (the file or folder's own name), ignoring a trailing separator.
        /// </summary>
        public static string GetFirstName(this string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            var trimmed = path.TrimEnd('\\', '/');
            var index = trimmed.LastIndexOfAny(new[] { '\\', '/' });
            return index < 0 ? trimmed : trimmed.Substring(index + 1);
        }

        /// <summary>
        /// The text reversed by user-perceived characters (grapheme clusters), so combined
        /// characters and surrogate pairs stay intact.
        /// </summary>
        public static string ReverseGraphemeClusters(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            var elements = new System.Collections.Generic.List<string>();
            var enumerator = System.Globalization.StringInfo.GetTextElementEnumerator(value);
            while (enumerator.MoveNext())
                elements.Add(enumerator.GetTextElement());
            elements.Reverse();
            return string.Concat(elements);
        }

        /// <summary>
        /// Lower-case hex SHA-256 of the UTF-8 text.
        /// </summary>
        public static string HashSHA256(this string value) => Crypto.Hash.SHA256(value);

        /// <summary>
        /// A read-only SecureString holding the text; null for null.
        /// </summary>
        public static SecureString ToSecureString(this string value)
        {
            if (value == null)
                return null;

            var secure = new SecureString();
            foreach (var c in value)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        /// <summary>
        /// The plain text of the SecureString; null for null.
        /// </summary>
        public static string ToUnsecureString(this SecureString value)
        {
            if (value == null)
                return null;

            IntPtr ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                    Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }
    }
}
