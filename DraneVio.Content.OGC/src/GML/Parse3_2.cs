using System.IO;
using System.Xml;

using DraneVio.Geometries;
using DraneVio.Content.Features;

namespace DraneVio.Content.OGC.GML
{
	/// <summary>
	/// Parser of GML 3 and GML 3.2 documents. The elements of the GML 3.2 namespace are read as
	/// GML elements by the GML <see cref="Parser"/>.
	/// </summary>
	public static class Parse3_2
	{
		/// <summary>
		/// Parses WFS GML 3 or GML 3.2 content.
		/// </summary>
		public static void Parse(Stream stream, DataFeatures data, bool reverseXY)
		{
			if (stream == null) throw new DraneVioException("[Parse3_2.Parse] Null parameter not allowed!");

			Parser.Parse(new Gml32Reader(stream), data, reverseXY);
		}

		/// <summary>
		/// Parses one GML 3 or GML 3.2 geometry element; null when the text holds no GML geometry.
		/// </summary>
		public static IGeometryBase ParseGeometry(string gml, bool reverseXY)
		{
			ItemGeometry geom = Parser.ParseGeometry(new Gml32Reader(new StringReader(gml)), reverseXY) as ItemGeometry;
			return geom == null ? null : geom.GeometryObject;
		}

		/// <summary>
		/// Reports the GML 3.2 namespace as the GML namespace.
		/// </summary>
		private class Gml32Reader : XmlTextReader
		{
			public Gml32Reader(Stream input) : base(input)
			{
				this.XmlResolver = null;
			}

			public Gml32Reader(TextReader input) : base(input)
			{
				this.XmlResolver = null;
			}

			public override string NamespaceURI
			{
				get
				{
					string uri = base.NamespaceURI;
					return uri == "http://www.opengis.net/gml/3.2" ? "http://www.opengis.net/gml" : uri;
				}
			}
		}
	}
}
