using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using DraneVio.Geometries;
using DraneVio.Content.Features;
using System.Diagnostics.Contracts;
using Point = DraneVio.Geometries.Point;

namespace DraneVio.Drawing
{
    /// <summary>
    /// A point symbol that is a one character type and used as a symbol for a point geometry
    /// </summary>
    /// <remarks>Creation Date: 14/10/2007 9:19 AM</remarks>
    [Serializable]
    public class SymbolPointCharacter : SymbolPoint
    {
        //Members
        string c;
        /// <summary>
        /// Always rebuilt at the scaled size in pixels whenever the font, size or scale changes.
        /// </summary>
        Font font;
        double scale = 1d;

        //String format used for drawing strings
        [NonSerialized]
        private static StringFormat stringFormatCenterChar = new StringFormat();

        #region Constructors
        /// <summary>
        /// A point symbol that is a character type and used as a symbol for a point geometry.
        /// </summary>
        /// <remarks>Creation Date: 14/10/2007 9:20 AM</remarks>
        public SymbolPointCharacter () {}

        #endregion Constructors

        #region Private methods

        /// <summary>
        /// Recreates the font at the scaled symbol size
        /// </summary>
        /// <remarks>Creation Date: 15/10/2007 0:32 AM</remarks>
        void AdjustFont()
        {
            if (font == null)
                return;

            // The em size is the scale times Size in pixels. For example, Size 20 with scale 1.5
            // gives a 30 pixel font. Only the family, style and GDI settings of the given font are
            // kept.
            font = new Font(font.FontFamily, (float)((scale) * Size), font.Style, GraphicsUnit.Pixel, font.GdiCharSet, font.GdiVerticalFont);
        }

        #endregion Private methods

        #region General Symbol Properties
        /// <summary>
        /// The scale factor applied to the symbol size for the character font
        /// </summary>
        /// <remarks>Creation Date: 14/10/2007 11:11 AM</remarks>
        public double Scale
        {
            get { return scale; }
            set
            {
                scale = value;
                AdjustFont();
            }
        }

        /// <summary>
        /// Character
        /// </summary>
        /// <remarks>Creation Date: 14/10/2007 11:10 AM</remarks>
        public char Char
        {
            // char.Parse throws when no character has been set yet or when the string does not
            // hold exactly one character.
            get { return char.Parse(c); }
            set { c = value.ToString(); }
        }


        /// <summary>
        /// The <see cref="Font"/> used for drawing the character
        /// </summary>
        /// <remarks>Creation Date: 14/10/2007 11:10 AM</remarks> 
        public Font Font
        {
            get { return font; }
            set 
            {
                font = value;
                // The font that is passed in is replaced by a rescaled copy, so reading Font back
                // gives a different instance.
                AdjustFont();
            }
        }

        /// <summary>
        /// The size of the symbol i.e pixel width of picture or characters
        /// </summary>
        /// <remarks>Creation Date: 14/10/2007 11:09 AM</remarks>
        public override int Size
        {
            get { return base.Size; }
            set
            {
                base.Size = value;
                AdjustFont();
            }
        }

        /// <summary>
        /// Get the maximum size of symbol. This would be used for drawing/print center map with this size.
        /// </summary>
        /// <remarks>Creation Date: 14/10/2007 11:07 AM</remarks>
        public override RectangleF Extent
        {
            get
            {
                // The box is centred on the anchor point and shifted by the offsets. For example,
                // Size 20, scale 1 and OffsetX 5 give X -5 and a width of 20.
                RectangleF retval= new RectangleF();

                float textSize = (float)((scale) * Size);
                float halfSize = (float)((scale) * Size / 2d);

                retval.X = -halfSize + OffsetX;
                retval.Y = -halfSize + OffsetY;
                retval.Width = textSize;
                retval.Height = textSize;
                return retval;
            }
        }
        #endregion General Symbol Properties

        #region Symbol Method Overrides

        /// <summary>
        /// Draws the symbol at the specified point
        /// </summary>
        /// <param name="graphics">Graphics object to draw symbol onto</param>
        /// <param name="geometry">Object to draw symbol at. Can be a <see cref="Geometries.Point"/> or <see cref="Geometries.PointCollection"/> or a <see cref="DraneVio.Content.Features.ItemGeometry"/></param>
        /// <param name="ct">The coordinate transform object used for converting real world coordinates to representative image base</param>
        /// <exception cref="DraneVioException">When one of the input arguments is invalid</exception>
        /// <remarks>Creation Date: 14/10/2007 11:11 AM</remarks>
        public override void Draw(Graphics graphics,object geometry, CoordinatesTransform ct)
        {
            if (font == null || c == null)
                throw new DraneVioException("Font and Char can not be null");

            Color currentColour = BrushColor;

            // Folds the symbol's alpha into the brush colour before drawing. Empty and transparent
            // colours are left unchanged so they are not made visible.
            if (!currentColour.IsEmpty && Alpha != currentColour.A && currentColour != Color.Transparent)
                BrushColor = Color.FromArgb(Alpha, currentColour.R, currentColour.G, currentColour.B);

            IGeometryBase geo;
            if (geometry is ItemGeometry)
                geo = ((ItemGeometry)geometry).GeometryObject;
            else
                geo = geometry as IGeometryBase;

            if (geo is Point)
            {
                Point p = geo as Point;
                
                float x = (float)(ct.TransformToImageX(p.X) + OffsetX);
                float y = (float)(ct.TransformToImageY(p.Y) + OffsetY);

                // Both alignments are centred, so the character is centred on the point instead of
                // hanging from its top-left corner. This format object is static and shared by
                // every instance.
                stringFormatCenterChar.Alignment = StringAlignment.Center;
                stringFormatCenterChar.LineAlignment = StringAlignment.Center;
                // The caller's transform is saved and restored, so the rotation applies only to
                // this character. The new matrix starts from identity, which means any transform
                // the caller had set is not combined with it.
                Matrix saveMatrix = graphics.Transform;
                using(Matrix newMatrix = new Matrix())
                {
                    // Rotates about the drawn position itself, so the character turns in place.
                    newMatrix.RotateAt(Rotation, new PointF(x, y));
                    graphics.Transform = newMatrix;
                    graphics.DrawString(c, font, DrawBrush, x, y, stringFormatCenterChar);
                    graphics.Transform = saveMatrix;
                }
            }
            else if (geo is PointCollection)
            {
                // Each point in the collection is drawn through the single-point path above.
                foreach (Point p in (PointCollection)geo)
                    Draw(graphics, p, ct);
            }
            else
                throw new DraneVioException("Parameter geometry must be of type Point or PointCollection or an ItemGeometry with a similar geometry reference");
        }

        /// <summary>
        /// Creates a clone of the symbol
        /// </summary>
        /// <returns>A clone of the symbol</returns>
        /// <remarks>Creation Date: 14/10/2007 11:12 AM</remarks>
        public override object Clone()
        {
            // MemberwiseClone shares the pen, brush and font, so these are cloned separately
            // below.
            SymbolPointCharacter symbol = this.MemberwiseClone() as SymbolPointCharacter;

            symbol.serializablePen = serializablePen.Clone() as SerializablePen;
            symbol.serializableBrush = serializableBrush.Clone() as SerializableBrush;

            // Setting Font goes through AdjustFont, so the clone holds a font rebuilt at its own
            // scale and size.
            if(symbol.Font != null)
                symbol.Font = Font.Clone() as Font;

            return symbol;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Only the reference is dropped here, and the font is not disposed. Any later Draw
            // call then throws until a new font is set.
            font = null;
        }
        #endregion Symbol Method Overrides
    }
}
