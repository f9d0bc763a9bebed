namespace metric_geezer
{
    public enum MetricBrand
    {
        //NOTE make sure we match CoreTechnologyEnum in metric api if there is a corelation between of brand and that enum
        ZensaRel,
        TotalVPN,
        TotalAdblock,
        ElsaTo,
        TotalCleaner,
        Scanguard,
        PCProtect,
        SpeedyCleaner,
        Integration,
        Talbelio,
        Pelberix
    }
}
