/*
 * A header row in the results list holding a timestamp and heading text; Text gives an empty
 * string when Header is null.
 */
using System.Diagnostics;

namespace GUI.ViewModel.Home
{
    [DebuggerDisplay("TimeStamp={" + nameof(Timestamp) + "}, Header={" + nameof(Header) + "}")]
    public class DataBreachResultHeader : IDataBreachResultHeader
    {
        public long Timestamp { get; set; }
        public string Text => Header ?? string.Empty;

        public string Header { get; set; }
    }
}
