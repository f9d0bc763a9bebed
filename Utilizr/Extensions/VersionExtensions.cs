using System;

namespace Utilizr.Extensions
{
    public static class VersionExtensions
    {
        /// <summary>
        /// Like Version.ToString(fieldCount), but undefined fields (-1) are written as 0 instead of throwing;
        /// a null version gives "0" fields.
        /// </summary>
        public static string SafeToString(this Version version, int fieldCount)
        {
            var fields = new[]
            {
                version?.Major ?? 0,
                version?.Minor ?? 0,
                version?.Build ?? 0,
                version?.Revision ?? 0,
            };
            fieldCount = Math.Clamp(fieldCount, 1, 4);
            var parts = new string[fieldCount];
            for (int i = 0; i < fieldCount; i++)
                parts[i] = Math.Max(0, fields[i]).ToString();
            return string.Join(".", parts);
        }
    }
}
