using System.Linq;
using DraneVio.Content.Features;
using DraneVio.Geometries;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Class to encapsulate the Line entity DXF token reader.
    /// </summary>
    class DxfLineReader : DxfTokenReaderBase
    {
        /// <summary>
        /// Reads the data for a LINE elemenet from the DXF input file. GroupCode 10 and 11 values are read as the
        /// start and end points of the line.
        /// </summary>
        /// <param name="outputData">The output Datafeatures set.</param>
        /// <param name="outputMember">The output member to be filled with feature data.</param>
        /// <param name="outputName">The name of the service item to be read.</param>
        /// <param name="index">The fid index of the feature being read.</param>
        public override void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index)
        {
            // Builds a "Geometry" member holding one LineString, plus an optional style member,
            // under outputMember.
            ItemMember memberItem = new ItemMember();
            memberItem.Name = "Geometry";
            memberItem.Items = new ItemList();
            ItemGeometry geometryItem = new ItemGeometry();
            
            LineString lineString = new LineString();
            // Data Members for storing styling information.
            ItemMember styleItem = new ItemMember();

            while (true)
            {
                ElementReader.ReadNextElement();
                if (ElementReader.Data.IsTokenDelimiter())
                {
                    // Leave the delimiter unconsumed so the entities section reader starts the
                    // next entity from it.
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
                    // Points are appended in the order their codes appear. A start point 10
                    // followed by an end point 11 gives a two-point line, and a repeated code adds
                    // an extra point.
                    case 10:
                    case 11:
                        lineString.Points.Add(CommonDxfTasks.ReadPoint(ElementReader));
                        break;
                    // All other group codes are ignored.
                    default:
                        continue;
                }
            }

            geometryItem.GeometryObject = lineString;
            geometryItem.Name = "LineString";
            geometryItem.Parent = memberItem;
            memberItem.Items.Add(geometryItem);

            memberItem.Parent = outputMember;
            outputMember.Items.Add(memberItem);

            // If style item had anything in it.
            if (styleItem.Items.Count > 0)
            {
                styleItem.Parent = outputMember;
                outputMember.Items.Add(styleItem);
            }
        }
    }
}
