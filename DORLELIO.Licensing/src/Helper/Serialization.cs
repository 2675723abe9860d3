using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace DORLELIO.Licensing.Helper
{
    /// <summary>
    /// Provides methodes for serializing and deserializing BELTEZA Licensing objects.
    /// </summary>
    public static class Serialization
    {
        #region Public Methods

        /// <summary>
        /// Serializes the specified input object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="input">The input.</param>
        /// <returns>Returns the serialized object. <c>null</c> if the source object is <c>null</c> or an error occurred.</returns>
        public static XElement Serialize<T>(T input)
        {
            // Null input and any serializer failure both return null.
            if (input == null)
                return null;

            try
            {
                XElement element = null;
                using (MemoryStream ms = new MemoryStream())
                using (TextWriter sw = new StreamWriter(ms))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    // An empty prefix and namespace keep the xsi and xsd declarations off the root
                    // element.
                    ns.Add("", "");
                    serializer.Serialize(sw, input, ns);
                    // Re-parsing the text yields an XElement without the XML declaration.
                    element = XElement.Parse(Encoding.UTF8.GetString(ms.ToArray()));
                }
                return element;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Deserializes the specified XML element.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xElement">The x element.</param>
        /// <returns>Returns the deserialized object. <c>default(T)</c> if the source object is <c>null</c> or an error occurred.</returns>
        public static T Deserialize<T>(XElement xElement)
        {
            if (xElement == null)
                return default(T);

            // Any failure, including a root element name that does not match T, gives default(T).
            // For a class that is null, the same as null input.
            T result;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                XmlReader reader = xElement.CreateReader();
                result = (T)serializer.Deserialize(reader);
            }
            catch
            {
                result = default(T);
            }

            return result;
        }

        #endregion

    }
}
