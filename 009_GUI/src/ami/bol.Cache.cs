namespace ami
{
    internal static partial class bol
    {
        /// <summary>
        /// Fallback the accessors call. The hidden text is not decoded here; it
        /// returns an empty string.
        /// </summary>
        private static string Fallback(int index, int start, int length)
        {
            return "";
        }
    }
}
