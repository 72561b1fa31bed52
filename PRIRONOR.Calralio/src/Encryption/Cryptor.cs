using System;
using System.Security.Cryptography;
using System.Text;

namespace PRIRONOR.Calralio.Encryption
{
    /// <summary>
    /// Encrypts the program's own files (records, logs, configuration files): AES over the UTF-8
    /// text, written as Base64. The same key encrypts and decrypts, so a file this class wrote is
    /// read back by it.
    /// </summary>
    public static class Cryptor
    {
        private static readonly byte[] Key;
        private static readonly byte[] IV;

        static Cryptor()
        {
            using (var derive = new Rfc2898DeriveBytes("PRIRONOR.Calralio file protection", Encoding.UTF8.GetBytes("Calralio.Cryptor"), 1000))
            {
                Key = derive.GetBytes(32);
                IV = derive.GetBytes(16);
            }
        }

        /// <summary>
        /// A transform for writing encrypted data through a CryptoStream; Base64 encoding is up to
        /// the caller.
        /// </summary>
        public static ICryptoTransform CreateEncryptor()
        {
            using (Aes aes = CreateAes())
            {
                return aes.CreateEncryptor();
            }
        }

        /// <summary>
        /// Encrypts the text and returns it as Base64.
        /// </summary>
        public static string EncryptString(this string text)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            using (ICryptoTransform encryptor = CreateEncryptor())
            {
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        /// <summary>
        /// Decrypts Base64 text made by EncryptString or written through CreateEncryptor. Text
        /// that is not such data throws (FormatException or CryptographicException).
        /// </summary>
        public static string DecryptString(string encryptedText)
        {
            byte[] cipher = Convert.FromBase64String(encryptedText.Trim());
            using (Aes aes = CreateAes())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                // A byte order mark written ahead of an XML document is not part of the text.
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length)).TrimStart('\uFEFF');
            }
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            aes.Key = Key;
            aes.IV = IV;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
