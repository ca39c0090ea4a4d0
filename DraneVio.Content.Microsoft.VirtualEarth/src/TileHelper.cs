/*
 * Picks a tile zoom level for a geographic box and works out which square block of 256-pixel
 * spherical Mercator tiles covers a view of a given pixel size. FindBestZoomLevel turns the box's
 * rough ground size and the view's pixel diagonal into meters per pixel and looks that up in the
 * zoom table. A public CalculateTileMetrics overload then stores the box and its midpoint. The
 * locked private overload projects the midpoint to pixel and tile coordinates, sizes a square grid
 * and grows GridPoints to match. ViewSize should be set before either step, since both scale by
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DraneVio;

namespace DraneVio.Content.Microsoft.VirtualEarth
{
    [Serializable()]
    public class TileHelper
    {
        /// <summary>
        /// Equatorial radius in meters; the next two constants are 2π and π times it, the world's
        /// width and half width in projected meters.
        /// </summary>
        public const double EARTH_RADIUS = 6378137;
        public const double EARTH_CIRCUM = 40075016.68557849;
        public const double EARTH_HALF_CIRC = 20037508.342789244;
        /// <summary>
        /// Only seeds the default TileSize; the projection and tile math below use a literal 256
        /// and never read TileSize.
        /// </summary>
        static int TILE_SIZE_DEFAULT = 256;
        /// <summary>
        /// Maps meters per pixel to zoom level; SortedList keeps keys ascending, so Keys[0] is 0.3
        /// (zoom 19) and enumeration runs from finest to coarsest.
        /// </summary>
        SortedList<double, int> _ZoomRefTable;

        Size _ViewSize;
        Size _TileSize = new Size(TILE_SIZE_DEFAULT, TILE_SIZE_DEFAULT);
        /// <summary>
        /// Holds the grid's radius in tiles around the centre tile, not its full width; the metrics
        /// step sets both dimensions to the same value.
        /// </summary>
        Size _GridSize = new Size(0, 0);

        /// <summary>
        /// Starts at 0 and changes only through the two-argument CalculateTileMetrics.
        /// </summary>
        int _ZoomLevel;
        BoundingBox _SourceBBox;
        double _CentroidLatitude; // this is the geometric center of the image in lat/lon
        double _CentroidLongitude;
        int _CentroidColumn;
        int _CentroidRow;
        /// <summary>
        /// Holds the count of tile rows at the current zoom (2^zoom), not the last row index.
        /// </summary>
        int _MaxRow;
        int _CentroidX;
        int _CentroidY;
        /// <summary>
        /// False before the first calculation and while the private CalculateTileMetrics runs, true
        /// once it finishes.
        /// </summary>
        bool _Ready;

        /// <summary>
        /// Holds tile offsets from the centre tile, ordered ring by ring outward; null until the
        /// first calculation and only ever appended to.
        /// </summary>
        public List<Point> GridPoints;

        public TileHelper()
        {
            _ZoomRefTable = new SortedList<double, int>(18);
            BuildZoomList();
        }

        public Size ViewSize
        {
            get { return _ViewSize; }
            set { _ViewSize = value; }
        }

        public double CentroidLatitude
        {
            get { return _CentroidLatitude; }
            set { _CentroidLatitude = value; }
        }

        public double CentroidLongitude
        {
            get { return _CentroidLongitude; }
            set { _CentroidLongitude = value; }
        }

        public int CentroidColumn
        {
            get { return _CentroidColumn; }
        }

        public int CentroidRow
        {
            get { return _CentroidRow; }
        }

        public int MaxRow
        {
            get { return _MaxRow; }
        }

        public int CentroidX
        {
            get { return _CentroidX; }
        }

        public int CentroidY
        {
            get { return _CentroidY; }
        }

        public Size TileSize
        {
            get { return _TileSize; }
            set { _TileSize = value; }
        }

        public Size GridSize
        {
            get { return _GridSize; }
            set { _GridSize = value; }
        }

        public bool Ready
        {
            get { return _Ready; }
        }

        public int ZoomLevel
        {
            get { return _ZoomLevel; }
        }

        public SortedList<double, int> ZoomTable
        {
            get { return _ZoomRefTable; }
        }

        /// <summary>
        /// Each key is EARTH_CIRCUM / (256 · 2^zoom), rounded: zoom 1 gives 40075016.69 / 512 ≈
        /// 78271.52 meters per pixel, and each next level halves it.
        /// </summary>
        private void BuildZoomList()
        {
            _ZoomRefTable.Add(78271.52, 1);
            _ZoomRefTable.Add(39135.76, 2);
            _ZoomRefTable.Add(19567.88, 3);
            _ZoomRefTable.Add(9783.94, 4);
            _ZoomRefTable.Add(4891.97, 5);
            _ZoomRefTable.Add(2445.98, 6);
            _ZoomRefTable.Add(1222.99, 7);
            _ZoomRefTable.Add(611.5, 8);
            _ZoomRefTable.Add(305.75, 9);
            _ZoomRefTable.Add(152.87, 10);
            _ZoomRefTable.Add(76.44, 11);
            _ZoomRefTable.Add(38.22, 12);
            _ZoomRefTable.Add(19.11, 13);
            _ZoomRefTable.Add(9.55, 14);
            _ZoomRefTable.Add(4.78, 15);
            _ZoomRefTable.Add(2.39, 16);
            _ZoomRefTable.Add(1.19, 17);
            _ZoomRefTable.Add(0.6, 18);
            _ZoomRefTable.Add(0.3, 19);
        }

        /// <summary>
        /// Returns the highest zoom whose meters per pixel is still at least what the box needs, so
        /// the whole box fits in ViewSize; the result is always from 1 to 19.
        /// </summary>
        public int FindBestZoomLevel(BoundingBox argBBox)
        {
            double getDiagonal;
            double getGroundResolution;
            double maxX = argBBox.MaxX;
            double minX = argBBox.MinX;
            double maxY = argBBox.MaxY;
            double minY = argBBox.MinY;

            double deltaLat;
            double deltaLon;
            // Box sides in miles: 69.1 miles per degree of latitude, and a fixed 53 miles per
            // degree of longitude whatever the box's latitude.
            deltaLat = 69.1 * (maxY - minY);
            deltaLon = 53F * (maxX - minX);
            getDiagonal = Math.Sqrt((deltaLat * deltaLat)
                        + (deltaLon * deltaLon));

            // Ground diagonal in meters over view diagonal in pixels gives meters per pixel, e.g.
            // a 100 km diagonal over 1000 pixels is 100.
            getGroundResolution = getDiagonal * 1609.344  //convert from miles to meters
                        / Math.Sqrt((_ViewSize.Width * _ViewSize.Width)
                                + (_ViewSize.Height * _ViewSize.Height));

            // Clamping into the table's range, 0.3 to 78271.52, makes the loop always stop on a
            // key; a zero-size box becomes 0.3 and yields zoom 19, a zero ViewSize yields zoom 1.
            if (getGroundResolution > 78271.52)
            {
                getGroundResolution = 78271.52;
            }
            if (getGroundResolution < _ZoomRefTable.Keys[0])
            {
                getGroundResolution = _ZoomRefTable.Keys[0];
            }

            int getZoomLevel = 0;
            // Keys ascend, so the first key not below the resolution is the finest level that
            // still fits; 100 m/px passes 76.44 and stops at 152.87, giving zoom 10.
            foreach (KeyValuePair<double, int> kvp in _ZoomRefTable)
            {
                getZoomLevel = kvp.Value;
                if (getGroundResolution <= kvp.Key)
                {
                    break;
                }

            }
            return getZoomLevel;
        }

        /// <summary>
        /// Sets zoom and source box, puts the centroid at the box's midpoint in degrees and
        /// recomputes; any CentroidLatitude or CentroidLongitude set earlier is overwritten.
        /// </summary>
        public void CalculateTileMetrics(int zoom, BoundingBox bbox)
        {
            if(zoom != _ZoomLevel)
            {
                _ZoomLevel = zoom;
            }

            if (_SourceBBox != bbox)
            {
                _SourceBBox = (BoundingBox)bbox.Clone();
            }

            _CentroidLatitude = (bbox.MaxY + bbox.MinY) / 2;
            _CentroidLongitude = (bbox.MaxX + bbox.MinX) / 2;

            CalculateTileMetrics();

        }

        /// <summary>
        /// Same as above but keeps the current zoom, which is 0 until the two-argument overload
        /// sets it.
        /// </summary>
        public void CalculateTileMetrics(BoundingBox bbox)
        {
            if (_SourceBBox != bbox)
            {
                _SourceBBox = (BoundingBox)bbox.Clone();
            }

            _CentroidLatitude = (bbox.MaxY + bbox.MinY) / 2;
            _CentroidLongitude = (bbox.MaxX + bbox.MinX) / 2;

            CalculateTileMetrics();
        }

        /// <summary>
        /// Synchronized locks this instance, so two recomputations cannot interleave; the public
        /// overloads write the box and centroid before the lock is taken.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void CalculateTileMetrics()
        {
            _Ready = false;

            int numCol = 0;
            int numRow = 0;

            int desiredCount = 0;

            double tileWidth = 0;
            double tileHeight = 0;

            _CentroidX = LongitudeToXAtZoom(_CentroidLongitude, _ZoomLevel);
            _CentroidY = LatitudeToYAtZoom(_CentroidLatitude, _ZoomLevel);
            // Integer division by the 256-pixel tile edge gives the column and row of the tile
            // holding the centroid pixel.
            _CentroidColumn = _CentroidX / 256;
            _CentroidRow = _CentroidY / 256;
            // The equator's y is half the world height, 128 · 2^zoom, so dividing by 128 gives
            // 2^zoom; zoom 3 gives 1024 / 128 = 8.
            _MaxRow = LatitudeToYAtZoom(0, _ZoomLevel) / 128;

            // tip: find the number of tiles geographically, not pixel wise
            double scaleX = _ViewSize.Width / (_SourceBBox.MaxX - _SourceBBox.MinX);
            double scaleY = _ViewSize.Height / (_SourceBBox.MaxY - _SourceBBox.MinY);

            BoundingBox tileBBox = TileXYToBoundingBox(_CentroidColumn, _CentroidRow, _ZoomLevel);
            // Projects the centre tile's corners into view pixels, flipping y to grow downward, so
            // tileStartPixelY (south edge) exceeds tileEndPixelY (north edge).
            int tileStartPixelX = (int)((scaleX) * (tileBBox.MinX - _SourceBBox.MinX));
            int tileStartPixelY = (int)(_ViewSize.Height - (scaleY) * (tileBBox.MinY - _SourceBBox.MinY));

            int tileEndPixelX = (int)((scaleX) * (tileBBox.MaxX - _SourceBBox.MinX));
            int tileEndPixelY = (int)(_ViewSize.Height - (scaleY) * (tileBBox.MaxY - _SourceBBox.MinY));

            // A tile collapsing to zero pixels on either axis would divide by zero below;
            // desiredCount then stays 0 and is raised to 1.
            if (tileEndPixelX != tileStartPixelX && tileEndPixelY != tileStartPixelY)
            {
                tileWidth = tileEndPixelX - tileStartPixelX;
                tileHeight = tileStartPixelY - tileEndPixelY;

                // Tiles needed on each side of the centre tile, plus 1: width 800 and tile width
                // 256 give ceil(544 / 256 / 2) = 2, then 3. A tile wider than the view gives ceil
                // of a value in (-0.5, 0], so 0 + 1 = 1.
                numCol = (int)Math.Ceiling(((_ViewSize.Width - tileWidth) / tileWidth) / 2.0F) + 1;
                numRow = (int)Math.Ceiling(((_ViewSize.Height - tileHeight) / tileHeight) / 2.0F) + 1;

                desiredCount = (numCol > numRow) ? numCol : numRow;
            }

            if(desiredCount == 0)
            {
                desiredCount = 1;
            }

            _GridSize.Width = desiredCount;
            _GridSize.Height = desiredCount;

            InitializeGridPoints();
            _Ready = true;
        }

        private int LatitudeToYAtZoom(double lat, int zoom)
        {
            double pixelSize;
            double fudgeLat;
            double radLat;
            double numerator;
            int pixelY;

            pixelSize = EARTH_CIRCUM / ((1 << zoom) * 256);
            fudgeLat = Math.Sin(DegToRad(lat));
            numerator = Math.Log((1 + fudgeLat) / (1 - fudgeLat));
            // 3189068.5 is EARTH_RADIUS / 2, so this is R · atanh(sin lat), the Mercator northing
            // in meters; latitude 0 gives 0.
            radLat = 3189068.5 * numerator;
            // Subtracting from the north edge puts y = 0 at the top, growing southward; at zoom 1
            // the equator lands at 20037508.34 / 78271.52 = 256.
            pixelY = (int)Math.Round(((EARTH_HALF_CIRC - radLat) / pixelSize));

            return pixelY;
        }

        private int LongitudeToXAtZoom(double lon, int zoom)
        {
            double pixelSize;
            double radLon;
            int pixelX;

            pixelSize = EARTH_CIRCUM / ((1 << zoom) * 256);
            radLon = EARTH_RADIUS * DegToRad(lon);
            // Adding half the circumference puts x = 0 at longitude -180; at zoom 1 longitude 0
            // maps to 256 and 180 to 512.
            pixelX = (int)Math.Round(((EARTH_HALF_CIRC + radLon) / pixelSize));

            return pixelX;
        }

        private double RadToDeg(double d)
        {
            return ((d / Math.PI) * 180);
        }

        private double DegToRad(double d)
        {
            return ((d * Math.PI) / 180);
        }

        /// <summary>
        /// Grows GridPoints to every offset within GridSize tiles of the centre, one square ring at
        /// a time, so radius g fills (2g + 1)² entries ordered by ring.
        /// </summary>
        private void InitializeGridPoints()
        {
            if (GridPoints == null)
            {
                // First call seeds radius 1: centre, four edge neighbours, then four diagonal
                // ones, nine points.
                GridPoints = new List<Point>(50);
                GridPoints.Add(new Point(0, 0));
                int[,] side = { { 1, 0 }, { 0, 1 }, { -1, 0 }, { 0, -1 } };
                int[,] corner = { { 1, 1 }, { -1, 1 }, { -1, -1 }, { 1, -1 } };

                for (int i = 0; i < side.GetLength(0); i++)
                {
                    GridPoints.Add(new Point(side[i, 0], side[i, 1]));
                }

                for (int i = 0; i < corner.GetLength(0); i++)
                {
                    GridPoints.Add(new Point(corner[i, 0], corner[i, 1]));
                }
            }

            int gridSize = _GridSize.Width;
            // Radius already present, read off the perfect-square count: 9 points gives (3 - 1) /
            // 2 = 1.
            int minGridSize = ((int)Math.Sqrt(GridPoints.Count) - 1) / 2;
            int maxCount = (int)Math.Pow(gridSize * 2 + 1, 2);

            // The list is never shrunk, so after a smaller GridSize it keeps outer rings; only the
            // first (2g + 1)² entries form radius g.
            if (maxCount > GridPoints.Count)
            {
                int start;
                int end;
                int curX;
                int curY;

                for (int i = minGridSize + 1; i <= gridSize; i++)
                {
                    // Indices of ring i - 1 in the list: for i = 3 that is 9 through 24, ring 2's
                    // 16 points, each pushed one step outward to build ring i.
                    start = (i == 2) ? 1 : (int)Math.Pow((i - 2) * 2 + 1, 2);
                    end = (int)Math.Pow((i - 1) * 2 + 1, 2) - 1;

                    for (int j = start; j <= end; j++)
                    {
                        curX = this.GridPoints[j].X;
                        curY = this.GridPoints[j].Y;

                        // A point on an axis (one coordinate zero) yields exactly one new point,
                        // one step further along that axis.
                        if (curX * curY == 0)
                        {
                            Point p = new Point(curX, curY);

                            if (curX > 0 && curY == 0)
                            {
                                p.X += 1;
                            }
                            else if (curX == 0 && curY > 0)
                            {
                                p.Y += 1;
                            }
                            else if (curX < 0 && curY == 0)
                            {
                                p.X -= 1;
                            }
                            else if (curX == 0 && curY < 0)
                            {
                                p.Y -= 1;
                            }

                            this.GridPoints.Add(p);
                        }
                        else // 4 cases here, 2 sets
                        {
                            // Off-axis points branch by quadrant. A diagonal corner (|x| = |y|)
                            // yields three points, a step out in x, in y and on the diagonal; any
                            // other point yields one, stepped along its larger coordinate and
                            // carried in p1 either way.
                            bool xflag = false;
                            bool yflag = false;
                            bool cflag = false;

                            Point p1 = new Point(curX, curY);
                            Point p2 = new Point(curX, curY);
                            Point p3 = new Point(curX, curY);

                            int absX = Math.Abs(curX);
                            int absY = Math.Abs(curY);

                            if (curX > 0 && curY > 0)
                            {
                                if (absX == absY)
                                {
                                    p1.X = p1.X + 1;
                                    p2.Y = p2.Y + 1;
                                    p3.X = p3.X + 1;
                                    p3.Y = p3.Y + 1;
                                    cflag = yflag = xflag = true;
                                }
                                else if (absX > absY)
                                {
                                    p1.X = p1.X + 1;
                                    xflag = true;
                                }
                                else
                                {
                                    p1.Y = p1.Y + 1;
                                    xflag = true;
                                }
                            }
                            else if (curX < 0 && curY > 0)
                            {
                                if (absX == absY)
                                {
                                    p1.X = p1.X - 1;
                                    p2.Y = p2.Y + 1;
                                    p3.X = p3.X - 1;
                                    p3.Y = p3.Y + 1;
                                    cflag = yflag = xflag = true;
                                }
                                else if (absX > absY)
                                {
                                    p1.X = p1.X - 1;
                                    xflag = true;
                                }
                                else
                                {
                                    p1.Y = p1.Y + 1;
                                    xflag = true;
                                }
                            }
                            else if (curX < 0 && curY < 0)
                            {
                                if (absX == absY)
                                {
                                    p1.X = p1.X - 1;
                                    p2.Y = p2.Y - 1;
                                    p3.X = p3.X - 1;
                                    p3.Y = p3.Y - 1;
                                    cflag = yflag = xflag = true;
                                }
                                else if (absX > absY)
                                {
                                    p1.X = p1.X - 1;
                                    xflag = true;
                                }
                                else
                                {
                                    p1.Y = p1.Y - 1;
                                    xflag = true;
                                }
                            }
                            else if (curX > 0 && curY < 0)
                            {
                                if (absX == absY)
                                {
                                    p1.X = p1.X + 1;
                                    p2.Y = p2.Y - 1;
                                    p3.X = p3.X + 1;
                                    p3.Y = p3.Y - 1;
                                    cflag = yflag = xflag = true;
                                }
                                else if (absX > absY)
                                {
                                    p1.X = p1.X + 1;
                                    xflag = true;
                                }
                                else
                                {
                                    p1.Y = p1.Y - 1;
                                    xflag = true;
                                }
                            }

                            // Adds p1, p2, p3 in that order; ring 1 to ring 2 gives 4 axis points
                            // plus 4 × 3 corner points, 16, matching 25 - 9.
                            if (xflag == true)
                            {
                                this.GridPoints.Add(p1);
                            }
                            if (yflag == true)
                            {
                                this.GridPoints.Add(p2);
                            }
                            if (cflag == true)
                            {
                                this.GridPoints.Add(p3);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inverts the projection for one tile, turning its pixel corners into longitude (MinX,
        /// MaxX) and latitude (MinY, MaxY) in degrees.
        /// </summary>
        public BoundingBox TileXYToBoundingBox(int tilex, int tiley, int zoomLevel)
        {
            double pixelSize;
            BoundingBox returnBox = new BoundingBox();

            pixelSize = EARTH_CIRCUM / ((1 << zoomLevel) * 256);

            double pixelX = tilex * 256.0;
            double pixelY = tiley * 256.0;

            //nw
            returnBox.MinX = RadToDeg(((pixelX * pixelSize - EARTH_HALF_CIRC) / EARTH_RADIUS));
            // The far edge is taken 257.2 pixels from the tile origin rather than 256, so the box
            // reaches 1.2 pixels past the east edge, and likewise past the south edge below.
            returnBox.MaxX = RadToDeg((((pixelX + 257.2) * pixelSize - EARTH_HALF_CIRC) / EARTH_RADIUS));

            // With v = exp(2 · northing / R), (v - 1) / (v + 1) is tanh(northing / R), which
            // equals sin(latitude), so Asin recovers the latitude.
            double val3 = Math.Exp((EARTH_HALF_CIRC - ((pixelY + 257.2) * pixelSize)) * 2.0 / EARTH_RADIUS);
            returnBox.MinY = RadToDeg((Math.Asin(((val3 - 1) / (val3 + 1)))));

            double val4 = Math.Exp((EARTH_HALF_CIRC - (pixelY * pixelSize)) * 2.0 / EARTH_RADIUS);
            returnBox.MaxY = RadToDeg(Math.Asin(((val4 - 1) / (val4 + 1))));

            return returnBox;
        }
    }
}
