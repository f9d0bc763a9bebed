/*
 * Wraps one antivirus definitions-update period so it can be shown and narrated as a localised
 * choice. The constructor picks a display text from the period, NarratorItemState reads it back in
 * the current language, and InvalidateLocale tells bindings to read it again after a language
 * change.
 */
using Ipc.Protos.Antivirus;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public class DefinitionUpdatePeriodWrapper : INotifyPropertyChanged, INarrattable
    {
        public Ipc.Protos.Antivirus.DefinitionsUpdatePeriod Frequency { get; }
        public ITranslatable FriendlyName { get; }

        /// <summary>
        /// Narrator description set from outside; the setter raises PropertyChanged only when
        /// object.Equals reports a different value.
        /// </summary>
        private ITranslatable m_NarratorDescription;
        public ITranslatable NarratorItemDescription
        {
            get => m_NarratorDescription;
            set
            {
                if (object.Equals(m_NarratorDescription, value))
                    return;

                m_NarratorDescription = value;
                OnPropertyChanged(nameof(NarratorItemDescription));
            }
        }

        public DefinitionUpdatePeriodWrapper(Ipc.Protos.Antivirus.DefinitionsUpdatePeriod frequency)
        {
            this.Frequency = frequency;
            switch (frequency)
            {
                // FiveMinutes is the only period given a minutes text. The count 5 is captured by
                // both lambdas, so L._IP gets it both as a number and as format arguments each
                // time it asks for them.
                case Ipc.Protos.Antivirus.DefinitionsUpdatePeriod.FiveMinutes:
                    int minutes = 5;
                    FriendlyName = Utilizr.Globalisation.L._IP(UI.MASTER_AntivirusPage_TimerIntervalComboBox_DetectionTimeFiveMinutes, UI.MASTER_AntivirusPage_TimerIntervalComboBox_DetectionTimeFiveMinutes_a11yName, () =>
                  {
                      return minutes;
                  }, () =>
                  {
                      return Utilizr.Globalisation.L.Args(minutes);
                  });
                    break;
                default:
                    // Any other period is treated as a number of hours equal to the enum's
                    // underlying value. An enum value of 4 gives hours = 4, and the one-hour
                    // resource pair is used with 4 as both count and argument.
                    int hours = (int)frequency;
                    FriendlyName = Utilizr.Globalisation.L._IP(UI.MASTER_AntivirusPage_TimerIntervalComboBox_DetectionTime1Hour, UI.MASTER_AntivirusPage_TimerIntervalComboBox_DetectionTime1Hour_a11yName, () =>
                    {
                        return hours;
                    }, () =>
                    {
                        return Utilizr.Globalisation.L.Args(hours);
                    });
                    break;
            }
        }
        public override string ToString()
        {
            // Returns an empty string, so anything that falls back on ToString shows no text; the
            // readable label comes from FriendlyName.
            return string.Empty;
        }
        public void InvalidateLocale()
        {
            // FriendlyName keeps the same ITranslatable instance, so a language change has to be
            // announced by hand for bindings to re-read its Translation.
            OnPropertyChanged(nameof(FriendlyName));
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string NarratorItemState()
        {
            return FriendlyName.Translation;
        }
    }
}
