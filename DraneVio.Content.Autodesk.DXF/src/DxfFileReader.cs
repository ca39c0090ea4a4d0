using System;
using System.Linq;
using DraneVio.Content.Features;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Class that defines the external interface to read DXF data from a DXF file.
    /// </summary>
    class DxfFileReader : DxfTokenReaderBase
    {
        /// <summary>
        /// Checked once per element at the top of the read loop, so an abort takes effect only
        /// between elements.
        /// </summary>
        private bool m_abortRequested;

        /// <summary>
        /// Default c'tor
        /// </summary>
        public DxfFileReader()
        {
            SetEndDelimiter(DxfDataElement.EndOfFile);
            // InputStream must be assigned on this element reader before ReadToken. The
            // StylingRepository must be set before child readers are created, because they copy it
            // only when they are first created.
            this.ElementReader = new DxfDataElementReader();
        }
        /// <summary>
        /// Starts the Abort mechanism. Theoretically, this method could be called at any time to abort processing the current input stream.
        /// Current initial implementation is very non-granular; checking is done before the new token object is acquired. This method is
        /// likely to be executed in a separate thread.
        /// </summary>
        public void StartAbort()
        {
            m_abortRequested = true;
        }

        /// <summary>
        /// The flag set by the StartAbort method to abort processing the current input stream.
        /// </summary>
        public bool AbortRequested
        {
            get { return m_abortRequested; }
        }

        /// <summary>
        /// Reads a complete DXF file, parses all entries (section, tables, entities) and returns a Datafeature object.
        /// </summary>
        /// <param name="outputData">The output Datafeatures object where the DXF features will be stored.</param>
        /// <param name="outputMember">Output member (not used)</param>
        /// <param name="outputName">Service name</param>
        /// <param name="index">Feature Fid index.</param>
        public override void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index)
        {
            // Reset on every call, so an abort requested before ReadToken starts has no effect.
            m_abortRequested = false;
            // Any features from an earlier read of outputData are replaced.
            outputData.Features = new ItemList();

            while (true)
            {
                if (m_abortRequested)
                {
                    // Returning here leaves the features read so far in outputData.
                    return;
                }
                ElementReader.ReadNextElement();
                if (ElementReader.Data == this.EndDelimiter)
                {
                    break;
                }

                if (ElementReader.Data.IsTokenDelimiter())
                {
                    // After SECTION, the next element carries the section name that selects the
                    // reader.
                    if (ElementReader.Data == DxfDataElement.StartOfSection)
                    {
                        // Read next element and try to handle a new section.
                        ElementReader.ReadNextElement();
                    }

                    DxfTokenReaderBase nextRdr = GetTokenReader(ElementReader.Data);
                    if (nextRdr == null)
                    {
                        MessagesLog.Add(String.Format("No reader available for section {0}, skipping section.", ElementReader.Data.ValueAsString));
                        // Discard everything up to and including ENDSEC of the unsupported
                        // section.
                        do
                        {
                            ElementReader.ReadNextElement();
                        } while (ElementReader.Data != DxfDataElement.EndOfSection);
                        continue;
                    }
                    // Section readers receive a null outputMember. The entities reader builds its
                    // own members.
                    nextRdr.ReadToken(outputData, null, outputName, ref index);
                }
            }
        }
    }
}
