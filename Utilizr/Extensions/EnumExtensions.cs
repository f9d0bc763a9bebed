using System;
using System.Text;

namespace Utilizr.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The member name in lower snake case: SuccessReloadNeeded gives "success_reload_needed".
        /// </summary>
        public static string ToLowerSnakeCase(this Enum value)
        {
            var name = value.ToString();
            var sb = new StringBuilder(name.Length + 8);
            for (int i = 0; i < name.Length; i++)
            {
                var c = name[i];
                if (char.IsUpper(c))
                {
                    // An underscore goes before a capital that follows a lower-case letter or
                    // digit, or before the last capital of a run followed by lower case:
                    // HTTPServer gives http_server, and Ipv4Address gives ipv4_address.
                    bool boundary = i > 0 && (char.IsLower(name[i - 1]) || char.IsDigit(name[i - 1])
                        || (i + 1 < name.Length && char.IsLower(name[i + 1]) && char.IsUpper(name[i - 1])));
                    if (boundary && sb.Length > 0 && sb[sb.Length - 1] != '_')
                        sb.Append('_');
                    sb.Append(char.ToLowerInvariant(c));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
