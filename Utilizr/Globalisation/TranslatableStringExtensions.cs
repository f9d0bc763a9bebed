using System;

namespace Utilizr.Globalisation
{
    /// <summary>
    /// Translatables made from source texts: <c>"Monthly"._I()</c>.
    /// </summary>
    public static class TranslatableStringExtensions
    {
        public static ITranslatable _I(this string text) => global::Utilizr.Globalisation.L._I(text);

        /// <summary>The text as a translatable (same as _I).</summary>
        public static ITranslatable L(this string text) => global::Utilizr.Globalisation.L._I(text);

        public static ITranslatable _I(this string text, Func<object[]> args) => global::Utilizr.Globalisation.L._I(text, args);

        public static ITranslatable _IP(this string singular, string plural, Func<long> n, Func<object[]> args = null) => global::Utilizr.Globalisation.L._IP(singular, plural, n, args);

        /// <summary>
        /// A translatable whose text is the string itself, untranslated (e.g. text from a server).
        /// </summary>
        public static ITranslatable WrapAsTranslatable(this string text) => new FixedTranslatable(text);

        private class FixedTranslatable : ITranslatable
        {
            private readonly string _text;

            public FixedTranslatable(string text)
            {
                _text = text;
            }

            public string Translation => _text;
            public string English => _text;
            public override string ToString() => _text;
        }
    }
}
