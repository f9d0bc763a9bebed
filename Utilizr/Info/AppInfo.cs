using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Utilizr.Info
{
    /// <summary>
    /// Which base folder the app's own folder sits under.
    /// </summary>
    public enum AppInfoRoot
    {
        /// <summary>%LOCALAPPDATA% of the current user.</summary>
        User,
        /// <summary>%PROGRAMDATA%.</summary>
        ProgramData,
        /// <summary>Same folder as ProgramData (Environment.SpecialFolder.CommonApplicationData).</summary>
        CommonApplicationData,
    }

    /// <summary>
    /// A file or folder added to a log archive, with the path it gets inside the archive.
    /// </summary>
    public class ZipLogsAdditionalItem
    {
        public string Path { get; set; }
        public string PathInArchive { get; set; }
    }

    /// <summary>
    /// The app's name and folders: DirectoryRootPath is the root folder (see DirectoryRoot) joined
    /// with AppName; data, logs, updates, cache and queue are folders below it, created on first use.
    /// </summary>
    public static class AppInfo
    {
        [Flags]
        public enum AppProduct
        {
            None = 0,
            EssentialsWindows = 1,
            EssentialsAndroid = 2,
            EssentialsMac = 4,
            EssentialsIos = 8,
        }

        public const string DataDirectoryName = "data";
        public const string LogDirectoryName = "logs";
        public const string UpdatesDirectoryName = "updates";
        public const string CacheDirectoryName = "cache";
        public const string QueueDirectoryName = "queue";

        private static string _appName;

        /// <summary>
        /// Defaults to the entry assembly's name.
        /// </summary>
        public static string AppName
        {
            get => string.IsNullOrEmpty(_appName)
                ? (System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "Utilizr")
                : _appName;
            set => _appName = value;
        }

        public static AppInfoRoot DirectoryRoot { get; set; } = AppInfoRoot.User;

        /// <summary>
        /// Folder of the running program.
        /// </summary>
        public static string AppDirectory => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

        public static string DirectoryRootPath => GetRootPath(DirectoryRoot);

        public static string DataDirectory => GetAppDirectory(DataDirectoryName);
        public static string LogDirectory => GetAppDirectory(LogDirectoryName);
        public static string UpdatesDirectory => GetAppDirectory(UpdatesDirectoryName);
        public static string CacheDir => GetAppDirectory(CacheDirectoryName);
        public static string QueueDirectory => GetAppDirectory(QueueDirectoryName);

        private static string GetRootPath(AppInfoRoot root)
        {
            Environment.SpecialFolder folder;
            switch (root)
            {
                case AppInfoRoot.ProgramData:
                case AppInfoRoot.CommonApplicationData:
                    folder = Environment.SpecialFolder.CommonApplicationData;
                    break;
                default:
                    folder = Environment.SpecialFolder.LocalApplicationData;
                    break;
            }

            var basePath = Environment.GetFolderPath(folder, Environment.SpecialFolderOption.DoNotVerify);
            if (string.IsNullOrEmpty(basePath))
                basePath = Path.GetTempPath();

            return Path.Combine(basePath, AppName);
        }

        /// <summary>
        /// The named sub folder of the app's folder under the current DirectoryRoot, created if missing.
        /// </summary>
        public static string GetAppDirectory(string subDirectory)
        {
            return GetAppDirectory(subDirectory, DirectoryRoot);
        }

        /// <summary>
        /// The named sub folder of the app's folder under the given root, created if missing.
        /// </summary>
        public static string GetAppDirectory(string subDirectory, AppInfoRoot root)
        {
            var path = Path.Combine(GetRootPath(root), subDirectory ?? string.Empty);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Writes a zip holding the log folder (under "logs") plus the given extra folders and files,
        /// each under its PathInArchive. Missing items and unreadable files are skipped.
        /// </summary>
        public static void ZipLogsSelective(string zipDestination, ZipLogsAdditionalItem[] additionalFolders, ZipLogsAdditionalItem[] additionalFiles)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(zipDestination));
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            if (File.Exists(zipDestination))
                File.Delete(zipDestination);

            var folders = new List<ZipLogsAdditionalItem> { new ZipLogsAdditionalItem { Path = LogDirectory, PathInArchive = LogDirectoryName } };
            folders.AddRange(additionalFolders ?? Array.Empty<ZipLogsAdditionalItem>());

            using var archive = ZipFile.Open(zipDestination, ZipArchiveMode.Create);
            var added = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var folder in folders.Where(f => f?.Path != null && Directory.Exists(f.Path)))
            {
                foreach (var file in Directory.EnumerateFiles(folder.Path, "*", SearchOption.AllDirectories))
                {
                    var relative = Path.GetRelativePath(folder.Path, file);
                    AddFile(archive, added, file, Path.Combine(folder.PathInArchive ?? string.Empty, relative));
                }
            }

            foreach (var file in (additionalFiles ?? Array.Empty<ZipLogsAdditionalItem>()).Where(f => f?.Path != null && File.Exists(f.Path)))
            {
                AddFile(archive, added, file.Path, file.PathInArchive ?? Path.GetFileName(file.Path));
            }
        }

        private static void AddFile(ZipArchive archive, HashSet<string> added, string file, string entryName)
        {
            entryName = entryName.Replace('\\', '/');
            if (!added.Add(entryName))
                return;

            try
            {
                // Log files are open for writing by the running app, so share read/write.
                using var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                var entry = archive.CreateEntry(entryName, CompressionLevel.Optimal);
                using var target = entry.Open();
                source.CopyTo(target);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }
    }
}
