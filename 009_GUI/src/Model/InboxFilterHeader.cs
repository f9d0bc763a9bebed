/*
 * Lists the inbox filter choices and maps each one to its translatable radio-button label.
 * InboxFilterHeader wraps one choice for binding. Its label is looked up again on every read, and
 * ToString returns the translated text.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public enum InboxFilterType
    {
        All,
        Notification,
        ActivityLog
    }

    public static class InboxFilterTypeEx
    {
        public static ITranslatable ToITranslatable(this InboxFilterType type)
        {
            switch (type)
            {
                case InboxFilterType.Notification:
                    return UI.MASTER_FIH_Radio_Notifications;
                case InboxFilterType.ActivityLog:
                    return UI.MASTER_FIH_Radio_Events;
                // All, and any value outside the declared members, use the "All" label.
                default:
                    return UI.MASTER_FIH_Radio_All;
            }
        }
    }

    public class InboxFilterHeader : INotifyPropertyChanged
    {
        public InboxFilterType FilterType { get; }
        public ITranslatable FilterTypeName
        {
            get
            {
                return FilterType.ToITranslatable();
            }
        }

        public InboxFilterHeader(InboxFilterType filter)
        {
            FilterType = filter;
        }

        public void InvalidateLocale()
        {
            // FilterTypeName maps to the same resource each time, so a language change has to be
            // announced for bindings to fetch its new Translation.
            OnPropertyChanged(nameof(FilterTypeName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            // Controls that display items through ToString show the label in the current language.
            return FilterTypeName.Translation;
        }
    }
}
