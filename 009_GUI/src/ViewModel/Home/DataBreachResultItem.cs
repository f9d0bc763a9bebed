/*
 * A results-list row for one breach, with flags marking the first or last entry of its year. Text
 * is the breach title, or empty when no breach is set.
 */
using System.Diagnostics;
using Ipc.Protos.DataBreach;

namespace GUI.ViewModel.Home
{
    [DebuggerDisplay("TimeStamp={" + nameof(Timestamp) + "}, IsFirstForYear={" + nameof(IsFirstForYear) + "}, IsLastForYear={" + nameof(IsLastForYear) + "}")]
    public class DataBreachResultItem : IDataBreachResultItem
    {
        public long Timestamp { get; set; }
        public DataBreachInfo BreachItem { get; set; }
        public string Text => BreachItem?.Title ?? string.Empty;
        public bool IsFirstForYear { get; set; }
        public bool IsLastForYear { get; set; }
    }
}
