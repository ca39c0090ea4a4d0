using System.Drawing;

using DraneVio.Geometries;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Represents basic interface class for all symbols.
	/// </summary>
	public interface ISymbol : System.ICloneable
	{
		/// <summary>
		/// Draws symbol.
		/// </summary>
		/// <param name="graphics">Graphics.</param>
		/// <param name="geometry">Geometry to draw.</param>
		/// <param name="ct">Coordinates transformation.</param>
		void Draw(Graphics graphics, object geometry, CoordinatesTransform ct);

		/// <summary>
		/// Returns whether specified point is in symbol.
		/// </summary>
		/// <param name="geometry">Geometry.</param>
		/// <param name="ct">Coordinates transformation.</param>
		/// <param name="x">X coordinate.</param>
		/// <param name="y">Y coordinate.</param>
		/// <returns>True if point is in symbol and false if it is outside the symbol.</returns>
		bool IsPointInSymbol(IGeometry geometry, CoordinatesTransform ct, int x, int y);
	}



}
