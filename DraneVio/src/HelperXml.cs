using System;
using System.Text;
using System.IO;
using System.Xml;

namespace DraneVio
{
    /// <summary>
    /// Xml Helpers
    /// </summary>
    public class HelperXml
    {
        /// <summary>
        /// Indents the specified Xml Document
        /// </summary>
        /// <param name="xml"></param>
        /// <returns>String representation of the provided Xml Document</returns>
        public static string IndentXml(XmlDocument xml)
        {
            return IndentXml(xml, "\t");
        }

        /// <summary>
        /// Indents the specified Xml Document
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="indentChars">Chars used to indent</param>
        /// <returns>String representation of the provided Xml Document</returns>
        public static string IndentXml(XmlDocument xml, string indentChars)
        {
            return IndentXml(xml, indentChars, false);
        }

        /// <summary>
        /// Indents the specified Xml Document
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="indentChars">Chars used to indent</param>
        /// <param name="omitXmlDeclaration">Omit the XML declaration at the beginning of the string</param>
        /// <returns>String representation of the provided Xml Document</returns>
        public static string IndentXml(XmlDocument xml, string indentChars, bool omitXmlDeclaration)
        {

            XmlWriter xmlWriter = null;

            try
            {
                StringBuilder strBildr = new StringBuilder();
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = indentChars;
                settings.OmitXmlDeclaration= omitXmlDeclaration;
                // The writer works on a StringBuilder, which is UTF-16, so any declaration it
                // writes states utf-16 whatever encoding the source document used.
                xmlWriter = XmlWriter.Create(strBildr, settings);

                xml.WriteTo(xmlWriter);
                // Flush must run before the builder is read, or the writer may still hold buffered
                // text and the returned string comes out cut short.
                xmlWriter.Flush();
                //Return the indented xml
                return strBildr.ToString();
            }
            finally
            {
                //Close the writer
                if (xmlWriter != null)
                    xmlWriter.Close();
            }
        }

        /// <summary>
        /// Indents the specified Xml string
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns>String representation of the provided Xml Document</returns>
        public static string IndentXml(string xmlString)
        {
           return IndentXml(xmlString, false);
        }

        /// <summary>
        /// Indents the specified Xml string
        /// </summary>
        /// <param name="xmlString">Xml string to indent</param>
        /// <param name="omitXmlDeclaration">Omit the XML declaration at the beginning of the string</param>
        /// <returns>String representation of the provided Xml Document</returns>
        public static string IndentXml(string xmlString, bool omitXmlDeclaration)
        {
            XmlDocument workingXmlDoc = new XmlDocument();
            // Clearing the resolver stops LoadXml from fetching external DTDs or entities, so the
            // string is parsed using only what it contains.
            workingXmlDoc.XmlResolver = null;
            // LoadXml throws XmlException for input that is not well formed, and the caller
            // receives that exception.
            workingXmlDoc.LoadXml(xmlString);
            return IndentXml(workingXmlDoc, "\t", omitXmlDeclaration);
        }

        /// <summary>
        /// Indents the specified Xml string
        /// </summary>
        /// <param name="xmlString">Xml string to indent</param>
        /// <param name="indentChars">Chars used to indent</param>
        /// <param name="omitXmlDeclaration">Omit the XML declaration at the beginning of the string</param>
        /// <returns>String representation of the provided Xml Document</returns>
        public static string IndentXml(string xmlString, string indentChars, bool omitXmlDeclaration)
        {
            XmlDocument workingXmlDoc = new XmlDocument();
            workingXmlDoc.XmlResolver = null;
            workingXmlDoc.LoadXml(xmlString);
            return IndentXml(workingXmlDoc, indentChars, omitXmlDeclaration);
        }

        /// <summary>
        /// Indents the specified Xml string
        /// </summary>
        /// <param name="xmlString">Xml string to indent</param>
        /// <param name="indentChars">Chars used to indent</param>
        /// <param name="omitXmlDeclaration">Omit the XML declaration at the beginning of the string</param>
        /// <param name="nsmgr">Namespace manager</param>
        /// <returns>String representation of the provided Xml Document</returns>
        public static string  IndentXml(string xmlString, string indentChars, bool omitXmlDeclaration, XmlNamespaceManager nsmgr)
        {
            //Create the parser context by specifying the namespace manager
            XmlParserContext context = new XmlParserContext(null, nsmgr, null, XmlSpace.None);

            //Create the reader
            XmlReaderSettings settings = new XmlReaderSettings();
            // Fragment conformance lets the input hold text without a single root element, for
            // example a lone element whose namespace prefixes are declared only in nsmgr.
            settings.ConformanceLevel = ConformanceLevel.Fragment;

            //Load the nodes in, read till EOF. Fill the node with all the nodes
            XmlNode node = null;
            // The parser context supplies the namespace manager, so prefixes that nsmgr defines
            // can be resolved while reading.
            using (XmlReader reader = XmlReader.Create(new StringReader(xmlString), settings, context))
            {
                try
                {
                    XmlDocument tempDoc = new XmlDocument();
                    // ReadNode returns only the first node in the input, so any sibling nodes that
                    // follow it are left out of the result.
                    node = tempDoc.ReadNode(reader);
                }
                catch  { throw; } 
            }


            XmlWriter xmlWriter = null;
            try
            {
                StringBuilder strBildr = new StringBuilder();
                XmlWriterSettings writerSettings = new XmlWriterSettings();
                writerSettings.Indent = true;
                writerSettings.IndentChars = indentChars;
                // OmitXmlDeclaration takes effect only when the writer would produce a declaration
                // itself; any declaration node in the input is still written out.
                writerSettings.OmitXmlDeclaration = omitXmlDeclaration;
                xmlWriter = XmlWriter.Create(strBildr, writerSettings);

                // The catch above rethrows parse errors, so when parsing fails the caller
                // receives the XmlException itself and this point is not reached.
                node.WriteTo(xmlWriter);
                xmlWriter.Flush();
                //Return the indented xml
                return strBildr.ToString();
            }
            finally
            {
                //Close the writer
                if (xmlWriter != null)
                    xmlWriter.Close();
            } // end top most try-finally

        }


    }
}
