namespace DraneVio.Geometries
{
    /// <summary>
    /// Basic Geometry interface
    /// </summary>
    public interface IGeometryBase
    {
        /// <summary>
        /// Coordinates Reference System the geometry is using.
        /// </summary>
        CoordinateReferenceSystem CRS { get; set; }

        /// <summary>
        /// Identifier of this geometry.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// The Dimension of this geometry.
        /// </summary>
        int Dimension { get; }

        /// <summary>
        /// Extent of this geometry.
        /// <para>Geometries initialize this as soon as you add coordinates to them. 
        /// To clear the extent, simply call <see cref="ResetExtent()"/></para>
        /// </summary>
        BoundingBox Extent { get; }

        /// <summary>
        /// Resets the extent of this geometry.
        /// </summary>
        void ResetExtent();
    }
}
