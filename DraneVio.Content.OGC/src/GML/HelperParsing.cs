/*
 * Reads GML coordinate values into an IGeometry, one AddCoord call per point, from three forms: a
 * text list with tuple and coordinate separators, a whitespace list whose values are grouped by a
 * given dimension, and an element whose X, Y and Z children are read from an XmlReader. Every
 * number is parsed with the invariant culture, and the two text forms can swap the first two
 * values of each point.
 */
using System;
using System.Xml;
using System.Globalization;
using DraneVio.Geometries;

namespace DraneVio.Content.OGC.GML
{
    internal static class HelperParsing
    {
        /// <summary>
        /// Invariant number format, so a value such as 1.5 parses the same whatever the thread
        /// culture is.
        /// </summary>
        private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// The characters that a space separator stands for: GML text may wrap or indent its values.
        /// </summary>
        private static readonly char[] whitespace = { ' ', '\t', '\r', '\n' };

        internal static void ParseCoordinates(string coordinates, Char cs, Char ts, IGeometry geometry, bool reverseCoords)
        {
            if (coordinates == null)
            {
                geometry = null;
                return;
            }
            // A zero char means no separator was given, so coordinates default to a comma and
            // tuples to a space.
            if (cs == '\0') cs = ',';
            if (ts == '\0') ts = ' ';
            // A space tuple separator splits on any whitespace, so "1,2\n  3,4" yields the tuples
            // "1,2" and "3,4".
            String[] tuples = coordinates.Trim().Split(ts == ' ' ? whitespace : new char[] { ts }, StringSplitOptions.RemoveEmptyEntries);
            // With reverseCoords the first two values swap places, so "10,20" gives AddCoord(20,
            // 10); a third value stays last.
            int idx1 = reverseCoords ? 1 : 0;
            int idx2 = reverseCoords ? 0 : 1;
            for (int i = 0; i < tuples.Length; i++)
            {
                // Tuples with more than three parts use only the first three; empty tuples and
                // values from doubled spaces are dropped by the split.
                String[] list = cs == ' ' ? tuples[i].Split(whitespace, StringSplitOptions.RemoveEmptyEntries) : tuples[i].Trim().Split(cs);
                if (list.Length == 2) geometry.AddCoord(Double.Parse(list[idx1], nfi), Double.Parse(list[idx2], nfi));
                else if (list.Length >= 3) geometry.AddCoord(Double.Parse(list[idx1], nfi), Double.Parse(list[idx2], nfi), Double.Parse(list[2], nfi));
                else if (list.Length == 1) geometry.AddCoord(Double.Parse(list[0], nfi));
            }
        }

        internal static void ParseCoordinates(String coordinates, int dimension, IGeometry geometry, bool reverseCoords)
        {
            if (coordinates == null)
            {
                geometry = null;
                return;
            }
            // Values are taken in order and grouped by dimension, whatever whitespace separates
            // them; a last group with too few values runs the index past the array and throws.
            String[] tuples = coordinates.Trim().Split(whitespace, StringSplitOptions.RemoveEmptyEntries);
            double x, y;
            for (int i = 0; i < tuples.Length; )
            {
                switch (dimension)
                {
                    case 1:
                        geometry.AddCoord(Double.Parse(tuples[i++], nfi));
                        break;
                    case 2:
                        x = Double.Parse(tuples[i++], nfi);
                        y = Double.Parse(tuples[i++], nfi);
                        if (reverseCoords) geometry.AddCoord(y, x); else geometry.AddCoord(x, y);
                        break;
                    default:
                        x = Double.Parse(tuples[i++], nfi);
                        y = Double.Parse(tuples[i++], nfi);
                        if (reverseCoords) { if (dimension >= 3) geometry.AddCoord(y, x, Double.Parse(tuples[i++], nfi)); }
                        else { if (dimension >= 3) geometry.AddCoord(x, y, Double.Parse(tuples[i++], nfi)); }
                        // Values past the third are skipped: with dimension 4, "1 2 3 4 5 6 7 8"
                        // gives AddCoord(1, 2, 3) and AddCoord(5, 6, 7).
                        i += (dimension - 3);
                        break;
                }
            }
        }

        internal static void ParseCoord(XmlReader reader, IGeometry geometry)
        {
            // The reader must sit on the coordinate element's start tag, since its name is what
            // identifies the end tag that stops the loop.
            String start = reader.Name;
            double x = Double.NaN, y = Double.NaN, z = Double.NaN;
            do
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // X, Y and Z match in any case; other child elements are passed over.
                    if (reader.LocalName.ToUpper() == "X") x = Double.Parse(reader.ReadString().Trim(), nfi);
                    else if (reader.LocalName.ToUpper() == "Y") y = Double.Parse(reader.ReadString().Trim(), nfi);
                    else if (reader.LocalName.ToUpper() == "Z") z = Double.Parse(reader.ReadString().Trim(), nfi);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && start == reader.Name) 
                {
                    // Without Y the point has only X, which stays NaN if X was absent too; Z is
                    // used only when Y is present.
                    if (!Double.IsNaN(y))
                    {
                        if (!Double.IsNaN(z)) geometry.AddCoord(x, y, z); else geometry.AddCoord(x, y);
                    }
                    else geometry.AddCoord(x);
                    // Returns with the reader on the end tag; if the input ends before it, no
                    // point is added.
                    return;
                }
            } while (reader.Read());
        }
    }
}
