using System;
using System.ComponentModel;

namespace DraneVio.Content
{
    /// <summary>
    /// Implemented by content that provides events when underlying operations finish.
    /// </summary>
    public interface ISupportsEvents
    {
        /// <summary>
        /// Event invoked when content is ready.
        /// <para>Sender represents the object that invoked the event</para>
        /// </summary>
        event EventHandler ContentReady;

        /// <summary>
        /// Event invoked when an underlying operation finished.
        /// <para>Sender represents the object that invoked the event</para>
        /// </summary>
        event EventHandler OperationDone;

        /// <summary>
        /// Event invoked when an underlying operation was faulted.
        /// <para>Sender represents the object that invoked the event</para>
        /// </summary>
        event EventHandler OperationError;

        /// <summary>
        /// Event invoked when an underlying operation percentage progress changed.
        /// <para>Sender represents the object that invoked the event</para>
        /// </summary>
        event ProgressChangedEventHandler ProgressChanged;
        
    }
}
