/*
 * Keeps the inbox flyout's single list of date-group headers and message entries and shows it
 * through a sorted, filtered collection view. Messages come in through AddNewMessages, either
 * pushed in or paged in by LoadMoreMessages, which uses OldestMessage as its paging cursor. Prune
 * keeps that list bounded unless the user has asked for more. The three filter tabs change
 * SelectedFilter, and that recomputes which date headers are visible before the view is refreshed.
 * Read state goes to the inbox service over IPC, and the badge count is adjusted locally at the
 * same time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using GUI.Controls;
using GUI.Model;
using GUI.Util;
using GUI.ViewModel.Inbox;
using Grpc.Core;
using Ipc.Protos.Inbox;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Navigation
{
  public class NavigationBarFlyoutInboxMenuViewModel : ParentViewModel, INavigationBarFlyoutInboxMenu
  {
    #region Constructors

    public NavigationBarFlyoutInboxMenuViewModel(
      ITranslatable flyoutMenuTitle,
      InboxViewModel inboxViewModel,
      MainWindowViewModel mainWindowViewModel)
    {
      _mainWindowViewModel = mainWindowViewModel;
      InboxViewModel = inboxViewModel;
      FlyoutMenuTitle = flyoutMenuTitle;
      // The flyout view is built only when first needed and binds back to this view model.
      FlyoutMenuUI = new LazyUI(() => new NavigationBarInboxFlyoutMenu { DataContext = this });

      Filters =
      [
        new InboxFilterHeader(InboxFilterType.All),
        new InboxFilterHeader(InboxFilterType.Notification),
        new InboxFilterHeader(InboxFilterType.ActivityLog),
      ];

      LoadMoreButtonCommand = new RelayCommand(obj => LoadMoreMessages());
      MarkAllAsReadCommand = new RelayCommand(MarkAllAsRead);

      // Reads the field rather than the property, so a locale change does not create the item list
      // just to relocalise it.
      L.LocaleChanged += (s, e) =>
      {
        OnPropertyChanged(nameof(FlyoutMenuTitle), nameof(MarkAllAsReadTooltip), nameof(LoadMoreButtonText));

        _underlyingListViewCollectionSource?.ForEach(p => p.InvalidateLocale());
        Filters.ForEach(p => p.InvalidateLocale());
      };
    }

    #endregion

    #region Event Handling

    /// <summary>
    /// Raised after ActiveMenuItem changes, with the old and new items.
    /// </summary>
    public event NavigationFlyoutMenuItemChangedDelegate ActiveMenuItemChanged;
    public ICommand MarkAllAsReadCommand { get; }

    #endregion

    #region Properties

    #region Menu Properties

    public ITranslatable FlyoutMenuTitle { get; }
    public LazyUI FlyoutMenuUI { get; }
    public IEnumerable<INavigationBarFlyoutInboxMenuItem> FlyoutMenuItems => UnderlyingListViewCollectionSource;

    /// <summary>
    /// True only when the list holds at least one message entry, since the date-group headers are
    /// always present.
    /// </summary>
    public bool HasMessages => FlyoutMenuItems.Any(p => p is INavigationBarFlyoutInboxMenuItemEntry);

    public INavigationBarFlyoutInboxMenuItem ActiveMenuItem
    {
      get => _activeMenuItem;
      set
      {
        if (Equals(_activeMenuItem, value))
          return;

        INavigationBarFlyoutInboxMenuItem oldActive = _activeMenuItem;
        _activeMenuItem = value;
        if (value is INavigationBarFlyoutInboxMenuItemEntry menuEntry && menuEntry.View is
            {
              Value: FrameworkElement { } element,
            })
        {
          // Caps the width of the entry's view once it has been realised as a FrameworkElement;
          // entries without a realised view are left as they are.
          element.MaxWidth = 602d;
        }

        OnPropertyChanged(nameof(ActiveMenuItem));
        // Every change made through this setter is reported as user-initiated, including the
        // automatic selections in AddNewMessages and Prune.
        OnActiveMenuItemChanged(true, oldActive, value);
      }
    }

    public IEnumerable<InboxFilterHeader> Filters { get; }

    public InboxFilterType SelectedFilter
    {
      get => _selectedFilter;
      set
      {
        // Property change notifications are raised even when the value is the same, but the costly
        // header recomputation and refresh run only on a real change.
        bool shouldInvalidate = _selectedFilter != value;
        _selectedFilter = value;
        OnPropertyChanged(nameof(SelectedFilter));
        OnPropertyChanged("NoItemsToDisplay");

        if (shouldInvalidate)
        {
          // Must run before Refresh because the view's filter shows a group header only when its
          // ShowInFlyoutMenu flag is set.
          UpdateHeaderFlags(value);
          FlyoutMenuItemCollectionView.Refresh();
        }
      }
    }
    /// <summary>
    /// Created on first use with one group per InboxGroupTitle, eight in all; the same instances
    /// are reused when Prune clears and rebuilds the list.
    /// </summary>
    private Dictionary<InboxGroupTitle, INavigationBarFlyoutInboxMenuItemGroup> Headers =>
      _headers ??= new Dictionary<InboxGroupTitle, INavigationBarFlyoutInboxMenuItemGroup>
      {
        { InboxGroupTitle.Today, new NavigationBarFlyoutInboxMenuItemGroupViewModel(InboxGroupTitle.Today) },
        { InboxGroupTitle.Yesterday, new NavigationBarFlyoutInboxMenuItemGroupViewModel(InboxGroupTitle.Yesterday) },
        { InboxGroupTitle.Week, new NavigationBarFlyoutInboxMenuItemGroupViewModel(InboxGroupTitle.Week) },
        { InboxGroupTitle.LastWeek, new NavigationBarFlyoutInboxMenuItemGroupViewModel(InboxGroupTitle.LastWeek) },
        { InboxGroupTitle.Month, new NavigationBarFlyoutInboxMenuItemGroupViewModel(InboxGroupTitle.Month) },
        { InboxGroupTitle.LastMonth, new NavigationBarFlyoutInboxMenuItemGroupViewModel(InboxGroupTitle.LastMonth) },
        { InboxGroupTitle.Year, new NavigationBarFlyoutInboxMenuItemGroupViewModel(InboxGroupTitle.Year) },
        { InboxGroupTitle.Older, new NavigationBarFlyoutInboxMenuItemGroupViewModel(InboxGroupTitle.Older) },
      };

    /// <summary>
    /// Starts with only the eight group headers; entries are appended later, so list order is
    /// insertion order, not display order.
    /// </summary>
    private List<INavigationBarFlyoutInboxMenuItem> UnderlyingListViewCollectionSource =>
      _underlyingListViewCollectionSource ??= Headers.Select(p => (INavigationBarFlyoutInboxMenuItem)p.Value).ToList();

    public ListCollectionView FlyoutMenuItemCollectionView
    {
      get
      {
        if (_flyoutMenuItemCollectionView == null)
        {
          _flyoutMenuItemCollectionView = new ListCollectionView(UnderlyingListViewCollectionSource);
          // With live sorting off, new items take their sorted place only when the view is
          // refreshed, which AddNewMessages and the filter changes do explicitly.
          _flyoutMenuItemCollectionView.IsLiveSorting = false;
          _flyoutMenuItemCollectionView.SortDescriptions.Add(
            new SortDescription(nameof(INavigationBarFlyoutInboxMenuItem.CreatedLocal), ListSortDirection.Descending));

          // The lambda reads SelectedFilter each time it is evaluated, so a Refresh applies
          // whichever filter is current.
          _flyoutMenuItemCollectionView.Filter = o => ShowItemPredicate(o, SelectedFilter);
          // UpdateHeaderFlags walks FlyoutMenuItems rather than this view, so calling it here does
          // not re-enter this getter.
          UpdateHeaderFlags(InboxFilterType.All);
        }

        return _flyoutMenuItemCollectionView;
      }
    }

    public bool UserRequestedMore
    {
      get => _userRequestedMore;
      // Once set it stays set until a full Prune, so pushed messages no longer trigger pruning
      // after the user has paged back.
      private set
      {
        if (_userRequestedMore == value)
          return;
        _userRequestedMore = value;
        OnPropertyChanged(nameof(UserRequestedMore));
      }
    }

    #endregion

    #region Inbox Properties

    public InboxViewModel InboxViewModel { get; }

    public InboxMessage OldestMessage
    {
      get => _oldestMessage;
      private set
      {
        if (Equals(_oldestMessage, value))
          return;
        _oldestMessage = value;
        OnPropertyChanged(nameof(OldestMessage));
      }
    }

    public ITranslatable MarkAllAsReadTooltip { get; } = L._I(Strings.MarkAllAsReadTooltip);

    public ICommand LoadMoreButtonCommand { get; }

    public bool IsLoadingMore
    {
      get => _isLoadingMore;
      set
      {
        if (_isLoadingMore == value)
          return;
        _isLoadingMore = value;
        OnPropertyChanged(nameof(IsLoadingMore));
      }
    }

    public bool HasLoadedAllMessages
    {
      get => _hasLoadedAllMessages;
      private set
      {
        if (_hasLoadedAllMessages == value)
          return;
        _hasLoadedAllMessages = value;
        OnPropertyChanged(nameof(HasLoadedAllMessages));
      }
    }

    public ITranslatable LoadMoreButtonText { get; } = L._I(Strings.ShowOlderNotifications);

    #endregion

    #endregion

    #region Functions

    /// <summary>
    /// Fetches one page of messages older than OldestMessage and hands them to InboxViewModel on
    /// the UI thread; any failure is logged and whatever was fetched is still handed over.
    /// </summary>
    public async Task LoadMoreMessages(int? customFetchCount = null, int? minimumLoadTimeForAnimationMs = null)
    {
      IsLoadingMore = true;
      var fetchedMessages = new List<InboxMessage>();
      try
      {
        await IpcClients.InvokeAsync<Ipc.Protos.Inbox.Inbox.InboxClient>(
          async inbox =>
          {
            DateTime started = DateTime.UtcNow;
            // With no messages loaded yet, the cursor starts at int.MaxValue and id 0, so the
            // first page begins from the newest messages.
            long oldestTimestampUtc = OldestMessage?.TimestampUtc ?? int.MaxValue;
            int oldestMessageId = OldestMessage?.Id ?? 0;
            AsyncServerStreamingCall<InboxMessage> stream = inbox.GetMessages(
              new GetMessagesRequest
              {
                OldestMessageId = oldestMessageId,
                OldestTimestampUtc = oldestTimestampUtc,
                MaxMessageCount = customFetchCount ?? MAX_MESSAGES,
              });

            await foreach (InboxMessage message in stream.ResponseStream.ReadAllAsync())
            {
              fetchedMessages.Add(message);
            }

            // Holds the spinner for a minimum time: with a 500 ms minimum and a 120 ms load, it
            // waits a further 380 ms; Math.Max keeps the delay at least 1 ms.
            if (minimumLoadTimeForAnimationMs.HasValue)
            {
              TimeSpan loadTime = DateTime.UtcNow - started;
              if (loadTime.TotalMilliseconds < minimumLoadTimeForAnimationMs.Value)
              {
                await Task.Delay(
                  TimeSpan.FromMilliseconds(
                    Math.Max(1, minimumLoadTimeForAnimationMs.Value - loadTime.TotalMilliseconds)));
              }
            }
          }).ConfigureAwait(false);
      }
      catch (Exception e)
      {
        Log.Exception(LogCat, e);
      }
      finally
      {
        Application.Current.Dispatcher.SafeInvoke(
          () =>
          {
            IsLoadingMore = false;
            // With 100 messages per page, a page of 40 marks the inbox as fully loaded, but a page
            // of 100 does not; loads with a minimum animation time never set this flag.
            HasLoadedAllMessages = !minimumLoadTimeForAnimationMs.HasValue && fetchedMessages.Count < MAX_MESSAGES;
            InboxViewModel.AddMessages(fetchedMessages, false, true);
          }, DispatcherPriority.Normal);
      }
    }

    /// <summary>
    /// Runs only when nothing is selected yet: it selects the first entry in insertion order, which
    /// may not be the top row of the sorted view, and resets the filter to All.
    /// </summary>
    public void BeforeFlyoutMenuChanging()
    {
      if (ActiveMenuItem != null)
        return;

      // Set the active menu item to the first entry in the list that is not a group
      INavigationBarFlyoutInboxMenuItem menuItem =
        UnderlyingListViewCollectionSource.FirstOrDefault(p => p is INavigationBarFlyoutInboxMenuItemEntry);
      SetActiveMenuItem(menuItem);

      SelectedFilter = InboxFilterType.All;
    }

    public void AddNewMessages(IEnumerable<InboxMessage> messages, bool userRequested)
    {
      // Because && binds tighter than ||, the flag is raised only for user-requested batches that
      // hold messages, and once raised it stays raised.
      UserRequestedMore = UserRequestedMore || userRequested && messages.Any();

      // Defers the view refresh so that adding the whole batch and pruning re-sort and re-filter
      // only once, when the deferral is disposed.
      using (FlyoutMenuItemCollectionView.DeferRefresh())
      {
        foreach (InboxMessage message in messages)
        {
          // OldestMessage tracks the earliest timestamp seen and is updated even when no view
          // model can be built for the message.
          OldestMessage ??= message;
          if (message.TimestampUtc < OldestMessage.TimestampUtc)
            OldestMessage = message;

          try
          {
            // A null view model means the message has no entry to show and is skipped; an
            // exception is logged and only that message is skipped.
            NavigationBarFlyoutMenuItemInboxEntryViewModel viewModel =
              InboxMessageFactory.CreateViewModel(message, MarkMessageAsRead, _mainWindowViewModel);
            if (viewModel == null)
              continue;
            UnderlyingListViewCollectionSource.Add(viewModel);
          }
          catch (Exception e)
          {
            Log.Exception(LogCat, e, $"Failed to create entry for {message.ViewId}");
          }
        }

        if (!UserRequestedMore)
        {
          // Pushed messages trim the list back to the newest MAX_MESSAGES entries so it does not
          // grow without bound.
          Prune(true);
        }
      }

      // Only set an active menu item if the old one got cleared.
      // NOTE: This will only happen when we are pruning the message list after new messages came in,
      //       but the user has not requested to seen more messages
      if (ActiveMenuItem == null)
        ActiveMenuItem = FlyoutMenuItems.FirstOrDefault(p => p is INavigationBarFlyoutInboxMenuItemEntry);

      // Header visibility is recomputed after the additions, because new entries can fall into
      // date groups that were previously empty.
      UpdateHeaderFlags(SelectedFilter);
      OnPropertyChanged("NoItemsToDisplay");
      FlyoutMenuItemCollectionView.Refresh();
    }

    /// <summary>
    /// Clears out items from the Underlying List View Collection Source.
    /// Using the stillOnView parameter will only clear items before (and not including) the oldest entry
    /// present in the flyout menu. If all items in the flyout menu are read, the oldest will be excluded from the
    /// removal also.
    /// If not using the stillOnView parameter, all items will be removed.
    /// </summary>
    /// <param name="stillOnView"></param>
    public void Prune(bool stillOnView)
    {
      if (stillOnView)
      {
        // Get all the entry messages
        IEnumerable<INavigationBarFlyoutInboxMenuItemEntry> entries =
          UnderlyingListViewCollectionSource.OfType<INavigationBarFlyoutInboxMenuItemEntry>()
            .OrderByDescending(p => p.CreatedLocal);

        // Takes the 100th newest entry, or the oldest one if there are fewer. With 130 entries,
        // the 30 older than the 100th are removed, while entries sharing its timestamp are kept.
        INavigationBarFlyoutInboxMenuItemEntry oldestEntry = entries.Take(MAX_MESSAGES).LastOrDefault();
        // When no entry exists or its timestamp is DateTime.MinValue, the cutoff falls back to
        // seven days before now.
        DateTime threshold = oldestEntry?.CreatedLocal <= DateTime.MinValue
          ? DateTime.UtcNow.AddDays(-7)
          : oldestEntry?.CreatedLocal ?? DateTime.UtcNow.AddDays(-7);
        // Group headers and the active item are never removed, so the selection survives a prune.
        UnderlyingListViewCollectionSource.RemoveAll(
          p => p.CreatedLocal < threshold && p is INavigationBarFlyoutInboxMenuItemEntry && !ReferenceEquals(p, ActiveMenuItem));

        return;
      }

      UnderlyingListViewCollectionSource.Clear();
      // Restores the eight shared group headers after clearing, so the list goes back to its
      // starting state.
      UnderlyingListViewCollectionSource.AddRange(Headers.Values);
      UserRequestedMore = false;
      // Clearing the cursor makes the next LoadMoreMessages start again from the newest messages.
      OldestMessage = null;
      ActiveMenuItem = null;
      if (SelectedFilter != InboxFilterType.All)
      {
        // The SelectedFilter setter already updates the header flags and refreshes the view, so
        // the method returns here to avoid a second refresh.
        SelectedFilter = InboxFilterType.All;
        return;
      }

      FlyoutMenuItemCollectionView.Refresh();
    }

    public void SetActiveMenuItem(INavigationBarFlyoutMenuItem menuItem)
    {
      // Null and items that are not inbox menu items fail the pattern match and leave the
      // selection unchanged.
      if (menuItem is not INavigationBarFlyoutInboxMenuItem foundMenuItem)
        return;

      ActiveMenuItem = foundMenuItem;
    }

    protected virtual void OnActiveMenuItemChanged(bool userInitiated, INavigationBarFlyoutMenuItem oldMenuItem,
      INavigationBarFlyoutMenuItem newMenuItem)
    {
      ActiveMenuItemChanged?.Invoke(userInitiated, oldMenuItem, newMenuItem);
    }

    private void MarkMessageAsRead(InboxMessage message)
    {
      MarkMessagesAsRead([ message ]);
    }

    /// <summary>
    /// The IPC call is started but not awaited, so the badge is lowered straight away without
    /// waiting for the service to answer.
    /// </summary>
    private void MarkMessagesAsRead(List<InboxMessage> messages)
    {
      try
      {
        IpcClients.InvokeAsync<Ipc.Protos.Inbox.Inbox.InboxClient>(
          async inbox =>
          {
            var request = new MessageReadRequest();
            request.MessageIds.AddRange(messages.Select(p => p.Id));
            await inbox.MarkMessageAsReadAsync(request);
          });

        bool includeMonthly = ServiceState.UserPreferences.Notifications.ShowBadgeSecurityRoundup;
        // Counts only messages whose ViewId counts toward the badge under the current preference
        // for monthly security roundups. For example, if 2 of 3 messages count, the badge changes
        // by -2.
        int messageCount = messages.Count(p => p.ViewId.IncludeInBadgeCount(includeMonthly));
        if (messageCount > 0)
          InboxViewModel.InvalidateBadgeCount(0 - messageCount);
      }
      catch (Exception e)
      {
        Log.Exception(LogCat, e);
      }
    }

    private void MarkAllAsRead(object parameter)
    {
      try
      {
        // Entries are marked read locally first, so the UI updates before the service is told.
        foreach (INavigationBarFlyoutInboxMenuItem item in UnderlyingListViewCollectionSource)
        {
          if (item is INavigationBarFlyoutInboxMenuItemEntry entry)
            entry.MarkAsBatchRead();
        }

        InboxViewModel.InvalidateBadgeCount(readDelta: 0);
        // Not awaited, so the try block does not wait for the service call to finish.
        IpcClients.InvokeAsync<Ipc.Protos.Inbox.Inbox.InboxClient>(
          async inbox =>
          {
            await inbox.MarkAllAsReadAsync(new Google.Protobuf.WellKnownTypes.Empty());
          });
      }
      catch (Exception e)
      {
        Log.Exception(LogCat, e);
      }
    }

    /// <summary>
    /// Hides every header, then shows the header for each date group that holds at least one entry
    /// matching the filter.
    /// </summary>
    private void UpdateHeaderFlags(InboxFilterType filter)
    {
      Headers.Values.ForEach(p => p.ShowInFlyoutMenu = false);

      foreach (INavigationBarFlyoutInboxMenuItem item in FlyoutMenuItems)
      {
        if (item is not INavigationBarFlyoutInboxMenuItemEntry entry)
          continue;

        if (filter == InboxFilterType.All ||
            (filter == InboxFilterType.Notification && entry.MessageType == InboxMessageCategory.Notification) ||
            (filter == InboxFilterType.ActivityLog && entry.MessageType == InboxMessageCategory.ActivityLog))
        {
          InboxGroupTitle title = InboxTimestampHelper.InboxGroupTitleFromTimestamp(item.CreatedLocal);
          Headers[title].ShowInFlyoutMenu = true;

          // Stops early once all eight headers are visible, since no further entry can change
          // anything.
          if (Headers.Values.All(p => p.ShowInFlyoutMenu))
            return;
        }
      }
    }

    private bool ShowItemPredicate(object o, InboxFilterType filter)
    {
      // The concrete entry type is checked before the group case, so entries are judged by message
      // category and not by ShowInFlyoutMenu.
      if (o is NavigationBarFlyoutMenuItemInboxEntryViewModel entry)
      {
        if (filter == InboxFilterType.All)
          return true;

        if (entry.MessageType == InboxMessageCategory.Notification && filter == InboxFilterType.Notification)
          return true;

        if (entry.MessageType == InboxMessageCategory.ActivityLog && filter == InboxFilterType.ActivityLog)
          return true;

        return false;
      }

      if (o is INavigationBarFlyoutInboxMenuItem group)
        return group.ShowInFlyoutMenu;

      // Items of any other type are hidden.
      return false;
    }

    #endregion

    #region Fields

    private INavigationBarFlyoutInboxMenuItem _activeMenuItem;
    private bool _isLoadingMore;
    private InboxFilterType _selectedFilter;
    private Dictionary<InboxGroupTitle, INavigationBarFlyoutInboxMenuItemGroup> _headers;
    private List<INavigationBarFlyoutInboxMenuItem> _underlyingListViewCollectionSource;
    private ListCollectionView _flyoutMenuItemCollectionView;
    private bool _userRequestedMore;
    private bool _hasLoadedAllMessages;

    private InboxMessage _oldestMessage;
    /// <summary>
    /// Used as the page size, as the prune limit and as the threshold for deciding that every
    /// message has been loaded.
    /// </summary>
    private const int MAX_MESSAGES = 100;

    private readonly MainWindowViewModel _mainWindowViewModel;

    #endregion
  }
}
