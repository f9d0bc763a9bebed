namespace Brand
{
    public enum BrandID
    {
        /// <summary>
        /// With no explicit values these are 0 to 10 in this order. Reordering them or inserting one
        /// in the middle changes what a stored number means.
        /// </summary>
        ZensaRel,
        Talbelio,
        PelbeRix,
        MelvaVio,
        INCOGNITO,
        AVG,
        TorlaDor,
        FirstAidKit,
        ScanGuard,
        PCProtect,
        TotalAV
    }
}
