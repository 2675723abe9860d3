/*
 * Converts objects to and from XElement trees with XmlSerializer, and compresses strings to Base64
 * text and back. The XML methods catch failures, pass them to Logger.Log and return null or
 * default(T), so callers must check results; the zip methods let exceptions escape. Zip and Unzip
 * are inverses only as a pair, since both use UTF-16 text and gzip.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;

namespace DORLELIO.PrintProcessor.Base.Misc.Helper
{
    public static class SerializationHelper
    {
        public static XElement serialize<T>(T input)
        {
            if (input == null)
            {
                Logger.Log(LogLevels.Error, "Error during serialization - input was null");
                return null;
            }
            try
            {
                XElement xElement = null;
                MemoryStream ms = new MemoryStream();
                using (TextWriter tw = new StreamWriter(ms))
                {
                    XmlSerializer xSer = new XmlSerializer(typeof(T));
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    // Registering an empty prefix and namespace stops XmlSerializer from emitting
                    // the default xsi and xsd namespace declarations on the root.
                    ns.Add("", "");
                    xSer.Serialize(tw, input, ns);
                    // Decodes the written bytes as UTF-8, matching StreamWriter's default
                    // encoding, then parses them into the returned element.
                    xElement = XElement.Parse(Encoding.UTF8.GetString(ms.ToArray()));
                }
                return xElement;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, string.Format("Error during serialization\n{0}", input), ex);
                return null;
            }
        }

        public static T deserialize<T>(XElement xElement)
        {
            if (xElement == null)
            {
                Logger.Log(LogLevels.Error, "Error during deserialization - xElement was null");
                return default(T);
            }
            try
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(T));
                var reader = xElement.CreateReader();
                // The element name must match what XmlSerializer expects for T, such as its
                // XmlRoot name, or Deserialize throws and default(T) is returned.
                return (T)mySerializer.Deserialize(reader);
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Error, string.Format("Error during deserialization\n{0}", xElement), ex);
                return default(T);
            }
        }

        public static string Zip(string str)
        {
            // Takes the UTF-16 bytes of the string; a null str throws here.
            var bytes = Encoding.Unicode.GetBytes(str);

            using (MemoryStream msi = new MemoryStream(bytes))
            using (MemoryStream mso = new MemoryStream())
            {
                // The GZipStream must be disposed before mso is read, so that its final compressed
                // block and footer are written.
                using (GZipStream gs = new GZipStream(mso, CompressionMode.Compress))
                {
                    msi.CopyTo(gs);
                }

                return Convert.ToBase64String(mso.ToArray());
            }
        }

        public static string Unzip(string bytes)
        {
            using (MemoryStream msi = new MemoryStream(Convert.FromBase64String(bytes)))
            using (MemoryStream mso = new MemoryStream())
            {
                using (GZipStream gs = new GZipStream(msi, CompressionMode.Decompress))
                {
                    gs.CopyTo(mso);
                }

                // Must decode with Encoding.Unicode to match Zip; input that is not valid Base64
                // throws a FormatException earlier, when the stream is built.
                return Encoding.Unicode.GetString(mso.ToArray());
            }
        }
    }
}
