using System;
using System.Drawing;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Represents a simple symbol for point, that draws only one transformation point at a time.
	/// </summary>
	public partial class SymbolPointSimple : SymbolPoint
	{
        /// <summary>
        /// Adds the offset only; the angle parameter is ignored, so this matches the rotated
        /// variant at angle zero.
        /// </summary>
        internal void PointRotateTransformXY0(float x, float y, float offsetX, float offsetY, float angle, ref PointF retPoint)
        {
            retPoint.X = x + offsetX;
            retPoint.Y = y + offsetY;
        }

        /// <summary>
        /// Rotates (x, y) by angle radians about the origin, then adds the offset. For example x=1,
        /// y=0, angle=π/2 gives (offsetX, 1+offsetY).
        /// </summary>
        internal void PointRotateTransformXY1(float x, float y, float offsetX, float offsetY, float angle, ref PointF retPoint)
        {
            retPoint.X = (float)(x * Math.Cos(angle) - y * Math.Sin(angle) + offsetX);
            retPoint.Y = (float)(x * Math.Sin(angle) + y * Math.Cos(angle) + offsetY);
        }

        private delegate void PointRotateTransformXYDelegate(float x, float y, float offsetX, float offsetY, float angle, ref PointF retPoint);
	}
}
