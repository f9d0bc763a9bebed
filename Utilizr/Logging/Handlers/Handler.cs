using System;
using System.IO;
using System.Text;

namespace Utilizr.Logging.Handlers
{
    /// <summary>
    /// Receives formatted log records from a logger.
    /// </summary>
    public abstract class Handler
    {
        /// <summary>
        /// Trace is the lowest level, so a new handler passes every record its logger lets through.
        /// </summary>
        public LoggingLevel Level { get; set; } = LoggingLevel.Trace;

        /// <summary>
        /// Receives only records that passed both the logger's level and this handler's level.
        /// </summary>
        public abstract void Emit(LoggingLevel level, string formatted);
    }

    /// <summary>
    /// Appends each record as a line to a file, creating its folder when needed.
    /// </summary>
    public class FileHandler : Handler
    {
        protected readonly object _lock = new object();

        public string FilePath { get; }
        public bool AutoFlush { get; }
        /// <summary>
        /// With delay set, the file is first opened by the first Emit.
        /// </summary>
        protected readonly bool _delay;
        protected StreamWriter _writer;

        public FileHandler(string filename, bool autoFlush = true, bool delay = false)
        {
            FilePath = Path.GetFullPath(filename);
            AutoFlush = autoFlush;
            _delay = delay;
            if (!_delay)
            {
                // Taken because Open assigns _writer, which Emit reads under the same lock.
                lock (_lock)
                {
                    Open();
                }
            }
        }

        protected void Open()
        {
            var dir = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);

            // Sharing lets other processes read, rename or delete the file while it is held open.
            var stream = new FileStream(FilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
            // No BOM, so reopening an existing file in append mode never puts a BOM mid-file.
            _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = AutoFlush };
        }

        protected void Close()
        {
            _writer?.Dispose();
            _writer = null;
        }

        protected virtual void BeforeWrite(string line)
        {
        }

        public override void Emit(LoggingLevel level, string formatted)
        {
            lock (_lock)
            {
                // A failed write goes only to debug output and never reaches the caller. If Open
                // failed, _writer stays null and the next Emit retries.
                try
                {
                    if (_writer == null)
                        Open();

                    // Runs with the lock held and the writer open; an override may close and
                    // reopen _writer.
                    BeforeWrite(formatted);
                    _writer.WriteLine(formatted);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine($"Log write to {FilePath} failed: {ex.Message}");
                }
            }
        }
    }

    /// <summary>
    /// File handler that moves the file to .1, .2, ... (up to backupCount) once it would exceed maxBytes.
    /// </summary>
    public class RotatingFileHandler : FileHandler
    {
        public long MaxBytes { get; }
        public int BackupCount { get; }

        public RotatingFileHandler(string filename, long maxBytes, int backupCount, bool autoFlush = true, bool delay = false)
            : base(filename, autoFlush, delay)
        {
            MaxBytes = maxBytes;
            BackupCount = backupCount;
        }

        protected override void BeforeWrite(string line)
        {
            // Zero or a negative MaxBytes disables rotation.
            if (MaxBytes <= 0)
                return;

            // Flushed first, so Length counts text still buffered in the writer.
            _writer.Flush();
            var length = _writer.BaseStream.Length;
            // The +2 allows for a CR LF terminator. An empty file never rotates, so an oversized
            // line is still written. With MaxBytes 100, length 90 and a 9-byte line, 90 + 9 + 2 =
            // 101 triggers rotation.
            if (length == 0 || length + Encoding.UTF8.GetByteCount(line) + 2 <= MaxBytes)
                return;

            Close();
            if (BackupCount > 0)
            {
                // The shift runs from the highest number down, so each backup moves before it
                // would be overwritten; the old .BackupCount is replaced.
                for (int i = BackupCount - 1; i >= 1; i--)
                {
                    var src = $"{FilePath}.{i}";
                    if (File.Exists(src))
                        File.Move(src, $"{FilePath}.{i + 1}", true);
                }
                File.Move(FilePath, $"{FilePath}.1", true);
            }
            else
            {
                // With no backups the current file is discarded.
                File.Delete(FilePath);
            }
            // Reopening creates a fresh, empty file at FilePath.
            Open();
        }
    }
}
