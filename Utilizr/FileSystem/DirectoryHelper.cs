using System;
using System.IO;

namespace Utilizr.FileSystem
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Copies the files of sourceDir into destDir (created when missing).
        /// </summary>
        /// <param name="overwrite">Replace files that exist in destDir.</param>
        /// <param name="recursive">Copy sub folders too.</param>
        /// <param name="fileFilter">Copy only files it accepts (null: all).</param>
        /// <param name="directoryFilter">Enter only sub folders it accepts (null: all).</param>
        /// <param name="itemCopied">Told each copied path (and whether it is a file); returning false stops the copy.</param>
        /// <param name="onError">Told each item that failed; without it the exception is thrown.</param>
        /// <returns>False when itemCopied stopped the copy.</returns>
        public static bool CopyDirectoryContents(string sourceDir, string destDir, bool overwrite, bool recursive,
            Func<string, bool> fileFilter = null, Func<string, bool> directoryFilter = null,
            Func<string, bool, bool> itemCopied = null, Action<string, Exception> onError = null)
        {
            Directory.CreateDirectory(destDir);

            foreach (var file in Directory.GetFiles(sourceDir))
            {
                if (fileFilter != null && !fileFilter(file))
                    continue;
                var target = Path.Combine(destDir, Path.GetFileName(file));
                try
                {
                    if (!overwrite && File.Exists(target))
                        continue;
                    File.Copy(file, target, overwrite);
                }
                catch (Exception ex) when (onError != null)
                {
                    onError(file, ex);
                    continue;
                }
                if (itemCopied != null && !itemCopied(target, true))
                    return false;
            }

            if (!recursive)
                return true;

            foreach (var dir in Directory.GetDirectories(sourceDir))
            {
                if (directoryFilter != null && !directoryFilter(dir))
                    continue;
                var target = Path.Combine(destDir, Path.GetFileName(dir));
                if (!CopyDirectoryContents(dir, target, overwrite, true, fileFilter, directoryFilter, itemCopied, onError))
                    return false;
                if (itemCopied != null && !itemCopied(target, false))
                    return false;
            }
            return true;
        }
    }
}
