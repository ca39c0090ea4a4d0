/*
 * Draws feature data, choosing each feature's symbol from its "Style" member when it has one and
 * falling back to the renderer's own symbols when it does not. Draw fills dynamicPropertyNames
 * from the rotation, size, width and label property names, then passes each feature to
 * DrawFeatures. DrawFeatures builds a symbol per geometry through GetPointSymbol, GetLineSymbol or
 * GetAreaSymbol, or hands unstyled items to DrawFeaturesSimple. Images named in styles load on the
 * thread pool through GetImage and ReadImage into the shared images dictionary, and a finished
 * load raises NeedsRedraw so the caller can draw again with the cached image. Draw must run before
 * the symbol builders, because they read dynamicPropertyNames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using DraneVio.Content;
using DraneVio.Content.Features;
using DraneVio.Geometries;

namespace DraneVio.Drawing
{
	[Serializable]
	public class RendererStyledFeatures : RendererSimple, IRendererEvents
	{
		/// <summary>
		/// Image cache keyed by the URI or file path string, shared between the drawing thread and
		/// thread-pool loads under lock(images). A null value marks a load that is still running or
		/// has failed, so a key is requested at most once per instance.
		/// </summary>
		private Dictionary<string, Image> images = new Dictionary<string, Image>();

		/// <summary>
		/// Property names read from each feature: index 0 rotation, 1 size, 2 line width, and from
		/// 3 on the label text properties; for example, two label properties give length 5. Null
		/// when none is set.
		/// </summary>
		private string[] dynamicPropertyNames;

		/// <summary>
		/// Static, so one variable serves every instance; it is passed by ref to the SymbolLibrary
		/// lookups, and the for loops below declare their own i, which hides it.
		/// </summary>
		[NonSerialized]
		private static int i;

		/// <summary>
		/// Backing delegate for NeedsRedraw, kept out of serialization so subscribers are not
		/// carried with a serialized renderer.
		/// </summary>
		[NonSerialized]
		private EventHandler needsRedraw;

		public RendererStyledFeatures()
		{
		}

		/// <summary>
		/// Disposes the cached images; any exception is swallowed so base.Dispose still runs.
		/// </summary>
		public override void Dispose()
		{
			try
			{
				if(images != null && images.Values != null)
				{
					foreach(Image image in images.Values)
					{
						image.Dispose();
					}
				}
			}
			catch{}

			base.Dispose ();
		}

		public override void Draw(System.Drawing.Graphics graphics, IData data, CoordinatesTransform ct)
		{
			if(!CanRender(data))
			{
				throw new DraneVioException("Only DataFeatures type data can be drawn with this renderer");
			}

			DataFeatures features = data as DataFeatures;

			if(features == null || !features.HasData())
			{
				return;
			}

			// Number of label properties, 0 when the list is null; it sets how many slots follow
			// the three fixed ones.
			int lblNumber = this.LabelsTextProperties == null ? 0 : this.LabelsTextProperties.Count;

			if(this.PointRotationProperty != null || this.PointSizeProperty != null || this.LineWidthProperty != null || lblNumber > 0)
			{
				// The array is reallocated only when its length changes, but every slot is
				// rewritten on each call so changed property names take effect. Example: rotation
				// set and two labels gives [rot, null, null, lbl0, lbl1].
				if(this.dynamicPropertyNames == null || this.dynamicPropertyNames.Length != 3 + lblNumber)
				{
					this.dynamicPropertyNames = new string[3 + lblNumber];
				}
				this.dynamicPropertyNames[0] = this.PointRotationProperty;
				this.dynamicPropertyNames[1] = this.PointSizeProperty;
				this.dynamicPropertyNames[2] = this.LineWidthProperty;
				for(int i =0; i < lblNumber; i++)
				{
					this.dynamicPropertyNames[i+3] = this.LabelsTextProperties[i];
				}
			}
			else
			{
				this.dynamicPropertyNames = null;
			}

			// Holds the collection's lock for the whole pass; an exception from one feature is
			// swallowed so the remaining features still draw.
			lock(features.Features)
			{
				foreach(Item item in features.Features)
				{
					try
					{
						DrawFeatures(item, graphics, ct);
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Returns null for null items and elements, and SymbolNotes for notes. A member with a
		/// Style gets a symbol built from it, chosen by geometry dimension. A member without one,
		/// or a bare geometry, gets the renderer's symbol for its dimension, which is also stored
		/// in DefaultSymbol.
		/// </summary>
		public override ISymbol GetSymbolFromFeature(Item item)
		{
			if(item == null || item is ItemElement)
				return null;

			if(item is ItemNote)
			{
				return this.SymbolNotes;
			}

			ItemGeometry igeom;

			if(item is ItemMember)
			{
				if(base.GeometryProperties != null && base.GeometryProperties.Length > 0)
				{
					// Named geometry properties take precedence; otherwise the member's own
					// geometry is used.
					igeom = FeatureAnalysis.FindGeometryByNames(item, base.GeometryProperties);
				}
				else
				{
					igeom = FeatureAnalysis.GetGeometry(item as ItemMember);
				}

				ItemMember members = FeatureAnalysis.FindItemByName(item, "Style") as ItemMember;

				if(members != null)
				{
					// The feature's own symbol is not made the default, so the renderer's
					// symbols stay for the features that have no style.
					ISymbol symbol;
					// Dimension 0 is a point, 1 a line, and any other value an area.
					switch(igeom.GeometryObject.Dimension)
					{
						case 0:
							symbol = GetPointSymbol(item, members);
							break;

						case 1:
							symbol = GetLineSymbol(item, members);
							break;

						default:
							symbol = GetAreaSymbol(item, members);
							break;

					}

					return symbol;
				}
			}

			else if (item is ItemGeometry)
			{
				igeom = item as ItemGeometry;
			}

			else
			{
				return null;
			}

			// Sets DefaultSymbol as a side effect before returning it.
			switch(igeom.GeometryObject.Dimension)
			{
				case 0:
					DefaultSymbol = this.SymbolPoints;
					break;

				case 1:
					DefaultSymbol = this.SymbolLines;
					break;

				default:
					DefaultSymbol = this.SymbolPolygons;
					break;
			}

			return DefaultSymbol;

		}

		/// <summary>
		/// Returns the live dictionary, not a copy, and takes no lock while background loads may
		/// still write to it.
		/// </summary>
		public Dictionary<string, Image> GetParsedImages()
		{		
			return this.images;
		}

		#region private methods

		/// <summary>
		/// Needs a GroundOverlayIcon member whose first child is an element named "Uri". Returns
		/// SymbolPolygons when there is no icon member, and null while the image is not loaded or
		/// after its load failed. Rotation is read from the style when present.
		/// </summary>
		private ISymbol GetGroundOverlayIconSymbol(Item item, Item styleItem)
		{
			ItemMember overlayItems = FeatureAnalysis.FindItemByName(styleItem, "GroundOverlayIcon") as ItemMember;

			if(overlayItems == null)
				return this.SymbolPolygons;

			float pointRotation = 0;

			Item[] items;

			// The out array follows the order of the names, so items[0] is the icon and items[2]
			// the rotation.
			FeatureAnalysis.FindItemsByNames(styleItem, new string[] {"GroundOverlayIcon", "Transparency", "Rotation"}, out items); 

			Image image = null;
			if(items[0] is ItemMember && ((ItemMember)items[0]).Items.Count > 0 && ((ItemMember)items[0]).Items[0] is ItemElement && ((ItemElement)((ItemMember)items[0]).Items[0]).Name == "Uri")
			{
				image = GetImage(((ItemElement)((ItemMember)items[0]).Items[0]).Value.ToString());
			}
			if(image == null)
			{
				return null;
			}

			if(items[2] is ItemElement)
			{
				pointRotation = Convert.ToSingle(((ItemElement)items[2]).Value);
			}

			SymbolExtentImageCover overlaySymbol = new SymbolExtentImageCover();

			overlaySymbol.Image = image;
			overlaySymbol.Rotation = pointRotation;

			return overlaySymbol;
		}

		/// <summary>
		/// Works on a clone of SymbolPoints so the renderer's symbol is not changed. A "Shape" code
		/// takes precedence over "ShapeMif". Colour, size, rotation and transparency from the style
		/// are read only on the ShapeMif path. Unknown codes are logged and the clone is kept;
		/// conversion errors are not caught here and reach Draw's catch, so the feature is skipped.
		/// </summary>
		private ISymbol GetPointSymbol(Item item, Item styleItem)
		{
			ItemMember symbolItems = FeatureAnalysis.FindItemByName(styleItem, "Symbol") as ItemMember;

			if(symbolItems == null)
				return this.SymbolPoints;

			ISymbol symbol = this.SymbolPoints.Clone() as ISymbol;
			float pointRotation = 0;
			int pointSize = 0;
			short transparency = 255;

			ItemElement[] elements;

			// Slots follow the names: 0 Shape, 1 ShapeMif, 2 Uri, 3 Color, 4 Size, 5 Rotation, 6
			// Transparency.
			FeatureAnalysis.FindElementsByNames(symbolItems, new string[] {"Shape", "ShapeMif", "Uri", "Color", "Size", "Rotation", "Transparency"}, out elements); 

			//search in "Shape"
			if(elements[0] != null)
			{
				try
				{
					symbol = SymbolLibrary.GetSymbolPoint(Convert.ToInt32(elements[0].Value), ref i).Symbol;
				}
				catch(DraneVioException)
				{
					MessagesLog.Add("Unknown point shape code: "+elements[0].Value);
				}
			}
			//search IF shape not match by Value then shapes are from Mif conversion table
			else if(elements[1] != null) 
			{
				try
				{
					int ptType = Convert.ToInt32(elements[1].Value);
					// A ShapeMif code missing from the conversion table leaves the clone unchanged
					// and logs nothing.
					if(PatternConverter.MifPointConvertionTable.ContainsKey(ptType))
					{
						SymbolPoint pt = SymbolLibrary.GetSymbolPoint(PatternConverter.MifPointConvertionTable[ptType], ref i).Symbol as SymbolPoint;

						if(elements[3] != null)
						{
							pt.BrushColor = Color.FromArgb(Convert.ToInt32(elements[3].Value));
						}
						if(elements[4] != null)
						{
							pointSize = Convert.ToInt32(elements[4].Value);
						}
						if(elements[5] != null)
						{
							pointRotation = Convert.ToSingle(elements[5].Value);
						}
						if(elements[6] != null)
						{
							transparency = Convert.ToInt16(elements[6].Value);
						}
						symbol = pt;
					}
				}
				catch(DraneVioException)
				{
					MessagesLog.Add("Unknown point shape code in Mif conversion table: "+elements[1].Value);
				}
			}

			//------------ dynamical params			

			ItemElement[] dynamicElements;

			// Values read from the feature override the style: rotation is the factor times the
			// value, and size is truncated to int; PointSizeFactor 2 and value 3.7 give 7.
			FeatureAnalysis.FindElementsByNames(item, this.dynamicPropertyNames, out dynamicElements);

			if(dynamicElements != null)
			{
				if(dynamicElements[0] != null)
				{
					pointRotation = this.PointRotationFactor * FeatureAnalysis.GetValueAsSingle(dynamicElements[0]);
				}
				if(dynamicElements[1] != null)
				{
					pointSize = (int)(this.PointSizeFactor * FeatureAnalysis.GetValueAsSingle(dynamicElements[1]));
				}

				// Sets at most as many labels as there are both label names and label symbols; 3
				// names with 2 symbols set 2. The text goes on the shared SymbolLabels and is
				// cleared when the feature lacks the property, but is left as it was when the name
				// in that slot is null.
				for(int i=0; i < Math.Min(dynamicPropertyNames.Length - 3, this.SymbolLabels.Symbols.Count); i++)
				{
					if(dynamicElements[i + 3] != null && dynamicElements[i + 3].Value != null)
					{
						SymbolLabels.Symbols[i].Text = dynamicElements[i + 3].Value.ToString();
					}
					else if(LabelsTextProperties[i] != null)
					{
						SymbolLabels.Symbols[i].Text = "";
					}
				}
			}
			
			// While the image is loading, GetImage returns null and the point is drawn as a vector
			// symbol.
			Image image = null;
			if(elements[2] != null && elements[2].Value != null)
			{
				image = GetImage(elements[2].Value.ToString());
			}

			if(image == null)
			{
				SymbolPoint point = symbol as SymbolPoint;

				point.Rotation = pointRotation;
				// A size of 0 keeps the symbol's own size; the alpha defaults to 255.
				if(pointSize > 0)
				{
					point.Size = pointSize;
				}
				point.Alpha = transparency;

				return symbol;
			}

			//URI

			int imgPtX = 0;
			int imgPtY = 0;
			int imgWidth;
			int imgHeight;
			float imgScale = 1f;

			// Reuses the array for a second lookup: 0 x, 1 y, 2 w, 3 h, 4 Scale, 5 Color.
			FeatureAnalysis.FindElementsByNames(symbolItems, new string[] {"x", "y", "w", "h", "Scale", "Color"}, out elements);

			if(elements[0] != null)
			{
				imgPtX = Convert.ToInt16(elements[0].Value);
			}
			if(elements[1] != null)
			{
				imgPtY = Convert.ToInt16(elements[1].Value);
			}
			if(elements[2] != null)
			{
				imgWidth = Convert.ToInt16(elements[2].Value);
			}
			else
			{
				// Without w or h the whole image width or height is used.
				imgWidth = image.Width;
			}
			if(elements[3] != null)
			{
				imgHeight = Convert.ToInt16(elements[3].Value);
			}
			else
			{
				imgHeight = image.Height;
			}
			if(elements[4] != null)
			{
				imgScale = Convert.ToSingle(elements[4].Value);
			}
			// An origin beyond the width or height is reset to 0; x=50 with w=32 becomes 0.
			if(imgPtX > imgWidth)
			{
				imgPtX = 0;
			}
			if(imgPtY > imgHeight)
			{
				imgPtY = 0;
			}

			SymbolPointImage symbolImage = new SymbolPointImage();

			symbolImage.ScaleHeight = imgScale;
			symbolImage.ScaleWidth = imgScale;
			symbolImage.Rotation = pointRotation;
			if(pointSize > 0)
			{
				symbolImage.Size = pointSize;
			}
			symbolImage.SourceRect = new Rectangle(imgPtX, imgPtY, imgWidth, imgHeight);
			symbolImage.Image = image;
			if(elements[5] != null)
			{
				symbolImage.Tint = Color.FromArgb(Convert.ToInt32(elements[5].Value));
			}
			
			return symbolImage;
		}

		/// <summary>
		/// The pen member is "Pen" or, failing that, the parent of a "PatternDxf" item. Starts from
		/// a clone of SymbolLines; "Pattern" takes precedence over "PatternMif". Width, colour and
		/// transparency are then applied to whichever symbol results, including one from the
		/// library.
		/// </summary>
		private ISymbol GetLineSymbol(Item item, Item styleItem)
		{
			ItemMember penItems = (FeatureAnalysis.FindItemByName(styleItem, "Pen") ?? FeatureAnalysis.FindItemByName(styleItem, "PatternDxf")?.Parent) as ItemMember;

			if(penItems == null)
				return this.SymbolLines;

			ISymbol symbol = this.SymbolLines.Clone() as ISymbol;

			ItemElement[] elements = new ItemElement[5];

			// The out call replaces the array allocated above; slots follow the name order.
			FeatureAnalysis.FindElementsByNames(penItems, new string[] {"Pattern", "PatternMif", "Width", "Color", "Transparency"}, out elements); 


			if(elements[0] != null)
			{
				try
				{
					symbol = SymbolLibrary.GetSymbolLine(Convert.ToInt32(elements[0].Value), ref i).Symbol;
				}
				catch(DraneVioException)
				{
					MessagesLog.Add("Unknown line pattern code: " + elements[0].Value);
				}
			}
			else if(elements[1]!= null)
			{
				try
				{
					int ptType = Convert.ToInt32(elements[1].Value);
					if(PatternConverter.MifLineConvertionTable.ContainsKey(ptType))
					{						
						symbol = SymbolLibrary.GetSymbolLine(PatternConverter.MifLineConvertionTable[ptType], ref i).Symbol;
					}
				}
				catch(DraneVioException)
				{
					MessagesLog.Add("Unknown line pattern code in Mif conversion table: "+elements[1].Value);
				}
			}


			IDrawPen pen = symbol as IDrawPen;

			if(elements[2] != null)
			{
				pen.PenWidth = Convert.ToSingle(elements[2].Value);
			}

			if(elements[3] != null)
			{
				pen.PenColor = Color.FromArgb(Convert.ToInt32(elements[3].Value));
			}

			// Alpha is set only on symbols that support transparency.
			if(elements[4] != null && symbol is ITransparency)
			{
				((ITransparency)symbol).Alpha = Convert.ToInt16(elements[4].Value);
			}

			return symbol;
		}

		/// <summary>
		/// Starts from a clone of SymbolPolygons. Pattern codes replace it only when that clone is
		/// a SymbolArea. Fill "0" makes the fill transparent. A non-"0" Outline takes the pen
		/// settings from the Pen or PatternDxf member.
		/// </summary>
		private ISymbol GetAreaSymbol(Item item, Item styleItem)
		{
			ItemMember brushItems = FeatureAnalysis.FindItemByName(styleItem, "Brush") as ItemMember;

			if(brushItems == null)
			{
				// A DXF style holds only its layer's colour and line type: its circles, arcs and
				// ellipses are drawn as outlines in that colour, as its lines are.
				ItemElement dxfColor = FeatureAnalysis.FindItemByName(styleItem, "PatternDxf") == null ? null : FeatureAnalysis.FindItemByName(styleItem, "Color") as ItemElement;
				if(dxfColor == null)
					return this.SymbolPolygons;
				SymbolAreaSimple outline = new SymbolAreaSimple();
				// The alpha is forced to 255, so the layer colour draws opaque whatever alpha bits
				// the stored value holds.
				outline.DrawPen = new Pen(Color.FromArgb(255, Color.FromArgb(Convert.ToInt32(dxfColor.Value))));
				outline.DrawBrush = new SolidBrush(Color.Transparent);
				return outline;
			}
			
			ISymbol symbol = SymbolPolygons.Clone() as ISymbol;

			ItemElement[] elements;

			FeatureAnalysis.FindElementsByNames(brushItems, new string[] {"Pattern", "PatternMif", "Forecolor", "Backcolor",  "Transparency", "Fill",  "Outline"}, out elements); 

			if(elements[0] != null)
			{
				if(symbol is SymbolArea)
				{
					try
					{
						symbol = SymbolLibrary.GetSymbolArea(Convert.ToInt32(elements[0].Value), ref i).Symbol;
					}
					catch(DraneVioException)
					{
						MessagesLog.Add("Unknown area pattern code: "+elements[0].Value);
					}
				}
			}
			else if(elements[1] != null && symbol is SymbolArea)
			{
				try
				{
					int ptType = Convert.ToInt32(elements[1].Value);
					if(PatternConverter.MifAreaConvertionTable.ContainsKey(ptType))
					{						
						symbol = SymbolLibrary.GetSymbolArea(PatternConverter.MifAreaConvertionTable[ptType], ref i).Symbol;
					}
				}
				catch(DraneVioException)
				{
					MessagesLog.Add("Unknown area pattern code in Mif conversion table: "+elements[1].Value);
				}
			}


			IDrawBrush brush = symbol as IDrawBrush;

			// A missing Fill, or any value other than "0", applies the stored colours; Fill "0"
			// clears both colours instead.
			if(elements[5] == null || (elements[5] != null && elements[5].Value.ToString() != "0"))
			{

				if(elements[2] != null)
				{
					brush.BrushColor = Color.FromArgb(Convert.ToInt32(elements[2].Value));
				}
				if(elements[3] != null)
				{
					brush.BrushBackgroundColor = Color.FromArgb(Convert.ToInt32(elements[3].Value));
				}

				if(elements[4] != null && symbol is ITransparency)
				{
					((ITransparency)symbol).Alpha = Convert.ToInt16(elements[4].Value);
				}
			}
			else
			{
				brush.BrushColor = Color.Transparent;
				brush.BrushBackgroundColor = Color.Empty;
			}


			

			// With Outline missing or "0", the pen stays as the clone or library symbol had it.
			if(elements[6] != null && elements[6].Value.ToString() != "0")
			{
				

				ItemMember penItems = (FeatureAnalysis.FindItemByName(styleItem, "Pen") ?? FeatureAnalysis.FindItemByName(styleItem, "PatternDxf")?.Parent) as ItemMember;

				if(penItems != null)
				{
					elements = new ItemElement[5];

					FeatureAnalysis.FindElementsByNames(penItems, new string[] {"Pattern", "PatternMif", "Width", "Color", "Transparency"}, out elements); 


					// A line pattern gives only its pen to the outline: the area symbol keeps its fill.
					if(elements[0] != null)
					{
						try
						{
							((IDrawPen)symbol).DrawPen = ((IDrawPen)SymbolLibrary.GetSymbolLine(Convert.ToInt32(elements[0].Value), ref i).Symbol).DrawPen;
						}
						catch(DraneVioException)
						{
							MessagesLog.Add("Unknown line pattern code: "+elements[0].Value);
						}
					}
					else if(elements[1]!= null)
					{
						try
						{
							int ptType = Convert.ToInt32(elements[1].Value);
							if(PatternConverter.MifLineConvertionTable.ContainsKey(ptType))
							{						
								((IDrawPen)symbol).DrawPen = ((IDrawPen)SymbolLibrary.GetSymbolLine(PatternConverter.MifLineConvertionTable[ptType], ref i).Symbol).DrawPen;
							}
						}
						catch(DraneVioException)
						{
							MessagesLog.Add("Unknown line pattern code in Mif conversion table: "+elements[1].Value);
						}
					}
	
	
					// Width, colour and transparency apply even when no pattern was found.
					IDrawPen pen = symbol as IDrawPen;
	
					if(elements[2] != null)
					{
						pen.PenWidth = Convert.ToSingle(elements[2].Value);
					}
	
					if(elements[3] != null)
					{
						pen.PenColor = Color.FromArgb(Convert.ToInt32(elements[3].Value));
					}
	
					if(elements[4] != null && symbol is ITransparency)
					{
						((ITransparency)symbol).Alpha = Convert.ToInt16(elements[4].Value);
					}
				}
			}
			return symbol;
		}


		/// <summary>
		/// Without a Style the item goes to DrawFeaturesSimple. Otherwise each geometry of the
		/// member is drawn with a symbol rebuilt for it, envelopes are skipped when IgnoreEnvelope
		/// is set, and each geometry's labels are drawn after it.
		/// </summary>
		private void DrawFeatures(Item item, Graphics g, CoordinatesTransform ct)
		{
			ItemMember symbolItems = FeatureAnalysis.FindItemByName(item, "Style") as ItemMember;

			if(symbolItems == null)
			{
				DrawFeaturesSimple(item, g, ct);
				return;
			}

			IList<ItemGeometry> geometries = FeatureAnalysis.GetAllGeometries(item as ItemMember);

			if(geometries == null)
			{
				return;
			}

			// Each feature is drawn with its own symbol; the renderer's symbols stay for the
			// features that have no style.
			ISymbol symbol;
			foreach(ItemGeometry iGeom in geometries)
			{
				if(!RendererFeatureObject.IgnoreEnvelope || !(iGeom.GeometryObject is Envelope))
				{
					// A geometry inside a GroundOverlayGeometry member placed directly in the
					// Style is drawn with the overlay icon. It then ends the loop, so later
					// geometries and this geometry's labels are not drawn.
					if(iGeom.Parent != null && iGeom.Parent.Name == "GroundOverlayGeometry" && ReferenceEquals(iGeom.Parent.Parent, symbolItems))
					{
						symbol = GetGroundOverlayIconSymbol(item, symbolItems);
						if(symbol == null)
						{
							break;
						}
						symbol.Draw(g, iGeom, ct);
						break;
					}

					else
					{
						// A dimension other than 0, 1 or 2 draws no symbol, but its labels are
						// still drawn.
						switch(iGeom.GeometryObject.Dimension)
						{
							case 0:
								symbol = GetPointSymbol(item, symbolItems);
								symbol.Draw(g, iGeom, ct);
							break;
		
							case 1:
								symbol = GetLineSymbol(item, symbolItems);
								symbol.Draw(g, iGeom, ct);
							break;
		
							case 2:
								symbol = GetAreaSymbol(item, symbolItems);
								symbol.Draw(g, iGeom, ct);
							break;
						}
					}

					this.SymbolLabels.Draw(g, iGeom.GeometryObject, ct);
				}
			}
		}


		/// <summary>
		/// Bare geometries use GetSymbolFromFeature. A note uses its own SymbolNote, or SymbolNotes
		/// when it has none. Any other item has its dynamic values read once and applied to the
		/// symbol of each of its geometries. Drawing errors are swallowed.
		/// </summary>
		private void DrawFeaturesSimple(Item item, Graphics g, CoordinatesTransform ct)
		{
			if(g == null)
			{
				return;
			}

			if(item is ItemGeometry)
			{
				ItemGeometry geom = (ItemGeometry)item;
				if(RendererFeatureObject.IgnoreEnvelope && geom.GeometryObject is Envelope)
				{
					return;
				}
				ISymbol symbol = this.GetSymbolFromFeature(geom);
				if(symbol != null)
				{
					try
					{
						symbol.Draw(g, geom.GeometryObject, ct);
						this.SymbolLabels.Draw(g, geom.GeometryObject, ct);
					}
					catch{}
				}
			}
			else if(item is ItemNote)
			{
				try
				{
					SymbolNote symbol = ((ItemNote)item).Symbol as SymbolNote;
					if(symbol == null)
					{
						this.SymbolNotes.Draw(g, item, ct);
					}
					else
					{
						symbol.Draw(g, item, ct);
					}
				}
				catch{}
				
			}
			else
			{								
				ItemElement[] elements;

				FeatureAnalysis.FindElementsByNames(item, dynamicPropertyNames, out elements);
				
				IList<ItemGeometry> geoms;
				// Named geometry properties select the geometries; without them, every geometry of
				// the member is drawn.
				if(base.GeometryProperties != null)
				{
					ItemGeometry[] iGeoms;
					FeatureAnalysis.FindGeometriesByNames(item, base.GeometryProperties, out iGeoms);
					geoms = iGeoms;
				}
				else
				{
					geoms = FeatureAnalysis.GetAllGeometries(item as ItemMember);
				}

				if(geoms == null)
					return;

				foreach(ItemGeometry iGeom in geoms)
				{
					if(!RendererFeatureObject.IgnoreEnvelope || !(iGeom.GeometryObject is Envelope))
					{
						if(iGeom != null)
						{
							// No clone is made here, unlike GetPointSymbol, so the rotation, size
							// and width below go onto the object the renderer's symbol properties
							// return.
							ISymbol symbol = this.GetSymbolFromFeature(iGeom);

							if(elements != null)
							{
								if(symbol is SymbolPoint)
								{
									SymbolPoint point = symbol as SymbolPoint;
		
									if(elements[0] != null)
									{
										point.Rotation = this.PointRotationFactor * FeatureAnalysis.GetValueAsSingle(elements[0]);
									}
									if(elements[1] != null)
									{
										point.Size = (int)(this.PointSizeFactor * FeatureAnalysis.GetValueAsSingle(elements[1]));
									}
								}
								else if(symbol is IDrawPen)
								{
									IDrawPen pen = symbol as IDrawPen;
		
									if(elements[2] != null)
									{
										// The width is truncated to int: factor 1.5 and value 3
										// give 4.5, so 4.
										pen.PenWidth = (int)(this.LineWidthFactor * FeatureAnalysis.GetValueAsSingle(elements[2]));
									}
								}

								for(int i=0; i < Math.Min(dynamicPropertyNames.Length - 3, this.SymbolLabels.Symbols.Count); i++)
								{
									if(elements[i + 3] != null && elements[i + 3].Value != null)
									{
										SymbolLabels.Symbols[i].Text = elements[i + 3].Value.ToString();
									}
									else if(LabelsTextProperties[i] != null)
									{
										SymbolLabels.Symbols[i].Text = "";
									}
								}
							}

							if(symbol != null)
							{
								try
								{
									symbol.Draw(g, iGeom.GeometryObject, ct);
									SymbolLabels.Draw(g, iGeom.GeometryObject, ct);
								}
								catch
								{
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the cached image, or null. The first call for a key stores a null placeholder
		/// under the lock and queues ReadImage outside it. Calls that follow return null until the
		/// load finishes, and keep returning null after a failed load because the key stays.
		/// </summary>
		private Image GetImage(string url)
		{
			lock (images)
			{
				if (images.ContainsKey(url))
					return images[url];

				images[url] = null; // <- this is just placeholder to prevent duplicate requests
			}

			// download in background thread
			ThreadPool.QueueUserWorkItem(new WaitCallback(ReadImage), url);

			return null;
		}

		/// <summary>
		/// http and https addresses are fetched with HttpWebRequest and decoded by
		/// DataRaster.ReadImage; an existing local path is loaded with Image.FromFile, and anything
		/// else gives null. Exceptions are logged and leave null, and the stream and response are
		/// closed in every case.
		/// </summary>
		private void ReadImage(object url)
		{
			Stream stream = null;
			WebResponse response = null;

			Image image;

			try
			{
				string url1;
				url1 = url.ToString();

				if (url1.StartsWith("http://") || url1.StartsWith("https://"))
				{
					HttpWebRequest myreq = (HttpWebRequest)WebRequest.Create(new System.Uri(url1));
                    // ReadWriteTimeout is in milliseconds and limits reads and writes on the
                    // response stream, not the connection.
                    myreq.ReadWriteTimeout = 200;
                    response = myreq.GetResponse();
					stream = response.GetResponseStream();
					image = DataRaster.ReadImage(stream);
				}
				else if (File.Exists(url1))
				{
					image = Image.FromFile(url1);
				}
				else
				{
					image = null;
				}
			
			}
			catch(Exception e)
			{
				image = null;
				MessagesLog.Add(e);
			}
			finally
			{
				try
				{
					if (stream != null)
						stream.Close();
					if (response != null)
						response.Close();
				}
				catch {}
			}

			// Stores the result, null included, so the placeholder is replaced and the key is not
			// queued again.
			lock(images)
			{
				images[url.ToString()] = image;
			}

			// Raised after every attempt, failed ones too, on the thread-pool thread, so handlers
			// run on that thread.
			OnNeedsRedraw(EventArgs.Empty);
		}


		#endregion

		#region IRendererEvents Members

		public event EventHandler NeedsRedraw
		{
			add 
			{
				needsRedraw += value; 
			}
			remove 
			{ 
				needsRedraw -= value; 
			}
		}

		#endregion

		/// <summary>
		/// Raises NeedsRedraw with this renderer as the sender, and does nothing when no handler is
		/// attached.
		/// </summary>
		protected virtual void OnNeedsRedraw(EventArgs e)
		{
			if (needsRedraw != null)
				needsRedraw(this, e);
		}
	}
}
