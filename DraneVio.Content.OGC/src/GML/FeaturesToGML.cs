/*
 * Serializes DraneVio feature trees and geometries into GML 2 or GML 3 XML, either as a whole
 * wfs:FeatureCollection document or as content added under a node the caller supplies. The
 * collection entry points build the root and an optional bounding box, then pass each Item to a
 * dispatcher that picks an overload by runtime type. Members recurse into their child items, and
 * geometry items write a gml element and then call the geometry writer to fill it. A geometry
 * written without a parent is wrapped in a temporary ItemGeometry carrying srsName (and in GML 3
 * srsDimension) and sent back through the item path, so it gets its own root element in a new
 * document. In the GML 3 path a dimension count and an axis-order flag are fixed at the outermost
 * geometry and passed unchanged to every nested call.
 */
using System;
using System.Xml;
using DraneVio;
using DraneVio.Content.Features;
using DraneVio.Geometries;
using System.Collections;
using System.Globalization;
using System.Text;

namespace DraneVio.Content.OGC.GML
{
	/// <summary>
	/// Class for creating GML 2 and GML 3 from DraneVio features and geometries
	/// </summary>
	public static class FeaturesToGML
	{
		/// <summary>
		/// Invariant number format, so every coordinate prints with '.' as the decimal separator
		/// whatever the thread culture; this matches the decimal="." attribute written beside each
		/// gml:coordinates element. For example 1234.5 prints as "1234.5" even where the culture
		/// uses a comma.
		/// </summary>
		private static NumberFormatInfo formatInfo = CultureInfo.InvariantCulture.NumberFormat;

		/// <summary>
		/// Gets a GML document from the given DataFeatures
		/// </summary>
		/// <param name="data">The DataFeatures object</param>
		/// <param name="schemaLocation">The URL for the GML schema</param>
		/// <returns></returns>
		public static XmlDocument GetGML(DataFeatures data, string schemaLocation)
		{
			XmlDocument gmlDoc;
			XmlNode root;
			XmlNode node;
			XmlAttribute attrib;
			XmlElement coordEle;

			// A null data object or a null feature list yields null rather than an empty
			// collection document.
			if (data == null || data.Features == null)
				return null;

			gmlDoc = new XmlDocument();

			// The wfs and gml prefixes are declared as explicit xmlns attributes on the root, so
			// elements created later with the same prefix and URI need no declarations of their
			// own; the item writers check the root for these attribute names before adding any.
			root = gmlDoc.CreateElement("wfs", "FeatureCollection", "http://www.opengis.net/wfs");
			attrib = gmlDoc.CreateAttribute("xmlns:wfs");
			attrib.Value = "http://www.opengis.net/wfs";
			root.Attributes.Append(attrib);

			attrib = gmlDoc.CreateAttribute("xmlns:gml");
			attrib.Value = "http://www.opengis.net/gml";
			root.Attributes.Append(attrib);

			if (schemaLocation != null)
			{
				attrib = gmlDoc.CreateAttribute("xmlns:xsi");
				attrib.Value = "http://www.w3.org/2001/XMLSchema-instance";
				root.Attributes.Append(attrib);

				// The schemaLocation attribute is created in the XML Schema instance namespace,
				// matching the xmlns:xsi declaration added just before it; with a null
				// schemaLocation neither attribute is written.
				attrib = gmlDoc.CreateAttribute("xsi:schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");
				attrib.Value = schemaLocation;
				root.Attributes.Append(attrib);
			}
			// The root must be the document element before any item is written, because the item
			// writers look at DocumentElement when adding missing namespace declarations.
			gmlDoc.AppendChild(root);

			if (data.BBox != null)
			{
				node = gmlDoc.CreateElement("gml", "Box", "http://www.opengis.net/gml");

				attrib = gmlDoc.CreateAttribute("srsName");
				attrib.Value = data.BBox.CRS.GetSRS();
				node.Attributes.Append(attrib);

				coordEle = gmlDoc.CreateElement("gml", "coordinates", "http://www.opengis.net/gml");
				// With MinX 1.5, MinY 2, MaxX 3 and MaxY 4.25 the text is "1.5,2 3,4.25": a comma
				// inside each tuple and one space between tuples, as the cs and ts attributes
				// declare.
				coordEle.InnerText = data.BBox.MinX.ToString(formatInfo) + "," + data.BBox.MinY.ToString(formatInfo) + " " +
					data.BBox.MaxX.ToString(formatInfo) + "," + data.BBox.MaxY.ToString(formatInfo);
				attrib = gmlDoc.CreateAttribute("decimal");
				attrib.Value = ".";
				coordEle.Attributes.Append(attrib);
				attrib = gmlDoc.CreateAttribute("cs");
				attrib.Value = ",";
				coordEle.Attributes.Append(attrib);
				attrib = gmlDoc.CreateAttribute("ts");
				attrib.Value = " ";
				coordEle.Attributes.Append(attrib);
				node.AppendChild(coordEle);

				// The Box is wrapped in gml:boundedBy and appended before any feature, so it comes
				// first among the root's children.
				coordEle = gmlDoc.CreateElement("gml", "boundedBy", "http://www.opengis.net/gml");
				coordEle.AppendChild(node);
				root.AppendChild(coordEle);
			}

			foreach (Item item in data.Features)
			{
				// Each feature goes through the Item dispatcher with the root as parent; an item
				// of a type the dispatcher does not recognise writes nothing.
				GetGML(item, root);
			}
			// The declaration is inserted last, in front of the root, so it ends up as the first
			// node of the document.
			gmlDoc.InsertBefore(gmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null), root);
			return gmlDoc;
		}

		public static XmlNode GetGML(Item item, XmlNode node)
		{
			// The runtime type is tested in the order ItemElement, ItemMember, ItemGeometry and
			// the first matching test wins; any other Item gives null and writes nothing.
			if (item is ItemElement)
				return FeaturesToGML.GetGML(item as ItemElement, node);
			else if (item is ItemMember)
				return FeaturesToGML.GetGML(item as ItemMember, node);
			else if (item is ItemGeometry)
				return FeaturesToGML.GetGML(item as ItemGeometry, node);
			return null;
		}

		public static XmlNode GetGML(Item item)
		{
			// Passing no parent makes the chosen writer start a new XmlDocument and place the
			// item's element as its document element.
			return FeaturesToGML.GetGML(item, null);
		}

		/// <summary>
		/// Gets GML from the given geometry
		/// </summary>
		/// <param name="geometry">The geometry object</param>
		/// <param name="node">An XmlNode object</param>
		/// <returns></returns>
		public static XmlNode GetGML(IGeometryBase geometry, XmlNode node)
		{
			// The casts select private overloads at compile time, one per geometry kind;
			// collections are tested last through ICollection, and any other type gives null.
			if (geometry is Point)
				return FeaturesToGML.GetGML(geometry as Point, node);
			else if (geometry is LineString)
				return FeaturesToGML.GetGML(geometry as LineString, node);
			else if (geometry is LinearRing)
				return FeaturesToGML.GetGML(geometry as LinearRing, node);
			else if (geometry is Polygon)
				return FeaturesToGML.GetGML(geometry as Polygon, node);
			else if (geometry is Envelope)
				return FeaturesToGML.GetGML(geometry as Envelope, node);
			else if (geometry is ICollection)
				return FeaturesToGML.GetGML(geometry as ICollection, node);
			else
				return null;
		}

