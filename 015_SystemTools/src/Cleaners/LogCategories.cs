namespace SystemTools.Cleaners
{
    public static class LogCategories
    {
        /// <summary>
        /// Category name the Windows disk cleaning step passes to the logger.
        /// </summary>
        public const string CATEGORY_WINDOWS_DISK_CLEANING = "windows_disk_cleaning";
    }
}
