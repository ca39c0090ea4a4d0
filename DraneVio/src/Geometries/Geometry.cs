using DraneVio;
using DraneVio.Geometries;

namespace DraneVio.Geometries
{

    /// <summary>
    /// Defines the abstract class 'Geometry' that provides basic 
    /// methods/properties for all geometry classes, need to implement IGeometry
    /// </summary>
    [System.SerializableAttribute]
    abstract public class Geometry : IGeometry, IGeometryBase, System.ICloneable
    {
        #region Members
        /// <summary>
        /// Internal coordinate reference system for data provided 
        /// by an external source
        /// </summary>
        private CoordinateReferenceSystem crs = new CoordinateReferenceSystem();

        /// <summary>
        /// Extent of the geometry
        /// </summary>
        protected BoundingBox extent = null;
        public abstract int Dimension { get; }
        public abstract BoundingBox Extent { get; }

        #endregion

        #region Methods
        /// <summary>
        /// Whether the geometry holds coordinates is decided by each subclass.
        /// </summary>
        public abstract bool Empty { get; }
        /// <summary>
        /// Add cordinates
        /// </summary>
        /// <param name="x"></param>
        public abstract void AddCoord(double x);
        /// <summary>
        /// Add cordinates
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public abstract void AddCoord(double x, double y);
        /// <summary>
        /// Add cordinates
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public abstract void AddCoord(double x, double y, double z);

        /// <summary>
        /// Completes the operation(s) for adding coordinates
        /// </summary>
        public abstract void Complete();

        /// <summary>
        /// Gets the dimensions operation used to add goedetic values
        /// </summary>
        /// <returns>the number of used dimensions</returns>
        public abstract int GetDimesions();

        /// <summary>
        /// Resets the current extent
        /// </summary>
        public virtual void ResetExtent()
        {
            // Clears the stored extent so it can be calculated again after coordinates change.
            extent = null;
        }

        /// <summary>
        /// Coordinate reference system information
        /// </summary>
        public CoordinateReferenceSystem CRS
        {
            get { return crs; }
            set { crs = value; }
        }

        /// <summary>
        /// Gets the angle in degrees, within 0 to 360, by which a shape drawn about
        /// <paramref name="center"/> is turned for the given rotation.
        /// </summary>
        public static double Angle2D(System.Drawing.Point center, double rotation)
        {
            double angle = rotation % 360.0;
            return angle < 0 ? angle + 360.0 : angle;
        }

        #endregion

        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        private string id = null;

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        private object tag = null;

        #region ICloneable Members

        /// <summary>
        /// Gets a shallow member-wise clone of the geometry
        /// </summary>
        public object Clone()
        {
            // Shallow copy, so the clone shares the CRS object, Tag and extent with the original.
            return this.MemberwiseClone();
        }
        #endregion
    }
}
