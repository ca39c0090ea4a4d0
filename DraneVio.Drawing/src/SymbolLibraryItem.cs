using System;

namespace DraneVio.Drawing
{
    /// <summary>
    /// Defines a symbol library item.
    /// </summary>
    /// <remarks><para>This class inherits from <see cref="Symbol"/> and implements <see cref="ISymbolCategorized"/> interface.</para>
    /// For more information, see the <see cref="Symbol"/> and <see cref="SymbolLibrary"/> class description.
    /// </remarks>
    [Serializable]
    public class SymbolLibraryItem : Symbol, ISymbolCategorized
    {
        private string category;
        /// <summary>
        /// The id determines the range the item belongs to: points start at 0, lines at 10000 and
        /// areas at 20000, as SymbolLibraryEnumerator shows.
        /// </summary>
        private int id;
        /// <summary>
        /// Gets the symbol identifier.
        /// </summary>
        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        /// <summary>
        /// Gets the symbol category. For example : Transport, Sport, animal, Leisure, etc.
        /// </summary>
        public string Category
        {
            get
            {
                return this.category;
            }
            set
            {
                this.category = value;
            }
        }
        /// <summary>
        /// Draws the symbol. This method cannot be called for the SymbolLibraryItem objects. It always throws an <see cref="InvalidOperationException"/>.
        /// </summary>
        public override void Draw(System.Drawing.Graphics graphics, object geometry, CoordinatesTransform ct)
        {
            // Library items only describe a symbol and cannot paint anything.
            throw new InvalidOperationException("Symbol from the symbol library cannot be drawn directly!");
        }
        /// <summary>
        /// Determines whether the specified point falls into the symbol area. This method cannot be called for the SymbolLibraryItem objects. It always throws an <see cref="InvalidOperationException"/>.
        /// </summary>
        public override bool IsPointInSymbol(DraneVio.Geometries.IGeometry geometry, CoordinatesTransform ct, int x, int y)
        {
            throw new InvalidOperationException("This method cannot be called for the SymbolLibraryItem objects!");
        }
        /// <summary>
        /// Not supported for <see cref="SymbolLibraryItem"/>. Implements <see cref="IDisposable"/> interface.
        /// </summary>
        public override void Dispose()
        {
        }
        /// <summary>
        /// Not supported for <see cref="SymbolLibraryItem"/>. Implements <see cref="ISymbol"/> interface.
        /// </summary>
        public override object Clone()
        {
            // A shallow copy is enough here because the only fields are an int and a string.
            return this.MemberwiseClone();
        }
    }
}
