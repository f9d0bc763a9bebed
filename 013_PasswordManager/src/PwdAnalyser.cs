/*
 * Scores a password from 0 to 1 as the share of ten fixed yes-or-no checks it passes, covering
 * length, digits, letter case and symbols. The checks come in rising steps, so a password that
 * meets a stricter threshold also meets the looser ones and earns a point for each.
 */
namespace PasswordManager
{
    public static class PwdAnalyser
    {
        public static double CheckStrength(string password)
        {
            // A null or empty password scores 0 without running any check.
            if (string.IsNullOrEmpty(password))
            {
                return 0;
            }

            double result = 0;

            // Worked example: "Passw0rd!" has 9 characters, so it passes lengths 4 and 8, one
            // digit with letters, one upper and one lower, and one symbol, then fails the other
            // five; 5 of 10 gives 0.5.
            List<IPwdAnalyserCheck> checks = new List<IPwdAnalyserCheck>
            {
                new MinLengthCheck(4),
                new MinLengthCheck(8),
                new MinLengthCheck(12),
                new MinLengthCheck(16),
                new MinDigitCountCheck(1, true),
                new MinDigitCountCheck(3, true),
                new MinUpperAndLowerCaseCountCheck(1, 1),
                new MinUpperAndLowerCaseCountCheck(3, 3),
                new MinNonAlphaNumericCountCheck(1),
                new MinNonAlphaNumericCountCheck(3)
            };

            foreach (var check in checks)
            {
                if (check.SatisfiesRequirements(password))
                {
                    result++;
                }
            }

            // result is a double, so this is real division, and each passed check adds 0.1.
            return result / checks.Count;
        }
    }

    public class MinLengthCheck : IPwdAnalyserCheck
    {
        private readonly int _minLength;

        public MinLengthCheck(int minimumLength)
        {
            _minLength = minimumLength;
        }

        public bool SatisfiesRequirements(string password)
        {
            if (password == null)
            {
                return false;
            }

            // Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
            // counts as two.
            return password.Length >= _minLength;
        }
    }

    public class MinDigitCountCheck : IPwdAnalyserCheck
    {
        private readonly int _minimumDigits;
        private readonly bool _requireLetters;

        /// <summary>
        /// The first argument is the digit minimum; when requireLetters is true, at least one
        /// letter is also needed.
        /// </summary>
        public MinDigitCountCheck(int minimumLength, bool requireLetters = false)
        {
            _minimumDigits = minimumLength;
            _requireLetters = requireLetters;
        }

        public bool SatisfiesRequirements(string password)
        {
            if (password == null)
            {
                return false;
            }

            int digits = 0;

            bool satisfiesDigits = false;
            bool satisfiesLetters = false;

            foreach (var chr in password.ToCharArray())
            {
                // char.IsDigit accepts any Unicode decimal digit, not only 0 to 9.
                if (char.IsDigit(chr))
                {
                    digits++;
                }
                else if (char.IsLetter(chr))
                {
                    satisfiesLetters = true;
                }

                satisfiesDigits = (digits >= _minimumDigits);

                // Stops scanning once the digit minimum and, if required, the letter rule are met,
                // since more characters can't change the answer.
                if (satisfiesDigits && (!_requireLetters || satisfiesLetters))
                {
                    break;
                }
            }

            if (!_requireLetters)
            {
                return satisfiesDigits;
            }

            // For an empty string the loop never runs, so both flags stay false and the result is
            // false even with a minimum of zero.
            return satisfiesDigits && satisfiesLetters;
        }
    }

    public class MinUpperAndLowerCaseCountCheck : IPwdAnalyserCheck
    {
        private readonly int _lowerMinimum;
        private readonly int _upperMinimum;

        /// <summary>
        /// The lower-case minimum comes first, then the upper-case one.
        /// </summary>
        public MinUpperAndLowerCaseCountCheck(int minLowerCase, int minUpperCase)
        {
            _lowerMinimum = minLowerCase;
            _upperMinimum = minUpperCase;
        }

        public bool SatisfiesRequirements(string password)
        {
            if (password == null)
            {
                return false;
            }

            bool lowerSatisfied = false;
            bool upperSatisfied = false;

            int lower = 0;
            int upper = 0;

            foreach (var chr in password.ToCharArray())
            {
                if (char.IsLower(chr))
                {
                    lower++;
                }
                else if (char.IsUpper(chr))
                {
                    upper++;
                }

                lowerSatisfied = lower >= _lowerMinimum;
                upperSatisfied = upper >= _upperMinimum;


                if (lowerSatisfied && upperSatisfied)
                {
                    break;
                }
            }

            // Example: with minimums 3 and 3, "ABcdef" has three lower but only two upper, so the
            // result is false.
            return lowerSatisfied && upperSatisfied;
        }
    }

    public class MinNonAlphaNumericCountCheck : IPwdAnalyserCheck
    {
        private readonly int _minSpecials;

        public MinNonAlphaNumericCountCheck(int minSpecialChars)
        {
            _minSpecials = minSpecialChars;
        }
        public bool SatisfiesRequirements(string password)
        {
            if (password == null)
            {
                return false;
            }

            // Anything that is not a letter or digit counts, spaces included; "a b!" has two such
            // characters.
            return password.Count(p => !char.IsLetterOrDigit(p)) >= _minSpecials;
        }
    }
}
