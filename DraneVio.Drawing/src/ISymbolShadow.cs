using DraneVio.Geometries;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Represents interface for symbol that draw shadow.
	/// </summary>
	public interface ISymbolShadow
	{
		/// <summary>
		/// Draws shadow.
		/// </summary>
		/// <param name="graphics">Graphics.</param>
		/// <param name="geometry">Geometry to draw.</param>
		/// <param name="ct">Coordinates transformation.</param>
		void DrawShadow( System.Drawing.Graphics graphics,
			object geometry, CoordinatesTransform ct );

		/// <summary>
		/// Gets or sets whether to draw shadow when call Draw method.
		/// </summary>
		bool UseShadowWithDraw { get; set; }
	}
}
