using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DORLELIO.Library.Settings
{
    /// <summary>
    /// provides AES encroption and decryption with shared password and salt
    /// </summary>
    internal class AESEncryption
    {
        /// <summary>
        /// Shared by every caller in the process. Data encrypted under one password can only be
        /// decrypted while that same password is set.
        /// </summary>
        private static string _password = "CHANGE_ME_PASSWORD";

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>SharedPassword</value>
        internal static string Password
        {
            get
            {
                return _password;
            }
            set
            {
                // Null or empty is ignored, so the previous password stays in effect instead of
                // being cleared.
                if (!string.IsNullOrEmpty(value))
                {
                    _password = value;
                }
            }
        }

        private static string _salt = @"CHANGE_ME_SALT";

        /// <summary>
        /// Gets or sets the salt.
        /// </summary>
        /// <value>SharedSalt</value>
        internal static string Salt
        {
            get
            {
                return _salt;
            }
            set
            {
                // Same rule as Password: null or empty leaves the current salt in place.
                if (!string.IsNullOrEmpty(value))
                {
                    _salt = value;
                }
            }
        }

        /// <summary>
        /// Encrypts a plain tect string with a custom salt if provided or the <see cref="Salt"/>.
        /// </summary>
        /// <param name="plainText">The string to encrypt.</param>
        /// <param name="customSalt">An optional custom salt, otherwise <see cref="Salt"/> is used.</param>
        /// <returns>Returns the encrypted string.</returns>
        public static string Encrypt(string plainText, string? customSalt = null)
        {
            if (plainText == null)
            {
                throw new ArgumentNullException(nameof(plainText));
            }

            string password = Password;
            // An empty custom salt falls back to Salt, just as in Decrypt, so both sides pick the
            // same salt for the same argument.
            string salt = string.IsNullOrEmpty(customSalt) ? Salt : customSalt;

            using (var aesAlg = new AesManaged())
            {
                // Salt bytes are UTF-16, two per character. The derivation needs at least eight
                // bytes, so a salt shorter than four characters throws.
                var rgb = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
                // Key and IV are read in this order from one derived stream. With the default
                // 256-bit key and 128-bit block that is 32 bytes, then 16. Decrypt must read them
                // the same way.
                byte[] key = rgb.GetBytes(aesAlg.KeySize / 8);
                byte[] iv = rgb.GetBytes(aesAlg.BlockSize / 8);
                var encryptor = aesAlg.CreateEncryptor(key, iv);

                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        using (var streamWriter = new StreamWriter(cryptoStream, Encoding.Unicode))
                        {
                            streamWriter.Write(plainText);
                        }
                    }

                    // This runs only after the CryptoStream is disposed, because disposal writes
                    // the final padded block. An empty string still gives one 16-byte block, which
                    // is 24 Base64 characters.
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            }
        }

        /// <summary>
        /// Decrypts a cipher string with a custom salt if provided or the <see cref="Salt"/>.
        /// </summary>
        /// <param name="cipherText">The string to decrypt.</param>
        /// <param name="customSalt">An optional custom salt, otherwise <see cref="Salt"/> is used.</param>
        /// <returns>Returns the decrypted string.</returns>
        public static string Decrypt(string cipherText, string? customSalt = null)
        {
            // Empty input is rejected with the same exception as null.
            if (string.IsNullOrEmpty(cipherText))
            {
                throw new ArgumentNullException(nameof(cipherText));
            }

            string password = Password;
            string salt = string.IsNullOrEmpty(customSalt) ? Salt : customSalt;

            using (var aesAlg = new AesManaged())
            {
                var rgb = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
                byte[] key = rgb.GetBytes(aesAlg.KeySize / 8);
                byte[] iv = rgb.GetBytes(aesAlg.BlockSize / 8);
                var decryptor = aesAlg.CreateDecryptor(key, iv);

                // Invalid Base64 throws FormatException here. A password or salt that differs from
                // the one used to encrypt usually fails while reading.
                using (var memoryStream = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (var streamReader = new StreamReader(cryptoStream, Encoding.Unicode))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
        }
    }
}
