using System.Security;
using System.Security.Cryptography;
using Utilizr.Crypto;

namespace PasswordManager
{
    /// <summary>
    /// A class for generating passwords that satisfies the max requirements.
    /// </summary>
    public static class PwdGenerator
    {
        /// <summary>
        /// The letter pools leave out I, L and O in both cases, and the digits leave out 0 and 1.
        /// </summary>
        public const string UPPER = "ABCDEFGHJKMNPQRSTUVWXYZ";       //23 chars
        public const string LOWER = "abcdefghjkmnpqrstuvwxyz";       //23 chars
        public const string ALPHA = UPPER + LOWER;
        public const string NUMERIC = "23456789";                    //8 chars
        public const string PUNCTUATION = "!@#$%^&*()";              //10 chars

        /// <summary>
        /// 23 + 23 + 8 + 10 = 64 characters in total.
        /// </summary>
        public const string ALLOWED_CHARS = ALPHA + NUMERIC + PUNCTUATION;

        /// <summary>
        /// Byte lengths because Random works in bytes; every pool is under 256 characters.
        /// </summary>
        private static readonly byte UPPER_LENGTH = (byte)UPPER.Length;
        private static readonly byte LOWER_LENGTH = (byte)LOWER.Length;
        private static readonly byte NUMERIC_LENGTH = (byte)NUMERIC.Length;
        private static readonly byte PUNCTUATION_LENGTH = (byte)PUNCTUATION.Length;

        private const byte ZERO_BYTE = 0;

        //allow passwords of up to 255 chars, as there's no sane
        //way to store a password longer than that
        private const int _maxPermittedLength = 255;
        private const int _defaultLength = 16;

        private const int _defaultMinUpper = 2;
        private const int _defaultMinLower = 2;
        private const int _defaultMinPunctuation = 2;
        private const int _defaultMinNumeric = 2;

        /// <summary>
        /// -1 means no maximum.
        /// </summary>
        private const int _defaultMaxPunctuation = -1;
        private const int _defaultMaxNumeric = -1;

        public static int MaxPermittedLength { get { return _maxPermittedLength; } }
        public static int DefaultLength { get { return _defaultLength; } }
        public static int DefaultMinUpper { get { return _defaultMinUpper; } }
        public static int DefaultMinLower { get { return _defaultMinLower; } }
        public static int DefaultMinPunctuation { get { return _defaultMinPunctuation; } }
        public static int DefaultMinNumeric { get { return _defaultMinNumeric; } }

        public static int DefaultMaxPunctuation { get { return _defaultMaxPunctuation; } }
        public static int DefaultMaxNumeric { get { return _defaultMaxNumeric; } }

