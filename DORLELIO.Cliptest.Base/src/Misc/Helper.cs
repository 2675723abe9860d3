/*
 * Converts objects to and from XML elements with XmlSerializer, packs text as GZip in base64 and
 * back, and fills bookmark templates. Serialize writes into an XDocument and hands back its root.
 * TryDeserialize reads an element back and logs failures instead of throwing, which Deserialize
 * turns into the type's default. Zip and Unzip are inverses: UTF-8 bytes compressed then
 * base64-encoded, and the reverse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.Misc
{
    /// <summary>
    /// XML serialization, compression and text helpers shared by all Cliptest programs.
    /// </summary>
    public static partial class Helper
    {
        /// <summary>
        /// The runtime type of obj picks the serializer, so obj must not be null.
        /// </summary>
        public static XElement Serialize(object obj, bool includeNamespaces = true)
        {
            var serializer = new XmlSerializer(obj.GetType());
            var document = new XDocument();
            using (var writer = document.CreateWriter())
            {
                if (includeNamespaces)
                {
                    serializer.Serialize(writer, obj);
                }
                else
                {
                    // An array holding only the empty qualified name keeps the serializer from
                    // writing its default xsi and xsd namespace declarations.
                    serializer.Serialize(writer, obj, new XmlSerializerNamespaces(new[] { System.Xml.XmlQualifiedName.Empty }));
                }
            }
            // The writer is disposed before Root is read, so the written element is in the
            // document by then.
            return document.Root;
        }

        // a missing or malformed element gives null, which its callers check for
        public static T Deserialize<T>(this XElement element) => TryDeserialize<T>(element, out var result) ? result : default;

        public static bool TryDeserialize<T>(this XElement element, out T result)
        {
            try
            {
                using var reader = element.CreateReader();
                result = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, a null element included, ends here as a warning.
                Logger.Log(LogLevels.Warn, ex);
                result = default;
                return false;
            }
        }

        /// <summary>
        /// GZip of the UTF-8 text, as base64.
        /// </summary>
        public static string Zip(string text)
        {
            using var output = new MemoryStream();
            // The GZip stream is disposed before ToArray so its last block and trailer reach the
            // output.
            using (var gzip = new GZipStream(output, CompressionMode.Compress))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                gzip.Write(bytes, 0, bytes.Length);
            }
            return Convert.ToBase64String(output.ToArray());
        }

        public static string Unzip(string zipped)
        {
            using var input = new MemoryStream(Convert.FromBase64String(zipped));
            using var gzip = new GZipStream(input, CompressionMode.Decompress);
            using var reader = new StreamReader(gzip, Encoding.UTF8);
            return reader.ReadToEnd();
        }

        public static string GetEnumDescription(Enum value)
        {
            // A combined flags value has no single field, so field is null and the plain ToString
            // text is returned.
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            return attribute?.Description ?? value.ToString();
        }

        /// <summary>
        /// Replaces each bookmark "[Name]" in the pattern by its value.
        /// </summary>
        public static string ReplaceBookmarks(string pattern, Dictionary<PrintingBookmarks, string> values)
        {
            if (pattern == null)
            {
                return null;
            }

            foreach (var value in values)
            {
                // Every occurrence of a key's enum name in brackets is replaced. A null value
                // removes the bookmark, and bookmarks with no entry stay in the text.
                pattern = pattern.Replace($"[{value.Key}]", value.Value);
            }
            return pattern;
        }
    }
}
