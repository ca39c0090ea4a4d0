/*
 * Represents an ogc:Function call: a name plus an ordered list of operand arguments. GetXml writes
 * it as XML, and Parse rebuilds it from an element through FilterParser.ParseOperand.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;
using System.Xml;

namespace DraneVio.Content.OGC.Filters
{
	[Serializable()]
	public class FunctionOperand : IOperand
	{
		private string name;
		private Collection<IOperand> arguments = new Collection<IOperand>();

		public FunctionOperand() { }

		public FunctionOperand(string name)
		{
			Name = name;
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public Collection<IOperand> Arguments
		{
			get { return arguments; }
		}

		public string GetXml()
		{
			// A function without a name cannot be written, so this throws before any output.
			if (string.IsNullOrEmpty(Name))
			{
				throw new InvalidOperationException("The name of the function must not be null nor empty.");
			}

			StringBuilder sb = new StringBuilder();

			sb.Append("<ogc:Function name=\"");
			sb.Append(Name);
			sb.Append("\">");
			foreach (IOperand operand in Arguments)
			{
				sb.Append(operand.GetXml());
			}
			sb.Append("</ogc:Function>");

			return sb.ToString();
		}

		internal static IOperand Parse(XmlNode node, XmlNamespaceManager nsmgr)
		{
			FunctionOperand op = null;
			try
			{
				op = new FunctionOperand();
				XmlAttribute attr = node.Attributes["name"];
				if (attr != null)
				{
					op.Name = attr.InnerText;
				}
				// Every child node becomes an argument in document order, and a child that
				// ParseOperand does not recognise is added as a null entry.
				for (int i = 0; i < node.ChildNodes.Count; i++)
				{
					op.Arguments.Add(FilterParser.ParseOperand(node.ChildNodes[i], nsmgr));
				}
			}
			catch (Exception ex)
			{
				// Errors are logged to MessagesLog, and null is returned.
				op = null;
				MessagesLog.Add(ex);
			}
			return op;
		}
	}
}
