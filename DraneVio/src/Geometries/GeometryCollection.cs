using System;
using System.Collections.Generic;

namespace DraneVio.Geometries
{
    /// <summary>
    /// A list of geometries that is itself a geometry: its extent is the union of its members' extents.
    /// </summary>
    [Serializable]
    public abstract class GeometryCollection<T> : List<T>, IGeometryBase where T : IGeometryBase
    {
        private CoordinateReferenceSystem crs = new CoordinateReferenceSystem();
        private string id;
        private BoundingBox extent;

        public CoordinateReferenceSystem CRS
        {
            get { return this.crs; }
            set { this.crs = value; }
        }

        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public abstract int Dimension { get; }

        /// <summary>
        /// Cached after the first read until <see cref="ResetExtent"/>; null while no member has an extent.
        /// </summary>
        public BoundingBox Extent
        {
            get
            {
                if (this.extent == null)
                {
                    foreach (T item in this)
                    {
                        if (item != null)
                        {
                            item.ResetExtent();
                            this.extent = this.extent + item.Extent;
                        }
                    }
                }
                return this.extent;
            }
        }

        public void ResetExtent()
        {
            this.extent = null;
        }
    }

    [Serializable]
    public class PointCollection : GeometryCollection<Point>
    {
        public override int Dimension
        {
            get { return 0; }
        }

        /// <summary>
        /// Orders by count first, then point by point by X, Y and Z; 0 when both hold the same points.
        /// </summary>
        public int CompareTo(PointCollection other)
        {
            if (other == null)
                return 1;
            int result = this.Count.CompareTo(other.Count);
            for (int i = 0; result == 0 && i < this.Count; i++)
            {
                result = this[i].X.CompareTo(other[i].X);
                if (result == 0)
                    result = this[i].Y.CompareTo(other[i].Y);
                if (result == 0)
                    result = this[i].Z.CompareTo(other[i].Z);
            }
            return result;
        }
    }

    [Serializable]
    public class LineStringCollection : GeometryCollection<LineString>
    {
        public override int Dimension
        {
            get { return 1; }
        }
    }

    [Serializable]
    public class LinearRingCollection : GeometryCollection<LinearRing>
    {
        public override int Dimension
        {
            get { return 1; }
        }
    }

    [Serializable]
    public class PolygonCollection : GeometryCollection<Polygon>
    {
        public override int Dimension
        {
            get { return 2; }
        }
    }
}
