/*
 * Pairs a transport layer protocol value with its translatable label and exposes both to data
 * binding and to screen-reader narration. Owners call InvalidateLocale after a language change so
 * that bindings read the Description translation again.
 */
using System.ComponentModel;
using Ipc.Protos.Vpn;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public partial class TransportLayerProtocolWrapper : INotifyPropertyChanged, INarrattable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public TransportLayerProtocol Protocol { get; }
        public ITranslatable Description { get; }

        public ITranslatable NarratorItemDescription
        {
            // The narration label is a fixed translated phrase; the item's own spoken text comes
            // from NarratorItemState.
            get => "Transport protocol used:".L();
            set
            {
                if (Equals(NarratorItemDescription, value))
                    return;

                OnPropertyChanged(nameof(NarratorItemDescription));
            }
        }

        public TransportLayerProtocolWrapper(TransportLayerProtocol protocol, ITranslatable description)
        {
            Protocol = protocol;
            Description = description;
        }

        public void InvalidateLocale()
        {
            // Description is the same object after a locale change; raising PropertyChanged makes
            // bound views fetch its Translation again in the new language.
            OnPropertyChanged(nameof(Description));
        }

        /// <summary>
        /// Raises one PropertyChanged event per name, in the order given; with no subscribers
        /// nothing happens.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string NarratorItemState()
        {
            return Description.Translation;
        }
        
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
