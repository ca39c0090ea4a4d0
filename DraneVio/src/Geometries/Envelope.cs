/*
 * Holds an axis-aligned rectangle as two corner points, filled either from four values in one call
 * or from single values fed one at a time. The single-value path walks a counter through min X,
 * min Y, max X and max Y in that order, and the two- and three-value overloads route into it.
 * Complete checks that all four values are numbers and then swaps corners per axis so the
 * lower-left holds the minimum. The min and max properties read the corners, creating a default
 * point on first access, and Extent builds a cached bounding box from them.
 */
using System;

namespace DraneVio.Geometries
{
    [Serializable]
    public sealed class Envelope : Geometry, IComparable
    {
        private Point lowerLeft;
        private Point upperRight;
        /// <summary>
        /// Counts how many values the one-value AddCoord has stored, from 0 up to 4; once it
        /// reaches 4 further values are dropped. The four-value overload does not move it.
        /// </summary>
        private short sequenceTrack;
        public Envelope()
        {

        }

        public Point LowerLeft
        {
            get
            {
                // Creating the point on demand lets MinX, MinY and AddCoord use a corner without a
                // prior set; the backing field stays null until then, which GetDimesions relies
                // on.
                if (this.lowerLeft == null)
                {
                    this.lowerLeft = new Point();
                }
                return this.lowerLeft;
            }
            set
            {
                this.lowerLeft = value;
            }
        }

        public Point UpperRight
        {
            get
            {
                if (this.upperRight == null)
                {
                    this.upperRight = new Point();
                }
                return this.upperRight;
            }
            set
            {
                this.upperRight = value;
            }
        }

        public double MinX 
        {
            get
            {
                return LowerLeft.X;
            }
        }

        public double MaxX
        {
            get 
            {
                return UpperRight.X;
            }
        }

        public double MinY
        {
            get
            {
                return LowerLeft.Y;
            }
        }

        public double MaxY
        {
            get
            {
                return UpperRight.Y;
            }
        }

        public override int Dimension
        {
            get
            {
                // A NaN Z on either corner counts as two-dimensional, so both corners need a Z to
                // report 3.
                if (Double.IsNaN(this.LowerLeft.Z) || Double.IsNaN(this.UpperRight.Z))
                {
                    return 2;
                }
                else
                {
                    return 3;
                }
            }
        }

        public override BoundingBox Extent
        {
            get
            {
                // Built once and then returned as is, so corner changes made after the first read
                // do not show up in it.
                if (this.extent == null)
                {
                    this.extent = new BoundingBox(MinX, MinY, MaxX, MaxY, CRS.GetSRS());
                }
                return this.extent;
            }
        }

        public override void AddCoord(double val)
        {
            // Example: AddCoord(1), (2), (3), (4) sets lower-left to (1, 2) and upper-right to (3,
            // 4); a fifth call hits default and returns before the counter increments.
            switch (sequenceTrack)
            {
                case 0:
                    LowerLeft.X = val;
                    break;
                case 1:
                    LowerLeft.Y = val;
                    break;
                case 2:
                    UpperRight.X = val;
                    break;
                case 3:
                    UpperRight.Y = val;
                    break;
                default:
                    return;
            }
            sequenceTrack++;
        }

        public override void AddCoord(double x, double y)
        {
            // Uses two slots of the sequence, so two pair calls fill the box.
            AddCoord(x);
            AddCoord(y); 
        }

        /// <summary>
        /// This just calls AddCoord(x, y). The n does nothing in this implementation
        /// </summary>
        /// <param name="x">The X coordinate</param>
        /// <param name="y">The Y coordinate</param>
        /// <param name="n">This parameter does nothing</param>
        public override void AddCoord(double x, double y, double n)
        {
            AddCoord(x, y);
        }

        public void AddCoord(double minx, double miny, double maxx, double maxy)
        {
            LowerLeft.X = minx;
            LowerLeft.Y = miny;
            UpperRight.X = maxx;
            UpperRight.Y = maxy;
        }

        public override void Complete()
        {
            // The NaN test runs first because comparisons with NaN are false and the swaps below
            // would silently leave such values in place.
            if (Double.IsNaN(MaxX) || Double.IsNaN(MaxY) || Double.IsNaN(MinX) || Double.IsNaN(MinY))
            {
                throw new DraneVioException("Envelope must set all of the following: minimum X, minimum Y, maximum X and Maximum Y.");
            }

            // Flip X to make sure Min is lower then Max
            if (MaxX < MinX)
            {
                // Example: min X 8 and max X 2 become 2 and 8; Y is checked on its own, so one
                // axis can flip without the other.
                double MinXBuffer = LowerLeft.X;
                LowerLeft.X = UpperRight.X;
                UpperRight.X = MinXBuffer;

            }

            // Flip Y to make sure Min is lower then Max
            if (MaxY < MinY)
            {
                double MinYBuffer = LowerLeft.Y;
                LowerLeft.Y = UpperRight.Y;
                UpperRight.Y = MinYBuffer;
            }
        }
        
        public override int GetDimesions()
        {
            // Reads the field, not the property, so an envelope whose lower-left was never touched
            // reports 0 without creating a point.
            if (this.lowerLeft == null)
            {
                return 0;
            }
            return this.lowerLeft.GetDimesions();
        }
            
            /// <summary>
            /// Gets a value indecating if the envelope has been intalized yet.
            /// </summary>
        public override bool Empty
        {
            get
            {
                // Same test Complete uses to reject an envelope, so when this is false Complete
                // will not throw for missing values.
                return Double.IsNaN(MaxX) || Double.IsNaN(MaxY) || Double.IsNaN(MinX) || Double.IsNaN(MinY);
            }
        }

        /// <summary>
        /// Returns 0 for an envelope with the same corners and -1 for everything else, so this
        /// gives no ordering.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Envelope)
            {
                Envelope temp = (Envelope)obj;
                if (temp.lowerLeft == this.lowerLeft && temp.upperRight == this.upperRight)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                // Null or any other type throws rather than returning an order.
                throw new ArgumentException("object is not an Envelope");
            }
        }
    }
}
