using System;
using System.Xml;

namespace DraneVio.Content.Xml
{
    /// <summary>
    /// Data class for xml data
    /// </summary>
    [Serializable]
    public class DataXml : DataObject
    {
        #region Private members/properties

        private XmlDocument xml = null;

        #endregion

        #region CTors

        /// <summary>
        /// Default CTor
        /// </summary>
        public DataXml()
        {
            xml = null;
        }

        #endregion

        #region Public members/properties
        /// <summary>
        /// Gets or sets the data holder
        /// </summary>
        public virtual XmlDocument Xml
        {
            set { this.xml = value; }
            get { return this.xml; }
        }

        #endregion

        #region Overriden functions: HasData/ClearData

        /// <summary>
        /// Data available
        /// </summary>
        public override bool HasData()
        {
            // A document with no nodes counts as having no data, the same as null.
            return (this.xml != null && this.xml.HasChildNodes);
        }

        /// <summary>
        /// Clears the data holder
        /// </summary>
        public override void ClearData()
        {
            // Drops the reference instead of clearing the document, so other holders of the old
            // document still see its contents.
            this.xml = null;
        }

        #endregion
    }
}
