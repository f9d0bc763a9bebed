/*
 * Backs a nested light box that generates a password for the legacy vault's add/edit form. The
 * constructor sets the default length, turns on numbers and symbols and generates once. Later
 * changes to Length, IncludeNumeric or IncludeSymbols regenerate and mark the password view model
 * dirty. The result is held as a SecureString and exposed as plain text through ExamplePwd for
 * display and copying. Save copies it into the form's password and confirmation fields and closes
 * this nested box; Cancel closes it without changing the form.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Input;
using GUI.View.LightBox.LegacyPasswordVault;
using GUI.ViewModel.Home;
using PasswordManager;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.ViewModel.LightBox
{
    public class PasswordLegacyVaultGenerateViewModel : ParentViewModel, ILightBoxHeaderViewModel, ILightBoxFooterViewModel
    {
        /// <summary>
        /// No subheader is shown.
        /// </summary>
        public ITranslatable LightBoxSubHeaderText => null;
        
        public ICommand LightBoxButtonCommand { get; }
        public ITranslatable LightBoxButtonText { get; } = L._(G.save);
        
        public ICommand LightBoxSecondaryButtonCommand { get; }
        public ITranslatable LightBoxSecondaryButtonText { get; } = L._(G.cancel);
        
        public ICommand CopyCommand { get; }

        public bool IsDestructiveLightBoxButton => false;
        public bool LightBoxButtonsEnabled => true;
        public bool ShowLightBoxSecondaryButton => true;
        
        public ITranslatable LengthText { get; } = L._(G.general_length);
        public ITranslatable NumbersText { get; } = L._(G.numbers);
        public ITranslatable SymbolsText { get; } = L._(G.symbols);
        public ITranslatable CopyToolTip { get; } = L._(G.admin_groups_hover_copyLink);

        public bool IsNestedLightBox => true;
        public ITranslatable LightBoxHeaderText { get; } = L._(G.enterprisePasswordManager_generatePassword);

        private int _length;
        public int Length
        {
            get { return _length; }
            set
            {
                // The notification always fires, but regeneration happens only when the value
                // actually changes.
                var prevLength = _length;
                _length = value;
                OnPropertyChanged(nameof(Length));
                if (prevLength != value)
                {
                    Generate();
                }
            }
        }
        
        /// <summary>
        /// The sum of the generator's default minimum for each character class, so the shortest
        /// length that can hold them all.
        /// </summary>
        public int MinPasswordLength => PwdGenerator.DefaultMinPunctuation + PwdGenerator.DefaultMinNumeric + PwdGenerator.DefaultMinLower + PwdGenerator.DefaultMinUpper;
        public int MaxPasswordLength => 32;
        
        private bool _includeNumeric;
        public bool IncludeNumeric
        {
            get { return _includeNumeric; }
            set
            {
                // Unlike Length, this setter and IncludeSymbols regenerate even when the value is
                // unchanged.
                _includeNumeric = value;
                OnPropertyChanged(nameof(IncludeNumeric));
                Generate();
            }
        }
        
        private bool _includeSymbols;
        public bool IncludeSymbols
        {
            get { return _includeSymbols; }
            set
            {
                _includeSymbols = value;
                OnPropertyChanged(nameof(IncludeSymbols));
                Generate();
            }
        }
        
        private SecureString _pwd;
        public SecureString Pwd
        {
            get { return _pwd; }
            set
            {
                // SecureString does not override Equals, so this compares references and each
                // newly generated instance raises notifications.
                if (Equals(_pwd, value)) return;
                _pwd = value;
                OnPropertyChanged(nameof(Pwd));
                OnPropertyChanged(nameof(ExamplePwd));
            }
        }

        /// <summary>
        /// Decrypted into a managed string on every read; null while no password exists.
        /// </summary>
        public string ExamplePwd => Pwd?.ToUnsecureString();
        
        private Action<string> _setPwdDelegate;
        public Action<string> SetPwdDelegate
        {
            get { return _setPwdDelegate; }
            set
            {
                if (Equals(_setPwdDelegate, value)) return;
                _setPwdDelegate = value;
                OnPropertyChanged(nameof(SetPwdDelegate));
            }
        }

        private readonly PasswordViewModel _passwordViewModel;
        private readonly PasswordLegacyVaultAddEditViewModel _passwordAddEditViewModel;
        
        public PasswordLegacyVaultGenerateViewModel(
            PasswordViewModel passwordViewModel, 
            PasswordLegacyVaultAddEditViewModel passwordLegacyVaultAddEditViewModel)
        {
            _passwordViewModel = passwordViewModel;
            _passwordAddEditViewModel = passwordLegacyVaultAddEditViewModel;

            CopyCommand = new RelayCommand(Copy!);
            LightBoxButtonCommand = new RelayCommand(SetPassword!);
            LightBoxSecondaryButtonCommand = new RelayCommand(_passwordViewModel.CloseNestedLightBox!);
            
            // Fields are set directly so the setters do not call Generate three times; one batch
            // of notifications and one Generate follow.
            _length = PwdGenerator.DefaultLength;
            _includeNumeric = true;
            _includeSymbols = true;

            OnPropertyChanged(new []
            {
                nameof(Length),
                nameof(IncludeNumeric),
                nameof(IncludeSymbols),
            });
            
            Generate();
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(new [] 
            { 
                nameof(CopyToolTip),
                nameof(LengthText),
                nameof(NumbersText),
                nameof(SymbolsText), 
                nameof(LightBoxButtonText),
                nameof(LightBoxSecondaryButtonText),
                nameof(LightBoxSubHeaderText), 
            });
        }

        private void Generate()
        {
            // Arguments go positionally to PwdGenerator.NewPwd. The punctuation and numeric bounds
            // drop to 0 when their option is off; for example, IncludeSymbols false gives a
            // punctuation minimum and maximum of 0.
            var lowerCaseLength = Length;
            var uppercaseLength = 2;
            var minNumeric = 2;
            
            var minPunctuation = IncludeSymbols ? PwdGenerator.DefaultMinPunctuation : 0;
            var maxPunctuation = IncludeSymbols ? PwdGenerator.DefaultMaxPunctuation : 0;
            
            var minNum = IncludeNumeric ? PwdGenerator.DefaultMinNumeric : 0;
            var maxNum = IncludeNumeric ? PwdGenerator.DefaultMaxNumeric : 0;
            
            Pwd = PwdGenerator.NewPwd(
                lowerCaseLength, 
                uppercaseLength,
                minNumeric, 
                minPunctuation, 
                minNum, 
                maxPunctuation, 
                maxNum);
            
            // Every generation, including the one in the constructor, marks the password view
            // model as changed.
            _passwordViewModel.DirtyFlag = true;
        }
        
        private void Copy(object parameter = null)
        {
            // Puts the plain-text password from ExamplePwd on the clipboard.
            Clipboard.SetDataObject(ExamplePwd);
        }
        
        private void SetPassword(object parameter = null)
        {
            // A null or empty password leaves the form unchanged and the box open.
            if (Pwd == null || Pwd.Length < 1) return;
            
            // The same SecureString instance goes into both fields, so they always match.
            _passwordAddEditViewModel.Password = Pwd;
            _passwordAddEditViewModel.PasswordConfirm = Pwd;
            
            // Closes only the nested box once the form fields have been set.
            _passwordViewModel.CloseNestedLightBox(null);
        }
    }
}