		public static XmlNode GetGML(BoundingBox bbox, XmlNode node)
		{
			XmlDocument gmlDoc;
			XmlAttribute attrib;
			// With no parent a fresh document is used; otherwise the parent itself (if it is a
			// document) or its owner document creates the new nodes, since AppendChild needs nodes
			// from the same document.
			if (node == null)
				gmlDoc = new XmlDocument();
			else
			{
				if (node is XmlDocument)
					gmlDoc = node as XmlDocument;
				else
					gmlDoc = node.OwnerDocument;

				// xmlns:gml is declared on the document element only when there is one and no
				// attribute of that name exists yet, so repeated calls add it once.
				if (gmlDoc.DocumentElement != null &&
					gmlDoc.DocumentElement.Attributes != null &&
					gmlDoc.DocumentElement.Attributes.GetNamedItem("xmlns:gml") == null)
				{
					attrib = gmlDoc.CreateAttribute("xmlns:gml");
					attrib.Value = "http://www.opengis.net/gml";
					gmlDoc.DocumentElement.Attributes.Append(attrib);
				}
			}
			// Only a gml:coordinates element is written here, with the same "minx,miny maxx,maxy"
			// layout as the collection's bounding box; no enclosing Box element is created, so the
			// caller's node is the parent.
			XmlElement coordEle = gmlDoc.CreateElement("gml", "coordinates", "http://www.opengis.net/gml");
			coordEle.InnerText = bbox.MinX.ToString(formatInfo) + "," + bbox.MinY.ToString(formatInfo) + " " +
				bbox.MaxX.ToString(formatInfo) + "," + bbox.MaxY.ToString(formatInfo);
			attrib = gmlDoc.CreateAttribute("decimal");
			attrib.Value = ".";
			coordEle.Attributes.Append(attrib);
			attrib = gmlDoc.CreateAttribute("cs");
			attrib.Value = ",";
			coordEle.Attributes.Append(attrib);
			attrib = gmlDoc.CreateAttribute("ts");
			attrib.Value = " ";
			coordEle.Attributes.Append(attrib);

			if (node == null)
				gmlDoc.AppendChild(coordEle);
			else
				node.AppendChild(coordEle);
			// The result is the owning document, not the coordinates element just created.
			return gmlDoc;
		}

		/// <summary>
		/// Gets GML from the given BoundingBox
		/// </summary>
		/// <param name="bbox">The DraneVio.BoundingBox object</param>
		/// <returns></returns>
		public static XmlNode GetGML(BoundingBox bbox)
		{
			return GetGML(bbox, null);
		}

		public static XmlNode GetGML(IGeometryBase geometry)
		{
			return GetGML(geometry, null);
		}

		private static XmlNode GetGML(ItemElement item, XmlNode node)
		{
			XmlDocument gmlDoc;
			if (node == null)
				gmlDoc = new XmlDocument();
			else if (node is XmlDocument)
				gmlDoc = node as XmlDocument;
			else
				gmlDoc = node.OwnerDocument;

			// When the document already has a root and the item carries a namespace, its prefix
			// (or the default xmlns when the prefix is empty) is declared on the root unless an
			// attribute with that exact name is present; an existing declaration is kept even if
			// it binds a different URI.
			if (gmlDoc.DocumentElement != null &&
				gmlDoc.DocumentElement.Attributes != null &&
				item.NamespaceURI != null && item.NamespaceURI.Length > 0)
			{
				string nsString;
				if (item.Prefix != null && item.Prefix.Length > 0)
					nsString = "xmlns:" + item.Prefix;
				else
					nsString = "xmlns";
				if (gmlDoc.DocumentElement.Attributes.GetNamedItem(nsString) == null)
				{
					XmlAttribute attrib = gmlDoc.CreateAttribute(nsString);
					attrib.Value = item.NamespaceURI;
					gmlDoc.DocumentElement.Attributes.Append(attrib);
				}
			}
			// The element takes the item's prefix, name and URI as given, with no name cleanup,
			// and its Value becomes the text through ToString.
			XmlNode itemNode = gmlDoc.CreateElement(item.Prefix, item.Name, item.NamespaceURI);
			if (item.Value != null)
				itemNode.InnerText = item.Value.ToString();
			// Each attribute item adds one unqualified attribute named by its Name; a null Value
			// becomes an empty string, so the attribute is still written.
			if (item.Attributes != null)
			{
				XmlAttribute attrib;
				foreach (ItemElement attrItem in item.Attributes)
				{
					attrib = gmlDoc.CreateAttribute(attrItem.Name);
					if (attrItem.Value == null)
						attrib.Value = "";
					else
						attrib.Value = attrItem.Value.ToString();
					itemNode.Attributes.Append(attrib);
				}
			}

			// Without a parent the new element becomes the document element of the new document.
			if (node == null)
				gmlDoc.AppendChild(itemNode);
			else
				node.AppendChild(itemNode);
			return gmlDoc;
		}

		private static XmlNode GetGML(ItemMember item, XmlNode node)
		{
			XmlDocument gmlDoc;
			if (node == null)
				gmlDoc = new XmlDocument();
			else if (node is XmlDocument)
				gmlDoc = node as XmlDocument;
			else
				gmlDoc = node.OwnerDocument;

			if (gmlDoc.DocumentElement != null &&
				gmlDoc.DocumentElement.Attributes != null &&
				item.NamespaceURI != null && item.NamespaceURI.Length > 0)
			{
				string nsString;
				if (item.Prefix != null && item.Prefix.Length > 0)
					nsString = "xmlns:" + item.Prefix;
				else
					nsString = "xmlns";
				if (gmlDoc.DocumentElement.Attributes.GetNamedItem(nsString) == null)
				{
					XmlAttribute attrib = gmlDoc.CreateAttribute(nsString);
					attrib.Value = item.NamespaceURI;
					gmlDoc.DocumentElement.Attributes.Append(attrib);
				}
			}
			// Unlike a plain element, a member's name is passed through ValidateName, which strips
			// any prefix part from the name text, since the prefix comes from item.Prefix.
			XmlNode itemNode = gmlDoc.CreateElement(item.Prefix, ValidateName(item.Name), item.NamespaceURI);
			if (item.Attributes != null)
			{
				XmlAttribute attrib;
				foreach (ItemElement attrItem in item.Attributes)
				{
					attrib = gmlDoc.CreateAttribute(attrItem.Name);
					if (attrItem.Value == null)
						attrib.Value = "";
					else
						attrib.Value = attrItem.Value.ToString();
					itemNode.Attributes.Append(attrib);
				}
			}

			// The element is attached before its children are written: with no parent it becomes
			// the document element, so namespace declarations made by the children land on it.
			if (node == null)
				gmlDoc.AppendChild(itemNode);
			else
				node.AppendChild(itemNode);

			// Each child item goes through the dispatcher with this element as parent, so members
			// nest recursively to any depth.
			foreach (Item subItem in item.Items)
			{
				GetGML(subItem, itemNode);
			}
			return gmlDoc;
		}

		/// <summary>
		/// Turns a member name into a usable local name. Trace for "app:3 lanes": the text up to
		/// and including the colon is removed giving "3 lanes", the leading digit gets an
		/// underscore giving "_3 lanes", and the space becomes an underscore giving "_3_lanes";
		/// slashes and backslashes are replaced the same way.
		/// </summary>
		private static string ValidateName(string argName)
		{
			if (argName == null)
				return null;
			// Only the first colon is considered, so "a:b:c" becomes "b:c".
			int index = argName.IndexOf(':');
			if (index >= 0)
				argName = argName.Remove(0, index + 1);
			if (char.IsNumber(argName, 0))
				argName = "_" + argName;
			if (argName.IndexOf(" ") > 0)
				argName = argName.Replace(" ", "_");
			if (argName.IndexOf("/") > 0)
				argName = argName.Replace("/", "_");
			if (argName.IndexOf("\\") > 0)
				argName = argName.Replace("\\", "_");
			return argName;
		}

