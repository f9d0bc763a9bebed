namespace caa;

internal partial class cmy
{
    /// <summary>
    /// Cache of the hidden strings, one slot per accessor (slots run up to 12041). Declared only:
    /// nothing fills it here.
    /// </summary>
    private static readonly string[] eua = new string[12042];

    /// <summary>
    /// Fallback the accessors call for an empty slot. The hidden text is not decoded here; it
    /// returns an empty string.
    /// </summary>
    private static string eub(int index, int start, int length)
    {
        return "";
    }
}
