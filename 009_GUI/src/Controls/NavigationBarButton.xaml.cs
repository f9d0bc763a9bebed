/*
 * A navigation bar button whose state lives in dependency properties, so view models and styles
 * can bind to it while it also meets the INavigationBarButton contract. Once the control has
 * loaded, LayoutRoot uses the control itself as its DataContext, so the XAML binds straight to
 * these properties. PreviewKeyDown intercepts keys: navigation keys run NavigationButtonCommand,
 * and Up or Down are offered to CursorKeyCommand subscribers. A change to PriorityView flows from
 * the property callback through OnPriorityViewChanged to the PriorityViewChanged event.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using static ami.bol;
using GUI.ViewModel.Navigation;
using Utilizr.Globalisation;
using Utilizr.WPF.Util;

namespace GUI.Controls
{
    public partial class NavigationBarButton : UserControl, GUI.ViewModel.Navigation.INavigationBarButton
    {
        /// <summary>
        /// IsActive defaults to false. Like the other registrations here, storing it as a
        /// dependency property lets it be a binding target and a style setter.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(aaA(), typeof(bool), typeof(NavigationBarButton), new PropertyMetadata(false));
        public static readonly DependencyProperty NavigationButtonCommandProperty = DependencyProperty.Register(aeJ(), typeof(ICommand), typeof(NavigationBarButton), new PropertyMetadata(null));
        public static readonly DependencyProperty FlyoutMenuProperty = DependencyProperty.Register(aej(), typeof(INavigationBarFlyoutMenu<INavigationBarFlyoutMenuItem>), typeof(NavigationBarButton), new PropertyMetadata(null));
        public static readonly DependencyProperty ToolTipProperty = DependencyProperty.Register(aeK(), typeof(ITranslatable), typeof(NavigationBarButton), new PropertyMetadata(null));
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(bY(), typeof(string), typeof(NavigationBarButton), new PropertyMetadata(null));
        /// <summary>
        /// The default is 0 rather than null because the property type is int.
        /// </summary>
        public static readonly DependencyProperty NotificationCountProperty = DependencyProperty.Register(aaa(), typeof(int), typeof(NavigationBarButton), new PropertyMetadata(0));
        /// <summary>
        /// The change callback forwards only the new value; if d is not a NavigationBarButton, the
        /// ?. skips the call. A reset to null still raises PriorityViewChanged, with null as the
        /// view.
        /// </summary>
        public static readonly DependencyProperty PriorityViewProperty = DependencyProperty.Register(aaB(), typeof(LazyUI), typeof(NavigationBarButton), new PropertyMetadata(null, (d, e) => (d as NavigationBarButton)?.OnPriorityViewChanged((LazyUI)e.NewValue)));

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        /// <summary>
        /// This is a plain CLR property, not a dependency property, so it cannot be a binding
        /// target and raises no change notification.
        /// </summary>
        public int Index { get; set; }

        public System.Windows.Input.ICommand NavigationButtonCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(NavigationButtonCommandProperty);
            set => SetValue(NavigationButtonCommandProperty, value);
        }

        public INavigationBarFlyoutMenu<INavigationBarFlyoutMenuItem> FlyoutMenu
        {
            get => (INavigationBarFlyoutMenu<INavigationBarFlyoutMenuItem>)GetValue(FlyoutMenuProperty);
            set => SetValue(FlyoutMenuProperty, value);
        }

        public ITranslatable ToolTip
        {
            get => (ITranslatable)GetValue(ToolTipProperty);
            set => SetValue(ToolTipProperty, value);
        }

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public int NotificationCount
        {
            get => (int)GetValue(NotificationCountProperty);
            set => SetValue(NotificationCountProperty, value);
        }

        public event INavigationBarButton.PropertyViewChangedDelegate PriorityViewChanged;
        public event INavigationBarButton.CursorKeyCommandDelegate CursorKeyCommand;

        /// <summary>
        /// Supplies NavigationBarButtonAutomationPeer so UI automation sees this control through
        /// that custom peer.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new NavigationBarButtonAutomationPeer(this);
        }

        public LazyUI PriorityView
        {
            get => (LazyUI)GetValue(PriorityViewProperty);
            set => SetValue(PriorityViewProperty, value);
        }

        public NavigationBarButton()
        {
            InitializeComponent();
            // Deferred to Loaded so bindings inside LayoutRoot resolve against this control; until
            // the first Loaded, LayoutRoot uses whatever DataContext it inherits.
            Loaded += (s, e) => LayoutRoot.DataContext = this;
            // PreviewKeyDown tunnels before child elements see the key, so marking it handled here
            // stops inner elements from acting on it.
            PreviewKeyDown += (s, e) =>
            {
                // NavigationBar decides which keys count as navigation commands; the command runs
                // with a null parameter and the key is consumed.
                if (NavigationBar.IsNavigationCommandKey(e.Key))
                {
                    NavigationButtonCommand.Execute(null);
                    e.Handled = true;
                }

                // This check runs whatever the check above decided. With several subscribers,
                // Invoke returns the last handler's result. The key is marked handled only when
                // that result is true, so false lets the key keep routing.
                if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    if (CursorKeyCommand != null)
                    {
                        bool? b = CursorKeyCommand?.Invoke(e);
                        if (b.HasValue && b.Value)
                            e.Handled = true;
                    }
                }
            };
        }

        /// <summary>
        /// Plain settable callbacks, not dependency properties, so they cannot be set through
        /// bindings.
        /// </summary>
        public System.Action BeforeUiShown { get; set; }
        public System.Action BeforeUiRemoved { get; set; }

        /// <summary>
        /// Subclasses that override this must call the base method, or PriorityViewChanged stops
        /// firing.
        /// </summary>
        protected virtual void OnPriorityViewChanged(LazyUI newView)
        {
            PriorityViewChanged?.Invoke(this, newView);
        }
    }
}
