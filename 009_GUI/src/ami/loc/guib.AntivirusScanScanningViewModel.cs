namespace ami.loc.guib
{
    /// <summary>
    /// Hidden strings of the antivirus scanning view model. Only the accessors called are declared;
    /// their text is not decoded here, so each gives "".
    /// </summary>
    internal static class AntivirusScanScanningViewModel
    {
        /// <summary>
        /// Every accessor passes the same arguments to the local Fallback, so each one returns an
        /// empty string. Callers must not rely on any of this text being non-empty.
        /// </summary>
        public static string CH() => Fallback(-1, 0, 0);

        public static string DZ() => Fallback(-1, 0, 0);

        public static string J() => Fallback(-1, 0, 0);

        public static string JL() => Fallback(-1, 0, 0);

        public static string JM() => Fallback(-1, 0, 0);

        public static string JN() => Fallback(-1, 0, 0);

        public static string JO() => Fallback(-1, 0, 0);

        public static string Jl() => Fallback(-1, 0, 0);

        public static string Jm() => Fallback(-1, 0, 0);

        public static string Jn() => Fallback(-1, 0, 0);

        public static string Re() => Fallback(-1, 0, 0);

        public static string aAC() => Fallback(-1, 0, 0);

        public static string aBT() => Fallback(-1, 0, 0);

        public static string aBU() => Fallback(-1, 0, 0);

        public static string aBV() => Fallback(-1, 0, 0);

        public static string aBW() => Fallback(-1, 0, 0);

        public static string aBX() => Fallback(-1, 0, 0);

        public static string aBY() => Fallback(-1, 0, 0);

        public static string aBZ() => Fallback(-1, 0, 0);

        public static string aBs() => Fallback(-1, 0, 0);

        public static string aBt() => Fallback(-1, 0, 0);

        public static string aBu() => Fallback(-1, 0, 0);

        public static string aBv() => Fallback(-1, 0, 0);

        public static string aBw() => Fallback(-1, 0, 0);

        public static string aBy() => Fallback(-1, 0, 0);

        public static string aBz() => Fallback(-1, 0, 0);

        public static string aG() => Fallback(-1, 0, 0);

        public static string aIA() => Fallback(-1, 0, 0);

        public static string aIB() => Fallback(-1, 0, 0);

        public static string aIC() => Fallback(-1, 0, 0);

        public static string aID() => Fallback(-1, 0, 0);

        public static string aIa() => Fallback(-1, 0, 0);

        public static string aIb() => Fallback(-1, 0, 0);

        public static string aIc() => Fallback(-1, 0, 0);

        public static string abA() => Fallback(-1, 0, 0);

        public static string abB() => Fallback(-1, 0, 0);

        public static string abC() => Fallback(-1, 0, 0);

        public static string abD() => Fallback(-1, 0, 0);

        public static string abE() => Fallback(-1, 0, 0);

        public static string abF() => Fallback(-1, 0, 0);

        public static string aba() => Fallback(-1, 0, 0);

        public static string abb() => Fallback(-1, 0, 0);

        public static string abc() => Fallback(-1, 0, 0);

        public static string abd() => Fallback(-1, 0, 0);

        public static string abe() => Fallback(-1, 0, 0);

        public static string ff() => Fallback(-1, 0, 0);

        public static string g() => Fallback(-1, 0, 0);

        public static string iD() => Fallback(-1, 0, 0);

        public static string k() => Fallback(-1, 0, 0);

        public static string oB() => Fallback(-1, 0, 0);

        public static string oa() => Fallback(-1, 0, 0);

        public static string ob() => Fallback(-1, 0, 0);

        public static string po() => Fallback(-1, 0, 0);

        public static string wU() => Fallback(-1, 0, 0);

        /// <summary>
        /// This is a local copy because the Fallback in bol is private to that class and cannot be
        /// called from here.
        /// </summary>
        private static string Fallback(int index, int start, int length)
        {
            // The arguments are ignored, so changing what an accessor passes changes nothing.
            return "";
        }
    }
}
