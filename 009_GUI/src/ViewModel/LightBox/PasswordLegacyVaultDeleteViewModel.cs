/*
 * Backs a confirmation light box for deleting an entry from the legacy password vault. The primary
 * button runs Delete: it sets IsDeleting to disable both buttons, deletes the entry on a worker
 * thread, then removes it from the vault list and closes the light box. The secondary button only
 * closes the box. On failure the error is logged and shown, and IsDeleting is reset so the user
 * can try again.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GUI.View.LightBox.LegacyPasswordVault;
using GUI.ViewModel.Home;
using GUI.Win.Model;
using PasswordManager;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.Extensions;
using Utilizr.Logging;

namespace GUI.ViewModel.LightBox
{
    public class PasswordLegacyVaultDeleteViewModel : ParentViewModel, ILightBoxHeaderViewModel, ILightBoxFooterViewModel
    {
        /// <summary>
        /// Both buttons stay disabled for the whole deletion; IsDeleting's setter raises this
        /// property as well.
        /// </summary>
        public bool LightBoxButtonsEnabled => !IsDeleting;
        public bool ShowLightBoxSecondaryButton => true;
        public bool IsDestructiveLightBoxButton => true;
        public bool IsNestedLightBox => false;
        
        public ITranslatable LightBoxHeaderText { get; } = L._(G.enterprisePasswordManager_legacyVault_confirmDelete);
        public ITranslatable LightBoxSubHeaderText { get; } = L._(G.enterprisePasswordManager_legacyVault_deleteExplain2);

        public ICommand LightBoxButtonCommand { get; }
        public ITranslatable LightBoxButtonText { get; } = L._(G.enterprisePasswordManager_legacyVault_confirmDelete);
        
        public ICommand LightBoxSecondaryButtonCommand { get; }
        public ITranslatable LightBoxSecondaryButtonText { get; } = L._(G.cancel);
        
        private bool _isDeleting;
        public bool IsDeleting
        {
            get => _isDeleting;
            set
            {
                if (_isDeleting == value) return;
                _isDeleting = value;
                OnPropertyChanged(nameof(IsDeleting));
                OnPropertyChanged(nameof(LightBoxButtonsEnabled));
            }
        }

        private readonly PasswordViewModel _passwordViewModel;
        public PasswordVaultListItem PasswordListItem { get; }
        
        public PasswordLegacyVaultDeleteViewModel(PasswordViewModel passwordViewModel, PasswordVaultListItem pwdListItem)
        {
            _passwordViewModel = passwordViewModel;
            PasswordListItem = pwdListItem;
            
            // The returned task is discarded; Delete catches its own exceptions.
            LightBoxButtonCommand = new RelayCommand(parameter => _ = Delete(parameter));
            LightBoxSecondaryButtonCommand = new RelayCommand(_passwordViewModel.CloseCurrentLightBox!);
        }
        
        public void InvalidateLocale()
        {
            OnPropertyChanged(new [] 
            { 
                nameof(LightBoxButtonText),
                nameof(LightBoxHeaderText),
                nameof(LightBoxSecondaryButtonText),
                nameof(LightBoxSubHeaderText), 
            });
        }
        
        private async Task Delete(object parameter = null)
        {
            try
            {
                // Checking and setting under one lock means a second click cannot start a second
                // deletion.
                lock (this)
                {
                    if (IsDeleting) return;
                    
                    IsDeleting = true;
                }

                // The auto-lock refresh and the delete run off the UI thread. ConfigureAwait(true)
                // resumes on the captured context, so the list and the light box are updated
                // there.
                await Task.Run(() =>
                {
                    PwdAutoLock.InvalidateAutoLock();
                    PasswordListItem.PwdEntry.Delete();
                }).ConfigureAwait(true);
                
                // Reached only when the delete succeeded; IsDeleting stays true while the box
                // closes.
                _passwordViewModel.LegacyVaultListViewModel.RemoveEntry(PasswordListItem);

                _passwordViewModel.CloseCurrentLightBox(null);
            }
            catch (Exception e)
            {
                Log.Exception(LogCat, e);

                ShowError(e);

                // Re-enables the buttons for another attempt.
                lock (this)
                {
                    IsDeleting = false;
                }
            }
        }

        private void ShowError(Exception ex)
        {
            // The exception message goes after a newline inside the translated error text.
            var labelText = L._(G.somethingWentWrong_text2, 
                L.Args(Environment.NewLine, ex.Message));
            
            _passwordViewModel.ShowError(labelText);
        }
    }
}
