namespace MibeRex.Common
{
    /// <summary>
    /// Represents the types of archives supported by the scanner.
    /// </summary>
    public enum ArchiveTypes
    {
        /// <summary>
        /// Portable Document Format (PDF).
        /// </summary>
        Pdf = 1,

        /// <summary>
        /// Compiled HTML Help (CHM).
        /// </summary>
        Chm = 2,

        /// <summary>
        /// Roshal Archive (RAR).
        /// </summary>
        Rar = 3,

        /// <summary>
        /// ZIP.
        /// </summary>
        Zip = 4,

        /// <summary>
        /// CAB.
        /// </summary>
        Cab = 5,

        /// <summary>
        /// GZ.
        /// </summary>
        Gz = 6,

        /// <summary>
        /// 7-Zip.
        /// </summary>
        SevenZip = 7,

        /// <summary>
        /// Java Archive (JAR).
        /// </summary>
        Jar = 8,

        /// <summary>
        /// RAR with self-extracting capabilities.
        /// </summary>
        RarSfx = 9,

        /// <summary>
        /// TAR.
        /// </summary>
        Tar = 10,

        /// <summary>
        /// ACE.
        /// </summary>
        Ace = 11,

        /// <summary>
        /// Nullsoft Scriptable Install System (NSIS).
        /// </summary>
        Nsis = 12,

        /// <summary>
        /// Archive Robot (ARJ).
        /// </summary>
        Arj = 13,

        /// <summary>
        /// AutoIt.
        /// </summary>
        AutoIt = 14,

        /// <summary>
        /// Inno Setup.
        /// </summary>
        Innosetup = 15,

        /// <summary>
        /// ISO image.
        /// </summary>
        Iso = 16,
    }
}
