using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using DraneVio.Geometries;
using DraneVio.Content.Features;
using Point = System.Drawing.Point;

namespace DraneVio.Drawing
{
    /// <summary>
    /// Defines the basic specification of an Area symbol entity. Inherits from <see cref="Symbol"/> and implements <see cref="IDrawPen"/> and <see cref="IDrawBrush"/> interfaces.
    /// </summary>
    [Serializable] 
    public abstract class SymbolArea : Symbol, IDrawPen, IDrawBrush
    {
        /// <summary>
        /// The serializable pen object.
        /// </summary>
        protected SerializablePen serializablePen = new SerializablePen();
        /// <summary>
        /// The serializable brush object.
        /// </summary>
        protected SerializableBrush serializableBrush = new SerializableBrush();
        /// <summary>
        /// Inits a new instance of the <see cref="SymbolArea"/> class.
        /// </summary>
        public SymbolArea()
        {
        }
        /// <summary>
        /// Gets or sets <see cref="Pen"/> to draw the symbol contour. Implements <see cref="IDrawPen.DrawPen"/> interface property.
        /// </summary>
        public virtual Pen DrawPen
        {
            get
            {
                // Returns the pen held by the serializable wrapper; it can be null.
                return this.serializablePen.Pen;
            }
            set
            {
                // The previous pen is disposed before the new one is stored. A caller that kept a
                // reference to the old pen must not use it after this set.
                this.serializablePen.Dispose();
                this.serializablePen.Pen = value;
            }
        }
        /// <summary>
        /// Gets or sets the color of the <see cref="Pen"/> to draw the symbol contour as a <see cref="Color"/> structure. Implements <see cref="IDrawPen"/> interface.
        /// </summary>
        /// <value>The pen color.</value>
        public virtual Color PenColor
        {
            get
            {
                // With no pen set, Color.Empty is returned rather than an exception being thrown.
                if (this.DrawPen == null) return Color.Empty;
                // Pens drawn with any other brush type, such as a gradient, also report
                // Color.Empty.
                if (this.DrawPen.Brush is SolidBrush)
                    return (this.DrawPen.Brush as SolidBrush).Color;
                if (this.DrawPen.Brush is HatchBrush)
                    return (this.DrawPen.Brush as HatchBrush).ForegroundColor;
                return Color.Empty;
            }
            set
            {
                // Pens.Transparent is a shared system pen, so changing its color would affect
                // every user of it; the setter does nothing in that case.
                if (this.DrawPen == null || this.DrawPen.Equals(Pens.Transparent)) return;
                if (this.DrawPen.Brush is HatchBrush)
                {
                    // A HatchBrush's colors cannot be changed in place, so a new pen is built
                    // around a new brush that keeps the hatch style and width, with a Color.Empty
                    // background.
                    HatchBrush oldHatchBrush = this.DrawPen.Brush as HatchBrush;
                    this.DrawPen = new Pen(new HatchBrush(oldHatchBrush.HatchStyle, value, Color.Empty), this.DrawPen.Width);
                    // The old brush is disposed only after the replacement pen is in place,
                    // because the new pen reads its width from the old one.
                    oldHatchBrush.Dispose();
                }
                else
                    this.DrawPen.Color = value;
            }
        }
        /// <summary>
        /// Gets or sets width of the <see cref="Pen"/> to draw the symbol contour. Implements <see cref="IDrawPen"/> interface.
        /// </summary>
        /// <value>The pen width.</value>
        public virtual float PenWidth
        {
            get
            {
                // With no pen set, the width reads as 0 and a set is ignored.
                if (this.DrawPen != null) return this.DrawPen.Width;
                return 0f;
            }
            set
            {
                if (this.DrawPen != null) this.DrawPen.Width = value;
            }
        }
        /// <summary>
        /// Gets or sets the brush to fill the symbol. Implements <see cref="IDrawBrush.DrawBrush"/> interface property.
        /// </summary>
        public virtual Brush DrawBrush
        {
            get
            {
                return this.serializableBrush.Brush;
            }
            set
            {
                // The previous brush is disposed before the new one is stored, so the old brush
                // must not be used after this set.
                this.serializableBrush.Dispose();
                this.serializableBrush.Brush = value;
            }
        }
        /// <summary>
        /// Gets or sets the color of the <see cref="Brush"/> to fill the symbol as a <see cref="Color"/> structure.  Implements <see cref="IDrawBrush.DrawBrush"/> interface property.
        /// </summary>
        public virtual Color BrushColor
        {
            get
            {
                // For a gradient brush, the first of its two linear colors counts as the
                // foreground color.
                if (this.DrawBrush is SolidBrush)
                    return (this.DrawBrush as SolidBrush).Color;
                if (this.DrawBrush is HatchBrush)
                    return (this.DrawBrush as HatchBrush).ForegroundColor;
                if (this.DrawBrush is LinearGradientBrush)
                    return (this.DrawBrush as LinearGradientBrush).LinearColors[0];
                return Color.Empty;
            }
            set
            {
                if (this.DrawBrush is SolidBrush)
                {
                    // Brushes.Transparent is a shared system brush and is left unchanged; any
                    // other solid brush is changed in place.
                    if (!this.DrawBrush.Equals(Brushes.Transparent))
                        (this.DrawBrush as SolidBrush).Color = value;
                    return;
                }
                if (this.DrawBrush is HatchBrush)
                {
                    HatchBrush oldHatchBrush = this.DrawBrush as HatchBrush;
                    // HatchBrush colors cannot be changed in place. A new brush keeps the style
                    // and background color, and the old one is disposed once it has been replaced.
                    this.DrawBrush = new HatchBrush(oldHatchBrush.HatchStyle, value, oldHatchBrush.BackgroundColor);
                    oldHatchBrush.Dispose();
                    return;
                }
                if (this.DrawBrush is LinearGradientBrush)
                {
                    LinearGradientBrush oldLinearGradientBrush = this.DrawBrush as LinearGradientBrush;
                    // The gradient is rebuilt over the same rectangle with the second color kept.
                    // The angle is always set to 0, so any other angle the old brush had is not
                    // carried over.
                    this.DrawBrush = new LinearGradientBrush(oldLinearGradientBrush.Rectangle, value, oldLinearGradientBrush.LinearColors[1], 0F);
                }
            }
        }
        /// <summary>
        /// Gets or sets brush background color as a <see cref="Color"/> structure. Implements <see cref="IDrawBrush.DrawBrush"/> interface property.
        /// </summary>
        public virtual Color BrushBackgroundColor
        {
            get
            {
                // A solid brush has no background color, so Color.Empty is returned.
                if (this.DrawBrush is SolidBrush)
                    return Color.Empty;
                if (this.DrawBrush is HatchBrush)
                    return (this.DrawBrush as HatchBrush).BackgroundColor;
                if (this.DrawBrush is LinearGradientBrush)
                    return (this.DrawBrush as LinearGradientBrush).LinearColors[1];
                return Color.Empty;
            }
            set
            {
                // Setting this does nothing when there is no brush or when the brush is solid.
                if (this.DrawBrush == null) return;
                if (this.DrawBrush is SolidBrush) return;
                if (this.DrawBrush is HatchBrush)
                {
                    HatchBrush oldHatchBrush = this.DrawBrush as HatchBrush;
                    this.DrawBrush = new HatchBrush(oldHatchBrush.HatchStyle, oldHatchBrush.ForegroundColor, value);
                    oldHatchBrush.Dispose();
                    return;
                }
                if (this.DrawBrush is LinearGradientBrush)
                {
                    LinearGradientBrush oldLinearGradientBrush = this.DrawBrush as LinearGradientBrush;
                    // The gradient is rebuilt with the first color kept and the new value as the
                    // second color, at angle 0.
                    this.DrawBrush = new LinearGradientBrush(oldLinearGradientBrush.Rectangle, oldLinearGradientBrush.LinearColors[0], value, 0F);
                }
            }
        }
        /// <summary>
        /// Creates a copy of the <see cref="SymbolArea"/>. Implements <see cref="ISymbol.Clone"/> interface method.
        /// </summary>
        /// <returns>A copy of the <see cref="SymbolArea"/>.</returns>
        public override object Clone()
        {
            // MemberwiseClone would leave the copy sharing the pen and brush wrappers, so
            // disposing one symbol would dispose the other's GDI objects. Both wrappers are
            // replaced with clones.
            SymbolArea symb = this.MemberwiseClone() as SymbolArea;
            symb.serializablePen = this.serializablePen.Clone() as SerializablePen;
            symb.serializableBrush = this.serializableBrush.Clone() as SerializableBrush;
            return symb;
        }
        /// <summary>
        /// Releases all resources used by the <see cref="SymbolArea"/>. Implements <see cref="IDisposable.Dispose()"/> interface.
        /// </summary>
        public override void Dispose()
        {
            // Both the pen and the brush are released; using the symbol to draw after this call
            // depends on those disposed objects.
            this.serializablePen.Dispose();
            this.serializableBrush.Dispose();
        }
    }
    /// <summary>
    /// Defines a symbol to represent an area.
    /// </summary>
    [Serializable]
    public class SymbolAreaSimple : SymbolArea
    {
        /// <summary>
        /// Inits a new instance of the <see cref="SymbolAreaSimple"/> class.
        /// </summary>
        public SymbolAreaSimple()
        {
        }
        /// <summary>
        /// Shifts every point by (-x, -y). For example, (15, 8) with x = 10 and y = 3 becomes (5,
        /// 5). The input array is not modified.
        /// </summary>
        private static Point[] AdjustPoints(Point[] pts, int x, int y)
        {
            int lX = 0;
            int lY = 0;
            Point[] adjustPts = new Point[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                lX = pts[i].X - x;
                lY = pts[i].Y - y;
                adjustPts[i] = new Point(lX, lY);
            }
            return adjustPts;
        }
        /// <summary>
        /// Projects each vertex of the line string to image pixels, keeping the vertex order.
        /// </summary>
        private static Point[] getGraphicsPointsCollection(LineString geo, CoordinatesTransform ct)
        {
            Point[] graphicsPoints = new Point[geo.Points.Count];
            int i = 0;
            foreach (DraneVio.Geometries.Point p in geo.Points)
            {
                graphicsPoints[i++] = ct.TransformToImage(p);
            }
            return graphicsPoints;
        }
        /// <summary>
        /// Adds the part of a ring that lies in the rectangle to the path as a figure of its own,
        /// cutting the ring at each side of the rectangle in turn (Sutherland-Hodgman).
        /// </summary>
        private static void addClippedPolygon(GraphicsPath path, Point[] points, Rectangle r)
        {
            List<PointF> ring = new List<PointF>(Array.ConvertAll(points, pt => (PointF)pt));
            double[] sides = { r.Left, r.Top, r.Right, r.Bottom };
            for (int side = 0; side < 4 && ring.Count > 0; side++)
            {
                // sides 0 and 2 bound x, 1 and 3 bound y; the first two keep what is beyond them
                bool isX = side % 2 == 0;
                double sign = side < 2 ? 1 : -1;
                List<PointF> input = ring;
                ring = new List<PointF>();
                for (int i = 0; i < input.Count; i++)
                {
                    PointF a = input[(i + input.Count - 1) % input.Count], b = input[i];
                    double da = sign * ((isX ? a.X : a.Y) - sides[side]), db = sign * ((isX ? b.X : b.Y) - sides[side]);
                    if ((da >= 0) != (db >= 0))
                    {
                        double t = da / (da - db);
                        ring.Add(new PointF((float)(a.X + t * ((double)b.X - a.X)), (float)(a.Y + t * ((double)b.Y - a.Y))));
                    }
                    if (db >= 0)
                        ring.Add(b);
                }
            }
            if (ring.Count >= 3)
                path.AddPolygon(ring.ToArray());
        }
        /// <summary>
        /// The graphics transform kept by <see cref="SaveTransform"/> while an ellipse is drawn rotated.
        /// </summary>
        [NonSerialized]
        private Matrix savedTransform;
        private void SaveTransform(Graphics graphics)
        {
            this.savedTransform = graphics.Transform;
        }
        private Matrix RestoreTransform(Graphics graphics)
        {
            return this.savedTransform;
        }
        /// <summary>
        /// Draws the symbol to a specified <see cref="Graphics"/> object. Implements <see cref="ISymbol.Draw"/> interface method.
        /// </summary>
        /// <param name="graphics">A <see cref="Graphics"/> object to which the symbol must be draw.</param>
        /// <param name="geometry">The area geometry as a <see cref="LinearRing"/>, a <see cref="Polygon"/>, a <see cref="PolygonCollection"/> or a <see cref="Ellipse"/>, or an <see cref="ItemGeometry"/> holding one.</param>
        /// <param name="ct">A <see cref="CoordinatesTransform"/> object used to project geometry on the target <see cref="Graphics"/>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="graphics"/>, <paramref name="geometry"/> or <paramref name="ct"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="geometry"/> is not an instance of <see cref="LinearRing"/>, <see cref="Polygon"/> or <see cref="Ellipse"/>.</exception>
        public override void Draw(Graphics graphics, object geometry, CoordinatesTransform ct)
        {
            // The arguments are checked up front so that a null argument fails with a named
            // ArgumentNullException instead of failing partway through drawing.
            if (graphics == null) throw new ArgumentNullException("graphics");
            if (geometry == null) throw new ArgumentNullException("geometry");
            if (ct == null) throw new ArgumentNullException("ct");
            if (geometry is ItemGeometry) geometry = ((ItemGeometry)geometry).GeometryObject;
            // Folds the symbol's alpha into the brush colour, as the point and line symbols do.
            Color currentColour = BrushColor;
            if (!currentColour.IsEmpty && Alpha != currentColour.A && currentColour != Color.Transparent)
                BrushColor = Color.FromArgb(Alpha, currentColour.R, currentColour.G, currentColour.B);
            Point[] graphicsPoints;
            if (geometry is LinearRing)
            {
                // A LinearRing falls through to the path-building code after the if/else chain.
                graphicsPoints = getGraphicsPointsCollection(geometry as LinearRing, ct);
            }
            else if (geometry is Polygon)//Compound polygon
            {
                Polygon p = geometry as Polygon;
                Rectangle bounds = Rectangle.Round(graphics.ClipBounds);
                int x = ct.TransformToImage(p.Exterior.Points[0]).X;
                int y = ct.TransformToImage(p.Exterior.Points[0]).Y;
                graphicsPoints = getGraphicsPointsCollection(p.Exterior, ct);
                // Each ring is cut to the clip bounds, widened so that the cut edges and their
                // outline stay out of sight: libgdiplus fills a path whose points lie millions of
                // pixels away as if it covered the image.
                int margin = 2 + (this.serializablePen.Pen == null ? 0 : (int)this.serializablePen.Pen.Width);
                bounds.Inflate(margin, margin);

                // The exterior ring and each interior ring are added to one path as separate
                // figures, so the interior rings form holes under GDI+'s default alternate fill
                // mode.
                GraphicsPath g = new GraphicsPath();
                addClippedPolygon(g, graphicsPoints, bounds);
                g.StartFigure();

                foreach (LinearRing l in p.Interior)
                {
                    graphicsPoints = getGraphicsPointsCollection(l, ct);
                    addClippedPolygon(g, graphicsPoints, bounds);
                }
                // The path is filled as it is, the graphics clipping it to the image: libgdiplus
                // cannot make a region of a path much larger than the image.
                graphics.FillPath(this.serializableBrush.Brush, g);
                if (this.serializablePen.Pen != null) graphics.DrawPath(this.serializablePen.Pen, g);
                // The path is created in this method, so it is disposed here; the pen and brush
                // belong to the symbol and are not disposed.
                g.Dispose();
                return;
            }
            else if (geometry is PolygonCollection)
            {
                // Each polygon of a multi-part area is drawn on its own, as SymbolLineSimple draws
                // each line of a LineStringCollection.
                foreach (Polygon polygon in (PolygonCollection)geometry)
                    this.Draw(graphics, polygon, ct);
                return;
            }
            else if (geometry is Arc)
            {
                // An arc is a curve: only its part of the ellipse's outline is drawn, with the pen.
                // Map angles turn counter-clockwise and image angles clockwise, hence the signs.
                Arc arc = geometry as Arc;
                Point centre = ct.TransformToImage(arc.Center);
                PointF radii = new PointF((float)ct.ToImageWidth(arc.SemiMajorAxis), (float)ct.ToImageHeight(arc.SemiMinorAxis));
                this.SaveTransform(graphics);
                Matrix matrix = new Matrix();
                matrix.RotateAt((float)Geometry.Angle2D(centre, arc.Rotation), new PointF(centre.X, centre.Y));
                graphics.Transform = matrix;
                if (this.serializablePen.Pen != null) graphics.DrawArc(this.serializablePen.Pen, centre.X - radii.X, centre.Y - radii.Y, radii.X * 2, radii.Y * 2, (float)-arc.StartAngle, (float)-arc.SweepAngle);
                graphics.Transform = this.RestoreTransform(graphics);
                return;
            }
            else if (geometry is Ellipse)
            {
                Ellipse ellipse = geometry as Ellipse;
                Point pt1 = ct.TransformToImage(ellipse.Center);
                // The axis lengths are turned into pixels through ct.
                PointF pt2 = new PointF((float)ct.ToImageWidth(ellipse.SemiMajorAxis), (float)ct.ToImageHeight(ellipse.SemiMinorAxis));

                double angle = Geometry.Angle2D(pt1, ellipse.Rotation);
                // The current transform is saved before it is replaced with the rotation, and it
                // is restored after drawing so that later symbols are not drawn rotated.
                this.SaveTransform(graphics);
                Matrix matrix = new Matrix();
                // The rotation is made about the projected center, so the ellipse turns in place.
                matrix.RotateAt((float)angle, new PointF(pt1.X, pt1.Y));
                graphics.Transform = matrix;
                graphics.FillEllipse(this.serializableBrush.Brush, pt1.X - pt2.X, pt1.Y - pt2.Y, pt2.X * 2, pt2.Y * 2);
                if (this.serializablePen.Pen != null) graphics.DrawEllipse(this.serializablePen.Pen, pt1.X - pt2.X, pt1.Y - pt2.Y, pt2.X * 2, pt2.Y * 2);
                graphics.Transform = this.RestoreTransform(graphics);
                return;
            }
            else
                throw new ArgumentException("geometry parameter must be of type LinearRing, Polygon or Ellipse", "geometry");
            // Path point types: the first point starts the figure and every later point is a line
            // segment. For example, four points give Start, Line, Line, Line. The figure is left
            // open; filling it as a region closes it implicitly.
            byte[] pathTypes = new byte[graphicsPoints.Length];
            for (int i = 0; i < pathTypes.Length; i++)
                pathTypes[i] = (i == 0) ? (byte)PathPointType.Start : (byte)PathPointType.Line;
            GraphicsPath path = new GraphicsPath(graphicsPoints, pathTypes);
            // The region created here is not kept or reused after the fill.
            graphics.FillRegion(this.serializableBrush.Brush, new Region(path));
            if (this.serializablePen.Pen != null) graphics.DrawPath(this.serializablePen.Pen, path);
        }
        /// <summary>
        /// Determines whether the specified point falls into the symbol area (into the area described by <paramref name="area"/> parameter). This method is usually called in hit test operations.
        /// </summary>
        /// <param name="area">The geometry object describing the area.</param>
        /// <param name="ct">A <see cref="CoordinatesTransform"/> object used to perform the coordinates transformation.</param>
        /// <param name="x">The x-coordinate of the test point.</param>
        /// <param name="y">The y-coordinate of the test point.</param>
        /// <returns><b>true</b> if the point specified by the <paramref name="x"/> and <paramref name="y"/> parameters falls intto the symbol area, otherwise, <b>false</b>.</returns>
        /// <exception cref="DraneVioException"><paramref name="area"/> is not an instance of <see cref="LinearRing"/>, <see cref="Polygon"/> or <see cref="Ellipse"/>.</exception>
        public override bool IsPointInSymbol(DraneVio.Geometries.IGeometry area, CoordinatesTransform ct, int x, int y)
        {
            // The test point is in image pixels, so it is converted to region coordinates before
            // being compared with the geometry.
            double rX = ct.TransformToRegionX(x);
            double rY = ct.TransformToRegionY(y);
            if (area is LinearRing)
                return (area as LinearRing).IsPointInEnclosedArea(rX, rY);
            else if (area is Polygon)
                return (area as Polygon).IsPointInPolygon(rX, rY);
            else if (area is Ellipse)
                return (area as Ellipse).IsPointInRegion(rX,rY);
            else throw new DraneVioException("area parameter must be LinearRing, Polygon or ellipse");
        }
    }
    /// <summary>
    /// Defines a symbol to represent an area using multiple symbols.
    /// </summary>
    [Serializable]
    public class SymbolAreaStack : SymbolArea
    {
        /// <summary>
        /// Child symbols are drawn in list order, so later entries paint over earlier ones.
        /// </summary>
        private List<SymbolArea> symbols = new List<SymbolArea>();
        /// <summary>
        /// Inits a new instance of the <see cref="SymbolAreaStack"/> class.
        /// </summary>
        public SymbolAreaStack()
        {
        }
        /// <summary>
        /// Gets or sets the alpha transparency level (0-255) of the symbol.Implements <see cref="ISymbol.Alpha"/> interface property.
        /// </summary>
        /// <exception cref="ArgumentException">Value is less than 0 or greater than 255.</exception>
        public override short Alpha
        {
            get
            {
                return base.Alpha;
            }
            set
            {
                // The range is checked before anything is stored, so an invalid value changes
                // neither this symbol nor its children.
                if (value < 0 || value > 255) throw new ArgumentException("Value must be between 0 and 255");
                base.Alpha = value;
                // The alpha is pushed to every child, including locked ones.
                foreach (Symbol symb in this.symbols)
                {
                    symb.Alpha = base.Alpha;
                }
            }
        }
        /// <summary>
        /// Gets or sets symbols collection to stack.
        /// </summary>
        public List<SymbolArea> Symbols
        {
            get { return this.symbols; }
            // The setter stores the list that is passed in without copying it.
            set { this.symbols = value; }
        }
        /// <summary>
        /// Draws the symbol to a specified <see cref="Graphics"/> object.
        /// </summary>
        /// <param name="graphics">A <see cref="Graphics"/> object to which the symbol must be draw.</param>
        /// <param name="geometry">The area geometry (must be a <see cref="LinearRing"/>, a <see cref="Polygon"/> or a <see cref="Ellipse"/>).</param>
        /// <param name="ct">A <see cref="CoordinatesTransform"/> object used to project geometry on the target <see cref="Graphics"/>.</param>
        /// <exception cref="ArgumentException"><paramref name="geometry"/> is not an instance of <see cref="LinearRing"/>, <see cref="Polygon"/> or <see cref="Ellipse"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="graphics"/> or <paramref name="geometry"/> are null.</exception>
        public override void Draw(Graphics graphics, object geometry, CoordinatesTransform ct)
        {
            // The stack draws only its children and never uses its own pen or brush.
            foreach (ISymbol symb in this.symbols)
            {
                symb.Draw(graphics, geometry, ct);
            }
        }
        /// <summary>
        /// Determines whether the specified point falls into the symbol area (into the area described by <paramref name="area"/> parameter). This method is usually called in hit test operations.
        /// </summary>
        /// <param name="area">The geometry object describing the area (must be a <see cref="LinearRing"/>, a <see cref="Polygon"/> or a <see cref="Ellipse"/>).</param>
        /// <param name="ct">A <see cref="CoordinatesTransform"/> object used to perform the coordinates transformation.</param>
        /// <param name="x">The x-coordinate of the test point.</param>
        /// <param name="y">The y-coordinate of the test point.</param>
        /// <returns><b>true</b> if the point specified by the <paramref name="x"/> and <paramref name="y"/> parameters falls into the symbol area, otherwise, <b>false</b>.</returns>
        public override bool IsPointInSymbol(IGeometry area, CoordinatesTransform ct, int x, int y)
        {
            // A hit on any child counts as a hit; the search stops at the first child that reports
            // one.
            foreach (ISymbol symb in this.symbols)
            {
                if (symb.IsPointInSymbol(area, ct, x, y)) return true;
            }
            return false;
        }
        /// <summary>
        /// Gets or sets <see cref="Pen"/> used to draw the area contour. Implements <see cref="IDrawPen.DrawPen"/> interface property.
        /// </summary>
        public override Pen DrawPen
        {
            get
            {
                // Reads from the first unlocked child only. With no unlocked child, the result is
                // null.
                foreach (SymbolArea symb in this.symbols)
                {
                    if (!symb.Locked)
                        return symb.DrawPen;
                }
                return null;
            }
            set
            {
                // Each unlocked child gets its own clone, because every child disposes its pen
                // when that pen is replaced or when the child is disposed. The passed-in pen stays
                // with the caller; null takes each unlocked child's pen away.
                foreach (SymbolArea symb in this.symbols)
                {
                    if (!symb.Locked)
                        symb.DrawPen = value == null ? null : value.Clone() as Pen;
                }
            }
        }
        /// <summary>
        /// Gets or sets the color of the area contour <see cref="Pen"/> as a <see cref="Color"/> structure. Implements <see cref="IDrawPen.PenColor"/> interface property.
        /// </summary>
        public override Color PenColor
        {
            get
            {
                // The color is read from the first unlocked child's pen.
                Pen symbPen = this.DrawPen;
                if (symbPen == null) return Color.Empty;
                if (symbPen.Brush is SolidBrush) 
                    return (symbPen.Brush as SolidBrush).Color;
                if (symbPen.Brush is HatchBrush)
                    return (symbPen.Brush as HatchBrush).ForegroundColor;
                return Color.Empty;
            }
            set
            {
                // Locked children keep their own colors.
                foreach (SymbolArea symb in this.symbols)
                {
                    if (!symb.Locked)
                        symb.PenColor = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the width of the area contour <see cref="Pen"/>. Implements <see cref="IDrawPen.PenWidth"/> interface property.
        /// </summary>
        public override float PenWidth
        {
            get
            {
                Pen symbPen=this.DrawPen;
                if (symbPen != null) return symbPen.Width;
                return 0f;
            }
            set
            {
                foreach (SymbolArea symb in this.symbols)
                {
                    if (!symb.Locked)
                        symb.PenWidth = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the <see cref="Brush"/> to use to fill the area. Implements <see cref="IDrawBrush.DrawBrush"/> interface property.
        /// </summary>
        public override Brush DrawBrush
        {
            get
            {
                // Reads from the first unlocked child only. With no unlocked child, the result is
                // null and the color getters below return Color.Empty.
                foreach (SymbolArea symb in this.symbols)
                    if (!symb.Locked)
                        return symb.DrawBrush;
                return null;
            }
            set
            {
                // Each unlocked child gets its own clone of the brush, for the same ownership
                // reason as with DrawPen, or null.
                foreach (SymbolArea symb in this.symbols)
                    if (!symb.Locked)
                        symb.DrawBrush = value == null ? null : value.Clone() as Brush;
            }
        }
        /// <summary>
        /// Gets or sets the area brush color as a <see cref="Color"/> structure. Implements <see cref="IDrawBrush.DrawBrush"/> interface property.
        /// </summary>
        public override Color BrushColor
        {
            get
            {
                Brush b = this.DrawBrush;
                if (b is SolidBrush) 
                    return (b as SolidBrush).Color;
                if (b is HatchBrush) 
                    return (b as HatchBrush).ForegroundColor;
                if (b is LinearGradientBrush) 
                    return (b as LinearGradientBrush).LinearColors[0];
                return Color.Empty;
            }
            set
            {
                foreach (SymbolArea symb in this.symbols)
                    if (!symb.Locked)
                        symb.BrushColor = value;
            }
        }
        /// <summary>
        /// Gets or sets the area brush background <see cref="Color"/> structure. Implements <see cref="IDrawBrush.DrawBrush"/> interface property.
        /// </summary>
        public override Color BrushBackgroundColor
        {
            get
            {
                Brush brush = this.DrawBrush;
                if (brush is SolidBrush) 
                    return Color.Empty;
                if (brush is HatchBrush) 
                    return (brush as HatchBrush).BackgroundColor;
                if (brush is LinearGradientBrush) 
                    return (brush as LinearGradientBrush).LinearColors[1];
                return Color.Empty;
            }
            set
            {
                foreach (SymbolArea symb in this.symbols)
                    if (!symb.Locked)
                        symb.BrushBackgroundColor = value;
            }
        }
        /// <summary>
        /// Creates a copy of the <see cref="SymbolAreaStack"/>. Implements <see cref="ISymbol.Clone"/> interface method.
        /// </summary>
        /// <returns>A copy of the <see cref="SymbolAreaStack"/>.</returns>
        public override object Clone()
        {
            // A new list is made and filled with clones of each child, so the copy and the
            // original never share child symbols or their GDI objects.
            SymbolAreaStack symb = this.MemberwiseClone() as SymbolAreaStack;
            symb.symbols = new List<SymbolArea>();
            SymbolArea s;
            foreach (SymbolArea s2 in this.symbols)
            {
                s = s2.Clone() as SymbolArea;
                symb.symbols.Add(s);
            }
            return symb;
        }
        /// <summary>
        /// Releases all resources used by the <see cref="SymbolAreaStack"/>. Implements <see cref="IDisposable.Dispose()"/> interface method.
        /// </summary>
        public override void Dispose()
        {
            // Only the children are disposed; this stack's own pen and brush wrappers from
            // SymbolArea are not released here.
            foreach (SymbolArea symb in this.symbols)
            {
                symb.Dispose();
            }
        }
    }
}
