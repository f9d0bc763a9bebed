using System.Windows;
using System.Windows.Automation;

namespace Utilizr.WPF.Attached
{
    /// <summary>
    /// Sets what a screen reader says for an element.
    /// </summary>
    public static class UIElementNarratorBehaviour
    {
        public static void SetNarratorDescription(UIElement element, string description)
        {
            element?.SetValue(AutomationProperties.NameProperty, description ?? string.Empty);
        }
    }
}
