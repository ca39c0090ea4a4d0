using System;
using System.Collections.Generic;
using System.Drawing;

using DraneVio.Geometries;

namespace DraneVio.Drawing
{
    /// <summary>
    /// Defines a symbol that stacks several symbols.
    /// </summary>
    [Serializable]
    public class SymbolStack : Symbol
    {
        /// <summary>
        /// Stays null until the Symbols property is read or set.
        /// </summary>
        private List<ISymbol> symbols;
        /// <summary>
        /// Inits a new instance of the <see cref="SymbolStack"/> class.
        /// </summary>
        public SymbolStack()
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
                foreach (Symbol symb in this.symbols)
                {
                    symb.Alpha = base.Alpha;
                }
            }
        }
        /// <summary>
        /// Gets or sets symbols collection to stack.
        /// </summary>
        public List<ISymbol> Symbols
        {
            get
            {
                // The list is created on the first read, so the Symbols property never returns
                // null unless null was assigned to it.
                if (this.symbols == null) this.symbols = new List<ISymbol>();
                return this.symbols;
            }
            set { this.symbols = value; }
        }
        /// <summary>
        /// Draws the symbol to a specified <see cref="Graphics"/> object. Implements <see cref="ISymbol.Draw"/> interface method.
        /// </summary>
        /// <param name="graphics">A <see cref="Graphics"/> object to which the symbol must be draw.</param>
        /// <param name="geometry">The geometry of the symbol.</param>
        /// <param name="ct">A <see cref="CoordinatesTransform"/> object used to project geometry on the target <see cref="Graphics"/>.</param>
        public override void Draw(Graphics graphics, object geometry, CoordinatesTransform ct)
        {
            // Iterates the field rather than the Symbols property, so no list is created here.
            // Children are drawn in list order, with later ones painting over earlier ones.
            if (this.symbols == null) return;
            foreach (ISymbol symb in this.symbols)
            {
                symb.Draw(graphics, geometry, ct);
            }
        }
        /// <summary>
        /// Determines whether the specified point falls into the symbol area (into the area described by <paramref name="geometry"/> parameter). This method is usually called in hit test operations.
        /// </summary>
        /// <param name="geometry">The geometry of the symbol.</param>
        /// <param name="ct">A <see cref="CoordinatesTransform"/> object that specifies the coordinates transformation.</param>
        /// <param name="x">The x-coordinate of the test point.</param>
        /// <param name="y">The y-coordinate of the test point.</param>
        /// <returns><b>true</b> if the point specified by the <paramref name="x"/> and <paramref name="y"/> parameters falls into the symbol geometry, otherwise, <b>false</b>.</returns>
        public override bool IsPointInSymbol(IGeometry geometry, CoordinatesTransform ct, int x, int y)
        {
            // A hit on any child counts as a hit.
            foreach (ISymbol symb in this.symbols)
            {
                if (symb.IsPointInSymbol(geometry, ct, x, y)) return true;
            }
            return false;
        }
        /// <summary>
        /// Creates a copy of the <see cref="SymbolStack"/>. Implements <see cref="ISymbol.Clone"/> interface method.
        /// </summary>
        /// <returns>A copy of the <see cref="SymbolStack"/>.</returns>
        public override object Clone()
        {
            // Children are cloned one by one, so the copy owns separate instances. Each entry is
            // cast to Symbol, so every entry must derive from Symbol.
            SymbolStack symb = this.MemberwiseClone() as SymbolStack;
            symb.symbols = new List<ISymbol>();
            foreach (Symbol s2 in this.symbols)
            {
                symb.symbols.Add(s2.Clone() as ISymbol);
            }
            return symb;
        }
        /// <summary>
        /// Releases all resources used by the <see cref="SymbolStack"/>. Implements <see cref="IDisposable.Dispose()"/> interface method.
        /// </summary>
        public override void Dispose()
        {
            // Every entry is disposed through IDisposable.
            foreach (IDisposable obj in this.symbols)
            {
                obj.Dispose();
            }
        }
    }
}
