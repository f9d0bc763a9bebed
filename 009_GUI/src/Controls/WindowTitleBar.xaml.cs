/*
 * Custom window title bar where dragging the surface moves the host window, and whose close and
 * minimise commands act on that window. The host supplies the window through ParentWindow, which
 * has to be set before any drag or command runs. The layout root uses the control itself as data
 * context, so the properties here and their PropertyChanged notifications are what that layout can
 * bind to.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Brand;
using Utilizr.Util;
using Utilizr.Logging;

namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for WindowTitleBar.xaml
    /// </summary>
    public partial class WindowTitleBar : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to Normal. The CLR setter skips equal values and raises PropertyChanged after
        /// SetValue, but values written straight through SetValue, as WPF bindings do, raise no
        /// PropertyChanged from here.
        /// </summary>
        public static readonly DependencyProperty WindowStateProperty = DependencyProperty.Register("WindowState", typeof(WindowState), typeof(WindowTitleBar), new PropertyMetadata(WindowState.Normal));
        public WindowState WindowState
        {
            get => (WindowState)GetValue(WindowStateProperty);
            set
            {
                if (WindowState == value)
                    return;
                SetValue(WindowStateProperty, value);

                OnPropertyChanged(nameof(WindowState));
            }
        }

        /// <summary>
        /// This is the host window that dragging, closing and minimising act on. It is null by
        /// default, so it has to be assigned before any of those run.
        /// </summary>
        public static readonly DependencyProperty ParentWindowProperty = DependencyProperty.Register("ParentWindow", typeof(Window), typeof(WindowTitleBar), new PropertyMetadata(null));
        public Window ParentWindow
        {
            get => (Window)GetValue(ParentWindowProperty);
            set
            {
                if (object.Equals(ParentWindow, value))
                    return;
                SetValue(ParentWindowProperty, value);

                OnPropertyChanged(nameof(ParentWindow));
            }
        }

        /// <summary>
        /// Defaults to CloseMinimiseMaximise. The callback raises PropertyChanged for ButtonsState
        /// on every change, including changes that bypass the CLR setter.
        /// </summary>
        public static readonly DependencyProperty ButtonStateProperty = DependencyProperty.Register(
            "ButtonsState",
            typeof(WindowTitleBarButtonState),
            typeof(WindowTitleBar),
            new PropertyMetadata(
                WindowTitleBarButtonState.CloseMinimiseMaximise,
                new PropertyChangedCallback(OnButtonStateChanged)
            )
        );
        private static void OnButtonStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var wtb = d as WindowTitleBar;
            if (wtb == null)
                return;

            wtb.OnPropertyChanged(nameof(ButtonsState));
        }
        public WindowTitleBarButtonState ButtonsState
        {
            get => (WindowTitleBarButtonState)GetValue(ButtonStateProperty);
            set
            {
                if (ButtonsState == value)
                    return;
                SetValue(ButtonStateProperty, value);

                // HasMinimiseButton is derived, so its notification comes only from here. A change
                // that reaches the property through SetValue alone, such as a binding, triggers
                // only the callback's ButtonsState notification.
                OnPropertyChanged(nameof(HasMinimiseButton), nameof(ButtonsState));
            }
        }
        /// <summary>
        /// True only for CloseMinimiseMaximise; any other button state gives false.
        /// </summary>
        public bool HasMinimiseButton => ButtonsState == WindowTitleBarButtonState.CloseMinimiseMaximise;

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand CloseCommand { get; }
        public ICommand MinimiseCommand { get; }
        /// <summary>
        /// The brand display name is supplied through a delegate rather than read at construction.
        /// </summary>
        public ITranslatable ButtonCloseNarration { get; } = L._I("title_bar_close_narration", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
        public ITranslatable ButtonMinimiseNarration { get; } = L._I("title_bar_minimize_narration", () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));

        public WindowTitleBar()
        {
            InitializeComponent();
            // Setting the data context on LayoutRoot rather than on the control keeps the
            // control's own DataContext inherited from its host.
            LayoutRoot.DataContext = this;
            LayoutRoot.MouseDown += LayoutRoot_MouseDown;

            CloseCommand = new RelayCommand(Close);
            MinimiseCommand = new RelayCommand(Minimise);
        }


        private void LayoutRoot_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a pressed left button starts a drag. DragMove throws when the left button
                // is not down, and any exception here, including one from a null ParentWindow, is
                // logged and swallowed.
                if (e.ChangedButton == MouseButton.Left &&
                    e.ButtonState == MouseButtonState.Pressed)
                {
                    ParentWindow.DragMove();
                }
            }
            catch (Exception ex)
            {
                Log.Exception("", ex);
            }
        }

        private void Close(object param = null)
        {
            ParentWindow.Close();
        }

        private void Minimise(object param = null)
        {
            ParentWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Raises one PropertyChanged event per name, in the order given; with no subscribers
        /// nothing is raised.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

        }
    }
}
