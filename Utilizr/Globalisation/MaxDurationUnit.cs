namespace Utilizr.Globalisation
{
    /// <summary>
    /// The largest unit a duration text is expressed in.
    /// </summary>
    public enum MaxDurationUnit
    {
        Second,
        Minute,
        Hour,
        Day,
    }
}
