/*
 * Shared shape of breach result rows: a settable timestamp and display text.
 */
namespace GUI.ViewModel.Home;

public interface IDataBreachResultBase
{
    long Timestamp { get; set; }
    string Text { get; }
}
