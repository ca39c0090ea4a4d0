using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.IO;
using System.Globalization;

using DraneVio;
using DraneVio.Geometries;
using DraneVio.Content;
using DraneVio.Content.Table;
using DraneVio.Content.Features;

namespace DraneVio.Content.OGC.GML
{
	/// <summary>
	/// Parser of GML documents.
	/// </summary>
	public static class Parser
	{
		private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// Indicate whether handled validation errors are to be recorded in MessagesLog.
        /// </summary>
        public static bool LogValidationErrors { get; set; }


		#region Features
		/// <summary>
		/// Parses WFS GML file.
		/// </summary>
        /// <param name="stream">GML content stream.</param>
        /// <param name="data">The DataFeatures object where GML features are considered a resulting output for parser.</param>
		public static void Parse(Stream stream, DraneVio.Content.Features.DataFeatures data)
		{
			Parse(stream, data, false);
		}

		/// <summary>
		/// Parses WFS GML file.
		/// </summary>
        /// <param name="stream">GML content stream.</param>
        /// <param name="data">The DataFeatures object where GML features are considered a resulting output for parser.</param>
        /// <param name="reverseCoords">Indicates if coordinates need to be reversed while parsing, ie., spatially inverted x and y. DraneVio interpret features with x as Longitude and y as Latitude, coordinates from sources with a CRS of different axis ordering will need to set <see cref="reverseCoords"/> as true to load correctly for DraneVio.</param>
		public static void Parse(Stream stream, DraneVio.Content.Features.DataFeatures data, bool reverseCoords)
		{
			if (stream == null) throw new DraneVioException("[Parser.Parse] Null parameter not allowed!");
			
			XmlTextReader reader = new XmlTextReader(stream);
			// External DTDs and entities are not fetched while reading, because no resolver is
			// available to the reader.
			reader.XmlResolver = null;
			Parse(reader, data, reverseCoords);
		}

		/// <summary>
		/// Parses WFS GML file.
		/// </summary>
        /// <param name="reader">XmlReader of GML content.</param>
        /// <param name="data">The DataFeatures object where GML features are considered a resulting output for parser.</param>
		public static void Parse(XmlTextReader reader, DraneVio.Content.Features.DataFeatures data)
		{
			Parse(reader, data, false);
		}

