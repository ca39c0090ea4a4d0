/*
 * Maps the element that opens a DXF structure to a new reader for it: group code 0 names entities,
 * and group code 2 names sections and tables. A new reader instance is returned on every call.
 */
namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Generate specialized DxfReader object depending on the token to read
    /// </summary>
    internal abstract class DxfTokenReaderFactory
    {
        public static DxfTokenReaderBase GetDxfTokenReader(DxfDataElement key)
        {
            switch (key.GroupCode)
            {
                // Code 0 values are entity type names such as LINE or CIRCLE.
                case 0:
                    switch (key.ValueAsString)
                    {
                        case "LINE":
                            return new DxfLineReader();
                        case "POINT":
                            return new DxfPointReader();
                        case "POLYLINE":
                            return new DxfPolylineReader();
                        case "LWPOLYLINE":
                            return new DxfLwPolylineReader();
                        case "CIRCLE":
                            return new DxfCircleReader();
                        case "ELLIPSE":
                            return new DxfEllipseReader();
                        case "ARC":
                            return new DxfArcReader();
                    }
                    break;
                // Code 2 values name a section such as HEADER or a table such as LAYER.
                case 2:
                    switch (key.ValueAsString)
                    {
                        case "HEADER":
                            return new DxfHeaderSectionReader();
                        case "TABLES":
                            return new DxfTablesSectionReader();
                        case "ENTITIES":
                            return new DxfEntitiesSectionReader();
                        case "LAYER":
                            return new DxfLayerTableReader();
                    }
                    break;
            }
            // Unknown names, and any group code other than 0 or 2, give null, which callers must
            // check before reading.
            return null;
        }
    }
}
