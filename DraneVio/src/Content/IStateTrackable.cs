using System;

namespace DraneVio.Content
{
    /// <summary>
    /// Content that reports back thread states and the progress they're at.
    /// </summary>
    public interface IStateTrackable
    {
        /// <summary>
        /// Gets the percentage progress this content is currently at.
        /// </summary>
        /// <param name="outOf">
        /// Number to divide by e.g. is you pass 100 you'll get % progress
        /// </param>
        int GetProgress(int outOf);

        /// <summary>
        /// State Management
        /// </summary>
        ThreadStates State { get;}

        /// <summary>
        /// Whether the content is currently in a seperate thread processing something.
        /// </summary>
        bool IsWorking { get;}

        /// <summary>
        /// Whether this source has resulted in an error (execution probebly aborted).
        /// </summary>
        bool IsError { get;}
    }

    /// <summary>
    /// Thread states an <see cref="IStateTrackable"/> implementing object is in
    /// </summary>
    [Serializable]
    public enum ThreadStates
    {
        /// <summary>
        /// Thread isn't active but has initialized.
        /// </summary>
        READY = 0,

        /// <summary>
        /// Thread has aborted execution due to and error.
        /// </summary>
        FAILED = 1,

        /// <summary>
        /// Thread isn't yet initialized but will work.
        /// </summary>
        WORKING = 2,

        /// <summary>
        /// Thread is just processing data but not doing any I/O
        /// </summary>
        PROCESSING = 3,

        /// <summary>
        /// Thread is reading any external data
        /// </summary>
        READING = 4,

        /// <summary>
        /// Thread is writing data outside
        /// </summary>
        WRITING = 5
    }

}
