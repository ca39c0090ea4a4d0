using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;

using DraneVio.Geometries;

namespace DraneVio.Drawing
{
    /// <summary>
    /// Defines the basic specification of a Line symbol entity. Inherits from <see cref="Symbol"/> and implements <see cref="IDrawPen"/> interface.
    /// </summary>
    [Serializable]
    public abstract class SymbolLine: Symbol, IDrawPen
    {
        /// <summary>
        /// The serializable pen object.
        /// </summary>
        protected SerializablePen serializablePen = new SerializablePen();
        /// <summary>
        /// Inits a new instance of the <see cref="SymbolLine"/> class.
        /// </summary>
        public SymbolLine()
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
                // The previous pen is disposed before the new one is stored, so a caller that kept
                // a reference to the old pen must not use it after this set.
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
                // With no pen set, Color.Empty is returned; pens drawn with other brush types also
                // report Color.Empty.
                if (this.DrawPen == null) return Color.Empty;
                if (this.DrawPen.Brush is SolidBrush)
                    return (this.DrawPen.Brush as SolidBrush).Color;
                if (this.DrawPen.Brush is HatchBrush)
                    return (this.DrawPen.Brush as HatchBrush).ForegroundColor;
                return Color.Empty;
            }
            set
            {
                // Pens.Transparent is a shared system pen and is never modified.
                if (this.DrawPen == null || this.DrawPen.Equals(Pens.Transparent)) return;
                if (this.DrawPen.Brush is HatchBrush)
                {
                    HatchBrush oldHatchBrush = this.DrawPen.Brush as HatchBrush;
                    // A HatchBrush's colors cannot be changed in place, so a new pen keeps the
                    // hatch style and width. The old brush is disposed after the pen has been
                    // replaced.
                    this.DrawPen = new Pen(new HatchBrush(oldHatchBrush.HatchStyle, value, Color.Empty), this.DrawPen.Width);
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
        /// Creates a copy of the <see cref="SymbolLine"/>. Implements <see cref="ISymbol.Clone"/> interface method.
        /// </summary>
        /// <returns>A copy of the <see cref="SymbolLine"/>.</returns>
        public override object Clone()
        {
            // The pen wrapper is replaced with a clone so that the copy and the original never
            // dispose each other's pen.
            SymbolLine symb = this.MemberwiseClone() as SymbolLine;
            symb.serializablePen = this.serializablePen.Clone() as SerializablePen;
            return symb;
        }
        /// <summary>
        /// Releases all resources used by the <see cref="SymbolLine"/>. Implements <see cref="IDisposable.Dispose()"/> interface.
        /// </summary>
        public override void Dispose()
        {
            this.serializablePen.Dispose();
        }
    }
    /// <summary>
    /// Defines a symbol to represent a line using multiple symbols.
    /// </summary>
    [Serializable]
    public class SymbolLineStack : SymbolLine
    {
        private List<SymbolLine> symbols = new List<SymbolLine>();
        /// <summary>
        /// Inits a new instance of the <see cref="SymbolLineStack"/> class.
        /// </summary>
        public SymbolLineStack()
        {
        }
        /// <summary>
        /// Gets or sets the alpha transparency level (0-255) of the symbol. Implements <see cref="ISymbol.Alpha"/> interface property.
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
        public List<SymbolLine> Symbols
        {
            get { return this.symbols; }
            set { this.symbols = value; }
        }
        /// <summary>
        /// Draws the symbol to a specified <see cref="Graphics"/> object. Implements <see cref="ISymbol.Draw"/> interface method.
        /// </summary>
        /// <param name="graphics">A <see cref="Graphics"/> object to which the symbol must be draw.</param>
        /// <param name="geometry">The geometry to draw</param>
        /// <param name="ct">A <see cref="CoordinatesTransform"/> object used to project geometry on the target <see cref="Graphics"/>.</param>
        public override void Draw(Graphics graphics, object geometry, CoordinatesTransform ct)
        {
            // Children are drawn in list order, so later lines paint over earlier ones, for
            // example a thin center line drawn over a wider casing.
            foreach (ISymbol symb in this.symbols)
            {
                symb.Draw(graphics, geometry, ct);
            }
        }
        /// <summary>
        /// Determines whether the specified point falls into the symbol line (into the line described by <paramref name="line"/> parameter). This method is usually called in hit test operations.
        /// </summary>
        /// <param name="line">The geometry of the line.</param>
        /// <param name="ct">A <see cref="CoordinatesTransform"/> object used to perform the coordinates transformation.</param>
        /// <param name="x">The x-coordinate of the test point.</param>
        /// <param name="y">The y-coordinate of the test point.</param>
        /// <returns><b>true</b> if the point specified by the <paramref name="x"/> and <paramref name="y"/> parameters falls into the symbol geometry, otherwise, <b>false</b>.</returns>
        public override bool IsPointInSymbol(IGeometry line, CoordinatesTransform ct, int x, int y)
        {
            foreach (ISymbol symb in this.symbols)
            {
                // A hit on any child counts as a hit.
                if (symb.IsPointInSymbol(line, ct, x, y)) return true;
            }
            return false;
        }
        /// <summary>
        /// Gets or sets <see cref="Pen"/> used to draw the line contour. Implements <see cref="IDrawPen.DrawPen"/> interface property.
        /// </summary>
        public override Pen DrawPen
        {
            get
            {
                // Reads from the first unlocked child only; with no unlocked child, the result is
                // null.
                foreach (SymbolLine symb in this.symbols)
                {
                    if (!symb.Locked)
                        return symb.DrawPen;
                }
                return null;
            }
            set
            {
                // Unlike the area stack, the stack's own pen is also replaced. It stores the
                // passed-in pen itself, while each unlocked child receives its own clone.
                base.DrawPen = value;
                foreach (SymbolLine symb in this.symbols)
                {
                    if (!symb.Locked)
                        symb.DrawPen = value.Clone() as Pen;
                }
            }
        }
        /// <summary>
        /// Gets or sets the color of the line contour <see cref="Pen"/> as a <see cref="Color"/> structure. Implements <see cref="IDrawPen.PenColor"/> interface property.
        /// </summary>
        public override Color PenColor
        {
            get
            {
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
                foreach (SymbolLine symb in this.symbols)
                {
                    if (!symb.Locked)
                        symb.PenColor = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the width of the line contour <see cref="Pen"/>. Implements <see cref="IDrawPen.PenWidth"/> interface property.
        /// </summary>
        public override float PenWidth
        {
            get
            {
                Pen symbPen = this.DrawPen;
                if (symbPen != null) return symbPen.Width;
                return 0f;
            }
            set
            {
                foreach (SymbolLine symb in this.symbols)
                {
                    if (!symb.Locked)
                        symb.PenWidth = value;
                }
            }
        }
        /// <summary>
        /// Creates a copy of the <see cref="SymbolLineStack"/>. Implements <see cref="ISymbol.Clone"/> interface method.
        /// </summary>
        /// <returns>A copy of the <see cref="SymbolLineStack"/>.</returns>
        public override object Clone()
        {
            // Children are cloned one by one into a new list. The stack's own pen wrapper is still
            // shared with the original, because SymbolLine.Clone is not called here.
            SymbolLineStack symb = this.MemberwiseClone() as SymbolLineStack;
            symb.symbols = new List<SymbolLine>();
            SymbolLine s;
            foreach (SymbolLine s2 in this.symbols)
            {
                s = s2.Clone() as SymbolLine;
                symb.symbols.Add(s);
            }
            return symb;
        }
        /// <summary>
        /// Releases all resources used by the <see cref="SymbolLineStack"/>. Implements <see cref="IDisposable.Dispose()"/> interface method.
        /// </summary>
        public override void Dispose()
        {
            // Only the children are disposed; the stack's own pen, set through DrawPen, is not
            // released here.
            foreach (SymbolLine symb in this.symbols)
            {
                symb.Dispose();
            }
        }
    }
}
