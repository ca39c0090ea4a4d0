namespace DraneVio.Content
{
    /// <summary>
    /// Interface for content that reads from a file
    /// </summary>
    public interface IFileReader
    {
        /// <summary>
        /// Reads file
        /// </summary>
        void ReadFile();
    }
}
