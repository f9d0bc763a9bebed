/*
 * Disables a file-type startup entry by moving its file into an output directory, and enables it
 * by moving the file back to the path stored in the entry's Data. Enable finds the moved file by
 * the program's Name: first as given, then with each known executable extension added. Matches
 * that resolve outside the output directory are refused. Both methods set IconDataPath to the
 * file's new location, and both log and return false on any exception.
 */
using System.IO;
using ExecRemover = Utilizr.FileSystem.ExecutableExtensionRemover;
using Utilizr.Logging;
using StartupProgram = Ipc.Protos.StartupPrograms.StartupProgram;
using StartupProgramData = Ipc.Protos.StartupPrograms.StartupProgramData;
using StartupProgramType = Ipc.Protos.StartupPrograms.StartupProgramType;

namespace SystemTools.StartupPrograms.Type;

public static class FileStartupProgram
{
    public static StartupProgramType StartupProgramType { get; } = StartupProgramType.File;

    public static bool Disable(StartupProgram toDisable, StartupProgramData toDisableDetails, string outputDirectory)
    {
        bool success = false;

        try
        {
            // The file keeps its own name in the output directory. Enable can find it again only
            // when that name equals the program Name, or Name plus one of the known extensions.
            FileInfo toMove = new FileInfo(toDisableDetails.Data);
            string outputLocation = Path.Combine(outputDirectory, toMove.Name);
            // MoveTo throws if a file of the same name is already in the output directory; that
            // ends up as false.
            toMove.MoveTo(outputLocation);
            toDisable.IconDataPath = outputLocation;

            success = true;
        }
        catch (Exception ex)
        {
            Log.Exception(StartupProgramManagement.LogCat, ex);
        }

        return success;
    }

    public static bool Enable(StartupProgram toEnable, StartupProgramData toEnableData, string outputDirectory)
    {
        bool success = false;

        try
        {
            int i = 0;
            bool exactFileFound = false;
            string originalPath = Path.Combine(outputDirectory, toEnable.Name);

            // The plain Name is tried first, then each extension in list order, stopping at the
            // first file that exists. With Name "tool" and extensions ".exe" and "bat", it tries
            // tool, tool.exe, then tool.bat. Once every extension has been tried with no match,
            // the loop breaks with exactFileFound false.
            while (!(exactFileFound = File.Exists(originalPath)))
            {
                if (i >= ExecRemover.FileExtensions.Count)
                {
                    break;
                }

                string originalFileName = string.Format(
                    "{0}{1}{2}", toEnable.Name,
                    ExecRemover.FileExtensions[i].StartsWith(".") ? string.Empty : ".",
                    ExecRemover.FileExtensions[i]);
                originalPath = Path.Combine(outputDirectory, originalFileName);
                i++;
            }

            if (!exactFileFound)
            {
                return success;
            }

            // A Name containing ".." segments or a rooted path would make Path.Combine point
            // outside outputDirectory, so such matches are skipped.
            if (!IsWithinDirectory(originalPath, outputDirectory))
            {
                Log.Info(StartupProgramManagement.LogCat, $"Ignoring '{toEnable.Name}' as it does not resolve inside '{outputDirectory}'");
                return success;
            }

            FileInfo toMove = new FileInfo(originalPath);
            // The file goes back to its original path from the entry data; MoveTo throws if a file
            // already exists there.
            toMove.MoveTo(toEnableData.Data);
            toEnable.IconDataPath = toEnableData.Data;

            success = true;
        }
        catch (Exception ex)
        {
            Log.Exception(StartupProgramManagement.LogCat, ex);
        }

        return success;
    }

    /// <summary>
    /// A separator is added to the base so that "C:\out" does not match "C:\output\x". The
    /// comparison ignores case, and an empty directory means the current directory.
    /// </summary>
    private static bool IsWithinDirectory(string path, string directory)
    {
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
        basePath = Path.TrimEndingDirectorySeparator(basePath) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
    }
}
