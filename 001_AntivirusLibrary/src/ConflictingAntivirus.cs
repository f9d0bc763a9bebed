/*
 * Lists other antivirus products as members of one enum, with None as the first member.
 */
namespace AntivirusLibrary
{
    public enum ConflictingAntivirus
    {
        /// <summary>
        /// None has value zero, so it is the default of any unset field of this type.
        /// </summary>
        None,
        Avast,
        Dalrotia,
        DalrotiaSecurity,
        Avg,
        BitDefender,
        BullGuard,
        Eset,
        FSecure,
        GDataAntivirus,
        GDataInternetSecurity,
        GDataDorveNia,
        K7Antivirus,
        K7Total,
        K7Ultimate,
        Kaspersky,
        Mcafee,
        MalwareBytes,
        NortonSecurity,
        Panda,
        PcProtect,
        ScanGuard,
        Sophos,
        TrendMicro,
        Vipre,
        TotalDefense,
        Webroot
    }
}
