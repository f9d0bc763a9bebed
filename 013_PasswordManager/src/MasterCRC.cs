/*
 * Carries one settable CRC string as a plain data holder.
 */
namespace PasswordManager
{
    internal class MasterCrc
    {
        public string CRC { get; set; }
    }
}
