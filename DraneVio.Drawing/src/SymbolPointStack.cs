using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DraneVio.Geometries;
using System.Diagnostics.Contracts;

namespace DraneVio.Drawing
{
    /// <summary>
    /// A collection of stackable point symbols that are drawn above each other
    /// </summary>
    /// <remarks>Creation Date: 03/07/2008 9:05 PM</remarks>
    [Serializable] 
    public class SymbolPointStack : SymbolPoint
    {
        //Members
        List<SymbolPoint> symbols = new List<SymbolPoint>();

        /// <summary>
        /// The alpha channel value in the ARGB colour of the symbol for all symbols drawn()
        /// </summary>
        /// <exception cref="ArgumentException">Raise if value is less than 0 or greater than 255</exception>
        /// <remarks>Creation Date: 03/07/2008 9:03 PM</remarks>
        public override short Alpha
        {
            get { return base.Alpha;}
            set 
            {
                if(value < 0 || value > 255)
                    throw new ArgumentException("Value must be between 0 and 255");

                base.Alpha = value;

                // Every child gets the stack's alpha, overwriting any alpha a child had, and
                // locked children are not skipped.
                foreach(Symbol s    in symbols)
                    s.Alpha = base.Alpha;
            }
        }

        /// <summary>
        /// The collection of symbols
        /// </summary>
        /// <remarks>Creation Date: 03/07/2008 9:02 PM</remarks>
        public List<SymbolPoint> Symbols
        {
            get { return symbols;}
            // The list is replaced by reference, so the stack and the caller then share the same
            // list, and earlier changes to alpha, size or offsets are not reapplied to the new
            // children.
            set { symbols = value;}
        }

        /// <summary>
        /// Draws all the symbols onto the screen
        /// </summary>
        /// <param name="graphics">Graphics object to draw symbols onto</param>
        /// <param name="geometry">Object to draw symbol at. Can be a <see cref="Geometries.Point"/> or <see cref="Geometries.PointCollection"/> or a <see cref="DraneVio.Content.Features.ItemGeometry"/></param>
        /// <param name="ct">The coordinate transform object used for converting real world coordinates to representative image base</param>
        /// <remarks>Creation Date: 03/07/2008 9:06 PM</remarks>
        public override void Draw(Graphics graphics, object geometry, CoordinatesTransform ct)
        {
            // Children draw in list order, so later symbols are painted over earlier ones.
            foreach (ISymbol s in symbols)
                s.Draw(graphics, geometry , ct);
        }

        #region Equality Check
        /// <summary>
        /// Checks whether the pixel location lies within the symbol area of any of the symbols in the stack collection
        /// </summary>
        /// <param name="point">The point geometry being drawn</param>
        /// <param name="ct">Coordinates converter</param>
        /// <param name="x">Pixel x coordinate</param>
        /// <param name="y">Pixel y coordinates</param>
        /// <returns>Whether the pixel lies within the symbol area of any of the symbols in the stack collection</returns>
        /// <remarks>Creation Date: 03/07/2008 9:08 PM</remarks>
        public override bool IsPointInSymbol(IGeometry point, CoordinatesTransform ct, int x, int y)
        {
            // Returns on the first child that reports a hit; an empty stack never reports a hit.
            foreach (ISymbol symbol in symbols)
            {
                if (symbol.IsPointInSymbol(point, ct, x, y))
                    return true;
            }
            return false;
        }

        #endregion Equality Check

        #region General Symbol Properties

        /// <summary>
        /// Rotation of Symbol relative to base (Does not include polygon symbol lines)
        /// </summary>
        /// <remarks>Creation Date: 03/07/2008 9:09 PM</remarks>
        public override float Rotation
        {
            get{return base.Rotation;}
            set{
                // Only the change is pushed to the children, so each child keeps its own rotation
                // relative to the stack. For example, children at 0 and 45 with the stack going
                // from 10 to 30 end at 20 and 65.
                float dif = value - base.Rotation;
                base.Rotation = value;
                foreach(SymbolPoint s in symbols)
                    s.Rotation += dif;
            }
        }

