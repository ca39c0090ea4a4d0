namespace DraneVio.Content
{
    /// <summary>
    /// Interface for aborting a source or a handler operation.
    /// </summary>
    public interface IAbortable
    {
        /// <summary>
        /// Abort the operation.
        /// </summary>
        void Abort();
    }
}
