using System;
using System.ComponentModel;
using System.Windows;

namespace Utilizr.WPF.Model
{
    /// <summary>
    /// What a light box shows and how it may be closed. One made with a view starts shown. Setting
    /// Show to false after it was shown runs the close callback once per closing.
    /// </summary>
    public class LightBoxInfo : INotifyPropertyChanged
    {
        private UIElement _view;
        private bool _show;

        public event PropertyChangedEventHandler PropertyChanged;

        public UIElement View
        {
            get => _view;
            set
            {
                if (Equals(_view, value))
                    return;
                _view = value;
                OnPropertyChanged(nameof(View));
            }
        }

        public bool Show
        {
            get => _show;
            set
            {
                if (_show == value)
                    return;
                _show = value;
                OnPropertyChanged(nameof(Show));
                if (!value)
                    OnLightBoxClose?.Invoke();
            }
        }

        public bool ShowCloseButton { get; set; }
        public bool CanCloseOnBgClicked { get; set; }

        /// <summary>
        /// While shown, the user may not navigate away from the page under the light box.
        /// </summary>
        public bool PreventNavigation { get; set; }

        public Action OnLightBoxClose { get; set; }

        public LightBoxInfo(UIElement view, bool showCloseButton = false, bool canCloseOnBgClicked = false, bool preventNavigation = false, Action onLightBoxClose = null)
        {
            _view = view;
            _show = view != null;
            ShowCloseButton = showCloseButton;
            CanCloseOnBgClicked = canCloseOnBgClicked;
            PreventNavigation = preventNavigation;
            OnLightBoxClose = onLightBoxClose;
        }

        /// <summary>
        /// A hidden light box without a view, for a dialog to fill in.
        /// </summary>
        public static LightBoxInfo Empty()
        {
            return new LightBoxInfo(null);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
