/*
 * Wraps an optional scheduled day of week as a bindable, narratable choice whose friendly name is
 * a localized label picked at construction. It starts with a repeat-day narrator description,
 * which an owning schedule item can replace. The wrapper subscribes itself to the locale change
 * event and re-announces its texts whenever the locale changes.
 */
using System.ComponentModel;
using GUI.Locale;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;
using static GUI.Locale.LocaleText;

namespace GUI.Model
{
    public class ScheduledDayOfWeekWrapper : INotifyPropertyChanged, INarrattable
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        private ScheduledDayOfWeek? DayOfWeek { get; }

        public ITranslatable FriendlyName { get; }

        /// <summary>
        /// Default narration text; ScanScheduleItem overwrites it whenever its Description changes
        /// to a different value.
        /// </summary>
        private ITranslatable? _narratorItemDescription = L._I(LocaleText.MyComputer.RepeatDay);

        public ITranslatable? NarratorItemDescription
        {
            get => _narratorItemDescription;
            set
            {
                if (Equals(_narratorItemDescription, value))
                {
                    return;
                }

                _narratorItemDescription = value;
                OnPropertyChanged(nameof(NarratorItemDescription));
            }
        }

        public string? NarratorItemState()
        {
            // Narrates the translated day label, not the stored DayOfWeek value.
            return FriendlyName.Translation;
        }

        public ScheduledDayOfWeekWrapper(ScheduledDayOfWeek? repeatDayOfWeek = null)
        {
            DayOfWeek = repeatDayOfWeek;
            // Each of the seven named days gets its own label; null or any other value gets L._I
            // of an empty string.
            FriendlyName = repeatDayOfWeek switch
            {
                ScheduledDayOfWeek.Sunday => L._I(LocaleText.MyComputer.EverySunday),
                ScheduledDayOfWeek.Monday => L._I(LocaleText.MyComputer.EveryMonday),
                ScheduledDayOfWeek.Tuesday => L._I(LocaleText.MyComputer.EveryTuesday),
                ScheduledDayOfWeek.Wednesday => L._I(LocaleText.MyComputer.EveryWednesday),
                ScheduledDayOfWeek.Thursday => L._I(LocaleText.MyComputer.EveryThursday),
                ScheduledDayOfWeek.Friday => L._I(LocaleText.MyComputer.EveryFriday),
                ScheduledDayOfWeek.Saturday => L._I(LocaleText.MyComputer.EverySaturday),
                _ => L._I(string.Empty)
            };

            // The handler captures this wrapper, so the static L.LocaleChanged event keeps it
            // reachable; each wrapper created adds one more handler.
            L.LocaleChanged += (s, e) =>
            {
                InvalidateLocale();
            };
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(FriendlyName), nameof(NarratorItemDescription));
        }

        public override string ToString()
        {
            return string.Empty;
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
