using System.Drawing;

namespace DraneVio.Drawing
{
	/// <summary> 
	/// Represents class that uses brush for drawing.
	/// </summary>
	public interface IDrawBrush
	{
		/// <summary>
		/// Gets or sets brush for drawing.
		/// </summary>
		Brush DrawBrush { get; set; }

		/// <summary>
		/// Gets or sets color of brush.
		/// </summary>
		Color BrushColor { get; set;}

		/// <summary>
		/// Gets or sets background color of brush.
		/// </summary>
		Color BrushBackgroundColor { get; set; }
	}
}
