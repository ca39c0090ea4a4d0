/*
 * Stores a path as an ordered point collection that AddCoord appends to one point per call, with
 * Complete requiring at least two points. Length, GetPointOnLine and IsPointOnLine walk
 * consecutive point pairs as segments; IsPointOnLine also wraps from the last point to the first
 * when the object is a LinearRing. The first and last points give the endpoints and the closure
 * test, Reverse flips the order in place, and Extent caches a clone of the collection's own
 * extent.
 */
using System;

namespace DraneVio.Geometries
{
    [Serializable]
    public class LineString : Geometry, IComparable
    {
        private PointCollection points = new PointCollection();

        public LineString()
        {

        }

        public virtual bool IsClosed
        {
            get
            {
                return ToPoint == FromPoint;
            }
        }

        public Point FromPoint
        {
            get
            {
                // An empty or null collection yields null instead of an index exception;
                // GetDimesions checks for that null.
                if (this.points == null || this.points.Count == 0)
                {
                    return null;
                }
                return this.points[0];
            }
        }

        public Point ToPoint
        {
            get
            {
                if (this.points == null || this.points.Count == 0)
                {
                    return null;
                }
                return this.points[this.points.Count - 1];
            }
        }

        public PointCollection Points
        {
            get
            {
                return this.points;
            }
            set
            {
                this.points = value;
            }
        }

        public override int Dimension
        {
            get
            {
                return 1;
            }
        }

        public double Length
        {
            get
            {
                double length = 0;
                // Starts at index 1 so each step adds the distance from the previous point; zero
                // or one point gives 0.
                for (int count = 1; count < this.points.Count; count++)
                {
                    length += Math.Distance(this.points[count - 1], this.points[count]);
                }
                return length;
            }
        }

        public override BoundingBox Extent
        {
            get
            {
                if (this.extent == null)
                {
                    // Resets the collection's extent before reading it and caches a clone; when
                    // the collection has no extent, null is returned uncached, so the next read
                    // tries again.
                    this.points.ResetExtent();
                    if (this.points.Extent == null)
                    {
                        return null;
                    }
                    this.extent = this.points.Extent.Clone() as BoundingBox;

                }
                return this.extent;
            }
        }

        /// <summary>
        /// Adds a X coordinate to the current geometry.
        /// </summary>
        /// <param name="x">Value to add.</param>
        public override void AddCoord(double x)
        {
            Point temp = new Point(x);
            this.points.Add(temp);
        }

        /// <summary>
        /// Adds a X, Y coordinates to the current geometry.
        /// </summary>
        /// <param name="x">Value of the X coordinate to add.</param>
        /// <param name="y">Value of the Y coordinate to add.</param>
        public override void AddCoord(double x, double y)
        {
            Point temp = new Point(x, y);
            this.points.Add(temp);
        }

        /// <summary>
        /// Adds a X, Y, Z coordinates to the current geometry.
        /// </summary>
        /// <param name="x">Value of the X coordinate to add</param>
        /// <param name="y">Value of the Y coordinate to add</param>
        /// <param name="z">Value of the Z coordinate to add</param>
        public override void AddCoord(double x, double y, double z)
        {
            Point temp = new Point(x, y, z);
            this.points.Add(temp);
        }
        public override void Complete()
        {
            // Fewer than two points cannot form a segment, so the line is rejected.
            if (this.Points.Count < 2)
            {
                throw new DraneVioException("LineString must have at least 2 points.");
            }
        }
        public override int GetDimesions()
        {
            Point point = this.FromPoint;
            if (point == null)
            {
                return 0;
            }
            return point.GetDimesions();
        }   
        
        /// <summary>
        /// Gets a value indecating if the line-string has been intalized yet.
        /// </summary>
        public override bool Empty
        {
            get
            {
                // A single point still counts as empty, matching the two-point minimum in
                // Complete.
                return this.points.Count <= 1;
            }
        }

        /// <summary>
        /// Reverses the points in the LinearRing defferent the To/FromNode directions.
        /// </summary>
        public void Reverse()
        {
            int PointCount = this.points.Count;
            Point ABuffer;
            // Swaps mirrored pairs up to the middle; with an odd count the middle point stays.
            // Example: five points swap 0 with 4 and 1 with 3.
            for (int a = 0; a < PointCount / 2; a++)
            {
                ABuffer = points[a];
                points[a] = points[(PointCount - 1) - a];
                points[(PointCount - 1) - a] = ABuffer;
            }
        }

