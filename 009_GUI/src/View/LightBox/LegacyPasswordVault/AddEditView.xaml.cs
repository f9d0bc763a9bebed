/*
 * Add and edit view for a legacy vault entry, bound to the view model passed to its constructor.
 * While the view is loaded, it listens for password changes on the view model and re-runs strength
 * analysis on each change. It also refreshes the analysis text when the locale changes. It
 * swallows the first key-up that arrives after the view becomes visible.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GUI.ViewModel.LightBox;
using Utilizr.Extensions;
using Utilizr.Globalisation;

namespace GUI.View.LightBox.LegacyPasswordVault
{
    public partial class AddEditView : UserControl
    {
        private readonly PasswordLegacyVaultAddEditViewModel _vm;
        /// <summary>
        /// True while the next key-up should be swallowed. It is set from visibility and cleared
        /// after one key-up is handled.
        /// </summary>
        private bool _suppressKeyEvent;

        public AddEditView(PasswordLegacyVaultAddEditViewModel vm)
        {
            // Set before any event is wired, so the first key-up is suppressed even before a
            // visibility change occurs.
            this._suppressKeyEvent = true;
            InitializeComponent();
            this.DataContext = this._vm = vm;
            this.Loaded += this.AddEditView_Loaded;
            this.Unloaded += this.AddEditView_Unloaded;
            this.PreviewKeyUp += this.AddEditView_PreviewKeyUp;
            this.IsVisibleChanged += this.AddEditView_IsVisibleChanged;
        }

        private void AddEditView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Becoming visible arms suppression again. Becoming hidden disarms it, so no key is
            // swallowed while the view is hidden.
            this._suppressKeyEvent = (bool)e.NewValue;
        }

        private void AddEditView_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only one key-up is handled per arming. Later keys pass through until the view
            // becomes visible again.
            if (this._suppressKeyEvent)
            {
                this._suppressKeyEvent = false;
                e.Handled = true;
            }
        }

        private void AddEditView_Loaded(object sender, RoutedEventArgs e)
        {
            this._vm.PasswordChanged += this.Vm_PasswordChanged;
            // Analyses the current value when the view loads. A null Password passes null to
            // Analyse.
            this.PasswordAnalysis.Analyse(this._vm.Password?.ToUnsecureString());
            L.LocaleChanged += this.LocaleChanged;
        }

        private void AddEditView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing both handlers matters because L.LocaleChanged is static, and a handler left
            // attached would keep this view referenced after unload.
            this._vm.PasswordChanged -= this.Vm_PasswordChanged;
            L.LocaleChanged -= this.LocaleChanged;
        }

        private void Vm_PasswordChanged(object sender, EventArgs e)
        {
            this.PasswordAnalysis.Analyse(this._vm.Password?.ToUnsecureString());
        }

        private void LocaleChanged(object s, EventArgs e)
        {
            this.PasswordAnalysis.InvalidateLocale();
        }
    }
}
