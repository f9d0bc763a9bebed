/*
 * A heading row for the server location list, holding translatable header text and the string by
 * which it is ordered among server entries.
 */
using System.ComponentModel;
using PropertyChanged;
using Utilizr.Globalisation;

namespace GUI.Model
{
    [AddINotifyPropertyChangedInterface]
    public class ServerLocationWrapperHeader : IServerLocationHeader, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ITranslatable HeaderText { get; }
        public string AscSortValue { get; }
        /// <summary>
        /// Get-only and never assigned, so headers report false here, whereas both server entry
        /// types report true.
        /// </summary>
        public bool IsEnabled { get; }
        /// <summary>
        /// Starts true; the setter lets a caller hide the row later.
        /// </summary>
        public bool ShowInList { get; set; } = true;

        public ServerLocationWrapperHeader(ITranslatable header, string ascSortValue)
        {
            HeaderText = header;
            AscSortValue = ascSortValue;
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(HeaderText));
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
