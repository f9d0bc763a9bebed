using System;
using System.Collections.Generic;
using System.Linq;

namespace MibeRex.Common
{
    /// <summary>
    /// Contains info about scan settings.
    /// </summary>
    public struct ScanSettings : IEquatable<ScanSettings>
    {
        /// <summary>
        /// Gets or sets a value indicating whether is backend scan enabled.
        /// </summary>
        public bool IsProtectionBackendScanEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is engine repair enabled.
        /// </summary>
        public bool IsEngineRepairEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is infected file deleted.
        /// </summary>
        public bool DeleteInfectedFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to quarantine infected file before deleting it.
        /// </summary>
        public bool QuarantineInfectedFileBeforeDeletion { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is Url backend scan enabled.
        /// </summary>
        public bool IsUrlBackendScanEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is archive scan enabled.
        /// </summary>
        public bool IsArchiveScanEnabled { get; set; }

        /// <summary>
        /// Gets or sets the maximum size of archive expressed in bytes.
        /// </summary>
        public ulong ArchiveMaxSize { get; set; }

        /// <summary>
        /// Gets or sets the maximum total size of archives expressed in bytes.
        /// </summary>
        public ulong ArchiveTotalMaxSize { get; set; }

        /// <summary>
        /// Gets or sets the maximum recursion level.
        /// </summary>
        public ulong ArchiveMaxRecursion { get; set; }

        /// <summary>
        /// Gets or sets the maximum compression ratio.
        /// </summary>
        public ulong ArchiveMaxRatio { get; set; }

        /// <summary>
        /// Gets or sets the maximum file count in archive.
        /// </summary>
        public ulong ArchiveMaxCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating how much should be CPU throttling enabled during the scan process between 0 (disabled) and 100 (full power).
        /// </summary>
        public ulong EnableCpuThrottling { get; set; }

        /// <summary>
        /// Gets or sets a value indicating which file scan policy should be applied.
        /// </summary>
        public FileScanPolicy FileScanPolicy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating what archive types to scan.
        /// </summary>
        public ArchiveScanOption ArchiveScanOption { get; set; }

        /// <summary>
        /// Gets or sets a value indicating a list of extensions excluded from specific scanning process.
        /// Exclusion list is valid only if archive scanning is enabled with a value different than <see cref="ArchiveScanOption.All"/>.
        /// All the attributes related to archives must be explicitly set <see cref="IsArchiveScanEnabled"/>, <see cref="ArchiveScanOption"/>.
        /// </summary>
        public IList<ArchiveTypes> ExcludedArchiveTypes { get; set; }

        /// <summary>Returns the value of the left operand.</summary>
        /// <param name="left" >The left hand side parameter.</param>
        /// <param name="right">The right hand side parameter.</param>
        /// <returns>The value.</returns>
        public static bool operator ==(ScanSettings left, ScanSettings right) => left.Equals(right);

        /// <summary>Returns the value of the left operand does not match the value of the right operand.</summary>
        /// <param name="left" >The left hand side parameter.</param>
        /// <param name="right">The right hand side parameter.</param>
        /// <returns>The value.</returns>
        public static bool operator !=(ScanSettings left, ScanSettings right) => !left.Equals(right);

        /// <summary>
        /// Returns false for null or for any boxed value that is not a ScanSettings, so mixed-type
        /// collections never match.
        /// </summary>
        public override bool Equals(object obj)
            => obj is ScanSettings o && Equals(o);

        /// <summary>
        /// ExcludedArchiveTypes is compared as a sorted multiset: {Zip, Rar} equals {Rar, Zip}, but
        /// {Zip, Zip} differs from {Zip}. A null list equals only another null list; it is not
        /// equal to an empty list.
        /// </summary>
        public bool Equals(ScanSettings other) =>
            (ExcludedArchiveTypes == null && other.ExcludedArchiveTypes == null ||
             ExcludedArchiveTypes != null && other.ExcludedArchiveTypes != null &&
             ExcludedArchiveTypes.OrderBy(x => x).SequenceEqual(other.ExcludedArchiveTypes.OrderBy(x => x))) &&
            IsProtectionBackendScanEnabled == other.IsProtectionBackendScanEnabled &&
            IsEngineRepairEnabled == other.IsEngineRepairEnabled &&
            DeleteInfectedFile == other.DeleteInfectedFile &&
            QuarantineInfectedFileBeforeDeletion == other.QuarantineInfectedFileBeforeDeletion &&
            IsUrlBackendScanEnabled == other.IsUrlBackendScanEnabled &&
            IsArchiveScanEnabled == other.IsArchiveScanEnabled &&
            ArchiveMaxSize == other.ArchiveMaxSize &&
            ArchiveTotalMaxSize == other.ArchiveTotalMaxSize &&
            ArchiveMaxRecursion == other.ArchiveMaxRecursion &&
            ArchiveMaxRatio == other.ArchiveMaxRatio &&
            ArchiveMaxCount == other.ArchiveMaxCount &&
            EnableCpuThrottling == other.EnableCpuThrottling &&
            FileScanPolicy == other.FileScanPolicy &&
            ArchiveScanOption == other.ArchiveScanOption;

        /// <summary>
        /// Must stay consistent with Equals: any field added to Equals needs adding here too, or
        /// equal settings may hash apart.
        /// </summary>
        public override int GetHashCode()
        {
            // Seed 17 and multiplier 31 mix the fields so that swapping two boolean values changes
            // the result.
            var hashCode = 17;
            // Overflow is expected while multiplying by 31; unchecked lets it wrap instead of
            // throwing when the project enables checked arithmetic.
            unchecked
            {
                hashCode = hashCode * 31 + IsProtectionBackendScanEnabled.GetHashCode();
                hashCode = hashCode * 31 + IsEngineRepairEnabled.GetHashCode();
                hashCode = hashCode * 31 + DeleteInfectedFile.GetHashCode();
                hashCode = hashCode * 31 + QuarantineInfectedFileBeforeDeletion.GetHashCode();
                hashCode = hashCode * 31 + IsUrlBackendScanEnabled.GetHashCode();
                hashCode = hashCode * 31 + IsArchiveScanEnabled.GetHashCode();
                // A ulong hash folds its upper and lower 32 bits together, so sizes above 4 GiB
                // still affect the result.
                hashCode = hashCode * 31 + ArchiveMaxSize.GetHashCode();
                hashCode = hashCode * 31 + ArchiveTotalMaxSize.GetHashCode();
                hashCode = hashCode * 31 + ArchiveMaxRecursion.GetHashCode();
                hashCode = hashCode * 31 + ArchiveMaxRatio.GetHashCode();
                hashCode = hashCode * 31 + ArchiveMaxCount.GetHashCode();
                hashCode = hashCode * 31 + EnableCpuThrottling.GetHashCode();
                // Enum values hash by their underlying integer, so renumbering FileScanPolicy or
                // ArchiveScanOption changes stored hashes.
                hashCode = hashCode * 31 + FileScanPolicy.GetHashCode();
                hashCode = hashCode * 31 + ArchiveScanOption.GetHashCode();
                // A null list adds nothing, so null and empty lists hash the same even though
                // Equals treats them as different.
                if (ExcludedArchiveTypes != null)
                {
                    foreach (var x in ExcludedArchiveTypes.OrderBy(t => t))
                    {
                        hashCode = hashCode * 31 + x.GetHashCode();
                    }
                }
            }

            // The value is only meaningful within one process run; do not persist it or compare it
            // across runs.
            return hashCode;
        }

    }

