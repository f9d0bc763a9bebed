/*
 * Builds, searches and updates the location list on the server selection screen. RefreshLocations
 * reads locations from the shared VpnViewModel, wraps every non-best location, picks one
 * quick-connect location and adds three section headers, then exposes them through a sorted,
 * filtered ListCollectionView. Setting SearchTerm recomputes header visibility with
 * UpdateHeaderFlags and refreshes the view, whose filter runs IsMatchOnSearchCriteria and
 * IsServerMatch. The commands either raise LocationSelected or toggle a favourite over IPC and
 * then refresh the view. RefreshLocations must run before any favourite toggle, because that path
 * uses Locations without a null check.
 */
using Ipc.Protos.Vpn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using GUI.Model;
using GUI.Util;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;

namespace GUI.ViewModel.Home
{
    public class VpnServerSelectionViewModel : ParentViewModel
    {
        private string _searchTerm;
        public string SearchTerm
        {
            get => _searchTerm;
            set
            {
                _searchTerm = value;
                OnPropertyChanged(nameof(SearchTerm));
                // Header flags are updated before the view refreshes because the filter reads each
                // header's ShowInList.
                UpdateHeaderFlags(value);
                (Locations as CollectionView)?.Refresh();
                // ShowingLocations depends on the header flags just changed, so bindings are told
                // to re-read it.
                OnPropertyChanged(nameof(ShowingLocations));
            }
        }

        private ListCollectionView _locations;
        public ListCollectionView Locations
        {
            get => _locations;
            private set
            {
                if (Equals(_locations, value))
                    return;

                _locations = value;
                OnPropertyChanged(nameof(Locations));
            }
        }

        private List<ServerLocationWrapperInstance> _rawLocations;
        public List<ServerLocationWrapperInstance> RawLocations
        {
            get => _rawLocations;
            private set
            {
                if (Equals(_rawLocations, value))
                    return;

                _rawLocations = value;
                OnPropertyChanged(nameof(RawLocations));
            }
        }

        private IServerLocationWrapper _selectedLocation;
        public IServerLocationWrapper SelectedLocation
        {
            get => _selectedLocation;
            set
            {
                if (Equals(_selectedLocation, value))
                    return;

                _selectedLocation = value;
                OnPropertyChanged(nameof(SelectedLocation));
            }
        }

        private IServerLocationInstance _fastestLocation;
        public IServerLocationInstance FastestLocation
        {
            get => _fastestLocation;
            private set
            {
                if (Equals(_fastestLocation, value))
                    return;

                _fastestLocation = value;
                OnPropertyChanged(nameof(FastestLocation));
            }
        }

        /// <summary>
        /// A search that matches nothing hides all three headers, so this is false even when
        /// locations exist.
        /// </summary>
        public bool ShowingLocations => _vpnViewModel.Locations.Any() && _headers.Any(p => p.ShowInList);

        private bool _resetScrollToTop;
        public bool ResetScrollToTop
        {
            get => _resetScrollToTop;
            set
            {
                if (_resetScrollToTop == value) return;
                _resetScrollToTop = value;
                OnPropertyChanged(nameof(ResetScrollToTop));
            }
        }

        public ICommand SelectServerCommand { get; }
        public ICommand ToggleServerFavouriteStateCommand { get; }
        public ICommand ToggleServerFavouriteStateViaKeyboardCommand { get; }

        private readonly VpnViewModel _vpnViewModel;
        private readonly IServerLocationHeader _quickConnectHeader;
        private readonly IServerLocationHeader _favouritesHeader;
        private readonly IServerLocationHeader _locationsHeader;
        /// <summary>
        /// Holds the three headers in one list so RefreshLocations can add them to the view
        /// together. Their list position does not set display order, because the view's sort does.
        /// </summary>
        private readonly List<IServerLocationHeader> _headers;

        public ITranslatable TitleText { get; } = L.T("Select a location");
        public ITranslatable NoLocationsText { get; } = L.T("No results found.");
        public ITranslatable SearchWatermarkText { get; } = L.T("Search...");

        public event LocationSelectedDelegate LocationSelected;
        public delegate void LocationSelectedDelegate(IServerLocationInstance serverLocation);

