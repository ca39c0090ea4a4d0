/*
 * Builds and reads Filter Encoding 2.0 temporal predicates: an operator element wrapping a
 * fes:ValueReference and a time expression. GetXml writes the operator's open tag from
 * GetXmlTagInfo, then the reference's XML, then the expression's XML, then the close tag. Parse
 * goes the other way. It maps the node's local name to a TemporalOperators value through a name
 * table, reads the ValueReference child's text and hands the node to FilterParser for the
 * expression. On any exception it logs and returns null. FilterType always reports Temporal.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Text;

using DraneVio.Content.OGC.GML;

namespace DraneVio.Content.OGC.Filters.FE2
{
    [Serializable()]
    public class TemporalFilter : IFilter
    {
        /// <summary>
        /// A temporal operator filter.
        /// </summary>
        public TemporalFilter(TemporalOperators temporalOperator)
        {
            // ValueReference and Expression stay null here and must be set before GetXml, which
            // throws InvalidOperationException on a null ValueReference.
            Operator = temporalOperator;
        }

        /// <summary>
        /// Expression must be non-null as well, since GetXml calls its GetXml directly.
        /// </summary>
        public TemporalFilter(ValueReferenceOperand valueReference, IExpression expression, TemporalOperators temporalOperator)
        {
            this.ValueReference = valueReference;
            this.Expression = expression;
            this.Operator = temporalOperator;
        }

        /// <summary>
        /// Value reference.
        /// </summary>
        public ValueReferenceOperand ValueReference { get; set; }

        /// <summary>
        /// Time expression for time predicate.
        /// </summary>
        public IExpression Expression { get; set; }

        /// <summary>
        /// Temporal operator type.
        /// </summary>
        public TemporalOperators Operator { get; set; }

        public string GetXml(GmlVersions version)
        {
            // Checked before anything is appended, so no partial XML is built.
            if (ValueReference == null)
            {
                throw new InvalidOperationException("The value reference operand must not be null.");
            }

            StringBuilder sb = new StringBuilder();

            // Example: Operator During with reference "time" gives
            // <fes:During><fes:ValueReference>time</fes:ValueReference>, then the expression's
            // XML, then </fes:During>.
            XmlTagInfo info = GetXmlTagInfo(Operator);
            sb.Append(info.OpenTag);
            sb.Append(ValueReference.GetXml());
            sb.Append(Expression.GetXml());
            sb.Append(info.CloseTag);
            
            return sb.ToString();
        }

        /// <summary>
        /// Maps thirteen operators to fes-prefixed open and close tags whose element name equals
        /// the enum member name, matching the names Parse accepts.
        /// </summary>
        private static XmlTagInfo GetXmlTagInfo(TemporalOperators temporalOperator)
        {
            XmlTagInfo info = new XmlTagInfo();

            switch (temporalOperator)
            {
                case TemporalOperators.After:
                    info.OpenTag = "<fes:After>";
                    info.CloseTag = "</fes:After>";
                    break;
                case TemporalOperators.Before:
                    info.OpenTag = "<fes:Before>";
                    info.CloseTag = "</fes:Before>";
                    break;
                case TemporalOperators.Begins:
                    info.OpenTag = "<fes:Begins>";
                    info.CloseTag = "</fes:Begins>";
                    break;
                case TemporalOperators.BegunBy:
                    info.OpenTag = "<fes:BegunBy>";
                    info.CloseTag = "</fes:BegunBy>";
                    break;
                case TemporalOperators.During:
                    info.OpenTag = "<fes:During>";
                    info.CloseTag = "</fes:During>";
                    break;
                case TemporalOperators.EndedBy:
                    info.OpenTag = "<fes:EndedBy>";
                    info.CloseTag = "</fes:EndedBy>";
                    break;
                case TemporalOperators.Ends:
                    info.OpenTag = "<fes:Ends>";
                    info.CloseTag = "</fes:Ends>";
                    break;
                case TemporalOperators.Meets:
                    info.OpenTag = "<fes:Meets>";
                    info.CloseTag = "</fes:Meets>";
                    break;
                case TemporalOperators.MetBy:
                    info.OpenTag = "<fes:MetBy>";
                    info.CloseTag = "</fes:MetBy>";
                    break;
                case TemporalOperators.OverlappedBy:
                    info.OpenTag = "<fes:OverlappedBy>";
                    info.CloseTag = "</fes:OverlappedBy>";
                    break;
                case TemporalOperators.TContains:
                    info.OpenTag = "<fes:TContains>";
                    info.CloseTag = "</fes:TContains>";
                    break;
                case TemporalOperators.TEquals:
                    info.OpenTag = "<fes:TEquals>";
                    info.CloseTag = "</fes:TEquals>";
                    break;
                case TemporalOperators.TOverlaps:
                    info.OpenTag = "<fes:TOverlaps>";
                    info.CloseTag = "</fes:TOverlaps>";
                    break;
            }

            return info;
        }

        public static TemporalFilter Parse(System.Xml.XmlNode node, System.Xml.XmlNamespaceManager nsmgr, GmlVersions version)
        {
            TemporalFilter filter = null;
            // Entries must spell TemporalOperators member names exactly, because Enum.Parse turns
            // the matched entry back into the enum value.
            string[] temporalFilterNames = { "After", "Before", "Begins", "BegunBy", "TContains",
                                               "During", "TEquals", "TOverlaps", "Meets", "OverlappedBy",
                                                "MetBy", "Ends", "EndedBy" };

            try
            {
                // Matching uses the local name, so the prefix on the incoming node plays no part
                // here.
                int idx = FilterParser.ArrayContainsString(temporalFilterNames, node.LocalName);
                TemporalOperators temporalOperator = (TemporalOperators)Enum.Parse(typeof(TemporalOperators), temporalFilterNames[idx]);

                filter = new TemporalFilter(temporalOperator);

                // The XPath uses the fes prefix, so nsmgr must map fes to the Filter Encoding
                // namespace. A node without this child gives null, and the next line then throws
                // into the catch.
                XmlNode expr = node.SelectSingleNode("fes:ValueReference", nsmgr);
                filter.ValueReference = new ValueReferenceOperand(expr.InnerText);

                filter.Operator = temporalOperator;
                // The expression is parsed from the whole operator node, not from the
                // ValueReference child.
                filter.Expression = FilterParser.ParseTemporalExpression(node, nsmgr);
            }
            catch (Exception err)
            {
                // Any exception is logged and turned into a null result, so callers must check for
                // null rather than catch.
                filter = null;
                MessagesLog.Add(err);
            }

            return filter;
        }

        public FilterTypes FilterType
        {
            // Constant, so every TemporalFilter reports Temporal whatever its operator.
            get { return FilterTypes.Temporal; }
        }
    }
}