        public bool IsPointOnLine(double x, double y, double distance)
        {
            Point firstPoint, secondPoint;
            for (int p = 0; p < this.Points.Count; p++)
            {
                // At the last index a plain line has no further segment and stops with false; a
                // ring goes on with the segment back to the first point.
                if (p == this.Points.Count - 1)
                {
                    if (!(this is LinearRing))
                    {
                        return false;
                    }
                    secondPoint = this.Points[0];
                }
                else
                {
                    secondPoint = this.Points[p + 1];
                }
                firstPoint = this.Points[p];
                // A null point skips its segment.
                if (firstPoint == null)
                {
                    firstPoint = secondPoint;
                    continue;
                }

                // Quick rejection: a point outside the segment's box grown by distance on every
                // side cannot be within distance of the segment.
                if (System.Math.Max(firstPoint.Y, secondPoint.Y) + distance < y || System.Math.Min(firstPoint.Y, secondPoint.Y) - distance > y
                    || System.Math.Max(firstPoint.X, secondPoint.X) + distance < x || System.Math.Min(firstPoint.X, secondPoint.X) - distance > x)
                {
                    firstPoint = secondPoint;
                    continue;
                }

                // The distance to the line through the two points is the distance from the first
                // point times the sine of the angle between the two directions. Example: segment
                // (0,0)-(10,0) and point (5,3): lineToPoint is about 5.83 and the sine about 0.51,
                // giving 3, so a distance of 4 returns true.
                double lineAngle = System.Math.Atan2(firstPoint.Y - secondPoint.Y, firstPoint.X - secondPoint.X);
                double pointAngle = System.Math.Atan2(firstPoint.Y - y, firstPoint.X - x) - lineAngle;
                double lineToPoint = System.Math.Sqrt(System.Math.Pow(firstPoint.Y - y, 2) + System.Math.Pow(firstPoint.X - x, 2));
                double distanceToLine = System.Math.Abs(lineToPoint * System.Math.Sin(pointAngle));

                if (distanceToLine <= distance)
                {
                    return true;
                }
                firstPoint = secondPoint;
            }
            return false;
        }

        public Point GetPointOnLine(double length)
        {
            double totalLength = 0;
            // Finds the first segment where the running length reaches the requested length, then
            // moves along that segment from its start point.
            for (int p = 1; p < this.points.Count; p++)
            {
                double subLength = Math.Distance(this.points[p - 1], this.points[p]);
                totalLength += subLength;
                if (totalLength >= length)
                {
                    double dVertivalRatio = System.Math.Abs(this.points[p].Y - this.points[p - 1].Y) / subLength;
                    double dHorizonalRatio = System.Math.Abs(this.points[p].X - this.points[p - 1].X) / subLength;
                    // length - totalLength + subLength is how far into this segment the point
                    // falls. Example: points (0,0),(3,4) and length 2.5: subLength 5, offset 2.5,
                    // ratios 0.6 and 0.8, giving (1.5, 2).
                    double dHorizonalMod = (length - totalLength + subLength) * dHorizonalRatio;
                    double dVerticalMod = (length - totalLength + subLength) * dVertivalRatio;
                    // The ratios are absolute, so the direction comes from comparing the segment's
                    // end with its start on each axis.
                    if (this.points[p].X > this.points[p - 1].X)
                    {
                        dHorizonalMod += this.points[p - 1].X;
                    }
                    else
                    {
                        dHorizonalMod = this.points[p - 1].X - dHorizonalMod;
                    }
                    if (this.points[p].Y > this.points[p - 1].Y)
                    {
                        dVerticalMod += this.points[p - 1].Y;
                    }
                    else
                    {
                        dVerticalMod = this.points[p - 1].Y - dVerticalMod;
                    }
                    return new Point(dHorizonalMod, dVerticalMod);
                }
            }
            // A length beyond the total length, or fewer than two points, gives null.
            return null;
        }



        public virtual int CompareTo(object obj)
        {
            if (obj is LineString)
            {
                LineString temp = (LineString)obj;
                // Ordering is left to PointCollection, passing this line's points to the other
                // line's collection.
                return temp.Points.CompareTo(this.Points);
            }
            else
            {
                throw new ArgumentException("object is not a LineString");
            }
        }

    }
}
