using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using DraneVio.Geometries;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Represents symbol that consists of multiple text symbols.
	/// </summary>
    [Serializable]
    public class SymbolTextStack : SymbolText
    {
        private List<SymbolText> symbols = new List<SymbolText>();

        public SymbolTextStack()
        {
        }

        /// <summary>
        /// Gets or sets alpha channel value.
        /// </summary>
        public override short Alpha
        {
            get
            {
                return base.Alpha;
            }
            set
            {
                // Alpha is limited to the byte range 0–255. The value is checked before any child
                // symbol is changed.
                if (value < 0 || value > 255)
                    throw new ArgumentException("Value must be between 0 and 255");

                base.Alpha = value;

                foreach (Symbol tmpSymbol in symbols)
                {
                    // Every child gets the alpha, locked ones included, unlike font, offset and
                    // brush settings.
                    tmpSymbol.Alpha = base.Alpha;
                }
            }
        }

        /// <summary>
        /// Gets or sets symbols.
        /// </summary>
        public List<SymbolText> Symbols
        {
            get { return symbols; }
            set { symbols = value; }
        }

        /// <summary>
        /// Draws symbol.
        /// </summary>
        /// <param name="graphics">Graphics.</param>
        /// <param name="geometry">Geometry to draw.</param>
        /// <param name="ct">Coordinates transformation.</param>
        public override void Draw(Graphics graphics, object geometry, CoordinatesTransform ct)
        {
            // Children are drawn in list order, so later labels paint over earlier ones.
            foreach (ISymbol tmpSymbol in symbols)
            {
                tmpSymbol.Draw(graphics, geometry, ct);
            }
        }

        /// <summary>
        /// Returns whether specified point is in symbol.
        /// </summary>
        /// <param name="point">Geometry.</param>
        /// <param name="ct">Coordinates transformation.</param>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <returns>True if point is in symbol and false if it is outside the symbol.</returns>
        public override bool IsPointInSymbol(IGeometry point, CoordinatesTransform ct, int x, int y)
        {
            foreach (ISymbol tmpSymbol in symbols)
            {
                // The first child that reports a hit ends the search. An empty stack never hits.
                if (tmpSymbol.IsPointInSymbol(point, ct, x, y))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets or sets font.
        /// </summary>
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                foreach (SymbolText tmpText in symbols)
                {
                    // Locked children keep their own font. The stack's own font is stored even
                    // when every child is locked.
                    if (!tmpText.Locked)
                        tmpText.Font = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets X offset of text.
        /// </summary>
        public override float OffsetX
        {
            get { return base.OffsetX; }
            set
            {
                base.OffsetX = value;
                foreach (SymbolText tmpText in symbols)
                {
                    if (!tmpText.Locked)
                        tmpText.OffsetX = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets Y offset of text.
        /// </summary>
        public override float OffsetY
        {
            get { return base.OffsetY; }
            set
            {
                base.OffsetY = value;
                foreach (SymbolText tmpText in symbols)
                {
                    if (!tmpText.Locked)
                        tmpText.OffsetY = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets brush for font drawing.
        /// </summary>
        public override Brush DrawBrush
        {
            get
            {
                // The stack has no brush of its own. It reports the first unlocked child's brush,
                // or null when all children are locked or the list is empty.
                foreach (SymbolText tmpText in symbols)
                {
                    if (!tmpText.Locked)
                        return tmpText.DrawBrush;
                }
                return null;
            }
            set
            {
                foreach (SymbolText tmpText in symbols)
                {
                    // Each unlocked child gets its own clone, so disposing one child does not
                    // dispose the brush of the others. A null value throws here if any child is
                    // unlocked.
                    if (!tmpText.Locked)
                        tmpText.DrawBrush = value.Clone() as Brush;
                }
            }
        }

        /// <summary>
        /// Gets or sets brush color.
        /// </summary>
        public override Color BrushColor
        {
            get
            {
                // Gradient brushes give Color.Empty here, unlike the base getter, which returns
                // their start colour.
                Brush brsh = this.DrawBrush;
                if (brsh is SolidBrush)
                    return ((SolidBrush)brsh).Color;
                if (brsh is HatchBrush)
                    return ((HatchBrush)brsh).ForegroundColor;
                return Color.Empty;
            }
            set
            {
                foreach (SymbolText tmpText in symbols)
                {
                    if (!tmpText.Locked)
                        tmpText.BrushColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets brush background color.
        /// </summary>
        public override Color BrushBackgroundColor
        {
            get 
            {
                Brush brsh = this.DrawBrush;
                if (brsh is SolidBrush)
                    return Color.Empty;
                HatchBrush hatchBrush = brsh as HatchBrush;
                if (hatchBrush != null)
                    return hatchBrush.BackgroundColor;
                LinearGradientBrush gradientBrush = brsh as LinearGradientBrush;
                if (gradientBrush != null)
                    return gradientBrush.LinearColors[1];
                return Color.Empty;
            }
            set
            {
                foreach (SymbolText tmpText in symbols)
                {
                    if (!tmpText.Locked)
                        tmpText.BrushBackgroundColor = value;
                }
            }
        }

        /// <summary>
        /// Clones symbol.
        /// </summary>
        /// <returns>Clone of the symbol.</returns>
        public override object Clone()
        {
            SymbolTextStack symbol = this.MemberwiseClone() as SymbolTextStack;
            // The children are deep-cloned into a new list, so the clone and the original share no
            // child symbols.
            symbol.symbols = new List<SymbolText>();
            foreach (SymbolText tmpSymbol in symbols)
            {
                SymbolText tmp = tmpSymbol.Clone() as SymbolText;
                symbol.symbols.Add(tmp);
            }
            return symbol;
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public override void Dispose()
        {
            // Only the children are disposed. The base brush and font are not released here.
            foreach (SymbolText tmpSymbol in symbols)
            {
                tmpSymbol.Dispose();
            }
        }
    }
}
