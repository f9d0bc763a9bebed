/*
 * Pairs an on-demand scan type with the translatable text shown for it; both are fixed at
 * construction.
 */
using System.ComponentModel;
using Ipc.Protos.Antivirus;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public class StartScanButtonOption : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public OnDemandScanType Option { get; }
        public ITranslatable OptionText { get; }

        public StartScanButtonOption(OnDemandScanType option, ITranslatable optionText)
        {
            Option = option;
            OptionText = optionText;
        }

        /// <summary>
        /// The text object never changes, so this only announces OptionText again, and bindings
        /// read its translation for the current language.
        /// </summary>
        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(OptionText));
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
