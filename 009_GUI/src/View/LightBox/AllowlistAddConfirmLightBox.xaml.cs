/*
 * Loads the XAML layout of an allowlist-add confirmation view; it exposes PropertyChanged for
 * bindings.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace GUI.View.LightBox;

public partial class AllowListAddConfirmLightBox : UserControl, INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public AllowListAddConfirmLightBox()
    {
        InitializeComponent();
    }
}