		private static XmlNode GetGML(ItemGeometry item, XmlNode node)
		{
			string type;
			// An explicit Name is used as the element name; otherwise it is derived from the
			// geometry's runtime type in the order shown, and an unlisted type throws before any
			// node is created.
			if (item.Name == null)
			{
				if (item.GeometryObject is Point)
					type = "Point";
				else if (item.GeometryObject is PointCollection)
					type = "MultiPoint";
				else if (item.GeometryObject is LineString)
					type = "LineString";
				else if (item.GeometryObject is LineStringCollection)
					type = "MultiLineString";
				else if (item.GeometryObject is Polygon)
					type = "Polygon";
				else if (item.GeometryObject is PolygonCollection)
					type = "MultiPolygon";
				else if (item.GeometryObject is LinearRing)
					type = "LinearRing";
				else if (item.GeometryObject is LinearRingCollection)
					type = "MultiLinearRing";
				else if (item.GeometryObject is Envelope)
					type = "Box";
				else
					throw new DraneVioException("Unhandled geometry type");
			}
			else
				type = item.Name;
			XmlDocument gmlDoc;
			XmlAttribute attrib;
			if (node == null)
				gmlDoc = new XmlDocument();
			else if (node is XmlDocument)
				gmlDoc = node as XmlDocument;
			else
				gmlDoc = node.OwnerDocument;

			if (gmlDoc.DocumentElement != null &&
				gmlDoc.DocumentElement.Attributes != null &&
				gmlDoc.DocumentElement.Attributes.GetNamedItem("xmlns:gml") == null)
			{
				attrib = gmlDoc.CreateAttribute("xmlns:gml");
				attrib.Value = "http://www.opengis.net/gml";
				gmlDoc.DocumentElement.Attributes.Append(attrib);
			}
			// The element always uses the gml prefix and namespace; the item's own Prefix and
			// NamespaceURI are not read here.
			XmlNode geomNode = gmlDoc.CreateElement("gml", type, "http://www.opengis.net/gml");
			if (item.Attributes != null)
			{
				foreach (ItemElement attrItem in item.Attributes)
				{
					attrib = gmlDoc.CreateAttribute(attrItem.Name);
					if (attrItem.Value == null)
						attrib.Value = "";
					else
						attrib.Value = attrItem.Value.ToString();
					geomNode.Attributes.Append(attrib);
				}
			}
			if (node == null)
				gmlDoc.AppendChild(geomNode);
			else
				node.AppendChild(geomNode);
			// The geometry's content is written inside the element after it is attached, so a
			// Point yields gml:Point holding gml:coordinates; a geometry the dispatcher does not
			// handle leaves the element empty.
			GetGML(item.GeometryObject, geomNode);
			return gmlDoc;
		}

		private static XmlNode GetGML(ICollection multiGeom, XmlNode node)
		{
			// Without a parent the collection is wrapped in an ItemGeometry named for its kind,
			// with srsName from its CRS, and sent to the item writer; that writer creates the
			// Multi element and calls back here with it as parent to write the members. Collection
			// kinds other than points, lines and polygons give null.
			if (node == null)
			{
				XmlDocument gmlDoc = new XmlDocument();
				ItemGeometry item = new ItemGeometry();
				if (multiGeom is PointCollection)
					item.Name = "MultiPoint";
				else if (multiGeom is LineStringCollection)
					item.Name = "MultiLineString";
				else if (multiGeom is PolygonCollection)
					item.Name = "MultiPolygon";
				else
					return null;
				item.Prefix = "gml";
				item.NamespaceURI = "http://www.opengis.net/gml";
				item.GeometryObject = multiGeom as IGeometryBase;
				ItemElement attr = new ItemElement();
				attr.Name = "srsName";
				attr.Value = ((IGeometryBase)multiGeom).CRS.GetSRS();
				item.Attributes = new ItemList();
				item.Attributes.Add(attr);
				return GetGML(item, gmlDoc);
			}
			else
			{
				XmlNode resultNode = null;
				// One member item and one geometry item are built once and reused: only
				// GeometryObject changes per iteration, and each call creates fresh elements, so
				// three points give three gml:pointMember elements, each holding a gml:Point with
				// its coordinates.
				if (multiGeom is PointCollection)
				{
					ItemMember mItem = new ItemMember();
					mItem.Name = "pointMember";
					mItem.Prefix = "gml";
					mItem.NamespaceURI = "http://www.opengis.net/gml";
					ItemGeometry gItem = new ItemGeometry();
					gItem.Name = "Point";
					gItem.Prefix = "gml";
					gItem.NamespaceURI = "http://www.opengis.net/gml";
					mItem.Items.Add(gItem);

					foreach (Point geom in (PointCollection)multiGeom)
					{
						gItem.GeometryObject = geom;
						resultNode = GetGML(mItem, node);
					}
				}
				else if (multiGeom is LineStringCollection)
				{
					ItemMember mItem = new ItemMember();
					mItem.Name = "lineStringMember";
					mItem.Prefix = "gml";
					mItem.NamespaceURI = "http://www.opengis.net/gml";
					ItemGeometry gItem = new ItemGeometry();
					gItem.Name = "LineString";
					gItem.Prefix = "gml";
					gItem.NamespaceURI = "http://www.opengis.net/gml";
					mItem.Items.Add(gItem);

					foreach (LineString geom in (LineStringCollection)multiGeom)
					{
						gItem.GeometryObject = geom;
						resultNode = GetGML(mItem, node);
					}
				}
				else if (multiGeom is PolygonCollection)
				{
					ItemMember mItem = new ItemMember();
					mItem.Name = "polygonMember";
					mItem.Prefix = "gml";
					mItem.NamespaceURI = "http://www.opengis.net/gml";
					ItemGeometry gItem = new ItemGeometry();
					gItem.Name = "Polygon";
					gItem.Prefix = "gml";
					gItem.NamespaceURI = "http://www.opengis.net/gml";
					mItem.Items.Add(gItem);

					foreach (Polygon geom in (PolygonCollection)multiGeom)
					{
						gItem.GeometryObject = geom;
						resultNode = GetGML(mItem, node);
					}
				}
				// Holds the document returned by the last member written; an empty collection
				// leaves it null.
				return resultNode;
			}
		}

		private static XmlNode GetGML(Point point, XmlNode node)
		{
			// With no parent the point is wrapped in a gml:Point item carrying srsName and written
			// into a new document; the item writer then calls back here with the gml:Point element
			// as parent.
			if (node == null)
			{
				XmlDocument gmlDoc = new XmlDocument();
				ItemGeometry item = new ItemGeometry();
				item.Name = "Point";
				item.Prefix = "gml";
				item.NamespaceURI = "http://www.opengis.net/gml";
				item.GeometryObject = point;
				ItemElement attr = new ItemElement();
				attr.Name = "srsName";
				attr.Value = point.CRS.GetSRS();
				item.Attributes = new ItemList();
				item.Attributes.Add(attr);
				return GetGML(item, gmlDoc);
			}
			XmlDocument gmlDoc2;
			if (node is XmlDocument)
				gmlDoc2 = node as XmlDocument;
			else
				gmlDoc2 = node.OwnerDocument;
			XmlElement coordEle = gmlDoc2.CreateElement("gml", "coordinates", "http://www.opengis.net/gml");
			// For example X 10.5 and Y -3 give "10.5,-3".
			coordEle.InnerText = point.X.ToString(formatInfo) + "," + point.Y.ToString(formatInfo);
			XmlAttribute attrib = gmlDoc2.CreateAttribute("decimal");
			attrib.Value = ".";
			coordEle.Attributes.Append(attrib);
			attrib = gmlDoc2.CreateAttribute("cs");
			attrib.Value = ",";
			coordEle.Attributes.Append(attrib);
			attrib = gmlDoc2.CreateAttribute("ts");
			attrib.Value = " ";
			coordEle.Attributes.Append(attrib);

			if (node == null)
				gmlDoc2.AppendChild(coordEle);
			else
				node.AppendChild(coordEle);
			return gmlDoc2;
		}

