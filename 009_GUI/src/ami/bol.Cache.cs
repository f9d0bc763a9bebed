namespace ami
{
    internal static partial class bol
    {
        /// <summary>
        /// Cache of the hidden strings, one slot per accessor. Declared only: nothing fills it here.
        /// </summary>
        private static readonly string[] Cache = new string[0];

        /// <summary>
        /// Fallback the accessors call for an empty slot. The hidden text is not decoded here; it
        /// returns an empty string.
        /// </summary>
        private static string Fallback(int index, int start, int length)
        {
            return "";
        }
    }
}
