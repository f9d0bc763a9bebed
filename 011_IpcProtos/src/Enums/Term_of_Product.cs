namespace Ipc.Protos.Enums
{
    /// <summary>
    /// Length of a product's term in months, as an addon's Term carries it; a lifetime product has
    /// no term.
    /// </summary>
    public enum Term_of_Product
    {
        LIFETIME = 0,
        MONTH = 1,
        YEAR = 12,
    }
}
