using System;

namespace Ipc.Protos
{
    /// <summary>The app's selection of a listed item; not sent.</summary>
    public abstract class SelectableItem
    {
        private protected bool _isSelected;

        /// <summary>Raised when IsSelected changes value.</summary>
        public event EventHandler IsSelectedChanged;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                IsSelectedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
