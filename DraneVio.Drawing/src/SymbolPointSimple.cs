/*
 * Stores a point symbol's style and scale, and computes its bounding rectangle around the anchor,
 * shifted by OffsetX and OffsetY. The point buffers and the rotate delegate are marked
 * NonSerialized, so they are null after deserialization.
 */
namespace DraneVio.Drawing
{
	using System;
	using System.Drawing;
	
	[Serializable]
	public partial class SymbolPointSimple : SymbolPoint
	{
		private GenericPointStyles style;
		
		/// <summary>
		/// Starts at 1, so Extent uses Size unscaled until Scale is set.
		/// </summary>
		private double scale = 1;
		
		[NonSerialized]
		private System.Drawing.PointF[] points4;
		
		[NonSerialized]
		private System.Drawing.PointF[] points;
		
		[NonSerialized]
		private SymbolPointSimple.PointRotateTransformXYDelegate PointRotateTransformXY;
		
		public SymbolPointSimple()
		{
		}
		
		public double Scale
		{
			get
			{
				return this.scale;
			}
			set
			{
				this.scale = value;
			}
		}
		
		public GenericPointStyles Style
		{
			get
			{
				return this.style;
			}
			set
			{
				this.style = value;
			}
		}
		
		/// <summary>
		/// Keeps the existing buffer when its length already matches; otherwise it replaces it,
		/// losing its contents.
		/// </summary>
		private void allocatePoints(int length)
		{
			if (this.points == null || this.points.Length != length)
			{
				this.points = new System.Drawing.PointF[length];
			}
		}
		
		public override System.Drawing.RectangleF Extent
		{
			get
			{
				System.Drawing.RectangleF result = default (System.Drawing.RectangleF);
				// For example, Size 10 and scale 2 give a side of 20 and a half of 10.
				float num = (float)(this.scale * System.Convert.ToDouble(this.Size));
				float num2 = (float)(this.scale * System.Convert.ToDouble(this.Size) / 2.0);
				switch (this.style)
				{
				// Centred horizontally, spanning Y from minus the side to 0.
				case GenericPointStyles.PUSHPIN1:
				case GenericPointStyles.PUSHPIN2:
				case GenericPointStyles.PUSHPIN3:
					result.X = -num2 + System.Convert.ToSingle(this.OffsetX);
					result.Y = - num + System.Convert.ToSingle(this.OffsetY);
					result.Width = num;
					result.Height = num;
					break;
				// Left edge at the anchor, spanning Y from minus the side to 0.
				case GenericPointStyles.PUSHPIN4:
				case GenericPointStyles.PUSHPIN5:
					result.X = 0f + System.Convert.ToSingle(this.OffsetX);
					result.Y = - num + System.Convert.ToSingle(this.OffsetY);
					result.Width = num;
					result.Height = num;
					break;
				// Centred on the anchor in both axes.
				default:
					result.X = -num2 + System.Convert.ToSingle(this.OffsetX);
					result.Y = -num2 + System.Convert.ToSingle(this.OffsetY);
					result.Width = num;
					result.Height = num;
					break;
				}
				return result;
			}
		}
	}
}
