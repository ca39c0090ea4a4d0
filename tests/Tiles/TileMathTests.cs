/*
 * Tests the tile arithmetic of the Virtual Earth, Yahoo and MapGuide tile helpers against fixed
 * views: zoom choice, the box of a tile at a column and row, and the grid a helper derives for a
 * view. The Virtual Earth and Yahoo tests set ViewSize before asking for a zoom or tile metrics,
 * and call CalculateTileMetrics before reading Ready, the centroid tile or the grid offsets.
 * AssertGridCovers is shared by both grid tests, while the MapGuide tests check scale, rescaling
 * and the visible tile range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DraneVio;
using Xunit;
using MapGuideTiles = DraneVio.Content.OSGeo.MGOS.TileHelper;
using VirtualEarthTiles = DraneVio.Content.Microsoft.VirtualEarth.TileHelper;
using YahooTiles = DraneVio.Content.Yahoo.Maps.TilingHelper;

namespace DraneVio.Tests.Tiles
{
    public class TileMathTests
    {
        /// <summary>
        /// A view 0.7 degrees wide and 0.45 tall whose centre is (10.35, 50.225); at a 256-pixel
        /// view both web helpers pick zoom 9 for it.
        /// </summary>
        internal static readonly BoundingBox View = new BoundingBox(10, 50, 10.7, 50.45);

        /// <summary>
        /// The centre tile holds the view's centre, and the first (2n+1)^2 grid offsets are
        /// distinct tiles that cover every corner of the view.
        /// </summary>
        private static void AssertGridCovers(BoundingBox view, int col, int row, List<Point> offsets, int n, Func<int, int, BoundingBox> tile)
        {
            // For View this checks the point (10.35, 50.225).
            Assert.True(tile(col, row).Contains((view.MinX + view.MaxX) / 2, (view.MinY + view.MaxY) / 2));
            // With n = 1 the grid is the first 9 offsets; GetRange throws if the list holds fewer.
            List<Point> grid = offsets.GetRange(0, (2 * n + 1) * (2 * n + 1));
            // A repeated offset would make Distinct return fewer items than the grid holds.
            Assert.Equal(grid.Count, grid.Distinct().Count());
            // Each of the four corners must lie in at least one grid tile, so the grid spans the
            // whole view.
            foreach (double x in new[] { view.MinX, view.MaxX })
                foreach (double y in new[] { view.MinY, view.MaxY })
                    Assert.Contains(grid, p => tile(col + p.X, row + p.Y).Contains(x, y));
        }

        [Fact]
        public void VirtualEarthZoomFitsTheViewWithinLevelsOneToNineteen()
        {
            VirtualEarthTiles helper = new VirtualEarthTiles();
            helper.ViewSize = new Size(256, 256);
            // Virtual Earth levels grow finer upward: the whole world needs level 1 and a box of
            // about a metre reaches 19.
            Assert.Equal(9, helper.FindBestZoomLevel(View));
            Assert.Equal(1, helper.FindBestZoomLevel(new BoundingBox(-180, -85, 180, 85)));
            Assert.Equal(19, helper.FindBestZoomLevel(new BoundingBox(10, 50, 10.00001, 50.00001)));
        }

        [Fact]
        public void VirtualEarthTilesCountRowsDownFromTheNorthLimit()
        {
            VirtualEarthTiles helper = new VirtualEarthTiles();
            // Row 0 starts at the Mercator north limit, row 1 at the equator, and column 1 at the
            // prime meridian.
            Assert.Equal(85.0511, helper.TileXYToBoundingBox(0, 0, 1).MaxY, 4);
            Assert.Equal(0, helper.TileXYToBoundingBox(0, 1, 1).MaxY, 9);
            Assert.Equal(0, helper.TileXYToBoundingBox(1, 0, 1).MinX, 9);
            // InRange accepts any east edge from 0 to 1 degree rather than exactly 0.
            Assert.InRange(helper.TileXYToBoundingBox(0, 0, 1).MaxX, 0, 1);
        }

        [Fact]
        public void VirtualEarthGridCoversTheView()
        {
            VirtualEarthTiles helper = new VirtualEarthTiles();
            helper.ViewSize = new Size(256, 256);
            helper.CalculateTileMetrics(9, View);
            Assert.True(helper.Ready);
            // At level 9 there are 2^9 = 512 rows.
            Assert.Equal(512, helper.MaxRow);
            // GridSize.Width is the n of the (2n+1) by (2n+1) grid.
            AssertGridCovers(View, helper.CentroidColumn, helper.CentroidRow, helper.GridPoints, helper.GridSize.Width,
                (x, y) => helper.TileXYToBoundingBox(x, y, 9));
        }

        [Fact]
        public void YahooZoomCountsUpFromOneFinest()
        {
            YahooTiles helper = new YahooTiles();
            helper.ViewSize = new Size(256, 256);
            // Yahoo levels run the other way: the world needs 18 and the tiny box 1, while View
            // still lands on 9.
            Assert.Equal(9, helper.FindBestZoomLevel(View));
            Assert.Equal(18, helper.FindBestZoomLevel(new BoundingBox(-180, -85, 180, 85)));
            Assert.Equal(1, helper.FindBestZoomLevel(new BoundingBox(10, 50, 10.00001, 50.00001)));
        }

        [Fact]
        public void YahooTilesCountRowsUpFromTheEquator()
        {
            YahooTiles helper = new YahooTiles();
            // At level 17 tile (1, 0) has its corner at (0, 0), so row 0 lies just north of the
            // equator and row -1 reaches down to the south limit.
            BoundingBox north = helper.TileXYToBoundingBox(1, 0, 17);
            Assert.Equal(0, north.MinX, 9);
            Assert.Equal(0, north.MinY, 9);
            Assert.Equal(-85.0511, helper.TileXYToBoundingBox(0, -1, 17).MinY, 4);
        }

        [Fact]
        public void YahooBoxAloneGivesTheSameCentreTileAsWithAZoom()
        {
            YahooTiles helper = new YahooTiles();
            helper.ViewSize = new Size(256, 256);
            // Zoom 9 is what FindBestZoomLevel picks for View, so the overload without a zoom must
            // reach the same centre tile.
            helper.CalculateTileMetrics(9, View);
            Point centre = new Point(helper.CentroidColumn, helper.CentroidRow);
            helper.CalculateTileMetrics(View);
            Assert.Equal(centre, new Point(helper.CentroidColumn, helper.CentroidRow));
        }

        [Fact]
        public void YahooGridCoversACoarseView()
        {
            // A view of 40 by 60 degrees across the equator and the meridian, shown in 200 pixels,
            // calls for Yahoo level 16.
            BoundingBox view = new BoundingBox(-15, -29, 25, 31);
            YahooTiles helper = new YahooTiles();
            helper.ViewSize = new Size(200, 200);
            int zoom = helper.FindBestZoomLevel(view);
            Assert.Equal(16, zoom);
            helper.CalculateTileMetrics(zoom, view);
            Assert.True(helper.Ready);
            AssertGridCovers(view, helper.CentroidColumn, helper.CentroidRow, helper.GridPoints, helper.GridSize.Width,
                (x, y) => helper.TileXYToBoundingBox(x, y, zoom));
        }

        [Fact]
        public void MapGuideScaleIsSetByTheSideThatFillsTheDisplayFirst()
        {
            MapGuideTiles helper = new MapGuideTiles(10000, 0, 0, 0.01, 0.01);
            double unit = helper.UnitPerPixel;
            // At scale 10000 the view is 400 by 100 pixels; the longer side must shrink to 200, so
            // the scale doubles to 20000 whichever side is longer.
            Assert.Equal(20000, helper.CalculateScale(400 * unit, 100 * unit, 200, 200), 6);
            Assert.Equal(20000, helper.CalculateScale(100 * unit, 400 * unit, 200, 200), 6);
        }

        [Fact]
        public void MapGuideCalculateAtANewScaleUsesThatScale()
        {
            MapGuideTiles helper = new MapGuideTiles(10000, 0, 0, 0.01, 0.01);
            helper.Calculate(0.001, 0.001, 0.009, 0.009);
            double unit = helper.UnitPerPixel;
            // Units per pixel grow with the scale, so going from 10000 to 20000 doubles them.
            helper.Calculate(20000, 0.001, 0.001, 0.009, 0.009);
            Assert.Equal(20000, helper.Scale);
            Assert.Equal(2 * unit, helper.UnitPerPixel, 12);
        }

        [Fact]
        public void MapGuideReScaleFitsBothSidesOfTheNewView()
        {
            MapGuideTiles helper = new MapGuideTiles(10000, 0, 0, 0.01, 0.01);
            helper.Calculate(0.001, 0.001, 0.009, 0.009);
            // The new view is half as wide but just as tall, so the height still fills the display
            // and the scale stays 10000.
            helper.ReScale(0.001, 0.001, 0.005, 0.009);
            Assert.Equal(10000, helper.Scale, 6);
        }

        [Fact]
        public void MapGuideVisibleTilesCoverAViewReachingPastTheMap()
        {
            MapGuideTiles helper = new MapGuideTiles(10000, 0, 0, 0.01, 0.01);
            helper.DisplayCanvasWidth = 400;
            helper.DisplayCanvasHeight = 400;
            // The view runs past the map's west edge (x below 0) and its north edge (y above
            // 0.01).
            helper.Calculate(-0.004, 0.003, 0.0055, 0.0125);
            Assert.True(helper.Ready);
            Func<int, int, BoundingBox> tile = (c, r) =>
            {
                // Tiles are placed by their offset from tile (0, 0); y is subtracted because rows
                // count downward.
                double x = helper.Tile_0_0_CenterX + (c - helper.Tile_0_0_GridX) * helper.UnitPerTileX;
                double y = helper.Tile_0_0_CenterY - (r - helper.Tile_0_0_GridY) * helper.UnitPerTileY;
                return new BoundingBox(x - helper.UnitPerTileX / 2, y - helper.UnitPerTileY / 2, x + helper.UnitPerTileX / 2, y + helper.UnitPerTileY / 2);
            };
            // Every corner of the view must fall within some tile of the visible column and row
            // range.
            foreach (double x in new[] { -0.004, 0.0055 })
                foreach (double y in new[] { 0.003, 0.0125 })
                    Assert.Contains(Enumerable.Range(helper.VisibleTileXStart, helper.VisibleTileXEnd - helper.VisibleTileXStart + 1),
                        c => Enumerable.Range(helper.VisibleTileYStart, helper.VisibleTileYEnd - helper.VisibleTileYStart + 1).Any(r => tile(c, r).Contains(x, y)));
            // The canvas origin in grid pixels is the negation of the grid origin on the canvas.
            Assert.Equal(-helper.GridOffsetX, helper.DisplayCanvasOffsetX);
            Assert.Equal(-helper.GridOffsetY, helper.DisplayCanvasOffsetY);
        }
    }
}