        public VpnServerSelectionViewModel(VpnViewModel vpnViewModel)
        {
            _vpnViewModel = vpnViewModel;
            SelectServerCommand = new RelayCommand(SelectServer);
            ToggleServerFavouriteStateCommand = new RelayCommand(obj => ToggleServerFavouriteState(obj));
            ToggleServerFavouriteStateViaKeyboardCommand = new RelayCommand(obj => ToggleServerFavouriteState(obj, focusInUi: true));

            _quickConnectHeader = new ServerLocationWrapperHeader(L.T("Quick Connect"), Tooltips.ServerSelectionScreenQuickConnectHeader);
            _favouritesHeader = new ServerLocationWrapperHeader(L.T("Favourites"), Tooltips.ServerSelectionScreenFavouriteHeader);
            _locationsHeader = new ServerLocationWrapperHeader(L.T("Other locations"), Tooltips.ServerSelectionScreenLocationHeader);

            _headers = new List<IServerLocationHeader>
            {
                _quickConnectHeader,
                _favouritesHeader,
                _locationsHeader
            };

            // Re-raises change notifications for the three translated texts so bindings pick up
            // the new locale.
            L.LocaleChanged += (s, e) => { OnPropertyChanged(nameof(TitleText), nameof(NoLocationsText), nameof(SearchWatermarkText)); };
        }

        /// <summary>
        /// Rebuilds the view from scratch, first detaching any previous view from its source list.
        /// </summary>
        public void RefreshLocations()
        {
            (Locations as CollectionView)?.DetachFromSourceCollection();

            List<IServerLocationWrapper> items = new List<IServerLocationWrapper>();

            // The best location is left out here. It appears only through the quick-connect
            // wrapper built below.
            RawLocations = _vpnViewModel.Locations.Where(p => !p.IsBestLocation).Select(p => new ServerLocationWrapperInstance(p)).ToList();
            items.AddRange(RawLocations);

            // Fallback chain: the best location, else a random favourite, else a random location
            // of any kind. The null checks cover the case where a step yields nothing.
            var fastestLocation = _vpnViewModel.Locations.FirstOrDefault(p => p.IsBestLocation);
            if (fastestLocation == null)
            {
                Log.Info(LogCat, "No fastest (best) location found");
                fastestLocation = _vpnViewModel.Locations.Where(p => p.IsFavourite).Random();
                if (fastestLocation == null)
                {
                    Log.Info(LogCat, "No favourite found to use as fastest lower, getting a random location");
                    fastestLocation = _vpnViewModel.Locations.Random();
                }
            }

            if (fastestLocation != null)
            {
                FastestLocation = new ServerLocationWrapperFastest(fastestLocation);
                items.Add(FastestLocation);
            }
            else
            {
                Log.Info(LogCat, $"Could not get a fastest location to use");
            }

            items.AddRange(_headers);
            // Flags are set before the filter is assigned below, since the filter reads them as
            // soon as it applies.
            UpdateHeaderFlags(SearchTerm);

            Locations = new ListCollectionView(items);
            // With live sorting off, changing an item's values does not reorder it until Refresh
            // is called, which the favourite toggle relies on.
            Locations.IsLiveSorting = false;
            Locations.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(ServerLocationWrapperInstance.AscSortValue), System.ComponentModel.ListSortDirection.Ascending));
            Locations.Filter = (obj) => { return IsMatchOnSearchCriteria(obj, SearchTerm); };
            OnPropertyChanged(nameof(ShowingLocations));

