/*
 * Change-master-password view. The view model reads the three password boxes through delegates
 * assigned here and calls back into the view once the update succeeds. The view clears stale
 * validation errors each time it loads. It listens for locale changes only while loaded.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using GUI.ViewModel.LightBox;
using Utilizr.Extensions;
using Utilizr.Globalisation;

namespace GUI.View.LightBox.LegacyPasswordVault
{
    public partial class ChangePasswordView : UserControl
    {
        public ChangePasswordView(PasswordLegacyVaultChangeMasterPasswordViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;

            this.Loaded += (s, e) =>
            {
                // OldValidater may be null, so it is cleared conditionally. The other two
                // validators are cleared without a check.
                vm.NewValidater.ClearErrors();
                vm.OldValidater?.ClearErrors();
                vm.ConfirmValidater.ClearErrors();

                L.LocaleChanged += this.LocaleChanged;
            };

            this.Unloaded += (s, e) =>
            {
                L.LocaleChanged -= this.LocaleChanged;
            };

            // The view model pulls passwords on demand through these delegates. Each returns null
            // if the box or its password is null.
            vm.PwdOldDelegate = () => this.MasterPwdOld?.Password?.ToUnsecureString();
            vm.PwdNewDelegate = () => this.MasterPwdNew?.Password?.ToUnsecureString();
            vm.PwdConfirmDelegate = () => this.MasterPwdConfirm?.Password?.ToUnsecureString();
            // After a successful update, all three boxes are emptied and the strength analysis is
            // reset with null.
            vm.UpdatedSuccessfully = () =>
            {
                this.MasterPwdOld.Password = null;
                this.MasterPwdNew.Password = null;
                this.MasterPwdConfirm.Password = null;
                this.PwdAnalysis.Analyse(null);
            };
        }

        private void LocaleChanged(object s, EventArgs e)
        {
            InvalidateLocale();
        }

        /// <summary>
        /// Re-analyses the new password on each change to the new-password box.
        /// </summary>
        private void MasterPwdNew_PasswordChanged(object sender, EventArgs e)
        {
            PwdAnalysis.Analyse(MasterPwdNew.Password?.ToUnsecureString());
        }

        public void InvalidateLocale()
        {
            this.PwdAnalysis.InvalidateLocale();
        }
    }
}
