using System.Linq;
using System.IO;
using System.Globalization;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Class to create a reader for DXF data elements.
    /// </summary>
    internal class DxfDataElementReader
    {
        #region Class members
        // The TextReader used to read DXF data from the input DXF file.
        private TextReader m_inputStream;
        // The data element currently read by this reader.
        private DxfDataElement m_dataElement;
        /// <summary>
        /// When set, ReadNextElement returns the current element once more without reading, so a
        /// child reader can hand its terminating delimiter back to its caller.
        /// </summary>
        private bool m_skipNextRead;

        /// <summary>
        /// Invariant culture keeps group code parsing independent of the machine locale.
        /// </summary>
        static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;


        #endregion

        #region Constructor(s)
        public DxfDataElementReader()
		{
            // A single element instance is overwritten on every read, so anyone holding Data sees
            // it change after the next ReadNextElement.
            m_dataElement = new DxfDataElement();
        }
        #endregion

        #region Class Properties
        /// <summary>
        /// Gets the current data element read from the input data file.
        /// </summary>
        public DxfDataElement Data
        {
            get { return m_dataElement; }
        }
        
        /// <summary>
        /// Gets/Sets the TextReader used to access the DXF input data to be read.
        /// </summary>
        public TextReader InputStream
        {
            get { return m_inputStream; }
            set { m_inputStream = value; }
        }

        /// <summary>
        /// Gets/sets a flag to skip the next read in the stream.
        /// </summary>
        public bool SkipNextRead
        {
            get { return m_skipNextRead; }
            set { m_skipNextRead = value; }
        }

        #endregion

        #region Class Methods
        /// <summary>
        /// Reads two lines from the DxfFIle, the first will converted into a group code int,
        /// and the second as a string value.
        /// </summary>
        /// <returns></returns>
        public DxfDataElement ReadNextElement()
        {
            // Replay the element already held and clear the flag, so only one read is skipped.
            if (this.m_skipNextRead)
            {
                this.m_skipNextRead = false;
                return m_dataElement;
            }
            bool endOfStream = false;
            try
            {
                string groupCodeLine = m_inputStream.ReadLine();
                if (groupCodeLine == null)
                {
                    endOfStream = true;
                    this.m_dataElement.GroupCode = -1;
                    this.m_dataElement.ValueAsString = "";
                }
                else
                {
                    // A non-numeric group code line throws here and is turned into group code -1
                    // by the catch below.
                    this.m_dataElement.GroupCode = int.Parse(groupCodeLine, nfi);
                    this.m_dataElement.ValueAsString = m_inputStream.ReadLine();
                }
            }
            catch
            {
                // Any read or parse failure yields group code -1 and an empty value instead of an
                // exception.
                this.m_dataElement.GroupCode = -1;
                this.m_dataElement.ValueAsString = "";
            }
            // Thrown after the try block so the catch above cannot swallow the end-of-stream
            // exception.
            if (endOfStream)
            {
                throw new EndOfStreamException("Unexpected end of DXF data.");
            }
            return m_dataElement;
        }
        #endregion
    }
}
