using Ipc.Protos.Browser;
using SystemTools.WebData.Implementation;
using Utilizr.Logging;

namespace SystemTools.WebData
{
    /// <summary>
    /// Scans installed browsers for history, cookies, cache, downloads and saved logins, and clears
    /// what the user picked. A running browser is closed first only when the user allowed it;
    /// otherwise its items are left alone and counted as failed.
    /// </summary>
    public class BrowserManagement
    {
        private const string LogCat = "browser_management";

        public delegate void CategoryClearedDelegate(BrowserCategory category, long count, bool success, double progress, AbstractWebData browser);

        public async Task<List<BrowserItem>> ScanAsync(
            IEnumerable<AbstractWebData> browsers,
            Action<int> browsersInstalled,
            Action<AbstractWebData> browserScanStarted,
            Action<AbstractWebData> browserScanFinished,
            Func<BrowserItem, Task> browserScanned)
        {
            // Installation is checked once, before any scan, so browsersInstalled gets the final
            // count first. A browser whose check throws counts as not installed.
            var installed = browsers.Where(IsInstalled).ToList();
            browsersInstalled?.Invoke(installed.Count);

            var items = new List<BrowserItem>();
            foreach (var browser in installed)
            {
                browserScanStarted?.Invoke(browser);

                // Reading profile files blocks, so it runs off the caller's thread. Browsers are
                // still scanned one at a time, in input order.
                var item = await Task.Run(() => Scan(browser));
                items.Add(item);

                if (browserScanned != null)
                {
                    // Awaited before browserScanFinished, so the callback's work for this item
                    // ends before the next browser starts.
                    await browserScanned(item);
                }
                browserScanFinished?.Invoke(browser);
            }

            return items;
        }

        private static bool IsInstalled(AbstractWebData browser)
        {
            try
            {
                return browser.IsInstalled();
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
                return false;
            }
        }

        private static BrowserItem Scan(AbstractWebData browser)
        {
            var item = new BrowserItem { WebBrowser = browser.WebBrowser };

            // A category left null means the browser does not support it or reading failed. A read
            // with zero entries still gives a category with Count 0.
            if (TryRead(browser, browser.TryGetHistory))
            {
                var wrapper = new HistoryInfoWrapper();
                wrapper.Entries.AddRange(browser.History ?? new List<HistoryInfo>());
                item.HistoryCategory = NewCategory(browser, BrowserCategory.History, wrapper.Entries.Count);
                item.HistoryCategory.HistoryWrapper = wrapper;
            }

            // A lambda, because the optional parameter stops the method group from matching
            // Action. The default argument applies.
            if (TryRead(browser, () => browser.TryGetCookies()))
            {
                var wrapper = new CookieInfoWrapper();
                wrapper.Cookies.AddRange(browser.Cookies ?? new List<CookieInfo>());
                item.CookiesCategory = NewCategory(browser, BrowserCategory.Cookies, wrapper.Cookies.Count);
                item.CookiesCategory.CookiesWrapper = wrapper;
            }

            if (TryRead(browser, browser.TryGetCachedItems))
            {
                var wrapper = new CacheWrapper();
                wrapper.Cache.AddRange(browser.CachedItems ?? new List<string>());
                item.CacheCategory = NewCategory(browser, BrowserCategory.CachedItems, wrapper.Cache.Count);
                item.CacheCategory.CacheWrapper = wrapper;
            }

            if (TryRead(browser, browser.TryGetDownloadedItems))
            {
                var wrapper = new DownloadWrapper();
                wrapper.Downloads.AddRange(browser.DownloadedItems ?? new List<string>());
                item.DownloadCategory = NewCategory(browser, BrowserCategory.Downloads, wrapper.Downloads.Count);
                item.DownloadCategory.DownloadsWrapper = wrapper;
            }

            if (TryRead(browser, browser.TryGetLogons))
            {
                var wrapper = new LoginInfoWrapper();
                wrapper.Logins.AddRange(browser.Logins ?? new List<LoginInfo>());
                item.LoginsCategory = NewCategory(browser, BrowserCategory.SavedLogins, wrapper.Logins.Count);
                item.LoginsCategory.LoginsWrapper = wrapper;
            }

            return item;
        }

