/*
 * Bindable list entry that pairs a UITheme value with its translatable display name and also
 * provides narrator text. Name and UITheme are fixed at construction and only the narrator
 * description can be replaced. InvalidateLocale raises notifications for the name and the narrator
 * state so that views reread their translations.
 */
using System.ComponentModel;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public class ThemeEntry : INotifyPropertyChanged, INarrattable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ITranslatable Name { get; }
        public UITheme UITheme { get; }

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
        private ITranslatable _narratorItemDescription = "Theme selected:".L();

        public ThemeEntry(ITranslatable name, UITheme uiTheme)
        {
            Name = name;
            UITheme = uiTheme;
        }
        
        public void InvalidateLocale()
        {
            // Name never changes its reference, so after a language switch this notification is
            // raised explicitly to make bindings reread Name.Translation.
            OnPropertyChanged(nameof(Name), nameof(NarratorItemState));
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
            // Empty text keeps rendering that relies on ToString blank; the displayed text comes
            // from Name.
            return string.Empty;
        }

        public string NarratorItemState()
        {
            // Reads the translation on each call, so it follows the active locale without caching.
            return Name.Translation;
        }
    }
}
