// Written for the build: Helper.Encrypt, missing from the first commit; the production interfaces (030, 033, 034)
// pass the passwords they show in GetInfo through it. Hands on to 053's AES helper (its placeholder password and salt).
using AESEncryption = DORLELIO.Library.Settings.AESEncryption;

namespace DORLELIO.Cliptest.Base.Misc
{
    public static partial class Helper
    {
        public static string Encrypt(string plainText) => string.IsNullOrEmpty(plainText) ? plainText : AESEncryption.Encrypt(plainText);

        // the reverse of Encrypt (the ViewClient's operator passwords)
        public static string Decrypt(string cipherText) => string.IsNullOrEmpty(cipherText) ? cipherText : AESEncryption.Decrypt(cipherText);
    }
}
