using System;
using System.Linq;
using PasswordManager;
using Utilizr.Extensions;
using Xunit;

namespace FrontEnd.Tests.PasswordManager
{
    public class PwdRulesTests
    {
        /// <summary>
        /// Strength is a fraction from 0 to 1: the empty password meets no rule and the
        /// 17-character mixed one meets all.
        /// </summary>
        [Theory]
        [InlineData("", 0.0)]
        [InlineData("password", 0.2)]
        [InlineData("Abcdef12345!@#XYZ", 1.0)]
        public void StrengthIsTheShareOfRulesMet(string password, double expected)
        {
            // Compared to 3 decimal places, since the share comes from a floating-point division.
            Assert.Equal(expected, PwdAnalyser.CheckStrength(password), 3);
        }

        [Fact]
        public void GeneratedPasswordsKeepLengthAndCharacterClasses()
        {
            var pwd = PwdGenerator.NewPwd().ToUnsecureString();
            Assert.Equal(PwdGenerator.DefaultLength, pwd.Length);
            Assert.All(pwd, c => Assert.Contains(c, PwdGenerator.ALLOWED_CHARS));
            // Even at the default length, each of the four classes appears at least twice.
            Assert.True(pwd.Count(c => PwdGenerator.UPPER.Contains(c)) >= 2);
            Assert.True(pwd.Count(c => PwdGenerator.LOWER.Contains(c)) >= 2);
            Assert.True(pwd.Count(c => PwdGenerator.NUMERIC.Contains(c)) >= 2);
            Assert.True(pwd.Count(c => PwdGenerator.PUNCTUATION.Contains(c)) >= 2);

            // The minimum of two numerics equals the cap of 2 here, so exactly 2; punctuation lies
            // between the minimum of 2 and its cap of 3.
            var capped = PwdGenerator.NewPwd(40, maxPunctuation: 3, maxNumeric: 2).ToUnsecureString();
            Assert.Equal(40, capped.Length);
            Assert.Equal(2, capped.Count(c => PwdGenerator.NUMERIC.Contains(c)));
            Assert.InRange(capped.Count(c => PwdGenerator.PUNCTUATION.Contains(c)), 2, 3);

            // Lengths 7 and 256 fall outside the accepted range.
            Assert.Throws<ArgumentException>(() => PwdGenerator.NewPwd(7));
            Assert.Throws<ArgumentException>(() => PwdGenerator.NewPwd(256));
        }
    }
}
