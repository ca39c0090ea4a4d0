/*
 * Reads the HEADER section up to its end-of-section element and copies the $EXTMIN and $EXTMAX
 * drawing extents into the bounding box of the output features, ignoring every other header
 * variable. Each of these variable names is followed by its X and Y values and an optional Z
 * value. When Z is absent, the element already read is handed back through SkipNextRead, so the
 * loop sees it as the next variable name.
 */
using System.Globalization;

using DraneVio.Content.Features;

namespace DraneVio.Content.Autodesk.DXF
{
    internal class DxfHeaderSectionReader : DxfTokenReaderBase
    {
        /// <summary>
        /// Invariant culture makes "12.5" parse the same way regardless of the machine's locale.
        /// </summary>
        private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

        public DxfHeaderSectionReader()
        {
            SetEndDelimiter(DxfDataElement.EndOfSection);
        }

        public override void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index)
        {
            while (true)
            {
                ElementReader.ReadNextElement();
                if (ElementReader.Data == EndDelimiter)
                    break;

                if (ElementReader.Data.ValueAsString == "$EXTMIN")
                {
                    // Whichever of $EXTMIN or $EXTMAX comes first creates the box, and the other
                    // one fills the same instance.
                    if (outputData.BBox == null)
                        outputData.BBox = new BoundingBox();

                    ElementReader.ReadNextElement();
                    outputData.BBox.MinX = double.Parse(ElementReader.Data.ValueAsString, nfi);

                    ElementReader.ReadNextElement();
                    outputData.BBox.MinY = double.Parse(ElementReader.Data.ValueAsString, nfi);

                    ElementReader.ReadNextElement();
                    // Example: $EXTMIN, then 10/0.0, then 20/0.0, then 9/$EXTMAX; the third
                    // element is not code 30, so MinZ stays unset and $EXTMAX is processed on the
                    // next pass.
                    if (ElementReader.Data.GroupCode == 30)
                        outputData.BBox.MinZ = double.Parse(ElementReader.Data.ValueAsString, nfi);
                    else
                        ElementReader.SkipNextRead = true;
                }
                else if (ElementReader.Data.ValueAsString == "$EXTMAX")
                {
                    if (outputData.BBox == null)
                        outputData.BBox = new BoundingBox();

                    ElementReader.ReadNextElement();
                    outputData.BBox.MaxX = double.Parse(ElementReader.Data.ValueAsString, nfi);

                    ElementReader.ReadNextElement();
                    outputData.BBox.MaxY = double.Parse(ElementReader.Data.ValueAsString, nfi);

                    ElementReader.ReadNextElement();
                    if (ElementReader.Data.GroupCode == 30)
                        outputData.BBox.MaxZ = double.Parse(ElementReader.Data.ValueAsString, nfi);
                    else
                        ElementReader.SkipNextRead = true;
                }
            }
        }
    }
}
