/*
 * Represents one labelled value in the inbox. It stores a translatable name and one of four kinds
 * of value source: a fixed string, a translatable text, a callback that builds the string, or a
 * timestamp turned into a localised date-time text. Value picks whichever source was supplied, and
 * InvalidateLocale makes bindings re-read both the name and the value.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Utilizr.Extensions;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public class InboxDataPoint : INotifyPropertyChanged
    {
        private readonly string _displayValue;
        private readonly ITranslatable _displayValueText;
        private readonly Func<string> _reloadableDisplayValueText;
        public ITranslatable Name { get; }
        public string Value
        {
            get
            {
                // The callback wins over everything else. Next comes the fixed string, and the
                // translatable text is used only when the string is null. Each public constructor
                // fills exactly one source.
                if (_reloadableDisplayValueText != null)
                    return _reloadableDisplayValueText();

                return _displayValue ?? _displayValueText.Translation;
            }
        }

        private InboxDataPoint(ITranslatable name)
        {
            Name = name;
        }

        public InboxDataPoint(ITranslatable name, string displayValue) : this(name)
        {
            _displayValue = displayValue;
        }

        public InboxDataPoint(ITranslatable name, ITranslatable displayTextValue) : this(name)
        {
            _displayValueText = displayTextValue;
        }
        public InboxDataPoint(ITranslatable name, Func<string> reloadValue) : this(name)
        {
            _reloadableDisplayValueText = reloadValue;
        }

        public InboxDataPoint(ITranslatable name, long scanUnixTimestamp) : this(name)
        {
            // The timestamp is read as UTC and turned into local time once, here. Only the
            // formatting inside the lambda is redone later, using the culture that is current at
            // that moment.
            var start = scanUnixTimestamp.ToDateTime(DateTimeKind.Utc).ToLocalTime();

            _displayValueText = L._I(UI.MASTER_FIH_Widget_DateTime, () => L.Args(start.ToString(Enums.MASTER_UTIL_Enums_DateFormat.DateOnly, L.CurrentLanguageCulture), start.ToString(Enums.MASTER_UTIL_Enums_DateFormat.TimeOnly, L.CurrentLanguageCulture)));
        }

        public void InvalidateLocale()
        {
            // Both properties may depend on the current language, so both are announced together.
            OnPropertyChanged(nameof(Name), nameof(Value));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
