/*
 * Presents a browser scan's progress summary as a multi-scanner overview item. It adds five
 * counters into TotalAll and builds a localised message that lists found counts until Actioned is
 * set, then lists removed counts. The ExclamationIcon setter raises PropertyChanged for that
 * property. InvalidateLocale raises it for the text properties, so bound views fetch fresh
 * translations after a language change.
 */
using System.ComponentModel;
using Brand;
using Ipc;
using Utilizr.Globalisation;
using Utilizr.Util;

namespace Ipc.Protos.Browser
{
    public sealed partial class BrowserScanProgressSummary : IMultiScannerOverviewItem, INotifyPropertyChanged
    {
        private MultiScannerItemExclamationType _exclamationIcon;

        public bool IsLargeIcon => false;
        /// <summary>
        /// Adds history, cookie, cache, download and login counts, so HasResults is true when any
        /// one of them is non-zero.
        /// </summary>
        public long TotalAll => totalHistoryItems_ + totalCookies_ + totalCachedItems_ + totalDownloads_ + totalLogins_;
        public bool HasResults => TotalAll > 0;
        public long RemovedAllCount { get; set; }
        public bool Actioned { get; set; }

        public ITranslatable NarratorDescription => GenerateMessage(true);

        public event PropertyChangedEventHandler PropertyChanged;
        public bool CanBeActioned { get; } = true;
        public string Icon { get; } = "ico-document";
        public int PriorityIndex { get; } = 4;
        public ITranslatable Title { get; }
        public ITranslatable ParentTitle { get; } = L._I(Strings.Details, () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));

        public ITranslatable Message => GenerateMessage(false);

        public MultiScannerItemExclamationType ExclamationIcon
        {
            get => _exclamationIcon;
            set
            {
                _exclamationIcon = value;
                OnPropertyChanged(nameof(ExclamationIcon));
            }
        }

        /// <summary>
        /// When isHumanReadable is true, Strings.Number replaces every per-type label, giving the
        /// narrator plain numbers. L._IP uses the first lambda's count to pick the plural form, for
        /// example singular for 1 and plural for 3.
        /// </summary>
        private ITranslatable GenerateMessage(bool isHumanReadable)
        {
            var numHistoteryString = isHumanReadable ? Strings.Number : Strings.NumHistoryItem;
            var numCookieString = isHumanReadable ? Strings.Number : Strings.NumCookies;
            var numCacheString = isHumanReadable ? Strings.Number : Strings.NumCached;

            // Once Actioned, the message shows RemovedAllCount, but the plural form is still
            // chosen from TotalAll.
            if (Actioned)
            {
                return L._IP(Strings.RemovedAll, Strings.R_RemovedAll,
                    () => TotalAll,
                    () => L.Args(numHistoteryString, numCookieString, numCacheString, RemovedAllCount));
            }

            return L._IP(Strings.FoundAll, Strings.R_FoundAll,
                () => TotalAll,
                () => L.Args(numHistoteryString, numCookieString, numCacheString, TotalAll));
        }


        /// <summary>
        /// Raises one notification for each of the four locale-dependent text properties.
        /// </summary>
        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(Title), nameof(Message), nameof(ParentTitle), nameof(NarratorDescription));
        }

        /// <summary>
        /// Raises one event per name in the order given, and does nothing when there are no
        /// subscribers.
        /// </summary>
        private void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