		private static XmlNode GetGML(LineString line, XmlNode node)
		{
			// With no parent the wrapper goes through the public Item entry point, which starts a
			// new document for it.
			if (node == null)
			{
				ItemGeometry item = new ItemGeometry();
				item.Name = "LineString";
				item.Prefix = "gml";
				item.NamespaceURI = "http://www.opengis.net/gml";
				item.GeometryObject = line;
				ItemElement attr = new ItemElement();
				attr.Name = "srsName";
				attr.Value = line.CRS.GetSRS();
				item.Attributes = new ItemList();
				item.Attributes.Add(attr);
				return GetGML(item);
			}
			XmlDocument gmlDoc;
			if (node is XmlDocument)
				gmlDoc = node as XmlDocument;
			else
				gmlDoc = node.OwnerDocument;
			StringBuilder pointList = new StringBuilder();
			// Each point adds "x,y " and the final space is trimmed: points (0,0) and (1.5,2) give
			// "0,0 1.5,2 " and then "0,0 1.5,2". A line with no points leaves the text empty, and
			// the length check skips the trim.
			foreach (Point p in line.Points)
			{
				pointList.AppendFormat(formatInfo, "{0},{1} ", p.X, p.Y);
			}
			if (pointList.Length > 0)
				pointList.Remove(pointList.Length - 1, 1);
			XmlElement coordEle = gmlDoc.CreateElement("gml", "coordinates", "http://www.opengis.net/gml");
			coordEle.InnerText = pointList.ToString();
			XmlAttribute attrib = gmlDoc.CreateAttribute("decimal");
			attrib.Value = ".";
			coordEle.Attributes.Append(attrib);
			attrib = gmlDoc.CreateAttribute("cs");
			attrib.Value = ",";
			coordEle.Attributes.Append(attrib);
			attrib = gmlDoc.CreateAttribute("ts");
			attrib.Value = " ";
			coordEle.Attributes.Append(attrib);

			if (node == null)
				gmlDoc.AppendChild(coordEle);
			else
				node.AppendChild(coordEle);
			return gmlDoc;
		}

		private static XmlNode GetGML(LinearRing ring, XmlNode node)
		{
			// A standalone ring gets its own gml:LinearRing root with srsName; a nested ring
			// writes only coordinates under its parent.
			if (node == null)
			{
				ItemGeometry item = new ItemGeometry();
				item.Name = "LinearRing";
				item.Prefix = "gml";
				item.NamespaceURI = "http://www.opengis.net/gml";
				item.GeometryObject = ring;
				ItemElement attr = new ItemElement();
				attr.Name = "srsName";
				attr.Value = ring.CRS.GetSRS();
				item.Attributes = new ItemList();
				item.Attributes.Add(attr);
				return GetGML(item);
			}
			// A ring's coordinates are written as those of a line string.
			return GetGML((LineString)ring, node);
		}

		private static XmlNode GetGML(Polygon polygon, XmlNode node)
		{
			if (node == null)
			{
				ItemGeometry item = new ItemGeometry();
				item.Name = "Polygon";
				item.Prefix = "gml";
				item.NamespaceURI = "http://www.opengis.net/gml";
				item.GeometryObject = polygon;
				ItemElement attr = new ItemElement();
				attr.Name = "srsName";
				attr.Value = polygon.CRS.GetSRS();
				item.Attributes = new ItemList();
				item.Attributes.Add(attr);
				return GetGML(item);
			}
			// Nested form: one member item is reused, named outerBoundaryIs for the exterior ring
			// and then renamed innerBoundaryIs; each holds a gml:LinearRing filled from the
			// current ring. Every call reads Name and GeometryObject at call time, so renaming
			// affects only later calls.
			ItemMember mItem = new ItemMember();
			mItem.Name = "outerBoundaryIs";
			mItem.Prefix = "gml";
			mItem.NamespaceURI = "http://www.opengis.net/gml";
			ItemGeometry gItem = new ItemGeometry();
			gItem.Name = "LinearRing";
			gItem.Prefix = "gml";
			gItem.NamespaceURI = "http://www.opengis.net/gml";
			mItem.Items.Add(gItem);

			gItem.GeometryObject = polygon.Exterior;
			GetGML(mItem, node);

			// Each interior ring gets its own innerBoundaryIs element; a null Interior writes only
			// the exterior.
			if (polygon.Interior != null)
			{
				mItem.Name = "innerBoundaryIs";
				foreach (LinearRing ring in polygon.Interior)
				{
					gItem.GeometryObject = ring;
					GetGML(mItem, node);
				}
			}
			// The parent node is returned here, not its owning document.
			return node;
		}

		private static XmlNode GetGML(Envelope box, XmlNode node)
		{
			XmlDocument gmlDoc;
			// Without a parent the envelope is wrapped in a gml:Box item with srsName and written
			// through the public Item entry point into a new document.
			if (node == null)
			{
				ItemGeometry item = new ItemGeometry();
				item.Name = "Box";
				item.Prefix = "gml";
				item.NamespaceURI = "http://www.opengis.net/gml";
				item.GeometryObject = box;
				ItemElement attr = new ItemElement();
				attr.Name = "srsName";
				attr.Value = box.CRS.GetSRS();
				item.Attributes = new ItemList();
				item.Attributes.Add(attr);
				return GetGML(item);
			}
			else if (node is XmlDocument)
				gmlDoc = node as XmlDocument;
			else
				gmlDoc = node.OwnerDocument;
			XmlElement coordEle = gmlDoc.CreateElement("gml", "coordinates", "http://www.opengis.net/gml");
			// The layout is "minx,miny maxx,maxy", the same as for the collection's bounding box.
			coordEle.InnerText = box.MinX.ToString(formatInfo) + "," + box.MinY.ToString(formatInfo) + " " +
				box.MaxX.ToString(formatInfo) + "," + box.MaxY.ToString(formatInfo);
			XmlAttribute attrib = gmlDoc.CreateAttribute("decimal");
			attrib.Value = ".";
			coordEle.Attributes.Append(attrib);
			attrib = gmlDoc.CreateAttribute("cs");
			attrib.Value = ",";
			coordEle.Attributes.Append(attrib);
			attrib = gmlDoc.CreateAttribute("ts");
			attrib.Value = " ";
			coordEle.Attributes.Append(attrib);

			if (node == null)
				gmlDoc.AppendChild(coordEle);
			else
				node.AppendChild(coordEle);
			return gmlDoc;
		}

		#region GML 3

