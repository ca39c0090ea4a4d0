/*
 * Reads a POLYLINE entity and its VERTEX sub-entities until the end-of-sequence element, building
 * a LineString, or a LinearRing when the closed flag is set. Vertex positions come from the code
 * 10 point of each VERTEX, the layer style from code 8, and name/value pairs from any extended
 * data block opened by code 1002 "{". The geometry and style are attached to the output member the
 * same way as in the other entity readers, but extended data elements go straight into the output
 * member.
 */
using System;
using System.Globalization;

using DraneVio.Content.Features;
using DraneVio.Geometries;

namespace DraneVio.Content.Autodesk.DXF
{
    internal class DxfPolylineReader : DxfTokenReaderBase
    {
        private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

        public DxfPolylineReader()
        {
            // The sequence end closes this entity, not the next token delimiter, because its
            // vertices arrive as separate entities.
            SetEndDelimiter(DxfDataElement.EndOfSequence);
        }

        public override void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index)
        {
            ItemMember dataSection = new ItemMember();
            dataSection.Name = "Geometry";
            dataSection.Items = new ItemList();
            ItemGeometry geometryItem = new ItemGeometry();

            LineString line = new LineString();
            ItemMember propariesItem = new ItemMember();

            while (true)
            {
                ElementReader.ReadNextElement();
                // The end element is consumed here rather than handed back.
                if (ElementReader.Data == EndDelimiter)
                    break;

                if (ElementReader.Data.IsTokenDelimiter())
                {
                    if (ElementReader.Data.ValueAsString == "VERTEX")
                        ReadVertex(line);
                    else
                    {
                        // Any other sub-entity is read past until the next token delimiter.
                        do
                        {
                            ElementReader.ReadNextElement();
                        } while (!ElementReader.Data.IsTokenDelimiter());
                    }
                }
                else
                {
                    switch (ElementReader.Data.GroupCode)
                    {
                        case 8:
                            propariesItem = GetStyle(this);
                            break;
                        case 70:
                            int flags = int.Parse(ElementReader.Data.ValueAsString, nfi);
                            // Bit 1 marks a closed polyline. The ring replaces the LineString with
                            // an empty object, so only vertices read after this flag end up in the
                            // geometry.
                            if ((flags & 1) != 0)
                            {
                                line = null;
                                line = new LinearRing();
                            }
                            break;
                        case 1002:
                            if (ElementReader.Data.ValueAsString == "{")
                                ReadExtendedData(outputMember);
                            break;
                    }
                }
            }

            CommonDxfTasks.CloseRing(line);
            geometryItem.GeometryObject = line;
            if (geometryItem.GeometryObject is LinearRing)
                geometryItem.Name = "LinearRing";
            else if (geometryItem.GeometryObject is LineString)
                geometryItem.Name = "LineString";

            geometryItem.Parent = dataSection;
            dataSection.Items.Add(geometryItem);

            dataSection.Parent = outputMember;
            outputMember.Items.Add(dataSection);

            if (propariesItem.Items.Count > 0)
            {
                propariesItem.Parent = outputMember;
                outputMember.Items.Add(propariesItem);
            }
        }

        /// <summary>
        /// Adds the code 10 point of one VERTEX to poly and stops at the next token delimiter. That
        /// delimiter is handed back through SkipNextRead, so the outer loop sees the next VERTEX or
        /// the sequence end. All other vertex codes are ignored.
        /// </summary>
        private void ReadVertex(LineString poly)
        {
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
                    case 10:
                        poly.Points.Add(CommonDxfTasks.ReadPoint(ElementReader));
                        break;
                }
            }
        }


        /// <summary>
        /// Reads extended data until code 1002 "}", turning each code 1000 string into an element
        /// of output and skipping every other code inside the block.
        /// </summary>
        private void ReadExtendedData(ItemMember output)
        {
            while (true)
            {
                ElementReader.ReadNextElement();
                if ((ElementReader.Data.GroupCode == 1002) && (ElementReader.Data.ValueAsString == "}"))
                    break;
                
                switch (ElementReader.Data.GroupCode)
                {
                    case 1000:
                        ItemElement element = new ItemElement();
                        if (ElementReader.Data.ValueAsString.Contains("="))
                        {
                            string[] s = ElementReader.Data.ValueAsString.Split('=');
                            // Only a single '=' yields a name: "WIDTH=2" gives the name WIDTH and
                            // the int 2, while "A=B=C" splits into three parts and is stored whole
                            // without a name.
                            if (s.Length == 2)
                            {
                                element.Name = s[0];
                                int i;
                                double d;
                                // NumberStyles.Number accepts a zero fraction, so "2.0" becomes
                                // the int 2 while "2.5" falls through to the double 2.5; text such
                                // as "red" stays a string.
                                if (int.TryParse(s[1], NumberStyles.Number, nfi, out i))
                                    element.Value = i;
                                else if (double.TryParse(s[1], NumberStyles.Number, nfi, out d))
                                    element.Value = d;
                                else
                                    element.Value = s[1];
                            }
                            else
                                element.Value = ElementReader.Data.ValueAsString;
                        }
                        else
                            element.Value = ElementReader.Data.ValueAsString;

                        element.Parent = output;
                        output.Items.Add(element);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
