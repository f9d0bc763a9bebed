/*
 * Entity Framework Core context over a SQLite inbox database in the data directory, exposing
 * stored messages as Messages with untracked queries. The first parameterless construction in the
 * process applies pending migrations under a static lock, and later constructions skip that step.
 * A failed migration leaves the flag unset, so the next construction tries again.
 */
using metric_geezer;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System.Text.Json;
using Utilizr.Info;
using Utilizr.Logging;

namespace SecurityService.Configuration.SqlLite
{
    public class InboxContext : DbContext
    {
        private static readonly object MIGRATION_LOCK = new object();
        private static bool _migrationDone;

        public static string InboxDbFileName => "inbox.db";
        public static string InboxDbFolder => AppInfo.DataDirectory;
        public static string InboxDbWriteAheadLogFileName => "inbox.db-wal";
        /// <summary>
        /// These are SQLite's write-ahead log and shared-memory companions to the main file; the
        /// factory backs them up and restores them along with it.
        /// </summary>
        public static string InboxDbSharedMemoryFileName => "inbox.db-shm";
        public static string InboxDbPath => Path.Combine(InboxDbFolder, InboxDbFileName);
        public static string InboxDbBackPath => Path.Combine(InboxDbFolder, "backups");

        public DbSet<InboxEntry> Messages { get; set; }

        public InboxContext(DbContextOptions<InboxContext> options) { }

        public InboxContext()
        {
            try
            {
                lock (MIGRATION_LOCK)
                {
                    if (!_migrationDone)
                    {
                        Database.Migrate();
                        _migrationDone = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(this, ex);
                throw;
            }
        }

		protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
            => optionsBuilder.UseSqlite("Data Source=" + InboxDbPath)
.UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking);
    }
}
