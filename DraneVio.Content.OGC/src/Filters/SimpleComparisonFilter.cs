using System;
using System.Text;
using System.Xml;

namespace DraneVio.Content.OGC.Filters
{
    /// <summary>
    /// A filter that represents a simple-datatype <a href="resource://OGC_FILTER_6.5.3">binary filter</a> operator from OGC.
    /// </summary>
    /// <remarks>A binary comparison operator is a type of comparison filter which
    /// simply states that its two operands either are (equal) or are not (not equal)
    /// or compare to each other in some way specified by the comparison type.
    /// </remarks>
    [Serializable()]
    public class SimpleComparisonFilter : IFilter
    {
        #region Members fields

        private IOperand operand1;
        private IOperand operand2;
        private BinaryComparisonOperators binaryOperator;

        /// <summary>
        /// Defaults to true, so a new filter writes matchCase="true" unless MatchCase is changed or
        /// HideMatchCase is set.
        /// </summary>
        private bool matchCase = true;

        #endregion

        #region Constructors

        public SimpleComparisonFilter(BinaryComparisonOperators binaryOperator)
        {
            Operator = binaryOperator;
        }

        public SimpleComparisonFilter(IOperand operand1, IOperand operand2, BinaryComparisonOperators binaryOperator)
        {
            Operand1 = operand1;
            Operand2 = operand2;
            Operator = binaryOperator;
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
        /// Gets or sets a value indicating whether the left and right operand must match with the specified case.
        /// </summary>
        public bool MatchCase
        {
            get { return matchCase; }
            set { matchCase = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating that the <see cref="MatchCase"/> attribute should not be
        /// added to the resulting xml when crafting the OGC filter for simple comparison operators.
        /// </summary>
        /// <remarks>This property is ideal to use with the OGC Filter Encoding 1.0 specification.</remarks>
        public bool HideMatchCase { get; set; }

        /// <summary>
        /// Gets or sets the operator to be used.
        /// </summary>
        public BinaryComparisonOperators Operator
        {
            get { return binaryOperator; }
            set { binaryOperator = value; }
        }

        
        /// <summary>
        /// Gets the xml for the specified filter like spec.
        /// </summary>
        /// <remarks>The xml is build using <b><a href="resource://FE">Filter Encoding specification</a></b>.</remarks>
        /// <returns>A string with the xml for the specified OGC binary comparison filter spec.</returns>
        /// <exception cref="InvalidOperationException">Thrown when either the Operator1 or Operator2 are not set.</exception>
        public string GetXml(GML.GmlVersions version)
        {
            if (Operand1 == null)
                throw new InvalidOperationException("The Operand1 must not be null.");
            if (Operand2 == null)
                throw new InvalidOperationException("The Operand2 must not be null.");

            //The value of the 'matchCase' is evaluated.
            bool? matchCase = HideMatchCase 
                ? (bool?)null 
                : (bool?)MatchCase;

            //Get the xml tag info according to the Operator.
            XmlTagInfo tagInfo = GetXmlTagInfo(Operator, matchCase);

            StringBuilder builder = new StringBuilder();

            builder.Append(tagInfo.OpenTag);

            builder.Append(Operand1.GetXml());
            builder.Append(Operand2.GetXml());

            builder.Append(tagInfo.CloseTag);

            return builder.ToString();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the xml tag info for a specified binary operator.
        /// </summary>
        /// <param name="binOperator">A <see cref="BinaryComparisonOperators"/> that specifies the type of binary operator.</param>
        /// <param name="matchCase">True if the match case attribute should be added; otherwise false.</param>
        /// <returns>The open and close tags.</returns>
        private static XmlTagInfo GetXmlTagInfo(BinaryComparisonOperators binOperator, bool? matchCase)
        {
            XmlTagInfo tagInfo = new XmlTagInfo();

            // bool.ToString gives "True" or "False", so it is lower-cased to the XML boolean form
            // "true" or "false".
            string attribute = matchCase.HasValue 
                ? "matchCase=\"" + matchCase.ToString().ToLower() + "\""
                : string.Empty;

            switch (binOperator)
            {
                case BinaryComparisonOperators.IsEqualTo:
                    // When the attribute is empty, the tag is written with a trailing space, as
                    // "<ogc:PropertyIsEqualTo >", which is still well-formed XML.
                    tagInfo.OpenTag = "<ogc:PropertyIsEqualTo " + attribute + ">";
                    tagInfo.CloseTag = "</ogc:PropertyIsEqualTo>";
                    break;
                case BinaryComparisonOperators.IsNotEqualTo:
                    tagInfo.OpenTag = "<ogc:PropertyIsNotEqualTo " + attribute + ">";
                    tagInfo.CloseTag = "</ogc:PropertyIsNotEqualTo>";
                    break;
                case BinaryComparisonOperators.IsLessThan:
                    tagInfo.OpenTag = "<ogc:PropertyIsLessThan " + attribute + ">";
                    tagInfo.CloseTag = "</ogc:PropertyIsLessThan>";
                    break;
                case BinaryComparisonOperators.IsGreaterThan:
                    tagInfo.OpenTag = "<ogc:PropertyIsGreaterThan " + attribute + ">";
                    tagInfo.CloseTag = "</ogc:PropertyIsGreaterThan>";
                    break;
                case BinaryComparisonOperators.IsLessThanOrEqualTo:
                    tagInfo.OpenTag = "<ogc:PropertyIsLessThanOrEqualTo " + attribute + ">";
                    tagInfo.CloseTag = "</ogc:PropertyIsLessThanOrEqualTo>";
                    break;
                case BinaryComparisonOperators.IsGreaterThanOrEqualTo:
                    tagInfo.OpenTag = "<ogc:PropertyIsGreaterThanOrEqualTo " + attribute + ">";
                    tagInfo.CloseTag = "</ogc:PropertyIsGreaterThanOrEqualTo>";
                    break;
            }

            return tagInfo;
        }

        #endregion
        #region Internal methods

        /// <summary>
        /// Parses the specified node and returns a SimpleCoparisonFilter if the xml node represent an OGC filter binary spec.
        /// </summary>
        /// <param name="node">The node to be parsed.</param>
        /// <param name="nsmgr">The xml namespace manager.</param>
        /// <returns>FilterBinary</returns>
        internal static SimpleComparisonFilter Parse(XmlNode node, XmlNamespaceManager nsmgr)
        {
            //The valid operators.
            string[] operatorsArray = new string[]
            {
                "PropertyIsEqualTo", "PropertyIsNotEqualTo", "PropertyIsLessThan",
                "PropertyIsGreaterThan", "PropertyIsLessThanOrEqualTo", "PropertyIsGreaterThanOrEqualTo"
            };

            // Aligned by position with operatorsArray, which maps each element name to the enum
            // member name at the same index. The two arrays must keep the same order.
            string[] operatorsEnum = new string[]
            {
                "IsEqualTo", "IsNotEqualTo", "IsLessThan",
                "IsGreaterThan", "IsLessThanOrEqualTo", "IsGreaterThanOrEqualTo"
            };

            //Local variables definitions.
            SimpleComparisonFilter output = null;

            try
            {
                //Get the matchCase.
                bool matchCase = false;

                // A parsed filter defaults to false when the attribute is missing or cannot be
                // parsed, while a new filter defaults to true.
                XmlAttribute matchCaseAtt = node.Attributes["matchCase"];

                if (matchCaseAtt != null)
                    Boolean.TryParse(matchCaseAtt.InnerText, out matchCase);

                //Get the operator to be used.
                int operatorPos = FilterParser.ArrayContainsString(operatorsArray, node.LocalName);

                BinaryComparisonOperators binOp =
                    (BinaryComparisonOperators)Enum.Parse(typeof(BinaryComparisonOperators), operatorsEnum[operatorPos]);

                //Create a new FilterBinary.
                output = new SimpleComparisonFilter(binOp);

                // HideMatchCase is never set by the parser, so writing a parsed filter back out
                // always includes matchCase.
                output.MatchCase = matchCase;

                //Set the operands for the filter binary.
                output.Operand1 = FilterParser.ParseOperand(node.ChildNodes[0], nsmgr);
                // Exactly the first two child nodes are used; with fewer than two, indexing throws
                // and the method returns null.
                output.Operand2 = FilterParser.ParseOperand(node.ChildNodes[1], nsmgr);
            }
            catch (Exception ex)
            {
                output = null;

                MessagesLog.Add(ex);
            }

            return output;
        }

        #endregion

        #region IFilter Members

        public FilterTypes FilterType
        {
            get { return FilterTypes.Binary; }
        }

        #endregion
    }
}
