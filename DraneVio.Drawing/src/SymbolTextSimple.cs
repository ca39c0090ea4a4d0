using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using DraneVio.Geometries;
using DraneVio.Content.Features;

namespace DraneVio.Drawing
{
    /// <summary>
    /// Represents simple text symbol.
    /// </summary>
    [Serializable]
    public class SymbolTextSimple : SymbolText
    {
        /// <summary>
        /// A single shared static font used as the default.
        /// </summary>
        private static readonly Font defaultFont = new Font(FontFamily.GenericSansSerif, 12.0f,
            FontStyle.Regular);

        private bool lineToCenter = false;
        private SerializablePen serialiazableLineToCenterPen = new SerializablePen(
            new Pen(Color.Black, 1.0f));
        /// <summary>
        /// StringFormat is not serializable, so it is excluded and is null after deserialization.
        /// </summary>
        [NonSerialized]
        private StringFormat stringFormat;

        public SymbolTextSimple()
        {
        }

        /// <summary>
        /// Gets or sets whether to draw line from point to center of text.
        /// </summary>
        public bool LineToCenter
        {
            get { return lineToCenter; }
            set { lineToCenter = value; }
        }

        /// <summary>
        /// Gets or sets pen for drawing line from point to center of text.
        /// </summary>
        public Pen LineToCenterPen
        {
            get { return serialiazableLineToCenterPen.Pen; }
            set { serialiazableLineToCenterPen.Pen = value; }
        }

        /// <summary>
        /// Draws the text centred on the point moved by the offsets.
        /// </summary>
        /// <param name="graphics">Graphics.</param>
        /// <param name="geometry">A point, a point collection or an item geometry holding one; other geometries get no label.</param>
        /// <param name="ct">Coordinates transformation.</param>
        public override void Draw(Graphics graphics, object geometry, CoordinatesTransform ct)
        {
            if (geometry is ItemGeometry)
                geometry = ((ItemGeometry)geometry).GeometryObject;
            if (geometry is PointCollection)
            {
                foreach (DraneVio.Geometries.Point p in (PointCollection)geometry)
                    Draw(graphics, p, ct);
                return;
            }
            // Labels stand on points; a renderer labels each geometry of a feature, and a line or
            // an area of it is left without one.
            DraneVio.Geometries.Point tmpPoint = geometry as DraneVio.Geometries.Point;
            if (tmpPoint == null || string.IsNullOrEmpty(Text))
                return;

            Color currentColour = BrushColor;
            if (!currentColour.IsEmpty && Alpha != currentColour.A && currentColour != Color.Transparent)
                BrushColor = Color.FromArgb(Alpha, currentColour.R, currentColour.G, currentColour.B);

            if (stringFormat == null)
            {
                stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
            }
            float x = ct.TransformToImageX(tmpPoint.X);
            float y = ct.TransformToImageY(tmpPoint.Y);
            if (lineToCenter && LineToCenterPen != null)
                graphics.DrawLine(LineToCenterPen, x, y, x + OffsetX, y + OffsetY);
            graphics.DrawString(Text, Font == null ? defaultFont : Font, DrawBrush, x + OffsetX, y + OffsetY, stringFormat);
        }

        /// <summary>
        /// Returns whether specified point is in symbol.
        /// </summary>
        /// <param name="point">Geometry.</param>
        /// <param name="ct">Coordinates transformation.</param>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <returns>True if point is in symbol and false if it is outside the symbol.</returns>
        public override bool IsPointInSymbol(DraneVio.Geometries.IGeometry point, CoordinatesTransform ct, int x, int y)
        {
            // Only Point geometries can be hit-tested; any other geometry type throws.
            DraneVio.Geometries.Point tmpPoint = point as DraneVio.Geometries.Point;
            if (tmpPoint == null)
                throw new DraneVioException("point must be of Point type");

            int tmpX = ct.TransformToImageX(tmpPoint.X);
            int tmpY = ct.TransformToImageY(tmpPoint.Y);

            // A hit is a 5×5 pixel box around the anchor, up to 2 pixels off in each axis. For
            // example, anchor (100,100) accepts x 98–102, y 98–102. The text extent is not tested.
            return Math.Abs(tmpX - x) > 2 ? false : Math.Abs(tmpY - y) > 2 ? false : true;
        }

        /// <summary>
        /// Clones symbol.
        /// </summary>
        /// <returns>Clone of the symbol.</returns>
        public override object Clone()
        {
            SymbolTextSimple symbol = this.MemberwiseClone() as SymbolTextSimple;
            symbol.serializableBrush = serializableBrush.Clone() as SerializableBrush;
            // The pen is cloned as well as the brush, so the clone can be disposed without
            // affecting the original.
            symbol.serialiazableLineToCenterPen = serialiazableLineToCenterPen.Clone() as SerializablePen;
            if (symbol.Font != null)
                symbol.Font = Font.Clone() as Font;
            return symbol;
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public override void Dispose()
        {
            // Base disposal releases the brush and font; the line pen is released afterwards.
            base.Dispose();
            serialiazableLineToCenterPen.Dispose();
        }
    }
}
