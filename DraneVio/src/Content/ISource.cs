namespace DraneVio.Content
{
    /// <summary>
    /// The Source interface is the main interface onto the client side of the framework.
    /// The source is what delivers the data. The data may be generated on the fly, requested over the network, or
    /// on the same computer. So the Source also manages the time that elapses in between
    /// request and return. The handler deals with the data in the most effective way. 
    /// </summary>
    public interface ISource
    {
        /// <summary>
        /// Info about the source.
        /// </summary>
        VendorInfo Info { get; }

        /// <summary>
        /// Bounding box that represents the extents of the source.
        /// </summary>
        BoundingBox BBox { get; set; }


    }
}
