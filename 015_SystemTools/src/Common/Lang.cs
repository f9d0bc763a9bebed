namespace SystemTools.Common
{
    /// <summary>
    /// File extensions the cleaners match on, with their leading dot.
    /// </summary>
    public static class Lang
    {
        public const string Dmp = ".dmp";
    }
}
