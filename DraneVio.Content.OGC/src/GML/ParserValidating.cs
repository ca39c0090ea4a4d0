/*
 * Reads a schema-validated GML stream and sorts each element by the schema type the validator
 * gives it. Feature member elements go to ParseFeatures, bounding shapes go to ParseBoundingBox,
 * and OGC exception elements are logged to MessagesLog and raised as DraneVioException.
 * ParseFeatures builds a tree of ItemMember and ItemElement nodes and offers every element to
 * ParseGeometry first; ParseGeometry returns an ItemGeometry tree for known GML geometry types, or
 * null while the reader is still on the start tag. All methods share one forward-only XmlReader,
 * so each helper leaves the reader on the end tag it finished with, and the caller reads on from
 * there.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Globalization;

using DraneVio;
using DraneVio.Geometries;
using DraneVio.Content.Features;

namespace DraneVio.Content.OGC.GML
{
	public static class ParserValidating
	{
		/// <summary>
		/// The invariant culture is used so that srsDimension parses the same way whatever the
		/// current thread culture is.
		/// </summary>
		private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
		/// <summary>
		/// The flag is static, so it applies to every parse in the process. It also controls the
		/// "Unhandled Geometry" warnings in ParseGeometry.
		/// </summary>
		public static bool LogValidationErrors { get; set; }
		
		/// <summary>
		/// Passes false for reverseCoords.
		/// </summary>
		public static void Parse (Stream stream, DataFeatures data, XmlSchemaSet schemas)
		{Parse (stream, data, schemas, false);}
		
		/// <summary>
		/// Only the stream is checked here; the null check on data happens in the XmlReader
		/// overload.
		/// </summary>
		public static void Parse (Stream stream, DataFeatures data, XmlSchemaSet schemas, bool reverseCoords)
		{
			if (stream == null)
				throw new DraneVioException ("[ParserValidating.Parse] Null parameter not allowed!");
				
			XmlReaderSettings settings = new XmlReaderSettings ();
			settings.CheckCharacters = false;
			// Fragment conformance lets the stream hold several top-level elements or a bare
			// fragment instead of a single document.
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			settings.Schemas = schemas;
			// The dispatch below depends on schema validation, because SchemaInfo.SchemaType is
			// filled in only for elements that match a type in these schemas. Elements that match
			// nothing fall back to the name-based exception check.
			settings.ValidationType = ValidationType.Schema;
			settings.IgnoreComments = true;
			settings.IgnoreWhitespace = true;
			// Schemas named by xsi:schemaLocation in the response are loaded as well as the
			// supplied set.
			settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessSchemaLocation;
			// Because a handler is attached, validation problems are passed to it instead of being
			// thrown, so an invalid document still parses.
			settings.ValidationEventHandler += new ValidationEventHandler(ValidationEvent);			
			
			XmlReader reader = XmlReader.Create (stream, settings);
			Parse (reader, data, reverseCoords);
		}
		
		public static void Parse (XmlReader reader, DataFeatures data)
		{Parse (reader, data, false);}
		
		/// <summary>
		/// Reads until the end of a gml FeatureCollectionType element or the end of the stream. A
		/// service error response ends in a DraneVioException after its code or text has been
		/// logged.
		/// </summary>
		public static void Parse (XmlReader reader, DataFeatures data, bool reverseCoords)
		{
			if (data == null)
				throw new DraneVioException ("[ParserValidating:Parse] Null parameter not allowed!");
				
			// This is set when an exception element has no code attribute. The next text node is
			// then logged as the error message and an exception is thrown; if an end tag comes
			// first, the exception is thrown without a message.
			bool error = false;			
			while (reader.Read ())
			{
				try{
					reader.MoveToContent ();
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.SchemaInfo.SchemaType != null)
						{
							XmlQualifiedName name = reader.SchemaInfo.SchemaType.QualifiedName;
							// StartsWith accepts any namespace that begins with the GML base URI.
							if (name.Namespace.StartsWith ("http://www.opengis.net/gml"))
							{
								switch (name.Name)
								{
									// On return, ParseFeatures leaves the reader on the end tag of
									// the member, and the next Read moves past it.
									case "FeaturePropertyType":
									case "FeatureAssociationType":
										ParseFeatures (reader, data, reverseCoords);
										break;
									case "BoundingShapeType":
										ParseBoundingBox (reader, data, reverseCoords);
										break;
								}
							}
							else if (name.Namespace == "http://www.opengis.net/ogc")
							{
								// With a code attribute, the code is logged and parsing stops at
								// once. Without one, the error message is taken from the text that
								// follows.
								if (name.Name == "ServiceExceptionType")
								{
									string errorcode = reader.GetAttribute ("code");
									if (errorcode != null)
									{
										MessagesLog.Add (errorcode);
										throw new DraneVioException ("[ParserValidating:Parse] WFS returned an error");
									}
									error = true;
								}
							}							
						}
						else
						{
							// This branch runs when no schema type is known. Exception elements
							// are then recognised by local name, ignoring case, so error responses
							// from schemas that were not loaded are still caught.
							if (reader.LocalName.ToLower () == "exception" || 
								reader.LocalName.ToLower () == "exceptionreport" || 
								reader.LocalName.ToLower () == "serviceexception" || 
								reader.LocalName.ToLower () == "ogcwebserviceexception")
							{
								string errorcode = reader.GetAttribute ("code");
								if (errorcode != null)
								{
									MessagesLog.Add (errorcode);
									throw new DraneVioException ("[ParserValidating:Parse] WFS returned an error");
								}
								error = true;
							}
						}
					}		
					else if (reader.NodeType == XmlNodeType.Text)
					{
						if (error)
						{
							MessagesLog.Add (reader.Value);						
							throw new DraneVioException ("[ParserValidating:Parse] WFS returned an error");
						}
					}
					else if (reader.NodeType == XmlNodeType.EndElement)
					{
						if (error)
							throw new DraneVioException ("[ParserValidating:Parse] WFS returned an error");
						
						if (reader.SchemaInfo.SchemaType != null)
						{
							XmlQualifiedName name = reader.SchemaInfo.SchemaType.QualifiedName;
							// Parsing stops at the end of the feature collection, and anything
							// after it stays unread in the stream.
							if (name.Name == "FeatureCollectionType" && name.Namespace.StartsWith ("http://www.opengis.net/gml"))
								break;
						}
					}
				}catch (XmlSchemaException e){
					MessagesLog.Add (e);
				}
			}
		}
		
		private static void ValidationEvent (object sender, ValidationEventArgs args)
		{			
			if (LogValidationErrors)
				MessagesLog.Add (args.Message);
		}

		/// <summary>
		/// The reader starts on a feature member element, and the method returns once that member's
		/// end tag is reached or a top-level simple element has been stored. For example,
		/// featureMember &gt; Road &gt; name "A1" gives an ItemMember featureMember containing an
		/// ItemMember Road, which holds an ItemElement name with the value "A1".
		/// </summary>
		private static void ParseFeatures (XmlReader reader, DataFeatures data, bool reverseCoords)
		{
			if (data.Features == null)
				data.Features = new ItemList();
				
			Item current = null; // processed item
			bool geomCompleteObj = false;
			bool repeat = false;
			do
			{
				repeat = false;	
				reader.MoveToContent ();
				if (reader.NodeType == XmlNodeType.Element)
				{
					// An ItemMember is attached to its parent, or to data.Features, only when its
					// first child element arrives. It is only ever created when a child element
					// follows, so this always happens.
					if (geomCompleteObj)
					{						
						geomCompleteObj = false;
						if (current.Parent == null)
							data.Features.Add (current);
						else
							((ItemMember)current.Parent).Items.Add (current);
					}
					
					// After a deferred attach, current is the new ItemMember, so the children that
					// follow hang from it.
					ItemMember parent = current as ItemMember;						

					try{
						// When this returns null, the reader has not moved, so the same element is
						// read below as ordinary content.
						current = ParseGeometry (reader, reverseCoords);
					}catch (Exception e){
						MessagesLog.Add (e);
						try{
							reader.ReadEndElement ();
						}catch{}
						// If ReadEndElement also fails, the reader stays where the error left it.
						// The continue jumps to the loop condition, and because repeat is false
						// there, that means a Read.
						current = parent;
						continue;
					}
													
					// A geometry comes back with its own root having no parent and the reader on
					// its end tag. It is re-parented here, and current goes back to the enclosing
					// member.
					if (current != null)
					{
						if (parent == null)
							data.Features.Add (current);
						else
							parent.Items.Add (current);

						current.Parent = parent;
						
						current = parent;
					}
					else
					{
						string localName = reader.LocalName;
						string prefix    = reader.Prefix;
						string ns        = reader.NamespaceURI;
						bool empty       = reader.IsEmptyElement;
						
						ItemList attributes = new ItemList ();						
						while (reader.MoveToNextAttribute ())//move to associated attributes
						{
							ItemElement attr = new ItemElement ();
							attr.Name     = reader.LocalName;
							reader.ReadAttributeValue ();
							
							attr.Value = reader.Value;
							if (attr.Value == null)
								attr.Value = reader.Value;
								
							attr.Prefix       = reader.Prefix;
							attr.NamespaceURI = reader.NamespaceURI;
							attributes.Add (attr);
						}
						
						object obj = null;
						// Elements with typed simple content, such as a number, report a ValueType
						// other than string and are read as typed objects.
						if (reader.ValueType != typeof (string))
						{
							try{
								obj = reader.ReadElementContentAsObject ();
							}catch{}
							finally
							{
								// ReadElementContentAsObject already moves past the end tag, so
								// the next node must be handled without another Read. This flag is
								// set even if the read throws.
								repeat = true;
							}
						}
						
						if (obj == null)
						{
							repeat = true;
							if (! empty)
								reader.Read ();//Get the value or inner element
								
							reader.MoveToContent ();
							// A text node, an end tag or an empty element means the content is
							// simple; a child element means the content is complex and needs an
							// ItemMember.
							if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.EndElement || empty)
							{
								current = new ItemElement ();
								if (! empty)
								{
									((ItemElement)current).Value = reader.Value;
									if (reader.NodeType == XmlNodeType.Text)
									{
										reader.Read ();
										reader.MoveToContent ();
									}
								}
								repeat = false; //so we don't lose the current end tag (for when someone close a tag without the inner element / value
							}
							else
								current = new ItemMember ();
						}					
						else
						{
							current = new ItemElement ();
							((ItemElement)current).Value = obj;
						}
						
						// set/add the properties
						current.Name       = localName;
						current.Prefix     = prefix;
						current.NamespaceURI   = ns;
						current.Parent     = parent;
						current.Attributes = attributes;

						if (current is ItemElement)
						{
							ItemElement element = current as ItemElement;
							if (element.Parent == null)
							{
								data.Features.Add (element);
								// A top-level simple element, such as a feature member holding
								// only text, completes the member.
								return;
							}
							else
							{
								((ItemMember)(element.Parent)).Items.Add (element);
								// The end tag of a simple element has already been consumed, so
								// current moves straight back to the enclosing member.
								current = current.Parent;
							}
						}
						else
							geomCompleteObj = true;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					// Here current is the innermost open member. If it has no parent, the feature
					// member itself has closed.
					if (current.Parent == null)
						return;
						
					current = current.Parent;
				}
			}
			while (repeat || reader.Read ());
		}
		
		/// <summary>
		/// The tmpPolParse counter is -1 outside a polygon and is set to 0 by a polygon. An
		/// exterior ring property then sets it to 1 and an interior one to 2, which tells the
		/// LinearRing case where to put the ring.
		/// </summary>
		private static Item ParseGeometry (XmlReader reader, bool reverseCoords)
		{
			ItemGeometry current = null;
			short tmpPolParse = -1; //to know if we're parsing an exterior or an interior ring
		
			do
			{
				reader.MoveToContent ();
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Elements that create no new geometry, such as coordinate and ring property
					// elements, leave current equal to parent. The naming block below is then
					// skipped and no item is made for them.
					Item parent = current;
					
					if (reader.SchemaInfo.SchemaType != null)
					{
						XmlQualifiedName name = reader.SchemaInfo.SchemaType.QualifiedName;
				
						if (name.Namespace.StartsWith ("http://www.opengis.net/gml"))
						{
							switch (name.Name)
							{								
								case "PointType":
									current = new ItemGeometry (new Point ());
									// A point is added to an enclosing MultiPoint or LineString,
									// as well as being made the current item.
									if (parent is ItemGeometry && ((ItemGeometry)parent).GeometryObject is PointCollection)
										((PointCollection)((ItemGeometry)parent).GeometryObject).Add ((Point)current.GeometryObject);//add current geometry to collection
									else if (parent is ItemGeometry && ((ItemGeometry)parent).GeometryObject is LineString)
										((LineString)((ItemGeometry)parent).GeometryObject).Points.Add ((Point)current.GeometryObject);
									break;
								
								case "MultiPointType":
									current = new ItemGeometry (new PointCollection ());
									break;
								
								case "AbstractRingPropertyType":
								case "LinearRingMemberType":
									// Both GML3 names (exterior, interior) and GML2 names
									// (outerBoundaryIs, innerBoundaryIs) are accepted, but only
									// inside a polygon.
									if (tmpPolParse >= 0 && parent is ItemGeometry && ((ItemGeometry)parent).GeometryObject is Polygon)
									{
										switch (reader.LocalName)
										{
											case "exterior":
											case "outerBoundaryIs":
												tmpPolParse = 1;
												break;
											case "interior":
											case "innerBoundaryIs":
												tmpPolParse = 2;
												break;
										}
									}									
									break;
								
								case "LineStringType":
									current = new ItemGeometry (new LineString ());
									if (parent is ItemGeometry && ((ItemGeometry)parent).GeometryObject is LineStringCollection)
										((LineStringCollection)((ItemGeometry)parent).GeometryObject).Add ((LineString)current.GeometryObject);
									break;
								
								case "MultiLineStringType":
									current = new ItemGeometry (new LineStringCollection ());
									break;
								
								case "LinearRingType":
									current = new ItemGeometry (new LinearRing ());
									if (parent is ItemGeometry && ((ItemGeometry)parent).GeometryObject is LineStringCollection)
										((LineStringCollection)((ItemGeometry)parent).GeometryObject).Add ((LinearRing)current.GeometryObject);
									else if (tmpPolParse == 1)
										((Polygon)((ItemGeometry)parent).GeometryObject).Exterior = current.GeometryObject as LinearRing;
									else if (tmpPolParse == 2)
										((Polygon)((ItemGeometry)parent).GeometryObject).Interior.Add (current.GeometryObject as LinearRing);
									break;
								
								case "PolygonType":
									current = new ItemGeometry (new Polygon ());
									if (parent is ItemGeometry && ((ItemGeometry)parent).GeometryObject is PolygonCollection)
										((PolygonCollection)((ItemGeometry)parent).GeometryObject).Add ((Polygon)current.GeometryObject);
									// The counter is reset to 0 so that a ring only goes into the
									// polygon after an exterior or interior property has named its
									// role.
									tmpPolParse = 0;
									break;
								
								case "MultiPolygonType":
									current = new ItemGeometry (new PolygonCollection ());
									break;
								
								case "EnvelopeType":
								case "BoxType":
									current = new ItemGeometry (new Envelope ());
									break;
															
								case "DirectPositionType":	
									if (current == null)
									{						
										if (LogValidationErrors)
											MessagesLog.Add ("Warning: Unhandled Geometry!");
										return null;
									}
									if (current.GeometryObject is Envelope)
									{
										// The separators ' ' and ';' are passed in the same
										// positions as cs and ts in the CoordinatesType case.
										// Envelope corners fill LowerLeft or UpperRight and skip
										// Complete.
										if (reader.LocalName == "upperCorner")
										{
											reader.Read ();
											HelperParsing.ParseCoordinates (reader.Value, ' ', ';', ((Envelope)current.GeometryObject).UpperRight, reverseCoords);
											break;
										}
										else if (reader.LocalName == "lowerCorner")
										{
											reader.Read ();
											HelperParsing.ParseCoordinates (reader.Value, ' ', ';', ((Envelope)current.GeometryObject).LowerLeft, reverseCoords);
											break;
										}
									}
									// Read moves onto the text node, and reader.Value is the
									// coordinate text. The outer loop then reads the end tag of
									// the position element, and that end tag is ignored because
									// its name differs from current.Name.
									reader.Read ();
									HelperParsing.ParseCoordinates (reader.Value, ' ', ';', current.GeometryObject as IGeometry, reverseCoords);
									((IGeometry)current.GeometryObject).Complete ();
									break;
									
								case "DirectPositionListType":
									if (current == null)
									{						
										if (LogValidationErrors)
											MessagesLog.Add ("Warning: Unhandled Geometry!");
										return null;
									}
									// The default is 2 when srsDimension is absent. If int.Parse
									// throws on a non-numeric value, ParseFeatures logs the error.
									int dimension = 2;
									string dim = reader.GetAttribute ("srsDimension");
									if (dim != null)									
										dimension = int.Parse (dim, nfi);
										
									reader.Read ();
									HelperParsing.ParseCoordinates (reader.Value, dimension, current.GeometryObject as IGeometry, reverseCoords);
									((IGeometry)current.GeometryObject).Complete ();
									break;
									
								case "CoordinatesType":
									if (current == null)
									{						
										if (LogValidationErrors)
											MessagesLog.Add ("Warning: Unhandled Geometry!");
										return null;
									}
									string ts = reader.GetAttribute ("ts");
									string cs = reader.GetAttribute ("cs");
									// These are the GML2 defaults: tuples are separated by spaces
									// and coordinates by commas, so "1,2 3,4" gives two tuples.
									// Only the first character of each separator is used.
									if (ts == null || ts.Length == 0)
										ts = " ";
									if (cs == null || cs.Length == 0)
										cs = ",";
										
									reader.Read ();
									HelperParsing.ParseCoordinates (reader.Value, cs[0], ts[0], current.GeometryObject as IGeometry, reverseCoords);
									((IGeometry)current.GeometryObject).Complete ();
									break;

								case "CoordType":
									if (current == null)
									{						
										if (LogValidationErrors)
											MessagesLog.Add ("Warning: Unhandled Geometry!");
										return null;
									}
									HelperParsing.ParseCoord (reader, current.GeometryObject as IGeometry);
									break;

								// Inside a geometry, an unknown type is passed over without an
								// item, and its children are still read. At the top, null is
								// returned with the reader still on the start tag.
								default:
									if (parent != null)
									{
										current = parent as ItemGeometry;
										continue;
									}
									return null;								
							}
						}
					}
					
					// Untyped or non-GML elements reach this point. At the top they mean no
					// geometry; inside a geometry they are skipped.
					if (current == null && parent == null)
						return null;
						
					if (current != parent)
					{
						current.Parent = parent;
						current.Name    = reader.LocalName;
						current.Prefix  = reader.Prefix;
						current.NamespaceURI = reader.NamespaceURI;
						
						// The id is looked up in order: fid, then an unqualified id, then an id in
						// the element's own namespace.
						current.GeometryObject.Id = reader.GetAttribute ("fid");
						if (current.GeometryObject.Id == null)
							current.GeometryObject.Id = reader.GetAttribute ("id");
						if (current.GeometryObject.Id == null)
							current.GeometryObject.Id = reader.GetAttribute ("id", reader.NamespaceURI);
						
						// Without an srsName, a nested geometry takes its parent's CRS.
						string srsname = reader.GetAttribute ("srsName");
						if (srsname != null)
							current.GeometryObject.CRS.SetSRS (srsname);
						else if (parent is ItemGeometry)
							current.GeometryObject.CRS = ((ItemGeometry)parent).GeometryObject.CRS;
							
						current.Attributes = new ItemList ();
						while (reader.MoveToNextAttribute ())//move to associated attributes
						{
							ItemElement attr = new ItemElement ();
							attr.Name = reader.LocalName;
							attr.Value = reader.Value;
							if (attr.Value == null)
								attr.Value = reader.Value;
							attr.Prefix = reader.Prefix;
							attr.NamespaceURI = reader.NamespaceURI;
							current.Attributes.Add (attr);
						}
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && current.Name == reader.LocalName)
				{
					if (current.Parent == null)
						return current;

					current = current.Parent as ItemGeometry;
				}
			}
			while (reader.Read ());
			
			// This null is returned only when the stream ends before the geometry closes.
			return null;
		}

		/// <summary>
		/// The first element is the bounding-shape wrapper itself. ParseGeometry returns null for
		/// it, because its type falls to the default case, and the loop moves on to the envelope
		/// inside.
		/// </summary>
		private static void ParseBoundingBox (XmlReader reader, DataFeatures data, bool reverseCoords)
		{
			Item current;
			
			string tag = reader.Name;
			do
			{
				reader.MoveToContent ();
				if (reader.NodeType == XmlNodeType.Element)
				{
					try{
						current = ParseGeometry (reader, reverseCoords);
					}catch (Exception e){
						MessagesLog.Add (e);
						continue;
					}
					if (current is ItemGeometry && ((ItemGeometry)current).GeometryObject is Envelope)
					{
						Envelope env = ((ItemGeometry)current).GeometryObject as Envelope;
						// Each envelope replaces data.BBox, so the last one inside the wrapper
						// wins.
						data.BBox = new BoundingBox ();
						data.BBox.Set (env.MinX, env.MinY, env.MaxX, env.MaxY, env.CRS.GetSRS ());						
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					// Parsing stops at the end tag whose qualified name equals the wrapper's.
					if (tag == reader.Name)
						return;
				}				
			}while (reader.Read ());
		}
	}
}
