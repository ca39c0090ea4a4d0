namespace DraneVio
{
    /// <summary>
    /// Represents a queued user work item. 
    /// </summary>
    public interface IWorkRequest
    {
        /// <summary>
        /// Cancel the work request.
        /// If the work item has already completed it returns false.
        /// Any waiting code is woken with an exception
        /// </summary>
        bool Cancel();
    }
}
