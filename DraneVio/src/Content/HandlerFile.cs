using System;
using System.Threading;

using DraneVio.Content.Features;

namespace DraneVio.Content
{
    /// <summary>
    /// Base of the handlers that read a whole file named by their source into a feature set. The
    /// read runs synchronously or on a pool thread, as Synchronous says; Data keeps the previous
    /// result until a read succeeds.
    /// </summary>
    [Serializable()]
    public abstract class HandlerFile : HandlerObject, IFileReader
    {
        private DataFeatures m_data;

        [NonSerialized()]
        private bool m_abortRequested;
        [NonSerialized()]
        private ManualResetEvent m_abortCompleted;

        public override IData Data
        {
            get { return m_data; }
        }

        /// <summary>
        /// Set while an abort waits for the read; ReadFileContent stops before its next record.
        /// </summary>
        protected bool AbortRequested
        {
            get { return m_abortRequested; }
        }

        public override void Refresh()
        {
            ReadFile();
        }

        public override void Abort()
        {
            if (!TestState.IsWorking(this.state))
                return;

            // The read stops before its next record and signals; the wait is capped at one second.
            m_abortRequested = true;
            if (m_abortCompleted.WaitOne(1000, false))
                m_abortCompleted.Reset();
            m_abortRequested = false;
        }

        #region IFileReader Members

        public void ReadFile()
        {
            if (Source == null)
                throw new DraneVioException("The source has not been set, cannot read.");

            Abort();
            if (m_abortCompleted == null)
                m_abortCompleted = new ManualResetEvent(false);

            state = ThreadStates.READING;
            ProgressMax = 2;
            Progress = 1;
            if (Synchronous)
                Read(null);
            else
                ThreadPool.QueueUserWorkItem(Read);
        }

        #endregion

        /// <summary>
        /// Fills <paramref name="output"/> with the features of the file.
        /// </summary>
        protected abstract void ReadFileContent(DataFeatures output);

        /// <summary>
        /// A synchronous read rethrows its error; both kinds raise the error event, then
        /// OperationDone unless aborted.
        /// </summary>
        private void Read(object unused)
        {
            DataFeatures output = new DataFeatures();
            try
            {
                ReadFileContent(output);
                m_data = output;
                state = ThreadStates.READY;
            }
            catch (Exception ex)
            {
                state = ThreadStates.FAILED;
                DraneVioException ex2 = new DraneVioException("Failed to read the file.", ex);
                MessagesLog.Add(ex2, this);
                OnOperationError(EventArgs.Empty);
                if (Synchronous)
                    throw ex2;
            }
            finally
            {
                Progress = ProgressMax;
                if (m_abortRequested)
                    m_abortCompleted.Set();
                else
                    OnOperationDone(EventArgs.Empty);
            }
        }
    }
}
