/*
 * Defines the view model behind one navigation bar button and an interface for inbox-style flyout
 * menu items. The button holds display state (active, enabled, notification count, index) that
 * raises PropertyChanged only on a real change. It also holds a flyout menu and a priority view,
 * and a replacement view is reported both through PropertyChanged and through a separate
 * PriorityViewChanged event. Running the button's command asks the main window view model to
 * update the view for the button's provider.
 */
using System;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Utilizr.Extensions;

namespace GUI.ViewModel.Navigation
{
    public interface INavigationBarFlyoutInboxMenuItem : INavigationBarFlyoutMenuItem
    {
        DateTime CreatedLocal { get; }
        void InvalidateCreated();
        void InvalidateLocale();
        /// <summary>
        /// This is a static interface member, so one flag is shared by every implementation rather
        /// than kept per item; it starts false.
        /// </summary>
        public static bool IsNavigableByKeyboard { get; set; } = false;
    }

    class NavigationBarButtonViewModel : ParentViewModel, INavigationBarButton
    {
        public ITranslatable ToolTip { get; }
        public string Icon { get; }
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                if (isActive == value) return;
                isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
        public int NotificationCount
        {
            get => _notificationCount;
            set
            {
                if(_notificationCount == value) return;
                _notificationCount = value;
                OnPropertyChanged(nameof(NotificationCount));
            }
        }
        public ICommand NavigationButtonCommand { get; }
        public INavigationBarFlyoutMenu<INavigationBarFlyoutMenuItem> FlyoutMenu { get; }
        public LazyUI PriorityView
        {
            get
            {
                return priorityView;
            }
            set
            {
                // Assigning the view already held raises no events; otherwise bindings are
                // notified first and PriorityViewChanged listeners second.
                if (Equals(priorityView, value)) return;
                priorityView = value;
                OnPropertyChanged(nameof(PriorityView));

                OnPriorityViewChanged(value);
            }
        }
        public event INavigationBarButton.PropertyViewChangedDelegate PriorityViewChanged;
        public int Index
        {
            get => index;
            set
            {
                if (index == value) return;
                index = value;
                OnPropertyChanged(nameof(Index));
            }
        }

        public event INavigationBarButton.CursorKeyCommandDelegate CursorKeyCommand;

        /// <summary>
        /// Buttons start enabled; isActive, the notification count and index start at their
        /// defaults of false and zero.
        /// </summary>
        bool isEnabled = true;

        bool isActive;
        int _notificationCount;
        LazyUI priorityView;
        int index;

        /// <summary>
        /// Backing fields for BeforeUiShown and BeforeUiRemoved; this class only stores the actions
        /// and raises PropertyChanged when they change.
        /// </summary>
        Action _beforeUiShown;
        Action _beforeUiRemoved;


        public NavigationBarButtonViewModel(string icon, ITranslatable toolTip, INavigationBarButtonProvider provider, INavigationBarFlyoutMenu<INavigationBarFlyoutMenuItem> flyoutMenu)
        {
            Icon = icon;
            ToolTip = toolTip;

            FlyoutMenu = flyoutMenu;

            // The provider's button, flyout and active menu item are looked up each time the
            // command runs, not at construction, so the current selection is passed on. A null
            // anywhere along that chain passes null as the parent menu item.
            NavigationButtonCommand = new RelayCommand(obj =>
            {
                var parentMenuItem = provider?.NavigationBarButton?.FlyoutMenu?.ActiveMenuItem;
                MainWindowViewModel.Instance.UpdateView(true, provider, parentMenuItem);
            });
        }

        public Action BeforeUiShown
        {
            get => _beforeUiShown;
            set
            {
                if (Equals(_beforeUiShown, value)) return;
                _beforeUiShown = value;
                OnPropertyChanged(nameof(BeforeUiShown));
            }
        }
        public Action BeforeUiRemoved
        {
            get => _beforeUiRemoved;
            set
            {
                if (Equals(_beforeUiRemoved, value)) return;
                _beforeUiRemoved = value;
                OnPropertyChanged(nameof(BeforeUiRemoved));
            }
        }

        protected virtual void OnPriorityViewChanged(LazyUI newView)
        {
            PriorityViewChanged?.Invoke(this, newView);
        }
    }
}
