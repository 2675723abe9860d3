namespace LORLEDOR.Util
{
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Reads an encrypted XML file (Connections.sxml): a 16-byte IV, then the document encrypted
    /// with AES-256-CBC under the SHA-256 of the key string. The stream is closed afterwards.
    /// </summary>
    public static class XMLCrypt
    {
        public static XmlDocument Decrypt(Stream stream, string key)
        {
            using (Aes aes = Aes.Create())
            using (stream)
            {
                byte[] iv = new byte[16];
                stream.ReadExactly(iv);
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                aes.IV = iv;
                using (CryptoStream crypto = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(crypto);
                    return xmlDoc;
                }
            }
        }
    }
}