            // Makes the second item in sorted, filtered order current. This needs at least two
            // visible items.
            if(Locations.Count > 1)
                Locations.MoveCurrentToPosition(1);
        }

        /// <summary>
        /// With no search term, all headers show except Favourites when no favourites exist. With a
        /// term, Quick Connect hides, and Favourites or Other locations show only if a matching
        /// server of that kind exists. For example, "ger" matching only a non-favourite Germany
        /// shows Other locations alone.
        /// </summary>
        private void UpdateHeaderFlags(string searchTerm)
        {
            _quickConnectHeader.ShowInList = string.IsNullOrEmpty(searchTerm);
            if (string.IsNullOrEmpty(searchTerm))
            {
                _favouritesHeader.ShowInList = _vpnViewModel.Locations.Any(p => p.IsFavourite);
                _locationsHeader.ShowInList = true;
            }
            else
            {
                var filteredArray = _vpnViewModel.Locations
                    .Where(p => IsServerMatch(p, searchTerm))
                    .ToList();

                _favouritesHeader.ShowInList = filteredArray.Any(p => p.IsFavourite);
                _locationsHeader.ShowInList = filteredArray.Any(p => !p.IsFavourite);
            }
        }

        /// <summary>
        /// The quick-connect row shares its header's visibility, so it disappears during any
        /// search. Unknown item types are filtered out.
        /// </summary>
        private bool IsMatchOnSearchCriteria(object o, string searchTerm)
        {
            if (o is ServerLocationWrapperHeader header)
                return header.ShowInList;

            if (o is ServerLocationWrapperFastest)
                return _quickConnectHeader.ShowInList;

            if (o is ServerLocationWrapperInstance instance)
                return IsServerMatch(instance.Server, searchTerm);

            return false;
        }

        /// <summary>
        /// Case-insensitive prefix match on the country code, the whole country, or any word of a
        /// multi-word country or city. For example, with Country "United Kingdom" and term "king",
        /// the whole-name check fails, but the split gives ["United","Kingdom"] and "Kingdom"
        /// matches. Single-word names skip the split because the whole-name check already covered
        /// them.
        /// </summary>
        private bool IsServerMatch(ServerLocation server, string searchTerm)
        {
            if (string.IsNullOrEmpty(searchTerm))
                return true;

            if (server.CountryCode.StartsWith(searchTerm, StringComparison.OrdinalIgnoreCase))
                return true;

            if (server.Country.StartsWith(searchTerm, StringComparison.OrdinalIgnoreCase))
                return true;

            string[] countrySplit = server.Country.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (countrySplit.Length > 1 && countrySplit.Any(p => p.StartsWith(searchTerm, StringComparison.OrdinalIgnoreCase)))
                return true;

            // City may be null, so city checks run only when it is present.
            if (server.City != null)
            {
                if (server.City.StartsWith(searchTerm, StringComparison.OrdinalIgnoreCase))
                    return true;

                string[] citySplit = server.City.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                if (citySplit.Length > 1 && citySplit.Any(p => p.StartsWith(searchTerm, StringComparison.OrdinalIgnoreCase)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Parameters that are not location instances, such as headers, are ignored.
        /// </summary>
        private void SelectServer(object parameter = null)
        {
            if (!(parameter is IServerLocationInstance serverLocation))
                return;

            OnLocationSelected(serverLocation);
        }

        /// <summary>
        /// Asks the VPN service to change a server's favourite status. The local flag is flipped
        /// only after the service reports success, so a failed call leaves the UI state unchanged.
        /// </summary>
        private async Task ToggleServerFavouriteState(object parameter = null, bool focusInUi = false)
        {
            if (!(parameter is IServerLocationInstance serverLocation))
                return;

            try
            {
                // Marks the item busy for the duration of the call. The finally block clears the
                // flag on every exit path, including failures and the early return.
                serverLocation.IsUpdatingFavouriteState = true;

                // ConfigureAwait(true) resumes on the captured context, which is needed because
                // the code after the call touches the collection view and bound items.
                SetFavoriteServerStatusResponse response =
                    await IpcClients.InvokeAsync(async vpnClient => await vpnClient.SetFavoriteServerStatusAsync(
                                                     new SetFavoriteServerStatusRequest { Server = serverLocation.Server }))
                                    .ConfigureAwait(true);

                if (!response.WasSuccessful)
                {
                    Log.Error(LogCat, $"Failed to update favourite status of server {serverLocation.Server.Id}, Error code: {response.ErrorCode}, Message: {response.ErrorMessage}");
                    return;
                }

                //This is to prevent locations from doing weird jumps around the list when they're updated.
                using (Locations.DeferRefresh())
                {
                    // The flip and the header update happen inside the deferral, so the view
                    // processes both together when the block ends.
                    serverLocation.Server.IsFavourite = !serverLocation.Server.IsFavourite;
                    UpdateHeaderFlags(SearchTerm);
                }
                
                // Live sorting is off, so an explicit refresh is needed for the item to re-sort
                // and for the filter to apply the new header flags.
                Locations.Refresh();

                // For keyboard toggles, keeps the toggled item current and selected after it
                // moves. MoveCurrentTo returns false when the filter hides the item, and then the
                // selection is left as it was.
                if(focusInUi && Locations.MoveCurrentTo(serverLocation))
                    SelectedLocation = serverLocation;
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, $"Failed to toggle favourite state of server {serverLocation.Server.Id}");
            }
            finally
            {
                serverLocation.IsUpdatingFavouriteState = false;
            }
        }

        /// <summary>
        /// Raises LocationSelected only for non-null locations. Because it is virtual, subclasses
        /// can change how selection is reported.
        /// </summary>
        protected virtual void OnLocationSelected(IServerLocationInstance serverLocation)
        {
            if (serverLocation != null)
                LocationSelected?.Invoke(serverLocation);
        }
    }
}
