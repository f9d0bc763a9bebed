
/*
 * Breach result row that adds a settable header string to the shared timestamp and text.
 */
namespace GUI.ViewModel.Home;

public interface IDataBreachResultHeader : IDataBreachResultBase
{
    string Header { get; set; }
}
