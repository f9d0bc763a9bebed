namespace Brand
{
    /// <summary>
    /// Names of the brand's image files, looked up among the embedded resources and in the brand
    /// folder beside the app.
    /// </summary>
    public static class Images
    {
        public const string GuiIcon = "gui.ico";
    }
}
