/*
 * A banner that displays one string. The constructor binds the inner Border's subtree to Text
 * through its DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace GUI.Controls;

public partial class WarningBanner : UserControl
{
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(nameof(Text),
            typeof(string),
            typeof(WarningBanner),
            new PropertyMetadata(null));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public WarningBanner()
    {
        InitializeComponent();

        // This is set on Border, not on the control, so bindings a parent places on WarningBanner
        // still resolve against the parent's data.
        Border.DataContext = this;
    }
}
