using System;
using Utilizr.Globalisation;

namespace GUI
{
    /// <summary>
    /// A key of the language resources. It is its own translation (it translates on every read,
    /// so it follows language changes), and it converts to the key string where a key is asked
    /// for, such as L._I(key).
    /// </summary>
    public sealed class LocalisedKey : ITranslatable
    {
        public static readonly LocalisedKey Empty = new(string.Empty);

        public string Key { get; }

        public LocalisedKey(string key)
        {
            Key = key ?? string.Empty;
        }

        public string Translation => Key.Length == 0 ? string.Empty : global::Utilizr.Globalisation.L._(Key);

        public string English => Key;

        /// <summary>
        /// The translation with the arguments filled in when it is read.
        /// </summary>
        public ITranslatable I(Func<object[]> args = null) => global::Utilizr.Globalisation.L._I(Key, args);

        public ITranslatable L(Func<object[]> args = null) => global::Utilizr.Globalisation.L._I(Key, args);

        public override string ToString() => Translation;

        public static implicit operator string(LocalisedKey key) => key?.Key;
    }
}
