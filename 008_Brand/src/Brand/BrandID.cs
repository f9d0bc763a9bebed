namespace Brand
{
    public enum BrandID
    {
        /// <summary>
        /// With no explicit values these are 0 to 3 in this order. Reordering them or inserting one
        /// in the middle changes what a stored number means.
        /// </summary>
        ZensaRel,
        Talbelio,
        PelbeRix,
        MelvaVio
    }
}
