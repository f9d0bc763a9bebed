/*
 * Holds a location string and its CustomScanLocationType, both fixed at construction, and a
 * mutable IsRemovePending flag. Changing the flag raises two notifications: PropertyChanged for
 * data binding, and a plain IsRemovePendingChanged event for code that listens to this one flag.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GUI.Model
{
    public class CustomScanLocation : INotifyPropertyChanged
    {
        public CustomScanLocation(string location, CustomScanLocationType locationType)
        {
            Location = location;
            LocationType = locationType;
        }
        public string Location { get; }
        public CustomScanLocationType LocationType { get; }

        private bool _isRemovePending;
        public bool IsRemovePending
        {
            get => _isRemovePending;
            set
            {
                // Assigning the current value returns early, so neither event fires. A real change
                // raises PropertyChanged first and IsRemovePendingChanged second, so listeners on
                // the second event already see the new value.
                if (_isRemovePending == value)
                    return;

                _isRemovePending = value;
                OnPropertyChanged(nameof(IsRemovePending));
                OnIsRemovedPendingChanged();
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        public event EventHandler? IsRemovePendingChanged;
        protected virtual void OnIsRemovedPendingChanged()
        {
            IsRemovePendingChanged?.Invoke(this, EventArgs.Empty);
        }
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
