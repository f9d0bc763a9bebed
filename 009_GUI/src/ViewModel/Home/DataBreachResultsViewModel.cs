/*
 * Turns the breaches found for one email into a single flat list for display. The list is sorted,
 * filtered, split by year, and split by whether each breach is newer than the previous scan.
 * ProcessBreaches is the entry point: it records the email and last-scan time, then builds year
 * headers, breach rows and optional "new" and "previous" sub-headers. It also marks the first and
 * last row of each year run and exposes the result through BreachCollectionView. Every row type
 * has a Timestamp, and sorting by it in descending order is what places each header above its
 * rows. ShowingPreviousBreaches and LastScanTimestamp feed the view's filter, which the toggle
 * command re-applies, and the navigate command hands a chosen row to the parent
 * DataBreachViewModel's detail view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using GUI.Shapes;
using Ipc.Protos.DataBreach;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.ViewModel.Home
{
    public class DataBreachResultsViewModel : ParentViewModel
    {
        private ITranslatable _InfoText;
        public ITranslatable InfoText
        {
            get => _InfoText;
            set
            {
                if (Equals(_InfoText, value))
                    return;
                _InfoText = value;
                OnPropertyChanged(nameof(InfoText));
            }
        }

        private ITranslatable _HeaderText;
        public ITranslatable HeaderText
        {
            get => _HeaderText;
            set
            {
                if (Equals(_HeaderText, value))
                    return;
                _HeaderText = value;
                OnPropertyChanged(nameof(HeaderText));
            }
        }

        private string _Email;
        public string Email
        {
            get => _Email;
            set
            {
                if (string.Equals(_Email, value, StringComparison.Ordinal))
                    return;
                _Email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        private IDataBreachResultBase _SelectedBreach;
        public IDataBreachResultBase SelectedBreach
        {
            get => _SelectedBreach;
            set
            {
                if (Equals(_SelectedBreach, value))
                    return;
                _SelectedBreach = value;
                OnPropertyChanged(nameof(SelectedBreach));
            }
        }

        private ListCollectionView _BreachCollectionView;
        public ListCollectionView BreachCollectionView
        {
            get => _BreachCollectionView;
            set
            {
                if (Equals(_BreachCollectionView, value))
                    return;
                _BreachCollectionView = value;
                OnPropertyChanged(nameof(BreachCollectionView));
            }
        }

        private bool _IsNewBreach;
        public bool IsNewBreach
        {
            get => _IsNewBreach;
            set
            {
                if (_IsNewBreach == value)
                    return;
                _IsNewBreach = value;
                OnPropertyChanged(nameof(IsNewBreach));
            }
        }

        public ICommand NavigateToResultCommand { get; }
        public ICommand ToggleShowPreviousBreachesCommand { get; }

        /// <summary>
        /// Unix time of the previous scan, set only by ProcessBreaches; a value of 0 or less means
        /// there was no earlier scan, and then no sub-headers or scan-year header are built.
        /// </summary>
        private long _LastScanTimestamp;
        public long LastScanTimestamp
        {
            get => _LastScanTimestamp;

            private set
            {
                if (_LastScanTimestamp == value)
                    return;
                _LastScanTimestamp = value;
                OnPropertyChanged(nameof(LastScanTimestamp));
            }
        }

        /// <summary>
        /// When false, the filter hides every item stamped at or before LastScanTimestamp;
        /// ProcessBreaches sets it true when there are no new breaches, so the older ones are
        /// visible from the start.
        /// </summary>
        private bool _ShowingPreviousBreaches;
        public bool ShowingPreviousBreaches
        {
            get => _ShowingPreviousBreaches;

            set
            {
                if (_ShowingPreviousBreaches == value)
                    return;
                _ShowingPreviousBreaches = value;
                OnPropertyChanged(nameof(ShowingPreviousBreaches));
            }
        }

        private bool _ResetScrollViewerToTop;
        public bool ResetScrollViewerToTop
        {
            get => _ResetScrollViewerToTop;

            set
            {
                if (_ResetScrollViewerToTop == value)
                    return;
                _ResetScrollViewerToTop = value;
                OnPropertyChanged(nameof(ResetScrollViewerToTop));
            }
        }

        private DataBreachViewModel _BreachViewModel;
        public DataBreachViewModel BreachViewModel
        {
            get => _BreachViewModel;
            private set
            {
                if (Equals(_BreachViewModel, value))
                    return;
                _BreachViewModel = value;
                OnPropertyChanged(nameof(BreachViewModel));
            }
        }

        public DataBreachResultsViewModel(DataBreachViewModel breachScanViewModel)
        {
            BreachViewModel = breachScanViewModel;
            NavigateToResultCommand = new RelayCommand(DoNavigate);
            ToggleShowPreviousBreachesCommand = new RelayCommand(ToggleShowPreviousBreaches);

            // The header and info texts take their arguments from lambdas, so raising change
            // notifications after a locale switch makes bindings read them again without
            // ProcessBreaches being rerun.
            L.LocaleChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(HeaderText), nameof(InfoText));
            };
        }

        /// <summary>
        /// Rebuilds every row object on each call, so IsFirstForYear and IsLastForYear flags from
        /// an earlier call are never carried over; a breach counts as new when its timestamp is at
        /// or after lastScanTimestamp.
        /// </summary>
        public void ProcessBreaches(string email, List<DataBreachInfo> rawBreaches, long lastScanTimestamp)
        {
            Email = email;
            LastScanTimestamp = lastScanTimestamp;

            var items = new List<IDataBreachResultBase>();

            var headers = new List<IDataBreachResultHeader>();
            var breaches = new List<IDataBreachResultItem>();

            // Add a new year header if needed for each year
            rawBreaches.Select(x => x.AddedYear).Distinct().OrderBy(x => x)
                       .ToList().ForEach(year =>
                       {
                           // Each year header is stamped at 23:59:59 on 31 December of its year,
                           // so a descending sort puts it above every breach from that year.
                           headers.Add(new DataBreachResultHeader()
                           {
                               Header = year.ToString(),
                               Timestamp = new DateTime(year, 12, 31, 23, 59, 59).ToUnixTimestamp()
                           });
                       });

            // Add rows for all breaches
            rawBreaches.ForEach(x => breaches.Add(new DataBreachResultItem { BreachItem = x, Timestamp = x.AddedDateTimestamp }));
            // This is 0 when the last scan is later than every breach, and it drives the header
            // text, the info text, IsNewBreach and the initial filter state.
            var newItemCount = breaches.Where(x => x.Timestamp >= LastScanTimestamp).Count();

            // With no new breaches, the older ones are shown straight away; otherwise only the new
            // ones are visible until the toggle command runs.
            ShowingPreviousBreaches = newItemCount < 1;

            DataBreachResultSubHeaderPrevious SubHeaderPrevious = null;
            DataBreachResultSubHeaderNew SubHeaderNew = null;

            if (LastScanTimestamp > 0)
            {
                // Start and end of the last scan's UTC year; a breach must fall strictly between
                // them to trigger the extra scan-year header.
                var lastYr = LastScanTimestamp.ToDateTime(DateTimeKind.Utc).Year;
                var lastScanMax = new DateTime(lastYr, 12, 31, 23, 59, 59).ToUnixTimestamp();
                var lastScanMin = new DateTime(lastYr, 1, 1, 0, 0, 0).ToUnixTimestamp();

                //add a new header for a new year since the last scan
                if (breaches.Any(x => x.Timestamp > lastScanMin && x.Timestamp < lastScanMax))
                {
                    var year = LastScanTimestamp.ToDateTime(DateTimeKind.Utc).Year.ToString();
                    // Example: a scan in June 2023 and a breach from March 2023. With no new
                    // breaches, the 31 December 2023 header is removed and only the header stamped
                    // at the scan time remains. With new breaches, both stay: one above the newer
                    // rows and one above the older rows.
                    if (newItemCount < 1)
                    {
                        //there are no new breaches and this would just show up as an extra year header which is not needed
                        var firstHeaderInYear = headers.FirstOrDefault(p => p.Header?.Equals(year, StringComparison.OrdinalIgnoreCase) ?? false);
                        if (firstHeaderInYear != null)
                            headers.Remove(firstHeaderInYear);
                    }

                    // Stamped with LastScanTimestamp, this header sorts just below the previous
                    // sub-header, which is one second later, and above that year's older rows.
                    headers.Add(new DataBreachResultHeader()
                    {
                        Header = year,
                        Timestamp = LastScanTimestamp
                    });
                }

                // A non-zero LastScanTimestamp with no breaches at all ends up here, so an empty
                // list falls back to a default timestamp and no "new" sub-header is made.
                var maxBreachTimestamp = breaches.Select(x => x.Timestamp).DefaultIfEmpty().Max();

                // True only when some breach is at or after the last scan; the new sub-header is
                // stamped at the end of the newest breach's UTC year, so it sorts at the top
                // alongside that year's header.
                if (LastScanTimestamp <= maxBreachTimestamp)
                {
                    SubHeaderNew = new DataBreachResultSubHeaderNew()
                    {
                        SubHeader = L._I(L.Key.DataBreachList_NewBreaches),
                        Timestamp = new DateTime(maxBreachTimestamp.ToDateTime(DateTimeKind.Utc).Year, 12, 31, 23, 59, 59).ToUnixTimestamp()
                    };
                }

                //display the previous header, but only if there are previous breaches
                if (breaches.Any(x => x.Timestamp <= LastScanTimestamp))
                {
                    // One second after the scan time, so in descending order it sits above every
                    // item at or before the scan and still passes the filter when previous
                    // breaches are hidden.
                    SubHeaderPrevious = new DataBreachResultSubHeaderPrevious()
                    {
                        SubHeader = L._I(L.Key.DataBreachList_PreviousBreaches),
                        Timestamp = LastScanTimestamp + 1 //because non inclusive of this timestamp in the rest of the logic
                    };
                }
            }

            var fmtArg0 = L.Key.DataBreachList_InfoTextPart1;
            var fmtArg1 = L.Key.BreachedAccount_DataBreachFindNewBreaches;
            var fmtArg2 = L.Key.BreachedAccount_DataBreachFindNewBreachesHref;

            // Both texts depend only on whether any breach is new; the header text receives the
            // swish shape's switch character as its argument.
            HeaderText = newItemCount > 0 ? L._I(L.Key.DataBreachList_NewBreachesHeaderText, () => L.Args(SwishTextShape.DefaultSwitchCharacter)) :
                                            L._I(L.Key.DataBreachList_NoNewBreachesHeaderText, () => L.Args(SwishTextShape.DefaultSwitchCharacter));
            IsNewBreach = newItemCount > 0;
            // L._IP receives both keys and breaches.Count, the total of all breaches, while
            // newItemCount is passed as the last format argument after the three keys.
            InfoText = newItemCount > 0 ? L._IP(L.Key.DataBreachList_InfoTextWithResults, L.Key.DataBreachList_InfoTextNoResults,
                                              () => breaches.Count,
                                              () => L.Args(fmtArg0,
                                                           fmtArg1,
                                                           fmtArg2,
                                                           newItemCount)): L._I(L.Key.DataBreachList_InfoText);

            // Sub-headers, year headers and breaches go into one flat list; the order in which
            // they are added does not matter, because they are sorted below and again by the view.
            if (SubHeaderPrevious != null)
                items.Add(SubHeaderPrevious);

            if (SubHeaderNew != null)
                items.Add(SubHeaderNew);

            //now add all the new and old breaches
            items.AddRange(headers);
            items.AddRange(breaches);

            //begin grouping values
            var results = items.ToList().OrderByDescending(p => p.Timestamp).ThenBy(p => p.Text)
                                    .GroupBy(p => p.Timestamp.ToDateTime(DateTimeKind.Utc).Year, p => p);

            foreach (var item in results)
            {
                //check if flag for the top row for the year is needed
                var itemGroup = item.OfType<DataBreachResultItem>();
                // Groups that hold only headers or sub-headers have no rows to flag.
                if (itemGroup is null || !itemGroup.Any())
                    continue;

                var firstItem = itemGroup.First();
                var lastItem = itemGroup.Last();
                firstItem.IsFirstForYear = true;
                lastItem.IsLastForYear = true;

                // When the previous sub-header falls in this year, the year's rows are split
                // around it: the last row newer than it ends the new run and the first older row
                // starts the previous run.
                var previous = item.OfType<DataBreachResultSubHeaderPrevious>().FirstOrDefault();
                if (previous is null)
                    continue;

                var firstPrevious = itemGroup.LastOrDefault(p => p.Timestamp > previous.Timestamp);
                if (firstPrevious != null)
                    firstPrevious.IsLastForYear = true;

                var firstNext = itemGroup.FirstOrDefault(p => p.Timestamp < previous.Timestamp);
                if (firstNext != null)
                    firstNext.IsFirstForYear = true;
            }


            // The view applies its own sort, matching the order used for flagging above; the
            // filter is evaluated again on every Refresh.
            BreachCollectionView = new ListCollectionView(items);
            BreachCollectionView.SortDescriptions.Add(new SortDescription(nameof(IDataBreachResultBase.Timestamp), ListSortDirection.Descending));
            BreachCollectionView.SortDescriptions.Add(new SortDescription(nameof(IDataBreachResultBase.Text), ListSortDirection.Ascending));
            BreachCollectionView.Filter = HideItemPredicate;
        }

        /// <summary>
        /// Keeps every item while previous breaches are shown; otherwise it hides any row or header
        /// stamped at or before LastScanTimestamp, leaving the previous sub-header and everything
        /// newer.
        /// </summary>
        private bool HideItemPredicate(object o)
        {
            //Hide only if all of the following conditions are met
            //1. !ShowingPreviousBreaches
            if (ShowingPreviousBreaches)
                return true;
            //2. The object is of the type IDataBreachResultBase
            //3. The timestamp is <= the LastScanTimestamp
            if (o is IDataBreachResultBase breach && breach.Timestamp <= LastScanTimestamp)
                return false;

            return true;
        }

        /// <summary>
        /// Refresh re-runs HideItemPredicate with the new flag value; it is skipped when
        /// ProcessBreaches has not yet built a view.
        /// </summary>
        private void ToggleShowPreviousBreaches(object parameter = null)
        {
            ShowingPreviousBreaches = !ShowingPreviousBreaches;
            BreachCollectionView?.Refresh();
        }

        /// <summary>
        /// Headers and sub-headers are ignored, since only breach rows carry a breach to open; the
        /// detail view model receives the breach before the parent switches to it.
        /// </summary>
        private void DoNavigate(object parameter = null)
        {
            if (!(parameter is DataBreachResultItem breachItem))
                return;

            BreachViewModel.SpecificBreachDetailViewModel.SetCurrentBreach(breachItem.BreachItem);
            BreachViewModel.UpdateView(BreachUiView.SpecificBreach);
        }
    }
}
