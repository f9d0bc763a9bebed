/*
 * Backs the detail page for a single data breach and lets the user step to the previous or next
 * breach, in the order the results list shows them. SetCurrentBreach copies the breach items out
 * of the results collection view into _sortedBreaches and then selects one. CurrentBreach drives
 * every display property, and CurrentBreachIndex decides what NextBreach and PreviousBreach
 * return. The back command switches the parent view to the results list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ipc.Protos.DataBreach;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;

namespace GUI.ViewModel.Home
{
    public class DataBreachResultDetailViewModel : ParentViewModel
    {
        public ITranslatable NextText { get; } = L._I(Strings.uktnfrtKHXTAYCWh9x8BGq()); // Next
        public ITranslatable PreviousText { get; } = L._I(Strings.uhzNfBByT9qJCGJXZdHb3()); // Previous

        /// <summary>
        /// Every display property reads through CurrentBreach with null propagation, so with no
        /// breach selected they give null, and IsEmailOnly gives false.
        /// </summary>
        public ITranslatable SubTitleHeader => CurrentBreach?.CompromisedHeader;
        public ITranslatable ActionHeader => CurrentBreach?.ActionHeader;
        public string TitleResult => CurrentBreach?.Title;
        public string DataClassesText => CurrentBreach?.CompromisedDataClassesText; //Text block with a list of any exposed details
        public string IconSource => CurrentBreach?.LogoPath; //The source to the image
        public ITranslatable InfoResult => CurrentBreach?.BreachOverviewText;
        public ITranslatable SubActionResult => CurrentBreach?.ActionNeededText;
        public bool IsEmailOnly => CurrentBreach?.IsEmailOnly ?? false;

        public DataBreachInfo PreviousBreach
        {
            get
            {
                var previousIndex = CurrentBreachIndex - 1;
                // At index 0, or at the -1 used when nothing is selected, there is no previous
                // breach, so the result is null.
                return previousIndex >= 0 ? _sortedBreaches[previousIndex] : null;
            }
        }

        public DataBreachInfo CurrentBreach
        {
            get
            {
                return _currentBreach;
            }
            set
            {
                if (Equals(_currentBreach, value))
                {
                    // The index is recomputed even when the same breach is set again.
                    // SetCurrentBreach may have replaced _sortedBreaches with a reordered list,
                    // and the old index could then point at a different breach.
                    CurrentBreachIndex = value == null ? -1 : _sortedBreaches.IndexOf(value);
                    return;
                }

                _currentBreach = value;
                OnPropertyChanged(
                    nameof(SubTitleHeader),
                    nameof(TitleResult),
                    nameof(ActionHeader),
                    nameof(InfoResult),
                    nameof(EmailResult),
                    nameof(SubActionResult),
                    nameof(DataClassesText),
                    nameof(IconSource),
                    nameof(IsEmailOnly),
                    nameof(CurrentBreach));
                // IndexOf returns -1 when the breach is not in the list. In that case NextBreach
                // gives the first breach and PreviousBreach gives null.
                CurrentBreachIndex = value == null ? -1 : _sortedBreaches.IndexOf(value);
                OnPropertyChanged(nameof(CurrentBreach), nameof(CurrentBreachIndex), nameof(NextBreach));
            }
        }

        public int CurrentBreachIndex
        {
            get
            {
                return _currentBreachIndex;
            }
            private set
            {
                if (_currentBreachIndex == value)
                {
                    return;
                }

                _currentBreachIndex = value;
                OnPropertyChanged(nameof(CurrentBreachIndex), nameof(NextBreach), nameof(PreviousBreach));
            }
        }

        public DataBreachInfo NextBreach
        {
            get
            {
                var nextIndex = CurrentBreachIndex + 1;
                // Example: with three breaches at index 2, nextIndex is 3, which is not below
                // Count, so the result is null.
                return nextIndex < _sortedBreaches.Count ? _sortedBreaches[nextIndex] : null;
            }
        }

        /// <summary>
        /// The domain is shown only when IsDataDump is exactly false; a data dump or no selection
        /// gives null.
        /// </summary>
        public string EmailResult => CurrentBreach?.IsDataDump == false ? CurrentBreach?.Domain : null;

        public ICommand NextCommand { get; }
        public ICommand PreviousCommand { get; }

        public ICommand BackResultsCommand { get; }

        public DataBreachViewModel BreachViewModel { get; }

        private List<DataBreachInfo> _sortedBreaches = new List<DataBreachInfo>();
        private int _currentBreachIndex;
        private DataBreachInfo _currentBreach;

        public DataBreachResultDetailViewModel(DataBreachViewModel breachViewModel)
        {
            BreachViewModel = breachViewModel;

            PreviousCommand = new RelayCommand(DoPrevious);
            NextCommand = new RelayCommand(DoNext);
            BackResultsCommand = new RelayCommand(DoBackResults);
        }

        #region Data breach detail page

        public void SetCurrentBreach(DataBreachInfo breach)
        {
            try
            {
                // Only DataBreachResultItem entries are kept, which skips the header and
                // sub-header rows. The navigation order therefore matches the breach rows on
                // screen.
                var ret = BreachViewModel.ResultsViewModel.BreachCollectionView.OfType<DataBreachResultItem>().ToList();
                _sortedBreaches = ret.Select(x => x.BreachItem).ToList();
                CurrentBreach = breach;
            }
            catch (System.Exception e)
            {
                // If reading the collection fails, the previous list and selection stay in place.
                Log.Exception(LogCat, e);
            }
        }

        public void InvalidateLocale()
        {
            // The breach's own texts are refreshed first, so the properties announced next return
            // the new translations.
            CurrentBreach?.InvalidateLocale();
            OnPropertyChanged(
                nameof(SubTitleHeader),
                nameof(TitleResult),
                nameof(ActionHeader),
                nameof(InfoResult),
                nameof(EmailResult),
                nameof(SubActionResult),
                nameof(DataClassesText));
        }

        #endregion Data breach detail page
        private void DoNext(object parameter = null)
        {
            var breach = NextBreach;
            if (breach != null)
            {
                CurrentBreach = NextBreach;
            }
        }

        private void DoPrevious(object parameter = null)
        {
            var breach = PreviousBreach;
            if (breach != null)
            {
                CurrentBreach = breach;
            }
        }

        private void DoBackResults(object parameter = null)
        {
            // Only the view changes; the list and the selection stay until the next
            // SetCurrentBreach.
            BreachViewModel.UpdateView(BreachUiView.ResultsWithBreaches);
        }
    }
}
