/*
 * Header control whose image binds to this object for a fixed logo resource path. InvalidateTheme
 * raises a change notice for Logo so that bindings read it again after a theme switch, even though
 * the value itself never changes.
 */
using PropertyChanged;
using System.ComponentModel;
using System.Windows.Controls;

namespace GUI.View.Notifications
{
    /// <summary>
    /// Interaction logic for CustomHeader.xaml
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public partial class CustomHeader : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Logo { get; } = "LOGO_RESOURCE_PLACEHOLDER";

        public CustomHeader()
        {
            InitializeComponent();

            // Only the image element gets this object as its data context, so only its bindings
            // see Logo.
            image.DataContext = this;
        }

        public void InvalidateTheme()
        {
            OnPropertyChanged(nameof(Logo));
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
