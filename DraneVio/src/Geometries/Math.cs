namespace DraneVio.Geometries
{
    /// <summary>
    /// Plane measures shared by the geometries.
    /// </summary>
    internal static class Math
    {
        public static double Distance(Point p1, Point p2)
        {
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;
            return System.Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Signed area by the shoelace formula: positive for counter-clockwise points, negative for clockwise.
        /// </summary>
        public static double CaculateArea2D(PointCollection points)
        {
            double area = 0;
            for (int i = 0; i < points.Count; i++)
            {
                Point p1 = points[i];
                Point p2 = points[(i + 1) % points.Count];
                area += p1.X * p2.Y - p2.X * p1.Y;
            }
            return area / 2.0;
        }
    }
}
