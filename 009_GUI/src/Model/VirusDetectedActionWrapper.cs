/*
 * Bindable option for what to do when a virus is detected, pairing a VirusDetectedAction with a
 * translatable label and narrator text. The label is chosen once in the constructor.
 * InvalidateLocale raises notifications for the label and the narrator state so that views reread
 * the translation after a language switch.
 */
using System.ComponentModel;
using GUI.Model;
using Ipc.Protos.Antivirus;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public class VirusDetectedActionWrapper : INotifyPropertyChanged, INarrattable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public VirusDetectedAction Action { get; }
        public ITranslatable FriendlyName { get; }

        public ITranslatable NarratorItemDescription
        {
            get => _narratorItemDescription;
            set
            {
                if (Equals(_narratorItemDescription, value))
                    return;
                _narratorItemDescription = value;
                OnPropertyChanged(nameof(NarratorItemDescription));
            }
        }
        private ITranslatable _narratorItemDescription;

        public VirusDetectedActionWrapper(VirusDetectedAction action, ITranslatable narratorDescription)
        {
            Action = action;
            // Only Quarantine gets the Quarantine label; every other action value is labeled
            // Delete.
            FriendlyName = action == VirusDetectedAction.Quarantine ? "Quarantine".L() : "Delete".L();
            // Assigned through the setter, which raises PropertyChanged here, although no handler
            // can be attached yet during construction.
            NarratorItemDescription = narratorDescription;
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(FriendlyName), nameof(NarratorItemState));
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override string ToString()
        {
            return string.Empty;
        }

        public string NarratorItemState()
        {
            // Returns the label's translation for the locale that is active when it is called.
            return FriendlyName.Translation;
        }
    }
}
