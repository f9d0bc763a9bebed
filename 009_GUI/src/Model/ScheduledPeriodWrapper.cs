/*
 * Wraps an optional ScheduledPeriod for display and picks a fixed translatable label for it once,
 * in the constructor, which the narrator also reads as the item's state. A static locale-change
 * event is hooked so that the label and narrator description raise PropertyChanged again whenever
 * the language switches, and bindings then re-read the current translation.
 */
using System.ComponentModel;
using PropertyChanged;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;

namespace GUI.Model
{
    [AddINotifyPropertyChangedInterface]
    public class ScheduledPeriodWrapper : INotifyPropertyChanged, INarrattable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private ScheduledPeriod? Period { get; }

        public ITranslatable FriendlyName { get; }
        public ITranslatable NarratorItemDescription { get; set; } = L._I("Scheduled period");
        public string NarratorItemState() => FriendlyName.Translation;

        public ScheduledPeriodWrapper(ScheduledPeriod? repeatPeriod = null)
        {
            Period = repeatPeriod;
            // Week maps to 'Once a week' and FourWeeks to 'Once a month'; null or any period not
            // listed falls through to an empty translatable.
            FriendlyName = repeatPeriod switch
            {
                ScheduledPeriod.Day => L._I("Every day"),
                ScheduledPeriod.Week => L._I("Once a week"),
                ScheduledPeriod.FourWeeks => L._I("Once a month"),
                ScheduledPeriod.Quarterly => L._I("Every 3 months"),
                ScheduledPeriod.HalfYearly => L._I("Every 6 months"),
                _ => string.Empty.WrapAsTranslatable(),
            };

            L.LocaleChanged += (s, e) => InvalidateLocale();
        }

        /// <summary>
        /// Gives an empty string whatever the period is; the label is read through FriendlyName.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(FriendlyName), nameof(NarratorItemDescription));
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
