using System;
using System.IO;
using System.IO.Compression;
using System.Threading;

using DraneVio.Content.Features;

namespace DraneVio.Content.GoogleEarth.KmlKmz
{
    /// <summary>
    /// Reads the .kml or .kmz file named by its source into a feature set, one feature per
    /// Placemark or GroundOverlay. It reads synchronously or on a pool thread, as Synchronous says.
    /// </summary>
    [Serializable()]
    public class HandlerKmlKmz : HandlerObject, IFileReader
    {
        private DataFeatures m_data;
        private SourceKmlKmz m_source;

        [NonSerialized()]
        private bool m_abortRequested;
        [NonSerialized()]
        private ManualResetEvent m_abortCompleted;

        public HandlerKmlKmz()
        {
        }

        public HandlerKmlKmz(SourceKmlKmz source)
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
            set { m_source = value as SourceKmlKmz; }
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
                DraneVioException ex2 = new DraneVioException("Failed to read KML or KMZ file.", ex);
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
        /// A .kmz is read from the first .kml document in the archive; any other file as KML.
        /// </summary>
        private void ReadFileContent(DataFeatures output)
        {
            string name = Path.GetFileNameWithoutExtension(m_source.URI);
            string folder = Path.GetDirectoryName(Path.GetFullPath(m_source.URI));
            if (!string.Equals(Path.GetExtension(m_source.URI), ".kmz", StringComparison.OrdinalIgnoreCase))
            {
                using (Stream stream = File.OpenRead(m_source.URI))
                    KmlReader.Read(stream, output, name, folder);
                return;
            }

            using (ZipArchive archive = new ZipArchive(File.OpenRead(m_source.URI)))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    if (entry.FullName.EndsWith(".kml", StringComparison.OrdinalIgnoreCase))
                    {
                        using (Stream stream = entry.Open())
                            KmlReader.Read(stream, output, name, folder);
                        return;
                    }
                }
            }
            throw new DraneVioException("The KMZ file holds no KML document.");
        }
    }
}
