// Written for the build: Helper.Encrypt, missing from the first commit; the production interfaces (030, 033, 034)
// pass the passwords they show in GetInfo through it. AES with the placeholder password that 053 also uses.
using System.Security.Cryptography;
using System.Text;

namespace DORLELIO.Cliptest.Base.Misc
{
    public static partial class Helper
    {
        private const string EncryptPassword = "CHANGE_ME_PASSWORD";

        public static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText)) return plainText;
            using var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(EncryptPassword));
            var data = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length)).ToArray());
        }

        // the reverse of Encrypt (the ViewClient's operator passwords)
        public static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText)) return cipherText;
            using var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(EncryptPassword));
            var data = Convert.FromBase64String(cipherText);
            aes.IV = data.Take(16).ToArray();
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16));
        }
    }
}
