/*
 * Reads one CIRCLE entity into an Ellipse whose square bounding box is derived from the center and
 * radius, reading until the next token delimiter. The delimiter is left for the caller, and the
 * geometry is attached under a "Geometry" member with an optional "Style" member.
 */
using System.Linq;
using DraneVio.Content.Features;
using DraneVio.Geometries;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Class to handle reading DXF Circle geometries from a DXF stream.
    /// </summary>
    class DxfCircleReader : DxfTokenReaderBase
    {
        public override void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index)
        {
            ItemMember memberItem = new ItemMember();
            memberItem.Name = "Geometry";
            memberItem.Items = new ItemList();

            ItemGeometry geometryItem = new ItemGeometry();
            Ellipse ellipse = new Ellipse();

            ItemMember styleItem = new ItemMember();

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
                        styleItem = GetStyle(this);
                        break;
                    case 9:
                        continue;
                    case 10:
                        // Center (0,0,1) with radius 2 yields LowerLeft (-2,-2,1) and UpperRight
                        // (2,2,1); the z of both corners is the center's z, or NaN when no code 30
                        // or 31 follows.
                        CommonDxfTasks.ReadCenterAndRadius(ElementReader, ellipse);
                        break;
                }
            }

            geometryItem.GeometryObject = ellipse;
            geometryItem.Name = "Circle";
            geometryItem.Parent = memberItem;
            memberItem.Items.Add(geometryItem);

            memberItem.Parent = outputMember;
            outputMember.Items.Add(memberItem);

            // GetStyle always adds a Color element, so the style member is attached whenever a
            // layer code 8 was read.
            if (styleItem.Items.Count > 0)
            {
                styleItem.Parent = outputMember;
                outputMember.Items.Add(styleItem);
            }
        }
    }
}
