using System;

namespace Utilizr.Globalisation.Extensions
{
    /// <summary>
    /// Decimal places of a formatted number.
    /// </summary>
    public enum DecimalPrecision
    {
        Zero = 0,
        One = 1,
        Two = 2,
    }

    /// <summary>
    /// Byte counts as translated text with binary units: "512 bytes", "1.5 MB".
    /// </summary>
    public static class ByteConverter
    {
        private static readonly string[] UNITS = { "KB", "MB", "GB", "TB", "PB" };

        public static string ToBytesString(this long bytes, DecimalPrecision precision) => ToBytesString(bytes, (int)precision, true);

        /// <summary>
        /// Splits a byte count into its number and unit ("1.5" and "MB"; below 1 KB the unit is "bytes").
        /// </summary>
        public static void ToBytesString(long bytes, ref double number, ref string unit)
        {
            if (Math.Abs(bytes) < 1024)
            {
                number = bytes;
                unit = L._P("byte", "bytes", bytes);
                return;
            }

            double value = bytes;
            int index = -1;
            while (Math.Abs(value) >= 1024 && index < UNITS.Length - 1)
            {
                value /= 1024;
                index++;
            }
            number = Math.Round(value, 2);
            unit = L._(UNITS[index]);
        }

        /// <param name="decimals">Decimal places of the number.</param>
        /// <param name="trimZeros">Drop trailing zero decimals ("2 MB" for "2.00 MB").</param>
        public static string ToBytesString(this long bytes, int decimals = 2, bool trimZeros = true)
        {
            if (Math.Abs(bytes) < 1024)
                return L._P("{0} byte", "{0} bytes", bytes, bytes);

            double value = bytes;
            int unit = -1;
            while (Math.Abs(value) >= 1024 && unit < UNITS.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            var format = "N" + Math.Max(0, decimals);
            var number = value.ToString(format, L.CurrentLanguageCulture);
            if (trimZeros && decimals > 0)
            {
                var separator = L.CurrentLanguageCulture.NumberFormat.NumberDecimalSeparator;
                if (number.Contains(separator))
                    number = number.TrimEnd('0').TrimEnd(separator.ToCharArray());
            }
            return L._("{0} " + UNITS[unit], number);
        }
    }
}
