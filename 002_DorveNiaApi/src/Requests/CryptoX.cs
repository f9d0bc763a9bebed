namespace DorveNia.Api.Requests
{
    /// <summary>
    /// Declared so that the requests compile: the hidden strings passed here (endpoints, header
    /// names and values, log texts) are not decoded, and the fallback gives an empty string.
    /// </summary>
    internal static class CryptoX
    {
        internal static class Aes
        {
            internal static string Decrypt(string cipherText, string key, string iv)
            {
                return "";
            }
        }
    }
}
