/*
 * Tests the tile-based raster handlers against a TileServer. Create builds a handler of the
 * requested kind pointed at the server, Fetch asks it for a view asynchronously and waits for the
 * end of the operation, and AssertDrawn draws the result and samples pixels. Column, Mercator,
 * QuadKey and TileRequest compute, separately from the handlers, which zoom 9 tile each view
 * corner should request, in each server's own URL form. Further tests cover the scale HandlerMGOS
 * renders at, a render replaced while its requests are still held, and that failed requests are
 * logged and leave no data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using DraneVio;
using DraneVio.Content;
using DraneVio.Content.Microsoft.VirtualEarth;
using DraneVio.Content.OpenStreet;
using DraneVio.Content.OSGeo.MGOS;
using DraneVio.Content.Yahoo.Maps;
using Xunit;

namespace DraneVio.Tests.Tiles
{
    public class TileHandlerTests
    {
        /// <summary>
        /// This is the same area as the extents in MapDefinition.
        /// </summary>
        private static readonly BoundingBox MapView = new BoundingBox(-87.71, 43.74, -87.70, 43.75);

        private const string MapDefinition = "<MapDefinition><Extents><MinX>-87.71</MinX><MaxX>-87.70</MaxX><MinY>43.74</MinY><MaxY>43.75</MaxY></Extents>"
            + "<BaseMapDefinition><FiniteDisplayScale>5000</FiniteDisplayScale><FiniteDisplayScale>10000</FiniteDisplayScale>"
            + "<FiniteDisplayScale>20000</FiniteDisplayScale></BaseMapDefinition></MapDefinition>";

        /// <summary>
        /// Builds the handler the way the Add Layer dialog does, with its source's address at the server.
        /// </summary>
        private static HandlerObject Create(string kind, TileServer server)
        {
            // Each source's address is a path under the server root, so each kind's requests carry
            // their own prefix. Any kind not listed falls to the MGOS branch.
            switch (kind)
            {
                case "VirtualEarth":
                    SourceVirtualEarth ve = new SourceVirtualEarth();
                    ve.Address = new Uri(server.Root + "tiles/");
                    return new HandlerVirtualEarth(ve);
                case "OpenStreet":
                    SourceOpenStreet osm = new SourceOpenStreet();
                    osm.Address = new Uri(server.Root + "osm");
                    return new HandlerOpenStreet(osm);
                case "Yahoo":
                    SourceYahooMaps yahoo = new SourceYahooMaps();
                    yahoo.Address = new Uri(server.Root + "yahoo");
                    return new HandlerYahooMaps(yahoo);
                default:
                    // The definition XML is placed on the server before the handler is built and
                    // InitTilingParameters is called.
                    server.Xml = MapDefinition;
                    SourceMGOS mgos = new SourceMGOS();
                    mgos.Address = new Uri(server.Root + "mapagent");
                    mgos.MapDefinition = "Library://Test.MapDefinition";
                    HandlerMGOS handler = new HandlerMGOS(mgos);
                    handler.InitTilingParameters();
                    return handler;
            }
        }

        /// <summary>
        /// Asks the handler for the view as the map does and waits for the end of the operation.
        /// </summary>
        private static void Fetch(HandlerObject handler, BoundingBox view, int size)
        {
            // Both events release the wait, and an error also sets failed, so a failing request
            // ends the wait at once instead of after 30 seconds.
            ManualResetEvent done = new ManualResetEvent(false);
            bool failed = false;
            handler.Synchronous = false;
            // Mono's thread pool can hold a first burst of requests for seconds.
            handler.Timeout = 30000;
            handler.OperationDone += delegate { done.Set(); };
            handler.OperationError += delegate { failed = true; done.Set(); };
            ((ISpatiallyUpdatable)handler).UpdateData(view, size, size, null);
            Assert.True(done.WaitOne(30000));
            Assert.False(failed);
        }

        private static void AssertDrawn(IData data, BoundingBox view, int size)
        {
            using (Bitmap map = new Bitmap(size, size))
            {
                using (Graphics g = Graphics.FromImage(map))
                    ((DataRaster)data).DrawMapForRegion(g, view, size, size);
                // The centre and four points one pixel in from each corner must all be red, so the
                // drawn tiles cover the whole view, edges included.
                foreach (Point p in new[] { new Point(size / 2, size / 2), new Point(1, 1), new Point(size - 2, size - 2), new Point(1, size - 2), new Point(size - 2, 1) })
                    Assert.Equal(Color.Red.ToArgb(), map.GetPixel(p.X, p.Y).ToArgb());
            }
        }

        private static int Column(double lon, int zoom)
        {
            // At zoom 9, longitude -87.71 gives 92.29 / 360 × 512 ≈ 131.25, so column 131.
            return (int)Math.Floor((lon + 180) / 360 * (1 << zoom));
        }

        /// <summary>
        /// Mercator y of a latitude over pi: 1 at the north limit, 0 at the equator.
        /// </summary>
        private static double Mercator(double lat)
        {
            double r = lat * Math.PI / 180;
            // ln(tan φ + sec φ) is the Mercator y in radians; for 43.74 degrees the result here is
            // about 0.2708.
            return Math.Log(Math.Tan(r) + 1 / Math.Cos(r)) / Math.PI;
        }

        private static string QuadKey(int x, int y, int zoom)
        {
            string key = "";
            // There is one digit per level, most significant first: the x bit plus twice the y
            // bit. For x = 3 and y = 5 at zoom 3 the digits are 2, 1 and 3, giving "213".
            for (int i = zoom; i > 0; i--)
                key += ((x >> (i - 1)) & 1) + 2 * ((y >> (i - 1)) & 1);
            return key;
        }

        /// <summary>
        /// The request that fetches the zoom 9 tile holding a point, in each server's own form.
        /// </summary>
        private static string TileRequest(string kind, double lon, double lat)
        {
            int x = Column(lon, 9);
            // Rows are counted from the top, 512 of them at zoom 9, so 43.74 degrees gives
            // floor((1 − 0.2708) / 2 × 512) = 186.
            int y = (int)Math.Floor((1 - Mercator(lat)) / 2 * 512);
            switch (kind)
            {
                case "VirtualEarth": return "/tiles/r" + QuadKey(x, y, 9) + ".png?g=1&mkt=";
                case "OpenStreet": return "/osm/9/" + x + "/" + y + ".png";
                // The default form counts rows upward from the equator, 256 per hemisphere, so
                // 43.74 degrees is row floor(0.2708 × 256) = 69.
                default: return "/yahoo/png?v=3.0.1&x=" + x + "&y=" + (int)Math.Floor(Mercator(lat) * 256) + "&z=9";
            }
        }

        [Theory]
        [InlineData("VirtualEarth")]
        [InlineData("OpenStreet")]
        [InlineData("Yahoo")]
        public void TileHandlerFetchesTheTilesCoveringTheViewAndDrawsThem(string kind)
        {
            using (TileServer server = new TileServer())
            {
                HandlerObject handler = Create(kind, server);
                Fetch(handler, TileMathTests.View, 256);
                // Every corner of the view must have caused a request for the tile that holds it.
                foreach (double lon in new[] { TileMathTests.View.MinX, TileMathTests.View.MaxX })
                    foreach (double lat in new[] { TileMathTests.View.MinY, TileMathTests.View.MaxY })
                        Assert.NotEmpty(server.Seen(TileRequest(kind, lon, lat)));
                Assert.Equal(ThreadStates.READY, handler.State);
                AssertDrawn(handler.Data, TileMathTests.View, 256);
            }
        }

        private static bool Land(Color c)
        {
            // A pixel counts as land when its summed channel distance to RGB (238,232,210) is
            // under 30.
            return Math.Abs(c.R - 238) + Math.Abs(c.G - 232) + Math.Abs(c.B - 210) < 30;
        }

        [Fact]
        public void MapGuideDrawsTheStandInsMapAtItsFiniteScaleAsItsWmsDoes()
        {
            BoundingBox view = new BoundingBox(-20, 20, 40, 80);
            using (StandIns stubs = new StandIns())
            using (WebClient client = new WebClient())
            {
                SourceMGOS source = new SourceMGOS();
                source.Address = new Uri(stubs.Root + "mapguide/mapagent");
                source.MapDefinition = "Library://Stubs/World.MapDefinition";
                HandlerMGOS handler = new HandlerMGOS(source);
                handler.InitTilingParameters();
                Fetch(handler, view, 400);
                Assert.NotEmpty(stubs.Seen("OPERATION=GETMAPIMAGE"));
                // Every image request must carry SETVIEWSCALE=50000000.
                Assert.All(stubs.Seen("OPERATION=GETMAPIMAGE"), t => Assert.Contains("&SETVIEWSCALE=50000000&", t));

                // A null proxy sends the download straight to the server root.
                client.Proxy = null;
                byte[] png = client.DownloadData(stubs.Root + "wms?SERVICE=WMS&VERSION=1.1.1&REQUEST=GetMap&LAYERS=land,rivers,places&STYLES="
                    + "&SRS=EPSG:4326&BBOX=-20,20,40,80&WIDTH=400&HEIGHT=400&FORMAT=image/png");
                using (Bitmap wms = new Bitmap(new MemoryStream(png)))
                using (Bitmap map = new Bitmap(400, 400))
                {
                    using (Graphics g = Graphics.FromImage(map))
                        ((DataRaster)handler.Data).DrawMapForRegion(g, view, 400, 400);
                    int land = 0, same = 0;
                    // This samples every fourth pixel from 2 to 398, a 100 by 100 grid of 10,000
                    // points.
                    for (int x = 2; x < 400; x += 4)
                        for (int y = 2; y < 400; y += 4)
                        {
                            land += Land(wms.GetPixel(x, y)) ? 1 : 0;
                            same += Land(wms.GetPixel(x, y)) == Land(map.GetPixel(x, y)) ? 1 : 0;
                        }
                    // The reference must be 30 to 80 percent land, and the handler's drawing must
                    // agree with it on at least 9,000 of the 10,000 samples.
                    Assert.InRange(land, 3000, 8000);
                    Assert.InRange(same, 9000, 10000);
                }
            }
        }

        [Fact]
        public void MapGuideTilesOfAnAbortedRenderLeaveTheNextRenderToFinishItsOwn()
        {
            using (TileServer server = new TileServer())
            {
                HandlerObject handler = Create("MapGuide", server);
                handler.Synchronous = false;
                handler.Timeout = 30000;
                // Holding every image request keeps the first render waiting, and SpinUntil makes
                // sure one request has reached the server before the view changes.
                server.Holds = query => query.Contains("GETMAPIMAGE");
                ((ISpatiallyUpdatable)handler).UpdateData(MapView, 256, 256, null);
                Assert.True(SpinWait.SpinUntil(() => server.Seen("GETMAPIMAGE").Length > 0, 10000));

                // One degree east, so this view's tiles are the ones centred at -86.x.
                BoundingBox next = new BoundingBox(MapView.MinX + 1, MapView.MinY, MapView.MaxX + 1, MapView.MaxY);
                ManualResetEvent done = new ManualResetEvent(false);
                int blankWhenDone = 0;
                // This is attached only after the first render has started. It draws the second
                // view and counts sampled pixels that are not red.
                handler.OperationDone += delegate
                {
                    using (Bitmap map = new Bitmap(256, 256))
                    {
                        using (Graphics g = Graphics.FromImage(map))
                            ((DataRaster)handler.Data).DrawMapForRegion(g, next, 256, 256);
                        // A 16 by 16 grid of samples, from 4 to 244 on each axis.
                        for (int x = 4; x < 256; x += 16)
                            for (int y = 4; y < 256; y += 16)
                                blankWhenDone += map.GetPixel(x, y).ToArgb() == Color.Red.ToArgb() ? 0 : 1;
                    }
                    done.Set();
                };
                ((ISpatiallyUpdatable)handler).UpdateData(next, 256, 256, null);
                // The first view's tiles are answered while this view's wait, then these too.
                Thread.Sleep(1000);
                server.Holds = query => query.Contains("SETVIEWCENTERX=-86.");
                Thread.Sleep(2000);
                server.Holds = query => false;
                Assert.True(done.WaitOne(30000));
                // None of the 256 samples may be blank when the second render reports done.
                Assert.Equal(0, blankWhenDone);
            }
        }

        [Theory]
        [InlineData("VirtualEarth", "request to Virtual Earth Server failed!")]
        [InlineData("OpenStreet", "request to OpenStreet Server failed!")]
        [InlineData("Yahoo", "request to Yahoo! Maps failed")]
        [InlineData("MapGuide", "request to MGOS failed")]
        public void AFailingTileRequestIsLoggedAndCachesNothing(string kind, string message)
        {
            List<string> log = new List<string>();
            // Messages may be added from handler threads, so the list is locked on both sides.
            MessageAddedEventHandler listen = delegate(object sender, MessageAddedEventArgs e) { lock (log) log.Add(e.Message); };
            MessagesLog.MessageAdded += listen;
            try
            {
                using (TileServer server = new TileServer())
                {
                    server.Fail = true;
                    HandlerObject handler = Create(kind, server);
                    // The MGOS handler is asked for MapView, the extent of its map definition,
                    // while the others use the shared tile view.
                    Fetch(handler, kind == "MapGuide" ? MapView : TileMathTests.View, 256);
                    // Nothing fetched during the failure may be kept as data.
                    Assert.False(handler.Data.HasData());
                    lock (log)
                        Assert.Contains(log, m => m.Contains("[" + handler.GetType().Name + "] " + message) && m.Contains("404"));
                }
            }
            finally
            {
                // The listener is removed even when an assertion fails, so later tests do not add
                // to this list.
                MessagesLog.MessageAdded -= listen;
            }
        }
    }
}
