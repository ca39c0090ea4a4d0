/*
 * Treats a line string as a closed ring: Complete appends a clone of the first point when the ends
 * differ and then requires four points, so a triangle is three distinct points plus the closing
 * one. Area and orientation come from the signed area, and IsPointInEnclosedArea counts edge
 * crossings using Intersect.
 */
using System;


namespace DraneVio.Geometries
{
    [Serializable]
    public class LinearRing : LineString, IComparable
    {
        public LinearRing()
            : base()
        {
            
        }

        public override void  Complete()
	    {
            if (!this.IsClosed)
            {
                this.Points.Add(this.Points[0].Clone() as Point);
            }
            if (this.Points.Count < 4)
            {
                throw new DraneVioException("LinearRing must have at least 4 points.");
            }
	    }
        /// <summary>
        /// Gets a value indecating if the LinearRing has been intalized yet.
        /// </summary>
        public override bool Empty
        {
            get
            {
                return this.Points.Count < 4;
            }
        }

        public virtual double Area2D
        {
            get
            {
                return Math.CaculateArea2D(this.Points);
            }
        }

        public virtual bool IsClockwise
        {
            get
            {
                // A negative signed area is read as clockwise.
                return Math.CaculateArea2D(this.Points) < 0;
            }
        }

        public virtual bool IsPointInEnclosedArea(double x, double y)
        {
            // Based upon the Jordan Curve Theorm
            bool bResult = false;
            Point pPrev = null;
            foreach (Point p in this.Points)
            {
                if (pPrev == null)
                {
                    pPrev = p;
                    continue;
                }
                // Each edge crossed by a ray from the point toward increasing X flips inside and
                // outside. Example: square (0,0),(10,0),(10,10),(0,10),(0,0) and point (5,5): only
                // the edge at X 10 is crossed, so the result is true.
                if (this.Intersect(x, y, pPrev, p))
                {
                    bResult = !bResult;
                }
                pPrev = p;
            }
            // A ring that is not closed still gets its closing edge tested.
            if (!this.IsClosed && this.Intersect(x, y, pPrev, this.Points[0]))
            {
                bResult = !bResult;
            }

            return bResult;
        }

        private bool Intersect(double x, double y, Point pt1, Point pt2)
        {
            // The half-open Y test counts a vertex lying on the ray only once and excludes
            // horizontal edges, which also keeps the division from meeting equal Y values.
            return ((pt2.Y <= y && y < pt1.Y) || (pt1.Y <= y && y < pt2.Y)) && x < (pt1.X - pt2.X) * (y - pt2.Y) / (pt1.Y - pt2.Y) + pt2.X;
        }


        #region IComparable Members

        public override int CompareTo(object obj)
        {
            if (obj is LinearRing)
            {
                LinearRing temp = (LinearRing)obj;
                return temp.Points.CompareTo(this.Points);
            }
            else
            {
                throw new ArgumentException("object is not a LinearRing");
            }
        }

        #endregion
    }
}
