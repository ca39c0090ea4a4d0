using System;
using System.Collections.Generic;
using System.Drawing;
using DraneVio.Geometries;
using DraneVio.Content.Features;
using System.Diagnostics.Contracts;
using Point = System.Drawing.Point;

namespace DraneVio.Drawing
{
    /// <summary>
    /// A simple line symbol
    /// </summary>
    /// <remarks>Creation Date: 15/12/2007 9:00 PM</remarks>
    [Serializable]
    public class SymbolLineSimple : SymbolLine
    {
        /// <summary>
        /// Constructor for a simple line symbol
        /// </summary>
        /// <remarks>Creation Date: 15/12/2007 9:01 PM</remarks>
        public SymbolLineSimple() {}

        /// <summary>
        /// Gets a collection of points used for drawing lines
        /// </summary>
        /// <param name="geo">The geometry object to collect points for</param>
        /// <param name="ct">Coordinates transform object for converting real world to representative image base</param>
        /// <returns>An array of <see cref="Point">points</see> used for drawing lines</returns>
        /// <remarks>Creation Date: 15/12/2007 9:02 PM</remarks>
        private static Point[] getGraphicsPointsCollection(LineString geo,CoordinatesTransform ct)
        {
            Point[] arrPoints = new Point[geo.Points.Count];
            int i=0;

            // Fills the array in source order, so the image points keep the drawing order of the
            // line string.
            foreach(Geometries.Point p in geo.Points)
                arrPoints[i++] = ct.TransformToImage(p);

            return arrPoints;
        }

        /// <summary>
        /// Draws the line with the symbol's pen
        /// </summary>
        /// <param name="graphics">Graphics object to draw the line onto</param>
        /// <param name="geometry">A <see cref="LineString"/> or <see cref="LineStringCollection"/>, or an <see cref="ItemGeometry"/> holding one</param>
        /// <param name="ct">Coordinates transform object for converting real world to representative image base</param>
        /// <exception cref="DraneVioException">When geometry is of another type</exception>
        public override void Draw(Graphics graphics, object geometry, CoordinatesTransform ct)
        {
            if (geometry is ItemGeometry)
                geometry = ((ItemGeometry)geometry).GeometryObject;

            // Folds the symbol's alpha into the pen colour, as the point symbols do with their brush.
            Color currentColour = PenColor;
            if (!currentColour.IsEmpty && Alpha != currentColour.A && currentColour != Color.Transparent)
                PenColor = Color.FromArgb(Alpha, currentColour.R, currentColour.G, currentColour.B);

            if (geometry is LineString)
            {
                Point[] points = getGraphicsPointsCollection((LineString)geometry, ct);
                if (points.Length > 1)
                    graphics.DrawLines(DrawPen, points);
            }
            else if (geometry is LineStringCollection)
            {
                foreach (LineString line in (LineStringCollection)geometry)
                    Draw(graphics, line, ct);
            }
            else
                throw new DraneVioException("geometry parameter must be LineString or LineStringCollection");
        }

        /// <summary>
        /// Chacks whether the specified calcualated pixel value is in the line symbol
        /// </summary>
        /// <param name="line">The line being drawn</param>
        /// <param name="ct">Coordinates transform object for converting real world to representative image base</param>
        /// <param name="x">The X value of the pixel beign checked</param>
        /// <param name="y">The Y value of the pixel beign checked</param>
        /// <returns>Whether the specified pixel lies on the line symbol</returns>
        /// <exception cref="DraneVioException">When line object is not of LineString type</exception>
        /// <remarks>Creation Date: 15/12/2007 9:05 PM</remarks>
        public override bool IsPointInSymbol(IGeometry line, CoordinatesTransform ct, int x, int y)
        {
            // The pixel is converted back to region coordinates so the line test runs in the same
            // space as the stored geometry.
            double regionX = ct.TransformToRegionX(x);
            double regionY = ct.TransformToRegionY(y);
            if (line is LineString) 
            {
                // PenWidth is passed as the tolerance, so a wider pen makes more pixels count as
                // on the line.
                return ((LineString)line).IsPointOnLine(regionX, regionY, PenWidth);
            }
            else
            throw new DraneVioException("line parameter must be LineString");
        }
    }
}
