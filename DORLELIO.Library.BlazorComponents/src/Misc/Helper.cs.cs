/*
 * Collects unrelated static utilities: text encryption, XML round-tripping, hex and character
 * conversion, network probes, enum descriptions and epoch time. The only shared state is the
 * password and salt pair, which both public crypto extensions pass into their private overloads.
 * The XML and crypto wrappers convert any failure into an empty, null or default result rather
 * than an exception. IsHostAndPortOnline depends on Ping succeeding before it tries a TCP
 * connection.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace DORLELIO.Library.BlazorComponents.Misc
{
    public static class Helper
    {
        /// <summary>
        /// Used by both Encrypt and Decrypt. Changing it or the salt makes earlier ciphertext
        /// decrypt to an empty string.
        /// </summary>
        private static string cryptoPW = "<CRYPTO_PASSWORD>";
        private static string salt = "<CRYPTO_SALT>";

        public static string Encrypt(this string clearPassword)
        {
            // Whitespace-only input is treated like null and yields an empty string rather than
            // ciphertext.
            if (string.IsNullOrEmpty(clearPassword) || string.IsNullOrEmpty(clearPassword.Trim()))
            {
                return string.Empty;
            }
            else return Encrypt(clearPassword, cryptoPW, salt);
        }

        public static string Decrypt(this string encryptedPassword)
        {
            if (string.IsNullOrEmpty(encryptedPassword) || string.IsNullOrEmpty(encryptedPassword.Trim()))
            {
                return string.Empty;
            }
            else
            {
                // Any failure, such as invalid Base64 or a key mismatch, is swallowed. The result
                // is then indistinguishable from blank input.
                try { return Decrypt(encryptedPassword, cryptoPW, salt); }
                catch (Exception) { return string.Empty; }
            }
        }

        private static string Encrypt(string plainText, string password, string salt)
        {
            if (string.IsNullOrEmpty(plainText)) throw new ArgumentNullException("plainText");
            if (string.IsNullOrEmpty(password)) throw new ArgumentNullException("password");
            if (string.IsNullOrEmpty(salt)) throw new ArgumentNullException("salt");
            // Encoding.Unicode turns each character into two bytes, so four characters give the
            // eight salt bytes Rfc2898DeriveBytes requires.
            if (salt.Length < 4) throw new ArgumentOutOfRangeException("salt", "Salt muss mehr als 3 Zeichen lang sein.");

            using (AesManaged aesAlg = new AesManaged())
            {
                var rfc = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
                // Key and IV are drawn in sequence from one derivation stream. With the AesManaged
                // defaults of 256-bit key and 128-bit block, that is 32 bytes of key then 16 of
                // IV. Decrypt must draw them in the same order. Because the IV is derived rather
                // than random, equal plaintexts give equal ciphertexts.
                byte[] key = rfc.GetBytes(aesAlg.KeySize / 8);
                byte[] iv = rfc.GetBytes(aesAlg.BlockSize / 8);

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(key, iv);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt, Encoding.Unicode))
                        {
                            // The text is written as UTF-16, so Decrypt must read it back with
                            // Encoding.Unicode.
                            swEncrypt.Write(plainText);
                        }
                    }
                    // The Base64 conversion comes after the CryptoStream is disposed, because
                    // disposal writes the final padded block into the MemoryStream.
                    return Convert.ToBase64String(msEncrypt.ToArray());
                }
            }
        }

        /// <summary>
        /// Unlike Encrypt, this does not check the salt length. A salt that is too short fails
        /// inside the derivation, and the public Decrypt turns that failure into an empty string.
        /// </summary>
        private static string Decrypt(string cipherText, string password, string salt)
        {
            if (string.IsNullOrEmpty(cipherText)) throw new ArgumentNullException("cipherText");
            if (string.IsNullOrEmpty(password)) throw new ArgumentNullException("password");
            if (string.IsNullOrEmpty(salt)) throw new ArgumentNullException("salt");

            using (AesManaged aesAlg = new AesManaged())
            {
                var rfc = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
                byte[] key = rfc.GetBytes(aesAlg.KeySize / 8);
                byte[] iv = rfc.GetBytes(aesAlg.BlockSize / 8);

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(key, iv);

                using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt, Encoding.Unicode))
                        {
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
        }

        public static string GetEnumDescription(Enum en)
        {
            if (en == null) return string.Empty;

            Type type = en.GetType();
            // A combined flags value such as "A, B", or an undefined numeric value, matches no
            // member and falls back to ToString.
            MemberInfo[] memInfo = type.GetMember(en.ToString());
            if (memInfo.Length == 0)
            {
                return en.ToString();
            }

            object[] attributes = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? ((DescriptionAttribute)attributes[0]).Description : en.ToString();
        }

        public static XElement Serialize<T>(T input, Encoding encoding = null)
        {
            if (input == null) return null;

            try
            {
                XElement xElem;

                using MemoryStream memStream = new MemoryStream();
                using TextWriter streamWriter = new StreamWriter(memStream);
                var xmlSerializer = new XmlSerializer(typeof(T));

                var emptyNs = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace keeps the serializer from adding
                // xsi and xsd declarations to the root element.
                emptyNs.Add("", "");
                xmlSerializer.Serialize(streamWriter, input, emptyNs);

                // StreamWriter writes UTF-8 by default, so the default decoding matches those
                // bytes. Passing another encoding changes how they are read back.
                encoding ??= Encoding.UTF8;
                xElem = XElement.Parse(encoding.GetString(memStream.ToArray()));

                return xElem;
            }
            catch (Exception)
            {
                // Any serializer or parse failure yields null, the same result as null input.
                return null;
            }
        }

        public static bool TrySerialize<T>(T input, out XElement output, Encoding encoding = null)
        {
            output = null;
            if (input == null) return false;

            try
            {
                using (var memStream = new MemoryStream())
                {
                    using (TextWriter streamWriter = new StreamWriter(memStream))
                    {
                        var xmlSerializer = new XmlSerializer(typeof(T));

                        var emptyNs = new XmlSerializerNamespaces();
                        emptyNs.Add("", "");
                        xmlSerializer.Serialize(streamWriter, input, emptyNs);

                        encoding ??= Encoding.UTF8;
                        // output is assigned only after parsing succeeds, so it stays null
                        // whenever false is returned.
                        output = XElement.Parse(encoding.GetString(memStream.ToArray()));
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static T Deserialize<T>(XElement xElement)
        {
            // For value types, default is also a legitimate result. TryDeserialize is the overload
            // that tells failure apart from a real default.
            if (xElement == null) return default;

            try
            {
                var serializer = new XmlSerializer(typeof(T));
                var reader = xElement.CreateReader();
                return (T)serializer.Deserialize(reader);
            }
            catch (Exception)
            {
                return default;
            }
        }

        public static bool TryDeserialize<T>(XElement xElement, out T output)
        {
            output = default;
            if (xElement == null) return false;

            try
            {
                var serializer = new XmlSerializer(typeof(T));
                var reader = xElement.CreateReader();
                output = (T)serializer.Deserialize(reader);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool Ping(string host)
        {
            var pingSender = new Ping();
            var options = new PingOptions { DontFragment = true };

            var buffer = Encoding.ASCII.GetBytes("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
            // Sends a 32-byte ASCII payload with a 120 ms timeout. Errors such as an unresolvable
            // host propagate as exceptions, while a timed-out reply only returns false.
            var reply = pingSender.Send(host, 120, buffer, options);
            return reply is { Status: IPStatus.Success };
        }

        public static byte[] HexStringToByteArray(string hex)
        {
            // Takes the even indexes 0, 2, 4 and reads two digits from each, so "0A1F" gives
            // {0x0A, 0x1F}. Odd-length input throws on the last Substring.
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        public static string ByteArrayToHexString(byte[] data)
        {
            // BitConverter yields "0A-1F". Removing the dashes gives upper-case "0A1F".
            return BitConverter.ToString(data).Replace("-", "");
        }

        public static string HexStringToAsciiString(string hexString)
        {
            string ret = string.Empty;

            for (int i = 0; i < hexString.Length; i += 2)
            {
                // Each digit pair becomes one character code, so "4142" gives "AB".
                ret += Convert.ToChar(Convert.ToInt64(hexString.Substring(i, 2), 16));
            }

            return ret;
        }

        public static string AsciiStringToHexString(string asciiString)
        {
            StringBuilder ret = new StringBuilder();

            foreach (char c in asciiString)
            {
                // Characters above 0xFF produce more than two digits, for example U+20AC gives
                // "20AC". HexStringToAsciiString would then read that as two characters.
                ret.Append(Convert.ToInt32(c).ToString("X2"));
            }

            return ret.ToString();
        }

        public static string GetLocalv4IpAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            // Returns the first IPv4 entry in resolver order, or null when the host has only IPv6
            // addresses.
            var ip = host.AddressList.FirstOrDefault(addr => addr.AddressFamily == AddressFamily.InterNetwork);
            return ip?.ToString();
        }

        public static double DateTimeToUnixTimestamp(DateTime dateTime)
        {
            // The result is in milliseconds, e.g. 1970-01-01 00:00:01 gives 1000. DateTimeKind is
            // ignored, so a local time is measured as if it were UTC.
            return (dateTime - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        public static bool IsHostAndPortOnline(string host, int port, int timeOutMs = 3000)
        {
            try
            {
                // Hosts that drop ICMP report false here even when the port is open.
                if (!Ping(host)) return false;
                using (var client = new TcpClient())
                {
                    // Wait returns false on timeout. A refused connection throws
                    // AggregateException instead, which the catch below maps to false.
                    var result = client.ConnectAsync(host, port).Wait(timeOutMs);
                    return result;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
