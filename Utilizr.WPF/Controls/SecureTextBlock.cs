using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Controls;

namespace Utilizr.WPF.Controls
{
    /// <summary>
    /// Shows the characters of a SecureString, for a password the user chose to view.
    /// </summary>
    public class SecureTextBlock : TextBlock
    {
        public void UpdateText(SecureString secureString)
        {
            // Null and empty input both show nothing.
            if (secureString == null || secureString.Length == 0)
            {
                Text = string.Empty;
                return;
            }

            var ptr = IntPtr.Zero;
            try
            {
                // Copies the characters to unmanaged memory. That copy must be zeroed and freed
                // even if the next line throws.
                ptr = Marshal.SecureStringToGlobalAllocUnicode(secureString);
                // Passing the length makes the read stop at the string's end.
                Text = Marshal.PtrToStringUni(ptr, secureString.Length);
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                    Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }
    }
}
