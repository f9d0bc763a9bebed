/*
 * Backs the allow-list settings page. It keeps a filtered copy of the allow list from
 * ServiceState.UserPreferences, shows it through a ListCollectionView and tracks which rows are
 * checked. BeforeUiShown loads the list off the UI thread and subscribes to preference updates,
 * which trigger the same reload, and BeforeUiRemoved unsubscribes. Removal sends the checked items
 * to the service over IPC, reads the streamed replies until one is marked completed, drops each
 * successfully removed item from the cached preferences, then reloads. RELOAD_LOCK keeps a reload
 * from swapping the list while a removal request is being filled, and the view itself is rebuilt
 * on the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Google.Protobuf.Collections;
using Grpc.Core;
using Ipc.Protos.SSApp;
using GUI.Util;
using GUI.View.LightBox;
using GUI.ViewModel.LightBox;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Model;
using GrpcChannel = Grpc.Net.Client.GrpcChannel;

namespace GUI.ViewModel.Settings
{
    public class AllowListViewModel : ParentViewModel
    {
        /// <summary>
        /// Replaced with a new list on each Reload rather than changed in place; it never holds
        /// entries marked Internal or RequiresDeletion.
        /// </summary>
        private List<AllowListItem> _datasource;
        private ListCollectionView _listCollectionView;

        private bool _isRemoving;

        public ICommand LearnMoreCommand { get; }

        public bool IsListEmpty
        {
            get
            {
                // Read once into a local, so a Reload swapping the field cannot change the list
                // between the null check and Any.
                var data = _datasource;
                return data == null || !data.Any();
            }
        }

        public bool AllChecked
        {
            // True when the checked count equals the total, which also holds for an empty list (0
            // == 0).
            get => _datasource.Where(x => x.IsSelected).Count() == _datasource.Count;
            set
            {
                // Returns early when nothing would change; otherwise every item gets the same
                // value, so the getter then returns value.
                if (AllChecked == value) return;

                foreach (var p in _datasource)
                {
                    p.IsSelected = value;
                }

                OnPropertyChanged(nameof(AllChecked));
            }
        }

        public ICommand RemoveItemCommand { get; }
        public ICommand AddItemCommand { get; }

        private readonly MainWindowViewModel _mainViewModel;

        public ITranslatable Title { get; } = L.I(() => Strings.AllowList_Title);
        public ITranslatable Description { get; } = L.I(() => Strings.AllowList_Description);
        public ITranslatable LearnMore { get; } = L.I(() => Strings.AllowList_LearnMore);
        public ITranslatable ExemptionColumnHeader { get; } = L.I(() => Strings.AllowList_Column_Item);
        public ITranslatable TypeColumnHeader { get; } = L.I(() => Strings.AllowList_Column_Type);
        public ITranslatable ButtonRemoveItem { get; } = L.I(() => Strings.AllowList_Button_Remove_Item);
        public ITranslatable ButtonAddItem { get; } = L.I(() => Strings.AllowList_Button_Add_Item);
        public ITranslatable EmptyListText { get; } = L.I(() => Strings.AllowList_Empty);

        public ListCollectionView ListCollectionView
        {
            get => _listCollectionView;
            set
            {
                if (Equals(_listCollectionView, value)) return;
                _listCollectionView = value;
                OnPropertyChanged(nameof(ListCollectionView));
            }
        }

        public bool CanRemoveItem
        {
            get
            {
                // False while a removal is running, so a second removal cannot start until
                // IsRemoving is reset.
                return _datasource.Where(x => x.IsSelected).Count() > 0 && !IsRemoving;
            }
        }

        public bool IsRemoving
        {
            get { return _isRemoving; }
            set
            {
                if (_isRemoving == value) return;
                _isRemoving = value;
                OnPropertyChanged(nameof(IsRemoving));
                // CanRemoveItem depends on IsRemoving, so its change is raised as well.
                OnPropertyChanged(nameof(CanRemoveItem));
            }
        }

        public AllowListFlyoutMenuViewModel FlyoutMenuViewModel { get; }

        /// <summary>
        /// Held by Reload while it replaces _datasource and by removal while it copies the checked
        /// items into the request.
        /// </summary>
        private readonly object RELOAD_LOCK = new object();
        /// <summary>
        /// Kept so that locale changes also reach the add dialog; replaced each time AddItemAction
        /// runs.
        /// </summary>
        private AllowListAddItemViewModel _currentAllowListAddViewModel;

        public AllowListViewModel(MainWindowViewModel mainViewModel, AllowListFlyoutMenuViewModel flyoutMenuViewModel)
        {
            _mainViewModel = mainViewModel;
            FlyoutMenuViewModel = flyoutMenuViewModel;
            RemoveItemCommand = new RelayCommand((obj) =>
            {
                RemoveSelectedItemsAction(obj);
            });
            AddItemCommand = new RelayCommand(AddItemAction);
            LearnMoreCommand = new RelayCommand(DoLearnMore);
            _datasource = new List<AllowListItem>();

            // On a locale change every translated label is raised again, and each list item and
            // the add dialog refresh their own text.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(Title), nameof(Description), nameof(LearnMore), nameof(ExemptionColumnHeader), nameof(TypeColumnHeader), nameof(ButtonRemoveItem), nameof(ButtonAddItem), nameof(EmptyListText));
                _datasource.ForEach(p => p.InvalidateLocale());
                _currentAllowListAddViewModel?.InvalidateLocale();
            };
        }

        public void BeforeUiShown()
        {
            // The reload is started without waiting, and the subscription below makes later
            // preference updates reload the list too.
            ReloadOffUiThread();
            ServiceState.UserPreferencesUpdated += ServiceState_UserPreferencesUpdated;
        }

        public void BeforeUiRemoved()
        {
            ServiceState.UserPreferencesUpdated -= ServiceState_UserPreferencesUpdated;
        }

        private void DoLearnMore(object parameter = null)
        {
            WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, SS_URL.KB_LEARN_MORE_ALLOW_LIST, FlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, Strings.AllowList_LearnMore), SS_URL_ORIGIN.SETTINGS_ALLOW_LIST, SS_URL_ACTION.NONE);
        }

        private void ServiceState_UserPreferencesUpdated(UserPreferences userPreferences)
        {
            ReloadOffUiThread();
        }

        /// <summary>
        /// Marks removal as running, sends the checked items to the service, updates the cached
        /// preferences from the per-item results, then reloads the list.
        /// </summary>
        public async Task RemoveSelectedItemsAction(object parameter = null)
        {
            try
            {
                IsRemoving = true;
                await IpcClients.InvokeAsync(async ssAppClient =>
                {
                    RemoveAllowListItemRequest request = new RemoveAllowListItemRequest();

                    lock (RELOAD_LOCK)  // avoid changes while we add it to the request
                    {
                        foreach (var item in _datasource)
                        {
                            if (item.IsSelected)
                            {
                                request.AllowListItems.Add(item);
                            }
                        }
                    }
                    // One item is logged by name and type; any other count, zero included, is
                    // logged only as a number.
                    if (request.AllowListItems.Count == 1)
                    {
                        var item = request.AllowListItems.First();
                        Log.Info(LogCat, $"Removing allow list item, Name: {item.Name}, Type: {item.Type}");
                    }
                    else
                    {
                        Log.Info(LogCat, $"Removing allow list items, count: {request.AllowListItems.Count}");
                    }
                    try
                    {
                        var streamingCall = ssAppClient
                            .RemoveAllowListItem(request);
                        var removeAllowListItemResponse = new RemoveAllowListItemResponse();

                        // Reads replies until one has Completed set; if the stream ends without
                        // one, the empty default response is kept and no result is processed.
                        await foreach (var response in streamingCall.ResponseStream
                                           .ReadAllAsync())
                        {
                            if (response.Completed)
                            {
                                removeAllowListItemResponse = response;
                                break;
                            }
                        }

                        foreach (var resultItem in removeAllowListItemResponse.AllowListItemResults)
                        {
                            if (!resultItem.Success)
                            {
                                Log.Error(LogCat, $"Failed to remove allow list item. Name: {resultItem.Item.Name}, type: {resultItem.Item.Type}");
                                continue;
                            }

                            // Matches the cached entry by Name only and removes the first match,
                            // so the reload below no longer shows it even before the service sends
                            // new preferences.
                            var item = ServiceState.UserPreferences.AllowList.AllowListItems.FirstOrDefault(p => p.Name == resultItem.Item.Name);
                            if (item != null)
                            {
                                ServiceState.UserPreferences.AllowList.AllowListItems.Remove(item);
                            }

                            Log.Info(LogCat, $"Successfully removed allow list item. Name: {resultItem.Item.Name}, type: {resultItem.Item.Type}");
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Exception(LogCat, e,
                            $"Failed to remove allow list item(s). Count: {request.AllowListItems.Count}");
                    }
                }).ConfigureAwait(false);

                // Reload runs even when the removal call failed, so the view matches the cached
                // preferences.
                await ReloadOffUiThread();
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, "Failed to remove selected allow list items");
            }
            finally
            {
                // Runs after both success and failure. The awaits above use ConfigureAwait(false)
                // and may resume off the UI thread, so the flag is reset through the dispatcher.
                Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        IsRemoving = false;
                    },
                    priority: DispatcherPriority.Background);
            }
        }

        public void AddItemAction(object parameter = null)
        {
            // A new add view model is created on each call and gets this instance; the lightbox
            // blocks navigation while it is open.
            _currentAllowListAddViewModel = new AllowListAddItemViewModel(_mainViewModel, this);
            var lightboxInfo = new LightBoxInfo(new AllowListAddItemLightBox { DataContext = _currentAllowListAddViewModel }, preventNavigation: true);
            _mainViewModel.CurrentLightBox =
                lightboxInfo;
        }

        /// <summary>
        /// Raised by the IsSelectedChanged event of any shown item; it raises again each property
        /// that depends on which items are checked.
        /// </summary>
        private void ItemIsSelectedChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(AllChecked), nameof(CanRemoveItem), nameof(IsListEmpty));
        }


        /// <summary>
        /// Runs Reload on a thread-pool task and passes newItem through. Exceptions thrown inside
        /// Reload come back through the returned task. The catch covers only a failure to start the
        /// task, and optionalLogMessage is used only there.
        /// </summary>
        public Task ReloadOffUiThread(AllowListItem newItem = null, string optionalLogMessage = null)
        {
            try
            {
                return Task.Run(() =>
                {
                    Reload(newItem);
                });
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e, optionalLogMessage ?? string.Empty);
                return Task.FromException(e);
            }
        }

        /// <summary>
        /// Rebuilds the shown list from the cached preferences, optionally adding newItem, and
        /// queues a new view onto the UI thread.
        /// </summary>
        public void Reload(AllowListItem newItem = null)
        {
            lock (RELOAD_LOCK)
            {
                // Old items are unhooked first; an item kept across reloads would otherwise be
                // subscribed twice and raise each change twice.
                _datasource.ForEach(p => p.IsSelectedChanged -= ItemIsSelectedChanged);
                var source = ServiceState.UserPreferences.AllowList.AllowListItems;
                _datasource = source.Where(i => !i.Internal && !i.RequiresDeletion).ToList();
                // newItem is added only if no shown item has its name, ignoring case; for example,
                // adding "Foo.exe" while "foo.exe" is listed leaves the list as it is.
                if (newItem != null && !_datasource.Any(p => newItem.Name.Equals(p.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    _datasource.Add(newItem);
                }
                _datasource.ForEach(p => p.IsSelectedChanged += ItemIsSelectedChanged);
                Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        // The view gets its own copy of the list, so a later swap of _datasource
                        // does not change what it holds.
                        var items = new List<object>();
                        items.AddRange(_datasource);
                        ListCollectionView = new ListCollectionView(items);
                        OnPropertyChanged(nameof(AllChecked), nameof(CanRemoveItem), nameof(IsListEmpty), nameof(ListCollectionView));
                    },
                    priority: DispatcherPriority.Background);
            }
        }
    }
}
