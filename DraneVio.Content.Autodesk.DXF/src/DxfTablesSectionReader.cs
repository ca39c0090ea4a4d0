using System;
using System.Linq;
using DraneVio.Content.Features;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Class to handle reading a DXF Tables Section which can contain one or more Tables, eg., LAYER, LINETYPE, etc.
    /// </summary>
    class DxfTablesSectionReader : DxfTokenReaderBase
    {
        /// <summary>
        /// Default c'tor; sets the end delimiter for this token reader.
        /// </summary>
        public DxfTablesSectionReader()
        {
            SetEndDelimiter(DxfDataElement.EndOfSection);
        }

        /// <summary>
        /// Reads a TABLES section token from the input DXF data stream.
        /// </summary>
        /// <param name="outputData">The Output Datafeatures set.</param>
        /// <param name="outputMember">The Output Member</param>
        /// <param name="outputName">The name of the service item being read.</param>
        /// <param name="index">The current fid index (not used).</param>
        public override void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index)
        {
            while (true)
            {
                ElementReader.ReadNextElement();
                if (ElementReader.Data == this.EndDelimiter)
                {
                    break;
                }

                if (ElementReader.Data.IsTokenDelimiter())
                {
                    // After TABLE, the next element carries the table name that selects the
                    // reader.
                    if (ElementReader.Data == DxfDataElement.StartOfTable)
                    {
                        ElementReader.ReadNextElement();
                    }

                    DxfTokenReaderBase nextRdr = GetTokenReader(ElementReader.Data);
                    if (nextRdr == null)
                    {
                        MessagesLog.Add(String.Format("No reader available for {0} table, skipping table.", ElementReader.Data.ValueAsString));
                        // Discard everything through ENDTAB. Unlike a skipped entity, the closing
                        // element is consumed, not replayed.
                        do
                        {
                            ElementReader.ReadNextElement();
                        } while (ElementReader.Data != DxfDataElement.EndOfTable);
                        continue;
                    }
                    // Table readers read up to and including their own ENDTAB.
                    nextRdr.ReadToken(outputData, outputMember, outputName, ref index);
                }
            }
        }
    }
}
