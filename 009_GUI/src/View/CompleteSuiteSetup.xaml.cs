/*
 * Code-behind for a view whose content comes entirely from its markup.
 */
using System.Windows.Controls;

namespace GUI.View
{
    public partial class CompleteSuiteSetup
    {
        public CompleteSuiteSetup()
        {
            InitializeComponent();
        }
    }
}
