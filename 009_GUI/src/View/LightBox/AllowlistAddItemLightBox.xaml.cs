/*
 * Loads the XAML layout of an allowlist add-item view.
 */
using System.Windows.Controls;

namespace GUI.View.LightBox;

public partial class AllowListAddItemLightBox : UserControl
{
    public AllowListAddItemLightBox()
    {
        InitializeComponent();
    }
}
