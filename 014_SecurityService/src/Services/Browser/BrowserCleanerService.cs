/*
 * Serves gRPC streaming calls for two two-step browser workflows: a tracking-cookie scan followed
 * by its removal, and a full browser data scan followed by a clean. Scan results go into static
 * dictionaries keyed by scanner id and guarded by DICT_LOCK, so they are shared by every instance
 * and call. The removal and clean calls take that entry and delete it, so they need an earlier
 * scan with the same id and work once per scan. Failed progress writes are logged instead of
 * thrown, and each call ends by streaming a summary message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;
using Ipc.Protos.Browser;
using SecurityService.Configuration;
using Utilizr.Extensions;
using Utilizr.Logging;

namespace SecurityService.Services.Browser
{
    public class BrowserCleanerService : Ipc.Protos.Browser.BrowserCleaner.BrowserCleanerBase
    {
        /// <summary>
        /// Category passed to every Log call in this service.
        /// </summary>
        private const string _logCat = "browser-service";
        private const int _chunkSize = 10000;

        /// <summary>
        /// Gives access to the app state; here it is only used to record when the last browser scan
        /// finished and save that UI state.
        /// </summary>
        private readonly IAppStateProvider _appStateProvider;

        /// <summary>
        /// Tracking cookies found per scanner id, filled by StartTrackingCookieScan and taken by
        /// RemoveTrackingCookies. Being static, entries outlive the call that made them; an entry
        /// is replaced when its id is scanned again and removed once consumed.
        /// </summary>
        private static readonly Dictionary<string, List<CookieInfo>> _trackingCookieScans = new Dictionary<string, List<CookieInfo>>();
        /// <summary>
        /// Browser items found per scanner id, filled by StartBrowserScan and taken by
        /// StartBrowserClean, with the same replace-on-rescan and remove-on-use rules as the cookie
        /// dictionary.
        /// </summary>
        private static readonly Dictionary<string, List<BrowserItem>> _browserCleanupItems = new Dictionary<string, List<BrowserItem>>();

        //can't use job scheduler for this as we need to send status messages since it gets all gnarly when it
        //needs to query the user about any open browsers.
        private static readonly object DICT_LOCK = new object();

        public BrowserCleanerService(IAppStateProvider appStateProvider)
        {
            _appStateProvider = appStateProvider;
        }

        /// <summary>
        /// Streams every tracking cookie found in the given user's browsers, one message per
        /// cookie, storing each under the scanner id for a later RemoveTrackingCookies call, then
        /// sends a summary with the count and the duration.
        /// </summary>
        public override async Task StartTrackingCookieScan(StartTrackingCookieRequest request, IServerStreamWriter<TrackingCookieProgressUpdate> responseStream, ServerCallContext context)
        {
            var startedUtc = DateTime.UtcNow;
            Log.Info(_logCat, $"Starting tracking cookie scan for scanner id {request.ScannerId}");
            lock (DICT_LOCK)
            {
                // Assigning rather than adding means a second scan with the same id throws away
                // the first scan's results instead of failing or merging.
                _trackingCookieScans[request.ScannerId] = new List<CookieInfo>();
            }
            var wdm = SystemTools.WebData.WebDataManagement.Create(request.UserSid);

            var trackingCookieCount = 0;
            foreach (var browser in wdm.Browsers)
            {
                // Each browser has its own try, so one failing browser does not stop the others; a
                // NotImplementedException is skipped without logging, and anything else is logged.
                try
                {
                    // Cookies can still be null after this, so it is checked before use.
                    browser.TryGetCookies(false);

                    if (browser.Cookies == null)
                        continue;

                    // ScanCookies sets IsTrackingCookie on each cookie lazily while this loop
                    // enumerates it, so the flag is only set for cookies reached here.
                    foreach (var cookie in CookieHelper.ScanCookies(browser.Cookies))
                    {
                        // A failure on one cookie, such as a failed stream write, is logged and
                        // the loop moves on to the next cookie.
                        try
                        {
                            if (!cookie.IsTrackingCookie)
                                continue;

                            // The count goes up before storing and writing, so the summary total
                            // also covers cookies whose write then failed.
                            trackingCookieCount++;

                            lock (DICT_LOCK)
                            {
                                // The list is looked up by id again under the lock each time; if
                                // the entry was removed meanwhile, the indexer throws and the
                                // inner catch logs it for this cookie.
                                _trackingCookieScans[request.ScannerId].Add(cookie);
                            }

                            await responseStream.WriteAsync(new TrackingCookieProgressUpdate
                            {
                                ScannerId = request.ScannerId,
                                CookieFound = cookie
                            });
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(_logCat, ex);
                        }
                    }
                }
                catch (NotImplementedException)
                {
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex);
                }
            }


            try
            {
                // Final message for the scan. Convert.ToUInt64 rounds the elapsed seconds to the
                // nearest whole number with ties to even, e.g. 3.7 s gives 4 and 2.5 s gives 2.
                await responseStream.WriteAsync(new TrackingCookieProgressUpdate
                {
                    ScannerId = request.ScannerId,
                    Summary = new TrackingCookieProgressSummary
                    {
                        Total = trackingCookieCount,
                        ScanDurationSeconds = Convert.ToUInt64((DateTime.UtcNow - startedUtc).TotalSeconds),
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }

            Log.Info(_logCat, $"Finished tracking cookie scan for scanner id {request.ScannerId}");
        }

        /// <summary>
        /// Deletes the cookies kept by an earlier tracking-cookie scan with the same scanner id,
        /// streaming a message per deleted or failed cookie and then a summary with both counts.
        /// </summary>
        public override async Task RemoveTrackingCookies(RemoveTrackingCookiesRequest request, IServerStreamWriter<RemoveTrackingCookiesProgressUpdate> responseStream, ServerCallContext context)
        {
            Log.Info(_logCat, $"Removing tracking cookies for scanner id {request.ScannerId}");

            List<CookieInfo> toRemove = null;
            lock (DICT_LOCK)
            {
                // With no stored scan for this id the call fails with InvalidOperationException;
                // the lock is still released because lock uses try/finally.
                if (!_trackingCookieScans.TryGetValue(request.ScannerId, out toRemove))
                    throw new InvalidOperationException($"No tracking cookie scan with scanner id {request.ScannerId} found, cannot remove tracking cookies");

                // The entry is removed before deleting starts, so a second call with the same id
                // fails until a new scan is run.
                _trackingCookieScans.Remove(request.ScannerId);
            }

            var wdm = SystemTools.WebData.WebDataManagement.Create(request.UserSid);
            // ClearCookies is synchronous and reports through plain delegates, so each callback
            // blocks on WriteAsync until the write finishes; this keeps writes from overlapping,
            // which the stream writer does not allow, and keeps them in order.
            new SystemTools.WebData.BrowserManagement().ClearCookies(toRemove,
                                                  request.UserSid,
                                                  request.AuthorisedToClose.ToList(),
                                                  (cookie, progress) =>
                                                  {
                                                      // Write failures are logged here so they do not
                                                      // reach ClearCookies and stop the remaining
                                                      // deletions.
                                                      try
                                                      {
                                                          responseStream.WriteAsync(new RemoveTrackingCookiesProgressUpdate
                                                          {
                                                              ScannerId = request.ScannerId,
                                                              CookieDeleteSuccess = cookie,
                                                              Progress = progress
                                                          }).GetAwaiter().GetResult();
                                                      }
                                                      catch (Exception ex)
                                                      {
                                                          Log.Exception(_logCat, ex);
                                                      }
                                                  },
                                                  (cookie, progress) =>
                                                  {
                                                      try
                                                      {
                                                          responseStream.WriteAsync(new RemoveTrackingCookiesProgressUpdate
                                                          {
                                                              ScannerId = request.ScannerId,
                                                              CookieDeleteFailure = cookie,
                                                              Progress = progress
                                                          }).GetAwaiter().GetResult();
                                                      }
                                                      catch (Exception ex)
                                                      {
                                                          Log.Exception(_logCat, ex);
                                                      }
                                                  }, out var removedCount, out var failedRemoveCount);

            try
            {
                // Progress is set to 1 so the client sees completion on the summary even if the
                // last per-cookie progress was lower.
                await responseStream.WriteAsync(new RemoveTrackingCookiesProgressUpdate
                {
                    ScannerId = request.ScannerId,
                    Summary = new RemoveTrackingCookiesSummary
                    {
                        DeleteCount = removedCount,
                        DeleteCountFailure = failedRemoveCount
                    },
                    Progress = 1,
                });
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }

            Log.Info(_logCat, $"Finished removing tracking cookies for scanner id {request.ScannerId}");
        }

        /// <summary>
        /// Scans the user's browsers for history, cookies, cache, downloads and saved logins,
        /// storing each browser item under the scanner id for StartBrowserClean and streaming its
        /// entries by category, then sends a summary of totals and duration.
        /// </summary>
        public override async Task StartBrowserScan(StartBrowserScanRequest request, IServerStreamWriter<BrowserScanProgressUpdate> responseStream, ServerCallContext context)
        {
            var startedUtc = DateTime.UtcNow;
            Log.Info(_logCat, $"Starting browser scan for scanner id {request.ScannerId}");
            lock (DICT_LOCK)
            {
                _browserCleanupItems[request.ScannerId] = new List<BrowserItem>();
            }

            List<BrowserItem> scanned = null;
            // Because errors are caught here, the finally block always attempts the summary and
            // the timestamp save; if scanning failed, scanned stays null and every total is 0.
            try //we do NOT want to throw out of this call, need to make sure we stay in "scanning state"
            {
                var wdm = SystemTools.WebData.WebDataManagement.Create(request.UserSid);
                // The last callback handles each browser item as it is found: it stores the item,
                // then streams each non-null category in chunks.
                scanned = await new SystemTools.WebData.BrowserManagement().ScanAsync(wdm.Browsers,
                                                                     browsersInstalled => { Log.Info(_logCat, $"Found {browsersInstalled} browsers installed"); },
                                                                     null,
                                                                     null,
                    async browserItem =>
                    {
                        try
                        {
                            lock (DICT_LOCK)
                            {
                                // The item is stored before streaming, so it can still be cleaned
                                // even when some of its progress messages fail.
                                _browserCleanupItems[request.ScannerId].Add(browserItem);
                            }

                            if (browserItem.HistoryCategory != null)
                            {
                                // One category object is reused for all chunks; each chunk gets a
                                // fresh wrapper and Count equal to the chunk's size, e.g. 2500
                                // history entries go out as three messages with Count 1000, 1000
                                // and 500, and an empty list sends none.
                                var progressUpdate = new BrowserItemCategory
                                {
                                    Browser = browserItem.WebBrowser,
                                    Category = BrowserCategory.History
                                };

                                foreach (var item in browserItem.HistoryCategory.HistoryWrapper.Entries.Chunk(1000))
                                {
                                    progressUpdate.HistoryWrapper = new HistoryInfoWrapper();
                                    progressUpdate.HistoryWrapper.Entries.Add(item);
                                    progressUpdate.Count = item.Length;

                                    await SendBrowserProgressUpdate(progressUpdate);
                                }
                            }

                            // Cookies are streamed with the same 1000-per-message chunking as
                            // history.
                            if (browserItem.CookiesCategory != null)
                            {
                                var progressUpdate = new BrowserItemCategory
                                {
                                    Browser = browserItem.WebBrowser,
                                    Category = BrowserCategory.Cookies
                                };

                                foreach (var item in browserItem.CookiesCategory.CookiesWrapper.Cookies.Chunk(1000))
                                {
                                    progressUpdate.CookiesWrapper = new CookieInfoWrapper();
                                    progressUpdate.CookiesWrapper.Cookies.Add(item);
                                    progressUpdate.Count = item.Length;

                                    await SendBrowserProgressUpdate(progressUpdate);
                                }
                            }


                            // Cached items are streamed with the same 1000-per-message chunking.
                            if (browserItem.CacheCategory != null)
                            {
                                var progressUpdate = new BrowserItemCategory
                                {
                                    Browser = browserItem.WebBrowser,
                                    Category = BrowserCategory.CachedItems
                                };

                                foreach (var item in browserItem.CacheCategory.CacheWrapper.Cache.Chunk(1000))
                                {
                                    progressUpdate.CacheWrapper = new CacheWrapper();
                                    progressUpdate.CacheWrapper.Cache.Add(item);
                                    progressUpdate.Count = item.Length;

                                    await SendBrowserProgressUpdate(progressUpdate);
                                }
                            }


                            // Downloads are streamed with the same 1000-per-message chunking.
                            if (browserItem.DownloadCategory != null)
                            {
                                var progressUpdate = new BrowserItemCategory
                                {
                                    Browser = browserItem.WebBrowser,
                                    Category = BrowserCategory.Downloads
                                };

                                foreach (var item in browserItem.DownloadCategory.DownloadsWrapper.Downloads.Chunk(1000))
                                {
                                    progressUpdate.DownloadsWrapper = new DownloadWrapper();
                                    progressUpdate.DownloadsWrapper.Downloads.Add(item);
                                    progressUpdate.Count = item.Length;

                                    await SendBrowserProgressUpdate(progressUpdate);
                                }
                            }

                            // Saved logins are streamed with the same 1000-per-message chunking.
                            if (browserItem.LoginsCategory != null)
                            {
                                var progressUpdate = new BrowserItemCategory
                                {
                                    Browser = browserItem.WebBrowser,
                                    Category = BrowserCategory.SavedLogins
                                };

                                foreach (var item in browserItem.LoginsCategory.LoginsWrapper.Logins.Chunk(1000))
                                {
                                    progressUpdate.LoginsWrapper = new LoginInfoWrapper();
                                    progressUpdate.LoginsWrapper.Logins.Add(item);
                                    progressUpdate.Count = item.Length;

                                    await SendBrowserProgressUpdate(progressUpdate);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception here stops streaming the rest of this item's
                            // categories, but the item stays stored for cleaning.
                            Log.Exception(_logCat, ex);
                        }
                    });

                // Wraps a category chunk in a progress update for this scanner id; write failures
                // are logged and swallowed so a lost client does not end the scan.
                async Task SendBrowserProgressUpdate(BrowserItemCategory progressUpdate)
                {
                    try
                    {
                        await responseStream.WriteAsync(new BrowserScanProgressUpdate
                        {
                            ScannerId = request.ScannerId,
                            CategoryProgress = progressUpdate
                        });
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(_logCat, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }
            finally
            {
                try
                {
                    // Totals come from each category's Count on the returned items, not from the
                    // messages sent; a missing category counts as 0.
                    await responseStream.WriteAsync(new BrowserScanProgressUpdate
                    {
                        ScannerId = request.ScannerId,
                        Summary = new BrowserScanProgressSummary
                        {
                            TotalHistoryItems = scanned?.Sum(p => (p.HistoryCategory?.Count ?? 0)) ?? 0,
                            TotalCookies = scanned?.Sum(p => (p.CookiesCategory?.Count ?? 0)) ?? 0,
                            TotalCachedItems = scanned?.Sum(p => (p.CacheCategory?.Count ?? 0)) ?? 0,
                            TotalDownloads = scanned?.Sum(p => (p.DownloadCategory?.Count ?? 0)) ?? 0,
                            TotalLogins = scanned?.Sum(p => (p.LoginsCategory?.Count ?? 0)) ?? 0,
                            ScanDurationSeconds = Convert.ToUInt64((DateTime.UtcNow - startedUtc).TotalSeconds),
                        }
                    });
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex);
                }
                finally
                {
                    // Runs even when the scan or summary failed, so the last-scan time is updated
                    // on every call; it is stored as a Unix timestamp.
                    _appStateProvider.AppState.UIState.LastBrowserScanUtc = DateTime.UtcNow.ToUnixTimestamp();
                    LiteDbManager.SaveAsync(_appStateProvider.AppState.UIState);
                }
            }


            Log.Info(_logCat, $"Finished browser scan for scanner id {request.ScannerId}");
        }

        /// <summary>
        /// Cleans the selected categories from the items kept by an earlier browser scan with the
        /// same scanner id, streaming progress and then a summary of history and cookie delete
        /// counts.
        /// </summary>
        public override async Task StartBrowserClean(StartBrowserCleanRequest request, IServerStreamWriter<BrowserCleanProgressUpdate> responseStream, ServerCallContext context)
        {
            Log.Info(_logCat, $"Starting browser clean for scanner id {request.ScannerId}");

            List<BrowserItem> toClean = null;
            lock (DICT_LOCK)
            {
                // Without a stored browser scan for this id the call fails; the entry is then
                // removed so the same scan cannot be cleaned twice.
                if (!_browserCleanupItems.TryGetValue(request.ScannerId, out toClean))
                    throw new InvalidOperationException($"No tracking cookie scan with scanner id {request.ScannerId} found, cannot remove tracking cookies");

                _browserCleanupItems.Remove(request.ScannerId);
            }

            var wdm = SystemTools.WebData.WebDataManagement.Create(request.UserSid);
            // Only the progress value reaches the client, capped at 1, e.g. 1.02 is sent as 1; it
            // blocks on the write for the same ordering reason as the cookie callbacks.
            void OnCleared(BrowserCategory category,
                           long count,
                           bool success,
                           double progress,
                           SystemTools.WebData.Implementation.AbstractWebData browser)
            {
                try
                {
                    responseStream.WriteAsync(new BrowserCleanProgressUpdate
                    {
                        ScannerId = request.ScannerId,
                        Progress = Math.Min(progress, 1), //just in case
                    }).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    Log.Exception(_logCat, ex);
                }
            }

            // ToRemove picks which categories to clear; the out counts feed the summary below.
            new SystemTools.WebData.BrowserManagement().ClearSelection(toClean, request.ToRemove.ToList(), request.UserSid, request.AuthorisedToClose.ToList(), OnCleared, out var removedHistoryCount, out var failedRemovedHistoryCount, out var removedCookieCount, out var failedRemovedCookieCount);

            try
            {
                // Unlike cookie removal, this summary does not set Progress.
                await responseStream.WriteAsync(new BrowserCleanProgressUpdate
                {
                    ScannerId = request.ScannerId,
                    Summary = new BrowserCleanSummary
                    {
                        HistoryDeleteSuccessCount = removedHistoryCount,
                        HistoryDeleteFailureCount = failedRemovedHistoryCount,
                        CookieDeleteSuccessCount = removedCookieCount,
                        CookieDeleteFailureCount = failedRemovedCookieCount
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Exception(_logCat, ex);
            }

            Log.Info(_logCat, $"Finished browser clean for scanner id {request.ScannerId}");
        }
    }
}
