/*
 * Holds the text and image of one status tile. Title and image come from the constructor;
 * timestamp, message and tooltip are set afterwards, and the weaver attribute reports those
 * changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Utilizr.Globalisation;
using PropertyChanged;

namespace GUI.Model
{
    [AddINotifyPropertyChangedInterface]
    public class StatusTile : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ITranslatable Title { get; set; }
        public ITranslatable TimestampText { get; set; }
        public ITranslatable MessageText { get; set; }
        /// <summary>
        /// Starts true, so the message shows unless a caller sets this to false.
        /// </summary>
        public bool ShowMessageText { get; set; } = true;
        public string Image { get; set; }
        public ITranslatable ToolTipText { get; set; }

        public StatusTile(ITranslatable title, string image)
        {
            Title = title;
            Image = image;
        }

        /// <summary>
        /// Title, timestamp and message are announced again so bindings re-read their translations.
        /// </summary>
        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(Title), nameof(TimestampText), nameof(MessageText));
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
