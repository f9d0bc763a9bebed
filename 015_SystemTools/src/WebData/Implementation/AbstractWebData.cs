using Microsoft.Win32;

using Newtonsoft.Json.Linq;

using Ipc.Protos.Browser;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;


using Utilizr.Logging;
using Utilizr.Win.Info;
using Utilizr.Win.Util;

namespace SystemTools.WebData.Implementation
{
    public abstract class AbstractWebData : INotifyPropertyChanged
    {
        /// <summary>
        /// Compared against SQLiteException.ResultCode in ExecuteSQLite3; a matching failure makes
        /// it return false without logging anything.
        /// </summary>
        public const int FileIsNotDatabaseError = 26;
        /// <summary>
        /// Backing fields are assigned only through the public properties, so the change
        /// notifications fire; null means the data has not been loaded, and then the matching count
        /// property is also null.
        /// </summary>
        private List<HistoryInfo> _history;
        private List<CookieInfo> _cookies;
        private List<string> _cachedItems;
        private List<string> _downloadedItems;
        private List<LoginInfo> _logins;

        /// <summary>
        /// Passed to RegistryHelper and ProcessHelper so that registry reads and process ownership
        /// checks target this user rather than the account running the code.
        /// </summary>
        protected readonly string _userSID;

        public abstract string ProcessName { get; }
        public abstract Ipc.Protos.Browser.Browser WebBrowser { get; }
        public abstract CookieStorage CookieStorage { get; }
        /// <summary>
        /// Substring searched for, ignoring case, in the default-handler ProgId and in the http
        /// open command read by IsDefaultBrowser.
        /// </summary>
        protected abstract string UserChoiceRegistryValue { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each count is null while its list is null, and otherwise the list's Count widened to
        /// long, so TotalItemCount treats unloaded lists as zero.
        /// </summary>
        public long? CookieCount => Cookies?.Count;
        public long? CachedItemsCount => CachedItems?.Count;
        public long? LoginCount => Logins?.Count;
        public long? DownloadedItemsCount => DownloadedItems?.Count;
        public long? HistoryCount => History?.Count;

        //count of all records found in the database - helps decide which database to use in the case of ambiguity
        public long TotalItemCount => CookieCount.GetValueOrDefault() + CachedItemsCount.GetValueOrDefault() + LoginCount.GetValueOrDefault() + DownloadedItemsCount.GetValueOrDefault() + HistoryCount.GetValueOrDefault();

        /// <summary>
        /// Log category built from the enum value's text, lower-cased; a value printed as "Edge"
        /// gives "web_data_edge".
        /// </summary>
        public string LogCat => ("web_data_" + WebBrowser).ToLowerInvariant();
        /// <summary>
        /// Evaluated on every read, so each access enumerates processes again; ExecuteSQLite3 reads
        /// it once per call.
        /// </summary>
        public bool IsCurrentlyRunning => IsBrowserCurrentlyRunning(ProcessName);

        /// <summary>
        /// Only replacing the list raises History and HistoryCount; adding or removing items in
        /// place raises nothing, so callers that do that need InvalidateCounts. TotalItemCount is
        /// not raised here either.
        /// </summary>
        public List<HistoryInfo> History
        {
            get => _history;
            set
            {
                _history = value;
                OnPropertyChanged(nameof(History), nameof(HistoryCount));
            }
        }

        public List<CookieInfo> Cookies
        {
            get => _cookies;
            set
            {
                _cookies = value;
                OnPropertyChanged(nameof(Cookies), nameof(CookieCount));
            }
        }

        public List<string> CachedItems
        {
            get => _cachedItems;
            set
            {
                _cachedItems = value;
                OnPropertyChanged(nameof(CachedItems), nameof(CachedItemsCount));
            }
        }

        /// <summary>
        /// Reads the "Local State" JSON in dir and returns dir joined with each property name under
        /// profile.info_cache; keys "Default" and "Profile 1" give two paths. A missing file, bad
        /// JSON or missing nodes throws to the caller, because nothing here catches exceptions.
        /// </summary>
        public static List<string> SetupChromiumUserProfilePaths(string dir)
        {
            var toRet = new List<string>();
            var userSettingsPath = Path.Combine(dir, "Local State");
            var text = File.ReadAllText(userSettingsPath);
            var jobj = JObject.Parse(text);
            var profile = jobj["profile"];
            var infoCache = profile["info_cache"];
            var names = infoCache.Select(x => ((JProperty)x).Name).ToList();
            foreach (var name in names)
            {
                toRet.Add(Path.Combine(dir, name));
            }
            return toRet;
        }

        public List<string> DownloadedItems
        {
            get => _downloadedItems;
            set
            {
                _downloadedItems = value;
                OnPropertyChanged(nameof(DownloadedItems), nameof(DownloadedItemsCount));
            }
        }

        public List<LoginInfo> Logins
        {
            get => _logins;
            set
            {
                _logins = value;
                OnPropertyChanged(nameof(Logins), nameof(LoginCount));
            }
        }

        public string UserSID => _userSID;

        protected int _chromiumMinimumExtensionInstalledProperties = 5;

        public abstract bool IsInstalled();
        public abstract void TryGetHistory();
        public abstract long ClearHistory();
        public abstract void TryGetCookies(bool includeTotalCookies = false);
        public abstract long ClearCookies();
        public abstract void TryGetLogons();
        public abstract void ClearLogons();
        public abstract void TryGetDownloadedItems();
        public abstract void ClearDownloadedItems();
        public abstract void TryGetCachedItems();
        public abstract void ClearCachedItems();
        public abstract int RemoveCookie(CookieInfo cookie);

        public abstract bool HasExtendedSupport { get; }

        public abstract bool? HasExtensionInstalledByName(string extensionName, out bool? isEnabled);

        public abstract bool? HasExtensionInstalledByID(string extensionID, out bool? isEnabled);

        public abstract void InstallExtensionLegit(string extensionID, bool isRemove);

        public abstract string GetOriginalDownloadUrl(string downloadedFile);

        public AbstractWebData(string userSID)
        {
            _userSID = userSID;
        }

        /// <summary>
        /// Raises notifications for every count, including TotalItemCount, without replacing any
        /// list; use it after lists were changed in place.
        /// </summary>
        public void InvalidateCounts()
        {
            OnPropertyChanged(nameof(HistoryCount), nameof(CookieCount), nameof(CachedItemsCount), nameof(DownloadedItemsCount), nameof(LoginCount), nameof(TotalItemCount));
        }

        public void TerminateProcess(int? timeoutMs = null)
        {
            ProcessHelper.StopAllProcessesByName(LogCat, ProcessName, timeoutMs);
        }

        /// <summary>
        /// Determines if this browser is the operating system's default browser.
        /// </summary>
        /// <param name="isRunningUnderUserContext">Is the application this method is running under is running under the <see cref="_userSID"/> user context. If it is it will use better more supported methods to tell if this browser is currently the default.</param>
        public bool? IsDefaultBrowser(bool isRunningUnderUserContext)
        {
            // The user-choice ProgId for ".html" is only consulted when running as the target
            // user; a null ProgId or an exception falls through to the registry checks below.
            try
            {
                if (isRunningUnderUserContext)
                {
                    var indicatedProgId = DefaultAssociationHelper.GetProgId(".html", ASSOCIATIONTYPE.USERCHOICE);
                    if (indicatedProgId != null)
                        return indicatedProgId.Contains(UserChoiceRegistryValue, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
            try
            {
                // Fallback: the default value of the user's http open command decides when it is
                // non-empty; otherwise the machine-wide command is read, and null is returned when
                // that has no string value either.
                using (var key = RegistryHelper.GetKeyFromPath(@"HKEY_CURRENT_USER\SOFTWARE\Classes\http\shell\open\command", _userSID, false))
                {
                    if (key is object)
                    {
                        var value = key.GetValue("") as string;
                        if (!string.IsNullOrEmpty(value))
                        {
                            return value.ToUpperInvariant().Contains(UserChoiceRegistryValue.ToUpperInvariant());
                        }
                    }
                    using (var regKey = RegistryHelper.GetKeyFromPath(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\http\shell\open\command", _userSID, false))
                    {
                        if (regKey?.GetValue("") is not string val)
                            return null;
                        return val.ToUpperInvariant().Contains(UserChoiceRegistryValue.ToUpperInvariant());
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
            return null;
        }

        /// <summary>
        /// Returns the named value from the user's Explorer Shell Folders key. A missing value
        /// makes ToString throw, and that is caught and logged, so both a missing key and a missing
        /// value give an empty string.
        /// </summary>
        protected string GetExplorerShellFolder(string keyName)
        {
            try
            {
                using (var shellFoldersKey = RegistryHelper.GetKeyFromPath(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", UserSID, false))
                {
                    if (shellFoldersKey is object)
                    {
                        return shellFoldersKey.GetValue(keyName).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Depth-first search in which each level has its own catch, so an unreadable subfolder is
        /// logged and skipped while results from its siblings and any files already added are kept.
        /// </summary>
        protected List<string> RecurseFind(string folder, string filename)
        {
            var toRet = new List<string>();
            try
            {
                if (Directory.Exists(folder))
                {
                    toRet.AddRange(Directory.GetFiles(folder, filename));
                    foreach (var directory in Directory.GetDirectories(folder))
                    {
                        toRet.AddRange(RecurseFind(directory, filename));
                    }
                }
            }
            catch (Exception ex)
            {
                Utilizr.Logging.Log.Exception(LogCat, ex, "Error in RecurseFind: " + folder + ", " + filename);
            }
            return toRet;
        }

        /// <summary>
        /// Deletes files only; the folder tree itself is left in place, empty. Nothing is caught,
        /// so the first failure stops the walk and propagates.
        /// </summary>
        protected void RecurseDeleteContents(string dir)
        {
            if (!Directory.Exists(dir))
                return;

            foreach (var file in Directory.GetFiles(dir))
                File.Delete(file);

            foreach (var directory in Directory.GetDirectories(dir))
                RecurseDeleteContents(directory);
        }

        /// <summary>
        /// A file that throws IOException, typically because it is in use, is renamed with a
        /// ".delete" suffix instead; any other error is logged and rethrown, stopping the remaining
        /// deletes.
        /// </summary>
        protected void DeleteFilesWithSearchPattern(string dir, string pattern, bool recursive = false)
        {
            if (Directory.Exists(dir))
            {
                foreach (var file in Directory.GetFiles(dir, pattern))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (IOException)
                    {
                        File.Move(file, file + ".delete");
                    }
                    catch (Exception ex)
                    {
                        Utilizr.Logging.Log.Exception(LogCat, ex);
                        throw;
                    }
                }
            }
            if (recursive)
            {
                foreach (var directory in Directory.GetDirectories(dir))
                {
                    DeleteFilesWithSearchPattern(directory, pattern, recursive);
                }
            }
        }

        /// <summary>
        /// Errors are logged and whatever was collected before the failure is returned.
        /// </summary>
        protected List<string> GetFilesWithSearchPattern(string dir, string pattern, bool recursive = false)
        {
            var toRet = new List<string>();
            try
            {
                if (Directory.Exists(dir))
                {
                    toRet.AddRange(Directory.GetFiles(dir, pattern));
                }
                if (recursive)
                {
                    foreach (var directory in Directory.GetDirectories(dir))
                    {
                        toRet.AddRange(GetFilesWithSearchPattern(directory, pattern, recursive));
                    }
                }
            }
            catch (Exception ex)
            {
                Utilizr.Logging.Log.Exception(LogCat, ex);
            }
            return toRet;
        }

        /// <summary>
        /// A missing or zero-length file counts as absent; only a missing file is logged as a
        /// warning.
        /// </summary>
        private bool SQLiteFileExists(string filePath)
        {
            var checkFileInfo = new FileInfo(filePath);
            if (!checkFileInfo.Exists || checkFileInfo.Length < 1)
            {
                if (!checkFileInfo.Exists)
                {
                    Log.Warning(LogCat, "ExecuteSQLite3 didn't find a file at: {0} Skipping", filePath);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when action finished without throwing. Exceptions from action are
        /// rethrown after cleanup, then caught below, logged and turned into false, so callers
        /// cannot tell a failed action from a missing file. Writes made while a copy is in use go
        /// to the copy and are lost when it is deleted.
        /// </summary>
        protected bool ExecuteSQLite3(string filePath, Action<SQLiteConnection> action, bool copyIfRunning = true)
        {
            try
            {
                if (!SQLiteFileExists(filePath))
                {
                    return false;
                }

                string copiedFilePath = null;
                // Clearing the pool and forcing finalizers releases SQLite's handle on the copy so
                // the delete can succeed. When no copy was made, copiedFilePath is null,
                // File.Exists returns false and nothing is deleted.
                void removeTmp(SQLiteConnection g)
                {
                    try
                    {
                        SQLiteConnection.ClearPool(g);
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        if (File.Exists(copiedFilePath))
                        {
                            File.Delete(copiedFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogCat, ex, "Error removing temp file: " + copiedFilePath + ":");
                    }
                }

                // The live file may be locked by the running browser, so it is copied to a fresh
                // GUID-named file in the temp folder; the loop retries until the name is unused.
                if (copyIfRunning && IsCurrentlyRunning)
                {
                    do
                    {
                        copiedFilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString());
                    } while (System.IO.File.Exists(copiedFilePath));
                    System.IO.File.Copy(filePath, copiedFilePath);
                }


                using (var connection = new SQLiteConnection("Data Source=" + (copiedFilePath ?? filePath) + ";"))
                {
                    connection.Open();
                    try
                    {
                        action.Invoke(connection);
                        connection.Close();
                        removeTmp(connection);
                        return true;
                    }
                    catch (Exception)
                    {
                        connection.Close();
                        removeTmp(connection);
                        throw;
                    }
                }
            }
            catch (SQLiteException ex)
            {
                // A file that is not a database is treated as nothing to read and returns false
                // quietly; other SQLite errors are logged.
                if (ex.ResultCode == (SQLiteErrorCode)FileIsNotDatabaseError)
                {
                    return false;
                }
                else
                    Log.Exception(LogCat, ex, "Error with sqlite3 " + filePath + ":");
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, "Error with sqlite3 " + filePath + ":");
            }
            return false;
        }

        /// <summary>
        /// Table name, column names and where clause are placed into the SQL text verbatim. Each
        /// row becomes one comma-joined string: columns {"host","name"} with row ("a.com","x") give
        /// "a.com,x". While the text so far is empty, each column's value is taken only if it is a
        /// string, so a leading null or non-string value is dropped instead of leaving a blank
        /// field. Rows that end up empty are skipped, and a failed query yields an empty list.
        /// </summary>
        protected List<string> GetColumnEntriesInSQLite3Table(string filePath, string tableName, string[] columnNames, string whereClause = "")
        {
            var records = new List<string>();

            ExecuteSQLite3(filePath, connection =>
            {
                using (var command = new SQLiteCommand($"SELECT {string.Join(",", columnNames)} FROM {tableName} {whereClause}", connection))
                {
                    var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        string name = null;
                        for (int i = 0; i < columnNames.Length; i++)
                        {
                            name = string.IsNullOrEmpty(name) ? reader.GetValue(i) as string : $"{name},{reader.GetValue(i)?.ToString()}";
                        }
                        if (!string.IsNullOrEmpty(name))
                        {
                            records.Add(name);
                        }
                    }
                }
            });
            return records;
        }

        /// <summary>
        /// Runs against the real file, never a copy, so changes persist; the browser may need to be
        /// stopped first.
        /// </summary>
        protected int ExecuteNonQuerySqlite3(string filePath, string sqlCommand, bool rethrowException = false)
        {
            try
            {
                if (!SQLiteFileExists(filePath))
                {
                    return 0;
                }
                int result = 0;

                // Without rethrowException, result stays 0 when the statement fails, so 0 means
                // both "no rows changed" and "failed".
                Exception actionError = null;
                // ExecuteSQLite3 logs and swallows the action's exception, so it is recorded here;
                // with rethrowException it is rethrown with its original stack, logged again by
                // the catch below and then rethrown to the caller.
                ExecuteSQLite3(filePath, connection =>
                {
                    try
                    {
                        var command = new SQLiteCommand(sqlCommand, connection);
                        result = command.ExecuteNonQuery();
                    }
                    catch (Exception sqlEx)
                    {
                        actionError = sqlEx;
                        throw;
                    }
                }, false);
                if (actionError != null && rethrowException)
                {
                    ExceptionDispatchInfo.Capture(actionError).Throw();
                }
                return result;
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
                if (rethrowException)
                {
                    throw;
                }
            }
            return 0;
        }

        /// <summary>
        /// Removes cookies whose Host contains any listed substring, comparing case-sensitively, so
        /// "accounts.google.com" matches "google". The loop walks a copy so that removal is safe;
        /// no change notification is raised.
        /// </summary>
        protected void RemoveSpecialCookiesFromList(List<CookieInfo> cookies)
        {
            var toRemoveEntries = new List<string>
            {
                "google", "chrome", "facebook", "gstatic.com", "googleapis", "amazon", "ecm.att.com"
            };
            foreach (var cookie in cookies.ToList())
            {
                if (toRemoveEntries.Any(cookie.Host.Contains))
                {
                    cookies?.Remove(cookie);
                }
            }
        }

        /// <summary>
        /// In-place removal does not go through the Cookies setter, so the notifications are raised
        /// here explicitly.
        /// </summary>
        protected void RemoveCookieFromCollection(CookieInfo cookie)
        {
            Cookies?.Remove(cookie);
            OnPropertyChanged(nameof(Cookies), nameof(CookieCount));
        }

        /// <summary>
        /// True only when at least one process with this name belongs to _userSID; any error is
        /// logged and reported as not running.
        /// </summary>
        private bool IsBrowserCurrentlyRunning(string processName)
        {
            try
            {
                var observedProcesses = Process.GetProcessesByName(processName);
                if (observedProcesses.Length < 1)
                    return false;
                foreach (var proc in observedProcesses)
                {
                    if (ProcessHelper.ProcessOwnedByUser(proc.Id, _userSID))
                        return true;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
            }
            return false;
        }

        /// <summary>
        /// Tries to open the <see cref="ProcessName"/> browser with an optional URL.
        /// If you're already using an <see cref="Ipc.Protos.ServiceClient"/> just send it withe the appropriate message so we send the process into the user context properly.
        /// </summary>
        public virtual void Open(string url = null)
        {
            // Shell execution resolves "<ProcessName>.exe" through the shell's lookup rather than
            // a full path; url is passed as the raw argument string, and null passes none.
            Process.Start(new ProcessStartInfo
            {
                CreateNoWindow = true,
                FileName = $"{ProcessName}.exe",
                Arguments = url,
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Raises one event per name, in the order given.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var prop in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
            }
        }
    }
}
