/*
 * Drives the inbox navigation button: it keeps the badge count, switches between the message list
 * and an empty-state view, and passes incoming messages to the flyout menu view model. Messages
 * and badge refreshes arrive through IpcClients events and are moved onto the UI dispatcher.
 * Before the button's UI is shown, an initial fetch starts, the empty view shows while loading,
 * and a one-minute timer refreshes each item's created time. Before the UI is removed, the timer
 * stops and the flyout is pruned, unless a load is pending or the list has just replaced the empty
 * view. A static lock serialises badge updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GUI.Model;
using GUI.View.Inbox;
using GUI.Util;
using GUI.ViewModel.Navigation;
using Ipc.Protos.Inbox;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Utilizr.WPF.Extension;
using Utilizr.Logging;
using InboxMessage = Ipc.Protos.Inbox.InboxMessage;
using InboxClient = Ipc.Protos.Inbox.Inbox.InboxClient;

namespace GUI.ViewModel.Inbox
{
    public class InboxViewModel : ParentViewModel, INavigationBarButtonProvider
    {
        /// <summary>
        /// Static, so every instance shares it; it serialises the badge count changes in
        /// InvalidateBadgeCount.
        /// </summary>
        private static readonly object BADGE_UPDATE_LOCK = new object();

        internal const int LoadMoreFetchLimit = 500;
        /// <summary>
        /// Number of messages requested by BeforeUiShown for the first page.
        /// </summary>
        internal const int InitialFetchLimit = 50;

        #region Properties

        public INavigationBarButton NavigationBarButton { get; }
        
        private InboxEmptyViewModel _emptyViewModel;
        /// <summary>
        /// Created on first access; other members check the field for null so they do not create it
        /// just to update it.
        /// </summary>
        public InboxEmptyViewModel EmptyViewModel => _emptyViewModel ??= new InboxEmptyViewModel();

        private LazyUI _emptyView;
        /// <summary>
        /// Set by UpdatePriorityView when messages replace an empty view that was showing;
        /// BeforeUiRemoved then skips stopping the timer and pruning.
        /// </summary>
        private bool _switchedFromEmptyView;
        private readonly Timer _timer;

        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly NavigationBarFlyoutInboxMenuViewModel _flyoutInboxMenuViewModel;
        #endregion
        
        #region Constructor

        public InboxViewModel(MainWindowViewModel mainVm)
        {
            _mainWindowViewModel = mainVm;
            
            _flyoutInboxMenuViewModel = new NavigationBarFlyoutInboxMenuViewModel(
                L._(G.menu3_inbox),
                this,
                _mainWindowViewModel);
            
            // Built lazily and bound to EmptyViewModel; used as the button's PriorityView while
            // the flyout has no messages.
            _emptyView = new LazyUI(() => new InboxEmpty { DataContext = EmptyViewModel });
            
            NavigationBarButton = new NavigationBarButtonViewModel(
                ShieldIcon.IconId_inbox_mainWindow,
                L._(G.menu3_inbox),
                this,
                _flyoutInboxMenuViewModel);
            
            NavigationBarButton.BeforeUiShown = BeforeUiShown;
            NavigationBarButton.BeforeUiRemoved = BeforeUiRemoved;
            
            _timer = new Timer();
            _timer.Elapsed += OnTimedEvent;
            // 60000 ms, so created times refresh once a minute while the timer is enabled; Elapsed
            // is raised on a thread-pool thread.
            _timer.Interval = 60000;

            L.LocaleChanged += (s, e) => InvalidateLocale();
            
            // Pushed messages adjust the badge and are not treated as user-requested.
            IpcClients.NewInboxMessages += msgs => AddMessages(msgs.Messages, true, false);
            // The pushed overview goes in as pushedData, so no IPC round trip is made.
            IpcClients.RefreshInboxBadgeCount += refreshResponse => ReloadBadgeCount(false, refreshResponse);
            
            // The returned task is discarded; ReloadBadgeCount catches and logs its own
            // exceptions.
            _ = ReloadBadgeCount(true);
        }
        #endregion

        #region Public

        public async Task ReloadBadgeCount(bool isStartup = false, Ipc.Protos.Inbox.GetMessagesOverviewResponse pushedData = null)
        {
            try
            {
                // Pushed data is used when present; otherwise the overview is requested over IPC
                // with the startup flag. ConfigureAwait(false) can leave the rest off the UI
                // thread, which is why the badge update is dispatched.
                var result = pushedData ?? await IpcClients.InvokeAsync<InboxClient, Ipc.Protos.Inbox.GetMessagesOverviewResponse>(async inbox => 
                    await inbox.GetMessagesOverviewAsync(new Ipc.Protos.Inbox.GetMessagesOverviewRequest { IsStartup = isStartup })).ConfigureAwait(false);
                
                Log.Info(LogCat, $"{nameof(ReloadBadgeCount)} {nameof(isStartup)}:{isStartup} {nameof(pushedData)}:{pushedData is not null} {nameof(result.MessageCount)}:{result.MessageCount} {nameof(result.MessageUnreadCount)}:{result.MessageUnreadCount} {nameof(result.BadgeCount)}:{result.BadgeCount}");
                    
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    // The service's BadgeCount replaces any locally computed count.
                    int? forceCount = result.BadgeCount;
                    
                    InvalidateBadgeCount(null, forceCount);
                }, DispatcherPriority.Normal);
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }
        }
        
        public void AddMessages(IEnumerable<InboxMessage> messages, bool invalidateBadgeCount, bool userRequested)
        {
            Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    try
                    {
                        // Messages are added to the flyout only while the inbox is the active
                        // navigation button; otherwise only the badge changes.
                        if (ReferenceEquals(_mainWindowViewModel.ActiveNavigationButton, NavigationBarButton))
                        {
                            _flyoutInboxMenuViewModel.AddNewMessages(messages, userRequested);
                            UpdatePriorityView();
                        }
                        
                        if (invalidateBadgeCount)
                        {
                            var includeMonthlyRoundUp = ServiceState.UserPreferences.Notifications.ShowBadgeSecurityRoundup;
                            // Example: for three new messages, two of them unread and counted for
                            // the badge, readDelta is 2 and the count rises by 2.
                            InvalidateBadgeCount(readDelta: messages.Count(p => !p.HasRead && p.ViewId.IncludeInBadgeCount(includeMonthlyRoundUp)));
                        }
                        
                        // The field is used rather than the property, so clearing the loading flag
                        // never creates the view model.
                        if (_emptyViewModel != null)
                            _emptyViewModel.IsLoading = false;
                    }
                    catch (Exception e)
                    {
                        Log.Exception(LogCat, e);
                    }
                }, DispatcherPriority.Normal
            );
        }
        #endregion

        #region Private

        private void InvalidateLocale()
        {
            _emptyViewModel?.InvalidateLocale();
        }

        private void UpdatePriorityView()
        {
            // True only when a priority view was showing, messages now exist and loading is over,
            // meaning the list has just replaced the empty view.
            _switchedFromEmptyView = NavigationBarButton.PriorityView != null && 
                                     _flyoutInboxMenuViewModel.HasMessages && 
                                     !(_emptyViewModel?.IsLoading ?? false);

            // A null PriorityView shows the message list; otherwise the empty view shows.
            NavigationBarButton.PriorityView = _flyoutInboxMenuViewModel.HasMessages ? 
                null : 
                _emptyView;
        }

        private void BeforeUiShown()
        {
            // Repeat calls do nothing while a load is in progress; AddMessages clears the flag
            // when messages arrive.
            if (EmptyViewModel.IsLoading) 
                return;
            
            EmptyViewModel.IsLoading = true;
            
            _flyoutInboxMenuViewModel.LoadMoreMessages(InitialFetchLimit, 2000);

            // While the flyout is still empty, this shows the empty view with its loading text.
            UpdatePriorityView();

            try
            {
                _timer.Enabled = true;            
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }
        }

        private void BeforeUiRemoved()
        {
            try
            {
                // The timer and items are left alone while a load is pending or right after the
                // list replaced the empty view.
                if (EmptyViewModel.IsLoading) 
                    return;

                if (_switchedFromEmptyView) 
                    return;
                
                _timer.Enabled = false;
                _flyoutInboxMenuViewModel.Prune(false);
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);
            }
        }

        /// <summary>
        /// Cases run in priority order. forceCount sets the count outright. A null readDelta, or
        /// one that would take the count below zero, recounts the flyout entries flagged
        /// CountForBadge. Otherwise readDelta is added. Example: a count of 1 with readDelta -3
        /// would give -2, so the entries are recounted instead.
        /// </summary>
        public void InvalidateBadgeCount(int? readDelta = null, int? forceCount = null)
        {
            lock (BADGE_UPDATE_LOCK)
            {
                if (forceCount != null)
                    NavigationBarButton.NotificationCount = forceCount.Value;
                
                else if (readDelta == null || (readDelta != null && NavigationBarButton.NotificationCount + readDelta.Value < 0))
                    NavigationBarButton.NotificationCount = _flyoutInboxMenuViewModel.FlyoutMenuItems
                        .OfType<INavigationBarFlyoutInboxMenuItemEntry>()
                        .Where(p => p.CountForBadge)
                        .Count();
                
                else
                    NavigationBarButton.NotificationCount += readDelta.Value;
            }
        }
    
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            try 
            {
                foreach (var flyoutItem in _flyoutInboxMenuViewModel.FlyoutMenuItems)
                {
                    // Refreshes each item's displayed created time.
                    flyoutItem.InvalidateCreated();
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, G.dateFormat_now);
            }
        }
        #endregion
    }
}
