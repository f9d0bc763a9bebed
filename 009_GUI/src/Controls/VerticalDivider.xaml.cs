/*
 * Only loads its XAML layout and adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace GUI.Controls;

public partial class VerticalDivider : UserControl
{
    public VerticalDivider()
    {
        InitializeComponent();
    }
}