		/// <summary>
		/// Parses WFS GML file.
		/// </summary>
        /// <param name="reader">XmlReader of GML content.</param>
        /// <param name="data">The DataFeatures object where GML features are considered a resulting output for parser.</param>
        /// <param name="reverseCoords">Indicates if coordinates need to be reversed while parsing, ie., spatially inverted x and y. DraneVio interpret features with x as Longitude and y as Latitude, coordinates from sources with a CRS of different axis ordering will need to set <see cref="reverseCoords"/> as true to load correctly for DraneVio.</param>
		public static void Parse(XmlTextReader reader, DraneVio.Content.Features.DataFeatures data, bool reverseCoords)
		{
			if (data == null) throw new DraneVioException("[Parser.Parse] Null parameter not allowed!");

			bool isException = false;
			while (reader.Read())
			{
                try
                {
                    reader.MoveToContent();
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // Element names are matched by local name and case-insensitively, so
                        // "FeatureMember", "gml:featureMember" and "wfs:member"-style prefixes all
                        // hit the same case, whatever namespace they are in.
                        switch (reader.LocalName.ToLower())
                        {
                            case "featurecollection":
                                data.LockId = reader.GetAttribute("lockId");
                                break;

                            case "featuremember":
                            case "member":
                            case "queryresult":
                            case "relatedfeature":
                                ParseFeatures(reader, data, reverseCoords);
                                break;

                            case "boundedby":
                                ParseBoundingBox(reader, data, reverseCoords);
                                break;

                            case "exceptionreport":
                                // The whole body of the exception report, markup included, is
                                // logged before the call fails, so the caller can read the service
                                // message from MessagesLog.
                                MessagesLog.Add(reader.ReadInnerXml());
                                throw new DraneVioException("[Parser:Parse] WFS returned an error");

                            case "exception":
                            case "serviceexception":
                            case "ogcwebserviceexception":
                                // Exception elements that carry a code attribute are reported with
                                // that code alone; otherwise the message is taken from the first
                                // text node that follows.
                                string code = reader.GetAttribute("code");
                                if (code != null)
                                {
                                    MessagesLog.Add(code);
                                    throw new DraneVioException("[Parser:Parse] WFS returned an error");
                                }
                                // Remembers the exception so the next text node is logged as its
                                // message and then fails the parse.
                                isException = true;
                                break;
                        }
                    }

                    else if (reader.NodeType == XmlNodeType.Text)
                    {
                        // Only reached after an exception element without a code; its text is the
                        // service message.
                        if (isException)
                        {
                            MessagesLog.Add(reader.Value);
                            throw new DraneVioException("[Parser:Parse] WFS returned an error");
                        }
                    }

                    else if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        // An exception element that closes with no text still fails the parse,
                        // with nothing logged.
                        if (isException)
                        {
                            throw new DraneVioException("[Parser:Parse] WFS returned an error");
                        }
                        else if (reader.LocalName.ToLower() == "featurecollection")
                        {
                            // Stops at the first closing feature collection, so anything after it
                            // in the stream is not read.
                            break;
                        }
                    }
                }
                catch (XmlSchemaException x)
                {
                    //discard problematic values and continue
                    MessagesLog.Add(x);
                    // Schema errors drop only the node being read; parsing resumes with the next
                    // node and the error stays in MessagesLog.
                    continue;
                }
			}
		}

		private static void ParseFeatures(XmlTextReader reader, DraneVio.Content.Features.DataFeatures data, bool reverseCoords)
		{
			// Results are appended to any list already present, so calling Parse twice on the same
			// data accumulates features.
			if (data.Features == null)
				data.Features = new ItemList();

			DraneVio.Content.Features.Item current = null;
            // Set when a member item (an element with child elements) has been created but not yet
            // attached; it is added to its parent's list or to the top-level list as soon as the
            // next element begins.
            bool wasGeometry = false;
			// True when the reader already stands on the next node, so the loop condition must not
			// call Read again and skip it.
			bool continueNext;
			do
			{
				continueNext = false;
				reader.MoveToContent();

				if (reader.NodeType == XmlNodeType.Element)
				{
					if (wasGeometry)
					{
						wasGeometry = false;
						if (current.Parent == null)
							data.Features.Add(current);
						else
							((ItemMember)(current.Parent)).Items.Add(current);
					}

					// The member being filled, or null at top level; every item built in this pass
					// becomes its child.
					ItemMember parent = current as ItemMember;

                    //try parsing the element as a geometry
                    try
                    {
                        // Returns null, without moving the reader, for any element outside the GML
                        // namespace, so feature and property elements fall through to the branch
                        // below.
                        current = ParseGeometry(reader, reverseCoords);
                    }
                    //if exception, it's not parsed as geometry
                    //if these exceptions occurr they are very probable geometries
                    catch (Exception x)
                    {
                        // A geometry that fails part-way is logged and dropped; the feature keeps
                        // its other properties.
                        MessagesLog.Add(x);
                        
                        //close the element
                        try
                        {
                            // Tries to leave the failed element; if the reader is not on an end
                            // element the error is swallowed and parsing goes on from wherever the
                            // reader stands.
                            reader.ReadEndElement();
                        }
                        catch
                        {
                        }

                        current = parent;
                        // Inside a do-while this jumps to the condition; continueNext is false
                        // here, so the reader moves on with Read.
                        continue;
                    }
					

					if (current != null)
					{
						if (parent == null)
							data.Features.Add(current);
						else
							parent.Items.Add(current);

						// Geometries are leaf items: after attaching one, the current item goes
						// back to its containing member.
						current.Parent = parent;
						current = parent;
					}
                    //geometry not found, may be a feature, element or property
                    else
                    {
                        //get name of element since gml element may have sub elements this break the reader
                        string name = reader.LocalName;
                        // Name, prefix and namespace are kept before the attribute loop and the
                        // Read below, which move the reader off this element.
                        string prefix = reader.Prefix;
                        string spaceUri = reader.NamespaceURI;
                        bool emptyElement = reader.IsEmptyElement;

                        //get attributes
                        ItemList attribs = new ItemList();
                        while (reader.MoveToNextAttribute())
                        {
                            ItemElement element = new ItemElement();
                            element.Name = reader.LocalName;
                            element.Value = reader.Value;
                            // For element attributes the prefix is stored in NamespaceURI, unlike
                            // geometry attributes, which store the real namespace URI.
                            element.NamespaceURI = reader.Prefix;

                            attribs.Add(element);
                        }
                        continueNext = true;
                        // Empty elements have no content to step into; reading past them would
                        // skip the following sibling.
                        if (!emptyElement)
                            reader.Read();
                        reader.MoveToContent();

                        //if string not contains another element, consider element and not member
                        if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.EndElement || emptyElement)
                        {
                            current = new ItemElement();
                            if (!emptyElement)
                            {
                                ((ItemElement)current).Value = reader.Value;
                                // For text content the reader is moved on to the end tag, so the
                                // next pass of the loop does not see the text again.
                                if (reader.NodeType == XmlNodeType.Text)
                                {
                                    reader.Read();
                                    reader.MoveToContent();
                                }
                            }
                            // Cleared so the loop calls Read and steps past the end tag of this
                            // simple element.
                            continueNext = false;
                        }
                        else
                            current = new ItemMember();

                        current.Name = name;
                        current.Prefix = prefix;
                        current.NamespaceURI = spaceUri;
                        current.Parent = parent;
                        current.Attributes = attribs;
                        
                        //current is not a geometry, there's nothing to parse if it's the case
                        if (current is ItemElement)
                        {
							ItemElement elem = current as ItemElement;

                            // A simple element with no enclosing member ends the call; the
                            // caller's loop keeps reading the document.
                            if (elem.Parent == null)
                            {
                                data.Features.Add(elem);
                                return;
                            }
                            else
                            {
                                parent = elem.Parent as ItemMember;
                                parent.Items.Add(current);
                                // After attaching a simple value the current item goes back to its
                                // parent member, which collects the next siblings.
                                current = current.Parent;
                            }
                        }
                        else
                            wasGeometry = true;
                    }
				}
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    //featureMember and feature does not have a parent if is in docfeature format (first format)
                    if (current.Parent == null)
                        return;
                    else
                        current = current.Parent;
                }
			}
			while (continueNext || reader.Read());
		}

		internal static DraneVio.Content.Features.Item ParseGeometry(XmlTextReader reader, bool reverseCoords)
		{
			DraneVio.Content.Features.ItemGeometry geom = null;
			// Polygon state: -1 not in a polygon, 0 inside a polygon, 1 inside its exterior
			// boundary, 2 inside an interior boundary. A linear ring is placed in the polygon
			// according to this value.
			Int16 polyPart = -1;

			reader.MoveToContent();
			//reader read cliped geometry within inner query as an element of another resulting format
			if (reader.NamespaceURI != "http://www.opengis.net/gml")
			{
				return null;
			}

			do
			{
				reader.MoveToContent();

				if (reader.NodeType == XmlNodeType.Element)
				{
					// The geometry that encloses the element now being opened; new parts are
					// attached to it.
					DraneVio.Content.Features.Item parent = geom;
					
					switch (reader.LocalName.ToLower())
					{
						case "point":
							geom = new DraneVio.Content.Features.ItemGeometry(new Point());
							// A point inside a multipoint joins the collection; a point inside a
							// line string becomes one of its vertices. Otherwise it stays a
							// standalone geometry.
							if (parent is DraneVio.Content.Features.ItemGeometry  && ((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject is PointCollection)
								((PointCollection)(((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject)).Add(geom.GeometryObject as Point);
							else if (parent is DraneVio.Content.Features.ItemGeometry && ((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject is LineString)
								((LineString)(((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject)).Points.Add(geom.GeometryObject as Point);
							break;

                        case "multipoint":
							geom = new DraneVio.Content.Features.ItemGeometry(new PointCollection());
							break;

                        case "exterior" :
                        case "outerboundaryis" :
                            // Boundary wrappers create no geometry; they only record which part of
                            // the enclosing polygon the next linear ring fills.
                            if (polyPart >=0 && parent is DraneVio.Content.Features.ItemGeometry && ((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject is Polygon)
                                polyPart = 1;
                            break;

                        case "interior" :
                        case "innerboundaryis" :
                            if (polyPart >= 0 && parent is DraneVio.Content.Features.ItemGeometry && ((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject is Polygon)
                                polyPart = 2;
                            break;

						case "linestring":
							geom = new DraneVio.Content.Features.ItemGeometry(new LineString());
							if (parent is DraneVio.Content.Features.ItemGeometry && ((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject is LineStringCollection)
								((LineStringCollection)(((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject)).Add(geom.GeometryObject as LineString);
							break;

                        case "multilinestring":
                        case "multicurve":
							geom = new DraneVio.Content.Features.ItemGeometry(new LineStringCollection());
							break;

                        case "linearring":
							geom = new DraneVio.Content.Features.ItemGeometry(new LinearRing());
							// A ring inside a multi line string is added as a line string; inside
							// a polygon it becomes the exterior or one of the interiors, depending
							// on polyPart.
							if (parent is DraneVio.Content.Features.ItemGeometry && ((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject is LineStringCollection)
								((LineStringCollection)(((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject)).Add((LineString)(geom.GeometryObject as LinearRing));
							else if (polyPart == 1)
								((Polygon)(((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject)).Exterior = geom.GeometryObject as LinearRing;
							else if (polyPart == 2)
								((Polygon)(((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject)).Interior.Add(geom.GeometryObject as LinearRing);
							break;
						
						case "polygon":
							geom = new DraneVio.Content.Features.ItemGeometry(new Polygon());
							if (parent is DraneVio.Content.Features.ItemGeometry && ((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject is PolygonCollection)
								((PolygonCollection)(((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject)).Add(geom.GeometryObject as Polygon);
							// Entering a polygon allows the boundary cases above to set polyPart;
							// outside a polygon it stays -1 and rings are left unattached.
							polyPart = 0;
							break;

                        case "multipolygon":
                        case "multisurface":
							geom = new DraneVio.Content.Features.ItemGeometry(new PolygonCollection());
							break;
						
						case "envelope" :
                        case "box":
							// Envelope and Box both build an envelope; its corners come from
							// lowerCorner and upperCorner, or from coordinates.
							geom = new DraneVio.Content.Features.ItemGeometry(new Envelope());
							break;

						case "uppercorner" :
							if (geom != null && geom.GeometryObject is Envelope)
							{
								// Steps onto the text node that holds the corner, e.g. "10.5
								// 45.2", split on spaces.
								reader.Read();
								HelperParsing.ParseCoordinates(reader.Value, ' ', ';', ((Envelope)geom.GeometryObject).UpperRight, reverseCoords);
							}
							else
							{
								// Corner elements outside an envelope stop the whole geometry, and
								// the caller receives null.
								if (LogValidationErrors) MessagesLog.Add("Warning: Unhandled Geometry!");
								return null;
							}
							break;

						case "lowercorner" :
							if (geom != null && geom.GeometryObject is Envelope)
							{
								reader.Read();
								HelperParsing.ParseCoordinates(reader.Value, ' ', ';', ((Envelope)geom.GeometryObject).LowerLeft, reverseCoords);
							}
							else
							{
								if (LogValidationErrors) MessagesLog.Add("Warning: Unhandled Geometry!");
								return null;
							}
							break;

						case "poslist" :
							if (geom != null)
							{
								// Coordinates are read in pairs unless srsDimension says
								// otherwise; a non-numeric value throws, and the callers log that
								// and skip the geometry.
								int srsDimension = 2;
								string sd = reader.GetAttribute("srsDimension");
								if (sd != null)
									srsDimension = int.Parse(sd);

								reader.Read();
								// Coordinates are added to the geometry now open; Complete then
								// closes it, e.g. finishing a ring.
								HelperParsing.ParseCoordinates(reader.Value, srsDimension, geom.GeometryObject as IGeometry, reverseCoords);
								((IGeometry)geom.GeometryObject).Complete();
							}
							else
							{
								if (LogValidationErrors) MessagesLog.Add("Warning: Unhandled Geometry!");
								return null;
							}
							break;

						case "coordinates" :
							if (geom != null)
							{
								string ts = reader.GetAttribute("ts");
								string cs = reader.GetAttribute("cs");
								// When the separators are missing or empty, tuples are split by a
								// space and values by a comma, e.g. "1,2 3,4" gives the points
								// (1,2) and (3,4).
								if (ts == null || ts.Length == 0)
									ts = " ";
								if (cs == null || cs.Length == 0)
									cs = ",";

								reader.Read();
								// Only the first character of each separator attribute is used.
								HelperParsing.ParseCoordinates(reader.Value, cs[0], ts[0], geom.GeometryObject as IGeometry, reverseCoords);
								((IGeometry)geom.GeometryObject).Complete();
								// Moves past the text node so the loop's next Read lands beyond
								// the end tag of coordinates.
								reader.Read();
							}
							else
							{
								if (LogValidationErrors) MessagesLog.Add("Warning: Unhandled Geometry!");
								return null;
							}
							break;

						case "pos" :
							if (geom != null)
							{
								reader.Read();
								HelperParsing.ParseCoordinates(reader.Value, ' ', ';', geom.GeometryObject as IGeometry, reverseCoords);
								((IGeometry)geom.GeometryObject).Complete();
							}
							else
							{
								if (LogValidationErrors) MessagesLog.Add("Warning: Unhandled Geometry!");
								return null;
							}
							break;

						case "coord":
							if (geom != null)
							{
								HelperParsing.ParseCoord(reader, geom.GeometryObject as IGeometry);
							}
							else
							{
								if (LogValidationErrors) MessagesLog.Add("Warning: Unhandled Geometry!");
								return null;
							}
							break;

						default:
							// Unknown elements inside a geometry, such as member wrappers, keep
							// the current geometry as the parent of what follows; at top level
							// they mean there is no geometry here.
							if (parent != null)
							{
								geom = parent as DraneVio.Content.Features.ItemGeometry;
							}
							else
							{
								return null;
							}
							// Skips the naming and attribute code below, so wrapper elements never
							// replace the current geometry's name.
							continue;
					}

					// Defensive exit when no geometry was opened and there is nothing to return
					// to.
					if (geom == null && parent == null)
						return null;

					// new geom
					if (geom != parent)
					{
						// Name, prefix and namespace are taken from the element itself, since its
						// end tag is later matched by name to close this geometry.
						geom.Parent = parent;
						geom.Name = reader.LocalName;
						geom.Prefix = reader.Prefix;
						geom.NamespaceURI = reader.NamespaceURI;

						//get ID
						geom.GeometryObject.Id = reader.GetAttribute("fid");
						// The older "fid" attribute wins; "id" is read only when there is no fid.
						if (geom.GeometryObject.Id == null)
						{
							geom.GeometryObject.Id = reader.GetAttribute("id");
						}

						//get CRS, if there's one just replace otherwise get from parent
						string crs = reader.GetAttribute("srsName");
						// A geometry with its own srsName keeps that CRS; otherwise it shares the
						// CRS object of the geometry that encloses it.
						if (crs != null)
							geom.GeometryObject.CRS.SetSRS(crs);
						else if (parent is DraneVio.Content.Features.ItemGeometry)
							geom.GeometryObject.CRS = ((DraneVio.Content.Features.ItemGeometry)parent).GeometryObject.CRS;

						geom.Attributes = new ItemList();
						while (reader.MoveToNextAttribute())
						{
							DraneVio.Content.Features.ItemElement element = new DraneVio.Content.Features.ItemElement();
							element.Name = reader.LocalName;
							element.Value = reader.Value;
							element.Prefix = reader.Prefix;
							element.NamespaceURI = reader.NamespaceURI;
							// A prefixed id, such as GML 3's gml:id, is taken when there is no fid or id.
							if (geom.GeometryObject.Id == null && reader.LocalName == "id")
								geom.GeometryObject.Id = reader.Value;

							geom.Attributes.Add(element);
						}
                    }
				}
				else if (reader.NodeType == XmlNodeType.EndElement && geom.Name == reader.LocalName)
				{
					// Closing the outermost geometry returns it; closing a nested one makes its
					// parent current again.
					if (geom.Parent == null)
						return geom;
					else
						geom = geom.Parent as DraneVio.Content.Features.ItemGeometry; //restore current object
				}
			}
			while (reader.Read());

			// return element not created
			return null;
		}

		private static void ParseBoundingBox(XmlTextReader reader, IData data, bool reverseCoords)
		{ 
			DraneVio.Content.Features.Item geom;
			// The qualified name of the bounding element is kept so that its own end tag ends the
			// scan.
			String name = reader.Name;

			do
			{
				reader.MoveToContent();

				if (reader.NodeType == XmlNodeType.Element)
				{
                    try
                    {
                        geom = ParseGeometry(reader, reverseCoords);
                    }
                    catch (Exception x)
                    {
                        MessagesLog.Add(x);
                        // A failed envelope is logged and the scan goes on with the next node.
                        continue;
                    }

                    // Only envelopes set the box; other geometries found inside are ignored. A
                    // later envelope replaces an earlier one.
                    if (geom is DraneVio.Content.Features.ItemGeometry && ((DraneVio.Content.Features.ItemGeometry)geom).GeometryObject is Envelope)
                    {
                        Envelope box = ((DraneVio.Content.Features.ItemGeometry)geom).GeometryObject as Envelope;
                        data.BBox = new BoundingBox();
                        data.BBox.Set(box.MinX, box.MinY, box.MaxX, box.MaxY, box.CRS.GetSRS());
                    }
				}

				else if (reader.NodeType == XmlNodeType.EndElement && name == reader.Name)
				{
					return;
				}
			}
			while (reader.Read());
		}
		#endregion

		#region Attributes
		/// <summary>
		/// Parses WFS GML file.
		/// </summary>
        /// <param name="stream">GML content stream.</param>
        /// <param name="data">The DataFeaturesTable object where GML data are considered a resulting output for the parser.</param>
		public static void Parse(Stream stream, DraneVio.Content.Table.DataFeaturesTable data)
		{
			Parse(stream, data, false);
		}

		/// <summary>
		/// Parses WFS GML file.
		/// </summary>
        /// <param name="stream">GML content stream.</param>
        /// <param name="data">The DataFeaturesTable object where GML data are considered a resulting output for the parser.</param>
        /// <param name="reverseCoords">Indicates if coordinates need to be reversed while parsing, ie., spatially inverted x and y. DraneVio interpret features with x as Longitude and y as Latitude, coordinates from sources with a CRS of different axis ordering will need to set <see cref="reverseCoords"/> as true to load correctly for DraneVio.</param>
		public static void Parse(Stream stream, DraneVio.Content.Table.DataFeaturesTable data, bool reverseCoords)
		{
			if (stream == null) throw new DraneVioException("[Parser.Parse] Null parameter not allowed!");
			// Rows are filled by looking up field names, so without defined fields no value could
			// be stored.
			if (TableFields.IsNullOrEmpty(data.Fields)) throw new DraneVioException("[Parser.Parse] data Fields must be defined!");

			XmlTextReader reader = new XmlTextReader(stream);
			reader.XmlResolver = null;
			Parse(reader, data, reverseCoords);
		}

		/// <summary>
		/// Parse a WFS GML file.
		/// </summary>
        /// <param name="reader">XmlReader of GML content.</param>
        /// <param name="data">The DataFeaturesTable object where GML data are considered a resulting output for the parser.</param>
		public static void Parse(XmlTextReader reader, DraneVio.Content.Table.DataFeaturesTable data)
		{
			Parse(reader, data, false);
		}

		/// <summary>
		/// Parse a WFS GML file.
		/// </summary>
        /// <param name="reader">XmlReader of GML content.</param>
        /// <param name="data">The DataFeaturesTable object where GML data are considered a resulting output for the parser.</param>
        /// <param name="reverseCoords">Indicates if coordinates need to be reversed while parsing, ie., spatially inverted x and y. DraneVio interpret features with x as Longitude and y as Latitude, coordinates from sources with a CRS of different axis ordering will need to set <see cref="reverseCoords"/> as true to load correctly for DraneVio.</param>
		public static void Parse(XmlTextReader reader, DraneVio.Content.Table.DataFeaturesTable data, bool reverseCoords)
		{
			if (data == null) throw new DraneVioException("[Parser.Parse] Null parameter not allowed!");
			// Same check for readers passed in directly, which do not go through the stream
			// overload.
			if (TableFields.IsNullOrEmpty(data.Fields)) throw new DraneVioException("[Parser.Parse] data Fields must be defined!");

			bool isException = false;
			while (reader.Read())
			{
                try
                {
                    reader.MoveToContent();
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.LocalName.ToLower())
                        {
                            case "featuremember":
                            case "queryresult":
                            case "relatedfeature":
                                {
                                    ParseRow(reader, data, reverseCoords);
                                    break;
                                }

                            case "boundedby":
                                ParseBoundingBox(reader, data, reverseCoords);
                                break;

                            case "exceptionreport":
                                MessagesLog.Add(reader.ReadInnerXml());
                                throw new DraneVioException("[Parser:Parse] WFS returned an error");

                            case "exception":
                            case "serviceexception":
                            case "ogcwebserviceexception":
                                string code = reader.GetAttribute("code");
                                if (code != null)
                                {
                                    MessagesLog.Add(code);
                                    throw new DraneVioException("[Parser:Parse] WFS returned an error");
                                }
                                isException = true;
                                break;
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.Text)
                    {
                        if (isException)
                        {
                            MessagesLog.Add(reader.Value);
                            throw new DraneVioException("[Parser:Parse] WFS returned an error");
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        if (isException)
                        {
                            throw new DraneVioException("[Parser:Parse] WFS returned an error");
                        }
                        else if (reader.LocalName.ToLower() == "featurecollection")
                        {
                            break;
                        }
                    }
                }
                catch (XmlSchemaException x)
                {
                    MessagesLog.Add(x);
                    continue;
                }
			}
		}

		private static void ParseRow(XmlTextReader reader, DraneVio.Content.Table.DataFeaturesTable data, bool reverseCoords)
		{
			TableRow row = new TableRow(data.Fields);

			// The row is added before it is filled, so a row whose parsing throws midway stays in
			// the table with the values read so far.
			data.Rows.Add(row);

			// The qualified name of the member element; only its own end tag ends this row.
			String name = reader.Name;
			TableField field = null;

			while (reader.Read())
			{						
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Empty elements carry no value; clearing the field keeps a stale field from
					// being reused.
					if (reader.IsEmptyElement)
					{
						field = null;
					}
					else
					{
						// Fields are matched by the element's local name; elements with no
						// matching field are passed over, but their children are still visited.
						field = row.Fields.FindFieldByName(reader.LocalName);

						//look for attributes that contain values
						while (reader.MoveToNextAttribute())
						{
							// Attribute values are matched to fields by the attribute's local name
							// as well.
							TableField attribField = row.Fields.FindFieldByName(reader.LocalName);

							if (attribField != null)
							{
								// Marks the field as coming from an attribute.
								attribField.IsFromAttribute = true;
								int i1 = row.Fields.IndexOf(attribField);
								row[i1] = Convert.ChangeType(reader.Value, attribField.Type, nfi);
							}
						}

						if (field != null)
						{
							int i = row.Fields.IndexOf(field);
							if (field.IsGeometry)
							{
                                try
                                {
                                    // A geometry field takes the whole geometry found at this
                                    // element; failures are logged and the field is left unset.
                                    reader.Read();
                                    ItemGeometry geom = ParseGeometry(reader, reverseCoords) as ItemGeometry;
                                    row[i] = geom.GeometryObject;
                                }
                                catch (Exception x)
                                {
                                    MessagesLog.Add(x);

                                    //close element and ignore geometry
                                    try { reader.ReadEndElement(); }
                                    catch { }
                                    // Cleared so the failed geometry leaves no field behind.
                                    field = null;
                                }
							}
							else
							{
								// Simple values are read and the reader is moved past the text,
								// leaving it at the element's end tag.
								row[i] = ParseValueByType(reader, field.Type);
							}
						}
					}
				}

				else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == name)
				{
					return;
				}
			}
		}

		/// <summary>
		/// Converts the text content of the current element to the field type. Returns null for
		/// empty elements, for content that is not text, and for types not listed. Numbers are
		/// parsed with invariant formatting, e.g. "3.5" gives 3.5 under any culture. Parse failures
		/// throw to the caller.
		/// </summary>
		private static object ParseValueByType(XmlTextReader reader, Type type)
		{
			// An empty element has no end tag; Read moves past it and nothing else is consumed.
			if (reader.IsEmptyElement) 
			{
				reader.Read();
				return null;
			}

			reader.Read();
			reader.MoveToContent();
			// Nested markup instead of text yields null, and the reader is left on that child
			// element.
			if ( reader.NodeType != XmlNodeType.Text)
			{
				return null;
			}

			try
			{
				if (type == typeof(string))
				{
					return reader.Value;
				}
				else if (type == typeof(Int16))
				{
					return Int16.Parse(reader.Value, nfi);
				}
				else if (type == typeof(Int32))
				{
					return Int32.Parse(reader.Value, nfi);
				}
				else if (type == typeof(Int64))
				{
					return Int64.Parse(reader.Value, nfi);
				}
				else if (type == typeof(UInt16))
				{
					return UInt16.Parse(reader.Value, nfi);
				}
				else if (type == typeof(UInt32))
				{
					return UInt32.Parse(reader.Value, nfi);
				}
				else if (type == typeof(UInt64))
				{
					return UInt64.Parse(reader.Value, nfi);
				}
				else if (type == typeof(Double))
				{
					return Double.Parse(reader.Value, nfi);
				}
				else if (type == typeof(Decimal))
				{
					return Decimal.Parse(reader.Value, nfi);
				}
				else if (type == typeof(Single))
				{
					return Single.Parse(reader.Value, nfi);
				}
				else if (type == typeof(long))
				{
					return long.Parse(reader.Value, nfi);
				}
				else if (type == typeof(char))
				{
					// Char and byte are parsed without the invariant number format.
					return Char.Parse(reader.Value);
				}
				else if (type == typeof(byte))
				{
					return Byte.Parse(reader.Value);
				}
				else if (type == typeof(sbyte))
				{
					return sbyte.Parse(reader.Value, nfi);
				}
				return null;
			}
			finally
			{
				// Runs even when parsing throws, so the reader always moves off the text node
				// toward the end tag.
				reader.Read();
			}
		}
		#endregion
	}
}
