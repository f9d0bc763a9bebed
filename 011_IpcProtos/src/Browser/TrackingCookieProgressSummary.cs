using System.ComponentModel;
using Utilizr.Globalisation;
using Utilizr.Util;

namespace Ipc.Protos.Browser
{
    public sealed partial class TrackingCookieProgressSummary : IMultiScannerOverviewItem, INotifyPropertyChanged
    {
        private MultiScannerItemExclamationType _exclamationIcon;

        public bool IsLargeIcon => false;
        /// <summary>
        /// Total is kept outside this file; a summary with a total of 0 reports no results.
        /// </summary>
        public bool HasResults => Total > 0;
        public long RemovedCookieCount { get; set; }
        public bool Actioned { get; set; }

        /// <summary>
        /// Same text as Message, rebuilt on every read, so it follows Actioned and the counts
        /// without a notification of its own.
        /// </summary>
        public ITranslatable NarratorDescription => GenerateMessage();

        public event PropertyChangedEventHandler PropertyChanged;
        public bool CanBeActioned { get; } = true;
        public string Icon { get; } = "ico-document";
        public int PriorityIndex { get; } = 2;
        public ITranslatable Title { get; }
        public ITranslatable ParentTitle { get; } = L._I(Strings.Details, () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));

        public ITranslatable Message => GenerateMessage();

        public MultiScannerItemExclamationType ExclamationIcon
        {
            get => _exclamationIcon;
            // Raised on every assignment, as the other summaries do.
            set
            {
                _exclamationIcon = value;
                OnPropertyChanged(nameof(ExclamationIcon));
            }
        }

        /// <summary>
        /// Once actioned, the plural form is still chosen by Total, but the count shown is
        /// RemovedCookieCount.
        /// </summary>
        private ITranslatable GenerateMessage()
        {
            if (Actioned)
            {
                return L._IP(Strings.TrackingCookiesRemoved, Strings.R_TrackingCookiesRemoved,
                    () => Total,
                    () => L.Args(RemovedCookieCount));
            }

            // Before actioning, both the plural choice and the count shown come from Total.
            return L._IP(Strings.TrackingCookiesFound, Strings.R_TrackingCookiesFound,
                () => Total,
                () => L.Args(Total));
        }

        public void InvalidateLocale()
        {
            // Raises the texts' notifications so bindings read them again in the new language;
            // ExclamationIcon is not among them.
            OnPropertyChanged(nameof(Title), nameof(Message), nameof(ParentTitle), nameof(NarratorDescription));
        }

        private void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                // Each name gets its own event, in the order passed.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
