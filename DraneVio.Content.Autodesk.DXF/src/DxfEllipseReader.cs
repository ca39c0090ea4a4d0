using System;
using System.Linq;
using DraneVio.Content.Features;
using System.Globalization;
using DraneVio.Geometries;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Class to handle reading DXF Ellipse geometries from a DXF stream.
    /// </summary>
    class DxfEllipseReader : DxfTokenReaderBase
    {
        static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// Reads an Ellipse token from the input DXF datafile.
        /// </summary>
        /// <param name="outputData">Output Datafeatures set.</param>
        /// <param name="outputMember">Output Member to add the member features found.</param>
        /// <param name="outputName">The name of the element being processed.</param>
        /// <param name="index">The 'fid' index to be set for each feature added.</param>
        public override void ReadToken(DataFeatures outputData, ItemMember outputMember, string outputName, ref int index)
        {
            // Ellipse pendant info
            Point center = null;    // Group Code #10, #20, #30
            Point majorAxisStart = null; // GC #11, #21, #31
            double ratio = 1.0; // Group Code #40
            double startAngle = 0.0; // Group Code #41
            double endAngle = 2 * Math.PI;  // Group Code #42

            ItemMember memberItem = new ItemMember();
            memberItem.Name = "Geometry";
            memberItem.Items = new ItemList();

            ItemGeometry geometryItem = new ItemGeometry();
            Ellipse ellipse = new Ellipse();
            ItemMember styleItem = new ItemMember();

            while (true)
            {
                // Parse all known group codes.
                ElementReader.ReadNextElement();
                if (ElementReader.Data.IsTokenDelimiter())
                {
                    ElementReader.SkipNextRead = true;
                    if (startAngle != 0.0 || endAngle != 2 * Math.PI)
                    {
                        // We use the far less elegant, but easier to implement start and sweep angle implementation
                        // as there are no corresponding math methods to calc LowerLeft and UpperRight coordinates
                        // given ellipse params.
                        // The parameters are in radians and the arc's angles in degrees.
                        Arc arc = new Arc();
                        arc.StartAngle = startAngle * 180.0 / Math.PI;
                        arc.SweepAngle = (endAngle - startAngle) * 180.0 / Math.PI;
                        if (arc.SweepAngle < 0)
                            arc.SweepAngle += 360;
                        ellipse = arc;
                    }

                    double deltaX = majorAxisStart.X;
                    double absoluteDeltaX = deltaX;
                    if (deltaX < 0.0)
                    {
                        absoluteDeltaX = -absoluteDeltaX;
                    }
                    
                    double deltaY = majorAxisStart.Y;
                    double absoluteDeltaY = deltaY;
                    if (deltaY < 0.0)
                    {
                        absoluteDeltaY = -absoluteDeltaY;               
                    }

                    double squaredMajorAxis = Math.Sqrt(absoluteDeltaX * absoluteDeltaX + absoluteDeltaY * absoluteDeltaY);
                    double squaredMinorAxis = ratio * squaredMajorAxis;
                    // Special degenerate cases - major axis is horizontal or vertical
                    if( absoluteDeltaY == 0.0)
                    {
                        ellipse.Rotation = 0.0;
                        ellipse.LowerLeft = new Point(center.X - squaredMajorAxis, center.Y - squaredMinorAxis, center.Z);
                        ellipse.UpperRight = new Point(center.X + squaredMajorAxis, center.Y + squaredMinorAxis, center.Z);
                        break;
                    }
                    if (absoluteDeltaX == 0.0)
                    {
                        ellipse.Rotation = -90.0;
                        ellipse.LowerLeft = new Point(center.X - squaredMinorAxis, center.Y - squaredMajorAxis, center.Z);
                        ellipse.UpperRight = new Point(center.X + squaredMinorAxis, center.Y + squaredMajorAxis, center.Z);
                        break;
                    }
                    double rotationAngle = -Math.Atan(deltaY / deltaX);
                    ellipse.Rotation = (rotationAngle * 360.0)/ (2 * Math.PI);
 
                   // Major and/or minor axis either or both can be vertically or horiontally oriented.
                    double halfWidthMajorAxis = Math.Abs(squaredMajorAxis * Math.Cos(rotationAngle));
                    double halfWidthMinorAxis = Math.Abs(squaredMinorAxis * Math.Sin(rotationAngle));
                    double halfHeightMajorAxis = Math.Abs(squaredMajorAxis * Math.Sin(rotationAngle));
                    double halfHeightMinorAxis = Math.Abs(squaredMinorAxis * Math.Cos(rotationAngle));

                    // Get the larger of each, that gives the full dimensions of the enclosing extents rectangle.
                    double fullWidth = (halfWidthMajorAxis > halfWidthMinorAxis) ? halfWidthMajorAxis : halfWidthMinorAxis;
                    double fullHeight = (halfHeightMajorAxis > halfHeightMinorAxis) ? halfHeightMajorAxis : halfHeightMinorAxis;

                    ellipse.LowerLeft = new Point(center.X - fullWidth, center.Y - fullHeight, center.Z);
                    ellipse.UpperRight = new Point(center.X + fullWidth, center.Y + fullHeight, center.Z);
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
                        center = CommonDxfTasks.ReadPoint(ElementReader);
                        break;
                    case 11:
                        majorAxisStart = CommonDxfTasks.ReadPoint(ElementReader);
                        break;
                    case 40:
                        ratio = double.Parse(ElementReader.Data.ValueAsString, nfi);
                        break;
                    case 41:
                        startAngle = double.Parse(ElementReader.Data.ValueAsString, nfi);
                        break;
                    case 42:
                        endAngle = double.Parse(ElementReader.Data.ValueAsString, nfi);
                        break;
                }
            }
            geometryItem.GeometryObject = ellipse;
            if (ellipse is Arc)      // Can't tell an Arc from an Ellipse by Group Codes alone.
            {
                geometryItem.Name = "Arc";
            }
            else
            {
                geometryItem.Name = "Ellipse";
            }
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
