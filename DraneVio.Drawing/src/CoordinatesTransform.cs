using System;
using System.Drawing;

namespace DraneVio.Drawing
{
  [Serializable]
  /// <summary>
  /// Contains interface methods for image and spatial data transformations.
  /// </summary>
  public class CoordinatesTransform
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    ///<param name="sourceRegion">spatial extent of image</param>
    ///<param name="width">image width</param>
    ///<param name="height">image height</param>
    public CoordinatesTransform(BoundingBox sourceRegion, int width, int height)
    {
      this.sourceRegion = sourceRegion;
      this.width = width;
      this.height = height;
      // The scale factors are computed once. A zero-width or zero-height region, or a zero image
      // size, produces infinite or NaN factors.
      CoordToImageXa = width / (sourceRegion.MaxX - sourceRegion.MinX);
      CoordToImageYa = height / (sourceRegion.MaxY - sourceRegion.MinY);
      ImageToCoordXa = (sourceRegion.MaxX - sourceRegion.MinX) / width;
      ImageToCoordYa = (sourceRegion.MaxY - sourceRegion.MinY) / height;
    }
    /// <summary>
    /// In Y-coordinate ignores a null bottom left corner accretion
    /// </summary>
    public virtual int TransformToImageX(double coordX)
    {
      // The cast truncates toward zero, so coordinates just left of MinX map to pixel 0 instead of
      // -1.
      double dX = CoordToImageXa * (coordX - sourceRegion.MinX);
      return (int)dX;
    }
    /// <summary>
    /// In Y-coordinate regards a null bottom left corner accretion
    /// </summary>
    public virtual int TransformToImageY(double coordY)
    {
      // Image rows grow downward while map Y grows upward, so Y is measured from the bottom.
      // Example: height 100 over MinY 0..MaxY 50 maps Y 10 to pixel 80.
      double dY = height - (CoordToImageYa * (coordY - sourceRegion.MinY));
      return (int)dY;
    }
    /// <summary>
    /// Transforms spatial coordinates to image
    /// </summary>
    public virtual Point TransformToImage(double coordX, double coordY)
    {
      return new Point(TransformToImageX(coordX), TransformToImageY(coordY));
    }
    /// <summary>
    /// Transforms spatial coordinates to image
    /// </summary>
    public virtual Point TransformToImage(Geometries.Point location)
    {
      return new Point(TransformToImageX(location.X), TransformToImageY(location.Y));
    }
    /// <summary>
    /// In Y-coordinate ignores a null bottom left corner accretion
    /// </summary>
    public virtual double TransformToRegionX(int x)
    {
      double X = ImageToCoordXa * x + sourceRegion.MinX;
      return X;
    }
    /// <summary>
    /// In Y-coordinate regards a null bottom left corner accretion
    /// </summary>
    public virtual double TransformToRegionY(int y)
    {
      // This is the inverse of TransformToImageY. Because the forward transform truncates, a round
      // trip returns the pixel's coordinate, not the original value.
      double Y = (height - y) * ImageToCoordYa + sourceRegion.MinY;
      return Y;
    }
    /// <summary>
    /// Transforms image coordinates to spatial
    /// </summary>
    public virtual Geometries.Point TransformToRegion(int x, int y)
    {
      Geometries.Point p = new Geometries.Point(TransformToRegionX(x), TransformToRegionY(y));
      // Each returned point gets its own copy of the region's CRS, so changing one point's CRS
      // does not affect the region.
      p.CRS = sourceRegion.CRS.Clone() as CoordinateReferenceSystem;
      return p;
    }
    /// <summary>
    /// Transforms image coordinates to spatial
    /// </summary>
    public virtual Geometries.Point TransformToRegion(Point point)
    {
      return TransformToRegion(point.X, point.Y);
    }
    /// <summary>
    /// Spatial extent of the image
    /// </summary>
    public BoundingBox RegionTransform
    {
      get { return sourceRegion; }
    }
    /// <summary>
    /// Transforms a spatial width to image pixels
    /// </summary>
    public virtual double ToImageWidth(double regionWidth)
    {
      return CoordToImageXa * regionWidth;
    }
    /// <summary>
    /// Transforms a spatial height to image pixels
    /// </summary>
    public virtual double ToImageHeight(double regionHeight)
    {
      return CoordToImageYa * regionHeight;
    }
    /// <summary>
    /// Returns the instance of CoordinatesTransform that provides direct transformations (using width and height as a source), actually the same as constructor
    /// </summary>
    /// <param name="width">Image width</param>
    /// <param name="height">Image height</param>
    public static CoordinatesTransform GetDirectTransform(int width, int height)
    {
      // The region is 0..width by 0..height, so both scales are 1. X maps unchanged and Y is
      // flipped: y becomes height - y.
      return new CoordinatesTransform(new BoundingBox(0,0,width,height,""), width, height);
    }
    #region attributes
    private BoundingBox sourceRegion = null;
    private double width = 0;
    private double height = 0;
    private double CoordToImageXa = 0;
    private double CoordToImageYa = 0;
    private double ImageToCoordXa = 0;
    private double ImageToCoordYa = 0;
    #endregion
  }
}
