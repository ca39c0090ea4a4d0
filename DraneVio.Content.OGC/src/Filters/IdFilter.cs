/*
 * Represents an identifier filter that names one object, written and read in the form that matches
 * the GML version.
 */
using System;
using System.Xml;
using DraneVio.Content.OGC.GML;

namespace DraneVio.Content.OGC.Filters
{
	[Serializable()]
	public class IdFilter : IFilter
	{
		#region Поля

		private string objectId;

		#endregion

		#region Конструкторы

		public IdFilter() { }

		public IdFilter(string objectId)
		{
			ObjectId = objectId;
		}

		#endregion

		#region Свойства

		public string ObjectId
		{
			get { return objectId; }
			set { objectId = value; }
		}

		#endregion

		#region Методы

		public string GetXml(GmlVersions version)
		{
			string result = string.Empty;
			// GML2 produces '<ogc:FeatureId fid="x" />', while GML3 and GML3.2 produce
			// ogc:GmlObjectId with a gml:id attribute; any other version yields an empty string.
			switch (version)
			{
				case GmlVersions.GML2: result = "<ogc:FeatureId fid=\"" + ObjectId + "\" />"; break;
				case GmlVersions.GML3:
				case GmlVersions.GML3_2: result = "<ogc:GmlObjectId gml:id=\"" + ObjectId + "\" />"; break;
				default: break;
			}
			return result;
		}

		public static IdFilter Parse(XmlNode node, XmlNamespaceManager nsmgr, GmlVersions version)
		{
			IdFilter result = null;
			try
			{
				XmlAttribute attr = null;
				// GML2 reads 'fid', and every other version reads 'gml:id' by its qualified name,
				// so the attribute must carry the gml prefix; without the attribute the result is
				// null.
				switch (version)
				{
					case GmlVersions.GML2: attr = node.Attributes["fid"]; break;
					case GmlVersions.GML3:
					case GmlVersions.GML3_2:
					default: attr = node.Attributes["gml:id"]; break;
				}
				if (attr != null)
				{
					result = new IdFilter();
					result.ObjectId = attr.Value;
				}
			}
			catch (Exception ex)
			{
				result = null;
				MessagesLog.Add(ex);
			}
			return result;
		}

		#endregion

		#region IFilter Members

		public FilterTypes FilterType
		{
			get { return FilterTypes.Id; }
		}

		#endregion
	}
}
