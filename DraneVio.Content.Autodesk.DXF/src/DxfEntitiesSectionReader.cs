using System;
using System.Linq;
using DraneVio.Content.Features;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Class to handle reading a DXF section entitled 'Entities'.
    /// </summary>
    class DxfEntitiesSectionReader : DxfTokenReaderBase
    {
        /// <summary>
        /// Default c'tor.
        /// </summary>
        public DxfEntitiesSectionReader()
        {
            SetEndDelimiter(DxfDataElement.EndOfSection);
        }
    
        /// <summary>
        /// Reads a DXF Entity section from the input DXF file.
        /// </summary>
        /// <param name="outputData">The output data Dataset</param>
        /// <param name="outputMember">The current member in the output DataFeatures object.</param>
        /// <param name="outputName">The service item name</param>
        /// <param name="index">The fid index</param>
        public override void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index)
        {
            while (true)
            {
                ElementReader.ReadNextElement();

                // The section ends at the ENDSEC element set in the constructor.
                if (ElementReader.Data == this.EndDelimiter)
                {
                    break;
                }

                if (ElementReader.Data.IsTokenDelimiter())
                {
                    // Entity readers are looked up by the delimiter element that names the entity
                    // type.
                    DxfTokenReaderBase rdr = GetTokenReader(ElementReader.Data);
                    if (rdr == null)
                    {
                        MessagesLog.Add(String.Format("No reader available for {0} entity, skipping entity.", ElementReader.Data.ValueAsString));
                        // Skip the unknown entity's group codes up to the next delimiter, then
                        // replay that delimiter so this loop dispatches it.
                        do
                        {
                            ElementReader.ReadNextElement();
                        } while (!ElementReader.Data.IsTokenDelimiter());
                        // Skip next read to position at entity delimiter.
                        ElementReader.SkipNextRead = true;
                        continue;
                    }
                    
                    ItemMember featureMember = new ItemMember();
                    featureMember.Items = new ItemList();
                    featureMember.Name = "featureMember";
                    ItemMember outputMemb = new ItemMember();
                    outputMemb.Attributes = new ItemList();
                    outputMemb.Name = outputName;

                    // The fid is taken from index before the entity is read. Index only increases
                    // after a feature is added, so skipped entities use no fid. For example,
                    // starting at 0, circle, unknown entity and line give fids 0 and 1.
                    ItemElement fidElement = new ItemElement();
                    fidElement.Name = "fid";
                    fidElement.Value = index;
                    fidElement.Parent = outputMemb;
                    outputMemb.Attributes.Add(fidElement);
                    
                    rdr.ReadToken(outputData, outputMemb, outputName, ref index);
                    
                    outputMemb.Parent = featureMember;
                    featureMember.Items.Add(outputMemb);
                    outputData.Features.Add(featureMember);
                    index++;
                }
            }
        }
    }
}
