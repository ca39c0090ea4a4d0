using System;
using System.Xml.Schema;
using System.IO;

namespace DraneVio.Content.OGC.GML
{
    /// <summary>
    /// The source of a GML file for a handler
    /// </summary>
    [Serializable]
    public class SourceGMLFile : SourceFileBase
    {
        #region MEMBERS

        /// <summary>
        /// The XML schemas for the GML data
        /// </summary>
        [NonSerialized]
        private XmlSchemaSet schemas;

        /// <summary>
        /// Used to choose the non-validating parser when the handler's UseSchema is false.
        /// </summary>
        private GmlVersions format;

        #endregion MEMBERS

        public string FullFileName
        {
            get
            {
                // Path.Combine returns FileName unchanged when FileName is rooted.
                return Path.Combine(this.FilePath, this.FileName);
            }
        }

        /// <summary>
        /// Not serialized, so after deserialization this is null until it is set again.
        /// </summary>
        public XmlSchemaSet Schemas
        {
            get
            {
                return schemas;
            }
            set
            {
                schemas = value;
            }
        }


        public GmlVersions Format
        {
            get
            {
                return format;
            }
            set
            {
                format = value;
            }
        }
    }
}
