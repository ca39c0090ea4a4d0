using System;
using System.Text;
using System.Xml;

namespace DraneVio.Content.OGC.Filters
{
    /// <summary>
    /// A filter that represents the <a href="resource://OGC_FILTER_6.11"><b>Null comparison</b></a> operator from OGC.
    /// </summary>
    /// <remarks>The Null comparison operator provides a method for determining if an attribute does not have a value.</remarks>
    [Serializable()]
    public class NullComparisonFilter : IFilter
    {
        #region Members fields

        /// <summary>
        /// The single property operand being tested. GetXml requires it to be set.
        /// </summary>
        private IOperand operand;

        #endregion

        #region Constructors

        public NullComparisonFilter()
        { }

        public NullComparisonFilter(IOperand operand)
        {
            Operand = operand;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the left side operand of the expression.
        /// </summary>
        public IOperand Operand
        {
            get { return operand; }
            set { operand = value; }
        }

        /// <summary>
        /// Gets the xml for the specified OGC filter Null spec.
        /// </summary>
        /// <remarks>The xml is build using <b><a href="resource://FE">Filter Encoding specification</a></b>.</remarks>
        /// <returns>A string with the xml for the specified OGC filter Null operator spec.</returns>
        /// <exception cref="InvalidOperationException">Thrown when the Operand is not set.</exception>
        public string GetXml(GML.GmlVersions version)
        {
            if (Operand == null)
                throw new InvalidOperationException("The Operand must not be null.");

            // The element takes only the operand and no attributes. The operand's own GetXml
            // output is inserted without change.
            return "<ogc:PropertyIsNull>" + Operand.GetXml() + "</ogc:PropertyIsNull>";
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Parses the specified node and returns a FilterLike if the xml node represent an OGC filter Null spec.
        /// </summary>
        /// <param name="node">The node to be parsed.</param>
        /// <param name="nsmgr">The xml namespace manager.</param>
        /// <returns>FilterNull</returns>
        internal static IFilter Parse(XmlNode node, XmlNamespaceManager nsmgr)
        {
            //Local variables definitions.
            NullComparisonFilter filter = null;

            // Any failure while reading the node is logged and returns null instead of an
            // exception.
            try
            {
                //Create a new FilterNull.
                filter = new NullComparisonFilter();

                //Set the filter operands.
                filter.Operand = FilterParser.ParseOperand(node.FirstChild, nsmgr);
            }
            catch (Exception ex)
            {
                filter = null;

                MessagesLog.Add(ex);
            }

            return filter;
        }

        #endregion

        #region IFilter Members

        public FilterTypes FilterType
        {
            get { return FilterTypes.Null; }
        }

        #endregion
    }
}
