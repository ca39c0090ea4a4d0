/*
 * Reads filter XML back into IFilter objects. Parse loads the document, registers the ogc, fes and
 * gml 3.2 prefixes, and hands the first child of the root fes:Filter to ParseNode. GetFilterType
 * classifies that node by its local name, and ParseNode delegates to the matching filter class's
 * Parse. ParseOperand and ParseTemporalExpression are helpers for reading operands and time
 * literals inside those elements.
 */
using System;
using System.Xml;
using DraneVio.Content.OGC.Filters.FE2;

namespace DraneVio.Content.OGC.Filters
{
	public class FilterParser
	{
		public static IFilter Parse(string xml, GML.GmlVersions gmlVersion)
		{
			XmlDocument doc = new XmlDocument();
			// Malformed XML throws XmlException from LoadXml, and it is not caught here.
			doc.LoadXml(xml);
			return Parse(doc, gmlVersion);
		}

		public static IFilter Parse(XmlDocument xmldoc, GML.GmlVersions gmlVersion)
		{
			string prefix = xmldoc.DocumentElement.Prefix;
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmldoc.NameTable);
			nsmgr.AddNamespace("ogc", "http://www.opengis.net/ogc");
			nsmgr.AddNamespace("fes", "http://www.opengis.net/fes/2.0");
			nsmgr.AddNamespace("gml", "http://www.opengis.net/gml/3.2");

			// Only a root element named Filter in the FES 2.0 namespace is found; without it, or
			// when it has no children, null is returned.
			XmlNode nodeFilter = xmldoc.SelectSingleNode("fes:Filter", nsmgr);
			IFilter result = null;
			if (nodeFilter != null && nodeFilter.HasChildNodes)
			{
				// Only the first child is parsed, and further sibling conditions are ignored.
				result = FilterParser.ParseNode(nodeFilter.ChildNodes[0], nsmgr, gmlVersion);
			}
			return result;
		}

		internal static IFilter ParseNode(XmlNode node, XmlNamespaceManager nsmgr, GML.GmlVersions gmlVersion)
		{
			IFilter result = null;

			FilterTypes type = GetFilterType(node);

			// An unrecognised element maps to FilterTypes.None and yields null; a filter class's
			// Parse may also return null after logging an error.
			switch (type)
			{
				case FilterTypes.Between:
					result = BetweenComparisonFilter.Parse(node, nsmgr);
					break;

				case FilterTypes.Binary:
					result = SimpleComparisonFilter.Parse(node, nsmgr);
					break;

				case FilterTypes.Like:
					result = LikeComparisonFilter.Parse(node, nsmgr);
					break;

				case FilterTypes.Logical:
					result = LogicalFilter.Parse(node, nsmgr, gmlVersion);
					break;

				case FilterTypes.Null:
					result = NullComparisonFilter.Parse(node, nsmgr);
					break;

				case FilterTypes.Spatial:
					result = SpatialFilter.Parse(node, nsmgr, gmlVersion);
					break;

				case FilterTypes.Id:
					result = IdFilter.Parse(node, nsmgr, gmlVersion);
					break;

				case FilterTypes.Temporal:
					result = DraneVio.Content.OGC.Filters.FE2.TemporalFilter.Parse(node, nsmgr, gmlVersion);
					break;

				default: break;
			}
			return result;
		}

