using System.Drawing;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Provides colors from integer or floating point range.
	/// </summary>
	public interface IColorsProvider
	{
		/// <summary>
		/// Gets color from integer range.
		/// </summary>
		/// <param name="index">Index of color. Zero based.</param>
		/// <returns>Color.</returns>
		Color GetColor(int index);

		/// <summary>
		/// Gets color from floating point range.
		/// </summary>
		/// <param name="index">Index of color. Zero based.</param>
		/// <returns>Color.</returns>
		Color GetColor(double index);
	}
}
