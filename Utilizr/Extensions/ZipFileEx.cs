using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Utilizr.Extensions
{
    public static class ZipFileEx
    {
        /// <summary>
        /// Extracts the entries (those the filter accepts) below destinationDir, reporting
        /// progress(total uncompressed bytes, bytes extracted so far, fraction done 0..1). Entries that would
        /// land outside destinationDir are refused. The archive is disposed afterwards.
        /// </summary>
        public static void ExtractToDirectory(this ZipArchive archive, string destinationDir, bool overwrite, Func<ZipArchiveEntry, bool> filter = null, Action<long, long, double> progress = null)
        {
            // The archive is disposed even when an entry fails. Entries extracted before the
            // failure stay on disk.
            using (archive)
            {
                var root = Path.GetFullPath(destinationDir);
                Directory.CreateDirectory(root);
                var entries = archive.Entries.Where(e => filter == null || filter(e)).ToList();
                long total = entries.Sum(e => e.Length);
                long done = 0;

                foreach (var entry in entries)
                {
                    // GetFullPath resolves "..", so an entry such as "../x" lands outside root and
                    // throws before anything of it is written.
                    var target = Path.GetFullPath(Path.Combine(root, entry.FullName));
                    // The added separator keeps a sibling such as C:\out2 from passing for root
                    // C:\out. Case is ignored.
                    if (!target.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) && target != root)
                        throw new IOException($"Zip entry '{entry.FullName}' is outside the destination");

                    // Folder entries end in a slash. They are created and not counted in progress.
                    if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }

                    // Parent folders are created for files whose folder has no entry of its own.
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, overwrite);
                    done += entry.Length;
                    // An empty total reports a fraction of 1.
                    progress?.Invoke(total, done, total > 0 ? (double)done / total : 1);
                }
            }
        }

        public static void ExtractToDirectory(this ZipArchive archive, string destinationDir, bool overwrite, Action<long, long, double> progress)
            => ExtractToDirectory(archive, destinationDir, overwrite, null, progress);
    }
}
