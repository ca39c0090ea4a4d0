using System;
using System.Text;
using System.Xml;
using DraneVio.Content.OGC.Filters;

namespace DraneVio.Content.OGC.Filters
{
    #region class XmlTagInfo

    /// <summary>
    /// Holds the opening and closing tag for one operator. The Filter classes build their output by
    /// wrapping operand XML in these two strings.
    /// </summary>
    internal class XmlTagInfo
    {
        /// <summary>
        /// This stays null when a GetXmlTagInfo switch finds no matching case.
        /// </summary>
        public string OpenTag;
        public string CloseTag;
    }

    #endregion

    #region class LiteralOperand

    /// <summary>
    /// Class that represents a <see cref="IOperand"/> that can contain a value.
    /// </summary>
    [Serializable()]
    public class LiteralOperand : IOperand
    {
        /// <summary>
        /// Raw, unescaped text. Escaping is done only when the XML is produced, so Value always
        /// holds the plain text.
        /// </summary>
        private string operandValue;

        public LiteralOperand() { }

        public LiteralOperand(string value)
        {
            Value = value;
        }

        /// <summary>
        /// Gets or sets the value of the operand.
        /// </summary>
        public string Value
        {
            get { return operandValue; }
            set { operandValue = value; }
        }

        #region IOperand Members

        /// <summary>
        /// Gets the xml for the specified literal operand spec.
        /// </summary>
        /// <remarks>The xml is build using <b><a href="resource://FE">Filter Encoding specification</a></b> for general use.</remarks>
        /// <returns>The xml for the specified literal operand.</returns>
        public string GetXml()
        {
            //We need to replace the reserved chars.
            string tempStr = Value;

            // '&' must be replaced first. If it were replaced later, it would double-escape the
            // entities produced by the other replacements; for example, "<" would end up as
            // "&amp;lt;".
            tempStr = tempStr.Replace("&", "&amp;");
            tempStr = tempStr.Replace("<", "&lt;");
            tempStr = tempStr.Replace(">", "&gt;");
            tempStr = tempStr.Replace("\"", "&quot;");
            // A null Value makes the first Replace call throw NullReferenceException. An empty
            // Value gives an empty Literal element.
            tempStr = tempStr.Replace("'", "&apos;");

            return "<ogc:Literal>" + tempStr + "</ogc:Literal>";
        }

        #endregion
    }

    #endregion

    #region class PropertyOperand

    /// <summary>
    /// Class that represents a <see cref="IOperand"/> that names a property of the features.
    /// </summary>
    [Serializable()]
    public class PropertyOperand : IOperand
    {
        private string propertyName;

        public PropertyOperand(string propertyName)
        {
            this.propertyName = propertyName;
        }

        public string GetXml()
        {
            return "<ogc:PropertyName>" + propertyName + "</ogc:PropertyName>";
        }
    }

    #endregion

    #region class SimpleArithmeticOperand

    /// <summary>
    /// Class that represents a <see cref="IOperand"/> that can be used in a filter for mixing simple arithmetic operations.
    /// </summary>
    [Serializable()]
    public class SimpleArithmeticOperand : IOperand
    {
        #region Members fields

        private IOperand operand1;
        private IOperand operand2;
        private SimpleArithmeticOperators arithmeticOperator;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the operand with no sub-operands; both must be assigned before GetXml is called.
        /// </summary>
        public SimpleArithmeticOperand(SimpleArithmeticOperators arithmeticOperator)
        {
            Operator = arithmeticOperator;
        }