		private static FilterTypes GetFilterType(XmlNode node)
		{
			// Matching uses the local name only, so the element's prefix and namespace do not
			// affect the choice; 'Equals' is spatial, while 'TEquals' is temporal.
			if (node.LocalName == "PropertyIsNull") return FilterTypes.Null;
			if (node.LocalName == "PropertyIsLike") return FilterTypes.Like;
			if (node.LocalName == "PropertyIsBetween") return FilterTypes.Between;

			string[] logicalFilterStrings = {"And", "Or", "Not"};
			if (ArrayContainsString(logicalFilterStrings, node.LocalName) != -1) return FilterTypes.Logical;

			string[] spatialFilterStrings = {"BBOX", "Beyond", "Contains", "Crosses",  "Disjoint",  "DWithin", "Equals",  "Intersects", "Overlaps",  "Touches", "Within"};
			if (ArrayContainsString(spatialFilterStrings, node.LocalName) != -1) return FilterTypes.Spatial;

			string[] binaryFilterStrings = {"PropertyIsEqualTo", "PropertyIsNotEqualTo", "PropertyIsLessThan", "PropertyIsGreaterThan", "PropertyIsLessThanOrEqualTo", "PropertyIsGreaterThanOrEqualTo"};
			if (ArrayContainsString(binaryFilterStrings, node.LocalName) != -1) return FilterTypes.Binary;
			// GmlObjectId and FeatureId both map to the Id filter, and IdFilter.Parse reads the
			// attribute that matches the GML version.
			if (node.LocalName == "GmlObjectId" || node.LocalName == "FeatureId") return FilterTypes.Id;

			string[] temporalFilterStrings = {"After", "Before", "Begins", "BegunBy", "TContains", "During", "TEquals", "TOverlaps", "Meets", "OverlappedBy", "MetBy", "Ends", "EndedBy"};
			if (ArrayContainsString(temporalFilterStrings, node.LocalName) != -1) return FilterTypes.Temporal;
			return FilterTypes.None;
		}

		internal static IOperand ParseOperand(XmlNode node, XmlNamespaceManager nsmgr)
		{
			IOperand result = null;
			// Operands are chosen by local name. An unknown name, including a text node's, returns
			// null rather than throwing, while a null node throws.
			switch (node.LocalName)
			{
				case "ValueReference": result = new PropertyOperand(node.InnerText); break;
				case "Literal": result = new LiteralOperand(node.InnerText); break;
				case "Function": result = FunctionOperand.Parse(node, nsmgr); break;
				case "Add":
				case "Sub":
				case "Mul":
				case "Div": result = SimpleArithmeticOperand.Parse(node, nsmgr); break;
				default: break;
			}
			return result;
		}

		internal static LiteralExpression ParseTemporalExpression(XmlNode node, XmlNamespaceManager nsmgr)
		{
			LiteralExpression result = null;

			// A TimeInstant is preferred over a TimePeriod, and when neither child exists the
			// result is null. Dates are read with DateTime.Parse under the current culture, and a
			// missing position element or an unparsable date throws to the caller.
			XmlNode nodeInstant = node.SelectSingleNode("gml:TimeInstant", nsmgr);
			if (nodeInstant != null)
			{
				XmlNode nodeInstantPosition = nodeInstant.SelectSingleNode("gml:timePosition", nsmgr);
				DateTime dt = DateTime.Parse(nodeInstantPosition.InnerText);
				result = new LiteralTimeInstantExpression(dt);
			}
			else
			{
				XmlNode nodePeriod = node.SelectSingleNode("gml:TimePeriod", nsmgr);
				if (nodePeriod != null)
				{
					XmlNode nodeBeginPosition = nodePeriod.SelectSingleNode("gml:beginPosition", nsmgr);
					DateTime dtBegin = DateTime.Parse(nodeBeginPosition.InnerText);
					XmlNode nodeEndPosition = nodePeriod.SelectSingleNode("gml:endPosition", nsmgr);
					DateTime dtEnd = DateTime.Parse(nodeEndPosition.InnerText);

					result = new LiteralTimePeriodExpression(dtBegin, dtEnd);
				}
			}
			return result;
		}

		/// <summary>
		/// Case-sensitive linear search that returns the first matching index, or -1 when the
		/// string is absent.
		/// </summary>
		internal static int ArrayContainsString(string[] array, string str)
		{
			int indexInArray = -1;
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i]==str)
				{
					indexInArray = i;
					break;
				}
			}
			return indexInArray;
		}
	}
}
