using System.Timers;

namespace DraneVio.Content
{
    /// <summary>
    /// Implemented by content that can self update itself automatically via a timer.
    /// </summary>
    public interface ITimeUpdatable
    {
        /// <summary>
        /// The interval in milliseconds the <see cref="TimerElapsed"/> event if raised.
        /// </summary>
        int TimerInterval { get;set;}

        /// <summary>
        /// Starts the timer.
        /// </summary>
        void TimerStart();

        /// <summary>
        /// Stops the timer
        /// </summary>
        void TimerStop();

        /// <summary>
        /// Event invoked when the timer elapsed.
        /// </summary>
        event ElapsedEventHandler TimerElapsed;

        /// <summary>
        /// Whether the timer is on.
        /// </summary>
        bool TimerOn {get;}

        /// <summary>
        /// Re-updates the content by updating itself from the source.
        /// </summary>
        void Refresh();
    }
}
