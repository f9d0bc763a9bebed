using System;
using System.Security.Cryptography;
using System.Text;

namespace Utilizr.Crypto
{
    public static class AES
    {
        /// <summary>
        /// Encrypts the UTF-8 text with the key (its UTF-8 bytes: 16, 24 or 32 of them) under a new
        /// random IV of ivLength bytes, returned in iv. PKCS7 padding.
        /// </summary>
        public static byte[] Encrypt(string plainText, string key, out byte[] iv, CipherMode mode = CipherMode.CBC, int ivLength = 16, int blockSize = 128)
        {
            using var aes = Aes.Create();
            aes.BlockSize = blockSize;
            aes.Mode = mode;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(key);
            iv = RandomNumberGenerator.GetBytes(ivLength);
            aes.IV = iv;

            using var encryptor = aes.CreateEncryptor();
            var plain = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
            return encryptor.TransformFinalBlock(plain, 0, plain.Length);
        }
    }
}