    /// <summary>
    /// Contains info about scan results.
    /// This structure includes all the information for a single scan (on-demand and realtime).
    /// </summary>
    public struct ScanSummary : IEquatable<ScanSummary>
    {
        /// <summary>
        /// Gets or sets the total number of scanned files.
        /// The value will always be available when Init function of the <see cref="IAVClient"/> is called. 
        /// The value can only be send to Called when event TotalFilesCalculated is triggered.
        /// </summary>
        public ulong TotalAmountOfFilesToBeScanned { get; set; }

        /// <summary>
        /// Gets or sets the number of scanned files.
        /// </summary>
        public ulong ScannedFilesCount { get; set; }

        /// <summary>
        /// Gets or sets the number of clean/unrelated files.
        /// </summary>
        public ulong CleanFilesCount { get; set; }

        /// <summary>
        /// Gets or sets the number of infected files.
        /// </summary>
        public ulong DetectedFilesCount { get; set; }

        /// <summary>
        /// Gets or sets the number of excluded folders.
        /// </summary>
        public ulong ExcludedFolderCount { get; set; }

        /// <summary>
        /// Gets or sets the number of excluded files.
        /// </summary>
        public ulong ExcludedFilesCount { get; set; }

        /// <summary>
        /// Gets or sets the number of files where scan is failed.
        /// </summary>
        public ulong ScanErrorFilesCount { get; set; }

        /// <summary>
        /// Gets or sets the number of times the backend scan tried to fix instable engine until it was back to initial state.
        /// </summary>
        public ulong RepairedEngineFilesCount { get; set; }

        /// <summary>
        /// Gets or sets the number of previously detected malwares, which could be restored successfully.
        /// </summary>
        public ulong RemediationSuccessCount { get; set; }

        /// <summary>
        /// Gets or sets the number of previously detected malwares, which could not be restored successfully.
        /// </summary>
        public ulong RemediationFailedCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is reboot needed after scan.
        /// </summary>
        public bool IsRebootNeeded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating scan end status.
        /// </summary>
        public ScanStatus EndScanStatus { get; set; }

