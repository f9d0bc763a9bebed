using Utilizr.Globalisation;

namespace Ipc.Protos.Vpn
{
    public sealed partial class ServerLocation
    {
        private ITranslatable _displayName;

        /// <summary>
        /// "Country - City", or the country alone when there is no city; the best location shows
        /// as such. Built once and again after <see cref="InvalidateLocale"/>.
        /// </summary>
        public ITranslatable DisplayName => _displayName ??= IsBestLocation
            ? L._I("Best location")
            : (string.IsNullOrEmpty(City) ? Country : Country + " - " + City).WrapAsTranslatable();

        /// <summary>Sort key: country, then city, ignoring the display language.</summary>
        public string SortAscValue => (Country + " " + City).Trim();

        /// <summary>Only a location with an id can be connected to, so only those are sent.</summary>
        public bool IsValidForIpc => !string.IsNullOrEmpty(Id);

        public void UpdateCountryCode(string countryCode)
        {
            CountryCode = countryCode ?? string.Empty;
        }

        public void InvalidateLocale()
        {
            _displayName = null;
        }
    }
}
