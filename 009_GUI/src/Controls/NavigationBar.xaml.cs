/*
 * A WPF user control for a navigation bar. It splits a button list into main buttons and a
 * trailing account button, tracks which button and flyout menu item are active, and publishes the
 * resulting LazyUI as CurrentView. Setting RootButtons wires priority-view handlers and
 * wrap-around arrow-key focus. Setting ActiveNavigationButton either shows that button's priority
 * view or subscribes to its flyout menu and pushes the menu's active item into
 * ActiveNavigationFlyoutMenuItem. That property's callback resolves the item to a view and hands
 * it to UpdateCurrentView. The control also drags its parent window on left mouse down and
 * refreshes its logo on theme changes.
 */
using AppMetricSdk.Model;
using GUI.ViewModel;
using GUI.ViewModel.Navigation;
using HelperClient;
using metric_geezer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Utilizr;
using Utilizr.Logging;
using Utilizr.WPF.Util;

namespace GUI.Controls
{
    public partial class NavigationBar : UserControl, INavigationBar, INotifyPropertyChanged
    {
        #region Accelerator keys

        /// <summary>
        ///     Wether a key is a navigation command key.
        /// </summary>
        public static bool IsNavigationCommandKey(Key key)
        {
            // Only Enter counts; every other key, arrows included, returns false.
            return key == Key.Enter;
        }

        #endregion
        /// <summary>
        /// Holds the non-web menu item that was active when a web entry took over, so it can be
        /// deactivated once the user leaves the web entries.
        /// </summary>
        private INavigationBarFlyoutMenuItem _previousFlyoutMenuItem;

        public event PropertyChangedEventHandler PropertyChanged;

        #region Visual Children

        /// <summary>
        /// Depth-first, pre-order search: each child is tested, then its whole subtree, before the
        /// next sibling. It returns the first match, or null if none is found. The parent passed in
        /// is never tested itself.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            // Visual tree root recursion code graciously borrowed from 
            // MSDN (http://msdn.microsoft.com/en-us/library/dd407495(VS.85).aspx)

            var count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is T castedChild)
                    return castedChild;

                T childOfChild = FindVisualChild<T>(child);

