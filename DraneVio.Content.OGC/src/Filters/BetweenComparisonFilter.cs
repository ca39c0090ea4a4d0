/*
 * Represents an OGC PropertyIsBetween comparison of one operand against a lower and an upper
 * bound. GetXml writes it as ogc XML, and FilterParser calls Parse to read it back from a
 * PropertyIsBetween element.
 */
using System;
using System.Text;
using System.Xml;
using DraneVio.Content.OGC.GML;

namespace DraneVio.Content.OGC.Filters
{
	[Serializable()]
	public class BetweenComparisonFilter : IFilter
	{
		private IOperand operand;
		private IOperand lowerBound;
		private IOperand upperBound;

		public BetweenComparisonFilter() { }

		public BetweenComparisonFilter(IOperand operand, IOperand lowerBound, IOperand upperBound)
		{
			Operand = operand;
			LowerBound = lowerBound;
			UpperBound = upperBound;
		}

		public IOperand Operand
		{
			get { return operand; }
			set { operand = value; }
		}

		public IOperand LowerBound
		{
			get { return lowerBound; }
			set { lowerBound = value; }
		}

		public IOperand UpperBound
		{
			get { return upperBound; }
			set { upperBound = value; }
		}

		/// <summary>
		/// The GML version is not used here. All three operands are required, and a null one throws
		/// InvalidOperationException before any output is built.
		/// </summary>
		public string GetXml(GmlVersions version)
		{
			if (Operand == null)
			{
				throw new InvalidOperationException("The Operand must not be null.");
			}
			if (LowerBound == null)
			{
				throw new InvalidOperationException("The LowerBound must not be null.");
			}
			if (UpperBound == null)
			{
				throw new InvalidOperationException("The UpperBound must not be null.");
			}

			StringBuilder sb = new StringBuilder();

			sb.Append("<ogc:PropertyIsBetween>");
			sb.Append(Operand.GetXml());
			sb.Append("<ogc:LowerBoundary>");
			sb.Append(LowerBound.GetXml());
			sb.Append("</ogc:LowerBoundary>");
			sb.Append("<ogc:UpperBoundary>");
			sb.Append(UpperBound.GetXml());
			sb.Append("</ogc:UpperBoundary>");
			sb.Append("</ogc:PropertyIsBetween>");

			return sb.ToString();
		}

		internal static IFilter Parse(XmlNode node, XmlNamespaceManager nsmgr)
		{
			BetweenComparisonFilter filter = null;
			try
			{
				// Elements are found by their ogc-prefixed names through the namespace manager,
				// and each boundary's value is read from its first child node.
				XmlNode nodeProp = node.SelectSingleNode("ogc:PropertyName", nsmgr);
				XmlNode nodeLowerBound = node.SelectSingleNode("ogc:LowerBoundary", nsmgr);
				XmlNode nodeUpperBound = node.SelectSingleNode("ogc:UpperBoundary", nsmgr);

				filter = new BetweenComparisonFilter();

				filter.Operand = FilterParser.ParseOperand(nodeProp, nsmgr);
				filter.LowerBound = FilterParser.ParseOperand(nodeLowerBound.FirstChild, nsmgr);
				filter.UpperBound = FilterParser.ParseOperand(nodeUpperBound.FirstChild, nsmgr);
			}
			catch (Exception ex)
			{
				// Any failure, such as a missing boundary element making FirstChild throw, is
				// logged to MessagesLog, and null is returned instead of a partly filled filter.
				filter = null;
				MessagesLog.Add(ex);
			}
			return filter;
		}

		public FilterTypes FilterType
		{
			get { return FilterTypes.Between; }
		}
	}
}
