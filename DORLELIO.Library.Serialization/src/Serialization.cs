using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Text;

namespace DORLELIO.Library.Serialization
{
    public static class Serialization
    {
        /// <summary> 
        /// Serialize an input into an XElement
        /// </summary> 
        /// <typeparam name="T">Type of input</typeparam>
        /// <param name="input">Object to be serialized</param>
        /// <returns>XElement of the serialized object</returns>   
        public static XElement Serialize<T>(T input)
        {
            return Serialize(input, Encoding.UTF8);
        }

        /// <summary> 
        /// Serialize an input into an XElement
        /// </summary> 
        /// <typeparam name="T">Type of input</typeparam>
        /// <param name="input">Object to be serialized</param>
        /// <param name="encoding">Encoding type for the serialization</param>
        /// <returns>XElement of the serialized object</returns>   
        public static XElement Serialize<T>(T input, Encoding encoding)
        {
            // For value types T this check never fires, since a boxed value is never null.
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            var serializedObject = default(XElement);
            var ms = new MemoryStream();

            using (TextWriter tw = new StreamWriter(ms, encoding))
            {
                var serializer = new XmlSerializer(typeof(T));
                var xsn = new XmlSerializerNamespaces();
                // Registering an empty prefix and namespace stops XmlSerializer from emitting the
                // default xsi and xsd namespace declarations on the root element.
                xsn.Add("", "");
                serializer.Serialize(tw, input, xsn);
                // The StreamWriter writes with the given encoding, and the same encoding decodes
                // these bytes; StreamReader drops any byte order mark before parsing.
                serializedObject = XElement.Parse(new StreamReader(new MemoryStream(ms.ToArray()), encoding).ReadToEnd());
            }

            return serializedObject;
        }

        /// <summary> 
        /// Deserialize an XElement into a serialized object
        /// </summary> 
        /// <typeparam name="T">Type you wish to deserialize your XElement into</typeparam>
        /// <param name="xElement">XElement to be deserialized back into an object</param>
        /// <returns>The object type T that xElement was serialized from</returns>   
        public static T Deserialize<T>(XElement xElement)
        {
            if (xElement == null)
            {
                throw new ArgumentNullException("xElement");
            }

            var serializer = new XmlSerializer(typeof(T));
            var reader = xElement.CreateReader();
            // The element's root name must match what XmlSerializer expects for T, otherwise
            // Deserialize throws InvalidOperationException.
            return (T)serializer.Deserialize(reader);
        }
    }
}
