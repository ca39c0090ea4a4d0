using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using DraneVio.Content.Features;
using DraneVio.Geometries;
using Point = DraneVio.Geometries.Point;

namespace DraneVio.Drawing {
    /// <summary>
    /// Can be used as Style base for displaying PointGeometries as images.
    /// </summary>
    [Serializable()]
    public class SymbolPointImage : SymbolPoint {
        #region Fields
        private double                 scaleWidth  = 1.0;
        private double                 scaleHeight = 1.0;
        private Image                  image;
        private Rectangle              sourceRect = Rectangle.Empty;
        private Color                  tint = Color.Empty;
        #endregion // Fields
        #region Constructors and Destructors
        /// <summary>
        /// Constructor
        /// </summary>
        public SymbolPointImage() : base() {}
        #endregion // Constructors and Destructors
        #region Properties
        /// <summary>
        /// Width Scaling factor of the <see cref="Image"/>
        /// </summary>
        public virtual double ScaleWidth { get { return scaleWidth;} set { scaleWidth = value;} }
        /// <summary>
        /// Height Scaling factor of the <see cref="Image"/>
        /// </summary>
        public virtual double ScaleHeight { get { return scaleHeight;} set { scaleHeight = value;} }
        /// <summary>
        /// <see cref="Image"/> object for displaying the <see cref="DraneVio.Geometries.Point"/> objects
        /// </summary>
        public virtual Image Image { get { return image; } set { image = value;} }
        /// <summary>
        /// Source <see cref="Rectangle"/> of the <see cref="Image"/> this <see cref="SymbolPoint"/> uses to display the <see cref="DraneVio.Geometries.Point"/>
        /// By defining Source Rect in the <see cref="Image"/>, several <see cref="SymbolPoint"/> can share their <see cref="Image"/> resources.
        /// If Source is <see cref="Rectangle.Empty"/>, then the whole image is used instead.
        /// </summary>
        public virtual Rectangle SourceRect { get { return sourceRect; } set { sourceRect = value; } }
        /// <summary>
        /// <see cref="Color"/> that each pixel of the <see cref="Image"/> is multiplied with, as KML colours its icons.
        /// <see cref="Color.Empty"/> draws the image as it is.
        /// </summary>
        public virtual Color Tint { get { return tint; } set { tint = value; } }
        /// <summary>
        /// Read-only extent of point icons. This does not take <see cref="SourceRect"/> into account - only <see cref="Image"/>
        /// </summary>
        public override RectangleF Extent {
            // Uses the raw image size and ignores Size, SourceRect and Rotation. It throws when
            // Image is null.
            get {
                return new RectangleF() {
                    X = (float) (-scaleWidth * image.Width / 2 + OffsetX),
                    Y = (float) (-scaleHeight * image.Height / 2 + OffsetY),
                    Width = (float) (scaleWidth * image.Width),
                    Height = (float) (scaleHeight * image.Height)};
            }
        }

        /// <summary>
        /// Setting the pen is ignored, because image symbols draw no outline.
        /// </summary>
        public override Pen DrawPen
        {
            get { return base.DrawPen; }
            set { }
        }

        /// <summary>
        /// Setting the brush is ignored, because image symbols draw no fill.
        /// </summary>
        public override Brush DrawBrush
        {
            get { return base.DrawBrush; }
            set { }
        }

