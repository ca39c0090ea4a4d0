using System.Drawing;

using DraneVio.Content;
using DraneVio.Drawing;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Provides drawing of data.
	/// </summary>
	public interface IRenderer
	{
		/// <summary>
		/// Draws data using graphics and coordinates transformation.
		/// </summary>
		/// <param name="graphics">Graphics.</param>
		/// <param name="data">Data.</param>
		/// <param name="ct">Coordinates transformation.</param>
		void Draw(Graphics graphics, IData data, CoordinatesTransform ct);

		/// <summary>
		/// Returns whether renderer can render provided data.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <returns>True - data can be rendered, false - data can not be rendered.</returns>
		bool CanRender(IData data);
	}
}
