/*
 * Lets a view model respond to its window closing, returning a bool result.
 */
namespace GUI.ViewModel.Windows;

public interface IClosing
{
    bool OnClosing();
}
