using System;
using System.IO;
using System.Threading;

using DraneVio.Content.Features;

namespace DraneVio.Content.ESRI.Shape
{
    /// <summary>
    /// Reads the shape file named by its source into a feature set, one feature per record, with
    /// the attributes of the .dbf file beside it when there is one. It reads synchronously or on a
    /// pool thread, as Synchronous says.
    /// </summary>
    [Serializable()]
    public class HandlerShapeFile : HandlerObject, IFileReader
    {
        private DataFeatures m_data;
        private SourceShapeFile m_source;

        [NonSerialized()]
        private bool m_abortRequested;
        [NonSerialized()]
        private ManualResetEvent m_abortCompleted;

        public HandlerShapeFile()
        {
        }

        public HandlerShapeFile(SourceShapeFile source)
        {
            m_source = source;
        }

        public override IData Data
        {
            get { return m_data; }
        }

        public override ISource Source
        {
            get { return m_source; }
            set { m_source = value as SourceShapeFile; }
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
            if (m_source == null)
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
        /// Data keeps the previous result until a read succeeds. A synchronous read rethrows its
        /// error; both kinds raise the error event, then OperationDone unless aborted.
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
                DraneVioException ex2 = new DraneVioException("Failed to read shape file.", ex);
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

        /// <summary>
        /// The shape reader and, when the .dbf exists, the attribute reader are stepped together
        /// through the records that the index file counts.
        /// </summary>
        private void ReadFileContent(DataFeatures output)
        {
            FileReaderBase[] readers = File.Exists(m_source.DbfFile) ?
                new FileReaderBase[] { new ShpShxFileReader(), new DbfFileReader() } : new FileReaderBase[] { new ShpShxFileReader() };
            output.Features = new ItemList();
            try
            {
                foreach (FileReaderBase reader in readers)
                {
                    reader.FilePath = m_source.FilePath;
                    reader.FileName = m_source.FileName;
                    reader.OpenFile();
                    reader.ReadFileHeader(ref output);
                }

                for (int i = 0; i < readers[0].GetNumberOfRecords() && !m_abortRequested; i++)
                {
                    // Each feature is named after the file, without its extension.
                    ItemMember feature = new ItemMember();
                    feature.Name = Path.GetFileNameWithoutExtension(m_source.FileName);
                    foreach (FileReaderBase reader in readers)
                    {
                        reader.ReadRecHeader(ref feature, i);
                        reader.ReadRecContent(ref feature, i);
                    }
                    output.Features.Add(feature);
                }
            }
            finally
            {
                foreach (FileReaderBase reader in readers)
                    reader.CloseFile();
            }
        }
    }
}