        public SimpleArithmeticOperand(IOperand operand1, IOperand operand2, SimpleArithmeticOperators arithmeticOperator)
        {
            Operand1 = operand1;
            Operand2 = operand2;
            Operator = arithmeticOperator;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets or sets the left side operand of the expression.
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
        /// Gets or sets the arithmetic operator of the operand.
        /// </summary>
        public SimpleArithmeticOperators Operator
        {
            get { return arithmeticOperator; }
            set { arithmeticOperator = value; }
        }

        #endregion

        #region IOperand Members

        /// <summary>
        /// Gets the xml for the expression.
        /// </summary>
        /// <exception cref="InvalidOperationException">When the two operands are not set.</exception>
        public string GetXml()
        {
            if (Operand1 == null)
                throw new InvalidOperationException("The Operand1 must not be null.");
            if (Operand2 == null)
                throw new InvalidOperationException("The Operand2 must not be null.");

            //Get the xml tag info according to the Operator.
            XmlTagInfo tagInfo = GetXmlTagInfo(Operator);

            StringBuilder builder = new StringBuilder();

            // The element is written as prefix notation: the operator tag wraps Operand1 and then
            // Operand2. For example, Substract with property "a" and literal "1" gives Sub(a, 1),
            // so the order of the operands matters for Sub and Div.
            builder.Append(tagInfo.OpenTag);

            builder.Append(Operand1.GetXml());
            builder.Append(Operand2.GetXml());

            builder.Append(tagInfo.CloseTag);

            return builder.ToString();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the xml tag info for a specified arithmetic operator.
        /// </summary>
        /// <param name="arithOperator">A <see cref="SimpleArithmeticOperators"/> that specifies the type of arithmetic operator.</param>
        /// <returns>A <see cref="XmlTagInfo"/> with the open and close tags.</returns>
        private static XmlTagInfo GetXmlTagInfo(SimpleArithmeticOperators arithOperator)
        {
            // An operator value not listed in this switch leaves both tags null, and only the
            // operands are written.
            XmlTagInfo tagInfo = new XmlTagInfo();

            switch (arithOperator)
            {
                case SimpleArithmeticOperators.Add:
                    tagInfo.OpenTag = "<ogc:Add>";
                    tagInfo.CloseTag = "</ogc:Add>";
                    break;
                case SimpleArithmeticOperators.Substract:
                    tagInfo.OpenTag = "<ogc:Sub>";
                    tagInfo.CloseTag = "</ogc:Sub>";
                    break;
                case SimpleArithmeticOperators.Multiply:
                    tagInfo.OpenTag = "<ogc:Mul>";
                    tagInfo.CloseTag = "</ogc:Mul>";
                    break;
                case SimpleArithmeticOperators.Divide:
                    tagInfo.OpenTag = "<ogc:Div>";
                    tagInfo.CloseTag = "</ogc:Div>";
                    break;
            }

            return tagInfo;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Parses the specified node and returns an arithmetic operand if the xml node represent an OGC filter arithmetic spec.
        /// </summary>
        /// <param name="node">The node to be parsed.</param>
        /// <param name="nsmgr">The xml namespace manager.</param>
        /// <returns>Arithmetic operand.</returns>
        internal static IOperand Parse(XmlNode node, XmlNamespaceManager nsmgr)
        {
            //Local variables definitions.
            SimpleArithmeticOperand output = null;

            //The valid operators.
            string[] operatorsArray = new string[] { "Add", "Sub", "Mul", "Div" };

            // This array lines up by position with operatorsArray: the element name at index i
            // maps to the enum member name at index i. The two arrays must be changed together.
            string[] operatorsEnum = new string[] { "Add", "Substract", "Multiply", "Divide" };

            try
            {
                //Get the operator to be used.
                int operatorPos = FilterParser.ArrayContainsString(operatorsArray, node.LocalName);

                // If the name is not found and the returned position is out of range, indexing
                // throws. The catch then logs the error and returns null.
                SimpleArithmeticOperators arithmeticOp =
                    (SimpleArithmeticOperators)Enum.Parse(typeof(SimpleArithmeticOperators), operatorsEnum[operatorPos]);

                //Create the operator.
                output = new SimpleArithmeticOperand(arithmeticOp);

                //Set the operands for the simple arithmetic filter.
                output.Operand1 = FilterParser.ParseOperand(node.ChildNodes[0], nsmgr);
                // Exactly the first two child nodes are used as operands. Fewer than two children
                // throws and yields null; extra children are ignored.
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
    }

    #endregion
}
