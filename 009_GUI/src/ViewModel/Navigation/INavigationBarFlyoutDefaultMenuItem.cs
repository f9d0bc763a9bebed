/*
 * Default flyout item: translatable text and a command for the Enter key.
 */
using System.Windows.Input;
using Utilizr.Globalisation;

namespace GUI.ViewModel.Navigation;

public interface INavigationBarFlyoutDefaultMenuItem : INavigationBarFlyoutMenuItem
{
    ITranslatable Text { get; }
    ICommand EnterKeyPressedCommand { get; }
}
