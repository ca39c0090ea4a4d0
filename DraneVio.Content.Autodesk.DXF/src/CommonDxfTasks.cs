using System;
using System.Linq;
using DraneVio.Geometries;
using System.Globalization;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Class to encapsulate common code used by other DXF token readers.
    /// </summary>
    abstract class CommonDxfTasks
    {
        static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// Reads a point (x, y, z) set of coordinates from input data stream.
        /// </summary>
        /// <param name="reader">The DXF data element reader helper class to get the input data from</param>
        /// <returns>A new instance of a <see cref="Point"/> object</returns>
        public static Point ReadPoint(DxfDataElementReader reader)
        {
            Point rv = new Point();
            rv.X = double.Parse(reader.Data.ValueAsString, nfi);
            reader.ReadNextElement();
            rv.Y = double.Parse(reader.Data.ValueAsString, nfi);
            reader.ReadNextElement();
            if (reader.Data.GroupCode == 30 || reader.Data.GroupCode == 31)
            {
                rv.Z = double.Parse(reader.Data.ValueAsString, nfi);
            }
            else
            {
                reader.SkipNextRead = true;
            }
            return rv;
        }

        /// <summary>
        /// Repeats the first point of a closed outline at its end, as the symbols draw the points as
        /// they stand. An open line, or a ring of fewer than three points, stays as read.
        /// </summary>
        /// <param name="line">The line read from a polyline entity.</param>
        public static void CloseRing(LineString line)
        {
            if (line is LinearRing && line.Points.Count > 2 && !line.IsClosed)
                line.Complete();
        }

        /// <summary>
        /// Reads a three double value tuple from the input data stream.
        /// </summary>
        /// <param name="reader">The DXF data element reader helper class to get the input data from</param>
        /// <param name="x">The read coordinates first value.</param>
        /// <param name="y">The read coordinates second value.</param>
        /// <param name="z">The read coordinates third value.</param>
        public static void ReadPointCoordinates(DxfDataElementReader reader, out double x, out double y, out double z)
        {
            x = y = z = Double.NaN;
            x = double.Parse(reader.Data.ValueAsString, nfi);
            reader.ReadNextElement();
            y = double.Parse(reader.Data.ValueAsString, nfi);
            reader.ReadNextElement();
            if (reader.Data.GroupCode == 30 || reader.Data.GroupCode == 31)
            {
                z = double.Parse(reader.Data.ValueAsString, nfi); ;
            }
            else
            {
                reader.SkipNextRead = true;
            }
        }

        /// <summary>
        /// Reads the coordinates for the center and radius of an ellipse and sets the input Ellipse object's lower left and
        /// upper right coordinates.
        /// </summary>
        /// <param name="reader">The DXF data element reader helper class to get the input data from.</param>
        /// <param name="ellipse">The Ellipse instance to be updated.</param>
        public static void ReadCenterAndRadius(DxfDataElementReader reader, Ellipse ellipse)
        {
            double x, y, z;
            double radius = Double.NaN;
            ReadPointCoordinates(reader, out x, out y, out z);
            reader.ReadNextElement();
            radius = double.Parse(reader.Data.ValueAsString, nfi);

            // Calc lowerleft and upperright coordinates
            ellipse.LowerLeft = new Point(x - radius, y - radius, z);
            ellipse.UpperRight = new Point(x + radius, y + radius, z);
        }

    }
}
