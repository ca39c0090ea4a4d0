/*
 * Names the kinds of brush the drawing code can tell apart, from no brush to gradients.
 */
using System.Drawing;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Defines brush types.
	/// </summary>
    internal enum BrushType
    {
        NullBrush,
        CustomBrush,
        SolidBrush,
        HatchBrush,
        TextureBrush,
        LinearGradientBrush
    }
}
