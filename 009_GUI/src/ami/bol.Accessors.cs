namespace ami
{
    /// <summary>
    /// The GUI's hidden strings. Only the accessors the code calls are declared; their slots and
    /// byte ranges are unknown, so each goes straight to the fallback, which gives "".
    /// </summary>
    internal static partial class bol
    {
        /// <summary>
        /// Each accessor is an expression body, so nothing is cached and every call runs Fallback
        /// again. All accessors pass identical arguments, so any difference between their results
        /// can come only from Fallback. bol is partial, so a new name must be unique across every
        /// part of the class, not just this file. Entries are kept in ordinal order, with uppercase
        /// before lowercase.
        /// </summary>
        public static string C() => Fallback(-1, 0, 0);

        public static string CH() => Fallback(-1, 0, 0);

        public static string CM() => Fallback(-1, 0, 0);

        public static string Cr() => Fallback(-1, 0, 0);

        public static string DW() => Fallback(-1, 0, 0);

        public static string Dq() => Fallback(-1, 0, 0);

        public static string Dr() => Fallback(-1, 0, 0);

        public static string ER() => Fallback(-1, 0, 0);

        public static string ES() => Fallback(-1, 0, 0);

        public static string ET() => Fallback(-1, 0, 0);

        public static string Eo() => Fallback(-1, 0, 0);

        public static string Er() => Fallback(-1, 0, 0);

        public static string Es() => Fallback(-1, 0, 0);

        public static string Et() => Fallback(-1, 0, 0);

        public static string FA() => Fallback(-1, 0, 0);

        public static string FB() => Fallback(-1, 0, 0);

        public static string FC() => Fallback(-1, 0, 0);

        public static string FD() => Fallback(-1, 0, 0);

        public static string Fa() => Fallback(-1, 0, 0);

        public static string Fb() => Fallback(-1, 0, 0);

        public static string Fc() => Fallback(-1, 0, 0);

        public static string Fq() => Fallback(-1, 0, 0);

        public static string GU() => Fallback(-1, 0, 0);

        public static string Gt() => Fallback(-1, 0, 0);

        public static string HJ() => Fallback(-1, 0, 0);

        public static string Hi() => Fallback(-1, 0, 0);

        public static string Ii() => Fallback(-1, 0, 0);

        public static string JA() => Fallback(-1, 0, 0);

        public static string JB() => Fallback(-1, 0, 0);

        public static string JC() => Fallback(-1, 0, 0);

        public static string JD() => Fallback(-1, 0, 0);

        public static string JE() => Fallback(-1, 0, 0);

        public static string JF() => Fallback(-1, 0, 0);

        public static string JG() => Fallback(-1, 0, 0);

        public static string JH() => Fallback(-1, 0, 0);

        public static string JI() => Fallback(-1, 0, 0);

        public static string JJ() => Fallback(-1, 0, 0);

        public static string JK() => Fallback(-1, 0, 0);

        public static string Ja() => Fallback(-1, 0, 0);

        public static string Jb() => Fallback(-1, 0, 0);

        public static string Jc() => Fallback(-1, 0, 0);

        public static string Jd() => Fallback(-1, 0, 0);

        public static string Je() => Fallback(-1, 0, 0);

        public static string Jf() => Fallback(-1, 0, 0);

        public static string Jg() => Fallback(-1, 0, 0);

        public static string Jh() => Fallback(-1, 0, 0);

        public static string Ji() => Fallback(-1, 0, 0);

        public static string Jj() => Fallback(-1, 0, 0);

        public static string Jk() => Fallback(-1, 0, 0);

        public static string Kg() => Fallback(-1, 0, 0);

        public static string Lb() => Fallback(-1, 0, 0);

        public static string Li() => Fallback(-1, 0, 0);

        public static string NA() => Fallback(-1, 0, 0);

        public static string NK() => Fallback(-1, 0, 0);

        public static string Na() => Fallback(-1, 0, 0);

        public static string OJ() => Fallback(-1, 0, 0);

        public static string OZ() => Fallback(-1, 0, 0);

        public static string Qu() => Fallback(-1, 0, 0);

        public static string SA() => Fallback(-1, 0, 0);

        public static string SB() => Fallback(-1, 0, 0);

        public static string SC() => Fallback(-1, 0, 0);

        public static string SD() => Fallback(-1, 0, 0);

        public static string SE() => Fallback(-1, 0, 0);

        public static string SF() => Fallback(-1, 0, 0);

        public static string SG() => Fallback(-1, 0, 0);

        public static string SH() => Fallback(-1, 0, 0);

        public static string SI() => Fallback(-1, 0, 0);

        public static string SJ() => Fallback(-1, 0, 0);

        public static string SK() => Fallback(-1, 0, 0);

        public static string SL() => Fallback(-1, 0, 0);

        public static string SM() => Fallback(-1, 0, 0);

        public static string SN() => Fallback(-1, 0, 0);

        public static string SO() => Fallback(-1, 0, 0);

        public static string SP() => Fallback(-1, 0, 0);

        public static string SQ() => Fallback(-1, 0, 0);

        public static string SR() => Fallback(-1, 0, 0);

        public static string SS() => Fallback(-1, 0, 0);

        public static string ST() => Fallback(-1, 0, 0);

        public static string SU() => Fallback(-1, 0, 0);

        public static string SV() => Fallback(-1, 0, 0);

        public static string SW() => Fallback(-1, 0, 0);

        public static string SX() => Fallback(-1, 0, 0);

        public static string SY() => Fallback(-1, 0, 0);

        public static string SZ() => Fallback(-1, 0, 0);

        public static string Sa() => Fallback(-1, 0, 0);

        public static string Sb() => Fallback(-1, 0, 0);

        public static string Sc() => Fallback(-1, 0, 0);

        public static string Sd() => Fallback(-1, 0, 0);

        public static string Se() => Fallback(-1, 0, 0);

        public static string Sf() => Fallback(-1, 0, 0);

        public static string Sg() => Fallback(-1, 0, 0);

        public static string Sh() => Fallback(-1, 0, 0);

        public static string Si() => Fallback(-1, 0, 0);

        public static string Sj() => Fallback(-1, 0, 0);

        public static string Sk() => Fallback(-1, 0, 0);

        public static string Sl() => Fallback(-1, 0, 0);

        public static string Sm() => Fallback(-1, 0, 0);

        public static string Sn() => Fallback(-1, 0, 0);

        public static string So() => Fallback(-1, 0, 0);

        public static string Sp() => Fallback(-1, 0, 0);

        public static string Sq() => Fallback(-1, 0, 0);

        public static string Sr() => Fallback(-1, 0, 0);

        public static string Ss() => Fallback(-1, 0, 0);

        public static string St() => Fallback(-1, 0, 0);

        public static string Su() => Fallback(-1, 0, 0);

        public static string Sv() => Fallback(-1, 0, 0);

        public static string Sw() => Fallback(-1, 0, 0);

        public static string Sx() => Fallback(-1, 0, 0);

        public static string Sy() => Fallback(-1, 0, 0);

        public static string Sz() => Fallback(-1, 0, 0);

        public static string T() => Fallback(-1, 0, 0);

        public static string TD() => Fallback(-1, 0, 0);

        public static string TE() => Fallback(-1, 0, 0);

        public static string Tc() => Fallback(-1, 0, 0);

        public static string Td() => Fallback(-1, 0, 0);

        public static string Te() => Fallback(-1, 0, 0);

        public static string Tf() => Fallback(-1, 0, 0);

        public static string U() => Fallback(-1, 0, 0);

        public static string YC() => Fallback(-1, 0, 0);

        public static string YD() => Fallback(-1, 0, 0);

        public static string YE() => Fallback(-1, 0, 0);

        public static string YF() => Fallback(-1, 0, 0);

        public static string YG() => Fallback(-1, 0, 0);

        public static string YH() => Fallback(-1, 0, 0);

        public static string YI() => Fallback(-1, 0, 0);

        public static string YJ() => Fallback(-1, 0, 0);

        public static string YK() => Fallback(-1, 0, 0);

        public static string YL() => Fallback(-1, 0, 0);

        public static string YM() => Fallback(-1, 0, 0);

        public static string YN() => Fallback(-1, 0, 0);

        public static string YO() => Fallback(-1, 0, 0);

        public static string YP() => Fallback(-1, 0, 0);

        public static string YQ() => Fallback(-1, 0, 0);

        public static string YR() => Fallback(-1, 0, 0);

        public static string YS() => Fallback(-1, 0, 0);

        public static string YT() => Fallback(-1, 0, 0);

        public static string YU() => Fallback(-1, 0, 0);

        public static string YV() => Fallback(-1, 0, 0);

        public static string YW() => Fallback(-1, 0, 0);

        public static string YX() => Fallback(-1, 0, 0);

        public static string YY() => Fallback(-1, 0, 0);

        public static string YZ() => Fallback(-1, 0, 0);

        public static string Yb() => Fallback(-1, 0, 0);

        public static string Yc() => Fallback(-1, 0, 0);

        public static string Yd() => Fallback(-1, 0, 0);

        public static string Ye() => Fallback(-1, 0, 0);

        public static string Yf() => Fallback(-1, 0, 0);

        public static string Yg() => Fallback(-1, 0, 0);

        public static string Yh() => Fallback(-1, 0, 0);

        public static string Yi() => Fallback(-1, 0, 0);

        public static string Yj() => Fallback(-1, 0, 0);

        public static string Yk() => Fallback(-1, 0, 0);

        public static string Yl() => Fallback(-1, 0, 0);

        public static string Ym() => Fallback(-1, 0, 0);

        public static string Yn() => Fallback(-1, 0, 0);

        public static string Yo() => Fallback(-1, 0, 0);

        public static string Yp() => Fallback(-1, 0, 0);

        public static string Yq() => Fallback(-1, 0, 0);

        public static string Yr() => Fallback(-1, 0, 0);

        public static string Ys() => Fallback(-1, 0, 0);

        public static string Yt() => Fallback(-1, 0, 0);

        public static string Yu() => Fallback(-1, 0, 0);

        public static string Yv() => Fallback(-1, 0, 0);

        public static string Yw() => Fallback(-1, 0, 0);

        public static string Yx() => Fallback(-1, 0, 0);

        public static string Yy() => Fallback(-1, 0, 0);

        public static string Yz() => Fallback(-1, 0, 0);

        public static string ZG() => Fallback(-1, 0, 0);

        public static string ZO() => Fallback(-1, 0, 0);

        public static string Zf() => Fallback(-1, 0, 0);

        /// <summary>
        /// Ordinal order puts every name starting with a lowercase letter after all the uppercase
        /// ones, which is why the list starts over from a here.
        /// </summary>
        public static string aAC() => Fallback(-1, 0, 0);

        public static string aAD() => Fallback(-1, 0, 0);

        public static string aAE() => Fallback(-1, 0, 0);

        public static string aAF() => Fallback(-1, 0, 0);

        public static string aAG() => Fallback(-1, 0, 0);

        public static string aAK() => Fallback(-1, 0, 0);

        public static string aAL() => Fallback(-1, 0, 0);

        public static string aAM() => Fallback(-1, 0, 0);

        public static string aAN() => Fallback(-1, 0, 0);

        public static string aAO() => Fallback(-1, 0, 0);

        public static string aAP() => Fallback(-1, 0, 0);

        public static string aAc() => Fallback(-1, 0, 0);

        public static string aAd() => Fallback(-1, 0, 0);

        public static string aAe() => Fallback(-1, 0, 0);

        public static string aAf() => Fallback(-1, 0, 0);

        public static string aAi() => Fallback(-1, 0, 0);

        public static string aAk() => Fallback(-1, 0, 0);

        public static string aAl() => Fallback(-1, 0, 0);

        public static string aAm() => Fallback(-1, 0, 0);

        public static string aAn() => Fallback(-1, 0, 0);

        public static string aAo() => Fallback(-1, 0, 0);

        public static string aAp() => Fallback(-1, 0, 0);

        public static string aBx() => Fallback(-1, 0, 0);

        public static string aDJ() => Fallback(-1, 0, 0);

        public static string aDK() => Fallback(-1, 0, 0);

        public static string aDj() => Fallback(-1, 0, 0);

        public static string aG() => Fallback(-1, 0, 0);

        public static string aHA() => Fallback(-1, 0, 0);

        public static string aHB() => Fallback(-1, 0, 0);

        public static string aHC() => Fallback(-1, 0, 0);

        public static string aHD() => Fallback(-1, 0, 0);

        public static string aHE() => Fallback(-1, 0, 0);

        public static string aHF() => Fallback(-1, 0, 0);

        public static string aHG() => Fallback(-1, 0, 0);

        public static string aHH() => Fallback(-1, 0, 0);

        public static string aHI() => Fallback(-1, 0, 0);

        public static string aHa() => Fallback(-1, 0, 0);

        public static string aHb() => Fallback(-1, 0, 0);

        public static string aHc() => Fallback(-1, 0, 0);

        public static string aHd() => Fallback(-1, 0, 0);

        public static string aHe() => Fallback(-1, 0, 0);

        public static string aHf() => Fallback(-1, 0, 0);

        public static string aHg() => Fallback(-1, 0, 0);

        public static string aHh() => Fallback(-1, 0, 0);

        public static string aI() => Fallback(-1, 0, 0);

        public static string aJ() => Fallback(-1, 0, 0);

        public static string aKA() => Fallback(-1, 0, 0);

        public static string aKB() => Fallback(-1, 0, 0);

        public static string aKC() => Fallback(-1, 0, 0);

        public static string aKD() => Fallback(-1, 0, 0);

        public static string aKE() => Fallback(-1, 0, 0);

        public static string aKF() => Fallback(-1, 0, 0);

        public static string aKG() => Fallback(-1, 0, 0);

        public static string aKH() => Fallback(-1, 0, 0);

        public static string aKI() => Fallback(-1, 0, 0);

        public static string aKa() => Fallback(-1, 0, 0);

        public static string aKb() => Fallback(-1, 0, 0);

        public static string aKc() => Fallback(-1, 0, 0);

        public static string aKd() => Fallback(-1, 0, 0);

        public static string aKe() => Fallback(-1, 0, 0);

        public static string aKf() => Fallback(-1, 0, 0);

        public static string aKg() => Fallback(-1, 0, 0);

        public static string aKh() => Fallback(-1, 0, 0);

        public static string aLF() => Fallback(-1, 0, 0);

        public static string aLP() => Fallback(-1, 0, 0);

        public static string aLe() => Fallback(-1, 0, 0);

        public static string aLp() => Fallback(-1, 0, 0);

        public static string aLz() => Fallback(-1, 0, 0);

        public static string aM() => Fallback(-1, 0, 0);

        public static string aMA() => Fallback(-1, 0, 0);

        public static string aMB() => Fallback(-1, 0, 0);

        public static string aMD() => Fallback(-1, 0, 0);

        public static string aME() => Fallback(-1, 0, 0);

        public static string aMF() => Fallback(-1, 0, 0);

        public static string aMG() => Fallback(-1, 0, 0);

        public static string aMH() => Fallback(-1, 0, 0);

        public static string aMI() => Fallback(-1, 0, 0);

        public static string aMJ() => Fallback(-1, 0, 0);

        public static string aMK() => Fallback(-1, 0, 0);

        public static string aML() => Fallback(-1, 0, 0);

        public static string aMM() => Fallback(-1, 0, 0);

        public static string aMN() => Fallback(-1, 0, 0);

        public static string aMO() => Fallback(-1, 0, 0);

        public static string aMP() => Fallback(-1, 0, 0);

        public static string aMQ() => Fallback(-1, 0, 0);

        public static string aMR() => Fallback(-1, 0, 0);

        public static string aMS() => Fallback(-1, 0, 0);

        public static string aMT() => Fallback(-1, 0, 0);

        public static string aMU() => Fallback(-1, 0, 0);

        public static string aMV() => Fallback(-1, 0, 0);

        public static string aMa() => Fallback(-1, 0, 0);

        public static string aMb() => Fallback(-1, 0, 0);

        public static string aMd() => Fallback(-1, 0, 0);

        public static string aMe() => Fallback(-1, 0, 0);

        public static string aMf() => Fallback(-1, 0, 0);

        public static string aMg() => Fallback(-1, 0, 0);

        public static string aMh() => Fallback(-1, 0, 0);

        public static string aMi() => Fallback(-1, 0, 0);

        public static string aMj() => Fallback(-1, 0, 0);

        public static string aMk() => Fallback(-1, 0, 0);

        public static string aMl() => Fallback(-1, 0, 0);

        public static string aMm() => Fallback(-1, 0, 0);

        public static string aMn() => Fallback(-1, 0, 0);

        public static string aMo() => Fallback(-1, 0, 0);

        public static string aMp() => Fallback(-1, 0, 0);

        public static string aMq() => Fallback(-1, 0, 0);

        public static string aMr() => Fallback(-1, 0, 0);

        public static string aMs() => Fallback(-1, 0, 0);

        public static string aMu() => Fallback(-1, 0, 0);

        public static string aMv() => Fallback(-1, 0, 0);

        public static string aaA() => Fallback(-1, 0, 0);

        public static string aaB() => Fallback(-1, 0, 0);

        public static string aaa() => Fallback(-1, 0, 0);

        public static string abT() => Fallback(-1, 0, 0);

        public static string abb() => Fallback(-1, 0, 0);

        public static string abs() => Fallback(-1, 0, 0);

        public static string aeJ() => Fallback(-1, 0, 0);

        public static string aeK() => Fallback(-1, 0, 0);

        public static string aej() => Fallback(-1, 0, 0);

        public static string aek() => Fallback(-1, 0, 0);

        public static string agC() => Fallback(-1, 0, 0);

        public static string agY() => Fallback(-1, 0, 0);

        public static string agZ() => Fallback(-1, 0, 0);

        public static string agy() => Fallback(-1, 0, 0);

        public static string agz() => Fallback(-1, 0, 0);

        public static string aim() => Fallback(-1, 0, 0);

        public static string ajQ() => Fallback(-1, 0, 0);

        public static string ajR() => Fallback(-1, 0, 0);

        public static string ajS() => Fallback(-1, 0, 0);

        public static string ajT() => Fallback(-1, 0, 0);

        public static string ajU() => Fallback(-1, 0, 0);

        public static string ajV() => Fallback(-1, 0, 0);

        public static string ajW() => Fallback(-1, 0, 0);

        public static string ajX() => Fallback(-1, 0, 0);

        public static string ajY() => Fallback(-1, 0, 0);

        public static string ajZ() => Fallback(-1, 0, 0);

        public static string ajq() => Fallback(-1, 0, 0);

        public static string ajr() => Fallback(-1, 0, 0);

        public static string ajs() => Fallback(-1, 0, 0);

        public static string ajt() => Fallback(-1, 0, 0);

        public static string aju() => Fallback(-1, 0, 0);

        public static string ajv() => Fallback(-1, 0, 0);

        public static string ajw() => Fallback(-1, 0, 0);

        public static string ajx() => Fallback(-1, 0, 0);

        public static string ajy() => Fallback(-1, 0, 0);

        public static string ajz() => Fallback(-1, 0, 0);

        public static string alA() => Fallback(-1, 0, 0);

        public static string alB() => Fallback(-1, 0, 0);

        public static string alC() => Fallback(-1, 0, 0);

        public static string alD() => Fallback(-1, 0, 0);

        public static string alE() => Fallback(-1, 0, 0);

        public static string alF() => Fallback(-1, 0, 0);

        public static string alW() => Fallback(-1, 0, 0);

        public static string alX() => Fallback(-1, 0, 0);

        public static string alY() => Fallback(-1, 0, 0);

        public static string alZ() => Fallback(-1, 0, 0);

        public static string ala() => Fallback(-1, 0, 0);

        public static string alb() => Fallback(-1, 0, 0);

        public static string alc() => Fallback(-1, 0, 0);

        public static string ald() => Fallback(-1, 0, 0);

        public static string ale() => Fallback(-1, 0, 0);

        public static string alf() => Fallback(-1, 0, 0);

        public static string alv() => Fallback(-1, 0, 0);

        public static string alw() => Fallback(-1, 0, 0);

        public static string alx() => Fallback(-1, 0, 0);

        public static string aly() => Fallback(-1, 0, 0);

        public static string alz() => Fallback(-1, 0, 0);

        public static string am() => Fallback(-1, 0, 0);

        public static string amC() => Fallback(-1, 0, 0);

        public static string amD() => Fallback(-1, 0, 0);

        public static string amE() => Fallback(-1, 0, 0);

        public static string amF() => Fallback(-1, 0, 0);

        public static string amH() => Fallback(-1, 0, 0);

        public static string amI() => Fallback(-1, 0, 0);

        public static string amc() => Fallback(-1, 0, 0);

        public static string amd() => Fallback(-1, 0, 0);

        public static string ame() => Fallback(-1, 0, 0);

        public static string amh() => Fallback(-1, 0, 0);

        public static string an() => Fallback(-1, 0, 0);

        public static string bY() => Fallback(-1, 0, 0);

        public static string bZ() => Fallback(-1, 0, 0);

        public static string bz() => Fallback(-1, 0, 0);

        /// <summary>
        /// c is a separate member from C at the top. C# names are case-sensitive, so a caller that
        /// writes the wrong case reaches the other accessor or fails to compile.
        /// </summary>
        public static string c() => Fallback(-1, 0, 0);

        public static string cI() => Fallback(-1, 0, 0);

        public static string ce() => Fallback(-1, 0, 0);

        public static string dA() => Fallback(-1, 0, 0);

        public static string dB() => Fallback(-1, 0, 0);

        public static string dG() => Fallback(-1, 0, 0);

        public static string dI() => Fallback(-1, 0, 0);

        public static string dl() => Fallback(-1, 0, 0);

        public static string eW() => Fallback(-1, 0, 0);

        public static string eX() => Fallback(-1, 0, 0);

        public static string eY() => Fallback(-1, 0, 0);

        public static string eZ() => Fallback(-1, 0, 0);

        public static string ew() => Fallback(-1, 0, 0);

        public static string ex() => Fallback(-1, 0, 0);

        public static string ey() => Fallback(-1, 0, 0);

        public static string ez() => Fallback(-1, 0, 0);

        public static string fF() => Fallback(-1, 0, 0);

        public static string fG() => Fallback(-1, 0, 0);

        public static string fH() => Fallback(-1, 0, 0);

        public static string fI() => Fallback(-1, 0, 0);

        public static string fJ() => Fallback(-1, 0, 0);

        public static string fK() => Fallback(-1, 0, 0);

        public static string fL() => Fallback(-1, 0, 0);

        public static string fM() => Fallback(-1, 0, 0);

        public static string fN() => Fallback(-1, 0, 0);

        public static string fO() => Fallback(-1, 0, 0);

        public static string fP() => Fallback(-1, 0, 0);

        public static string fQ() => Fallback(-1, 0, 0);

        public static string fR() => Fallback(-1, 0, 0);

        public static string fV() => Fallback(-1, 0, 0);

        public static string ff() => Fallback(-1, 0, 0);

        public static string fg() => Fallback(-1, 0, 0);

        public static string fh() => Fallback(-1, 0, 0);

        public static string fi() => Fallback(-1, 0, 0);

        public static string fj() => Fallback(-1, 0, 0);

        public static string fk() => Fallback(-1, 0, 0);

        public static string fl() => Fallback(-1, 0, 0);

        public static string fm() => Fallback(-1, 0, 0);

        public static string fn() => Fallback(-1, 0, 0);

        public static string fo() => Fallback(-1, 0, 0);

        public static string fp() => Fallback(-1, 0, 0);

        public static string fq() => Fallback(-1, 0, 0);

        public static string fr() => Fallback(-1, 0, 0);

        public static string fu() => Fallback(-1, 0, 0);

        public static string fv() => Fallback(-1, 0, 0);

        public static string g() => Fallback(-1, 0, 0);

        public static string gG() => Fallback(-1, 0, 0);

        public static string gK() => Fallback(-1, 0, 0);

        public static string gP() => Fallback(-1, 0, 0);

        public static string gQ() => Fallback(-1, 0, 0);

        public static string gR() => Fallback(-1, 0, 0);

        public static string gS() => Fallback(-1, 0, 0);

        public static string gT() => Fallback(-1, 0, 0);

        public static string gU() => Fallback(-1, 0, 0);

        public static string gV() => Fallback(-1, 0, 0);

        public static string gW() => Fallback(-1, 0, 0);

        public static string gX() => Fallback(-1, 0, 0);

        public static string gY() => Fallback(-1, 0, 0);

        public static string gg() => Fallback(-1, 0, 0);

        public static string gk() => Fallback(-1, 0, 0);

        public static string go() => Fallback(-1, 0, 0);

        public static string gp() => Fallback(-1, 0, 0);

        public static string gq() => Fallback(-1, 0, 0);

        public static string gr() => Fallback(-1, 0, 0);

        public static string gs() => Fallback(-1, 0, 0);

        public static string gt() => Fallback(-1, 0, 0);

        public static string gu() => Fallback(-1, 0, 0);

        public static string gv() => Fallback(-1, 0, 0);

        public static string gw() => Fallback(-1, 0, 0);

        public static string gx() => Fallback(-1, 0, 0);

        public static string hF() => Fallback(-1, 0, 0);

        public static string hG() => Fallback(-1, 0, 0);

        public static string hH() => Fallback(-1, 0, 0);

        public static string hI() => Fallback(-1, 0, 0);

        public static string hJ() => Fallback(-1, 0, 0);

        public static string hO() => Fallback(-1, 0, 0);

        public static string hP() => Fallback(-1, 0, 0);

        public static string hQ() => Fallback(-1, 0, 0);

        public static string hR() => Fallback(-1, 0, 0);

        public static string hS() => Fallback(-1, 0, 0);

        public static string hT() => Fallback(-1, 0, 0);

        public static string hU() => Fallback(-1, 0, 0);

        public static string hV() => Fallback(-1, 0, 0);

        public static string hW() => Fallback(-1, 0, 0);

        public static string hX() => Fallback(-1, 0, 0);

        public static string he() => Fallback(-1, 0, 0);

        public static string hf() => Fallback(-1, 0, 0);

        public static string hg() => Fallback(-1, 0, 0);

        public static string hh() => Fallback(-1, 0, 0);

        public static string hi() => Fallback(-1, 0, 0);

        public static string ho() => Fallback(-1, 0, 0);

        public static string hp() => Fallback(-1, 0, 0);

        public static string hq() => Fallback(-1, 0, 0);

        public static string hr() => Fallback(-1, 0, 0);

        public static string hs() => Fallback(-1, 0, 0);

        public static string ht() => Fallback(-1, 0, 0);

        public static string hu() => Fallback(-1, 0, 0);

        public static string hv() => Fallback(-1, 0, 0);

        public static string hw() => Fallback(-1, 0, 0);

        public static string iY() => Fallback(-1, 0, 0);

        public static string iZ() => Fallback(-1, 0, 0);

        public static string ix() => Fallback(-1, 0, 0);

        public static string iy() => Fallback(-1, 0, 0);

        public static string iz() => Fallback(-1, 0, 0);

        public static string jb() => Fallback(-1, 0, 0);

        public static string lV() => Fallback(-1, 0, 0);

        public static string mK() => Fallback(-1, 0, 0);

        public static string mL() => Fallback(-1, 0, 0);

        public static string mM() => Fallback(-1, 0, 0);

        public static string mN() => Fallback(-1, 0, 0);

        public static string mO() => Fallback(-1, 0, 0);

        public static string mP() => Fallback(-1, 0, 0);

        public static string mQ() => Fallback(-1, 0, 0);

        public static string mR() => Fallback(-1, 0, 0);

        public static string mS() => Fallback(-1, 0, 0);

        public static string mT() => Fallback(-1, 0, 0);

        public static string mU() => Fallback(-1, 0, 0);

        public static string mV() => Fallback(-1, 0, 0);

        public static string mW() => Fallback(-1, 0, 0);

        public static string mX() => Fallback(-1, 0, 0);

        public static string mY() => Fallback(-1, 0, 0);

        public static string mZ() => Fallback(-1, 0, 0);

        public static string mj() => Fallback(-1, 0, 0);

        public static string mk() => Fallback(-1, 0, 0);

        public static string ml() => Fallback(-1, 0, 0);

        public static string mm() => Fallback(-1, 0, 0);

        public static string mn() => Fallback(-1, 0, 0);

        public static string mo() => Fallback(-1, 0, 0);

        public static string mp() => Fallback(-1, 0, 0);

        public static string mq() => Fallback(-1, 0, 0);

        public static string mr() => Fallback(-1, 0, 0);

        public static string ms() => Fallback(-1, 0, 0);

        public static string mt() => Fallback(-1, 0, 0);

        public static string mu() => Fallback(-1, 0, 0);

        public static string mv() => Fallback(-1, 0, 0);

        public static string mw() => Fallback(-1, 0, 0);

        public static string mx() => Fallback(-1, 0, 0);

        public static string my() => Fallback(-1, 0, 0);

        public static string mz() => Fallback(-1, 0, 0);

        public static string nE() => Fallback(-1, 0, 0);

        public static string po() => Fallback(-1, 0, 0);

        public static string rG() => Fallback(-1, 0, 0);

        public static string rJ() => Fallback(-1, 0, 0);

        public static string rK() => Fallback(-1, 0, 0);

        public static string rL() => Fallback(-1, 0, 0);

        public static string rM() => Fallback(-1, 0, 0);

        public static string rN() => Fallback(-1, 0, 0);

        public static string rO() => Fallback(-1, 0, 0);

        public static string rP() => Fallback(-1, 0, 0);

        public static string rQ() => Fallback(-1, 0, 0);

        public static string rR() => Fallback(-1, 0, 0);

        public static string rS() => Fallback(-1, 0, 0);

        public static string rT() => Fallback(-1, 0, 0);

        public static string rU() => Fallback(-1, 0, 0);

        public static string rV() => Fallback(-1, 0, 0);

        public static string rW() => Fallback(-1, 0, 0);

        public static string rX() => Fallback(-1, 0, 0);

        public static string rY() => Fallback(-1, 0, 0);

        public static string rZ() => Fallback(-1, 0, 0);

        public static string rf() => Fallback(-1, 0, 0);

        public static string rg() => Fallback(-1, 0, 0);

        public static string rj() => Fallback(-1, 0, 0);

        public static string rk() => Fallback(-1, 0, 0);

        public static string rl() => Fallback(-1, 0, 0);

        public static string rm() => Fallback(-1, 0, 0);

        public static string rn() => Fallback(-1, 0, 0);

        public static string ro() => Fallback(-1, 0, 0);

        public static string rp() => Fallback(-1, 0, 0);

        public static string rq() => Fallback(-1, 0, 0);

        public static string rr() => Fallback(-1, 0, 0);

        public static string rs() => Fallback(-1, 0, 0);

        public static string rt() => Fallback(-1, 0, 0);

        public static string ru() => Fallback(-1, 0, 0);

        public static string rv() => Fallback(-1, 0, 0);

        public static string rw() => Fallback(-1, 0, 0);

        public static string rx() => Fallback(-1, 0, 0);

        public static string ry() => Fallback(-1, 0, 0);

        public static string rz() => Fallback(-1, 0, 0);

        public static string s() => Fallback(-1, 0, 0);

        public static string sB() => Fallback(-1, 0, 0);

        public static string sC() => Fallback(-1, 0, 0);

        public static string sD() => Fallback(-1, 0, 0);

        public static string sE() => Fallback(-1, 0, 0);

        public static string sF() => Fallback(-1, 0, 0);

        public static string sG() => Fallback(-1, 0, 0);

        public static string sH() => Fallback(-1, 0, 0);

        public static string sJ() => Fallback(-1, 0, 0);

        public static string sK() => Fallback(-1, 0, 0);

        public static string sb() => Fallback(-1, 0, 0);

        public static string sc() => Fallback(-1, 0, 0);

        public static string sd() => Fallback(-1, 0, 0);

        public static string se() => Fallback(-1, 0, 0);

        public static string sf() => Fallback(-1, 0, 0);

        public static string sg() => Fallback(-1, 0, 0);

        public static string sh() => Fallback(-1, 0, 0);

        public static string sj() => Fallback(-1, 0, 0);

        public static string sk() => Fallback(-1, 0, 0);

        /// <summary>
        /// t and T are likewise separate accessors that differ only in case.
        /// </summary>
        public static string t() => Fallback(-1, 0, 0);

        public static string uN() => Fallback(-1, 0, 0);

        public static string uO() => Fallback(-1, 0, 0);

        public static string uP() => Fallback(-1, 0, 0);

        public static string uQ() => Fallback(-1, 0, 0);

        public static string uR() => Fallback(-1, 0, 0);

        public static string uS() => Fallback(-1, 0, 0);

        public static string uT() => Fallback(-1, 0, 0);

        public static string uU() => Fallback(-1, 0, 0);

        public static string uo() => Fallback(-1, 0, 0);

        public static string uq() => Fallback(-1, 0, 0);

        public static string ur() => Fallback(-1, 0, 0);

        public static string us() => Fallback(-1, 0, 0);

        public static string ut() => Fallback(-1, 0, 0);

        public static string yA() => Fallback(-1, 0, 0);

        public static string yB() => Fallback(-1, 0, 0);

        public static string yC() => Fallback(-1, 0, 0);

        public static string yD() => Fallback(-1, 0, 0);

        public static string yE() => Fallback(-1, 0, 0);

        public static string yF() => Fallback(-1, 0, 0);

        public static string yG() => Fallback(-1, 0, 0);

        public static string yN() => Fallback(-1, 0, 0);

        public static string yO() => Fallback(-1, 0, 0);

        public static string ya() => Fallback(-1, 0, 0);

        public static string yb() => Fallback(-1, 0, 0);

        public static string yc() => Fallback(-1, 0, 0);

        public static string yd() => Fallback(-1, 0, 0);

        public static string ye() => Fallback(-1, 0, 0);

        public static string yf() => Fallback(-1, 0, 0);

        public static string yn() => Fallback(-1, 0, 0);

        public static string yo() => Fallback(-1, 0, 0);

        /// <summary>
        /// These accessors are reached from outside as bol.X followed by the name. A nested class
        /// sees its enclosing class's members, so Fallback resolves here the same way it does in
        /// the outer class.
        /// </summary>
        internal static class X
        {
            public static string CA() => Fallback(-1, 0, 0);

            public static string CB() => Fallback(-1, 0, 0);

            public static string CC() => Fallback(-1, 0, 0);

            public static string CD() => Fallback(-1, 0, 0);

            public static string CE() => Fallback(-1, 0, 0);

            public static string Ca() => Fallback(-1, 0, 0);

            public static string Cb() => Fallback(-1, 0, 0);

            public static string Cc() => Fallback(-1, 0, 0);

            public static string Cd() => Fallback(-1, 0, 0);

            public static string Ce() => Fallback(-1, 0, 0);

            public static string Hy() => Fallback(-1, 0, 0);

            /// <summary>
            /// Inside X, an unqualified U, aG, bY, bZ, bz or g means X's own member, which hides
            /// bol's accessor of the same name. Code in X must write bol.U and so on to reach the
            /// outer ones.
            /// </summary>
            public static string U() => Fallback(-1, 0, 0);

            public static string XJ() => Fallback(-1, 0, 0);

            public static string Xj() => Fallback(-1, 0, 0);

            public static string aG() => Fallback(-1, 0, 0);

            public static string aeO() => Fallback(-1, 0, 0);

            public static string aen() => Fallback(-1, 0, 0);

            public static string aeo() => Fallback(-1, 0, 0);

            public static string ag() => Fallback(-1, 0, 0);

            public static string ay() => Fallback(-1, 0, 0);

            public static string bO() => Fallback(-1, 0, 0);

            public static string bP() => Fallback(-1, 0, 0);

            public static string bQ() => Fallback(-1, 0, 0);

            public static string bR() => Fallback(-1, 0, 0);

            public static string bS() => Fallback(-1, 0, 0);

            public static string bT() => Fallback(-1, 0, 0);

            public static string bU() => Fallback(-1, 0, 0);

            public static string bV() => Fallback(-1, 0, 0);

            public static string bW() => Fallback(-1, 0, 0);

            public static string bX() => Fallback(-1, 0, 0);

            public static string bY() => Fallback(-1, 0, 0);

            public static string bZ() => Fallback(-1, 0, 0);

            public static string bo() => Fallback(-1, 0, 0);

            public static string bp() => Fallback(-1, 0, 0);

            public static string bq() => Fallback(-1, 0, 0);

            public static string br() => Fallback(-1, 0, 0);

            public static string bs() => Fallback(-1, 0, 0);

            public static string bt() => Fallback(-1, 0, 0);

            public static string bu() => Fallback(-1, 0, 0);

            public static string bv() => Fallback(-1, 0, 0);

            public static string bw() => Fallback(-1, 0, 0);

            public static string bx() => Fallback(-1, 0, 0);

            public static string by() => Fallback(-1, 0, 0);

            public static string bz() => Fallback(-1, 0, 0);

            /// <summary>
            /// Like U above, this g is a different member from bol.g. Callers choose between the
            /// two only by writing bol.g or bol.X.g.
            /// </summary>
            public static string g() => Fallback(-1, 0, 0);
        }
    }
}
