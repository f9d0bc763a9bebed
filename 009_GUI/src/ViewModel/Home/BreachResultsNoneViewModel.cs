using System;
using GUI.Util;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.ViewModel.Home
{
    /// <summary>
    /// Shown when a breach check finds nothing for an e-mail address. It only holds the address and
    /// fixed advice texts.
    /// </summary>
    public class BreachResultsNoneViewModel : ParentViewModel
    {
        public ITranslatable HeaderText { get; } = L._I(Strings.u7OQ7UQyosZBFH1Es0a9p()); // Nice work! No breaches found.
        public ITranslatable Title1Text { get; } = L._I(Strings.u44yOp04np2v9tOtE2R5MqJIV2BAo28UFrFIrtJQsDJuoaIbZsWhW24kwD3()); // Keep your personal data safe.
        public ITranslatable SubTitle1Text { get; } = L._I(Strings.uLihLLb5lJ()); // You haven't been affected by known breaches, but hackers get sneakier every day.
        public ITranslatable Title2Text { get; } = L._I(Strings.usrUrhEqOMx5MPtze7QauIw1E5BaDuW3a7ylJJXEyA()); // Keep your password private
        public ITranslatable SubTitle2Text { get; } = L._I(Strings.unVCenpszzpNpUPdEmbHshMmg23W()); // Protect your logins with a unique, strong password. Learn more
        public ITranslatable Title3Text { get; } = L._I(Strings.uMxlV3IeySP9IaFkLVgw());
        public ITranslatable Protect1Text { get; } = L._I(Strings.uyE2MoKABfR00zYKjTmG()); // Privacy controls for social media
        public ITranslatable Protect2Text { get; } = L._I(Strings.uaWHD3OVpe8xmWDEeyDXxJuYopU()); // Vigilant anti-tracking for your internet activity
        public ITranslatable Protect3Text { get; } = L._I(Strings.uMA1dRMW0mjLc7sgoJQTf9()); // Secure your online accounts with our Password Manager

        public string Email
        {
            get => _email;
            set
            {
                // An ordinal comparison means a change in letter case alone still counts as a new
                // address and raises a notification.
                if (string.Equals(_email, value, StringComparison.Ordinal))
                {
                    return;
                }
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public DataBreachViewModel BreachViewModel
        {
            get => _breachViewModel;
            private set
            {
                if (Equals(_breachViewModel, value))
                {
                    return;
                }
                _breachViewModel = value;
                OnPropertyChanged(nameof(BreachViewModel));
            }
        }
        private string _email;
        private DataBreachViewModel _breachViewModel;

        public BreachResultsNoneViewModel(DataBreachViewModel breachScanViewModel)
        {
            BreachViewModel = breachScanViewModel;

            // This handler lists every translatable property, so a new text property must be added
            // here or it will not update on a locale change.
            L.LocaleChanged += (oSender, oEventArgs) => OnPropertyChanged(
                nameof(HeaderText),
                nameof(Title1Text),
                nameof(SubTitle1Text),
                nameof(Title2Text),
                nameof(SubTitle2Text),
                nameof(Title3Text),
                nameof(Protect1Text),
                nameof(Protect2Text),
                nameof(Protect3Text));
        }

        #region Helpers

        public void ProcessNoBreaches(string email)
        {
            Email = email;
        }

        #endregion
    }
}
