namespace DraneVio.Content
{
    /// <summary>
    /// Interface for data to implement
    /// </summary>
    public interface IData
    {
        /// <summary>
        /// Info about this data
        /// </summary>
        VendorInfo Info { get; }

        /// <summary>
        /// The bounding box that represents the extents of the data.
        /// <para>Note: This property is usually stored within a collection of tiles for caching purposes. See <see cref="Handler.CacheData"/></para>
        /// <para>When the handler gets a cache hit, this property is updated if needed by the handler.</para>
        /// </summary>
        BoundingBox BBox { get; set; }

        /// <summary>
        /// Checks whether this data contains any data.
        /// </summary>
        bool HasData();

        /// <summary>
        /// Clears all data in this instance (frees memory).
        /// </summary>
        void ClearData();
    }
}
