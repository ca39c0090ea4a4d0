/*
 * Base for text symbols: keeps the text, font, offsets and a brush held inside a
 * SerializableBrush, and exposes the brush colors by brush type. Solid brushes are recolored in
 * place, while hatch and gradient brushes are rebuilt with the changed color. The rebuilt brush is
 * assigned back through DrawBrush, a virtual property a subclass can reroute. Clone copies the
 * brush wrapper and font so the copy can be disposed apart from the original, and Dispose releases
 * both.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Represents base class for symbol that draws text.
	/// </summary>
    [Serializable]
    public abstract class SymbolText : Symbol, IDrawBrush
    {
        /// <summary>
        /// The brush lives only in this wrapper, which DrawBrush reads and writes; protected so
        /// subclass Clone methods can replace it with a copy.
        /// </summary>
        protected SerializableBrush serializableBrush = new SerializableBrush();
        private string text;
        private Font font;
        private float offsetX;
        private float offsetY;

        /// <summary>
        /// Text and font start null and the offsets at 0.
        /// </summary>
        public SymbolText()
        {
        }

        /// <summary>
        /// Gets or sets text string.
        /// </summary>
        public virtual string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Gets or sets font.
        /// </summary>
        public virtual Font Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>
        /// Gets or sets X offset of text.
        /// </summary>
        public virtual float OffsetX
        {
            get { return offsetX; }
            set { offsetX = value; }
        }

        /// <summary>
        /// Gets or sets Y offset of text.
        /// </summary>
        public virtual float OffsetY
        {
            get { return offsetY; }
            set { offsetY = value; }
        }

        /// <summary>
        /// Gets or sets brush for font drawing.
        /// </summary>
        public virtual Brush DrawBrush
        {
            get { return serializableBrush.Brush; }
            set { serializableBrush.Brush = value; }
        }

        /// <summary>
        /// Gets or sets brush color.
        /// </summary>
        public virtual Color BrushColor
        {
            get
            {
                // Reports the first color of the brush: the solid color, the hatch foreground or
                // the gradient start; other brush types and a null brush give Color.Empty.
                SolidBrush solidBrush = DrawBrush as SolidBrush;
                if (solidBrush != null)
                    return solidBrush.Color;

                HatchBrush hatchBrush = DrawBrush as HatchBrush;
                if (hatchBrush != null)
                    return hatchBrush.ForegroundColor;

                LinearGradientBrush gradientBrush = DrawBrush as LinearGradientBrush;
                if (gradientBrush != null)
                    return gradientBrush.LinearColors[0];

                return Color.Empty;
            }
            set
            {
                SolidBrush solidBrush = DrawBrush as SolidBrush;
                if (solidBrush != null)
                {
                    // The shared Brushes.Transparent instance is skipped, as recoloring it would
                    // change every user of that brush; the return keeps the type checks below from
                    // running.
                    if (!solidBrush.Equals(Brushes.Transparent))
                    {
                        solidBrush.Color = value;
                    }
                    return;
                }

                HatchBrush hatchBrush = DrawBrush as HatchBrush;
                if (hatchBrush != null)
                {
                    // Hatch colors can't be set, so a new brush with the old style and background
                    // is assigned, and the old one is disposed only after its values were read.
                    this.DrawBrush = new HatchBrush(hatchBrush.HatchStyle, value, hatchBrush.BackgroundColor);
                    hatchBrush.Dispose();
                    return;
                }

                LinearGradientBrush gradientBrush = DrawBrush as LinearGradientBrush;
                if (gradientBrush != null)
                {
                    // Rebuilt on the old rectangle with the new start color, the old end color and
                    // an angle of 0 degrees; other brush types are left unchanged.
                    this.DrawBrush = new LinearGradientBrush(gradientBrush.Rectangle, value,
                        gradientBrush.LinearColors[1], 0f);
                    return;
                }
            }
        }

        /// <summary>
        /// Gets or sets brush background color.
        /// </summary>
        public virtual Color BrushBackgroundColor
        {
            get
            {
                // A solid brush has no second color, so it reports Color.Empty like unknown types.
                SolidBrush solidBrush = DrawBrush as SolidBrush;
                if (solidBrush != null)
                    return Color.Empty;

                HatchBrush hatchBrush = DrawBrush as HatchBrush;
                if (hatchBrush != null)
                    return hatchBrush.BackgroundColor;

                LinearGradientBrush gradientBrush = DrawBrush as LinearGradientBrush;
                if (gradientBrush != null)
                    return gradientBrush.LinearColors[1];

                return Color.Empty;
            }
            set
            {
                Brush srcBrush = DrawBrush;
                SolidBrush solidBrush = DrawBrush as SolidBrush;
                // Likewise, a solid brush ignores a background color.
                if (solidBrush != null)
                    return;

                HatchBrush hatchBrush = DrawBrush as HatchBrush;
                if (hatchBrush != null)
                {
                    this.DrawBrush = new HatchBrush(hatchBrush.HatchStyle, hatchBrush.ForegroundColor, value);
                    hatchBrush.Dispose();
                    return;
                }

                LinearGradientBrush gradientBrush = DrawBrush as LinearGradientBrush;
                if (gradientBrush != null)
                {
                    // Keeps the start color and replaces the end color.
                    this.DrawBrush = new LinearGradientBrush(gradientBrush.Rectangle,
                        gradientBrush.LinearColors[0], value, 0f);
                    return;
                }
            }
        }

        /// <summary>
        /// Clones symbol.
        /// </summary>
        /// <returns>Clone of the symbol.</returns>
        public override object Clone()
        {
            // MemberwiseClone shares references, so the brush wrapper and a non-null font are
            // replaced with copies; the text string can stay shared.
            SymbolText symbol = this.MemberwiseClone() as SymbolText;
            symbol.serializableBrush = serializableBrush.Clone() as SerializableBrush;
            if (this.Font != null)
                symbol.Font = Font.Clone() as Font;
            return symbol;
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public override void Dispose()
        {
            serializableBrush.Dispose();

            // The font field is cleared so Font then returns null and a second Dispose skips it.
            if (font != null)
                font.Dispose();
            font = null;
        }
    }
}
