/*
 * xUnit tests of the MultiMap control. GetImage is checked with raster, feature and WCS layers; a
 * WMS layer is fetched asynchronously for the view and again after its data is cleared; the
 * zoom-in and pan tools are driven by simulated mouse input. Network tests use LocalServer from
 * the OGC tests: Reply sets its answer and LastUrl exposes the request. The drawing checks use a
 * 200×100 image showing a 20×10 box, so each map unit covers 10 pixels.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DraneVio.Content;
using DraneVio.Content.Features;
using DraneVio.Content.OGC.WCS;
using DraneVio.Content.OGC.WMS;
using DraneVio.Data;
using DraneVio.Drawing;
using DraneVio.Geometries;
using DraneVio.Tests.OGC;
using DraneVio.Windows.Forms;
using Xunit;

namespace DraneVio.Tests.Forms
{
    public class MultiMapTests
    {
        /// <summary>
        /// Lets a test press, drag and release the mouse on the map as a user does.
        /// </summary>
        private class MouseMap : MultiMap
        {
            /// <summary>
            /// Raises the protected mouse handlers in the order a real click-drag produces them:
            /// down, move, up, then click. A tool reacting to any of these sees it.
            /// </summary>
            public void Drag(int x, int y, int toX, int toY)
            {
                this.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                this.OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, toX, toY, 0));
                this.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, toX, toY, 0));
                this.OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, toX, toY, 0));
            }
        }

        private static GeoObject Raster(Color color, BoundingBox bbox)
        {
            // An 8×8 bitmap of one color, which drawing stretches over bbox.
            Bitmap map = new Bitmap(8, 8);
            using (Graphics g = Graphics.FromImage(map))
                g.Clear(color);
            DataRaster data = new DataRaster();
            data.Map = map;
            data.BBox = bbox;
            return new GeoObject(data);
        }

        private static void AssertBox(double minX, double minY, double maxX, double maxY, BoundingBox box)
        {
            // Compares to 9 decimal places, since view arithmetic in doubles does not land on
            // exact values.
            Assert.Equal(minX, box.MinX, 9);
            Assert.Equal(minY, box.MinY, 9);
            Assert.Equal(maxX, box.MaxX, 9);
            Assert.Equal(maxY, box.MaxY, 9);
        }

        [Fact]
        public void FeatureAndRasterLayersAreDrawnIntoGetImage()
        {
            DataFeatures features = new DataFeatures();
            features.Features = new ItemList();
            features.Features.Add(new ItemGeometry(new DraneVio.Geometries.Point(15, 5)));
            GeoObject points = new GeoObject(features);
            points.Renderer = new RendererSimple();
            MultiMap map = new MultiMap();
            map.AddLayer(Raster(Color.Blue, new BoundingBox(0, 0, 10, 10, "EPSG:4326")));
            map.AddLayer(points);

            Bitmap image = new Bitmap(200, 100);
            using (Graphics g = Graphics.FromImage(image))
                map.GetImage(g, new BoundingBox(0, 0, 20, 10, "EPSG:4326"), 200, 100);
            // Pixel (50,50) is map point (5,5), inside the blue raster over 0..10. Pixel (150,50)
            // is map point (15,5), where the feature point is drawn. Pixel (180,20) is map point
            // (18,8), away from both, so it stays transparent.
            Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(50, 50).ToArgb());
            Assert.NotEqual(0, image.GetPixel(150, 50).A);
            Assert.Equal(0, image.GetPixel(180, 20).A);
        }

        [Fact]
        public void Wcs100CoverageIsDrawnFromTheImageFileItCameAs()
        {
            using (LocalServer server = new LocalServer())
            {
                Bitmap coverage = new Bitmap(4, 2);
                using (Graphics g = Graphics.FromImage(coverage))
                    g.Clear(Color.Red);
                MemoryStream tiff = new MemoryStream();
                coverage.Save(tiff, ImageFormat.Tiff);
                server.Reply("image/tiff", tiff.ToArray());
                SourceWCS source = new SourceWCS();
                source.Address = server.Address;
                source.Coverages.Add("elevation");
                source.Format = "GTiff";
                HandlerWCS handler = new HandlerWCS(source);
                // With Synchronous set, the test expects the coverage to be ready as soon as
                // UpdateData returns.
                handler.Synchronous = true;
                handler.UpdateData(new BoundingBox(0, 0, 10, 10, "EPSG:4326"), 4, 2, null);
                MultiMap map = new MultiMap();
                map.AddLayer(new GeoObject(handler));

                Bitmap image = new Bitmap(200, 100);
                using (Graphics g = Graphics.FromImage(image))
                    map.GetImage(g, new BoundingBox(0, 0, 20, 10, "EPSG:4326"), 200, 100);
                // The coverage covers map x 0..10, which is pixels 0..100. So (50,50) is red and
                // (150,50) stays transparent.
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(50, 50).ToArgb());
                Assert.Equal(0, image.GetPixel(150, 50).A);
            }
        }

        [Fact]
        public void AddedLayerIsFetchedForTheViewAndAClearedOneOnRedraw()
        {
            using (LocalServer server = new LocalServer())
            {
                MemoryStream png = new MemoryStream();
                new Bitmap(4, 2).Save(png, ImageFormat.Png);
                server.Reply("image/png", png.ToArray());
                SourceWMS source = new SourceWMS();
                source.Address = server.Address;
                source.Version = "1.1.1";
                source.Format = "image/png";
                source.Layers.Add(new WMSLayerType("roads", ""));
                HandlerWMS handler = new HandlerWMS(source);
                handler.Synchronous = false;
                GeoObject layer = new GeoObject(handler);

                MultiMap map = new MultiMap();
                map.Size = new Size(200, 100);
                map.BBox = new BoundingBox(0, 0, 20, 10, "EPSG:4326");
                ManualResetEvent done = new ManualResetEvent(false);
                GeoObject updated = null;
                map.LayerUpdated += delegate(object sender, LayerUpdatedEventArgs e) { updated = e.Layer; };
                // Only counts once the layer has data, since the map can finish rendering before
                // the reply has arrived.
                map.MapDoneRendering += delegate { if (layer.HasData()) done.Set(); };
                map.AddLayer(layer);
                map.RefreshData();

                // Under Mono the reply is handed back through this thread's message queue, as on the
                // program's UI thread, so the queue is pumped while waiting.
                for (int i = 0; i < 200 && !done.WaitOne(50); i++)
                    Application.DoEvents();
                Assert.True(done.WaitOne(0));
                Assert.Same(layer, updated);
                // The request must carry the view box and the control's width.
                Assert.Contains("BBOX=0,0,20,10", server.LastUrl);
                Assert.Contains("WIDTH=200", server.LastUrl);
                Assert.False(map.IsMapImageEmpty());

                // a layer whose cache was cleared is asked again when the map is redrawn (the map
                // posts that request, so it needs its handle)
                IntPtr handle = map.Handle;
                done.Reset();
                // Clearing the cached data leaves the layer without data, so Redraw has to fetch
                // it again.
                layer.Data.ClearData();
                map.Redraw();
                for (int i = 0; i < 200 && !done.WaitOne(50); i++)
                    Application.DoEvents();
                Assert.True(layer.HasData());
            }
        }

        [Fact]
        public void ZoomInClickNarrowsTheViewAroundTheClickAndAPanDragMovesIt()
        {
            MouseMap map = new MouseMap();
            map.Size = new Size(400, 300);
            map.EffectsTime = 0;
            // A box set is widened to the control's proportions, and going back in the view
            // history sets such a box again: it must come back equal.
            map.BBox = new BoundingBox(-13.926, -14.44, 46.886, 21.683, "EPSG:4326");
            BoundingBox fitted = map.BBox.Clone() as BoundingBox;
            // The control is 400×300, a 4:3 ratio. The width is 60.812, which needs a height of
            // 45.609. The given height is 36.123, so 9.486 is added, split as 4.743 on each side:
            // -14.44 − 4.743 = -19.183 and 21.683 + 4.743 = 26.426.
            AssertBox(-13.926, -19.183, 46.886, 26.426, fitted);
            map.BBox = fitted;
            Assert.True(map.BBox == fitted);

            // 360×270 is already 4:3, so the box is kept as set, at 0.9 units per pixel.
            map.BBox = new BoundingBox(-180, -135, 180, 135, "EPSG:4326");
            map.MapTool = MapTools.ZOOMIN;
            // Pixel (100,75) maps to (-180 + 100·0.9, 135 − 75·0.9) = (-90, 67.5). Zooming in
            // halves the view to 180×135 about that point: x from -180 to 0, y from 0 to 135.
            map.Drag(100, 75, 100, 75);
            AssertBox(-180, 0, 0, 135, map.BBox);

            // the panned view is drawn and reported done, as the view history waits for
            int done = 0;
            map.MapDoneRendering += delegate { done++; };
            map.MapTool = MapTools.PAN;
            // The scale is now 180/400 = 0.45 units per pixel. Dragging 100 pixels right and 50 up
            // shifts the view by -45 in x and -22.5 in y, giving x -225..-45 and y -22.5..112.5.
            map.Drag(200, 150, 300, 100);
            AssertBox(-225, -22.5, -45, 112.5, map.BBox);
            // The pan must raise MapDoneRendering exactly once.
            Assert.Equal(1, done);
        }
    }
}
