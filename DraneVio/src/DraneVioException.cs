/*
 * Carries a library error message and, optionally, the exception that caused it.
 */
using System;
using System.Runtime.Serialization;

namespace DraneVio
{
    /// <summary>
    /// Exception raised by the library's readers, handlers and renderers.
    /// </summary>
    [Serializable]
    public class DraneVioException : Exception
    {
        public DraneVioException(string message)
            : base(message)
        {
        }

        public DraneVioException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Needed so the serializable exception can be rebuilt from serialized data.
        /// </summary>
        protected DraneVioException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
