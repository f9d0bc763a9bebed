/*
 * A sub-header row shaped like the new-results one; Text gives SubHeader's current translation, or
 * an empty string when it is null.
 */
using System.Diagnostics;
using Utilizr.Globalisation;

namespace GUI.ViewModel.Home
{
    [DebuggerDisplay("TimeStamp={" + nameof(Timestamp) + "}, SubHeader={" + nameof(SubHeader) + ".English}")]
    public class DataBreachResultSubHeaderPrevious : IDataBreachResultBase
    {
        public long Timestamp { get; set; }
        public ITranslatable SubHeader { get; set; }

        public string Text => SubHeader?.Translation ?? string.Empty;
    }
}
