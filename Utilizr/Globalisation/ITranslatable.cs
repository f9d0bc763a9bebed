using System;

namespace Utilizr.Globalisation
{
    /// <summary>
    /// Text translated on every read, so it follows language changes.
    /// </summary>
    public interface ITranslatable
    {
        /// <summary>The text in the current language.</summary>
        string Translation { get; }

        /// <summary>The text in the source (English) language.</summary>
        string English { get; }
    }

    internal class Translatable : ITranslatable
    {
        private readonly string _singular;
        private readonly string _plural;
        private readonly Func<long> _count;
        private readonly Func<object[]> _args;

        public Translatable(string singular, string plural, Func<long> count, Func<object[]> args)
        {
            _singular = singular;
            _plural = plural;
            _count = count;
            _args = args;
        }

        public string Translation => _count == null
            ? L.Translate(_singular, _args?.Invoke())
            : L._P(_singular, _plural, _count(), _args?.Invoke() ?? Array.Empty<object>());

        public string English
        {
            get
            {
                var source = _count == null || _count() == 1 ? _singular : _plural;
                return L.FormatSafe(source, _args?.Invoke());
            }
        }

        public override string ToString() => Translation;
    }
}

namespace Utilizr.Globalisation
{
    /// <summary>
    /// Text from <see cref="L._(string, object[])"/>: usable as a string, and as an ITranslatable
    /// that is translated again on every read.
    /// </summary>
    public sealed class TranslatedText : ITranslatable
    {
        private readonly Func<string> _translate;
        private readonly Func<string> _english;

        internal TranslatedText(Func<string> translate, Func<string> english)
        {
            _translate = translate;
            _english = english;
        }

        public string Translation => _translate();

        public string English => _english();

        public override string ToString() => Translation;

        public static implicit operator string(TranslatedText text) => text?.Translation;
    }
}