		/// <summary>
		/// Gets a GML3 document from the given DataFeatures
		/// </summary>
		/// <param name="data">The DataFeatures object</param>
		/// <param name="schemaLocation">The URL for the GML schema</param>
		/// <returns></returns>
		public static XmlDocument GetGML3(DataFeatures data, string schemaLocation)
		{
			XmlDocument gmlDoc;
			XmlNode root;
			XmlNode node;
			XmlAttribute attrib;
			XmlElement lowerCorner;
			XmlElement upperCorner;

			if (data == null || data.Features == null)
				return null;

			gmlDoc = new XmlDocument();

			root = gmlDoc.CreateElement("wfs", "FeatureCollection", "http://www.opengis.net/wfs");
			attrib = gmlDoc.CreateAttribute("xmlns:wfs");
			attrib.Value = "http://www.opengis.net/wfs";
			root.Attributes.Append(attrib);

			attrib = gmlDoc.CreateAttribute("xmlns:gml");
			attrib.Value = "http://www.opengis.net/gml";
			root.Attributes.Append(attrib);

			if (schemaLocation != null)
			{
				attrib = gmlDoc.CreateAttribute("xmlns:xsi");
				attrib.Value = "http://www.w3.org/2001/XMLSchema-instance";
				root.Attributes.Append(attrib);

				attrib = gmlDoc.CreateAttribute("xsi:schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");
				attrib.Value = schemaLocation;
				root.Attributes.Append(attrib);
			}
			gmlDoc.AppendChild(root);

			// The GML 3 bounding box is a gml:Envelope with space-separated corners: MinX 1.5,
			// MinY 2, MaxX 3, MaxY 4.25 give lowerCorner "1.5 2" and upperCorner "3 4.25". The
			// corners are written in X Y order here whatever the CRS, and no decimal, cs or ts
			// attributes are added.
			if (data.BBox != null)
			{
				node = gmlDoc.CreateElement("gml", "Envelope", "http://www.opengis.net/gml");

				attrib = gmlDoc.CreateAttribute("srsName");
				attrib.Value = data.BBox.CRS.GetSRS();
				node.Attributes.Append(attrib);

				lowerCorner = gmlDoc.CreateElement("gml", "lowerCorner", "http://www.opengis.net/gml");
				lowerCorner.InnerText = data.BBox.MinX.ToString(formatInfo) + " " + data.BBox.MinY.ToString(formatInfo);
				upperCorner = gmlDoc.CreateElement("gml", "upperCorner", "http://www.opengis.net/gml");
				upperCorner.InnerText = data.BBox.MaxX.ToString(formatInfo) + " " + data.BBox.MaxY.ToString(formatInfo);
				node.AppendChild(lowerCorner);
				node.AppendChild(upperCorner);

				XmlElement coordEle = gmlDoc.CreateElement("gml", "boundedBy", "http://www.opengis.net/gml");
				coordEle.AppendChild(node);
				root.AppendChild(coordEle);
			}

			foreach (Item item in data.Features)
			{
				// Features use the two-argument GML 3 dispatcher, so each geometry item works out
				// its own dimension and axis order from its own geometry.
				GetGML3(item, root);
			}
			gmlDoc.InsertBefore(gmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null), root);
			return gmlDoc;
		}

		public static XmlNode GetGML3(Item item, XmlNode node)
		{
			// Same type tests and order as the GML 2 dispatcher, sending each item to its GML 3
			// writer; an unrecognised Item gives null.
			if (item is ItemElement)
				return FeaturesToGML.GetGML3(item as ItemElement, node);
			else if (item is ItemMember)
				return FeaturesToGML.GetGML3(item as ItemMember, node);
			else if (item is ItemGeometry)
				return FeaturesToGML.GetGML3(item as ItemGeometry, node);
			return null;
		}

		/// <summary>
		/// Carries the dimension count and axis-order flag chosen at an outer geometry, so nested
		/// members and geometries inherit them instead of working them out again.
		/// </summary>
		private static XmlNode GetGML3(Item item, XmlNode node, int dimensions, bool reverseCoords)
		{
			if (item is ItemElement)
				return FeaturesToGML.GetGML3(item as ItemElement, node, dimensions, reverseCoords);
			else if (item is ItemMember)
				return FeaturesToGML.GetGML3(item as ItemMember, node, dimensions, reverseCoords);
			else if (item is ItemGeometry)
				return FeaturesToGML.GetGML3(item as ItemGeometry, node, dimensions, reverseCoords);
			return null;
		}

		public static XmlNode GetGML3(Item item)
		{
			return FeaturesToGML.GetGML3(item, null);
		}

		/// <summary>
		/// Gets GML3 from the given geometry
		/// </summary>
		/// <param name="geometry">The geometry object</param>
		/// <param name="node">An XmlNode object</param>
		/// <returns></returns>
		public static XmlNode GetGML3(IGeometryBase geometry, XmlNode node)
		{
			// Axis order and dimension are fixed once here, from this geometry, and passed
			// unchanged to every nested ring, member and point; a geometry with a null CRS is
			// never reversed.
			bool reverseCoords = geometry.CRS != null && CoordinateReferenceSystem.ShouldReverseCoordinates(geometry.CRS);

			return GetGML3(geometry, node, GetDimensions(geometry), reverseCoords);
		}

		/// <summary>
		/// The dimension of a geometry; a collection that is not a Geometry takes the dimension of
		/// its first member, and an empty one gives 0.
		/// </summary>
		private static int GetDimensions(IGeometryBase geometry)
		{
			if (geometry is Geometry)
				return ((Geometry)geometry).GetDimesions();
			if (geometry is IList && ((IList)geometry).Count > 0 && ((IList)geometry)[0] is Geometry)
				return ((Geometry)((IList)geometry)[0]).GetDimesions();
			return 0;
		}

		private static XmlNode GetGML3(IGeometryBase geometry, XmlNode node, int dimensions, bool reverseCoords)
		{
			// Same dispatch as the GML 2 geometry writer, with the dimension count and axis-order
			// flag passed through to each writer.
			if (geometry is Point)
				return FeaturesToGML.GetGML3(geometry as Point, node, dimensions, reverseCoords);
			else if (geometry is LineString)
				return FeaturesToGML.GetGML3(geometry as LineString, node, dimensions, reverseCoords);
			else if (geometry is LinearRing)
				return FeaturesToGML.GetGML3(geometry as LinearRing, node, dimensions, reverseCoords);
			else if (geometry is Polygon)
				return FeaturesToGML.GetGML3(geometry as Polygon, node, dimensions, reverseCoords);
			else if (geometry is Envelope)
				return FeaturesToGML.GetGML3(geometry as Envelope, node, dimensions, reverseCoords);
			else if (geometry is ICollection)
				return FeaturesToGML.GetGML3(geometry as ICollection, node, dimensions, reverseCoords);
			else
				return null;
		}

		[Obsolete]
		public static XmlNode GetGML3(BoundingBox bbox, XmlNode node)
		{
			// Writes a GML 2 style gml:Box with comma and space separated coordinates rather than
			// a GML 3 Envelope, and unlike the GML 2 box writer it adds no xmlns:gml declaration
			// to the root.
			XmlDocument gmlDoc;
			if (node == null)
				gmlDoc = new XmlDocument();
			else if (node is XmlDocument)
				gmlDoc = node as XmlDocument;
			else
				gmlDoc = node.OwnerDocument;
			XmlNode resultNode = gmlDoc.CreateElement("gml", "Box", "http://www.opengis.net/gml");
			XmlElement coordEle = gmlDoc.CreateElement("gml", "coordinates", "http://www.opengis.net/gml");
			coordEle.InnerText = bbox.MinX.ToString(formatInfo) + "," + bbox.MinY.ToString(formatInfo) + " " +
				bbox.MaxX.ToString(formatInfo) + "," + bbox.MaxY.ToString(formatInfo);
			XmlAttribute attrib = gmlDoc.CreateAttribute("decimal");
			attrib.Value = ".";
			coordEle.Attributes.Append(attrib);
			attrib = gmlDoc.CreateAttribute("cs");
			attrib.Value = ",";
			coordEle.Attributes.Append(attrib);
			attrib = gmlDoc.CreateAttribute("ts");
			attrib.Value = " ";
			coordEle.Attributes.Append(attrib);
			resultNode.AppendChild(coordEle);

			if (node == null)
				gmlDoc.AppendChild(resultNode);
			else
				node.AppendChild(resultNode);
			// Returns the owning document, not the Box element.
			return gmlDoc;
		}

		[Obsolete("Use Envelope as IGeometryBase instead")]
		public static XmlNode GetGML3(BoundingBox bbox)
		{
			return GetGML3(bbox, null);
		}

		public static XmlNode GetGML3(IGeometryBase geometry)
		{
			return GetGML3(geometry, null);
		}

		private static XmlNode GetGML3(ItemElement item, XmlNode node)
		{
			XmlDocument gmlDoc;
			if (node == null)
				gmlDoc = new XmlDocument();
			else if (node is XmlDocument)
				gmlDoc = node as XmlDocument;
			else
				gmlDoc = node.OwnerDocument;

			// Same element writing as the GML 2 path: the namespace is declared on the root if
			// missing, Value becomes the text, and attributes with null values are written empty.
			if (gmlDoc.DocumentElement != null &&
				gmlDoc.DocumentElement.Attributes != null &&
				item.NamespaceURI != null && item.NamespaceURI.Length > 0)
			{
				string nsString;
				if (item.Prefix != null && item.Prefix.Length > 0)
					nsString = "xmlns:" + item.Prefix;
				else
					nsString = "xmlns";
				if (gmlDoc.DocumentElement.Attributes.GetNamedItem(nsString) == null)
				{
					XmlAttribute attrib = gmlDoc.CreateAttribute(nsString);
					attrib.Value = item.NamespaceURI;
					gmlDoc.DocumentElement.Attributes.Append(attrib);
				}
			}
			XmlNode itemNode = gmlDoc.CreateElement(item.Prefix, item.Name, item.NamespaceURI);
			if (item.Value != null)
				itemNode.InnerText = item.Value.ToString();
			if (item.Attributes != null)
			{
				XmlAttribute attrib;
				foreach (ItemElement attrItem in item.Attributes)
				{
					attrib = gmlDoc.CreateAttribute(attrItem.Name);
					if (attrItem.Value == null)
						attrib.Value = "";
					else
						attrib.Value = attrItem.Value.ToString();
					itemNode.Attributes.Append(attrib);
				}
			}

			if (node == null)
				gmlDoc.AppendChild(itemNode);
			else
				node.AppendChild(itemNode);
			return gmlDoc;
		}

		private static XmlNode GetGML3(ItemMember item, XmlNode node)
		{
			XmlDocument gmlDoc;
			if (node == null)
				gmlDoc = new XmlDocument();
			else if (node is XmlDocument)
				gmlDoc = node as XmlDocument;
			else
				gmlDoc = node.OwnerDocument;

			if (gmlDoc.DocumentElement != null &&
				gmlDoc.DocumentElement.Attributes != null &&
				item.NamespaceURI != null && item.NamespaceURI.Length > 0)
			{
				string nsString;
				if (item.Prefix != null && item.Prefix.Length > 0)
					nsString = "xmlns:" + item.Prefix;
				else
					nsString = "xmlns";
				if (gmlDoc.DocumentElement.Attributes.GetNamedItem(nsString) == null)
				{
					XmlAttribute attrib = gmlDoc.CreateAttribute(nsString);
					attrib.Value = item.NamespaceURI;
					gmlDoc.DocumentElement.Attributes.Append(attrib);
				}
			}
			XmlNode itemNode = gmlDoc.CreateElement(item.Prefix, ValidateName(item.Name), item.NamespaceURI);
			if (item.Attributes != null)
			{
				XmlAttribute attrib;
				foreach (ItemElement attrItem in item.Attributes)
				{
					attrib = gmlDoc.CreateAttribute(attrItem.Name);
					if (attrItem.Value == null)
						attrib.Value = "";
					else
						attrib.Value = attrItem.Value.ToString();
					itemNode.Attributes.Append(attrib);
				}
			}

			if (node == null)
				gmlDoc.AppendChild(itemNode);
			else
				node.AppendChild(itemNode);

			// Children go through the two-argument dispatcher, so each geometry child computes its
			// own dimension and axis order.
			foreach (Item subItem in item.Items)
			{
				GetGML3(subItem, itemNode);
			}
			return gmlDoc;
		}

		private static XmlNode GetGML3(ItemMember item, XmlNode node, int dimensions, bool reverseCoords)
		{
			XmlDocument gmlDoc;
			if (node == null)
				gmlDoc = new XmlDocument();
			else if (node is XmlDocument)
				gmlDoc = node as XmlDocument;
			else
				gmlDoc = node.OwnerDocument;

			if (gmlDoc.DocumentElement != null &&
				gmlDoc.DocumentElement.Attributes != null &&
				item.NamespaceURI != null && item.NamespaceURI.Length > 0)
			{
				string nsString;
				if (item.Prefix != null && item.Prefix.Length > 0)
					nsString = "xmlns:" + item.Prefix;
				else
					nsString = "xmlns";
				if (gmlDoc.DocumentElement.Attributes.GetNamedItem(nsString) == null)
				{
					XmlAttribute attrib = gmlDoc.CreateAttribute(nsString);
					attrib.Value = item.NamespaceURI;
					gmlDoc.DocumentElement.Attributes.Append(attrib);
				}
			}
			XmlNode itemNode = gmlDoc.CreateElement(item.Prefix, ValidateName(item.Name), item.NamespaceURI);
			if (item.Attributes != null)
			{
				XmlAttribute attrib;
				foreach (ItemElement attrItem in item.Attributes)
				{
					attrib = gmlDoc.CreateAttribute(attrItem.Name);
					if (attrItem.Value == null)
						attrib.Value = "";
					else
						attrib.Value = attrItem.Value.ToString();
					itemNode.Attributes.Append(attrib);
				}
			}

			if (node == null)
				gmlDoc.AppendChild(itemNode);
			else
				node.AppendChild(itemNode);

			// Children keep the dimension and axis order handed down, which is how rings and
			// points inside a polygon or collection follow the outermost geometry's settings.
			foreach (Item subItem in item.Items)
			{
				GetGML3(subItem, itemNode, dimensions, reverseCoords);
			}
			return gmlDoc;
		}

		private static XmlNode GetGML3(ItemGeometry item, XmlNode node)
		{
			// Dimension and axis order come from the item's geometry; a geometry with a null CRS
			// is written in X Y order.
			IGeometryBase geom = item.GeometryObject;
			bool reverseCoords = geom.CRS != null && CoordinateReferenceSystem.ShouldReverseCoordinates(geom.CRS);
			return GetGML3(item, node, GetDimensions(geom), reverseCoords);
		}

		private static XmlNode GetGML3(ItemGeometry item, XmlNode node, int dimensions, bool reverseCoords)
		{
			string type;
			// GML 3 names replace the GML 2 ones for line and polygon collections (MultiCurve,
			// MultiSurface) and for envelopes (Envelope instead of Box).
			if (item.Name == null)
			{
				if (item.GeometryObject is Point)
					type = "Point";
				else if (item.GeometryObject is PointCollection)
					type = "MultiPoint";
				else if (item.GeometryObject is LineString)
					type = "LineString";
				else if (item.GeometryObject is LineStringCollection)
					type = "MultiCurve";
				else if (item.GeometryObject is Polygon)
					type = "Polygon";
				else if (item.GeometryObject is PolygonCollection)
					type = "MultiSurface";
				else if (item.GeometryObject is LinearRing)
					type = "LinearRing";
				else if (item.GeometryObject is LinearRingCollection)
					type = "MultiLinearRing";
				else if (item.GeometryObject is Envelope)
					type = "Envelope";
				else
					throw new DraneVioException("Unhandled geometry type");
			}
			else
				type = item.Name;
			XmlDocument gmlDoc;
			XmlAttribute attrib;
			if (node == null)
				gmlDoc = new XmlDocument();
			else if (node is XmlDocument)
				gmlDoc = node as XmlDocument;
			else
				gmlDoc = node.OwnerDocument;

			if (gmlDoc.DocumentElement != null &&
				gmlDoc.DocumentElement.Attributes != null &&
				gmlDoc.DocumentElement.Attributes.GetNamedItem("xmlns:gml") == null)
			{
				attrib = gmlDoc.CreateAttribute("xmlns:gml");
				attrib.Value = "http://www.opengis.net/gml";
				gmlDoc.DocumentElement.Attributes.Append(attrib);
			}

			// Set when the caller already supplied an srsName attribute, so the fallback below
			// does not add a second one.
			bool hasCRS = false;
			XmlNode geomNode = gmlDoc.CreateElement("gml", type, "http://www.opengis.net/gml");
			if (item.Attributes != null)
			{
				foreach (ItemElement attrItem in item.Attributes)
				{
					attrib = gmlDoc.CreateAttribute(attrItem.Name);

					if (attrItem.Name == "srsName")
						hasCRS = true;
					if (attrItem.Value == null)
						attrib.Value = "";
					else
						attrib.Value = attrItem.Value.ToString();
					geomNode.Attributes.Append(attrib);
				}
			}
			// The fallback srsName is taken from CRS.ToString(), not from GetSRS() as in the
			// wrappers, and is skipped when that text is empty.
			if (!hasCRS && item.GeometryObject != null && !string.IsNullOrEmpty(item.GeometryObject.CRS.ToString()))
			{
				attrib = gmlDoc.CreateAttribute("srsName");
				attrib.Value = item.GeometryObject.CRS.ToString();
				geomNode.Attributes.Append(attrib);
			}

			if (node == null)
				gmlDoc.AppendChild(geomNode);
			else
				node.AppendChild(geomNode);
			// The geometry's content is written after the element is attached, with the same
			// dimension and axis order passed on.
			GetGML3(item.GeometryObject, geomNode, dimensions, reverseCoords);
			return gmlDoc;
		}

		private static XmlNode GetGML3(ICollection multiGeom, XmlNode node, int dimensions, bool reverseCoords)
		{
			// Without a parent the collection is wrapped in a Multi item and written through the
			// geometry item writer; srsName is added only when the SRS text is non-empty and
			// srsDimension only when the dimension is positive, so a 3D collection gets
			// srsDimension "3".
			if (node == null)
			{
				XmlDocument gmlDoc = new XmlDocument();
				ItemGeometry item = new ItemGeometry();
				if (multiGeom is PointCollection)
					item.Name = "MultiPoint";
				else if (multiGeom is LineStringCollection)
					item.Name = "MultiCurve";
				else if (multiGeom is PolygonCollection)
					item.Name = "MultiSurface";
				else
					return null;
				item.Prefix = "gml";
				item.NamespaceURI = "http://www.opengis.net/gml";
				item.GeometryObject = multiGeom as IGeometryBase;
				item.Attributes = new ItemList();
				string srs = ((IGeometryBase)multiGeom).CRS.GetSRS();
				if (!string.IsNullOrEmpty(srs))
				{
					ItemElement attr = new ItemElement();
					attr.Name = "srsName";
					attr.Value = srs;
					item.Attributes.Add(attr);
				}
				if (dimensions > 0)
				{
					ItemElement attr = new ItemElement();
					attr.Name = "srsDimension";
					// The dimension is stored as an int here; the attribute writer turns it into
					// text with ToString, giving the same "3" as the string used in the other
					// wrappers.
					attr.Value = dimensions;
					item.Attributes.Add(attr);
				}
				return GetGML3(item, gmlDoc, dimensions, reverseCoords);
			}
			else
			{
				XmlNode resultNode = null;
				// The reused member and geometry items follow the GML 3 names: pointMember with
				// Point, curveMember with LineString, surfaceMember with Polygon; each call
				// creates fresh elements for the current geometry.
				if (multiGeom is PointCollection)
				{
					ItemMember mItem = new ItemMember();
					mItem.Name = "pointMember";
					mItem.Prefix = "gml";
					mItem.NamespaceURI = "http://www.opengis.net/gml";
					ItemGeometry gItem = new ItemGeometry();
					gItem.Name = "Point";
					gItem.Prefix = "gml";
					gItem.NamespaceURI = "http://www.opengis.net/gml";
					mItem.Items.Add(gItem);

					foreach (Point geom in (PointCollection)multiGeom)
					{
						gItem.GeometryObject = geom;
						resultNode = GetGML3(mItem, node, dimensions, reverseCoords);
					}
				}
				else if (multiGeom is LineStringCollection)
				{
					ItemMember mItem = new ItemMember();
					mItem.Name = "curveMember";
					mItem.Prefix = "gml";
					mItem.NamespaceURI = "http://www.opengis.net/gml";
					ItemGeometry gItem = new ItemGeometry();
					gItem.Name = "LineString";
					gItem.Prefix = "gml";
					gItem.NamespaceURI = "http://www.opengis.net/gml";
					mItem.Items.Add(gItem);

					foreach (LineString geom in (LineStringCollection)multiGeom)
					{
						gItem.GeometryObject = geom;
						resultNode = GetGML3(mItem, node, dimensions, reverseCoords);
					}
				}
				else if (multiGeom is PolygonCollection)
				{
					ItemMember mItem = new ItemMember();
					mItem.Name = "surfaceMember";
					mItem.Prefix = "gml";
					mItem.NamespaceURI = "http://www.opengis.net/gml";
					ItemGeometry gItem = new ItemGeometry();
					gItem.Name = "Polygon";
					gItem.Prefix = "gml";
					gItem.NamespaceURI = "http://www.opengis.net/gml";
					mItem.Items.Add(gItem);

					foreach (Polygon geom in (PolygonCollection)multiGeom)
					{
						gItem.GeometryObject = geom;
						resultNode = GetGML3(mItem, node, dimensions, reverseCoords);
					}
				}
				// Holds the document from the last member written; an empty collection leaves it
				// null.
				return resultNode;
			}
		}

		private static XmlNode GetGML3(Point point, XmlNode node, int dimensions, bool reverseCoords)
		{
			// With no parent the point is wrapped in a gml:Point item with optional srsName and
			// srsDimension, and the item writer calls back here with that element as parent.
			if (node == null)
			{
				XmlDocument gmlDoc = new XmlDocument();
				ItemGeometry item = new ItemGeometry();
				item.Name = "Point";
				item.Prefix = "gml";
				item.NamespaceURI = "http://www.opengis.net/gml";
				item.GeometryObject = point;
				item.Attributes = new ItemList();
				string srs = point.CRS.GetSRS();
				if (!string.IsNullOrEmpty(srs))
				{
					ItemElement attr = new ItemElement();
					attr.Name = "srsName";
					attr.Value = srs;
					item.Attributes.Add(attr);
				}
				if (dimensions > 0)
				{
					ItemElement attr = new ItemElement();
					attr.Name = "srsDimension";
					attr.Value = dimensions.ToString();
					item.Attributes.Add(attr);
				}
				return GetGML3(item, gmlDoc, dimensions, reverseCoords);
			}
			XmlDocument gmlDoc2;
			if (node is XmlDocument)
				gmlDoc2 = node as XmlDocument;
			else
				gmlDoc2 = node.OwnerDocument;
			// gml:pos example: X 5 and Y 52 give "5 52", or "52 5" when reversed.
			XmlElement coordEle = gmlDoc2.CreateElement("gml", "pos", "http://www.opengis.net/gml");
			// support reversing coordinates for some CRS
			if (reverseCoords)
				coordEle.InnerText = point.Y.ToString(formatInfo) + " " + point.X.ToString(formatInfo);
			else
				coordEle.InnerText = point.X.ToString(formatInfo) + " " + point.Y.ToString(formatInfo);
			// With three or more dimensions Z is appended last in both orders, so Z 10 turns "52
			// 5" into "52 5 10".
			if (dimensions >= 3)
				coordEle.InnerText = coordEle.InnerText + " " + point.Z.ToString(formatInfo);
			// srsName and srsDimension are also written on the pos element itself, not only on the
			// enclosing Point.
			string srs1 = point.CRS.GetSRS();
			if (!string.IsNullOrEmpty(srs1))
			{
				XmlAttribute attrib = gmlDoc2.CreateAttribute("srsName");
				attrib.Value = srs1;
				coordEle.Attributes.Append(attrib);
			}
			if (dimensions > 0)
			{
				XmlAttribute attrib = gmlDoc2.CreateAttribute("srsDimension");
				attrib.Value = dimensions.ToString();
				coordEle.Attributes.Append(attrib);
			}
			if (node == null)
				gmlDoc2.AppendChild(coordEle);
			else
				node.AppendChild(coordEle);
			return gmlDoc2;
		}

		private static XmlNode GetGML3(LineString line, XmlNode node, int dimensions, bool reverseCoords)
		{
			// Passing null as parent to the geometry item writer makes it create the new document
			// with a gml:LineString root.
			if (node == null)
			{
				ItemGeometry item = new ItemGeometry();
				item.Name = "LineString";
				item.Prefix = "gml";
				item.NamespaceURI = "http://www.opengis.net/gml";
				item.GeometryObject = line;
				item.Attributes = new ItemList();
				string srs = line.CRS.GetSRS();
				if (!string.IsNullOrEmpty(srs))
				{
					ItemElement attr = new ItemElement();
					attr.Name = "srsName";
					attr.Value = srs;
					item.Attributes.Add(attr);
				}
				if (dimensions > 0)
				{
					ItemElement attr = new ItemElement();
					attr.Name = "srsDimension";
					attr.Value = dimensions.ToString();
					item.Attributes.Add(attr);
				}
				return GetGML3(item, null, dimensions, reverseCoords);
			}
			XmlDocument gmlDoc;
			if (node is XmlDocument)
				gmlDoc = node as XmlDocument;
			else
				gmlDoc = node.OwnerDocument;
			StringBuilder pointList = new StringBuilder();
			// Four layouts depending on dimension and axis order, with Z always last: with three
			// dimensions and reversal, points (1,2,3) and (4,5,6) give "2 1 3 5 4 6 " before the
			// trailing space is removed.
			if (dimensions >= 3)
			{
				if (reverseCoords)
					foreach (Point p in line.Points)
					{
						pointList.AppendFormat(formatInfo, "{1} {0} {2} ", p.X, p.Y, p.Z);
					}
				else
					foreach (Point p in line.Points)
					{
						pointList.AppendFormat(formatInfo, "{0} {1} {2} ", p.X, p.Y, p.Z);
					}
			}
			else if (reverseCoords)
				foreach (Point p in line.Points)
				{
					pointList.AppendFormat(formatInfo, "{1} {0} ", p.X, p.Y);
				}
			else
				foreach (Point p in line.Points)
				{
					pointList.AppendFormat(formatInfo, "{0} {1} ", p.X, p.Y);
				}
			// Removes the trailing space after the last tuple; an empty line has nothing to
			// remove.
			if (pointList.Length > 0)
				pointList.Remove(pointList.Length - 1, 1);
			XmlElement coordEle = gmlDoc.CreateElement("gml", "posList", "http://www.opengis.net/gml");
			coordEle.InnerText = pointList.ToString();
			string srs1 = line.CRS.GetSRS();
			if (!string.IsNullOrEmpty(srs1))
			{
				XmlAttribute attrib = gmlDoc.CreateAttribute("srsName");
				attrib.Value = srs1;
				coordEle.Attributes.Append(attrib);
			}
			if (dimensions > 0)
			{
				XmlAttribute attrib = gmlDoc.CreateAttribute("srsDimension");
				attrib.Value = dimensions.ToString();
				coordEle.Attributes.Append(attrib);
			}
			if (node == null)
				gmlDoc.AppendChild(coordEle);
			else
				node.AppendChild(coordEle);
			return gmlDoc;
		}

		private static XmlNode GetGML3(LinearRing ring, XmlNode node, int dimensions, bool reverseCoords)
		{
			// A standalone ring gets its own gml:LinearRing root with optional srsName and
			// srsDimension; a nested ring writes only its posList under the parent.
			if (node == null)
			{
				ItemGeometry item = new ItemGeometry();
				item.Name = "LinearRing";
				item.Prefix = "gml";
				item.NamespaceURI = "http://www.opengis.net/gml";
				item.GeometryObject = ring;
				item.Attributes = new ItemList();
				string srs = ring.CRS.GetSRS();
				if (!string.IsNullOrEmpty(srs))
				{
					ItemElement attr = new ItemElement();
					attr.Name = "srsName";
					attr.Value = srs;
					item.Attributes.Add(attr);
				}
				if (dimensions > 0)
				{
					ItemElement attr = new ItemElement();
					attr.Name = "srsDimension";
					attr.Value = dimensions.ToString();
					item.Attributes.Add(attr);
				}
				return GetGML3(item, null, dimensions, reverseCoords);
			}
			// A ring's coordinates are written as those of a line string.
			return GetGML3((LineString)ring, node, dimensions, reverseCoords);
		}

		private static XmlNode GetGML3(Polygon polygon, XmlNode node, int dimensions, bool reverseCoords)
		{
			// Without a parent the polygon gets a gml:Polygon root in a new document, with
			// optional srsName and srsDimension.
			if (node == null)
			{
				ItemGeometry item = new ItemGeometry();
				item.Name = "Polygon";
				item.Prefix = "gml";
				item.NamespaceURI = "http://www.opengis.net/gml";
				item.GeometryObject = polygon;
				item.Attributes = new ItemList();
				string srs = polygon.CRS.GetSRS();
				if (!string.IsNullOrEmpty(srs))
				{
					ItemElement attr = new ItemElement();
					attr.Name = "srsName";
					attr.Value = srs;
					item.Attributes.Add(attr);
				}
				if (dimensions > 0)
				{
					ItemElement attr = new ItemElement();
					attr.Name = "srsDimension";
					attr.Value = dimensions.ToString();
					item.Attributes.Add(attr);
				}
				return GetGML3(item, null, dimensions, reverseCoords);
			}
			// Same reuse as the GML 2 polygon writer, with the GML 3 member names exterior and
			// interior; one interior element is written per inner ring.
			ItemMember mItem = new ItemMember();
			mItem.Name = "exterior";
			mItem.Prefix = "gml";
			mItem.NamespaceURI = "http://www.opengis.net/gml";
			ItemGeometry gItem = new ItemGeometry();
			gItem.Name = "LinearRing";
			gItem.Prefix = "gml";
			gItem.NamespaceURI = "http://www.opengis.net/gml";
			mItem.Items.Add(gItem);

			gItem.GeometryObject = polygon.Exterior;
			GetGML3(mItem, node, dimensions, reverseCoords);

			if (polygon.Interior != null)
			{
				mItem.Name = "interior";
				foreach (LinearRing ring in polygon.Interior)
				{
					gItem.GeometryObject = ring;
					GetGML3(mItem, node, dimensions, reverseCoords);
				}
			}
			// The parent node is returned here, not its owning document.
			return node;
		}

		private static XmlNode GetGML3(Envelope box, XmlNode node, int dimensions, bool reverseCoords)
		{
			XmlDocument gmlDoc;
			// Without a parent the envelope is wrapped in a gml:Envelope item with srsName taken
			// from GetSRS(); no srsDimension attribute is added on this path.
			if (node == null)
			{
				ItemGeometry item = new ItemGeometry();
				item.Name = "Envelope";
				item.Prefix = "gml";
				item.NamespaceURI = "http://www.opengis.net/gml";
				item.GeometryObject = box;
				ItemElement attr = new ItemElement();
				attr.Name = "srsName";
				attr.Value = box.CRS.GetSRS();
				item.Attributes = new ItemList();
				item.Attributes.Add(attr);
				return GetGML3(item, null, dimensions, reverseCoords);
			}
			else if (node is XmlDocument)
				gmlDoc = node as XmlDocument;
			else
				gmlDoc = node.OwnerDocument;
			// Corners come from the LowerLeft and UpperRight points; this CreateElement form
			// splits "gml:lowerCorner" into prefix and local name.
			XmlElement lowerCorner = gmlDoc.CreateElement("gml:lowerCorner", "http://www.opengis.net/gml");
			XmlElement upperCorner = gmlDoc.CreateElement("gml:upperCorner", "http://www.opengis.net/gml");
			// support reversing coordinates for some CRS
			if (reverseCoords)
			{
				// Reversed order swaps X and Y in each corner: LowerLeft (10, 50) gives "50 10".
				lowerCorner.InnerText = box.LowerLeft.Y.ToString(formatInfo) + " " + box.LowerLeft.X.ToString(formatInfo);
				upperCorner.InnerText = box.UpperRight.Y.ToString(formatInfo) + " " + box.UpperRight.X.ToString(formatInfo);
			}
			else
			{
				lowerCorner.InnerText = box.LowerLeft.X.ToString(formatInfo) + " " + box.LowerLeft.Y.ToString(formatInfo);
				upperCorner.InnerText = box.UpperRight.X.ToString(formatInfo) + " " + box.UpperRight.Y.ToString(formatInfo);
			}
			// With three or more dimensions each corner gets its own Z appended after the two
			// planar values.
			if (dimensions >= 3)
			{
				lowerCorner.InnerText = lowerCorner.InnerText + " " + box.LowerLeft.Z.ToString(formatInfo);
				upperCorner.InnerText = upperCorner.InnerText + " " + box.UpperRight.Z.ToString(formatInfo);
			}

			// Both corners go directly under the parent, normally the gml:Envelope element written
			// by the item writer.
			if (node == null)
			{
				gmlDoc.AppendChild(lowerCorner);
				gmlDoc.AppendChild(upperCorner);
			}
			else
			{
				node.AppendChild(lowerCorner);
				node.AppendChild(upperCorner);
			}
			// Returns the owning document, not the corner elements.
			return gmlDoc;
		}
		#endregion

    }
}
