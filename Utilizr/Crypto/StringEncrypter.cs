using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utilizr.Crypto
{
    /// <summary>
    /// Encrypts strings under a pass phrase: AES-256-CBC with a key derived by PBKDF2 (SHA-256,
    /// 10000 rounds) from the phrase and a random salt. The result is base64 of salt | IV | ciphertext.
    /// </summary>
    public static class StringEncrypter
    {
        /// <summary>
        /// Encrypt and decrypt share these sizes and rounds; changing any of them leaves earlier
        /// output undecryptable.
        /// </summary>
        private const int SALT_BYTES = 16;
        private const int IV_BYTES = 16;
        private const int KEY_BYTES = 32;
        private const int ITERATIONS = 10000;

        public static string EncryptString(string plainText, string passPhrase)
        {
            // A fresh salt and IV on every call, so the same text and phrase encrypt differently
            // each time.
            var salt = RandomNumberGenerator.GetBytes(SALT_BYTES);
            using var aes = CreateAes(passPhrase, salt);
            aes.GenerateIV();

            using var encryptor = aes.CreateEncryptor();
            var plainBytes = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
            var cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);

            // Empty text still yields one 16-byte padded block: 16 + 16 + 16 = 48 bytes, or 64
            // base64 characters.
            var result = new byte[SALT_BYTES + IV_BYTES + cipherBytes.Length];
            Buffer.BlockCopy(salt, 0, result, 0, SALT_BYTES);
            Buffer.BlockCopy(aes.IV, 0, result, SALT_BYTES, IV_BYTES);
            Buffer.BlockCopy(cipherBytes, 0, result, SALT_BYTES + IV_BYTES, cipherBytes.Length);
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// Throws CryptographicException when the phrase is wrong or the text is damaged.
        /// </summary>
        public static string DecryptString(string cipherText, string passPhrase)
        {
            // Text that is not base64 throws FormatException here.
            var all = Convert.FromBase64String(cipherText);
            // 48 bytes is the shortest output: salt, IV and one cipher block.
            if (all.Length < SALT_BYTES + IV_BYTES + 16)
                throw new CryptographicException("Cipher text is too short");

            var salt = new byte[SALT_BYTES];
            var iv = new byte[IV_BYTES];
            Buffer.BlockCopy(all, 0, salt, 0, SALT_BYTES);
            Buffer.BlockCopy(all, SALT_BYTES, iv, 0, IV_BYTES);

            using var aes = CreateAes(passPhrase, salt);
            aes.IV = iv;
            using var decryptor = aes.CreateDecryptor();
            var plainBytes = decryptor.TransformFinalBlock(all, SALT_BYTES + IV_BYTES, all.Length - SALT_BYTES - IV_BYTES);
            return Encoding.UTF8.GetString(plainBytes);
        }

        /// <summary>
        /// The caller disposes the returned Aes. A null phrase derives the same key as an empty
        /// one.
        /// </summary>
        private static Aes CreateAes(string passPhrase, byte[] salt)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(passPhrase ?? string.Empty, salt, ITERATIONS, HashAlgorithmName.SHA256, KEY_BYTES);
            return aes;
        }
    }
}
