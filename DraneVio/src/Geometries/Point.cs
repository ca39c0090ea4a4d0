/*
 * Keeps coordinates as doubles, with NaN meaning unset. A point is Empty until both X and Y are
 * set, and only then does Extent build a zero-size box at it. The X and Y setters clear that
 * cached box, while Z and M are not part of it and leave it alone. Equality and the hash use X, Y
 * and Z, but not M.
 */
using System;

namespace DraneVio.Geometries
{
    /// <summary>
    /// A position of up to three dimensions with an optional measure; unset coordinates are NaN.
    /// Two points are equal when their coordinates are.
    /// </summary>
    [Serializable]
    public class Point : Geometry
    {
        private double x = double.NaN;
        private double y = double.NaN;
        private double z = double.NaN;
        private double m = double.NaN;

        public Point()
        {
        }

        public Point(double x)
        {
            this.x = x;
        }

        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public Point(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double X
        {
            get { return this.x; }
            // Clearing the extent makes the next Extent read rebuild the box at the new position.
            set { this.x = value; this.extent = null; }
        }

        public double Y
        {
            get { return this.y; }
            set { this.y = value; this.extent = null; }
        }

        public double Z
        {
            get { return this.z; }
            set { this.z = value; }
        }

        public double M
        {
            get { return this.m; }
            set { this.m = value; }
        }

        public override int Dimension
        {
            get { return 0; }
        }

        public override BoundingBox Extent
        {
            get
            {
                if (this.extent == null && !this.Empty)
                {
                    // A degenerate box whose corners are both at the point, e.g. (3,5,3,5) for the
                    // point (3,5).
                    this.extent = new BoundingBox(this.x, this.y, this.x, this.y);
                }
                return this.extent;
            }
        }

        public override bool Empty
        {
            get { return double.IsNaN(this.x) || double.IsNaN(this.y); }
        }

        public override void AddCoord(double x)
        {
            this.X = x;
        }

        public override void AddCoord(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        public override void AddCoord(double x, double y, double z)
        {
            // Goes through the X and Y setters so the extent is cleared, then writes z directly
            // because Z is not part of the extent.
            this.AddCoord(x, y);
            this.z = z;
        }

        public override void Complete()
        {
        }

        /// <summary>
        /// Counts the leading coordinates that are set: X, then Y, then Z.
        /// </summary>
        public override int GetDimesions()
        {
            // Counting stops at the first unset coordinate, so a point with X and Z set but no Y
            // counts 1.
            if (double.IsNaN(this.x))
                return 0;
            if (double.IsNaN(this.y))
                return 1;
            if (double.IsNaN(this.z))
                return 2;
            return 3;
        }

        public static bool operator ==(Point point1, Point point2)
        {
            if (object.ReferenceEquals(point1, point2))
                return true;
            if ((object)point1 == null || (object)point2 == null)
                return false;
            // double.Equals treats NaN as equal to NaN, unlike ==, so two points that both leave Z
            // unset still compare equal; M is not compared.
            return point1.x.Equals(point2.x) && point1.y.Equals(point2.y) && point1.z.Equals(point2.z);
        }

        public static bool operator !=(Point point1, Point point2)
        {
            return !(point1 == point2);
        }

        public override bool Equals(object obj)
        {
            return (obj is Point) && ((Point)obj == this);
        }

        public override int GetHashCode()
        {
            // Without the shift, X and Y would be interchangeable in the XOR, so (1,2) and (2,1)
            // would always collide; the fields match those compared by ==.
            return this.x.GetHashCode() ^ (this.y.GetHashCode() << 1) ^ this.z.GetHashCode();
        }
    }
}
