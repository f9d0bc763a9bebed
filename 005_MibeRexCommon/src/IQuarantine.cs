using System;
using System.Collections.Generic;

namespace MibeRex.Common
{
    /// <summary>
    /// Handles quarantined items.
    /// Use <see cref="SdkFactory"/> to create an object of this interface.
    /// </summary>
    public interface IQuarantine
    {
        /// <summary>
        /// Event triggered when new item is added to quarantine list.
        /// </summary>
        event EventHandler<QuarantineItem> OnItemAdded;

        /// <summary>
        /// Event triggered when item is removed from quarantine list.
        /// </summary>
        event EventHandler<ulong> OnItemRemoved;

        /// <summary>
        /// Event triggered when a single quarantine item has been migrated
        /// to the new quarantine format.
        /// </summary>
        event EventHandler<MigrationQuarantineItem> QuarantineMigrationCompleted;

        /// <summary>
        /// Restores item from quarantine.
        /// </summary>
        /// <param name="index">Index on the quarantine list.</param>
        /// <param name="addToExclusionList">Will the restored item be added to exclusion list, after it is restored.</param>
        void RestoreFromQuarantine(ulong index, bool addToExclusionList = true);

        /// <summary>
        /// Restores item from quarantine to a selected directory.
        /// </summary>
        /// <param name="index">Index on the quarantine list.</param>
        /// <param name="destinationPath">Custom destination path.</param>
        /// <param name="addToExclusionList">Will the restored item be added to exclusion list, after it is restored.</param>
        void RestoreFromQuarantineToPath(ulong index, string destinationPath, bool addToExclusionList = true);

        /// <summary>
        /// Deletes item from quarantine.
        /// </summary>
        /// <param name="index">Index on the quarantine list.</param>
        void DeleteFromQuarantine(ulong index);

        /// <summary>
        /// Gets list of quarantined items.
        /// </summary>
        /// <returns>List of quarantined items.</returns>
        IList<QuarantineItem> GetItems();

        /// <summary>
        /// Migrates quarantined items from old quarantine format(pedb) to new one(pquar).
        /// </summary>
        /// <param name="quarantinedPath">Actual engine quarantined path, where the file is quarantined.</param>
        /// <param name="originalPath">The original path where the file was before being quarantined.</param>
        /// <param name="malware">Malware name.</param>
        /// <param name="timestamp">Quarantine timestamp</param>
        /// <param name="detectionSource">The component, from which the file was detected.</param>
        /// <returns>Returns true if the migration is a success.</returns>
        bool MigrateQuarantinedItem(string quarantinedPath, string originalPath, string malware, DateTime timestamp, ulong detectionSource);
    }
}
