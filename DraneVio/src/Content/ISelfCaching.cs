namespace DraneVio.Content
{
    /// <summary>
    /// Interface for self cachable components.
    /// </summary>
    public interface ISelfCaching
    {
        /// <summary>
        /// Whether the implementing instance supports caching
        /// so consumers can decide upon.
        /// <para>Implementing classes should implement this method so as to check whether another required component implements ICaching as well</para>
        /// </summary>
        bool SupportsCaching { get; }

        /// <summary>
        /// Whether to cache data locally.
        /// <para>This must only be true if <see cref="SupportsCaching"/> returns true.</para>
        /// </summary>
        bool UseCaching { get; set; }
    }
}
