using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace DORLELIO.Licensing.Core.Helper
{
    /// <summary>
    /// Provides static methods for XML serialization and deserialization of objects.
    /// </summary>
    public static class Serialization
    {
        /// <summary>
        /// Serializes an object to an XElement using XML serialization.
        /// </summary>
        /// <typeparam name="T">The type of object to serialize.</typeparam>
        /// <param name="input">The object to serialize.</param>
        /// <returns>An XElement representation of the object, or null if serialization fails.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XElement? Serialize<T>(T input)
        {
            // A null input and any failure during serialization both return null, so callers
            // cannot tell the two apart.
            if (ReferenceEquals(input, null))
            {
                return null;
            }
            
            try
            {
                XElement? xml = null;
                MemoryStream memoryStream = new MemoryStream();
                using (TextWriter streamWriter = new StreamWriter(memoryStream))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                    XmlSerializerNamespaces xmlSerializerNamespaces = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace keeps the xsi and xsd
                    // declarations off the root element.
                    xmlSerializerNamespaces.Add("", "");
                    xmlSerializer.Serialize(streamWriter, input, xmlSerializerNamespaces);
                    xml = XElement.Parse(Encoding.ASCII.GetString(memoryStream.ToArray()));
                }
                return xml;
            }
            catch (Exception)
            {
                // Every exception is swallowed, including one from a type that XmlSerializer
                // cannot handle.
                return null;
            }
        }

        /// <summary>
        /// Deserializes an XElement to an object of type T using XML serialization.
        /// </summary>
        /// <typeparam name="T">The type of object to deserialize to.</typeparam>
        /// <param name="xElement">The XElement to deserialize.</param>
        /// <returns>An object of type T, or default(T) if deserialization fails.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T? Deserialize<T>(XElement? xElement)
        {
            T? result;
            // A null element and any failure both give default(T). For value types, this cannot be
            // told apart from a real zero-valued result.
            if (xElement == null)
            {
                result = default;
                return result;
            }
            
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                // XmlSerializer checks the root name against T. A mismatch throws, which the catch
                // turns into default(T).
                XmlReader reader = xElement.CreateReader();
                result = (T?)xmlSerializer.Deserialize(reader);
            }
            catch
            {
                T? obj2 = default;
                result = obj2;
            }
            
            return result;
        }
    }
}
