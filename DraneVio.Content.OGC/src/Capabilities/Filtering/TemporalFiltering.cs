/*
 * Holds the temporal operator and operand names a service lists, and answers whether a given
 * operator name is among them.
 */
using System;
using System.Collections.Specialized;
using System.Xml.XPath;
using System.Xml.Schema;

using DraneVio.Content.OGC.Filters.FE2;

namespace DraneVio.Content.OGC.Capabilities.Filtering
{
	public class TemporalFiltering
	{
	    private StringCollection operators = new StringCollection();
		
		public StringCollection Operators
		{
			get
			{
				return this.operators;
			}
		}
        
        private StringCollection operands = new StringCollection();

		public StringCollection Operands
		{
			get
			{
				return this.operands;
			}
		}

		public bool Supports(string oper)
		{
			// Only operators are checked, by exact case-sensitive string match.
			return (this.operators.Contains(oper));
		}
	}
}
