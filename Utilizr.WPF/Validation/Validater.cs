using System;
using System.Net.Mail;
using Utilizr.Globalisation;

namespace Utilizr.WPF.Validation
{
    /// <summary>
    /// Checks an input with a rule and tells the bound controls to show or clear the result.
    /// </summary>
    public class Validater
    {
        private readonly Func<string, ValidationResult> _rule;

        /// <summary>
        /// Raised with every result, valid or not.
        /// </summary>
        public event EventHandler<ValidationResult> Validated;

        /// <summary>
        /// Raised when any shown error should be removed.
        /// </summary>
        public event EventHandler ClearErrorRequest;

        public Validater(Func<string, ValidationResult> rule)
        {
            _rule = rule ?? throw new ArgumentNullException(nameof(rule));
        }

        public ValidationResult Validate(string input)
        {
            var result = _rule(input) ?? new ValidationResult { IsValid = true };
            Validated?.Invoke(this, result);
            return result;
        }

        public void ClearErrors()
        {
            ClearErrorRequest?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Valid when the prepared input has at least minLength characters.
        /// </summary>
        public static Validater CreateNameValidater(int minLength, Func<string, string> prepareInput = null)
        {
            return new Validater(input =>
            {
                var value = prepareInput == null ? input : prepareInput(input);
                var result = new ValidationResult { IsValid = !string.IsNullOrEmpty(value) && value.Length >= minLength };
                if (!result.IsValid)
                    result.Messages.Add(L._I("Please enter a name of at least {0} characters", () => L.Args(minLength)));
                return result;
            });
        }

        /// <summary>
        /// Valid when the prepared input has at least MinLength characters.
        /// </summary>
        public static Validater CreatePasswordValidater(int MinLength, Func<string, string> prepareInput = null)
        {
            return new Validater(input =>
            {
                var value = prepareInput == null ? input : prepareInput(input);
                var result = new ValidationResult { IsValid = !string.IsNullOrEmpty(value) && value.Length >= MinLength };
                if (!result.IsValid)
                    result.Messages.Add(L._I("Please enter a password of at least {0} characters", () => L.Args(MinLength)));
                return result;
            });
        }

        /// <summary>
        /// Valid when the prepared input is a single e-mail address.
        /// </summary>
        public static Validater CreateEmailValidater(Func<string, string> prepareInput = null)
        {
            return new Validater(input =>
            {
                var value = prepareInput == null ? input : prepareInput(input);
                var result = new ValidationResult { IsValid = IsEmailAddress(value) };
                if (!result.IsValid)
                    result.Messages.Add(L._I("Please enter a valid email address"));
                return result;
            });
        }

        private static bool IsEmailAddress(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return false;

            try
            {
                var address = new MailAddress(value);
                return address.Address == value && address.Host.Contains('.');
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
