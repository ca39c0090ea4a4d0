/*
 * Holds a decoded image with an opacity and draws it into a Graphics surface. The image lands on
 * the pixel rectangle that its own BBox covers within a requested view box. The object owns the
 * image: ClearData and Dispose dispose it and set it to null, and drawing does nothing while no
 * image is held.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace DraneVio.Content
{
    [Serializable]
    public class DataRaster : DataObject, IDisposable
    {
        private Image map = null;
        private short alpha = 255;

        public DataRaster()
        {
            map = null;
        }

        public virtual Image Map
        {
            get { return map; }
            set { map = value; }
        }

        /// <summary>
        /// Decodes an image into a bitmap of its own. GDI+ goes on reading a bitmap built on a
        /// stream, so one built on a web response could no longer be drawn once the response closed.
        /// </summary>
        public static Bitmap ReadImage(System.IO.Stream stream)
        {
            using (Bitmap decoded = new Bitmap(stream))
                return new Bitmap(decoded);
        }
       
        public virtual short Alpha
        {
            get { return alpha; }
            // Values outside 0 to 255 throw and leave the current alpha unchanged.
            set { if (value < 0 || value > 255)
                    throw new ArgumentException("Value must be between 0 and 255");
                alpha = value; }
        }

        public virtual void DrawMapForRegion(Graphics g,
                                              BoundingBox bbox, int width, int height)
        {
            if (!HasData()) return;

            // the conversion between geo-coords and pixel-coords must be in DOUBLE, not INTEGER
            double fwidth = width / (bbox.MaxX - bbox.MinX);
            double fheight = height / (bbox.MaxY - bbox.MinY);
            // Pixel x grows with map X, but pixel y is flipped by subtracting from height, so map
            // MinY falls on the lower edge. Example: a 0..100 view box drawn at 200x200 gives 2
            // pixels per unit. A raster box of 10..20 then yields x=20, dx=40, y=180 and dy=160,
            // so the image fills a 20x20 rectangle whose top edge is at dy.
            int x = (int)(fwidth * (BBox.MinX - bbox.MinX));
            int y = (int)(height - fheight * (BBox.MinY - bbox.MinY));
            int dx = (int)(fwidth * (BBox.MaxX - bbox.MinX));
            int dy = (int)(height - fheight * (BBox.MaxY - bbox.MinY));

            if (g != null)
            {
                // Other code that locks the same image object waits while it is drawn.
                lock (map)
                {
                    if (Alpha < 255)
                    {
                        // create alpha attribute for transparency
                        ColorMatrix matrix = new ColorMatrix();
                        matrix.Matrix00 = matrix.Matrix11 = matrix.Matrix22 = matrix.Matrix44 = 1.0f;
                        // Only the alpha entry is scaled: Alpha 128 multiplies each pixel's alpha
                        // by about 0.5, while the colour channels pass through unchanged.
                        matrix.Matrix33 = (Alpha / 255f);
                        ImageAttributes att = new ImageAttributes();
                        att.SetColorMatrix(matrix);
                        g.DrawImage(map, new Rectangle(x, dy, dx - x, y - dy), 0, 0, map.Width, map.Height, GraphicsUnit.Pixel, att);
                        att.Dispose();
                    }
                    else
                    {
                        g.DrawImage(map, x, dy, dx - x, y - dy);
                    }
                }
            }
        }

        public override bool HasData()
        {
            return map != null;
        }

        public override void ClearData()
        {
            if (map != null)
            {
                map.Dispose();
                map = null;
            }
        }

        #region IDisposable Members

        public virtual void Dispose()
        {
            ClearData();
        }

        #endregion
    }
}
