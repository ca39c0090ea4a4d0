/*
 * Holds a WFS layer's name, title, attribute annex and filter settings, and picks the filter text
 * to use for a given GML version.
 */
using System;
using DraneVio.Content.OGC.Filters;
using DraneVio.Content.OGC.GML;

namespace DraneVio.Content.OGC.WFS
{
	#region WFSLayerType
	[Serializable()]
	public class WFSLayerType
	{
		private string name;
		private string title;
		private string attributeAnnex;
		private string filter;
		private string stringFilter;
		private IFilter structuredFilter;

		public WFSLayerType()
		{
		}

		/// <summary>
		/// Only the name is set here; title, annex and every filter field stay null until assigned.
		/// </summary>
		public WFSLayerType(string name)
		{
			this.Name = name;
		}

		// Name
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		// Title
		public string Title
		{
			get { return this.title; }
			set { this.title = value; }
		}

		// AttributeAnnex
		public string AttributeAnnex
		{
			get { return this.attributeAnnex; }
			set { this.attributeAnnex = value; }
		}

		[Obsolete("Use StructuredFilter property instead")]
		// Filter
		public string Filter
		{
			get { return this.filter; }
			set { this.filter = value; }
		}

		public string StringFilter
		{
			get { return this.stringFilter; }
			set { this.stringFilter = value; }
		}

		// Filter OGC Compliant
		public IFilter StructuredFilter
		{
			get { return this.structuredFilter; }
			set { this.structuredFilter = value; }
		}

		/// <summary>
		/// A raw string filter wins over the structured one, and the structured filter is
		/// serialized for the requested GML version; with neither set, an empty string is returned.
		/// </summary>
		public string GetFilter(GmlVersions version)
		{
			// An empty StringFilter counts as unset, so it falls through to StructuredFilter
			// instead of being returned.
			if (!string.IsNullOrEmpty(this.stringFilter))
			{
				return this.stringFilter;
			}
			else if (this.structuredFilter != null)
			{
				return this.structuredFilter.GetXml(version);
			}
			else
			{
				return string.Empty;
			}
		}
	}
	#endregion
}
