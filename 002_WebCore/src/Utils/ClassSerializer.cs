using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace WebCore.Utils
{
    /// <summary>
    /// File and string helpers for XML and binary serialization of objects.
    /// </summary>
    public static class ClassSerializer
    {
        /// <summary>
        /// Serialize class to binary file
        /// </summary>
        /// <typeparam name="T">Type of class</typeparam>
        /// <param name="cls">Instance of class</param>
        /// <param name="filename">File name</param>
        public static void SerializeBin<T>(T cls, string filename)
        {
            // FileMode.Create truncates an existing file.
            using (Stream fs = File.Open(filename, FileMode.Create))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fs, cls);
            }
        }

        /// <summary>
        /// Deserialize class from binary file
        /// </summary>
        /// <typeparam name="T">Class to deserialize</typeparam>
        /// <param name="filename">File name</param>
        public static T DeserializeBin<T>(string filename)
        {
            using (Stream fs = File.Open(filename, FileMode.Open))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The cast throws InvalidCastException when the file holds another type.
                return (T)bf.Deserialize(fs);
            }
        }

        /// <summary>
        /// Serialize instace to XML file
        /// </summary>
        public static void SerializeXml<T>(T cls, string filename)
        {
            // A bare file name gives an empty directory name: the current folder, nothing to create.
            string folder = Path.GetDirectoryName(filename);
            if (folder.HasValue() && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            // Uses the runtime type, so the file may later need that same type for
            // DeserializeXml<T>.
            XmlSerializer serializer = new XmlSerializer(cls.GetType());
            using (StreamWriter file = new StreamWriter(filename))
            {
                serializer.Serialize(file, cls);
                file.Flush();
            }
        }

        /// <summary>
        /// Deserilize class from XML File
        /// </summary>
        /// <returns>New instance</returns>
        public static T DeserializeXml<T>(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StreamReader reader = new StreamReader(filename))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Serialize object to XML string. Can be format as easy XML or pure string.
        /// <para>Must be use only with teh Serializable class!</para>
        /// </summary>        
        /// <typeparam name="T">Serializable class</typeparam>
        /// <param name="cls">Object</param>
        /// <param name="format">When true will be format else give pure string</param>
        /// <returns>Formated XML or Pure string</returns>
        public static string Object2Xml<T>(T cls, bool format = true)
        {
            // musi to tady byt takhle, protoze jinak generuje XSD aj...
            using (var stringWriter = new StringWriter())
            {
                // Writing through XmlTextWriter produces the utf-16 declaration that
                // RemoveXmlDeclarations expects.
                using (XmlTextWriter textWriter = new XmlTextWriter(stringWriter))
                {
                    var serializer = new XmlSerializer(cls.GetType());
                    serializer.Serialize(textWriter, cls);
                }
                return format ? FormatXml(stringWriter.ToString()) : stringWriter.ToString();
            }
        }

        /// <summary>
        /// Convert Xml string to selected class. Must be: <see cref="Serializable"/>
        /// </summary>
        /// <typeparam name="T">Serializable output class</typeparam>
        /// <param name="xmlContent">Xml content</param>
        /// <returns>New instance class T</returns>
        public static T Xml2Object<T>(string xmlContent)
        {
            // Lowers "True" and "False" only where they are a whole element or attribute value, so
            // XmlSerializer can read boolean values written that way; other text stays as it is.
            xmlContent = Regex.Replace(xmlContent, "(?<=>|=\")(True|False)(?=<|\")", m => m.Value.ToLowerInvariant());
            using (var stringReader = new StringReader(xmlContent))
            {
                using (XmlTextReader textReader = new XmlTextReader(stringReader))
                {
                    // No external entities or DTDs are resolved while reading.
                    textReader.XmlResolver = null;
                    var serializer = new XmlSerializer(typeof(T));
                    return (T)serializer.Deserialize(textReader);
                }
            }
        }

        /// <summary>
        /// Format raw xml content to easy-reading output
        /// </summary>
        /// <param name="xmlContent">xml content</param>
        /// <param name="removeXmlDeclaration">Removes xml header (version, encoding)</param>
        public static string FormatXml(string xmlContent, bool removeXmlDeclaration = false)
        {
            // Null or empty input returns null rather than an empty string.
            if (!xmlContent.HasValue()) { return null; }
            // Content given escaped as a whole is turned back into real tags before parsing; the
            // escaped text values of real XML stay escaped.
            if (xmlContent.StartsWith("&lt;")) { xmlContent = xmlContent.Replace("&lt;", "<").Replace("&gt;", ">"); }
            if (removeXmlDeclaration) { xmlContent = RemoveXmlDeclarations(xmlContent); }
            using (MemoryStream mStream = new MemoryStream())
            {
                // Written as UTF-16 into the stream; the reader below detects that from the
                // byte-order mark.
                using (XmlTextWriter writer = new XmlTextWriter(mStream, Encoding.Unicode))
                {
                    XmlDocument document = new XmlDocument();
                    document.XmlResolver = null;
                    document.LoadXml(xmlContent);
                    writer.Formatting = System.Xml.Formatting.Indented;
                    document.WriteContentTo(writer);
                    writer.Flush();
                    mStream.Flush();
                    // Rewinds so the reader starts at the beginning of what was written.
                    mStream.Position = 0;
                    using (StreamReader sReader = new StreamReader(mStream))
                    {
                        return sReader.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Make deep copy off selected instance
        /// </summary>
        /// <typeparam name="T">Serializable type</typeparam>
        /// <param name="cls">Instance to copy</param>
        /// <returns>New instance</returns>
        public static T Clone<T>(T cls)
        {
            // The type and everything it references must be marked Serializable, or Serialize
            // throws.
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, cls);
                ms.Position = 0;
                return (T)formatter.Deserialize(ms);
            }
        }

        /// <summary>
        /// Remove all namespaces from XML content
        /// <para>Don't need declare in xml header: xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"</para>
        /// </summary>
        public static XElement RemoveAllNamespaces(string xmlContent)
        {
            return RemoveAllNamespaces(XElement.Parse(xmlContent));
        }

        /// <summary>
        /// Remove all namespaces from XML content
        /// <para>Don't need declare in xml header: xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"</para>
        /// </summary>
        public static XElement RemoveAllNamespaces(XElement e)
        {
            // Rebuilds the tree with local names only, dropping namespace declarations; prefixed
            // attributes such as xsi:nil keep their value under the bare name.
            return new XElement(e.Name.LocalName,
              (from n in e.Nodes()
               select ((n is XElement) ? RemoveAllNamespaces(n as XElement) : n)),
                  (e.HasAttributes) ?
                    (from a in e.Attributes()
                     where (!a.IsNamespaceDeclaration)  // odstraneni namespace
                     select new XAttribute(a.Name.LocalName, a.Value)) : null);
        }

        /// <summary>
        /// Remove XML header
        /// </summary>
        public static string RemoveXmlDeclarations(string content)
        {
            // Removes only this exact utf-16 declaration; any other declaration text stays.
            return content.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "");
        }
    }
}
