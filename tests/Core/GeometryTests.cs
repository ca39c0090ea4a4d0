/*
 * xUnit tests of geometry types: closing and turn of rings, polygons with holes, line length and
 * points along a line, extents of collections, ellipse containment, and bounding box union and
 * intersection.
 */
using DraneVio;
using DraneVio.Geometries;
using Xunit;

namespace DraneVio.Tests.Core
{
    public class GeometryTests
    {
        /// <summary>
        /// Builds a square in counterclockwise corner order (min,min), (max,min), (max,max),
        /// (min,max). Complete adds the closing point, giving five points.
        /// </summary>
        private static LinearRing Square(double min, double max)
        {
            LinearRing ring = new LinearRing();
            ring.AddCoord(min, min);
            ring.AddCoord(max, min);
            ring.AddCoord(max, max);
            ring.AddCoord(min, max);
            ring.Complete();
            return ring;
        }

        [Fact]
        public void RingClosesOnceAndKnowsItsAreaAndTurn()
        {
            LinearRing ring = Square(0, 10);
            Assert.Equal(5, ring.Points.Count);
            // A second Complete must not add another closing point.
            ring.Complete();
            Assert.Equal(5, ring.Points.Count);
            // Side 10, so 10·10 = 100.
            Assert.Equal(100, ring.Area2D);
            Assert.False(ring.IsClockwise);
            ring.Reverse();
            Assert.True(ring.IsClockwise);
        }

        [Fact]
        public void PolygonHolesAreOutside()
        {
            Polygon polygon = new Polygon();
            polygon.Exterior = Square(0, 10);
            polygon.Interior.Add(Square(4, 6));
            Assert.True(polygon.IsPointInPolygon(2, 2));
            // (5,5) falls in the hole from 4 to 6, and (12,5) lies outside the exterior.
            Assert.False(polygon.IsPointInPolygon(5, 5));
            Assert.False(polygon.IsPointInPolygon(12, 5));
            Assert.Equal(new BoundingBox(0, 0, 10, 10), polygon.Extent);
        }

        [Fact]
        public void LineLengthExtentAndPointOnLine()
        {
            LineString line = new LineString();
            line.AddCoord(0, 0);
            line.AddCoord(10, 0);
            line.AddCoord(10, 10);
            Assert.Equal(20, line.Length);
            Assert.Equal(new BoundingBox(0, 0, 10, 10), line.Extent);
            // Fifteen units along the line: the first 10 reach (10,0), and the remaining 5 go up
            // to (10,5).
            Assert.Equal(new Point(10, 5), line.GetPointOnLine(15));
            // (5, 0.5) lies 0.5 from the first segment and (5, 5) lies 5 from the line; with 1 as
            // the third argument, only the first counts as on the line.
            Assert.True(line.IsPointOnLine(5, 0.5, 1));
            Assert.False(line.IsPointOnLine(5, 5, 1));
        }

        [Fact]
        public void CollectionExtentIsTheUnionOfItsMembers()
        {
            PolygonCollection polygons = new PolygonCollection();
            Polygon first = new Polygon();
            first.Exterior = Square(0, 1);
            Polygon second = new Polygon();
            second.Exterior = Square(5, 8);
            polygons.Add(first);
            polygons.Add(second);
            // Union of (0,0)-(1,1) and (5,5)-(8,8).
            Assert.Equal(new BoundingBox(0, 0, 8, 8), polygons.Extent);
        }

        [Fact]
        public void EllipseContainsWhatItsBoxInscribes()
        {
            Ellipse ellipse = new Ellipse();
            ellipse.LowerLeft = new Point(-2, -1);
            ellipse.UpperRight = new Point(2, 1);
            Assert.True(ellipse.IsPointInRegion(1.9, 0));
            // The box gives semi-axes 2 and 1 about the origin. (1.9, 0) gives (1.9/2)² = 0.9025 ≤
            // 1, so it is inside. (1.9, 0.9) gives 0.9025 + 0.81 = 1.7125 > 1, so it is outside,
            // though still within the box.
            Assert.False(ellipse.IsPointInRegion(1.9, 0.9));
        }

        [Fact]
        public void BoundingBoxUnionAndIntersection()
        {
            BoundingBox a = new BoundingBox(0, 0, 10, 10);
            BoundingBox b = new BoundingBox(5, -5, 20, 5);
            // + yields the smallest box holding both.
            Assert.Equal(new BoundingBox(0, -5, 20, 10), a + b);
            Assert.True(a.Intersects(b));
            // A box lying wholly inside a is expected not to intersect, while one crossing a from
            // side to side does; by these assertions containment does not count.
            Assert.False(a.Intersects(new BoundingBox(2, 2, 3, 3)));
            Assert.False(a.Intersects(new BoundingBox(11, 11, 12, 12)));
            Assert.True(a.Intersects(new BoundingBox(-1, 4, 11, 6)));
            // Adding boxes whose SRS differ throws DraneVioException.
            Assert.Throws<DraneVioException>(() => new BoundingBox(0, 0, 1, 1, "EPSG:4326") + new BoundingBox(0, 0, 1, 1, "EPSG:3857"));
        }
    }
}
