namespace Brand
{
    /// <summary>
    /// Resource keys of the brand's GUI resources.
    /// </summary>
    public static class Res
    {
        public const string AdblockStoryboard = "AdblockStoryboard";
    }
}
