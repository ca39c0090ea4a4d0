/*
 * Base for symbols drawn at a single anchor point. It stores rotation, size and pixel offsets for
 * subclasses, keeps the pen and brush in serializable wrappers, and hit-tests clicks against the
 * Extent that each subclass reports. The pen and brush accessors convert between the wrapped
 * objects and plain colors and widths; they rebuild hatch and gradient brushes rather than editing
 * them. Clone and Dispose cover only the two wrappers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using DraneVio.Geometries;
using Point = DraneVio.Geometries.Point;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Base class for symbols drawn at a single point.
	/// </summary>
	[Serializable]
	public abstract class SymbolPoint : Symbol, IDrawPen, IDrawBrush
	{
	   /// <summary>
	   /// Rotation, size and offsets are only stored here; by default there is no rotation, the
	   /// size is 32 and there is no offset.
	   /// </summary>
	   float rotation = 0;

	   int size = 32;
	   float offsetX = 0;
	   float offsetY = 0;
        
       /// <summary>
       /// Hold the objects behind DrawPen and DrawBrush; Clone gives each copy new wrappers.
       /// </summary>
       protected SerializablePen serializablePen = new SerializablePen();
       protected SerializableBrush serializableBrush = new SerializableBrush();

	   public SymbolPoint()
	   {

	   }

	   public virtual float Rotation
	   {
		  get { return rotation; }
		  set { rotation = value; }
	   }

	   public virtual int Size
	   {
		  get{return size;}
		  set{size=value;}
	   }

	   public virtual float OffsetX
	   {
		  get{return offsetX;}
		  set{offsetX=value;}
	   }

	   public virtual float OffsetY
	   {
		  get{return offsetY;}
		  set{offsetY=value;}
	   }

	   /// <summary>
	   /// Subclasses report their bounds in pixels relative to the anchor pixel, and
	   /// IsPointInSymbol relies on that.
	   /// </summary>
	   public abstract RectangleF Extent
	   {
		  get;
	   }

	   #region ISymbol Members

	   public override bool IsPointInSymbol(IGeometry point, CoordinatesTransform ct, int x, int y) 
	   {
          // Only a Point geometry has a single anchor; anything else, including null, throws.
          if (!(point is Point))
          {
             throw new DraneVioException("point must be of Point type");
          }

          // Example: an anchor at (100, 300) and a click at (95, 280) give (-5, -20), which lies
          // inside an extent of (-16, -32, 32, 32).
          int ix = ct.TransformToImageX( ((Point)point).X );
		  int iy = ct.TransformToImageY( ((Point)point).Y );
          // The extent is relative to the anchor pixel and already holds OffsetX and OffsetY, as
          // the symbol is drawn, so the click is tested relative to the anchor pixel itself.
          return Extent.Contains(x - ix, y - iy);
       }

        /// <summary>
        /// The pen used to draw the symbol.
        /// </summary>
        public virtual Pen DrawPen
        {
            get { return serializablePen.Pen; }
            set
            {
                // Disposing the wrapper first releases what it held before the new pen is stored.
                serializablePen.Dispose();
                serializablePen.Pen = value;
            }
        }

        /// <summary>
        /// Convenience function to get the color underlying the DrawPen
        /// </summary>
        public virtual Color PenColor
        {
            get
            {
                Color c = Color.Empty;

                // A solid pen reports DrawPen.Color and a hatched pen its foreground color; other
                // brush types give Color.Empty.
                if (DrawPen == null)
                {
                    return c;
                }

                SolidBrush sb = DrawPen.Brush as System.Drawing.SolidBrush;
                if (sb != null)
                {
                    return DrawPen.Color;
                }

                HatchBrush hb = DrawPen.Brush as HatchBrush;
                if (hb != null)
                {
                    return hb.ForegroundColor;
                }
                return Color.Empty;
            }
            set
            {
                // A missing or transparent pen is left unchanged.
                if (DrawPen == null || DrawPen.Equals(Pens.Transparent))
                {
                    return;
                }

                HatchBrush hb = DrawPen.Brush as HatchBrush;
                if (hb != null)
                {
                    // A hatched pen is rebuilt with the same style and width, the new foreground
                    // and an empty background, and the old hatch brush is disposed; other pens
                    // change color in place.
                    DrawPen = new Pen(new HatchBrush(hb.HatchStyle, value, Color.Empty), DrawPen.Width);
                    hb.Dispose();
                    return;
                }

                DrawPen.Color = value;
            }
        }

        /// <summary>
        /// Convenience function to get the width underlying the DrawPen
        /// </summary>
        public virtual float PenWidth
        {
            get
            {
                // With no pen the width reads as 0, and width changes are ignored.
                if (DrawPen != null)
                {
                    return DrawPen.Width;
                }


                return 0;
            }
            set
            {
                if (DrawPen != null)
                {
                    DrawPen.Width = value;
                }
            }
        }

        /// <summary>
        /// The brush used to fill the symbol.
        /// </summary>
        public virtual Brush DrawBrush
        {
            get { return serializableBrush.Brush; }
            set
            {
                // Same release-then-store order as DrawPen.
                serializableBrush.Dispose();
                serializableBrush.Brush = value;
            }
        }

        /// <summary>
        /// Convenience function to get the color underlying the fill of the DrawBrush
        /// </summary>
        public virtual Color BrushColor
        {
            get
            {
                // A gradient reports its start color as the brush color.
                SolidBrush sb = DrawBrush as System.Drawing.SolidBrush;
                if (sb != null)
                {
                    return sb.Color;
                }

                HatchBrush hb = DrawBrush as HatchBrush;
                if (hb != null)
                {
                    return hb.ForegroundColor;
                }

                LinearGradientBrush lb = DrawBrush as LinearGradientBrush;
                if (lb != null)
                {
                    return lb.LinearColors[0];
                }
                return Color.Empty;
            }
            set
            {
                SolidBrush sb = DrawBrush as System.Drawing.SolidBrush;
                if (sb != null)
                {
                    // Brushes.Transparent is never recolored; other solid brushes change color in
                    // place.
                    if (!sb.Equals(Brushes.Transparent))
                    {
                        sb.Color = value;
                    }
                    return;
                }

                HatchBrush hb = DrawBrush as HatchBrush;
                if (hb != null)
                {
                    // A hatch brush is rebuilt with the same style and background.
                    DrawBrush = new HatchBrush(hb.HatchStyle, value, hb.BackgroundColor);
                    hb.Dispose();
                    return;
                }

                LinearGradientBrush lb = DrawBrush as LinearGradientBrush;
                if (lb != null)
                {
                    // A gradient is rebuilt horizontally over the same rectangle, from the new
                    // start color to the old end color.
                    DrawBrush = new LinearGradientBrush(lb.Rectangle, value, lb.LinearColors[1], 0f);
                }
            }
        }

        /// <summary>
        /// Convenience function to get the background color underlying the fill of the DrawBrush
        /// </summary>
        public virtual Color BrushBackgroundColor
        {
            get
            {
                SolidBrush sb = DrawBrush as System.Drawing.SolidBrush;
                if (sb != null)
                {
                    // A solid brush has no background; a hatch brush gives its BackgroundColor and
                    // a gradient its end color.
                    return Color.Empty;
                }

                HatchBrush hb = DrawBrush as HatchBrush;
                if (hb != null)
                {
                    return hb.BackgroundColor;
                }

                LinearGradientBrush lb = DrawBrush as LinearGradientBrush;
                if (lb != null)
                {
                    return lb.LinearColors[1];
                }
                return Color.Empty;
            }
            set
            {
                Brush b = DrawBrush;

                SolidBrush sb = DrawBrush as System.Drawing.SolidBrush;
                if (sb != null)
                {
                    // Setting a background on a solid brush does nothing.
                    return;
                }

                HatchBrush hb = DrawBrush as HatchBrush;
                if (hb != null)
                {
                    DrawBrush = new HatchBrush(hb.HatchStyle, hb.ForegroundColor, value);
                    hb.Dispose();
                    return;
                }

                LinearGradientBrush lb = DrawBrush as LinearGradientBrush;
                if (lb != null)
                {
                    // Rebuilt horizontally, keeping the start color.
                    DrawBrush = new LinearGradientBrush(lb.Rectangle, lb.LinearColors[0], value, 0f);
                }
            }
        }

	   #endregion

       #region IClonable Members



       public override object Clone()
       {
           // MemberwiseClone copies the scalar settings and any subclass fields; only the two
           // wrappers are replaced with clones, so other reference fields stay shared.
           SymbolPoint sm = this.MemberwiseClone() as SymbolPoint;
           sm.serializablePen = serializablePen.Clone() as SerializablePen;
           sm.serializableBrush = serializableBrush.Clone() as SerializableBrush;
           return sm;
       }

       #endregion

       public override void Dispose()
        {
            // Releases only the pen and brush wrappers.
            serializablePen.Dispose();
            serializableBrush.Dispose();
        }
	}
}
