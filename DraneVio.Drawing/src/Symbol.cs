/*
 * Abstract base for drawable symbols: subclasses supply Draw and the hit test, while this class
 * holds the alpha value and a lock flag shared by every symbol. The static helpers render a
 * preview of a point, line or area symbol onto an Image. Each helper builds a geometry sized to
 * the image, draws a clone of the symbol with a direct transform for the image size, and then
 * disposes the clone and the Graphics. GetSymbol supplies a default black-outlined symbol matched
 * to a geometry's type.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DraneVio.Geometries;
using DraneVio.Content.Features;

namespace DraneVio.Drawing
{
	[Serializable()]
	public abstract class Symbol : ISymbol, ITransparency, ICloneable, IDisposable
	{
		/// <summary>
		/// Opacity from 0 to 255, starting fully opaque.
		/// </summary>
		private short alpha=255;
		private bool locked;

		public abstract void Draw(Graphics graphics, object geometry, CoordinatesTransform ct);

		public abstract bool IsPointInSymbol(IGeometry geometry, CoordinatesTransform ct, int x, int y);

		public virtual object Clone()
		{
			// Shallow copy: reference fields added by subclasses are shared with the original
			// unless the subclass overrides this.
			return this.MemberwiseClone();
		}

		public bool Locked
		{
			get { return locked; }
			set { locked = value; }
		}

		public static void DrawPointOnImage(SymbolPoint symbol, Image image, int size)
		{
			Graphics imageGraphics = Graphics.FromImage(image);
			// The Size change below is made on the clone, so the caller's symbol keeps its size; a
			// negative size keeps the symbol's own size.
			SymbolPoint sPoint = symbol.Clone() as SymbolPoint;

			if (size>=0)
				sPoint.Size = size;
			// Offsets by the symbol's extent so the extent's centre lands at the image centre,
			// e.g. a 32-pixel-wide image with Extent.Left -5 and Width 10 gives x = 16 + 5 - 5 =
			// 16.
			DraneVio.Geometries.Point point = new DraneVio.Geometries.Point((int) (image.Width/2-sPoint.Extent.Left- sPoint.Extent.Width/2f), (int) (image.Height/2+ sPoint.Extent.Bottom- sPoint.Extent.Height/2f) +1);

			sPoint.Draw(imageGraphics, point, CoordinatesTransform.GetDirectTransform(image.Width, image.Height));  
			sPoint.Dispose();
			imageGraphics.Dispose();
		}

		public static void DrawLineOnImage(SymbolLine symbol, Image image, int width)
		{
			LineString line = new LineString();
			line.AddCoord(0, image.Height/2);
			line.AddCoord(image.Width, image.Height/2);

			Graphics imageGraphics = Graphics.FromImage(image);
			SymbolLine sLine = symbol.Clone() as SymbolLine;

			if (width >= 0)
				sLine.PenWidth = width;

			sLine.Draw(imageGraphics, line, CoordinatesTransform.GetDirectTransform(image.Width, image.Height));  
			sLine.Dispose();
			imageGraphics.Dispose();
		}

		public static void DrawAreaOnImage(SymbolArea symbol, Image image, int size)
		{
			Polygon poly = new Polygon();
			// A negative size fills the whole image; otherwise a centred square of side size is
			// drawn, e.g. 32x32 with size 10 gives corners 11 and 21, and odd sizes round down
			// through integer division.
			if (size < 0)
			{
				poly.AddCoord(0 ,0);
				poly.AddCoord(0, image.Height);
				poly.AddCoord(image.Width, image.Height);
				poly.AddCoord(image.Width, 0);
				poly.Complete();
			}
			else
			{
				poly.AddCoord(image.Width/2-size/2, image.Height/2-size/2);
				poly.AddCoord(image.Width/2-size/2, image.Height/2+size/2);
				poly.AddCoord(image.Width/2+size/2, image.Height/2+size/2);
				poly.AddCoord(image.Width/2+size/2, image.Height/2-size/2);
				poly.Complete();
			}

			Graphics imageGraphics = Graphics.FromImage(image);
			SymbolArea sArea = symbol.Clone() as SymbolArea;

			sArea.Draw(imageGraphics, poly, CoordinatesTransform.GetDirectTransform(image.Width, image.Height));  
			sArea.Dispose();
			imageGraphics.Dispose();
		}

		#region ITransparency Members

		public virtual short Alpha
		{
			get { return alpha;}
			set
			{
				// Values outside 0..255 are rejected rather than clamped.
				if(value < 0 || value > 255)
					throw new ArgumentException("Value must be between 0 and 255");
				alpha=value;
			}
		}

		#endregion

		/// <summary>
		/// Any geometry not matched below, including null, ends in the DraneVioException.
		/// </summary>
		public static ISymbol GetSymbol(IGeometryBase geometry)
		{
			if (geometry is DraneVio.Geometries.Point || geometry is DraneVio.Geometries.PointCollection)
			{
				SymbolPointSimple s = new SymbolPointSimple();
				s.DrawPen = new Pen(Color.Black);
				s.DrawBrush = new SolidBrush(Color.White);
				s.Rotation = 0.0F;
				s.Size = 10;
				return s;
			}
			else if (geometry is DraneVio.Geometries.LineString || geometry is DraneVio.Geometries.LineStringCollection)
			{
				SymbolLineSimple s = new SymbolLineSimple();
				s.DrawPen = new Pen(Color.Black);
				return s;
			}
			else if (geometry is DraneVio.Geometries.Polygon || geometry is DraneVio.Geometries.PolygonCollection || geometry is DraneVio.Geometries.Ellipse || geometry is DraneVio.Geometries.Envelope)
			{
				SymbolAreaSimple s = new SymbolAreaSimple();
				s.DrawPen = new Pen(Color.Black);
				s.DrawBrush = new SolidBrush(Color.White);
				return s;
			}
			else
			{
				throw new DraneVioException("Unrecognised geometry type.");
			}
		}

		public virtual void Dispose()
		{
		}
	}
}
