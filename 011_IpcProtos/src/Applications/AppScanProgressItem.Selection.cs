using System;

namespace Ipc.Protos.Applications
{
    public sealed partial class AppScanProgressItem
    {
        private bool _isSelected;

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

        /// <summary>Size as given, or null when none was found.</summary>
        public string SizeSafe => string.IsNullOrEmpty(Size) ? null : Size;

        /// <summary>Install date as given, or null when none was found.</summary>
        public string InstallDateSafe => string.IsNullOrEmpty(InstallDate) ? null : InstallDate;
    }
}
