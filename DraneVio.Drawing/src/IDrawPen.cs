using System.Drawing;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Represents interface class that uses pen for drawing.
	/// </summary>
	public interface IDrawPen
	{
		/// <summary>
		/// Gets or sets pen for drawing.
		/// </summary>
		Pen DrawPen { get; set; }

		/// <summary>
		/// Gets or sets color of pen.
		/// </summary>
		Color PenColor { get; set; }

		/// <summary>
		/// Gets or sets width of pen.
		/// </summary>
		float PenWidth { get; set; }
	}
}