        private static BrowserItemCategory NewCategory(AbstractWebData browser, BrowserCategory category, long count)
        {
            return new BrowserItemCategory { Browser = browser.WebBrowser, Category = category, Count = count };
        }

        /// <summary>
        /// False when the browser does not support the category or reading it failed.
        /// </summary>
        private static bool TryRead(AbstractWebData browser, Action read)
        {
            // NotImplementedException marks an unsupported category and is not logged. Any other
            // exception is logged, and both return false.
            try
            {
                read();
                return true;
            }
            catch (NotImplementedException)
            {
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, "Reading {0} data failed", browser.WebBrowser);
            }
            return false;
        }

        /// <summary>
        /// Clears each picked category of each scanned browser. History counts come from the rows
        /// removed; cookies are removed one by one from the scanned list.
        /// </summary>
        public void ClearSelection(
            List<BrowserItem> scanned,
            List<BrowserItemCategory> toRemove,
            string userSID,
            List<Browser> authorisedToClose,
            CategoryClearedDelegate cleared,
            out int removedHistoryCount,
            out int failedRemovedHistoryCount,
            out int removedCookieCount,
            out int failedRemovedCookieCount)
        {
            removedHistoryCount = 0;
            failedRemovedHistoryCount = 0;
            removedCookieCount = 0;
            failedRemovedCookieCount = 0;

            // These are fresh browser objects, not the scanned ones, so each list to clear is
            // copied in from the scan below.
            var browsers = WebDataManagement.Create(userSID).Browsers;
            // Progress is done / total, from 0 to 1. With 3 selections it reports 0.33, 0.67 and
            // 1. An empty selection never divides, because the loop does not run.
            double total = toRemove.Count;
            double done = 0;

            foreach (var selection in toRemove)
            {
                // Counted before any skip, so progress still reaches 1 when selections fail.
                done++;
                var browser = browsers.FirstOrDefault(b => b.WebBrowser == selection.Browser);
                var item = scanned.FirstOrDefault(i => i.WebBrowser == selection.Browser);
                // The failure is reported through the callback, but nothing is added to the
                // failure counts.
                if (browser == null || item == null)
                {
                    cleared?.Invoke(selection.Category, 0, false, done / total, browser);
                    continue;
                }

                var scannedCategory = GetCategory(item, selection.Category);
                long scannedCount = scannedCategory?.Count ?? 0;

                if (!CloseIfAllowed(browser, authorisedToClose))
                {
                    // Only history and cookies feed the out counts. Other categories report
                    // failure only through the callback.
                    CountFailure(selection.Category, scannedCount, ref failedRemovedHistoryCount, ref failedRemovedCookieCount);
                    cleared?.Invoke(selection.Category, 0, false, done / total, browser);
                    continue;
                }

                long count = 0;
                bool success = true;
                try
                {
                    switch (selection.Category)
                    {
                        case BrowserCategory.History:
                            // The removed count is what ClearHistory returns, not the scanned
                            // count.
                            count = browser.ClearHistory();
                            removedHistoryCount += (int)count;
                            break;
                        case BrowserCategory.Cookies:
                            // Only cookies seen in the scan are removed. ToList copies the list,
                            // so removals leave the scanned wrapper as it was.
                            browser.Cookies = scannedCategory?.CookiesWrapper?.Cookies.ToList() ?? new List<CookieInfo>();
                            count = browser.ClearCookies();
                            removedCookieCount += (int)count;
                            // Scanned cookies that were not removed count as failed. Math.Max
                            // stops the figure going negative: 10 scanned and 12 removed gives 0.
                            failedRemovedCookieCount += (int)Math.Max(0, scannedCount - count);
                            break;
                        case BrowserCategory.CachedItems:
                            browser.CachedItems = scannedCategory?.CacheWrapper?.Cache.ToList() ?? new List<string>();
                            browser.ClearCachedItems();
                            // The count is the size of the browser's list after clearing.
                            // ChromeData does not shrink that list, so there it equals the scanned
                            // count.
                            count = browser.CachedItems.Count;
                            break;
                        case BrowserCategory.Downloads:
                            browser.DownloadedItems = scannedCategory?.DownloadsWrapper?.Downloads.ToList() ?? new List<string>();
                            browser.ClearDownloadedItems();
                            count = browser.DownloadedItems.Count;
                            break;
                        case BrowserCategory.SavedLogins:
                            browser.ClearLogons();
                            // ClearLogons returns nothing, so the scanned count is reported.
                            count = scannedCount;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(LogCat, ex, "Clearing {0} of {1} failed", selection.Category, browser.WebBrowser);
                    success = false;
                    // A throw counts the whole scanned amount as failed, even if part of it was
                    // already removed.
                    CountFailure(selection.Category, scannedCount, ref failedRemovedHistoryCount, ref failedRemovedCookieCount);
                }

                cleared?.Invoke(selection.Category, count, success, done / total, browser);
            }
        }

        /// <summary>
        /// Removes the given cookies, browser by browser, reporting each one with the share of
        /// cookies handled so far.
        /// </summary>
        public void ClearCookies(
            List<CookieInfo> cookies,
            string userSID,
            List<Browser> authorisedToClose,
            Action<CookieInfo, double> removed,
            Action<CookieInfo, double> failed,
            out int removedCount,
            out int failedRemoveCount)
        {
            removedCount = 0;
            failedRemoveCount = 0;

            var browsers = WebDataManagement.Create(userSID).Browsers;
            double total = cookies.Count;
            double done = 0;

            // Grouped so each browser is closed at most once and gets only its own cookies as the
            // list to remove from.
            foreach (var group in cookies.GroupBy(c => c.Browser))
            {
                var browser = browsers.FirstOrDefault(b => b.WebBrowser == group.Key);
                // If the browser is unknown or may not be closed, each cookie in the group is
                // still walked and reported failed, so progress reaches 1.
                bool canClear = browser != null && CloseIfAllowed(browser, authorisedToClose);
                if (canClear)
                {
                    browser.Cookies = group.ToList();
                }

                foreach (var cookie in group)
                {
                    done++;
                    bool ok = false;
                    if (canClear)
                    {
                        try
                        {
                            // A value above zero means at least one row was deleted in some
                            // profile.
                            ok = browser.RemoveCookie(cookie) > 0;
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(LogCat, ex);
                        }
                    }

                    if (ok)
                    {
                        removedCount++;
                        removed?.Invoke(cookie, done / total);
                    }
                    else
                    {
                        failedRemoveCount++;
                        failed?.Invoke(cookie, done / total);
                    }
                }
            }
        }

        private static BrowserItemCategory GetCategory(BrowserItem item, BrowserCategory category)
        {
            return category switch
            {
                BrowserCategory.History => item.HistoryCategory,
                BrowserCategory.Cookies => item.CookiesCategory,
                BrowserCategory.CachedItems => item.CacheCategory,
                BrowserCategory.Downloads => item.DownloadCategory,
                BrowserCategory.SavedLogins => item.LoginsCategory,
                _ => null,
            };
        }

        private static void CountFailure(BrowserCategory category, long count, ref int failedHistory, ref int failedCookies)
        {
            if (category == BrowserCategory.History)
                failedHistory += (int)count;
            else if (category == BrowserCategory.Cookies)
                failedCookies += (int)count;
        }

        /// <summary>
        /// True when the browser is not running, or was running and the user allowed closing it.
        /// </summary>
        private static bool CloseIfAllowed(AbstractWebData browser, List<Browser> authorisedToClose)
        {
            if (!browser.IsCurrentlyRunning)
            {
                return true;
            }

            if (!authorisedToClose.Contains(browser.WebBrowser))
            {
                Log.Info(LogCat, "{0} is running and was not allowed to close, skipping", browser.WebBrowser);
                return false;
            }

            // Clearing goes ahead once this returns. Nothing checks that the process has ended.
            browser.TerminateProcess(10_000);
            return true;
        }
    }
}
