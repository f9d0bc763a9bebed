namespace GUI.Localisation
{
    /// <summary>
    /// Hidden strings of the antivirus scan page (date formats of the next scheduled scan and the
    /// page's menu text). Their text is not decoded here, so each is "".
    /// </summary>
    public static class W
    {
        public const string e = "";
        public const string f = "";
        public const string g = "";
        public const string h = "";
        public const string i = "";
        public const string j = "";
        public const string t = "";
        public const string u = "";
        public const string v = "";
        public const string w = "";
        public const string x = "";
    }
}
