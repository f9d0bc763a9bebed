/*
 * Loads the XAML layout of an allowlist-add failure view.
 */
using System.Windows.Controls;

namespace GUI.View.LightBox;

public partial class AllowListAddFailureLightBox : UserControl
{
    public AllowListAddFailureLightBox()
    {
        InitializeComponent();
    }
}
