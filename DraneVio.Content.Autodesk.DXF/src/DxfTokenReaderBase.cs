using System.Collections.Generic;
using System.Linq;
using DraneVio.Content.Features;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Base class for the DXF token readers. All DXF token readers inherit from this class.
    /// </summary>
    abstract class DxfTokenReaderBase
    {
        #region Class Members
        // Marker that delimits the end of this token.
        private DxfDataElement m_endDelimiter;
        // The data element reader used to read the input DXF data.
        private DxfDataElementReader m_elementReader;
        // The TokenReader cache object used to help improve performance by caching TokenReaders when possible.
        private Dictionary<DxfDataElement, DxfTokenReaderBase> m_cachedTokenReaders;
        // The DXF entity table styling repository. It contains information about the available colors and linetypes.
        private DxfStyleRepository m_stylingRepository;
        #endregion

        #region Constructor
        /// <summary>
        /// Each reader keeps its own cache, so readers form a tree below DxfFileReader.
        /// </summary>
        public DxfTokenReaderBase()
		{
            m_cachedTokenReaders = new Dictionary<DxfDataElement, DxfTokenReaderBase>();
        }
        #endregion

        #region Class Properties
        /// <summary>
        /// Gets and sets the DXF data element reader. This data element reader is the main class used to get data that will be processed
        /// by the token reader.
        /// </summary>
        public DxfDataElementReader ElementReader
        {
            get { return m_elementReader; }
            set
            {
                // Every reader in the tree must share one element reader, because SkipNextRead
                // replay and the current Data are state of that shared instance.
                m_elementReader = value;
                // Also update all cached token readers.
                foreach (KeyValuePair<DxfDataElement, DxfTokenReaderBase> keyValuePair in m_cachedTokenReaders)
                {
                    keyValuePair.Value.ElementReader = value;
                }
            }
        }

        /// <summary>
        /// The styling repository is shared by all DXF TokenReaders and is initially set by the DxfFileReader.
        /// The DxfFileReader is the topmost reader in a DXF read operation and it will differ from other TokenReaders.
        /// </summary>
        public DxfStyleRepository StylingRepository
        {
            // Unlike ElementReader, assigning this does not reach readers already in the cache.
            get { return m_stylingRepository; }
            set { m_stylingRepository = value; }
        }
        #endregion

        #region Class Methods
        /// <summary>
        /// Gets a TokenReader, given a DXF data element marker.
        /// </summary>
        /// <param name="key">the DxfDataElement delimiter.</param>
        /// <returns></returns>
        protected DxfTokenReaderBase GetTokenReader(DxfDataElement key)
        {
            DxfTokenReaderBase rv;
            // A cached reader is reused for every later token with the same key, so any per-token
            // state must be reset in its ReadToken.
            if (m_cachedTokenReaders.ContainsKey(key))
            {
                m_cachedTokenReaders.TryGetValue(key, out rv);
            }
            else
            {
                rv = DxfTokenReaderFactory.GetDxfTokenReader(key);
                // Null results are not cached, so unknown keys reach the factory each time they
                // appear.
                if (rv != null)
                {
                    // Child readers get this reader's element reader and styling repository only
                    // when they are first created.
                    rv.ElementReader = this.ElementReader;
                    rv.StylingRepository = this.StylingRepository;
                    m_cachedTokenReaders.Add(key, rv);
                }
            }
            return rv;
        }

        /// <summary>
        /// Clears the local cache of TokenReaders.
        /// </summary>
        public void ClearTokenReaderCache()
        {
            foreach (KeyValuePair<DxfDataElement, DxfTokenReaderBase> keyValuePair in m_cachedTokenReaders)
            {
                // Clears recursively so nested readers drop their caches too.
                keyValuePair.Value.ClearTokenReaderCache();
            }
            m_cachedTokenReaders.Clear();
        }

        /// <summary>
        /// Reads the next DxfDataElement and sets the appropriate member(s) in the output DataFeatures object with
        /// the read value(s).
        /// </summary>
        /// <param name="outputData">The output DataFeatures object</param>
        /// <param name="outputMember">The output member to be set</param>
        /// <param name="outputName">The output name of the data being read.</param>
        /// <param name="index">The index of the feature being read.</param>
        public abstract void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index);

        /// <summary>
        /// Gets the Marker that delimits the end of the token being read.
        /// </summary>
        public DxfDataElement EndDelimiter
        {
            get { return m_endDelimiter; }
        }

        /// <summary>
        /// Set the DxfDataElement that will be used as the ending delimited for this token reader.
        /// </summary>
        /// <param name="endDelimiter">The DxfDataElement</param>
        protected void SetEndDelimiter(DxfDataElement endDelimiter)
        {
            m_endDelimiter = endDelimiter;
        }

        /// <summary>
        /// Gets an ItemMember containing the styling information for the current token element(s).
        /// Must be called when the ElementReader is positioned at the element holding the layer name.
        /// </summary>
        /// <param name="caller">The token reader that calls the method.</param>
        /// <returns>An ItemMember containing a Color and a PatternDxf element.</returns>
        protected ItemMember GetStyle(DxfTokenReaderBase caller)
        {
            // Uses the current element's value as the layer name, so the reader must still be
            // positioned on the group 8 element.
            ItemMember rv = new ItemMember();
            // Initialize ItemList
            rv.Items = new ItemList();

            rv.Name = "Style";
            ItemElement colorElement = new ItemElement();
            colorElement.Name = "Color";
            colorElement.Value = StylingRepository.GetLayerColor(this.ElementReader.Data.ValueAsString);
            colorElement.Parent = rv;
            rv.Items.Add(colorElement);
            // DxfPointReader do no contain patterns; does not have to go on.
            if (caller is DxfPointReader)
            {
                return rv;
            }

            ItemElement lineTypeElement = new ItemElement();
            lineTypeElement.Name = "PatternDxf";
            lineTypeElement.Value = StylingRepository.GetLayerLineType(this.ElementReader.Data.ValueAsString);
            lineTypeElement.Parent = rv;
            rv.Items.Add(lineTypeElement);
            return rv;
        }
        #endregion
    }
}