        #endregion // Properties
        #region Methods
        /// <summary>
        /// Draws a <see cref="T:DraneVio.Geometries.Point"/> or a <see cref="T:DraneVio.Geometries.PointCollection"/> onto the graphics object with the defined <see cref="Image"/>
        /// </summary>
        public override void Draw(Graphics graphics, object geometry, CoordinatesTransform ct) {
            IGeometryBase geom;
            // The null check comes first, so an empty collection with no image still throws.
            if (image == null) { throw new DraneVioException("Image can not be null"); }
            if (geometry is ItemGeometry) {
                geom = ((ItemGeometry) geometry).GeometryObject;
            } else {
                geom = geometry as IGeometryBase;
            }
            float x, y;
            if (geom is Point) {
                Point p = (Point) geom;
                x = (float) (ct.TransformToImageX(p.X) + OffsetX);
                y = (float) (ct.TransformToImageY(p.Y) + OffsetY);
            } else if (geom is PointCollection) {
                // Each point is drawn through a recursive call, so offsets, rotation and alpha
                // apply to every member.
                foreach (Point po in (PointCollection) geom) { Draw(graphics, po, ct); }
                return;
            } else {
                throw new DraneVioException("Parameter geometry must be of type Point or PointCollection or an ItemGeometry with a similar geometry reference");
            }
            // Width follows the aspect ratio of the drawn region (SourceRect, or the whole image
            // when it is empty), with Size as the height in pixels. For
            // example, Size 16 and a 64x32 image give 32 by 16 before scaling. A zero image height
            // makes the width infinite or NaN.
            float imageWidth = sourceRect.Equals(Rectangle.Empty)
                ? (float) (scaleWidth * Size * image.Width / image.Height)
                : (float) (scaleWidth * Size * sourceRect.Width / sourceRect.Height);
            float imageHeight = (float) (scaleHeight * Size);
            Matrix oldMatrix = null, rotationMatrix;
            if (Rotation != 0) {
                // The transform is saved so that it can be restored after drawing. The rotation
                // matrix replaces it and is not combined with it, so any existing transform is
                // ignored while the image is drawn.
                oldMatrix = graphics.Transform;
                rotationMatrix = new Matrix();
                rotationMatrix.RotateAt(Rotation, new PointF(x, y));
                graphics.Transform = rotationMatrix;
            }
            if (Alpha < 255 || !tint.IsEmpty) {
                ColorMatrix CMPointImage;
                ImageAttributes IAPointImage;
                CMPointImage = new ColorMatrix();
                // Opacity scales by Alpha/255 (Alpha 128 gives about 0.5), and each channel by
                // the tint's, so a white image takes the tint's colour.
                CMPointImage.Matrix33 = (float) Alpha / 255;
                if (!tint.IsEmpty) {
                    CMPointImage.Matrix00 = tint.R / 255f;
                    CMPointImage.Matrix11 = tint.G / 255f;
                    CMPointImage.Matrix22 = tint.B / 255f;
                    CMPointImage.Matrix33 *= tint.A / 255f;
                }
                IAPointImage = new ImageAttributes();
                IAPointImage.SetColorMatrix(CMPointImage);
                // An empty SourceRect means the whole image is drawn. Otherwise only that pixel
                // region of the shared image is stretched into the target box.
                if (sourceRect.Equals(Rectangle.Empty)) {
                    // The target box is centered on the point. Casting to int truncates the
                    // position and size, so the image can shift by up to one pixel.
                    graphics.DrawImage(image, new Rectangle((int) (x - imageWidth / 2), (int) (y - imageHeight / 2), (int) imageWidth, (int) imageHeight), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, IAPointImage);
                } else {
                    graphics.DrawImage(image, new Rectangle((int) (x - imageWidth / 2), (int) (y - imageHeight / 2), (int) imageWidth, (int) imageHeight), sourceRect.X, sourceRect.Y, sourceRect.Width, sourceRect.Height, GraphicsUnit.Pixel, IAPointImage);
                }
                IAPointImage.Dispose();
            } else {
                if (sourceRect.Equals(Rectangle.Empty)) {
                    graphics.DrawImage(image, x - imageWidth / 2, y - imageHeight / 2, imageWidth, imageHeight);
                } else {
                    graphics.DrawImage(image, new Rectangle((int) (x - imageWidth / 2), (int) (y - imageHeight / 2), (int) imageWidth, (int) imageHeight), sourceRect, GraphicsUnit.Pixel);
                }
            }
            // The rotation matrix was assigned to the graphics, so it is disposed here before the
            // saved transform is put back. Both Rotation checks must stay in step.
            if (Rotation != 0) {
                graphics.Transform.Dispose();
                graphics.Transform = oldMatrix;
            }
        }
        /// <summary>
        /// Clones the <see cref="SymbolPointImage"/> also the internally used <see cref="SerializablePen"/> and <see cref="SerializableBrush"/> 
        /// as well as the <see cref="Image"/> object
        /// </summary>
        public override object Clone() {
            var clone = MemberwiseClone() as SymbolPointImage;
            clone.serializablePen = serializablePen.Clone() as SerializablePen;
            clone.serializableBrush = serializableBrush.Clone() as SerializableBrush;
            // The image is copied, so the clone draws on after the original's image is disposed
            // by its owner.
            if(clone.Image != null) clone.Image = Image.Clone() as Image;
            return clone;
        }

        /// <summary>
        /// Lets go of the image without disposing it: symbols share an image through
        /// <see cref="SourceRect"/>, so it stays with whoever made it.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            image = null;
        }
        #endregion // Methods
    }
}
