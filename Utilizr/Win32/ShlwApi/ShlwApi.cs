using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Utilizr.Win32.ShlwApi
{
    public static class ShlwApi
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int SHLoadIndirectString(string pszSource, StringBuilder pszOutBuf, uint cchOutBuf, IntPtr ppvReserved);
    }
}
