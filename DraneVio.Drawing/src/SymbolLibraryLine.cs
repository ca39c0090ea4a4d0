using System;
namespace DraneVio.Drawing
{
    /// <summary>
    /// Symbol library for Line symbols
    /// </summary>
    /// <remarks><para>This class exposes public line symbols from <see cref="SymbolLibrary"/> by returning <see cref="SymbolLibraryItem"/> object.</para>
    ///<para>For more information, see <see cref="SymbolLibrary"/> class description.</para>
    /// </remarks>
	public static class SymbolLibraryLine
	{
        /// <summary>
        /// Shared by every getter below and passed by reference, so GetSymbolLine can write into
        /// it; nothing in this class reads the value it leaves behind.
        /// </summary>
        static int i = 0;
        /// <summary>
        /// Returns the thin line symbol
        /// </summary>
		public static SymbolLibraryItem Thin
		{
			get{
				// Line symbol ids sit in the range starting at 10000, the same start id that
				// SymbolLibraryEnumerator uses for SymbolLine.
				return SymbolLibrary.GetSymbolLine(10000,ref i);
			}
		}
        /// <summary>
        /// Returns the medium line symbol
        /// </summary>
		public static SymbolLibraryItem Medium
		{
			get{
				// Each access returns whatever GetSymbolLine produces for this id, and also
				// overwrites the shared field i.
				return SymbolLibrary.GetSymbolLine(10001,ref i);
			}
		}
        /// <summary>
        /// Returns the thick line symbol
        /// </summary>
		public static SymbolLibraryItem Thick
		{
			get{
				return SymbolLibrary.GetSymbolLine(10002,ref i);
			}
		}
        /// <summary>
        /// Returns the dashed line symbol
        /// </summary>
		public static SymbolLibraryItem Dash
		{
			get{
				// The ids are not consecutive; each property maps to a fixed id in the library.
				return SymbolLibrary.GetSymbolLine(10004,ref i);
			}
		}
        /// <summary>
        /// Returns the dotted line symbol
        /// </summary>
		public static SymbolLibraryItem Dot
		{
			get{
				return SymbolLibrary.GetSymbolLine(10007,ref i);
			}
		}
        /// <summary>
        /// Returns the dash-dot line symbol
        /// </summary>
		public static SymbolLibraryItem DashDot
		{
			get{
				return SymbolLibrary.GetSymbolLine(10010,ref i);
			}
		}
        /// <summary>
        /// Returns the dash-dot-dot line symbol
        /// </summary>
		public static SymbolLibraryItem DashDotDot
		{
			get{
				return SymbolLibrary.GetSymbolLine(10013,ref i);
			}
		}
        /// <summary>
        /// Returns the Expressway 1 line symbol
        /// </summary>
		public static SymbolLibraryItem Expressway1
		{
			get{
				// The Expressway symbols use ids 10019 and 10020.
				return SymbolLibrary.GetSymbolLine(10019,ref i);
			}
		}
        /// <summary>
        /// Returns the Expressway 2 line symbol
        /// </summary>
		public static SymbolLibraryItem Expressway2
		{
			get{
				return SymbolLibrary.GetSymbolLine(10020,ref i);
			}
		}
        /// <summary>
        /// Returns the Boundary line symbol
        /// </summary>
		public static SymbolLibraryItem Boundary
		{
			get{
				// Boundary uses id 10022.
				return SymbolLibrary.GetSymbolLine(10022,ref i);
			}
		}
        /// <summary>
        /// Returns the Double line symbol
        /// </summary>
		public static SymbolLibraryItem DoubleLine
		{
			get{
				// DoubleLine and TripleLine use the adjacent ids 10024 and 10025.
				return SymbolLibrary.GetSymbolLine(10024,ref i);
			}
		}
        /// <summary>
        /// Returns the Triple line symbol
        /// </summary>
		public static SymbolLibraryItem TripleLine
		{
			get{
				return SymbolLibrary.GetSymbolLine(10025,ref i);
			}
		}
        /// <summary>
        /// Returns the Railway line symbol
        /// </summary>
		public static SymbolLibraryItem Railway
		{
			get{
				// The railway and river symbols use ids 10026 through 10028.
				return SymbolLibrary.GetSymbolLine(10026,ref i);
			}
		}
        /// <summary>
        /// Returns the Railway multitrack line symbol
        /// </summary>
		public static SymbolLibraryItem RailwayMultitrack
		{
			get{
				return SymbolLibrary.GetSymbolLine(10027,ref i);
			}
		}
        /// <summary>
        /// Returns the river line symbol
        /// </summary>
		public static SymbolLibraryItem River
		{
			get{
				return SymbolLibrary.GetSymbolLine(10028,ref i);
			}
		}
	}
}
