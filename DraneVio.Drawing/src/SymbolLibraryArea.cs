using System.Drawing.Drawing2D;

namespace DraneVio.Drawing {
	/// <summary>
	/// Library of <see cref="T:SymbolLibraryItem"/>s for <see cref="DraneVio.Geometries.PolygonCollection"/>s
	/// </summary>
    static public class SymbolLibraryArea {
        /// <summary>
        /// Passed by reference to every lookup. All three properties share this one counter, and
        /// each access may change it.
        /// </summary>
        static int i = 0;
		/// <summary>
		/// <see cref="T:SymbolLibraryItem"/> for displaying land areas
		/// </summary>
        public static SymbolLibraryItem Land { get { return SymbolLibrary.GetSymbolArea(20000, ref i); } }
        /// <summary>
        /// <see cref="T:SymbolLibraryItem"/> for displaying water areas
        /// </summary>
        public static SymbolLibraryItem Water { get { return SymbolLibrary.GetSymbolArea(20001, ref i); } }
        /// <summary>
        /// <see cref="T:SymbolLibraryItem"/> for displaying woods areas
        /// </summary>
        public static SymbolLibraryItem Woods { get { return SymbolLibrary.GetSymbolArea(20002, ref i); } }
    }
}
