/*
 * Stores an ellipse as two corner points plus a rotation angle. The corner setters clear the
 * cached extent, so Extent rebuilds it from the corners on its next read. AddCoord fills the
 * corners in order, Complete checks that both are set, and IsPointInRegion tests a point using the
 * center and semi-axes derived from the corners.
 */
using System;

namespace DraneVio.Geometries
{
    /// <summary>
    /// An ellipse given by the corners of the box that encloses it and its rotation in degrees.
    /// Coordinates added to it set the lower left corner, then the upper right one.
    /// </summary>
    [Serializable]
    public class Ellipse : Geometry
    {
        private Point lowerLeft;
        private Point upperRight;
        private double rotation;

        public Point LowerLeft
        {
            get { return this.lowerLeft; }
            set { this.lowerLeft = value; this.extent = null; }
        }

        public Point UpperRight
        {
            get { return this.upperRight; }
            set { this.upperRight = value; this.extent = null; }
        }

        public double Rotation
        {
            get { return this.rotation; }
            set { this.rotation = value; }
        }

        public Point Center
        {
            // Z comes from the lower left corner; e.g. corners (0,0) and (4,2) give the center
            // (2,1).
            get { return new Point((this.lowerLeft.X + this.upperRight.X) / 2, (this.lowerLeft.Y + this.upperRight.Y) / 2, this.lowerLeft.Z); }
        }

        public double SemiMajorAxis
        {
            // Half the box width, e.g. 2 for corners (0,0) and (4,2); SemiMinorAxis is half the
            // height, 1 for the same corners.
            get { return (this.upperRight.X - this.lowerLeft.X) / 2; }
        }

        public double SemiMinorAxis
        {
            get { return (this.upperRight.Y - this.lowerLeft.Y) / 2; }
        }

        public override int Dimension
        {
            get { return 2; }
        }

        public override BoundingBox Extent
        {
            get
            {
                // Built lazily and kept until a corner setter clears it; stays null while either
                // corner is missing.
                if (this.extent == null && !this.Empty)
                {
                    this.extent = new BoundingBox(this.lowerLeft.X, this.lowerLeft.Y, this.upperRight.X, this.upperRight.Y);
                }
                return this.extent;
            }
        }

        public override bool Empty
        {
            get { return this.lowerLeft == null || this.upperRight == null; }
        }

        /// <summary>
        /// True when the point lies in the ellipse inscribed in the enclosing box.
        /// </summary>
        public bool IsPointInRegion(double x, double y)
        {
            if (this.Empty)
                return false;
            Point center = this.Center;
            // Dividing by the semi-axes maps the ellipse onto the unit circle: with corners (0,0)
            // and (4,2), the point (3,1) gives dx 0.5 and dy 0, so the sum is 0.25 and the point
            // is inside, while (4,2) gives 1 + 1 = 2 and is outside.
            double dx = (x - center.X) / this.SemiMajorAxis;
            double dy = (y - center.Y) / this.SemiMinorAxis;
            return dx * dx + dy * dy <= 1.0;
        }

        public override void AddCoord(double x)
        {
            throw new DraneVioException("Ellipse needs two dimensional coordinates.");
        }

        public override void AddCoord(double x, double y)
        {
            this.AddCoord(x, y, double.NaN);
        }

        public override void AddCoord(double x, double y, double z)
        {
            // The first coordinate sets the lower left corner, and every later one replaces the
            // upper right corner, so a third call overwrites the second.
            if (this.lowerLeft == null)
                this.LowerLeft = new Point(x, y, z);
            else
                this.UpperRight = new Point(x, y, z);
        }

        public override void Complete()
        {
            if (this.Empty)
                throw new DraneVioException("Ellipse must have its lower left and upper right corners.");
        }

        public override int GetDimesions()
        {
            // Reports the dimensions of the lower left corner only, or 0 when it is missing.
            return this.lowerLeft == null ? 0 : this.lowerLeft.GetDimesions();
        }
    }

    /// <summary>
    /// The part of an ellipse from <see cref="StartAngle"/> over <see cref="SweepAngle"/> degrees.
    /// </summary>
    [Serializable]
    public class Arc : Ellipse
    {
        private double startAngle;
        /// <summary>
        /// Defaults to a full turn of 360 degrees until SweepAngle is set.
        /// </summary>
        private double sweepAngle = 360.0;

        public double StartAngle
        {
            get { return this.startAngle; }
            set { this.startAngle = value; }
        }

        public double SweepAngle
        {
            get { return this.sweepAngle; }
            set { this.sweepAngle = value; }
        }
    }
}
