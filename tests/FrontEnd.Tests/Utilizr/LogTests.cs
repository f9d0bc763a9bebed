using System;
using System.IO;
using global::Utilizr.Info;
using global::Utilizr.Logging;
using global::Utilizr.Logging.Handlers;
using global::Utilizr.Logging.Loggers;
using Xunit;

namespace FrontEnd.Tests.Utilizr
{
    /// <summary>
    /// The test changes AppName and the log root, so it runs in the collection that does not run in
    /// parallel.
    /// </summary>
    [Collection(UtilizrGlobals.Name)]
    public class LogTests
    {
        [Fact]
        public void BasicConfigureWritesToTheAppInfoLogFolder()
        {
            var oldName = AppInfo.AppName;
            var oldRoot = Log.Root;
            // A unique app name gives a log folder that did not exist before, so the cleanup below
            // deletes only what this test made.
            AppInfo.AppName = "UtilizrTest" + Guid.NewGuid().ToString("N");
            try
            {
                var logFile = Path.Combine(AppInfo.LogDirectory, "service.log");
                // The level is INFO, so the Debug line below must not reach the file.
                Log.BasicConfigure(logFile, "default", null, LoggingLevel.INFO, true);

                Log.Info("Cat", "value {0}", 12);
                Log.Debug("Cat", "below the level");
                Log.Exception("Cat", new InvalidOperationException("boom"), "failed {0}", "x");

                Assert.StartsWith(AppInfo.DirectoryRootPath, logFile);
                Assert.EndsWith(Path.Combine(AppInfo.AppName, AppInfo.LogDirectoryName, "service.log"), logFile);
                var text = File.ReadAllText(logFile);
                Assert.Contains("Cat: value 12", text);
                Assert.DoesNotContain("below the level", text);
                Assert.Contains("failed x", text);
                Assert.Contains("InvalidOperationException: boom", text);
            }
            finally
            {
                // This is read before AppName is restored, so the folder removed is the one used
                // while the test ran.
                var root = AppInfo.DirectoryRootPath;
                // The previous root is restored through reflection, so later tests do not log
                // through the handler set up here.
                typeof(Log).GetProperty(nameof(Log.Root)).SetValue(null, oldRoot);
                AppInfo.AppName = oldName;
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
            }
        }

        [Fact]
        public void RotatingFileHandlerKeepsBackupCount()
        {
            var dir = Path.Combine(Path.GetTempPath(), "utilizr-rotate-" + Guid.NewGuid().ToString("N"));
            var file = Path.Combine(dir, "engine.log");
            try
            {
                var logger = new Logger("engine", LoggingLevel.Debug);
                // The limit is 200 bytes with two backups. Forty lines of more than 30 characters
                // each come to well over 1,200 bytes, so the file rolls over several times and
                // only .1 and .2 are left.
                logger.Handlers.Add(new RotatingFileHandler(file, 200, 2));

                for (int i = 0; i < 40; i++)
                    logger.Info("line {0} padding padding padding", i);

                Assert.True(File.Exists(file + ".1"));
                Assert.True(File.Exists(file + ".2"));
                Assert.False(File.Exists(file + ".3"));
                Assert.True(new FileInfo(file).Length <= 200);
                // The newest line has to be in the current file after the last rollover.
                Assert.Contains("line 39 ", File.ReadAllText(file));
            }
            finally
            {
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }
    }
}
