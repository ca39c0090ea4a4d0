namespace DraneVio.Geometries
{
    /// <summary>
    /// Coordinates are added one at a time, and Complete then closes the geometry. The overload
    /// used fixes the dimension, and the documented contract requires later points to keep to it,
    /// so mixing 2D and 3D points in one geometry is not supported.
    /// </summary>
    public interface IGeometry : IGeometryBase
    {
        /// <summary>
        /// Adds a one dimensional coordinate to this geometry.
        /// <para>Yields an exception if this method can't accomodate one dimensional geometries, or if this geometry has already less than this dimension</para>
        /// </summary>
        /// <param name="x">X value</param>
        void AddCoord(double x);


        /// <summary>
        /// Adds a two dimensional coordinate to this geometry.
        /// <para>Yields an exception if this geometry has already less than this dimension</para>
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        void AddCoord(double x, double y);


        /// <summary>
        /// Adds a three dimensional coordinate to this geometry.
        /// <para>Yields an exception if this method can't accomodate three dimensional geometris</para>
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        /// <param name="z">Z value</param>
        void AddCoord(double x, double y, double z);


        /// <summary>
        /// Completes this geometry. Once completed you can't add any more coords.
        /// </summary>
        void Complete();

    }
}
