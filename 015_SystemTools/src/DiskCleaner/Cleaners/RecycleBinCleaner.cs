/*
 * Measures and empties the recycle bin on the user's home drive through shell32, without walking
 * individual files. A scan asks SHQueryRecycleBin for the bin's total size and item count, then
 * reports the whole bin as one JunkCleanerItem and sets the scanned and found totals to those
 * figures. A clean calls EmptyRecycleBinImpl for the same drive and copies the found totals into
 * either the deleted or the failed totals, so it relies on a scan having run on this instance
 * first. The query picks a struct layout by process bitness and retries with the other layout when
 * the first call returns a nonzero HRESULT.
 */
using System;
using System.Runtime.InteropServices;
using Utilizr.Logging;
using Utilizr.Win32.Kernel32.Structs;
using Ipc.Protos.JunkCleaner;
using Utilizr.Info;
using Utilizr;

namespace SystemTools.DiskCleaner.Cleaners
{
    public class RecycleBinCleaner : AbstractDiskCleaner
    {
        public RecycleBinCleaner() { }

        public override JunkCleanerType CleanerType { get; } = JunkCleanerType.RecycleBin;

        #region SHEmptyRecycleBin
        /// <summary>
        /// Returns an HRESULT, which EmptyRecycleBinImpl discards; pszRootPath selects a single
        /// drive's bin.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern int SHEmptyRecycleBin(
            IntPtr hWnd,
            string pszRootPath,
            uint dwFlags);

        /// <summary>
        /// OR-ed together to 0x7, these flags empty the bin with no confirmation dialog, no
        /// progress window and no sound.
        /// </summary>
        private static readonly uint SHERB_NOCONFIRMATION = 0x00000001;
        private static readonly uint SHERB_NOPROGRESSUI = 0x00000002;
        private static readonly uint SHERB_NOSOUND = 0x00000004;
        #endregion

        /// <summary>
        /// Reports the bin as one item whose Represents holds the number of entries it stands for.
        /// For example, a bin with 12 items totalling 5,000,000 bytes yields one item with Bytes
        /// 5000000 and Represents 12, and both callbacks receive 12 and 5000000 as totals. Totals
        /// are assigned rather than added, so repeating a scan does not double them.
        /// </summary>
        protected override void StartScanWork(JunkCleanerUser userContext, ItemScannedDelegate itemScanned, ItemFoundDelegate itemFound)
        { 
            try
            {
                SHQUERYRBINFO_AnyBit info = QueryRecycleBin(userContext.HomeDrive);
                var item = new JunkCleanerItem
                {
                    FilePath = GetLocation(userContext.UserSid),
                    CleanerType = CleanerType,
                    Bytes = info.i64Size,
                    Represents = info.i64NumItems
                };

                // Scanned and found totals are equal because every entry in the bin counts as
                // junk; no age or permission filter applies here.
                ItemScannedCount = info.i64NumItems;
                ItemScannedByteCount = info.i64Size;
                itemScanned(item, ItemScannedCount, ItemScannedByteCount);

                ItemsFoundCount = info.i64NumItems;
                ItemsFoundByteCount = info.i64Size;
                itemFound(item, ItemsFoundCount, ItemsFoundByteCount);
            }
            catch (Exception ex)
            {
                // If the query throws, the exception is only logged, neither callback runs and the
                // totals keep their previous values.
                Log.Exception(LogCat, ex);
            }
        }

        /// <summary>
        /// The files argument is not read; the whole bin for HomeDrive is emptied whatever items
        /// the caller passes.
        /// </summary>
        protected override void StartCleanWork(JunkCleanerUser userContext, System.Collections.Generic.IEnumerable<JunkCleanerItem> files, ItemDeletedDelegate itemDeleted)
        {
            // success becomes true only when EmptyRecycleBinImpl returns without throwing; the
            // shell call's HRESULT has no effect on it.
            bool success = false;

            try
            {
                EmptyRecycleBinImpl(userContext.HomeDrive);
                // Deleted totals are taken from the scan's found totals rather than from a fresh
                // query, so without a prior scan they are whatever ItemsFoundCount and
                // ItemsFoundByteCount already hold.
                ItemsDeletedCount = ItemsFoundCount;
                ItemsDeletedByteCount = ItemsFoundByteCount;
                success = true;
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex);
                // On failure the same totals move to the failed counters, so the whole bin is
                // reported under one outcome.
                ItemsDeletedFailedCount = ItemsFoundCount;
                ItemsDeletedFailedByteCount = ItemsFoundByteCount;
            }

            var item = new JunkCleanerItem
            {
                FilePath = GetLocation(userContext.UserSid),
                Bytes = ItemsFoundByteCount,
                CleanerType = CleanerType,
                Represents = ItemsFoundCount
            };