        /// <summary>
        /// The size of the symbol i.e pixel width of picture or characters
        /// </summary>
        /// <remarks>Creation Date: 03/07/2008 9:09 PM</remarks>
        public override int Size
        {
            get { return base.Size; }
            set 
            {
                // Size is not relative like rotation: every child is set to the same absolute
                // size.
                base.Size = value;
                foreach (SymbolPoint s in symbols)
                    s.Size = value;
            }
        }

        /// <summary>
        /// Offset in X Axis for symbols
        /// </summary>
        /// <remarks>Creation Date: 03/07/2008 9:10 PM</remarks>
        public override float OffsetX
        {
            get { return base.OffsetX; }
            set 
            {
                // As with rotation, only the difference is added, so each child keeps its own
                // offset within the stack.
                float dif = value - base.OffsetX;
                base.OffsetX = value;
                foreach (SymbolPoint s in symbols)
                    s.OffsetX += dif;
            }
        }

        /// <summary>
        /// Offset in Y Axis for symbols
        /// </summary>
        /// <remarks>Creation Date: 03/07/2008 9:10 PM</remarks>
        public override float OffsetY
        {
            get { return base.OffsetY; }
            set 
            {
                float dif = value - base.OffsetY;
                base.OffsetY = value;
                foreach (SymbolPoint s in symbols)
                    s.OffsetY += dif;
            }
        }

        #endregion General Symbol Properties

        #region Pen and Brush Properties

        /// <summary>
        /// The general drawing <see cref="Pen"/> object used for drawing symbol outlines.
        /// </summary>
        /// <remarks>Creation Date: 03/07/2008 9:11 PM</remarks>
        public override Pen DrawPen
        {
            get
            {
                // The getter reports the pen of the first unlocked child and ignores the stack's
                // own base pen; it gives null when there are no unlocked children.
                foreach (SymbolPoint s in symbols)
                {
                    if (!s.Locked)
                        return s.DrawPen;
                }

                return null;
            }
            set
            {
                // The base pen is stored but the getter never reads it back.
                base.DrawPen = value;

                foreach (SymbolPoint s in symbols)
                {
                    // Each unlocked child gets its own clone, so disposing one child's pen does
                    // not affect the others. A null value throws here if any child is unlocked.
                    if (!s.Locked)
                        s.DrawPen = value.Clone() as Pen;
                }
            }
        }

        /// <summary>
        /// The colour of the <see cref="Pen"/> used for drawing symbol outlines
        /// </summary>
        /// <remarks>Creation Date: 03/07/2008 9:12 PM</remarks>
        public override Color PenColor
        {
            get
            {
                // The colour is read from the first unlocked child's pen. Pens with other brush
                // types give Color.Empty.
                Pen drawPen = DrawPen;
                if (drawPen == null)
                    return Color.Empty;

                if (drawPen.Brush is SolidBrush)
                    return ((SolidBrush)drawPen.Brush).Color;
                if (drawPen.Brush is HatchBrush)
                    return ((HatchBrush)drawPen.Brush).ForegroundColor;

                return Color.Empty;
            }
            set
            {
                // Locked children keep their own pen colour.
                foreach (SymbolPoint s in symbols)
                {
                    if (!s.Locked)
                        s.PenColor= value;
                }
            }
        }

        /// <summary>
        /// The Line Width in pixels of the outlines of symbols[so, not the widths of characters or picture outlines but widths of symbol imaginary circle or square]
        /// </summary>
        /// <remarks>Creation Date: 03/07/2008 9:20 PM</remarks>
        public override float PenWidth
        {
            get
            {
                // Gives 0 when no unlocked child exists.
                Pen drawPen = DrawPen;
                if (drawPen != null)
                    return drawPen.Width;
                return 0;
            }
            set
            {
                foreach (SymbolPoint s in symbols)
                {
                    if (!s.Locked)
                        s.PenWidth = value;
                }
            }
        }

