/*
 * Reads one ARC entity, consuming group codes until the next token delimiter. The center and
 * radius set the arc's bounding corners, and codes 50 and the element after it set the start angle
 * and sweep. The arc is placed under a new "Geometry" member of outputMember, followed by the
 * "Style" member when layer code 8 filled it.
 */
using System.Linq;
using DraneVio.Content.Features;
using DraneVio.Geometries;
using System.Globalization;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Class to handle reading DXF Arc geometries from a DXF stream.
    /// </summary>
    class DxfArcReader : DxfTokenReaderBase
    {
        static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

        public override void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index)
        {
            ItemMember memberItem = new ItemMember();
            memberItem.Name = "Geometry";
            memberItem.Items = new ItemList();

            ItemGeometry geometryItem = new ItemGeometry();
            Arc arc = new Arc();

            ItemMember styleItem = new ItemMember();

            while (true)
            {
                ElementReader.ReadNextElement();
                if (ElementReader.Data.IsTokenDelimiter())
                {
                    // Makes the next ReadNextElement return this same delimiter, so the calling
                    // section reader can dispatch the following entity.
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
                        // Consumes x, y, an optional z and then the radius; center (5,2) with
                        // radius 3 gives corners (2,-1) and (8,5).
                        CommonDxfTasks.ReadCenterAndRadius(ElementReader, arc);
                        break;
                    case 50:
                        arc.StartAngle = double.Parse(ElementReader.Data.ValueAsString, nfi);
                        ElementReader.ReadNextElement();
                        // The element right after code 50 is taken as the end angle without
                        // checking its code; start 350 and end 10 give -340, raised to 20 below.
                        arc.SweepAngle = double.Parse(ElementReader.Data.ValueAsString, nfi) - arc.StartAngle;
                        // An arc turns counter-clockwise from its start to its end angle, through 0 if need be.
                        if (arc.SweepAngle < 0)
                            arc.SweepAngle += 360;
                        break;
                }
            }
            geometryItem.GeometryObject = arc;
            geometryItem.Name = "Arc";
            geometryItem.Parent = memberItem;
            memberItem.Items.Add(geometryItem);

            memberItem.Parent = outputMember;
            outputMember.Items.Add(memberItem);

            if (styleItem.Items.Count > 0)
            {
                styleItem.Parent = outputMember;
                outputMember.Items.Add(styleItem);
            }
        }
    }
}