        /// <summary>Returns the value of the left operand.</summary>
        /// <param name="left" >The left hand side parameter.</param>
        /// <param name="right">The right hand side parameter.</param>
        /// <returns>The value.</returns>
        public static bool operator ==(ScanSummary left, ScanSummary right) => left.Equals(right);

        /// <summary>Returns the value of the left operand does not match the value of the right operand.</summary>
        /// <param name="left" >The left hand side parameter.</param>
        /// <param name="right">The right hand side parameter.</param>
        /// <returns>The value.</returns>
        public static bool operator !=(ScanSummary left, ScanSummary right) => !left.Equals(right);

        /// <summary>
        /// Returns false for null or any non-ScanSummary object.
        /// </summary>
        public override bool Equals(object obj)
            => obj is ScanSummary o && Equals(o);

        /// <summary>
        /// Every counter and the end status must match; two summaries from different scans with
        /// identical counts compare equal.
        /// </summary>
        public bool Equals(ScanSummary other) =>
            TotalAmountOfFilesToBeScanned == other.TotalAmountOfFilesToBeScanned &&
            ScannedFilesCount == other.ScannedFilesCount &&
            CleanFilesCount == other.CleanFilesCount &&
            DetectedFilesCount == other.DetectedFilesCount &&
            ExcludedFolderCount == other.ExcludedFolderCount &&
            ExcludedFilesCount == other.ExcludedFilesCount &&
            ScanErrorFilesCount == other.ScanErrorFilesCount &&
            RepairedEngineFilesCount == other.RepairedEngineFilesCount &&
            RemediationSuccessCount == other.RemediationSuccessCount &&
            RemediationFailedCount == other.RemediationFailedCount &&
            IsRebootNeeded == other.IsRebootNeeded &&
            EndScanStatus == other.EndScanStatus;

        /// <summary>
        /// Same 17/31 scheme as ScanSettings, written inline; each added field needs one more
        /// opening parenthesis and a "* 31 +" step, or the grouping shifts.
        /// </summary>
        public override int GetHashCode() =>
            unchecked
            (
                ((((((((((((17 * 31) + TotalAmountOfFilesToBeScanned.GetHashCode()) * 31 +
                ScannedFilesCount.GetHashCode()) * 31 +
                CleanFilesCount.GetHashCode()) * 31 +
                DetectedFilesCount.GetHashCode()) * 31 +
                ExcludedFolderCount.GetHashCode()) * 31 +
                ExcludedFilesCount.GetHashCode()) * 31 +
                ScanErrorFilesCount.GetHashCode()) * 31 +
                RepairedEngineFilesCount.GetHashCode()) * 31 +
                RemediationSuccessCount.GetHashCode()) * 31 +
                RemediationFailedCount.GetHashCode()) * 31 +
                IsRebootNeeded.GetHashCode()) * 31 +
                EndScanStatus.GetHashCode()
            );
    }

    /// <summary>
    /// Contains info about update status and download progress.
    /// When engine download is not in progress, parameters <see cref="CurrentStep"/> and <see cref="TotalSteps"/> will have values -1.
    /// </summary>
    public struct UpdateStatus : IEquatable<UpdateStatus>
    {
        /// <summary>
        /// Gets or sets a value indicating current step in the update processes (value is -1 when update is not running).
        /// </summary>
        public int CurrentStep { get; set; }

        /// <summary>
        /// Gets or sets a value indicating how many steps the update process has (value is -1 when update is not running).
        /// </summary>
        public int TotalSteps { get; set; }

        /// <summary>Returns the value of the left operand.</summary>
        /// <param name="left" >The left hand side parameter.</param>
        /// <param name="right">The right hand side parameter.</param>
        /// <returns>The value.</returns>
        public static bool operator ==(UpdateStatus left, UpdateStatus right) => left.Equals(right);

        /// <summary>Returns the value of the left operand does not match the value of the right operand.</summary>
        /// <param name="left" >The left hand side parameter.</param>
        /// <param name="right">The right hand side parameter.</param>
        /// <returns>The value.</returns>
        public static bool operator !=(UpdateStatus left, UpdateStatus right) => !left.Equals(right);

        /// <summary>
        /// Returns false for null or any non-UpdateStatus object.
        /// </summary>
        public override bool Equals(object obj)
            => obj is UpdateStatus o && Equals(o);

        /// <summary>
        /// The idle marker (-1, -1) compares equal only to another idle status, so it can be
        /// detected with == against a struct holding those values.
        /// </summary>
        public bool Equals(UpdateStatus other) =>
            CurrentStep == other.CurrentStep &&
            TotalSteps == other.TotalSteps;

        /// <summary>
        /// An int hashes to itself, so the idle status (-1, -1) gives (17*31 - 1)*31 - 1 = 16305. A
        /// default struct (0, 0) gives 16337, which differs from the idle marker.
        /// </summary>
        public override int GetHashCode() =>
            unchecked((((17 * 31) + CurrentStep.GetHashCode()) * 31 + TotalSteps.GetHashCode()));
    }
}
