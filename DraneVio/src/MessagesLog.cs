using System;
using System.Collections.Generic;
using System.IO;
using DraneVio.Content;

namespace DraneVio
{
    /// <summary>
    /// Arguments of the <see cref="MessagesLog.MessageAdded"/> event.
    /// </summary>
    public class MessageAddedEventArgs : EventArgs
    {
        private string message;

        public MessageAddedEventArgs(string message)
        {
            this.message = message;
        }

        public string Message
        {
            get { return this.message; }
        }
    }

    /// <summary>
    /// Application wide log of messages and exceptions reported by the library and the program.
    /// </summary>
    public static class MessagesLog
    {
        private static List<string> messages = new List<string>();
        private static int logExceptionsLevel = 2;

        /// <summary>
        /// Raised after a message has been added to the log.
        /// </summary>
        public static event MessageAddedEventHandler MessageAdded;

        /// <summary>
        /// How much of the handlers' exceptions is logged: 0 none, higher values more detail.
        /// </summary>
        public static int LogExceptionsLevel
        {
            get { return logExceptionsLevel; }
            set { logExceptionsLevel = value; }
        }

        public static int Count
        {
            get
            {
                lock (messages)
                {
                    return messages.Count;
                }
            }
        }

        public static string GetMessage(int index)
        {
            lock (messages)
            {
                return messages[index];
            }
        }

        public static void Clear()
        {
            lock (messages)
            {
                messages.Clear();
            }
        }

        public static void Add(string message)
        {
            string text = DateTime.Now.ToString("s") + " " + message;
            lock (messages)
            {
                messages.Add(text);
            }
            MessageAddedEventHandler handler = MessageAdded;
            if (handler != null)
                handler(null, new MessageAddedEventArgs(text));
        }

        public static void Add(string message, IHandler sender, long requestId)
        {
            Add(SenderText(sender, requestId) + message);
        }

        public static void Add(Exception exception)
        {
            Add(ExceptionText(exception));
        }

        public static void Add(Exception exception, IHandler sender)
        {
            Add(SenderText(sender, 0) + ExceptionText(exception));
        }

        public static void Add(Exception exception, IHandler sender, long requestId)
        {
            Add(SenderText(sender, requestId) + ExceptionText(exception));
        }

        /// <summary>
        /// Logs the text of a server response, such as a service exception report.
        /// </summary>
        public static void Add(Stream response, IHandler sender)
        {
            Add(response, sender, 0);
        }

        public static void Add(Stream response, IHandler sender, long requestId)
        {
            string text;
            try
            {
                text = new StreamReader(response).ReadToEnd();
            }
            catch (Exception e)
            {
                // The handlers log the response after a failed read, often from their pool
                // threads, where the stream may be closed or broken already.
                text = "The response could not be read: " + e.Message;
            }
            Add(text, sender, requestId);
        }

        private static string SenderText(IHandler sender, long requestId)
        {
            if (sender == null)
                return string.Empty;
            return "[" + sender.GetType().Name + (requestId != 0 ? " #" + requestId : string.Empty) + "] ";
        }

        private static string ExceptionText(Exception exception)
        {
            string text = exception.Message;
            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
                text += " (" + inner.Message + ")";
            return text;
        }
    }
}
