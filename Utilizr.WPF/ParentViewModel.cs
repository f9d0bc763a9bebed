using System.ComponentModel;

namespace Utilizr.WPF
{
    /// <summary>
    /// Base of the view models: change notification and a hook to refresh translated texts.
    /// </summary>
    public abstract class ParentViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Log category of the view model: its class name.
        /// </summary>
        protected string LogCat => GetType().Name;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                OnPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Called after the UI language changed; overrides raise the changes of their texts.
        /// </summary>
        public virtual void InvalidateLocale()
        {
        }
    }
}
