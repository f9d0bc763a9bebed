/*
 * Bindable pair of a translatable name and an icon string for one support store platform entry.
 * Both setters skip notification when the value is unchanged. InvalidateLocale raises Name again
 * so that bound views reread its translation after a language switch.
 */
using System.ComponentModel;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public class SupportStorePlatform : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Icon
        {
            get => _icon;
            set
            {
                // The comparison is ordinal, so icons that differ only in letter case still count
                // as a change and notify.
                if (string.Equals(_icon, value, System.StringComparison.Ordinal))
                    return;
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }
        private string _icon;

        public ITranslatable Name
        {
            get => _name;
            set
            {
                if (Equals(_name, value))
                    return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        private ITranslatable _name;

        public SupportStorePlatform(ITranslatable name, string icon)
        {
            Name = name;
            Icon = icon;
        }

        public void InvalidateLocale()
        {
            // The Name reference does not change on a locale switch, so the setter's equality
            // check would suppress the notification; it is raised here directly.
            OnPropertyChanged(nameof(Name));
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
