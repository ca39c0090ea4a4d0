/*
 * Names the integer shape type codes stored in shapefile headers and records; Z variants add Z
 * values, M variants add measure (M) values.
 */
namespace DraneVio.Content.ESRI.Shape
{
    internal enum EnumShapeType : int
    {
        NullShape = 0,
        Point = 1,
        PolyLine = 3,
        Polygon = 5,
        MultiPoint = 8,
        PointZ = 11,
        PolyLineZ = 13,
        PolygonZ = 15,
        MultiPointZ = 18,
        PointM = 21,
        PolyLineM = 23,
        PolygonM = 25,
        MultiPointM = 28,
        MultiPatch = 31
    }
}
