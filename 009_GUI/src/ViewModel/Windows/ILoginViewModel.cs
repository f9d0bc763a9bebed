/*
 * Declares the members a login or sign-up view binds to: eight translatable text items, validators
 * for full name, email and password, six commands, the entered name and email, and flags for mode,
 * error display and a pending request. The interface holds no logic, so an implementing class
 * supplies it.
 */
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.WPF.Validation;

namespace GUI.ViewModel.Windows
{
    public interface ILoginViewModel
    {
        /// <summary>
        /// Callback signature for window closing that carries two flags: whether login or signup
        /// succeeded, and whether the account now differs from before.
        /// </summary>
        public delegate void LoginWindowClosingDelegate(bool loginOrSignupSuccess, bool isNowDifferentAccount);

        ITranslatable TitleText { get; }
        ITranslatable LoginSubtitleText { get; }
        ITranslatable NameWatermarkText { get; }
        ITranslatable EmailWatermarkText { get; }
        ITranslatable PasswordWatermarkText { get; }
        ITranslatable ButtonText { get; }
        ITranslatable ForgetPasswordText { get; }
        ITranslatable ErrorText { get; }
        bool IsLoginMode { get; set; }
        bool ShowError { get; set; }
        bool IsSendingRequest { get; set; }
        Validater FullNameValidater { get; }
        Validater EmailValidater { get; }
        Validater PasswordValidater { get; }
        ICommand LoginOrSignupCommand { get; }
        ICommand ForgotPasswordCommand { get; }
        ICommand SwitchViewCommand { get; }
        ICommand RemoveErrorCommand { get; }
        ICommand PrivacyPolicyCommand { get; }
        ICommand TermsCommand { get; }
        string Name { get; set; }
        string Email { get; set; }
        string Disclaimer { get; }
    }
}
