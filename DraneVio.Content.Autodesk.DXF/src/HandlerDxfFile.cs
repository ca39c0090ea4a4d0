/*
 * Reads a DXF file named by a SourceDxfFile into a DataFeatures collection, either on the calling
 * thread or through an asynchronous delegate call, depending on Synchronous. Refresh and ReadFile
 * both go through ReadDxfFile, which aborts any running read, opens the stream, clears old data
 * and starts ReadFileContent. For synchronous reads the stream is closed and completion reported
 * in ReadDxfFile's finally block; otherwise this happens in OnReadCompletion. Abort and
 * OnReadCompletion share m_abortCompleted, so an abort can wait for the background read to finish.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Threading;

using DraneVio.Content.Features;

namespace DraneVio.Content.Autodesk.DXF
{
    [Serializable()]
    public class HandlerDxfFile : HandlerObject, IFileReader
    {
        private DataFeatures m_data;
        private SourceDxfFile m_source;

        /// <summary>
        /// Runtime-only members are NonSerialized. After deserialization m_reader is null, so the
        /// next read calls Initialize to rebuild them.
        /// </summary>
        [NonSerialized()]
        private DxfFileReader m_reader;
        [NonSerialized()]
        private StreamReader m_fileStream;
        [NonSerialized()]
        private ReadOperation m_readCall;
        [NonSerialized()]
        private ManualResetEvent m_abortCompleted;
        private delegate void ReadOperation();

        public HandlerDxfFile()
        {
            // Do nothing
        }

        public HandlerDxfFile(SourceDxfFile source)
        {
            m_source = source;
        }

        private void Initialize()
        {
            m_reader = new DxfFileReader();
            m_reader.StylingRepository = new DxfStyleRepository();
            m_abortCompleted = new System.Threading.ManualResetEvent(false);
        }

        public override IData Data
        {
            get { return m_data; }
        }

        public override ISource Source
        {
            get { return m_source; }
            // A source of any other type becomes null, and the next read then fails with the
            // "source has not been set" error.
            set { m_source = value as SourceDxfFile; }
        }

        public override void Refresh()
        {
            ReadDxfFile();
        }

        private void ReadDxfFile()
        {
            if (m_source == null)
            {
                throw new ApplicationException("The source has not been set, cannot read.");
            }

            // The state is checked after Abort because Abort waits at most one second; a read that
            // is still running then blocks this one.
            Abort();
            if (TestState.IsWorking(this.state))
            {
                throw new ApplicationException("A previous read is still in progress, cannot read.");
            }

            try
            {
                state = (ThreadStates.WORKING);

                if (m_reader == null)
                {
                    Initialize();
                }
                if (m_data == null)
                {
                    m_data = new DataFeatures();
                }

                ProgressMax = 3;
                Progress = 0;

                // Opening before clearing means a missing file throws while the previous data is
                // still intact.
                Open();
                if(m_data.HasData())
                    m_data.ClearData();

                Progress++;
                state = (ThreadStates.WORKING);

                // Progress runs from 0 to 3: Open gives 1, ReadFileContent gives 2, and this
                // increment gives 3.
                if (Synchronous)
                {
                    ReadFileContent();
                    Progress++;
                }
                else
                {
                    m_readCall = new ReadOperation(ReadFileContent);
                    m_readCall.BeginInvoke(new AsyncCallback(OnReadCompletion), null);
                }
            }
            catch (Exception ex)
            {
                state = (ThreadStates.FAILED);
                DraneVioException ex2 = new DraneVioException("Failed to read Dxf File.", ex);
                MessagesLog.Add(ex2);
                throw ex2;
            }
            finally
            {
                // For synchronous reads, the stream is closed and OnOperationDone raised here even
                // after a failure, before the exception leaves the method.
                if (Synchronous)
                {
                    Close();
                    OnOperationDone(new EventArgs());
                    state = (state == ThreadStates.FAILED) ? (ThreadStates.FAILED) : (ThreadStates.READY);
                    if (state == ThreadStates.READY)
                        Progress = ProgressMax;
                }
            }
        }

        public override void Abort()
        {
            if (!TestState.IsWorking(this.state))
                return;

            this.m_reader.StartAbort();
            // The event is reset after a signalled wait, so the next abort waits for a new
            // completion; on timeout it is left unset.
            if (this.m_abortCompleted.WaitOne(1000, false))
                this.m_abortCompleted.Reset();
        }

        private void Open()
        {
            if (m_fileStream != null)
                return;
            
            string filePath = Path.Combine(m_source.FilePath, m_source.FileName);
            if (File.Exists(filePath))
            {
                m_fileStream = new StreamReader(filePath);
                m_reader.ElementReader.InputStream = m_fileStream;
            }
            else
                throw new ApplicationException(String.Format("File '{0}' does not exist.", filePath));
        }

        private void Close()
        {
            if(m_fileStream == null)
                return;
            m_fileStream.Dispose();
            m_fileStream = null;
        }

        private void ReadFileContent()
        {
            int i = 1;
            m_reader.StylingRepository.ClearStyleCache();
            // The output name is the file name without its extension, so "site.dxf" becomes
            // "site".
            m_reader.ReadToken(m_data, null, Path.ChangeExtension(m_source.FileName, null), ref i);
            Progress++;
        }

        private void OnReadCompletion(IAsyncResult asyncResult)
        {
            // The delegate that ran the read is recovered from the remoting AsyncResult. EndInvoke
            // rethrows any exception raised by ReadFileContent, which marks the read FAILED.
            AsyncResult asyncResultNoDeclaration = asyncResult as AsyncResult;

            ReadOperation readCallDelegate = asyncResultNoDeclaration.AsyncDelegate as ReadOperation;

            try
            {
                readCallDelegate.EndInvoke(asyncResult);
                state = (ThreadStates.READY);
            }
            catch
            {
                state = (ThreadStates.FAILED);
                OnOperationError(System.EventArgs.Empty);
            }
            finally
            {
                Close();
                Progress = ProgressMax;
                // An aborted read releases Abort's wait instead of raising OnOperationDone.
                if (m_reader.AbortRequested)
                    m_abortCompleted.Set();
                else
                    OnOperationDone(System.EventArgs.Empty);
            }
        }

        #region IFileReader Members

        public void ReadFile()
        {
            ReadDxfFile();
        }
        #endregion
    }
}
