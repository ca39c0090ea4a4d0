using System;
using System.Text;
using System.Xml;
using DraneVio.Content.OGC.GML;

namespace DraneVio.Content.OGC.Filters
{
    /// <summary>
    /// A filter that represents the special-purpose <a href="resource://OGC_FILTER_6.9"><b>Like comparison</b></a> operator from OGC.
    /// </summary>
    /// <remarks>The Like comparison operator is a special case of the binary comparison operator that
    /// supports comparisons of a character string value expression operand with a text literal operand
    /// containing special characters, called character string comparison.
    /// </remarks>
    [Serializable()]
    public class LikeComparisonFilter : IFilter
    {
        #region Members fields

        /// <summary>
        /// Either operand may be any IOperand, such as a property name, literal or arithmetic
        /// expression; GetXml requires both to be set.
        /// </summary>
        private IOperand operand1;
        private IOperand operand2;
        /// <summary>
        /// Each metacharacter is optional. When one is null, its attribute is left out of the XML,
        /// so the receiving service applies its own default.
        /// </summary>
        private char? wildCard;
        private char? singleChar;
        private char? escapeChar;

        #endregion

        #region Constructors

        public LikeComparisonFilter()
        { }

        public LikeComparisonFilter(IOperand operand1, IOperand operand2)
        {
            Operand1 = operand1;
            Operand2 = operand2;
        }

        /// <summary>
        /// The metacharacters are stored as given; nothing checks that they differ from each other.
        /// </summary>
        public LikeComparisonFilter(IOperand operand1, IOperand operand2, char? wildCard, char? singleChar, char? escapeChar)
        {
            Operand1 = operand1;
            Operand2 = operand2;
            WildCard = wildCard;
            SingleChar = singleChar;
            EscapeChar = escapeChar;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the left side operand of the expression.
        /// </summary>
        public IOperand Operand1
        {
            get { return operand1; }
            set { operand1 = value; }
        }

        /// <summary>
        /// Gets the right side operand of the expression. 
        /// </summary>
        public IOperand Operand2
        {
            get { return operand2; }
            set { operand2 = value; }
        }

        /// <summary>
        /// This is the character used to represent any sequence of zero or more characters
        /// </summary>
        public char? WildCard
        {
            get { return wildCard; }
            set { wildCard = value; }
        }

        /// <summary>
        /// This is the character used to represent any single character.
        /// </summary>
        public char? SingleChar
        {
            get { return singleChar; }
            set { singleChar = value; }
        }

        /// <summary>
        /// This is the character used to escape metacharacters.
        /// </summary>
        /// <remarks>A wildCard character escape string is a specified string value that consists of a single character, 
        /// by which a wildCard character can be escaped so as to be string matched but not pattern matched</remarks>
        public char? EscapeChar
        {
            get { return escapeChar; }
            set { escapeChar = value; }
        }

        /// <summary>
        /// Gets the xml for the specified OGC like comparison filter spec.
        /// </summary>
        /// <remarks>The xml is build using <b><a href="resource://FE">Filter Encoding specification</a></b>.</remarks>
        /// <returns>A string with the xml for the specified OGC like comparison spec filter.</returns>
        /// <exception cref="InvalidOperationException">Thrown when either the Operator1 or Operator2 are not set.</exception>
        public string GetXml(GmlVersions version)
        {
            // Both operands are checked before any output is built, so a partly built element is
            // never returned.
            if (Operand1 == null)
                throw new InvalidOperationException("The Operand1 must not be null.");
            if (Operand2 == null)
                throw new InvalidOperationException("The Operand2 must not be null.");

            StringBuilder builder = new StringBuilder();

            // The attributes are written in a fixed order: wildCard, then singleChar, then
            // escapeChar. The element is closed only after all present attributes have been added.
            builder.Append("<ogc:PropertyIsLike");

            if (WildCard != null)
            {
                builder.Append(" wildCard=\"");
                // A char is written as its single-character string; for example, '*' gives
                // wildCard="*". The value is not XML-escaped, so a quote or '<' here would be
                // emitted as is.
                builder.Append(WildCard.ToString());
                builder.Append("\"");
            }

            if (SingleChar != null)
            {
                builder.Append(" singleChar=\"");
                builder.Append(SingleChar.ToString());
                builder.Append("\"");
            }

            if (EscapeChar != null)
            {
                builder.Append(" escapeChar=\"");
                builder.Append(EscapeChar.ToString());
                builder.Append("\"");
            }

            builder.Append(">");

            // The property operand is written first and the pattern literal second. The order of
            // these two calls is the operand order in the element.
            builder.Append(Operand1.GetXml());
            builder.Append(Operand2.GetXml());

            builder.Append("</ogc:PropertyIsLike>");

            return builder.ToString();
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Parses the specified node and returns a FilterLike if the xml node represent an OGC like comparison spec filter.
        /// </summary>
        /// <param name="node">The node to be parsed.</param>
        /// <param name="nsmgr">The xml namespace manager.</param>
        /// <returns>FiltertLike</returns>
        internal static IFilter Parse(XmlNode node, XmlNamespaceManager nsmgr)
        {
            //Local variables definitions.
            LikeComparisonFilter filter = null;

            // Any failure while reading the node is logged and turns into a null result instead of
            // an exception. Callers must test for null.
            try
            {
                //Create a new FilterBinary.
                filter = new LikeComparisonFilter();

                //Set the filter attributes.
                XmlAttribute wildCard = node.Attributes["wildCard"];

                // Only the first character of the attribute is kept, so wildCard="%x" yields '%'.
                // An empty attribute value makes the index throw, which lands in the catch and
                // returns null.
                if (wildCard != null)
                    filter.WildCard = wildCard.Value[0];

                XmlAttribute singleChar = node.Attributes["singleChar"];

                if (singleChar != null)
                    filter.SingleChar = singleChar.Value[0];

                // The escape character is read from the attribute named "escapeChar", or from "escape" when that is absent.
                XmlAttribute escape = node.Attributes["escapeChar"] ?? node.Attributes["escape"];

                if (escape != null)
                    filter.EscapeChar = escape.Value[0];

                //Set the filter operands.
                filter.Operand1 = FilterParser.ParseOperand(node.FirstChild, nsmgr);
                // The first and last child nodes are taken as the two operands. With a single
                // child, both operands parse from the same node.
                filter.Operand2 = FilterParser.ParseOperand(node.LastChild, nsmgr);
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
            get { return FilterTypes.Like; }
        }

        #endregion
    }
}
