namespace DraneVio
{
    /// <summary>
    /// A delegate representing  methods to run in the threadpool.
    /// </summary>
    internal delegate void ThreadPoolDelegate();
    
}
