namespace DraneVio.Content
{
    /// <summary>
    /// Content that can be scored should implement this interface.
    /// </summary>
    public interface IScorableContent
    {
        /// <summary>
        /// Scoring information related to handling and getting this content at a particular state.
        /// <para>Useful for scoring two throughputs at a particular state and deciding which one is faster.</para>
        /// </summary>
        ScorableContent Scoring { get; set; }

    }
}
