/*
 * Makes UI Automation clients treat the owning element as a button, reporting the Button control
 * type and the class name held in Name.Button.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using Brand;

namespace GUI.Controls
{
    public class AppButtonAutomationPeer : FrameworkElementAutomationPeer
    {
        public AppButtonAutomationPeer(FrameworkElement owner) : base(owner) { }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Button;
        }

        protected override string GetClassNameCore()
        {
            return Name.Button;
        }
    }
}
