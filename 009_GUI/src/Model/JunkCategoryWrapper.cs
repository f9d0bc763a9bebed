/*
 * Groups the junk files found for one JunkCleanerType category. It maps the category to a
 * translatable name and an image key. It also computes file count and total size from its Files
 * list each time they are read, and carries a delete-pending flag that starts set.
 */
using Ipc.Protos.JunkCleaner;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Utilizr.Globalisation;
using Utilizr.Globalisation.Extensions;

namespace GUI.Model
{
    public class JunkCategoryWrapper : INotifyPropertyChanged
    {
        public JunkCleanerType Category { get; }
        

        public JunkCategoryWrapper(JunkCleanerType category)
        {
            this.Category = category;
            // The list is created once and never replaced. Callers add found files to it directly.
            Files = new List<JunkCleanerProgressFileFound>();
        }

        public ITranslatable CategoryText
        {
            get
            {
                switch (Category)
                {
                    case JunkCleanerType.Desktop:
                        return UI.MASTER_JC_Index_Category_DeskTop;
                    case JunkCleanerType.RecycleBin:
                        return UI.MASTER_JC_Index_Category_RecycleBin;
                    case JunkCleanerType.BrowserCache:
                        return UI.MASTER_JC_Index_Category_BrowserCache;
                    case JunkCleanerType.TempWindowsFiles:
                        return UI.MASTER_JC_Index_Category_WindowsTemp;
                    case JunkCleanerType.TemporaryFiles:
                        return UI.MASTER_JC_Index_Category_UserTemp;
                    case JunkCleanerType.ApplicationCache:
                        return UI.MASTER_JC_Index_Category_AppCache;
                }
                // Categories without a case get an empty translatable string instead of null, so
                // bindings always receive an object.
                return string.Empty.WrapAsTranslatable();
            }
        }

        public string Icon
        {
            get
            {
                switch (Category)
                {
                    case JunkCleanerType.Desktop:
                        return IMG.MASTER_ICON_Desktop_small;
                    case JunkCleanerType.RecycleBin:
                        return IMG.MASTER_RecycleBinIcon;
                    case JunkCleanerType.BrowserCache:
                        return IMG.MASTER_ICON_Browser;
                    case JunkCleanerType.TempWindowsFiles:
                        return IMG.MASTER_WindowsIcon;
                    case JunkCleanerType.TemporaryFiles:
                        return IMG.MASTER_ICON_Avatar;
                }
                // Categories not listed above get MASTER_NoIcon. That includes ApplicationCache,
                // which does have a name in CategoryText.
                return IMG.MASTER_NoIcon;
            }
        }

        /// <summary>
        /// Changing this list raises no notification. TotalFiles, TotalSize and TotalSizeText are
        /// recalculated only when something reads them.
        /// </summary>
        public List<JunkCleanerProgressFileFound> Files { get; }

        public long TotalFiles
        {
            get
            {
                return Files.Count;
            }
        }

        public long TotalSize
        {
            get
            {
                // Adds up the byte counts of every file in the list. For example, files of 1024
                // and 2048 bytes give 3072, and an empty list gives 0.
                return Files.Sum(p => p.File.Bytes);
            }
        }

        public string TotalSizeText
        {
            get
            {
                return this.TotalSize.ToBytesString(DecimalPrecision.Zero);
            }
        }

        /// <summary>
        /// Starts true, so every new category is marked for deletion until it is unchecked.
        /// </summary>
        private bool podPendingDelete = true;

        public bool IsDeletePending
        {
            get
            {
                return podPendingDelete;
            }
            set
            {
                if (podPendingDelete == value)
                    return;

                podPendingDelete = value;
                OnPropertyChanged(nameof(IsDeletePending));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void InvalidateLocale()
        {
            // Icon is announced together with the text, so image bindings are refreshed as well
            // whenever the language changes.
            OnPropertyChanged(nameof(CategoryText), nameof(Icon));
        }

		protected virtual void OnPropertyChanged(params string[] propertyNames)
		{
			foreach (string propertyName in propertyNames)
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
