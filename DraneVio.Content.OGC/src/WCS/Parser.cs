/*
 * Reads WCS coverage descriptions from a forward-only XmlTextReader into CoverageDescription
 * objects. The element sub-parsers share that one reader. Each is entered while the reader sits on
 * a start tag and reads forward to the matching end tag, so the caller's loop resumes right after
 * that element. Text is assigned by remembering the local name of the last start element and
 * matching it when a text node arrives. Numbers are parsed with the invariant culture.
 * XmlSchemaException is logged and swallowed, while other exceptions pass to the caller.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Globalization;
using System.Collections.Generic;

using DraneVio;
using DraneVio.Geometries;

namespace DraneVio.Content.OGC.WCS
{
    public static class Parser
    {
        /// <summary>
        /// The invariant culture keeps "." as the decimal separator whatever the thread culture is.
        /// </summary>
        private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
        /// <summary>
        /// Scans the whole document and hands each CoverageDescription element to
        /// ParseCoverageDescription, which consumes it. Results are appended in document order, and
        /// a document with none yields an empty list.
        /// </summary>
        public static List<CoverageDescription> ParseCoverageDescriptions(XmlTextReader reader)
        {
            List<CoverageDescription> coverageDescriptions = new List<CoverageDescription>();

            try
            {
                while (reader.Read())
                {
                    // A schema error inside one description is logged and the scan continues with
                    // the next node. Other exception types pass both catches and end the whole
                    // call.
                    try
                    {
                        reader.MoveToContent();
                        if (reader.NodeType == XmlNodeType.Element &&
                           reader.LocalName == "CoverageDescription")
                        {
                            coverageDescriptions.Add(ParseCoverageDescription(reader));
                        }
                    }
                    catch (XmlSchemaException unable)
                    {
                        MessagesLog.Add(unable);
                    }
                }
            }
            catch (XmlSchemaException err)
            {
                MessagesLog.Add(err);
            }

            return coverageDescriptions;
        }

        /// <summary>
        /// The reader must sit on the CoverageDescription start tag, and the method returns at its
        /// end tag. If the document ends or a schema error is caught first, the partly filled
        /// object is returned.
        /// </summary>
        public static CoverageDescription ParseCoverageDescription(XmlTextReader reader)
        {
            CoverageDescription cd = new CoverageDescription();
            string nm = reader.LocalName;

            try
            {
                while (reader.Read())
                {
                    reader.MoveToContent();
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // nm keeps the latest element name so the Text branch below knows
                            // which element the text belongs to.
                            nm = reader.LocalName;
                            switch (nm)
                            {
                                case "Domain":
                                    ParseDomain(reader, cd);
                                    break;

                                case "Range":
                                    // Range content is read past and discarded so its inner
                                    // elements and text are not taken for description fields.
                                    ParseRange(reader);
                                    break;

                                case "Keywords":
                                    // Keyword children are read by ParseKeywords up to the
                                    // closing Keywords tag.
                                    cd.Keywords = ParseKeywords(reader);
                                    break;

                                default:
                                    break;
                            }
                            break;

                        case XmlNodeType.Text:
                            switch (nm)
                            {
                                case "Identifier":
                                    cd.Identifier = reader.Value;
                                    break;

                                case "Title":
                                    cd.Title = reader.Value;
                                    break;

                                case "Abstract":
                                    cd.Abstract = reader.Value;
                                    break;

                                case "SupportedCRS":
                                    // The list starts null and is created on the first occurrence,
                                    // so a description with no SupportedCRS keeps a null list;
                                    // each further occurrence appends.
                                    if (cd.SupportedCRS == null)
                                        cd.SupportedCRS = new List<CoordinateReferenceSystem>();
                                    cd.SupportedCRS.Add(new CoordinateReferenceSystem(reader.Value));
                                    break;

                                case "SupportedFormat":
                                    if (cd.SupportedFormats == null)
                                        cd.SupportedFormats = new List<string>();
                                    cd.SupportedFormats.Add(reader.Value);
                                    break;

                                default:
                                    break;
                            }
                            break;

                        case XmlNodeType.EndElement:
                            if (reader.LocalName == "CoverageDescription")
                            {
                                return cd;
                            }
                            break;

                        default:
                            break;
                    }
                }
            }
            catch (XmlSchemaException err)
            {
                MessagesLog.Add(err);
            }

            return cd;
        }

        /// <summary>
        /// The reader must sit on the Keywords start tag. Keyword texts are gathered until
        /// &lt;/Keywords&gt;, and null is returned if the document ends first.
        /// </summary>
        private static List<String> ParseKeywords(XmlTextReader reader)
        {
            string nm = reader.LocalName;
            List<string> lst = new List<string>();

            // An empty <Keywords/> has no end tag, so without this return the loop would run on
            // into later siblings looking for </Keywords>.
            if (reader.IsEmptyElement)
            {
                return null;
            }

            while (reader.Read())
            {
                reader.MoveToContent();

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        nm = reader.LocalName;
                        break;

                    case XmlNodeType.Text:
                        // Text of any other child element inside Keywords is ignored.
                        if (nm == "Keyword")
                            lst.Add(reader.Value);
                        break;

                    case XmlNodeType.EndElement:
                        if (reader.LocalName == "Keywords")
                            return lst;
                        break;

                    default:
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads through the Domain element up to &lt;/Domain&gt;, storing a parsed SpatialDomain
        /// and skipping everything else.
        /// </summary>
        private static void ParseDomain(XmlTextReader reader, CoverageDescription cd)
        {
            while (reader.Read())
            {
                reader.MoveToContent();
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.LocalName == "SpatialDomain")
                        {
                            cd.SpatialDomain = ParseSpatialDomain(reader);
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (reader.LocalName == "Domain")
                            return;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The reader must sit on the SpatialDomain start tag. Grid fields are filled from the text
        /// of their elements, and each bounding box is delegated to ParseBoundingBox. The method
        /// returns at &lt;/SpatialDomain&gt;.
        /// </summary>
        private static CoverageDescriptionSpatialDomain ParseSpatialDomain(XmlTextReader reader)
        {
            string nm = reader.LocalName;
            CoverageDescriptionSpatialDomain spatialDomain = new CoverageDescriptionSpatialDomain();
            // GridCRS is created up front so the grid fields below need no null checks; it is
            // therefore non-null even when no grid elements appear.
            spatialDomain.GridCRS = new CoverageDescriptionGridCRS();

            while (reader.Read())
            {
                reader.MoveToContent();

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        nm = reader.LocalName;
                        if (nm == "BoundingBox")
                        {
                            // BoundingBoxes stays null when none appear; each BoundingBox element
                            // adds one entry.
                            if (spatialDomain.BoundingBoxes == null)
                            {
                                spatialDomain.BoundingBoxes = new List<DraneVio.BoundingBox>();
                            }
                            spatialDomain.BoundingBoxes.Add(ParseBoundingBox(reader));
                        }
                        break;

                    case XmlNodeType.Text:
                        switch (nm)
                        {
                            case "GridBaseCRS":
                                spatialDomain.GridCRS.GridBaseCRS = new CoordinateReferenceSystem(reader.Value);
                                break;

                            case "GridType":
                                spatialDomain.GridCRS.GridType = reader.Value;
                                break;

                            case "GridOrigin":
                                spatialDomain.GridCRS.GridOrigin = ParsePoint(reader.Value);
                                break;

                            case "GridOffsets":
                                // Example: "0.5 0 0 -0.5" gives the offsets (0.5, 0) and (0,
                                // -0.5).
                                spatialDomain.GridCRS.GridOffsets = ParsePoints(reader.Value);
                                break;

                            case "GridCS":
                                spatialDomain.GridCRS.GridCS = reader.Value;
                                break;
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (reader.LocalName == "SpatialDomain")
                            return spatialDomain;
                        break;

                    default:
                        break;
                }
            }
            return spatialDomain;
        }

        /// <summary>
        /// The reader must sit on the BoundingBox start tag, because the crs attribute is read
        /// before any Read call moves it. The method returns at &lt;/BoundingBox&gt;, or null if
        /// the document ends first.
        /// </summary>
        private static BoundingBox ParseBoundingBox(XmlTextReader reader)
        {
            BoundingBox bbox = new BoundingBox();
            string crs = reader.GetAttribute("crs");
            bbox.CRS = new CoordinateReferenceSystem (crs);

            int x, y;
            // x and y are the token indexes for the two axes, and a missing crs never reverses.
            // Example: with reversal, LowerCorner "10 20" gives MinX 20 and MinY 10; without it,
            // MinX 10 and MinY 20.
            bool shouldReverseCoords = crs != null && CoordinateReferenceSystem.ShouldReverseCoordinates(bbox.CRS);
            if (shouldReverseCoords)
            {
                //invert axis order, looks like the server misinterpreted the crs
                x = 1;
                y = 0;
            }
            else
            {
                //keep original axis order
                x = 0;
                y = 1;
            }
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "LowerCorner":
                            // Steps from the corner element onto its text node.
                            reader.Read();
                            reader.MoveToContent();
                            string[] pts1 = reader.Value.Trim().Split(' ');
                            // Splitting on single spaces needs exactly one space between two
                            // values. The DraneVioException is not an XmlSchemaException, so it
                            // passes out of ParseCoverageDescriptions entirely.
                            if (pts1.Length != 2)
                                throw new DraneVioException("WCS Coverage Description parsing error: expected 2 space separated coordinates");

                            bbox.MinX = double.Parse(pts1[x], nfi);
                            bbox.MinY = double.Parse(pts1[y], nfi);
                            break;

                        case "UpperCorner":
                            reader.Read();
                            reader.MoveToContent();
                            string[] pts2 = reader.Value.Trim().Split(' ');
                            if (pts2.Length != 2)
                                throw new DraneVioException("WCS Coverage Description parsing error: expected 2 space separated coordinates");

                            bbox.MaxX = double.Parse(pts2[x], nfi);
                            bbox.MaxY = double.Parse(pts2[y], nfi);
                            break;

                        default:
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement &&
                    reader.LocalName == "BoundingBox")
                {
                    return bbox;
                }
            }
            return null;
        }

        /// <summary>
        /// Takes one to three space-separated values as X, Y and Z. Example: "100 200" sets X and Y
        /// and leaves Z untouched.
        /// </summary>
        private static Point ParsePoint(string txt)
        {
            Point p = new Point();
            string[] pts = txt.Trim().Split(' ');
            p.X = double.Parse(pts[0], nfi);
            if (pts.Length > 1)
                p.Y = double.Parse(pts[1], nfi);
            if (pts.Length > 2)
                p.Z = double.Parse(pts[2], nfi);
            return p;
        }

        private static List<Point> ParsePoints(string txt)
        {
            List<Point> pList = new List<Point>();
            string[] pts = txt.Trim().Split(' ');
            // Values are read in pairs, and an odd trailing value is used for both X and Y.
            // Example: "1 0 0 -1 5" gives (1,0), (0,-1) and (5,5).
            for (int i = 0; i < pts.Length; i += 2)
            {
                Point p = new Point();
                p.X = double.Parse(pts[i], nfi);
                p.Y = double.Parse(pts[i + 1 < pts.Length ? i + 1 : i], nfi);
                pList.Add(p);
            }
            return pList;
        }

        /// <summary>
        /// Consumes everything up to &lt;/Range&gt; without storing any of it.
        /// </summary>
        private static void ParseRange(XmlTextReader reader)
        {
            while (reader.Read())
            {
                reader.MoveToContent();
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        break;

                    case XmlNodeType.EndElement:
                        if (reader.LocalName == "Range")
                            return;
                        break;

                    default:
                        break;
                }
            }
        }
    }
}
