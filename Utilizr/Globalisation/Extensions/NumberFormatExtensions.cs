using System;
using System.Globalization;
using System.Linq;

namespace Utilizr.Globalisation.Extensions
{
    public static class NumberFormatExtensions
    {
        private static readonly string[] BANDWIDTH_UNITS = { "bps", "Kbps", "Mbps", "Gbps", "Tbps" };

        /// <summary>
        /// The number in the current language's format, with group separators ("12,345").
        /// </summary>
        public static string ToStringDefault(this long value) => value.ToString("N0", L.CurrentLanguageCulture);

        /// <summary>
        /// A bit rate in decimal units: 1250000 gives "1.25 Mbps" (with 2 decimals).
        /// </summary>
        public static string ToBandwidthString(this long bitsPerSecond, int decimals)
        {
            // Negative rates count as 0. Steps are decimal (1000), stopping at Tbps.
            double value = Math.Max(0, bitsPerSecond);
            int unit = 0;
            while (value >= 1000 && unit < BANDWIDTH_UNITS.Length - 1)
            {
                value /= 1000;
                unit++;
            }
            // Plain bps is a whole number without decimals or group separators: 999 gives "999
            // bps".
            var number = unit == 0 ? ((long)value).ToString(L.CurrentLanguageCulture) : value.ToString("N" + Math.Max(0, decimals), L.CurrentLanguageCulture);
            return number + " " + BANDWIDTH_UNITS[unit];
        }

        /// <summary>
        /// The amount with the currency's symbol in the current language's number format,
        /// e.g. 12.5 in "EUR" gives "€12.50" (decimals 2).
        /// </summary>
        public static string ToCurrencyString(this double amount, string currencyCode, int decimals)
        {
            // A writable clone, so changing the symbol and digits leaves the shared culture's
            // format untouched.
            var culture = (CultureInfo)L.CurrentLanguageCulture.Clone();
            var symbol = GetCurrencySymbol(currencyCode);
            if (symbol != null)
                culture.NumberFormat.CurrencySymbol = symbol;
            culture.NumberFormat.CurrencyDecimalDigits = Math.Max(0, decimals);
            return amount.ToString("C", culture);
        }

        private static string GetCurrencySymbol(string currencyCode)
        {
            if (string.IsNullOrEmpty(currencyCode))
                return null;
            // The first specific culture whose region uses the code. Culture names without a
            // region throw and are skipped.
            var region = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(c =>
                {
                    try { return new RegionInfo(c.Name); }
                    catch (ArgumentException) { return null; }
                })
                .FirstOrDefault(r => r != null && string.Equals(r.ISOCurrencySymbol, currencyCode, StringComparison.OrdinalIgnoreCase));
            // An unknown code becomes its own symbol. The result is null only for a null or empty
            // code, and then the culture's symbol is kept.
            return region?.CurrencySymbol ?? currencyCode;
        }
    }
}
