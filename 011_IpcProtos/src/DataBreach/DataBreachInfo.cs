using System;
using System.Linq;
using Utilizr.Globalisation;

namespace Ipc.Protos.DataBreach
{
    /// <summary>
    /// The texts the app shows for a breach. They are rebuilt on every read, so a language change
    /// needs nothing but the change notifications of the views.
    /// </summary>
    public sealed partial class DataBreachInfo
    {
        private const string EmailAddressesDataClass = "Email addresses";
        private const string DataDumpBreachType = "DataDump";

        /// <summary>True when e-mail addresses are the only data exposed.</summary>
        public bool IsEmailOnly => DataClasses.Count == 1 && string.Equals(DataClasses[0], EmailAddressesDataClass, StringComparison.OrdinalIgnoreCase);

        /// <summary>A collection of data found dumped somewhere, not a breach of one site.</summary>
        public bool IsDataDump => string.Equals(BreachType, DataDumpBreachType, StringComparison.OrdinalIgnoreCase);

        public int AddedYear => DateTimeOffset.FromUnixTimeSeconds(AddedDateTimestamp).UtcDateTime.Year;

        public ITranslatable CompromisedHeader => L._I("Compromised data");

        public ITranslatable ActionHeader => L._I("What you should do");

        /// <summary>The exposed data classes, one per line.</summary>
        public string CompromisedDataClassesText => string.Join(Environment.NewLine, DataClasses.Select(c => "• " + c));

        public ITranslatable BreachOverviewText => L._I("{0} was breached on {1}, exposing {2} accounts.", () => L.Args(
            Title,
            DateTimeOffset.FromUnixTimeSeconds(BreachDateTimestamp).UtcDateTime.ToString("d", L.CurrentLanguageCulture),
            PwnCount));

        public ITranslatable ActionNeededText => HasPasswords
            ? L._I("Change your password for {0} and for every site where you used the same password.", () => L.Args(Title))
            : L._I("Be wary of e-mails that refer to {0}; they may be phishing attempts.", () => L.Args(Title));

        /// <summary>The texts are built on read, so there is nothing cached to drop.</summary>
        public void InvalidateLocale()
        {
        }
    }
}
