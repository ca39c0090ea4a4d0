/*
 * Builds the geometry of one lightweight polyline from its group codes and attaches it to the
 * output member as a "Geometry" child, with a layer style child when one was found. Before the
 * entity is accepted, the vertex count declared by code 90 is checked against the number of code
 * 10 points actually read.
 */
using System;
using System.Globalization;

using DraneVio.Content.Features;
using DraneVio.Geometries;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Reads one LWPOLYLINE entity into a LineString, or a LinearRing when the closed flag is set.
    /// The entity ends at the next token delimiter, which is left for the next entity's reader.
    /// </summary>
    internal class DxfLwPolylineReader : DxfTokenReaderBase
    {
        private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
        /// <summary>
        /// Reset at the start of every ReadToken, so a count never carries over from a previous
        /// entity.
        /// </summary>
        private int m_numOfDetectedVertices;

        public override void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index)
        {
            ItemMember dataSection = new ItemMember();
            dataSection.Name = "Geometry";
            dataSection.Items = new ItemList();
            ItemGeometry geometryItem = new ItemGeometry();

            LineString line = new LineString();
            ItemMember propariesItem = new ItemMember();
            // Stays 0 when no code 90 appears, and then any vertex makes the count check fail.
            int expectedVertices = 0;
            m_numOfDetectedVertices = 0;

            while (true)
            {
                ElementReader.ReadNextElement();
                if (ElementReader.Data.IsTokenDelimiter())
                {
                    // Example: 90=3 followed by three code 10 points passes, while 90=3 with only
                    // two points throws.
                    if (m_numOfDetectedVertices == expectedVertices)
                    {
                        ElementReader.SkipNextRead = true;
                        break;
                    }
                    else
                        throw new ApplicationException("Invalid number of vertices detected in LWPOLYLINE entity.");
                }

                switch (ElementReader.Data.GroupCode)
                {
                    case 8:
                        propariesItem = GetStyle(this);
                        break;
                    case 10:
                        line.Points.Add(CommonDxfTasks.ReadPoint(ElementReader));
                        m_numOfDetectedVertices++;
                        break;
                    case 70:
                        int flags = int.Parse(ElementReader.Data.ValueAsString, nfi);
                        // Bit 1 of code 70 is the closed flag. The replacement ring starts empty,
                        // so only vertices that come after this flag end up in the geometry.
                        if ((flags & 1) != 0)
                        {
                            line = null;
                            line = new LinearRing();
                        }
                        break;
                    case 90:
                        expectedVertices = int.Parse(ElementReader.Data.ValueAsString, nfi);
                        break;
                }
            }

            CommonDxfTasks.CloseRing(line);
            geometryItem.GeometryObject = line;
            // LinearRing is tested first because it derives from LineString, and the LineString
            // test would match both.
            if (geometryItem.GeometryObject is LinearRing)
                geometryItem.Name = "LinearRing";
            else if (geometryItem.GeometryObject is LineString)
                geometryItem.Name = "LineString";

            geometryItem.Parent = dataSection;
            dataSection.Items.Add(geometryItem);

            dataSection.Parent = outputMember;
            outputMember.Items.Add(dataSection);

            // The style member is attached only when GetStyle filled it; otherwise the empty
            // placeholder is dropped.
            if (propariesItem.Items.Count > 0)
            {
                propariesItem.Parent = outputMember;
                outputMember.Items.Add(propariesItem);
            }
        }
    }
}
