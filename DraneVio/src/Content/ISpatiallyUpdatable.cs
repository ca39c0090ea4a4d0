namespace DraneVio.Content
{
    /// <summary>
    /// Implemed by content that knows how to update themselves spatially
    /// </summary>
    public interface ISpatiallyUpdatable
    {
        /// <summary>
        /// Spatially Updates this content
        /// </summary>
        /// <param name="boundingBox">New BoundingBox extents for this content</param>
        /// <param name="width">New Width</param>
        /// <param name="height">New Height</param>
        /// <param name="tag">An object representing anything needed to update this content</param>
        void UpdateData(BoundingBox boundingBox, int width, int height, object tag);
    }
}
