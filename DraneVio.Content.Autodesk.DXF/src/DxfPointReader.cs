/*
 * Reads one POINT entity up to the next token delimiter, which is handed back through SkipNextRead
 * for the next reader. The point is attached as a "Geometry" child of the output member, together
 * with its layer style when one is present.
 */
using DraneVio.Content.Features;
using DraneVio.Geometries;

namespace DraneVio.Content.Autodesk.DXF
{
    internal class DxfPointReader : DxfTokenReaderBase
    {
        public override void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index)
        {
            ItemMember dataSection = new ItemMember();
            dataSection.Name = "Geometry";
            dataSection.Items = new ItemList();
            ItemGeometry geometryItem = new ItemGeometry();

            Point point = new Point();
            ItemMember propariesItem = new ItemMember();

            while (true)
            {
                ElementReader.ReadNextElement();
                if (ElementReader.Data.IsTokenDelimiter())
                {
                    ElementReader.SkipNextRead = true;
                    break;
                }

                switch (ElementReader.Data.GroupCode)
                {
                    case 8:
                        propariesItem = GetStyle(this);
                        break;
                    case 10:
                        // If code 10 repeats, the last point wins; with no code 10 at all, the
                        // default Point built above is stored.
                        point = CommonDxfTasks.ReadPoint(ElementReader);
                        break;
                }
            }

            geometryItem.GeometryObject = point;
            geometryItem.Name = "Point";

            geometryItem.Parent = dataSection;
            dataSection.Items.Add(geometryItem);

            dataSection.Parent = outputMember;
            outputMember.Items.Add(dataSection);

            // An empty style member is not attached.
            if (propariesItem.Items.Count > 0)
            {
                propariesItem.Parent = outputMember;
                outputMember.Items.Add(propariesItem);
            }
        }
    }
}
