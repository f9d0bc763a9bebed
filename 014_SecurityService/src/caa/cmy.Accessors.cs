namespace caa;

internal partial class cmy
{
    // The accessors the code calls that the first commit's parts of this class do not hold. Their
    // slots and byte ranges are unknown, so each goes straight to the fallback, which gives "".
    public static string BN() => eub(-1, 0, 0);

    /// <summary>
    /// These pass -1, which is no valid eua index, and skip the cache lookup the CkeToClo accessors
    /// make. A start and length of 0 keep them out of that offset chain, so adding or removing one
    /// here moves no other start.
    /// </summary>
    public static string Bw() => eub(-1, 0, 0);

    public static string CdP() => eub(-1, 0, 0);

    public static string Cdo() => eub(-1, 0, 0);

    public static string CeF() => eub(-1, 0, 0);

    public static string CeG() => eub(-1, 0, 0);

    public static string CeH() => eub(-1, 0, 0);

    public static string CeI() => eub(-1, 0, 0);

    public static string Cef() => eub(-1, 0, 0);

    public static string Ceg() => eub(-1, 0, 0);

    public static string Ceh() => eub(-1, 0, 0);

    public static string CiH() => eub(-1, 0, 0);

    public static string Cq() => eub(-1, 0, 0);

    public static string J() => eub(-1, 0, 0);

    public static string cd() => eub(-1, 0, 0);

    public static string dL() => eub(-1, 0, 0);

    public static string dM() => eub(-1, 0, 0);

    public static string dN() => eub(-1, 0, 0);

    public static string dO() => eub(-1, 0, 0);

    public static string dP() => eub(-1, 0, 0);

    public static string dQ() => eub(-1, 0, 0);

    public static string dR() => eub(-1, 0, 0);

    public static string dS() => eub(-1, 0, 0);

    public static string dT() => eub(-1, 0, 0);

    public static string dU() => eub(-1, 0, 0);

    public static string dV() => eub(-1, 0, 0);

    public static string dW() => eub(-1, 0, 0);

    public static string dX() => eub(-1, 0, 0);

    public static string dY() => eub(-1, 0, 0);

    public static string dl() => eub(-1, 0, 0);

    public static string dm() => eub(-1, 0, 0);

    public static string dn() => eub(-1, 0, 0);

    /// <summary>
    /// The @ lets the keyword do serve as a method name. Callers write cmy.@do().
    /// </summary>
    public static string @do() => eub(-1, 0, 0);

    public static string dp() => eub(-1, 0, 0);

    public static string dq() => eub(-1, 0, 0);

    public static string dr() => eub(-1, 0, 0);

    public static string ds() => eub(-1, 0, 0);

    public static string dt() => eub(-1, 0, 0);

    public static string du() => eub(-1, 0, 0);

    public static string dv() => eub(-1, 0, 0);

    public static string dw() => eub(-1, 0, 0);

    public static string dx() => eub(-1, 0, 0);

    public static string dy() => eub(-1, 0, 0);
}
