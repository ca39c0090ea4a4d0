/*
 * Wraps one TemporalFiltering instance, created with the object, behind a read-only property.
 */
using System.Xml.XPath;
using System.Xml.Schema;

using DraneVio.Content.OGC.Filters.FE2;

namespace DraneVio.Content.OGC.Capabilities.Filtering
{
	public class TemporalFilteringCapabilities
	{
		private TemporalFiltering temporalOperators = new TemporalFiltering();
		
		public TemporalFiltering TemporalOperators
		{
			get
			{
				return this.temporalOperators;
			}
		}
	}
}
