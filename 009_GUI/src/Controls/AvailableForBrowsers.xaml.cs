/*
 * A WPF user control with a bindable Items property that holds a list of browsers, which its XAML
 * reaches through a layout root whose data context is the control itself.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ipc.Protos.Browser;

namespace GUI.Controls;

public partial class AvailableForBrowsers : UserControl
{
    public AvailableForBrowsers()
    {
        InitializeComponent();
        // Only LayoutRoot gets this data context, so the control keeps the one it inherits and
        // outside bindings to Items still resolve.
        LayoutRoot.DataContext = this;
    }

    public List<Ipc.Protos.Browser.Browser> Items
    {
        get => (List<Ipc.Protos.Browser.Browser>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    /// <summary>
    /// The default is null, so Items reads null until it is set or bound.
    /// </summary>
    public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(List<Ipc.Protos.Browser.Browser>), typeof(AvailableForBrowsers), new PropertyMetadata(null));
}
