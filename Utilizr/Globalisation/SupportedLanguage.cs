using System.Globalization;

namespace Utilizr.Globalisation
{
    /// <summary>
    /// A language there are translations for.
    /// </summary>
    public class SupportedLanguage
    {
        /// <summary>
        /// Names come from the runtime's culture data. A tag the runtime does not know uses the tag
        /// itself for both names.
        /// </summary>
        public SupportedLanguage(string ietfLanguageTag)
        {
            IetfLanguageTag = ietfLanguageTag;
            try
            {
                // A null tag throws ArgumentNullException here, which is not caught.
                var culture = CultureInfo.GetCultureInfo(ietfLanguageTag);
                Name = culture.EnglishName;
                NativeName = culture.NativeName;
            }
            catch (CultureNotFoundException)
            {
                Name = NativeName = ietfLanguageTag;
            }
        }

        /// <summary>
        /// The given names are used as they are, with no culture lookup.
        /// </summary>
        public SupportedLanguage(string name, string nativeName, string ietfLanguageTag)
        {
            Name = name;
            NativeName = nativeName;
            IetfLanguageTag = ietfLanguageTag;
        }

        public string IetfLanguageTag { get; }
        public string Name { get; }
        public string NativeName { get; }
    }
}
