namespace SecurityService
{
    /// <summary>
    /// The marker an older settings file writes for a value that is not set.
    /// </summary>
    internal static class ExceptionHandling
    {
        public const string Nothing = "Nothing";
    }

    /// <summary>
    /// File names of the settings the previous app version kept in its data folder.
    /// </summary>
    internal static class JDatFileName
    {
        public const string DefaultJdat = "default.jdat";
        public const string ApiCredentials = "apicredentials.jdat";
    }

    /// <summary>
    /// Extensions (upper case, no dot) of the file kinds the smart scan sets are built from.
    /// </summary>
    internal static class FileExtensions
    {
        public static readonly string[] Executables =
        [
            "EXE", "DLL", "SYS", "SCR", "COM", "CPL", "OCX", "DRV", "MSI", "MSP", "BAT", "CMD", "PS1", "VBS", "VBE",
            "JS", "JSE", "WSF", "WSH", "HTA", "LNK", "PIF", "JAR", "APPX", "MSIX",
        ];

        public static readonly string[] Documents =
        [
            "DOC", "DOCX", "DOCM", "DOT", "DOTM", "XLS", "XLSX", "XLSM", "XLT", "XLTM", "PPT", "PPTX", "PPTM",
            "PDF", "RTF", "ODT", "ODS", "ODP", "HTM", "HTML",
        ];

        public static readonly string[] Archives =
        [
            "ZIP", "RAR", "7Z", "CAB", "ISO", "GZ", "TAR", "BZ2", "XZ", "ARJ", "LZH",
        ];
    }
}

namespace SecurityService
{
    /// <summary>
    /// Keys of the add-ons the service looks up by name.
    /// </summary>
    internal static class KnownAddon
    {
        public const string IdentityProtect = DorveNia.Api.PlanCodes.IdProtect;
    }
}