                if (childOfChild != null)
                    return childOfChild;
            }

            return null;
        }

        #endregion

        #region RootButtons Dependency Property

        public static readonly DependencyProperty RootButtonsProperty = DependencyProperty.Register("RootButtons", typeof(List<INavigationBarButton>), typeof(NavigationBar), new PropertyMetadata(null, OnRootButtonsChanged));

        private static void OnRootButtonsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Ignores values that are null or not a List<INavigationBarButton>; nothing is split
            // or wired in that case.
            if (!(d is NavigationBar navBar)
                || e.NewValue == null
                || !(e.NewValue is List<INavigationBarButton> list)
            )
                return;

            // All but the last button become main buttons and the last becomes the account button.
            // With 5 buttons, 4 are main and 1 is the account button. With an empty list, Take(-1)
            // yields an empty list and LastOrDefault gives null.
            navBar.MainButtons = list.Take(list.Count - 1)?.ToList();
            navBar.AccountButton = list.LastOrDefault();
            list.ForEach(p =>
            {
                p.PriorityViewChanged += (navBtn, newView) =>
                {
                    if (newView != null)
                    {
                        // A new priority view replaces the current view only when it comes from
                        // the button that is already active.
                        if (navBar.ActiveNavigationButton == navBtn)
                            navBar.UpdateCurrentView(newView);
                    }
                    else if (navBar.ActiveNavigationButton == navBtn)
                    {
                        // When the active button's priority view is cleared, setting the button to
                        // null and back re-runs OnActiveNavigationButtonChanged, so the
                        // flyout-menu path takes over. The null-then-item pair forces the flyout
                        // item callback to fire even if the same item is still active, because
                        // dependency property callbacks only run on a real value change.
                        navBar.ActiveNavigationButton = null;
                        navBar.ActiveNavigationButton = navBtn;
                        navBar.SetCurrentValue(ActiveNavigationFlyoutMenuItemProperty, null);
                        navBar.SetCurrentValue(ActiveNavigationFlyoutMenuItemProperty, navBar.ActiveNavigationButton.FlyoutMenu?.ActiveMenuItem);
                    }
                };
            });

            // The account element is the first NavigationBarButton in a depth-first walk of the
            // bar's visual tree. Home and settings are looked up by list index. If a container is
            // not generated yet, that lookup gives null and its handler is simply not attached.
            NavigationBarButton accountElement = FindVisualChild<NavigationBarButton>(navBar);
            NavigationBarButton homeElement = GetNavigationBarButtonAt(navBar, 0);
            NavigationBarButton settingsElement = GetNavigationBarButtonAt(navBar, 3);

            if (homeElement != null)
            {
                // Together the three handlers make focus wrap around: Left from home and Right
                // from settings go to the account button, and from the account button Right goes
                // to home and Left goes to settings.
                homeElement.CursorKeyCommand += (keyEventArgs) =>
                {
                    if (keyEventArgs.Key == Key.Left
                        && accountElement != null)
                    {
                        Keyboard.Focus(accountElement);
                        // Each handler returns true only when it moved focus, and false for any
                        // other key or when the target element is missing.
                        return true;
                    }
                    return false;
                };
            }

            if (settingsElement != null)
            {
                settingsElement.CursorKeyCommand += (keyEventArgs) =>
                {
                    if (keyEventArgs.Key == Key.Right
                        && accountElement != null)
                    {
                        Keyboard.Focus(accountElement);
                        return true;
                    }
                    return false;
                };
            }

            if (accountElement != null)
            {
                accountElement.CursorKeyCommand += (keyEventArgs) =>
                {
                    if (keyEventArgs.Key == Key.Right
                        && homeElement != null)
                    {
                        Keyboard.Focus(homeElement);
                        return true;
                    }
                    if (keyEventArgs.Key == Key.Left
                        && settingsElement != null)
                    {
                        Keyboard.Focus(settingsElement);
                        return true;
                    }
                    return false;
                };
            }
        }

        /// <summary>
        /// Retrieves the NavigationBarButton at the specified index using ItemContainerGenerator.
        /// </summary>
        private static NavigationBarButton GetNavigationBarButtonAt(NavigationBar navBar, int index)
        {
            try
            {
                // Out-of-range indexes, for example asking for index 3 when fewer than 4 items
                // exist, return null instead of throwing.
                if (index < 0 || index >= navBar.MainButtonList.Items.Count)
                    return null;

                var container = navBar.MainButtonList.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
                // The container may not be generated yet, for example before the first layout
                // pass. A forced layout and a scroll to the item trigger generation, and the
                // lookup is retried once; if it is still missing, null is returned.
                if (container == null)
                {
                    navBar.MainButtonList.UpdateLayout();
                    navBar.MainButtonList.ScrollIntoView(navBar.MainButtonList.Items[index]);
                    container = navBar.MainButtonList.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
                }

                return container == null ? null : FindVisualChild<NavigationBarButton>(container);
            }
            catch (Exception e)
            {
                // Any failure is logged and turned into null, so the caller just skips wiring that
                // button.
                Log.Exception(CLASSNAME, e);
                return null;
            }
        }
        
        public List<INavigationBarButton> RootButtons
        {
            get => (List<INavigationBarButton>)GetValue(RootButtonsProperty);
            set
            {
                // Only code that goes through this setter raises PropertyChanged; bindings and
                // SetValue calls write the dependency property directly and skip it.
                if (object.Equals(RootButtons, value))
                    return;
                SetValue(RootButtonsProperty, value);
                OnPropertyChanged(nameof(RootButtons));
            }
        }


        #endregion

        #region ActiveNavigationButton DependencyProperty

        public static readonly DependencyProperty ActiveNavigationButtonProperty = DependencyProperty.Register("ActiveNavigationButton", typeof(INavigationBarButton), typeof(NavigationBar), new PropertyMetadata(null, OnActiveNavigationButtonChanged));

        private static void OnActiveNavigationButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is NavigationBar navBar))
                return;

            // Detaches from the previous button's flyout menu and view entries, so an inactive
            // menu can no longer change CurrentView.
            if (e.OldValue is INavigationBarButton oldNavigationBarButton
                && oldNavigationBarButton.FlyoutMenu != null)
            {
                oldNavigationBarButton.FlyoutMenu.ActiveMenuItemChanged -= navBar.FlyoutMenuActiveMenuItemChanged;
                foreach (var menuFlyoutItem in oldNavigationBarButton.FlyoutMenu.FlyoutMenuItems)
                {
                    if (menuFlyoutItem is INavigationBarDefaultFlyoutMenuItemViewEntry entry)
                        entry.ViewChanged -= navBar.FlyoutMenuViewChanged;
                }
            }

            if (e.NewValue is INavigationBarButton navigationBarButton)
            {
                // A priority view takes precedence; in that case the flyout menu is neither
                // prepared nor subscribed to.
                if (navigationBarButton.PriorityView != null)
                    navBar.UpdateCurrentView(navigationBarButton.PriorityView);
                else if (navigationBarButton.FlyoutMenu != null)
                {
                    // The menu is notified before this control subscribes and reads its
                    // ActiveMenuItem.
                    navigationBarButton.FlyoutMenu.BeforeFlyoutMenuChanging();
                    navigationBarButton.FlyoutMenu.ActiveMenuItemChanged += navBar.FlyoutMenuActiveMenuItemChanged;
                    // Writing null first guarantees OnActiveNavigationFlyoutMenuItemChanged runs
                    // even when the menu's active item is the same object as the current value,
                    // for example when returning to a button.
                    navBar.SetCurrentValue(ActiveNavigationFlyoutMenuItemProperty, null);
                    navBar.SetCurrentValue(ActiveNavigationFlyoutMenuItemProperty, navigationBarButton.FlyoutMenu.ActiveMenuItem);
                    foreach (var menuFlyoutItem in navigationBarButton.FlyoutMenu.FlyoutMenuItems)
                    {
                        if (menuFlyoutItem is INavigationBarDefaultFlyoutMenuItemViewEntry entry)
                            entry.ViewChanged += navBar.FlyoutMenuViewChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the last non-web item marked active while web entries are shown. Trace: with A
        /// (non-web) active, picking web entry W keeps A.IsActive true and stores A. Picking B
        /// (non-web) from W sets A.IsActive false and clears the stored item. Moving from one web
        /// entry to another only changes the active item.
        /// </summary>
        private void FlyoutMenuActiveMenuItemChanged(bool userInitiated, INavigationBarFlyoutMenuItem oldActive, INavigationBarFlyoutMenuItem newActive)
        {
            if (newActive is INavigationBarDefaultFlyoutMenuItemWebEntry
                && oldActive is INavigationBarDefaultFlyoutMenuItemWebEntry)
            {
                SetCurrentValue(ActiveNavigationFlyoutMenuItemProperty, newActive);
                return;
            }
            if (newActive is INavigationBarDefaultFlyoutMenuItemWebEntry)
            {
                if (oldActive != null)
                    oldActive.IsActive = true;
                _previousFlyoutMenuItem = oldActive;
            }
            if (oldActive is INavigationBarDefaultFlyoutMenuItemWebEntry
                && _previousFlyoutMenuItem != null)
            {
                oldActive = _previousFlyoutMenuItem;
                oldActive.IsActive = false;
                _previousFlyoutMenuItem = null;
            }
            SetCurrentValue(ActiveNavigationFlyoutMenuItemProperty, newActive);

            // An analytics view event is sent only for items that implement IAnalyticsTrackView,
            // passing whether the change was user initiated.
            if (newActive is IAnalyticsTrackView trackingView)
            {
                var tempUserInitiated = userInitiated;
                MetricGeezer.Send(p => p.OnBehaviourView(
                    tempUserInitiated,
                    trackingView.AnalyticsViewName,
                    trackingView.AnalyticsViewFeatureType
                ));
            }
        }

        public INavigationBarButton ActiveNavigationButton
        {
            get => (INavigationBarButton)GetValue(ActiveNavigationButtonProperty);
            set
            {
                if (object.Equals(ActiveNavigationButton, value))
                    return;
                SetValue(ActiveNavigationButtonProperty, value);
                OnPropertyChanged(nameof(ActiveNavigationButton));
            }
        }

        #endregion

        #region ActiveNavigationFlyoutMenuItem DependencyProperty

        public static readonly DependencyProperty ActiveNavigationFlyoutMenuItemProperty = DependencyProperty.Register("ActiveNavigationFlyoutMenuItem", typeof(INavigationBarFlyoutMenuItem), typeof(NavigationBar), new PropertyMetadata(null, OnActiveNavigationFlyoutMenuItemChanged));

        private static void OnActiveNavigationFlyoutMenuItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is NavigationBar navBar))
                return;

            // A null or unrecognised value returns early, so clearing the active menu item leaves
            // CurrentView unchanged.
            if (!(e.NewValue is INavigationBarFlyoutMenuItem activeNavMenuItem))
                return;

            if (activeNavMenuItem is INavigationBarDefaultFlyoutMenuItemViewEntry viewEntry)
            {
                navBar.UpdateCurrentView(viewEntry.View);
            }
            else if (activeNavMenuItem is INavigationBarFlyoutInboxMenuItemEntry inboxEntry)
            {
                // Opening an inbox entry marks it as read before its view is shown.
                inboxEntry.HasRead = true;
                navBar.UpdateCurrentView(inboxEntry.View);
            }
        }

        public INavigationBarFlyoutMenuItem ActiveNavigationFlyoutMenuItem
        {
            get => (INavigationBarFlyoutMenuItem)GetValue(ActiveNavigationFlyoutMenuItemProperty);
            set
            {
                if (object.Equals(ActiveNavigationFlyoutMenuItem, value))
                    return;
                SetValue(ActiveNavigationFlyoutMenuItemProperty, value);
                OnPropertyChanged(nameof(ActiveNavigationFlyoutMenuItem));
            }
        }

        #endregion

        #region CurrentView DependencyProperty

        /// <summary>
        /// Has no change callback; within this control it is written only through
        /// UpdateCurrentView.
        /// </summary>
        public static readonly DependencyProperty CurrentViewProperty = DependencyProperty.Register("CurrentView", typeof(LazyUI), typeof(NavigationBar), new PropertyMetadata(null));

        public LazyUI CurrentView
        {
            get => (LazyUI)GetValue(CurrentViewProperty);
            set
            {
                if (object.Equals(CurrentView, value))
                    return;
                SetValue(CurrentViewProperty, value);
                OnPropertyChanged(nameof(CurrentView));
            }
        }

        #endregion

        #region ParentWindow DependencyProperty

        /// <summary>
        /// The window that DragMove is called on when the bar is pressed with the left mouse
        /// button; with null, dragging does nothing.
        /// </summary>
        public static readonly DependencyProperty ParentWindowProperty = DependencyProperty.Register("ParentWindow", typeof(Window), typeof(NavigationBar), new PropertyMetadata(null));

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

        #endregion

        #region IsNavigationBarEnabled DependencyProperty

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsNavigationBarEnabledProperty = DependencyProperty.Register("IsNavigationBarEnabled", typeof(bool), typeof(NavigationBar), new PropertyMetadata(true));

        public bool IsNavigationBarEnabled
        {
            get => (bool)GetValue(IsNavigationBarEnabledProperty);
            set
            {
                if (IsNavigationBarEnabled == value) return;
                SetValue(IsNavigationBarEnabledProperty, value);
                OnPropertyChanged(nameof(IsNavigationBarEnabled));
            }
        }

        #endregion

        #region MainButtons

        /// <summary>
        /// A plain CLR property, not a dependency property, filled from OnRootButtonsChanged and
        /// announced through PropertyChanged.
        /// </summary>
        public List<INavigationBarButton> MainButtons
        {
            get => mainButtons;
            set
            {
                if (object.Equals(mainButtons, value)) return;
                mainButtons = value;
                OnPropertyChanged(nameof(MainButtons));
            }
        }

        private List<INavigationBarButton> mainButtons;

        #endregion

        #region AccountButton

        public INavigationBarButton AccountButton
        {
            get => accountButton;
            set
            {
                if (object.Equals(accountButton, value)) return;
                accountButton = value;
                OnPropertyChanged(nameof(AccountButton));
            }
        }

        private INavigationBarButton accountButton;

        #endregion

        /// <summary>
        /// Re-read by bindings whenever ThemeUpdated raises a change notification for it.
        /// </summary>
        public string Logo => BrandUtilities.Resources.BrandIcons.TitlebarIcon;

        public NavigationBar()
        {
            InitializeComponent();
            // Setting the DataContext on LayoutRoot points inner bindings at this control while
            // the control's own DataContext is still inherited from its parent.
            LayoutRoot.DataContext = this;
            MouseDown += (s, e) =>
            {
                try
                {
                    // DragMove throws unless the left button is down, so the check and the catch
                    // keep a stray mouse event from escaping.
                    if (e.ChangedButton == MouseButton.Left
                        && e.ButtonState == MouseButtonState.Pressed)
                        ParentWindow?.DragMove();
                }
                catch (Exception exc)
                {
                    Log.Exception(CLASSNAME, exc);
                }
            };

            MainWindowViewModel.ThemeUpdated += () => OnPropertyChanged(nameof(Logo));
        }

        /// <summary>
        /// Order matters: the old view is told it is about to be removed, then the new view that it
        /// is about to be shown, and only then is CurrentView swapped. SetCurrentValue keeps any
        /// binding on CurrentView in place. A null newView clears CurrentView after notifying the
        /// old view.
        /// </summary>
        private void UpdateCurrentView(LazyUI newView)
        {
            Log.Debug(CLASSNAME, "Previous current view = " + CurrentView?.Value?.GetType());
            CurrentView?.InvokeBeforeUiRemoved();
            Log.Debug(CLASSNAME, "New current view = " + newView?.Value?.GetType());
            newView?.InvokeBeforeUiShown();

            SetCurrentValue(CurrentViewProperty, newView);
        }

        private void FlyoutMenuViewChanged(INavigationBarDefaultFlyoutMenuItemViewEntry flyoutMenuItem)
        {
            // View changes from menu items other than the active one are ignored, so a background
            // entry cannot replace what is shown.
            if (flyoutMenuItem != ActiveNavigationFlyoutMenuItem)
                return;
            UpdateCurrentView(flyoutMenuItem.View);
        }

        #region content loaded

        /// <summary>
        /// Accepts several names so that one call can raise change events for multiple properties
        /// in turn.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

    /// <summary>
    /// Makes a navigation bar button report itself to UI automation as a Button with a fixed class
    /// name.
    /// </summary>
    public class NavigationBarButtonAutomationPeer : FrameworkElementAutomationPeer
    {
        public NavigationBarButtonAutomationPeer(NavigationBarButton owner) : base(owner)
        {
        }

        public event INavigationBarButton.PropertyViewChangedDelegate PriorityViewChanged;
        public event INavigationBarButton.CursorKeyCommandDelegate CursorKeyCommand;

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Button;
        }

        protected override string GetClassNameCore()
        {
            return "NavigationBarMenuButton";
        }
    }
}
