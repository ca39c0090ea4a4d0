/*
 * Loads a KML document and turns every Placemark and GroundOverlay into a feature. Read first
 * gathers the shared styles by id. It then builds each feature from child lookups done through
 * Child and Text, fills its geometry through ReadGeometries and ReadCoordinates, and fills its
 * style through ReadStyle and ReadGroundOverlay. Relative icon links are resolved against the
 * folder the caller passes. The layer's extent is computed last, once all features are in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using DraneVio.Content.Features;
using DraneVio.Geometries;

namespace DraneVio.Content.GoogleEarth.KmlKmz
{
    /// <summary>
    /// Turns a KML document into features: the name and description as elements, the geometries
    /// in a "Geometry" member, and the style in the "Style" member that RendererStyledFeatures
    /// draws. Elements are matched by local name, so every KML namespace version is read.
    /// </summary>
    internal static class KmlReader
    {
        /// <summary>
        /// Invariant number format, so coordinates and sizes written with a dot parse the same
        /// under any machine culture.
        /// </summary>
        private static readonly NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

        public static void Read(Stream stream, DataFeatures output, string name, string folder)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);

            // Shared styles are found by their styleUrl; a StyleMap stands for its "normal" style.
            Dictionary<string, XmlNode> styles = new Dictionary<string, XmlNode>();
            // Keys carry a leading # so they match styleUrl values that point into the same
            // document; a later Style with the same id replaces an earlier one.
            foreach (XmlNode style in doc.SelectNodes("//*[local-name()='Style'][@id]"))
                styles["#" + style.Attributes["id"].Value] = style;
            // StyleMaps are read after every Style, so a map may point to a style defined further
            // down; a pair whose styleUrl names no known Style adds nothing.
            foreach (XmlNode pair in doc.SelectNodes("//*[local-name()='StyleMap'][@id]/*[local-name()='Pair'][*[local-name()='key']='normal']"))
            {
                XmlNode style;
                if (styles.TryGetValue(Text(pair, "styleUrl") ?? string.Empty, out style))
                    styles["#" + pair.ParentNode.Attributes["id"].Value] = style;
            }

            output.Features = new ItemList();
            foreach (XmlNode node in doc.SelectNodes("//*[local-name()='Placemark' or local-name()='GroundOverlay']"))
            {
                // Each feature stands in a gml:featureMember, as the GML reader gives them.
                ItemMember member = new ItemMember();
                member.Name = "featureMember";
                member.Prefix = "gml";
                member.NamespaceURI = "http://www.opengis.net/gml";
                // The feature itself is named after the file and hangs below the wrapper, and the
                // wrapper is what goes into the output list.
                ItemMember feature = AddMember(member, name);
                AddElement(feature, "name", Text(node, "name"));
                AddElement(feature, "description", Text(node, "description"));
                // The Geometry member is added even when the node has no geometry children, and it
                // stays empty then.
                ReadGeometries(node, AddMember(feature, "Geometry"));

                ItemMember style = new ItemMember();
                style.Name = "Style";
                style.Parent = feature;
                XmlNode styleNode = Child(node, "Style");
                // An inline Style takes precedence; only when there is none is the styleUrl looked
                // up among the shared styles.
                if (styleNode != null || styles.TryGetValue(Text(node, "styleUrl") ?? string.Empty, out styleNode))
                    ReadStyle(styleNode, style, folder);
                if (node.LocalName == "GroundOverlay")
                    ReadGroundOverlay(node, style, folder);
                // A feature whose style came out empty gets no Style member at all.
                if (style.Items.Count > 0)
                    feature.Items.Add(style);

                output.Features.Add(member);
            }
            // The layer's extent is the union of its geometries' extents, in EPSG:4326.
            output.BBox = FeatureAnalysis.GetBoundingBox(output.Features);
            if (output.BBox != null)
                output.BBox.CRS.SetToLatLong();
        }

        /// <summary>
        /// IconStyle gives the point symbol, LineStyle the pen and PolyStyle the brush. Colours are
        /// handed on as ARGB integers.
        /// </summary>
        private static void ReadStyle(XmlNode styleNode, ItemMember style, string folder)
        {
            // Each of the three sub-styles is optional and adds its member only when present;
            // elements whose value is missing are left out by AddElement.
            XmlNode icon = Child(styleNode, "IconStyle");
            if (icon != null)
            {
                ItemMember symbol = AddMember(style, "Symbol");
                AddElement(symbol, "Uri", Href(Child(icon, "Icon"), folder));
                AddElement(symbol, "Color", Color(icon));
                AddElement(symbol, "Scale", Number(icon, "scale"));
                AddElement(symbol, "Rotation", Number(icon, "heading"));
            }
            XmlNode line = Child(styleNode, "LineStyle");
            if (line != null)
            {
                ItemMember pen = AddMember(style, "Pen");
                AddElement(pen, "Color", Color(line));
                AddElement(pen, "Width", Number(line, "width"));
            }
            XmlNode poly = Child(styleNode, "PolyStyle");
            if (poly != null)
            {
                ItemMember brush = AddMember(style, "Brush");
                // The colour is kept so its alpha can also go into Transparency. The mask keeps
                // that alpha in 0 to 255 even though shifting a negative int carries the sign, so
                // 0x80FFFFFF gives 128.
                object color = Color(poly);
                AddElement(brush, "Forecolor", color);
                // The renderer draws an area with the alpha of its Transparency, not its colour's.
                if (color != null)
                    AddElement(brush, "Transparency", ((int)color >> 24) & 0xFF);
                // Fill and outline are passed on as the raw KML text, such as 0 or 1.
                AddElement(brush, "Fill", Text(poly, "fill"));
                // KML outlines areas unless told not to.
                AddElement(brush, "Outline", Text(poly, "outline") ?? "1");
            }
        }

        /// <summary>
        /// The image goes in "GroundOverlayIcon" and the box it covers in "GroundOverlayGeometry".
        /// KML turns the box counter-clockwise, the renderer turns it clockwise on the screen.
        /// </summary>
        private static void ReadGroundOverlay(XmlNode node, ItemMember style, string folder)
        {
            XmlNode box = Child(node, "LatLonBox");
            if (box == null)
                return;

            // The overlay image link is resolved like an icon link, so a relative one points into
            // the given folder.
            AddElement(AddMember(style, "GroundOverlayIcon"), "Uri", Href(Child(node, "Icon"), folder));
            AddElement(style, "Rotation", -Number(box, "rotation"));

            double west = Number(box, "west").Value, south = Number(box, "south").Value;
            double east = Number(box, "east").Value, north = Number(box, "north").Value;
            Polygon cover = new Polygon();
            // The cover runs south-west, north-west, north-east, south-east and back to the start,
            // closing the ring with five coordinates.
            cover.Exterior.AddCoord(west, south);
            cover.Exterior.AddCoord(west, north);
            cover.Exterior.AddCoord(east, north);
            cover.Exterior.AddCoord(east, south);
            cover.Exterior.AddCoord(west, south);
            AddGeometry(AddMember(style, "GroundOverlayGeometry"), "Polygon", cover);
        }

        /// <summary>
        /// Reads Point, LineString, LinearRing and Polygon children; those of a MultiGeometry join
        /// the same member.
        /// </summary>
        private static void ReadGeometries(XmlNode node, ItemMember geometry)
        {
            // Only direct children are examined; name, description and other non-geometry children
            // fall through to the default case.
            foreach (XmlNode child in node.ChildNodes)
            {
                IGeometryBase geom;
                switch (child.LocalName)
                {
                    case "Point":
                        PointCollection points = new PointCollection();
                        ReadCoordinates(child, points);
                        // A Point keeps only its first coordinate tuple.
                        geom = points[0];
                        break;
                    case "LineString":
                        LineString line = new LineString();
                        ReadCoordinates(child, line.Points);
                        geom = line;
                        break;
                    case "LinearRing":
                        LinearRing ring = new LinearRing();
                        ReadCoordinates(child, ring.Points);
                        geom = ring;
                        break;
                    case "Polygon":
                        Polygon polygon = new Polygon();
                        // The outer ring is the LinearRing under outerBoundaryIs; each
                        // innerBoundaryIs contributes the first LinearRing it holds as one hole.
                        ReadCoordinates(Child(Child(child, "outerBoundaryIs"), "LinearRing"), polygon.Exterior.Points);
                        foreach (XmlNode inner in child.ChildNodes)
                        {
                            if (inner.LocalName == "innerBoundaryIs")
                            {
                                LinearRing hole = new LinearRing();
                                ReadCoordinates(Child(inner, "LinearRing"), hole.Points);
                                polygon.Interior.Add(hole);
                            }
                        }
                        geom = polygon;
                        break;
                    case "MultiGeometry":
                        // MultiGeometry parts are added directly to the same member, so the
                        // grouping itself is not kept.
                        ReadGeometries(child, geometry);
                        continue;
                    default:
                        continue;
                }
                AddGeometry(geometry, child.LocalName, geom);
            }
        }

        /// <summary>
        /// Coordinates are "longitude,latitude[,altitude]" tuples parted by white space.
        /// </summary>
        private static void ReadCoordinates(XmlNode node, PointCollection points)
        {
            // Splitting with a null separator breaks on any white space, including line breaks,
            // and drops empty entries.
            foreach (string tuple in Text(node, "coordinates").Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] c = tuple.Split(',');
                // Three or more parts give a point with altitude, so 10.5,47.2,300 has z 300; two
                // parts give a flat point.
                points.Add(c.Length > 2 ?
                    new Point(double.Parse(c[0], nfi), double.Parse(c[1], nfi), double.Parse(c[2], nfi)) :
                    new Point(double.Parse(c[0], nfi), double.Parse(c[1], nfi)));
            }
        }

        /// <summary>
        /// KML writes colours as hexadecimal aabbggrr.
        /// </summary>
        private static object Color(XmlNode node)
        {
            string text = Text(node, "color");
            if (text == null)
                return null;
            uint abgr = uint.Parse(text, NumberStyles.HexNumber, nfi);
            // Red and blue swap places while alpha and green stay. For example, ff0000ff is alpha
            // ff, blue 00, green 00 and red ff, and it becomes 0xFFFF0000, opaque red in ARGB.
            return (int)((abgr & 0xFF00FF00) | ((abgr & 0xFF) << 16) | ((abgr >> 16) & 0xFF));
        }

        /// <summary>
        /// A relative link is taken from the folder of the file, so the renderer can load it.
        /// </summary>
        private static string Href(XmlNode icon, string folder)
        {
            string href = icon == null ? null : Text(icon, "href");
            if (href == null || href.Contains("://") || Path.IsPathRooted(href))
                return href;
            return Path.Combine(folder, href);
        }

        private static double? Number(XmlNode node, string name)
        {
            string text = Text(node, name);
            return text == null ? (double?)null : double.Parse(text, nfi);
        }

        private static string Text(XmlNode node, string name)
        {
            XmlNode child = Child(node, name);
            // Whitespace around the text is trimmed; null means the child is absent, while an
            // empty child gives empty text.
            return child == null ? null : child.InnerText.Trim();
        }

        private static XmlNode Child(XmlNode node, string name)
        {
            // Returns the first direct child with that local name, whatever its namespace; deeper
            // descendants are not searched.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.LocalName == name)
                    return child;
            }
            return null;
        }

        private static ItemMember AddMember(ItemMember parent, string name)
        {
            ItemMember member = new ItemMember();
            member.Name = name;
            member.Parent = parent;
            parent.Items.Add(member);
            return member;
        }

        private static void AddElement(ItemMember parent, string name, object value)
        {
            // Null values add nothing, which keeps absent optional KML elements out of the
            // feature.
            if (value == null)
                return;
            ItemElement element = new ItemElement();
            element.Name = name;
            element.Value = value;
            element.Parent = parent;
            parent.Items.Add(element);
        }

        private static void AddGeometry(ItemMember parent, string name, IGeometryBase geometry)
        {
            ItemGeometry item = new ItemGeometry(geometry);
            item.Name = name;
            item.Parent = parent;
            parent.Items.Add(item);
        }
    }
}
