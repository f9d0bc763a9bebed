using System.Collections.Generic;
using System.Linq;

namespace Ipc.Protos.Browser
{
    public sealed partial class BrowserItem
    {
        /// <summary>
        /// Raised by a category of this item when its pending-delete flag changes, with the flag's
        /// old and new value.
        /// </summary>
        public delegate void DeleteChangedDelegate(BrowserCategory category, bool oldIsPendingDelete, bool newIsPendingDelete);

        /// <summary>Raised when the pending-delete flag of one of this item's categories changes.</summary>
        public event DeleteChangedDelegate DeleteChanged;

        /// <summary>
        /// Hooks the item to its categories' pending-delete changes, so it raises DeleteChanged for
        /// them. Calling it again does not hook a category twice.
        /// </summary>
        public void SetupHandlers()
        {
            foreach (var category in AllCategories)
            {
                category.DeleteChanged -= OnCategoryDeleteChanged;
                category.DeleteChanged += OnCategoryDeleteChanged;
            }
        }

        private void OnCategoryDeleteChanged(BrowserCategory category, bool oldIsPendingDelete, bool newIsPendingDelete)
        {
            DeleteChanged?.Invoke(category, oldIsPendingDelete, newIsPendingDelete);
        }

        /// <summary>Whether the item's categories are shown under it.</summary>
        public bool IsExpanded { get; set; }

        /// <summary>Items found over all categories of this browser.</summary>
        public long TotalFound => AllCategories.Sum(c => c.Count);

        public void InvalidateLocale()
        {
            foreach (var category in AllCategories)
            {
                category.InvalidateLocale();
            }
        }

        /// <summary>The categories found for this browser, in a fixed order, skipping empty ones.</summary>
        public List<BrowserItemCategory> AllCategories =>
            new[] { HistoryCategory, CookiesCategory, CacheCategory, DownloadCategory, LoginsCategory }
                .Where(c => c != null)
                .ToList();
    }
}
