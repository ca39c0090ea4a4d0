using System;
using System.Xml;
using System.Web;

namespace DraneVio.Content.Xml
{
    /// <summary>
    /// Derives ISource to describe an Xml source and defines
    /// how to access this source and which data that should be transfered
    /// </summary>
    [Serializable]
    public class SourceXml : SourceWeb
	{

        #region Private members/properties

        /// <summary>
        /// Used as the POST request body by HandlerXml.
        /// </summary>
        private XmlDocument     xml             = null;

        #endregion

        #region CTors

        /// <summary>
        /// Default CTor
        /// </summary>
		public SourceXml()
		{}
        #endregion

        #region Public members/properties

        /// <summary>
        /// Gets/sets the source/target data of the xml-source/handler
        /// </summary>
        public virtual XmlDocument Xml
        {
            // A document with no root element makes HandlerXml.GetWithHttpPost throw.
            set { xml = value; }
            get { return xml; }
        }
        #endregion
	}
}
