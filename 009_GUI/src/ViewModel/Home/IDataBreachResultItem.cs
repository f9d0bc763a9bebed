/*
 * Breach result row that carries the DataBreachInfo message it displays.
 */
using Ipc.Protos.DataBreach;

namespace GUI.ViewModel.Home;

public interface IDataBreachResultItem : IDataBreachResultBase
{
    DataBreachInfo BreachItem { get; }
}
