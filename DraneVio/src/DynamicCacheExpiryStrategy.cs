namespace DraneVio
{

    /// <summary>
    /// Data Caching Expiry Strategy
    /// </summary>
    public enum DynamicCacheExpiryStrategy
    {
        /// <summary>
        /// Don't have any strategy so caching all available data until overflow.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Expire data and keep the data that was added last (stack mechanism)
        /// </summary>
        FIFO = 1,
        /// <summary>
        /// Expire data and keep the data that was added first (queue mechanism)
        /// </summary>
        LIFO = 2,
        /// <summary>
        /// Expire data that was accessed less recently - Least Recently Used mechanism. 
        /// </summary>
        LRU = 3,
        /// <summary>
        /// Expire data that was accessed more recently - Most Recently Used mechanism
        /// </summary>
        MRU = 4, 
    }

}
