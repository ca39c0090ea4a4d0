/*
 * Draws a point symbol as one of a few vector shapes. Draw unwraps an ItemGeometry, recurses over
 * a PointCollection, maps the point to image pixels plus the offsets, and picks the
 * PointRotateTransformXY delegate before any shape is built. TransformPoints scales a table of
 * unit x, y pairs by half the symbol size into a reused buffer. DrawOutline then fills and strokes
 * that buffer as a polygon, or DrawSegments strokes it as separate lines. Since the buffers are
 * reused, each returned array holds only until the next transform.
 */
using System;
using System.Drawing;
using DraneVio.Content.Features;
using DraneVio.Geometries;
using Point = DraneVio.Geometries.Point;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Represents a simple symbol for point, that draws only one transformation point at a time.
	/// </summary>
	public partial class SymbolPointSimple : SymbolPoint
	{
        /// <summary>
        /// Chosen when Rotation is 0: only shifts by the offsets, skipping the trigonometry; (-5,
        /// -5) with offsets (100, 50) gives (95, 45).
        /// </summary>
        internal void PointRotateTransformXY0(float x, float y, float offsetX, float offsetY, float angle, ref PointF retPoint)
        {
            retPoint.X = x + offsetX;
            retPoint.Y = y + offsetY;
        }

        /// <summary>
        /// Rotates about the origin by angle radians, then shifts; with y growing downward the turn
        /// is clockwise on screen, so for π/2 the pair (5, 0) lands 5 pixels below the anchor.
        /// </summary>
        internal void PointRotateTransformXY1(float x, float y, float offsetX, float offsetY, float angle, ref PointF retPoint)
        {
            retPoint.X = (float)(x * Math.Cos(angle) - y * Math.Sin(angle) + offsetX);
            retPoint.Y = (float)(x * Math.Sin(angle) + y * Math.Cos(angle) + offsetY);
        }

        /// <summary>
        /// Outlines in half sides of the scaled symbol, as x, y pairs around the anchor moved by
        /// the offsets. Y grows downward, as on the image.
        /// </summary>
        private static readonly float[] square = { -1, -1, 1, -1, 1, 1, -1, 1 };
        private static readonly float[] diamond = { 0, -1, 1, 0, 0, 1, -1, 0 };
        private static readonly float[] triangle = { 0, -1, 1, 1, -1, 1 };
        private static readonly float[] ramp = { -1, 1, 1, 1, 1, -1 };
        /// <summary>
        /// Ten vertices alternating outer tips and inner corners, the first tip straight up.
        /// </summary>
        private static readonly float[] star = { 0, -1, 0.24f, -0.32f, 0.95f, -0.31f, 0.38f, 0.12f, 0.59f, 0.81f, 0, 0.4f, -0.59f, 0.81f, -0.38f, 0.12f, -0.95f, -0.31f, -0.24f, -0.32f };
        private static readonly float[] arrow = { -1, -0.3f, 0.2f, -0.3f, 0.2f, -0.8f, 1, 0, 0.2f, 0.8f, 0.2f, 0.3f, -1, 0.3f };
        /// <summary>
        /// Begins at the anchor, so the tail tip sits on the point and the box lies up and to the
        /// right of it.
        /// </summary>
        private static readonly float[] balloon = { 0, 0, 0.6f, -0.6f, 2, -0.6f, 2, -2, 0, -2, 0, -0.6f };
        /// <summary>
        /// Read by DrawSegments as pairs of points: a vertical stroke, then a horizontal one.
        /// </summary>
        private static readonly float[] cross = { 0, -1, 0, 1, -1, 0, 1, 0 };
        private static readonly float[] xCross = { -1, -1, 1, 1, -1, 1, 1, -1 };
        private static readonly float[] lineArrow = { -1, 0, 1, 0, 1, 0, 0.4f, -0.6f, 1, 0, 0.4f, 0.6f };
        /// <summary>
        /// Anchor, needle top one half up, head centre one and a half halves up.
        /// </summary>
        private static readonly float[] pin = { 0, 0, 0, -1, 0, -1.5f };
        private static readonly float[] wave = { -1, 0, -0.5f, -0.4f, 0, 0, 0.5f, 0.4f, 1, 0 };
        /// <summary>
        /// Two five-point curves, one above the anchor and one below.
        /// </summary>
        private static readonly float[] waves = { -1, -0.35f, -0.5f, -0.75f, 0, -0.35f, 0.5f, 0.05f, 1, -0.35f, -1, 0.35f, -0.5f, -0.05f, 0, 0.35f, 0.5f, 0.75f, 1, 0.35f };

        /// <summary>
        /// Draws the shape of <see cref="Style"/> at the point, or at each point of a collection,
        /// turned by <see cref="SymbolPoint.Rotation"/> degrees about the anchor. The styles that
        /// picture things (vehicles, buildings, figures, signs) have no outline of their own and are
        /// drawn as the square.
        /// </summary>
        public override void Draw(Graphics graphics, object geometry, CoordinatesTransform ct)
        {
            IGeometryBase geo;
            if (geometry is ItemGeometry)
                geo = ((ItemGeometry)geometry).GeometryObject;
            else
                geo = geometry as IGeometryBase;

            // Every point of a collection is drawn by a recursive call; the return keeps the
            // collection from reaching the Point cast, which throws on anything else, null
            // included.
            if (geo is PointCollection)
            {
                foreach (Point p in (PointCollection)geo)
                    Draw(graphics, p, ct);
                return;
            }
            Point point = geo as Point;
            if (point == null)
                throw new DraneVioException("Parameter geometry must be of type Point or PointCollection or an ItemGeometry with a similar geometry reference");

            // Alpha is applied by writing a new color back through BrushColor, only when it
            // differs, and never to an empty or transparent color; Alpha 128 on opaque red gives
            // ARGB (128, 255, 0, 0).
            Color currentColour = BrushColor;
            if (!currentColour.IsEmpty && Alpha != currentColour.A && currentColour != Color.Transparent)
                BrushColor = Color.FromArgb(Alpha, currentColour.R, currentColour.G, currentColour.B);

            float ix = ct.TransformToImageX(point.X) + OffsetX;
            float iy = ct.TransformToImageY(point.Y) + OffsetY;
            // The unit the shape tables are multiplied by: Scale 1 and Size 10 give 5, so the
            // square spans 10 pixels.
            float half = (float)(this.Scale * Size / 2.0);
            float angle = (float)(Rotation * Math.PI / 180.0);
            // The delegate must be set here, before the shape code below calls it for every point.
            if (Rotation == 0)
                this.PointRotateTransformXY = this.PointRotateTransformXY0;
            else
                this.PointRotateTransformXY = this.PointRotateTransformXY1;

            switch (this.Style)
            {
                case GenericPointStyles.CIRCLE1:
                    if (DrawBrush != null) graphics.FillEllipse(DrawBrush, ix - half, iy - half, 2 * half, 2 * half);
                    if (DrawPen != null) graphics.DrawEllipse(DrawPen, ix - half, iy - half, 2 * half, 2 * half);
                    break;
                case GenericPointStyles.CIRCLE2:
                    // GDI+ angles run clockwise from +x, so starting at 180 plus Rotation degrees
                    // and sweeping 180 fills the upper half when Rotation is 0.
                    if (DrawBrush != null) graphics.FillPie(DrawBrush, ix - half, iy - half, 2 * half, 2 * half, 180 + Rotation, 180);
                    if (DrawPen != null) graphics.DrawPie(DrawPen, ix - half, iy - half, 2 * half, 2 * half, 180 + Rotation, 180);
                    break;
                case GenericPointStyles.TRIANGLE: DrawOutline(graphics, triangle, ix, iy, half, angle); break;
                case GenericPointStyles.RAMP: DrawOutline(graphics, ramp, ix, iy, half, angle); break;
                case GenericPointStyles.DIAMOND: DrawOutline(graphics, diamond, ix, iy, half, angle); break;
                case GenericPointStyles.STAR: DrawOutline(graphics, star, ix, iy, half, angle); break;
                case GenericPointStyles.ARROW2:
                case GenericPointStyles.ARROW3: DrawOutline(graphics, arrow, ix, iy, half, angle); break;
                case GenericPointStyles.PUSHPIN4:
                case GenericPointStyles.PUSHPIN5: DrawOutline(graphics, balloon, ix, iy, half, angle); break;
                case GenericPointStyles.CROSS: DrawSegments(graphics, cross, ix, iy, half, angle); break;
                case GenericPointStyles.X: DrawSegments(graphics, xCross, ix, iy, half, angle); break;
                case GenericPointStyles.ARROW1: DrawSegments(graphics, lineArrow, ix, iy, half, angle); break;
                case GenericPointStyles.PUSHPIN1:
                case GenericPointStyles.PUSHPIN2:
                case GenericPointStyles.PUSHPIN3:
                    // A needle from the anchor up to a round head.
                    PointF[] needle = TransformPoints(pin, ix, iy, half, angle);
                    // The needle runs from the anchor to its top and is drawn first, so the head,
                    // a circle half wide centred on the third point, covers its end.
                    if (DrawPen != null) graphics.DrawLine(DrawPen, needle[0], needle[1]);
                    if (DrawBrush != null) graphics.FillEllipse(DrawBrush, needle[2].X - half / 2, needle[2].Y - half / 2, half, half);
                    if (DrawPen != null) graphics.DrawEllipse(DrawPen, needle[2].X - half / 2, needle[2].Y - half / 2, half, half);
                    break;
                case GenericPointStyles.WAVE1:
                    if (DrawPen != null) graphics.DrawCurve(DrawPen, TransformPoints(wave, ix, iy, half, angle));
                    break;
                case GenericPointStyles.WAVE2:
                    PointF[] curves = TransformPoints(waves, ix, iy, half, angle);
                    // Offset 0 draws points 0 to 4 and offset 5 draws points 5 to 9, so the two
                    // curves stay apart.
                    if (DrawPen != null) graphics.DrawCurve(DrawPen, curves, 0, 4, 0.5f);
                    if (DrawPen != null) graphics.DrawCurve(DrawPen, curves, 5, 4, 0.5f);
                    break;
                case GenericPointStyles.SQUARE:
                // CIRCLE3 and every style without its own case end up as the square.
                default:
                    DrawOutline(graphics, square, ix, iy, half, angle);
                    break;
            }
        }

        /// <summary>
        /// Turns an outline into image points about (ix, iy), in the four point buffer when it
        /// has four points.
        /// </summary>
        private PointF[] TransformPoints(float[] shape, float ix, float iy, float half, float angle)
        {
            PointF[] result;
            // Four point shapes share points4, created on first use.
            if (shape.Length == 8)
            {
                if (this.points4 == null)
                    this.points4 = new PointF[4];
                result = this.points4;
            }
            else
            {
                // The loop runs over result.Length, so this buffer must hold exactly one slot per
                // x, y pair.
                this.allocatePoints(shape.Length / 2);
                result = this.points;
            }
            for (int i = 0; i < result.Length; i++)
                this.PointRotateTransformXY(shape[2 * i] * half, shape[2 * i + 1] * half, ix, iy, angle, ref result[i]);
            return result;
        }

        private void DrawOutline(Graphics graphics, float[] shape, float ix, float iy, float half, float angle)
        {
            PointF[] outline = TransformPoints(shape, ix, iy, half, angle);
            // Fill comes first so the outline lies on top; both calls close the polygon, so the
            // tables list each corner once.
            if (DrawBrush != null) graphics.FillPolygon(DrawBrush, outline);
            if (DrawPen != null) graphics.DrawPolygon(DrawPen, outline);
        }

        private void DrawSegments(Graphics graphics, float[] shape, float ix, float iy, float half, float angle)
        {
            PointF[] ends = TransformPoints(shape, ix, iy, half, angle);
            // Each two consecutive points are one segment, so shapes need an even count; with no
            // pen nothing is drawn.
            for (int i = 0; DrawPen != null && i < ends.Length; i += 2)
                graphics.DrawLine(DrawPen, ends[i], ends[i + 1]);
        }

        private delegate void PointRotateTransformXYDelegate(float x, float y, float offsetX, float offsetY, float angle, ref PointF retPoint);
	}
}
