namespace DraneVio.Content
{
    /// <summary>
    /// The Handler interface is the main interface into the server side of the framework.
    /// The handler is where the data gets loaded together while using a relevant source,
    /// and where it gets processed, organized, cached and prepared for the application to use.
    /// </summary>
    public interface IHandler
    {
        /// <summary>
        /// Exposed Data. Implementing classes should initialize this.
        /// </summary>
        IData Data { get; }

        /// <summary>
        /// Source to load the data from
        /// </summary>
        ISource Source { get; set; }

        /// <summary>
        /// Whether to handle operations synchronously.
        /// <para>If true then all operations wait until they finish.</para>
        /// </summary>
        bool Synchronous { get; set; }

        /// <summary>
        /// Source Timeout in milliseconds to wait for a local source answers or a network one retrieves data.
        /// <para>It must be implemented by the source.</para>
        /// </summary>
        int Timeout { get; set; }
    }
}