        /// <summary>
        /// The general drawing <see cref="Brush"/> object used for drawing symbol with.
        /// </summary>
        /// <remarks>Creation Date: 03/07/2008 9:20 PM</remarks>
        public override Brush DrawBrush
        {
            get 
            {
                // As with DrawPen, this reflects the first unlocked child only.
                foreach (SymbolPoint s in symbols)
                {
                    if (!s.Locked)
                        return s.DrawBrush;
                }

                return null;
            }
            set
            {
                foreach (SymbolPoint s in symbols)
                {
                    // Each child gets a separate clone; a null value throws if any child is
                    // unlocked.
                    if (!s.Locked)
                        s.DrawBrush = value.Clone() as Brush;
                }
            }
        }

        /// <summary>
        /// General drawing brush color used for drawing symbol with.
        /// </summary>
        /// <remarks>Creation Date: 03/07/2008 9:20 PM</remarks>
        public override Color BrushColor
        {
            get
            {
                Brush drawPen = DrawBrush;
                if (drawPen == null)
                    return Color.Empty;

                // For a gradient brush the first of its two linear colours counts as the brush
                // colour.
                if (drawPen is SolidBrush)
                    return ((SolidBrush)drawPen).Color;
                if (drawPen is HatchBrush)
                    return ((HatchBrush)drawPen).ForegroundColor;
                if (drawPen is LinearGradientBrush)
                    return ((LinearGradientBrush)drawPen).LinearColors[0];

                return Color.Empty;
            }
            set
            {
                foreach (SymbolPoint s in symbols)
                {
                    if (!s.Locked)
                        s.BrushColor = value;
                }
            }
        }

        /// <summary>
        /// General drawing brush background color used for drawing symbol with. The colour below the non-stated colour.
        /// </summary>
        /// <remarks>Creation Date: 03/07/2008 9:20 PM</remarks>
        public override Color BrushBackgroundColor
        {
            get
            {
                Brush drawPen = DrawBrush;
                // A solid brush has no background colour, so Color.Empty is returned. A null brush
                // also falls through to Color.Empty.
                if (drawPen is SolidBrush)
                    return Color.Empty;

                if (drawPen is HatchBrush)
                    return ((HatchBrush)drawPen).BackgroundColor;
                // For a gradient brush the second linear colour counts as the background.
                if (drawPen is LinearGradientBrush)
                    return ((LinearGradientBrush)drawPen).LinearColors[1];

                    return Color.Empty;
                }
                set
                {
                foreach (SymbolPoint s in symbols)
                {
                    if (!s.Locked)
                        s.BrushBackgroundColor = value;
                }
            }
             }

        /// <summary>
        /// Get the maximum size of symbol. This would be used for drawing/print center map with this size.
        /// </summary>
        /// <remarks>Creation Date: 03/07/2008 9:43 PM</remarks>
        public override RectangleF Extent
        {
            get
            {
                // Empty marks "nothing added yet", so the first child's extent is taken as is
                // rather than unioned with an empty rectangle at the origin. A child whose extent
                // is itself empty resets the next step in the same way.
                RectangleF retval = RectangleF.Empty;
                foreach (SymbolPoint sp in symbols)
                {
                    if (retval == RectangleF.Empty)
                    {
                        retval = (sp.Extent);
                    }
                    else
                    {
                        // The union covers every child, including their offsets, and gives the
                        // whole area the stack can paint.
                        retval = RectangleF.Union(retval, sp.Extent);
                    }
                }
                return retval;
            }
        }
        #endregion Pen and Brush Properties

        #region Operations
        public override object Clone()
        {
            // MemberwiseClone would share the child list, so a new list of cloned children is
            // built to keep the copy independent.
            SymbolPointStack retval = MemberwiseClone() as SymbolPointStack;
            retval.symbols = new List<SymbolPoint>();
            foreach (SymbolPoint s in symbols)
            {
                SymbolPoint clone = s.Clone() as SymbolPoint;
                retval.symbols.Add(clone);
            }

            return retval;
        }

        public override void Dispose()
        {
            // Disposes every child, including locked ones. The stack's own base state is not
            // disposed here.
            foreach (SymbolPoint s in symbols)
                s.Dispose();
        }

        #endregion Operations
    }
}
