using System;
using System.Linq;
using DraneVio.Content.Features;
using System.Globalization;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Class to handle reading the DXF Layer Table entries into a styling repository object for use in styling
    /// entities in the input DXF file.
    /// </summary>
    class DxfLayerTableReader : DxfTokenReaderBase
    {
        /// <summary>
        /// Invariant culture keeps color index parsing independent of the machine locale.
        /// </summary>
        static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
        /// <summary>
        /// One LayerData is reused for every layer in the table and is reset at the start of each
        /// ReadToken.
        /// </summary>
        LayerData m_layerData;

        /// <summary>
        /// Default c'tor.
        /// </summary>
        public DxfLayerTableReader()
        {
            SetEndDelimiter(DxfDataElement.EndOfTable);
            m_layerData = new LayerData();
        }

        /// <summary>
        /// Class to encapsulate the layer data read from the DXF file while parsing.
        /// </summary>
        private class LayerData
        {
            public string m_layerName;
            public int m_layerColor;
            public string m_lineType;

            /// <summary>
            /// Initializes the layer data values with defaults when reading a new LAYER table.
            /// </summary>
            public void Initialize()
            {
                m_layerName = String.Empty;
                m_layerColor = 0;
                // Layers without a group 6 line type are stored with "NONE".
                m_lineType = "NONE";
            }
        }

        /// <summary>
        /// Reads the layer definitions from the DXF input stream.
        /// </summary>
        /// <param name="outputData">The output data Dataset</param>
        /// <param name="outputMember">The current member in the output DataFeatures object.</param>
        /// <param name="outputName">The service item name (not used in table readers)</param>
        /// <param name="index">The fid index</param>
        public override void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index)
        {
            m_layerData.Initialize();

            while (true)
            {
                ElementReader.ReadNextElement();
                // At ENDTAB the last layer is still pending and is stored here, unless no layer
                // name was read.
                if (ElementReader.Data == DxfDataElement.EndOfTable)
                {
                    // Finished, save current layerData in repository.
                    if (m_layerData.m_layerName == string.Empty)
                    {
                        break;
                    }
                    AddLayerDataToStylingRepository();
                    break;
                }

                switch (ElementReader.Data.GroupCode)
                {
                    // Each group 2 starts a new layer, so the previous one is stored first. Color
                    // and line type are not reset here, so a layer without its own 62 or 6 keeps
                    // the previous layer's values.
                    case 2:
                        if (m_layerData.m_layerName != String.Empty)
                        {
                            AddLayerDataToStylingRepository();
                        }
                        m_layerData.m_layerName = ElementReader.Data.ValueAsString;
                        break;
                    case 62:
                        // A non-integer color value throws a FormatException out of this reader.
                        m_layerData.m_layerColor = int.Parse(ElementReader.Data.ValueAsString, nfi);
                        break;
                    case 6:
                        m_layerData.m_lineType = ElementReader.Data.ValueAsString;
                        break;
                }

            }
        }

        /// <summary>
        /// Adds the current layer data to the styling repository.
        /// </summary>
        private void AddLayerDataToStylingRepository()
        {
            this.StylingRepository.AddLayerColorByIndex(m_layerData.m_layerName, m_layerData.m_layerColor);
            this.StylingRepository.AddLayerLineType(m_layerData.m_layerName, m_layerData.m_lineType);
        }
    }
}
