using Shared = DORLELIO.Library.Settings.AESEncryption;

namespace DORLELIO.Library.Encryption.AES
{
    // The maker's AES library is not in the repository; this hands on to 053's AES helper
    // (DORLELIO.Library.Settings, InternalsVisibleTo this program) with the caller's password and salt.
    public static class AESEncryption
    {
        public static string Encrypt(string plainText, string password, string salt) => WithPassword(password, () => Shared.Encrypt(plainText, salt));

        public static string Decrypt(string cipherText, string password, string salt) => WithPassword(password, () => Shared.Decrypt(cipherText, salt));

        private static string WithPassword(string password, System.Func<string> crypt)
        {
            lock (typeof(Shared))
            {
                string previous = Shared.Password;
                Shared.Password = password;
                try { return crypt(); }
                finally { Shared.Password = previous; }
            }
        }
    }
}
