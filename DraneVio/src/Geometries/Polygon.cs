/*
 * Hands coordinate building, completion and the dimension count to the exterior ring. The extent
 * is copied from the exterior ring and cached until Exterior is replaced. A point test first
 * requires the point to be inside the exterior ring, then rejects it if any interior ring encloses
 * it.
 */
using System;

namespace DraneVio.Geometries
{
    /// <summary>
    /// An area bounded by an exterior ring, with holes cut by the interior rings. Coordinates
    /// added to the polygon go to its exterior ring.
    /// </summary>
    [Serializable]
    public class Polygon : Geometry
    {
        private LinearRing exterior = new LinearRing();
        private LinearRingCollection interior = new LinearRingCollection();

        public LinearRing Exterior
        {
            get { return this.exterior; }
            // Only replacing the exterior clears the cached extent; the interior rings never take
            // part in it.
            set { this.exterior = value; this.extent = null; }
        }

        public LinearRingCollection Interior
        {
            get { return this.interior; }
            set { this.interior = value; }
        }

        public override int Dimension
        {
            get { return 2; }
        }

        public override BoundingBox Extent
        {
            get
            {
                // If the exterior ring has no extent yet, the result stays null and is tried again
                // on the next read.
                if (this.extent == null && this.exterior != null)
                {
                    this.extent = this.exterior.Extent;
                }
                return this.extent;
            }
        }

        public override bool Empty
        {
            get { return this.exterior == null || this.exterior.Empty; }
        }

        /// <summary>
        /// True when the point lies in the exterior ring and in none of the interior rings.
        /// </summary>
        public bool IsPointInPolygon(double x, double y)
        {
            // A null exterior encloses nothing, so the point counts as outside.
            if (this.exterior == null || !this.exterior.IsPointInEnclosedArea(x, y))
                return false;
            if (this.interior != null)
            {
                foreach (LinearRing ring in this.interior)
                {
                    // Inside a hole means outside the polygon: a point inside the exterior ring
                    // but also inside any interior ring returns false.
                    if (ring.IsPointInEnclosedArea(x, y))
                        return false;
                }
            }
            return true;
        }

        public override void AddCoord(double x)
        {
            this.exterior.AddCoord(x);
        }

        public override void AddCoord(double x, double y)
        {
            this.exterior.AddCoord(x, y);
        }

        public override void AddCoord(double x, double y, double z)
        {
            this.exterior.AddCoord(x, y, z);
        }

        public override void Complete()
        {
            this.exterior.Complete();
        }

        public override int GetDimesions()
        {
            // Gives 0 when there is no exterior ring.
            return this.exterior == null ? 0 : this.exterior.GetDimesions();
        }
    }
}
