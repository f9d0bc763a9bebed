namespace Brand
{
    /// <summary>
    /// WebShield settings of the brand config.
    /// </summary>
    public class WebShieldConfig
    {
        public BlockPageConfig BlockPage { get; set; } = new BlockPageConfig();
    }

    /// <summary>
    /// The block pages written beside the application: a file name per page type, the path of the
    /// block page on BrandUrl, and the heading text passed to L._ with the brand display name.
    /// </summary>
    public class BlockPageConfig
    {
        public string Auc { get; set; } = "blockpage_auc.html";
        public string Blacklist { get; set; } = "blockpage_blacklist.html";
        public string Infected { get; set; } = "blockpage_infected.html";
        public string BlockUri { get; set; } = "blocked";
        public string Language { get; set; } = "This page was blocked by {0}";
    }
}