            // itemDeleted runs on both the success and failure paths, once per clean, with an item
            // rebuilt from the found totals.
            itemDeleted(
                item,
                success,
                ItemsDeletedCount,
                ItemsDeletedByteCount,
                ItemsDeletedFailedCount,
                ItemsDeletedFailedByteCount,
                0
            );
        }

        // Allows child classes to implement their
        // own version of emptying the bin
        public virtual void EmptyRecycleBinImpl(string drive)
        {
            // The root path limits SHEmptyRecycleBin to the recycle bin of the given drive.
            SHEmptyRecycleBin(IntPtr.Zero, drive, SHERB_NOCONFIRMATION | SHERB_NOPROGRESSUI | SHERB_NOSOUND);
        }

        /// <summary>
        /// Builds the displayed bin location on drive C from the user's SID, independent of
        /// HomeDrive.
        /// </summary>
        private string GetLocation(string userSID)
        {
            if (Platform.IsXPOrLower)
                return @"C:\$Recycle.Bin\" + userSID;
            else
                return @"C:\$Recycle.Bin\" + userSID;
        }

        /// <summary>
        /// Tries the layout matching the process bitness first; each helper falls back to the other
        /// layout itself.
        /// </summary>
        private SHQUERYRBINFO_AnyBit QueryRecycleBin(string drive)
        {
            if (Platform.Is64BitProcess)
                return QueryX64(drive);
            else
                return QueryX86(drive);
        }

        #region Win32 / Query
        /// <summary>
        /// Layout-neutral copy of the query result, so callers need not know which packing produced
        /// it.
        /// </summary>
        public struct SHQUERYRBINFO_AnyBit
        {
            public int cbSize;
            public long i64Size;
            public long i64NumItems;
        };

        #region x86

        /// <summary>
        /// A nonzero HRESULT from the Pack 4 layout triggers a second query with the Pack 8 layout,
        /// and that second result is returned whatever its HRESULT.
        /// </summary>
        private static SHQUERYRBINFO_AnyBit QueryX86(string drive)
        {
            int hresult;
            var info = RecycleBinX86.QueryRecycleBinX86(drive, out hresult);
            if (hresult != 0)
            {
                var info64 = RecycleBinX64.QueryRecycleBinX64(drive, out hresult);
                return new SHQUERYRBINFO_AnyBit
                {
                    cbSize = info64.cbSize,
                    i64NumItems = info64.i64NumItems,
                    i64Size = info64.i64Size
                };
            }

            return new SHQUERYRBINFO_AnyBit
            {
                cbSize = info.cbSize,
                i64NumItems = info.i64NumItems,
                i64Size = info.i64Size
            };
        }

        private static class RecycleBinX86
        {
            [DllImport("shell32.dll")]
            private static extern int SHQueryRecycleBin(string pszRootPath, ref SHQUERYRBINFO pSHQueryRBInfo);
            public static SHQUERYRBINFO QueryRecycleBinX86(string drive, out int hresult)
            {
                SHQUERYRBINFO ret = new SHQUERYRBINFO();
                // cbSize tells the shell which structure size the caller used; with Pack 4 the
                // Int32 is followed directly by the two Int64s, giving 4 + 8 + 8 = 20 bytes.
                ret.cbSize = Marshal.SizeOf(typeof(SHQUERYRBINFO));
                hresult = SHQueryRecycleBin(drive, ref ret);
                return ret;
            }

            [StructLayout(LayoutKind.Sequential, Pack = 4)]
            public struct SHQUERYRBINFO
            {
                public Int32 cbSize;
                public Int64 i64Size;
                public Int64 i64NumItems;
            };
        }
        #endregion

        #region x64

        /// <summary>
        /// Mirror of QueryX86: it tries Pack 8 first, then Pack 4 when the HRESULT is nonzero.
        /// </summary>
        private static SHQUERYRBINFO_AnyBit QueryX64(string drive)
        {
            int hresult;
            var info = RecycleBinX64.QueryRecycleBinX64(drive, out hresult);
            if (hresult != 0)
            {
                var info86 = RecycleBinX86.QueryRecycleBinX86(drive, out hresult);
                return new SHQUERYRBINFO_AnyBit
                {
                    cbSize = info86.cbSize,
                    i64NumItems = info86.i64NumItems,
                    i64Size = info86.i64Size
                };
            }

            return new SHQUERYRBINFO_AnyBit
            {
                cbSize = info.cbSize,
                i64NumItems = info.i64NumItems,
                i64Size = info.i64Size
            };
        }

        private static class RecycleBinX64
        {
            [DllImport("shell32.dll")]
            private static extern int SHQueryRecycleBin(string pszRootPath, ref SHQUERYRBINFO pSHQueryRBInfo);
            public static SHQUERYRBINFO QueryRecycleBinX64(string drive, out int hresult)
            {
                SHQUERYRBINFO ret = new SHQUERYRBINFO();
                // With Pack 8 the Int32 is padded to 8 bytes, so Marshal.SizeOf gives 24 and
                // i64Size sits at offset 8.
                ret.cbSize = Marshal.SizeOf(typeof(SHQUERYRBINFO));
                hresult = SHQueryRecycleBin(drive, ref ret);
                return ret;
            }

            [StructLayout(LayoutKind.Sequential, Pack = 8)]
            public struct SHQUERYRBINFO
            {
                public Int32 cbSize;
                public Int64 i64Size;
                public Int64 i64NumItems;
            };
        }
        #endregion
        #endregion


    }
}
