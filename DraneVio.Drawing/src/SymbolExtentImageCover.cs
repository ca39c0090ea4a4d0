/*
 * Draws an Image stretched over the screen rectangle of a geometry's bounding box, optionally
 * rotated about that rectangle's centre and faded by the inherited Alpha. Draw unwraps item
 * geometries, maps the box corners to image coordinates and skips empty or invisible boxes.
 * IsPointInSymbol maps the pixel back to region coordinates and tests it against the box.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DraneVio.Geometries;
using DraneVio.Content.Features;

namespace DraneVio.Drawing
{
	[Serializable()]
	public class SymbolExtentImageCover : Symbol
	{
		private float rotation=0f;
		private Image image;

		public SymbolExtentImageCover()
		{
		}

		public virtual float Rotation 
		{
			get { return rotation; }
			set { rotation = value; }
		}

		public virtual Image Image 
		{
			get { return image; }
			set { image = value; }
		}

		public override void Draw(Graphics graphics, object geometry, CoordinatesTransform ct)
		{
			IGeometryBase g;

			// If the geometry is a feature geometry, get the underlying geometry object and go on with it
			if(geometry is ItemGeometry)
				g = ((ItemGeometry)geometry).GeometryObject;
			else
				g = geometry as IGeometryBase;

			BoundingBox bb = g.Extent;

			// A box with zero width or height gives nothing to stretch the image over.
			if(bb == null || bb.Width == 0 || bb.Height == 0)
				return;

			float ix = ct.TransformToImageX(bb.MinX);
			float iy = ct.TransformToImageY(bb.MinY);
			float width = ct.TransformToImageX(bb.MaxX)-ix;
			float height = ct.TransformToImageY(bb.MaxY)-iy;

			// A flipped y axis yields a negative height, e.g. iy 100 and a top at 40 give -60,
			// which becomes iy 40 and height 60.
			if(height < 0)
			{
				iy += height;
				height = -height;
			}

			if(!graphics.IsVisible(ix, iy, width, height))
				return;

			// Moves to the rectangle centre, the pivot for rotation.
			ix += width/2;
			iy += height/2;

			Matrix m = null;

			if(Rotation != 0.0F)
			{
				// The current transform is kept so it can be restored after drawing.
				m = graphics.Transform;
				Matrix rot = new Matrix();
				rot.RotateAt(Rotation, new PointF(ix, iy));
				graphics.Transform = rot;
			}

			if(Alpha < 255)
			{
				ColorMatrix cv = new ColorMatrix();
				// Scales each pixel's alpha, e.g. Alpha 128 draws at about 0.5 opacity.
				cv.Matrix33 = Alpha/255F;
				ImageAttributes ia = new ImageAttributes();
				ia.SetColorMatrix(cv);
				graphics.DrawImage(image, new Rectangle((int)(ix-width/2), (int)(iy-height/2), (int)width, (int)height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, ia);				
				ia.Dispose();
			}
			else
				graphics.DrawImage(image, ix-width/2, iy-height/2, width, height);

			if(Rotation != 0.0F)
			{
				graphics.Transform.Dispose();
				graphics.Transform = m;
			}
		}

		/// <summary>
		/// Tests the unrotated bounding box only, so rotation does not affect hits.
		/// </summary>
		public override bool IsPointInSymbol(IGeometry geometry, CoordinatesTransform ct, int x, int y)
		{
			BoundingBox bb = geometry.Extent;
			if(bb == null || bb.Width == 0 || bb.Height == 0)
				return false;
			double rx = ct.TransformToRegionX(x);
			double ry = ct.TransformToRegionY(y);
			return bb.Contains(rx, ry);
		}
	}
}
