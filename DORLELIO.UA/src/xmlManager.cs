/*
 * Wraps XmlSerializer and LINQ to XML to turn typed objects into documents and back, from elements
 * or files. Each operation comes in a throwing form and a Try form. The Try form returns the
 * caught exception, or null on success, and sets the out value to default or null on failure.
 * GetElementValue follows a case-insensitive path of element names down from a root element.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace DORLELIO.UA;

public static class XmlManager
{
    private static XmlSerializerNamespaces _EmptySerializerNamespaces;

    static XmlManager()
    {
        _EmptySerializerNamespaces = new XmlSerializerNamespaces();
        // Mapping the empty prefix to the empty namespace stops the serializer from emitting the
        // default xmlns:xsi and xmlns:xsd attributes.
        _EmptySerializerNamespaces.Add(string.Empty, string.Empty);
    }

    public static T Deserialize<T>(XElement element)
    {
        // Each call builds a new serializer; T must be a public type with a parameterless
        // constructor.
        var serializer = new XmlSerializer(typeof(T));
        using var reader = element.CreateReader();
        return (T)serializer.Deserialize(reader);
    }

    public static Exception TryDeserialize<T>(XElement element, out T value)
    {
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            using var reader = element.CreateReader();
            value = (T)serializer.Deserialize(reader);
            return null;
        }
        catch (Exception exc)
        {
            value = default;
            return exc;
        }
    }

    public static T Deserialize<T>(string filePath)
    {
        var serializer = new XmlSerializer(typeof(T));
        using var reader = new StreamReader(filePath);
        return (T)serializer.Deserialize(reader);
    }

    public static Exception TryDeserialize<T>(string filePath, out T value)
    {
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            using var reader = new StreamReader(filePath);
            value = (T)serializer.Deserialize(reader);
            return null;
        }
        catch (Exception exc)
        {
            value = default;
            return exc;
        }
    }

    public static XDocument Serialize<T>(T value)
    {
        var serializer = new XmlSerializer(typeof(T));
        var document = new XDocument();
        // The writer must be disposed before the document is returned, because the written content
        // is only committed to the XDocument when the writer closes.
        using (var writer = document.CreateWriter())
        {
            serializer.Serialize(writer, value, _EmptySerializerNamespaces);
        }
        return document;
    }

    public static Exception TrySerialize<T>(T value, out XDocument document)
    {
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            document = new XDocument();
            using (var writer = document.CreateWriter())
            {
                serializer.Serialize(writer, value, _EmptySerializerNamespaces);
            }
            return null;
        }
        catch (Exception exc)
        {
            document = null;
            return exc;
        }
    }

    public static Exception TryParseDocument(string text, out XDocument document)
    {
        try
        {
            document = XDocument.Parse(text);
            return null;
        }
        catch (Exception exc)
        {
            document = null;
            return exc;
        }
    }

    public static Exception TryLoadDocument(string path, out XDocument document)
    {
        try
        {
            document = XDocument.Load(path);
            return null;
        }
        catch (Exception exc)
        {
            document = null;
            return exc;
        }
    }

    /// <summary>
    /// Example: path {"root","item","name"} on
    /// &lt;Root&gt;&lt;Item&gt;&lt;Name&gt;x&lt;/Name&gt;&lt;/Item&gt;&lt;/Root&gt; returns "x".
    /// The first name must match the given element itself, and no match gives null.
    /// </summary>
    public static string GetElementValue(XElement element, string[] elementNames)
    {
        var selected = GetElementByName(element, elementNames);
        return selected == null ? null : selected.Value;
    }

    private static XElement GetElementByName(XElement element, string[] elementNames, int elementLevel = 0)
    {
        // Fails on a null path, an exhausted path, or a name mismatch; the comparison ignores case
        // and uses the expanded name, so namespaced elements need "{ns}local".
        if (!(elementNames != null && elementLevel < elementNames.Length)
            || string.Compare(element.Name.ToString(), elementNames[elementLevel], true) != 0)
        {
            return null;
        }

        elementLevel++;
        // The last name has matched, so this element is the target.
        if (elementNames.Length == elementLevel) 
        {
            return element;
        }

        // Depth-first: the first child subtree that completes the path wins, even if later
        // siblings would also match.
        foreach (var e in element.Elements())
        {
            var ele = GetElementByName(e, elementNames, elementLevel);
            if (ele != null)
            {
                return ele;
            }
        }

        return null;
    }
}