        /// <summary>
        /// Use RNGCryptoServiceProvider to generate a random byte.
        /// The while loop keeps requesting random bytes until one of them,
        /// reduced by the modulus of max, falls within the requested range.
        /// This returns a number that is less than the value you specified in max.
        /// </summary>
        /// <param name="min">0</param>
        /// <param name="max">Length of character pool</param>
        private static byte Random(RNGCryptoServiceProvider provider, byte min, byte max)
        {
            min = Math.Min(min, max);
            max = Math.Max(min, max);

            if (min == max) throw new ArgumentException("min cannot equal max");

            if (min < 0 || max < 1)
            {
                throw new ArgumentException("min must be zero or greater, max must be greater than zero and min");
            }

            // A range holding one value needs no random draw.
            if (max - min == 1)
            {
                return min;
            }

            byte[] randomNumber = new byte[256];

            while (true)
            {
                provider.GetNonZeroBytes(randomNumber);

                foreach (var b in randomNumber)
                {
                    byte result = (byte)(b % max);
                    if (result >= min && result < max)
                    {
                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Swaps each position with a random position anywhere in the array. An empty array is left
        /// as it is.
        /// </summary>
        private static void Shuffle(char[] chars, RNGCryptoServiceProvider provider)
        {
            //Simple shuffle to ensure we don't have a predictable pattern.

            for (int i = 0; i < chars.Length; i++)
            {
                var oldChar = chars[i];
                // The byte cast relies on NewPwd capping length at 255. A length of 256 would wrap
                // to 0, and Random would throw.
                var max = (byte)(chars.Length);
                var swapPos = Random(provider, 0, max);
                chars[i] = chars[swapPos];
                chars[swapPos] = oldChar;
            }
        }

        public static SecureString NewPwd(int length = _defaultLength,
                                          int minUpper = _defaultMinUpper,
                                          int minLower = _defaultMinLower,
                                          int minPunctuation = _defaultMinPunctuation,
                                          int minNumeric = _defaultMinNumeric,
                                          int maxPunctuation = _defaultMaxPunctuation,
                                          int maxNumeric = _defaultMaxNumeric)
        {
            // The cap keeps the length within a byte for Shuffle.
            if (length > _maxPermittedLength)
            {
                throw new ArgumentException("Length must be 255 or less");
            }

            // Each minimum loop below writes one character per step, so the minimums together must
            // fit the array. The defaults use 2 + 2 + 2 + 2 = 8 of 16.
            if (length < minLower + minNumeric + minPunctuation + minUpper)
            {
                throw new ArgumentException("Length parameter must be greater or equal to the combined minimum arguments");
            }

            // -1 skips the maximum checks.
            if (maxNumeric != -1 && maxNumeric < minNumeric)
            {
                throw new ArgumentException("maxNumeric must be greater than minNumeric");
            }

            if (maxPunctuation != -1 && maxPunctuation < minPunctuation)
            {
                throw new ArgumentException("maxPunctuation must be greater than minPunctuation");
            }

            char[] pwd = new char[length];

            //To ensure these values are always always there, we'll use the
            //minimum values for them, otherwise they may not get met.
            //We can reassign these later, but they'll always initialised as the minimum values;
            int pos = 0;
            int upper = 0;
            int lower = 0;
            int punc = 0;
            int numeric = 0;

            RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();

            //We add the required number of minimum values first.
            //If any minimum values are 0 obviously no characters will be added.
            for (int i = 0; i < minUpper; i++)
            {
                pwd[pos++] = UPPER[Random(provider, ZERO_BYTE, UPPER_LENGTH)];
                upper++;
            }

            for (int i = 0; i < minPunctuation; i++)
            {
                pwd[pos++] = PUNCTUATION[Random(provider, ZERO_BYTE, PUNCTUATION_LENGTH)];
                punc++;
            }

            for (int i = 0; i < minLower; i++)
            {
                pwd[pos++] = LOWER[Random(provider, ZERO_BYTE, LOWER_LENGTH)];
                lower++;
            }

            for (int i = 0; i < minNumeric; i++)
            {
                pwd[pos++] = NUMERIC[Random(provider, ZERO_BYTE, NUMERIC_LENGTH)];
                numeric++;
            }

            //Therefore this will iterate enough times to hit our desired length.
            for (int i = pos; i < length; i++)
            {
                // The pool is rebuilt for each character. Punctuation or digits drop out once
                // their count, including the minimums, reaches the maximum. With the defaults, 8
                // more characters are drawn from all 64.
                string allowedChars = ALPHA;

                if (punc < maxPunctuation || maxPunctuation == -1)
                    allowedChars += PUNCTUATION;

                if (numeric < maxNumeric || maxNumeric == -1)
                    allowedChars += NUMERIC;

                char chr = allowedChars[Random(provider, ZERO_BYTE, (byte)allowedChars.Length)];
                pwd[pos++] = chr;

                // Upper and lower case counts are not tracked here because no maximum applies to
                // them.
                if (PUNCTUATION.IndexOf(chr) >= 0)
                    punc++;
                else if (NUMERIC.IndexOf(chr) >= 0)
                    numeric++;
            }

            Shuffle(pwd, provider);

            var pwdSecure = new SecureString();

            // Each character is cleared from the plain array as it is copied into the
            // SecureString.
            for (int i = 0; i < length; i++)
            {
                pwdSecure.AppendChar(pwd[i]);
                //ensure no stray chars
                pwd[i] = (char)0;
            }

            return pwdSecure;
        }
    }
}
