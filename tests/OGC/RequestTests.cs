/*
 * Runs the WMS, WFS, WCS, capabilities and plain-XML handlers against a LocalServer on loopback.
 * Most tests queue an answer with Reply, call a handler synchronously, then check the URL or body
 * the server recorded alongside the data and error state the handler built. WmsFromCapabilities
 * and Wfs build the sources shared by several tests. Places reads the places layer of a StandIns
 * server so that a transaction can be checked by reading the layer before and after. Other tests
 * cover service exception reports, a closed port, and a WCS request replaced while still waiting
 * for an answer.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using DraneVio.Content;
using DraneVio.Content.Features;
using DraneVio.Content.OGC;
using DraneVio.Content.OGC.Capabilities;
using DraneVio.Content.OGC.Filters;
using DraneVio.Content.OGC.GML;
using DraneVio.Content.OGC.WCS;
using DraneVio.Content.OGC.WFS;
using DraneVio.Content.OGC.WMS;
using DraneVio.Content.Xml;
using Xunit;

namespace DraneVio.Tests.OGC
{
    public class RequestTests
    {
        /// <summary>
        /// A 4 by 2 image, so a test can confirm the answer was decoded by checking its width of 4.
        /// </summary>
        private static byte[] Png()
        {
            MemoryStream stream = new MemoryStream();
            new Bitmap(4, 2).Save(stream, ImageFormat.Png);
            return stream.ToArray();
        }

        private static HandlerWMS WmsFromCapabilities(LocalServer server, string version)
        {
            // The layer's source is set up the way the Add Layer dialog does it.
            DataOGCCapabilities caps = CapabilitiesTests.FromFile(CapabilitiesTests.Wms130.Replace("$ADDR", server.Address.AbsoluteUri));
            LayerItemWMS item = (LayerItemWMS)caps.LayerItems.Find(l => l.Name == "roads");
            SourceWMS source = new SourceWMS();
            // The address is the GetMap HTTP GET resource from the capabilities. Its existing
            // query (map=demo, per the URL asserted below) stays at the front of every request.
            source.Address = new System.Uri(caps.RequestItems.Find("GetMap").GetDCPOnlineResource("HTTP", "GET"));
            source.BBox = item.LLBoundingBox.Clone() as BoundingBox;
            source.Layers.Add(new WMSLayerType(item.Name, item.GetStyles()[0].Name));
            source.Format = "image/png";
            source.Version = version;
            // The annex is appended after every other parameter, which the EndsWith check in the
            // GetMap test relies on.
            source.QueryAnnex = "TIME=2020";
            source.Width = 4;
            source.Height = 2;
            HandlerWMS handler = new HandlerWMS(source);
            handler.Synchronous = true;
            return handler;
        }

        /// <summary>
        /// Builds a source with a BBox filter on app:geom over 1,2,3,4 in EPSG:4326, a GML 3.2
        /// output format, at most 50 features, and an app namespace declaration meant to be copied
        /// into the request.
        /// </summary>
        private static HandlerWFS Wfs(LocalServer server, string version)
        {
            SourceWFS source = new SourceWFS();
            source.Address = server.Address;
            source.Version = version;
            source.Format = GmlVersions.GML3_2;
            source.Layers.Add(new WFSLayerType("app:roads"));
            source.Namespaces = "xmlns:app=\"http://example.org/app\"";
            source.BBox = new BoundingBox(1, 2, 3, 4, "EPSG:4326");
            source.UseBoundingBoxFilter = true;
            source.FilterProperty = "app:geom";
            source.BoundingBoxSpatialOperator = SpatialOperators.BBox;
            source.MaxFeatures = 50;
            HandlerWFS handler = new HandlerWFS(source);
            handler.UseSchema = false;
            handler.Synchronous = true;
            return handler;
        }

        /// <summary>
        /// For EPSG:4326, version 1.3.0 sends CRS with latitude first (40,-10,50,5), while 1.1.1
        /// sends SRS with longitude first (-10,40,5,50), both for the same roads box.
        /// </summary>
        [Theory]
        [InlineData("1.3.0", "&CRS=EPSG:4326&BBOX=40,-10,50,5&")]
        [InlineData("1.1.1", "&SRS=EPSG:4326&BBOX=-10,40,5,50&")]
        public void GetMapCarriesTheSourceParametersAndReadsTheImage(string version, string extent)
        {
            using (LocalServer server = new LocalServer())
            {
                HandlerWMS handler = WmsFromCapabilities(server, version);
                server.Reply("image/png", Png());
                handler.GetMap();

                Assert.False(handler.IsError);
                // The parameter order is fixed: the existing map=demo query first, then REQUEST,
                // SERVICE, VERSION, LAYERS, STYLES and FORMAT.
                Assert.StartsWith("/ows?map=demo&REQUEST=GetMap&SERVICE=WMS&VERSION=" + version + "&LAYERS=roads&STYLES=thin&FORMAT=image/png&", server.LastUrl);
                Assert.Contains(extent, server.LastUrl);
                Assert.EndsWith("&WIDTH=4&HEIGHT=2&TIME=2020", server.LastUrl);
                Assert.Equal(4, ((DataRaster)handler.Data).Map.Width);
            }
        }

        /// <summary>
        /// The body must match character for character, so the "ß" in the layer name has to reach
        /// the server unaltered.
        /// </summary>
        [Fact]
        public void WmsXmlQueryWithAnAccentedLayerNameIsSentAsWritten()
        {
            using (LocalServer server = new LocalServer())
            {
                HandlerWMS handler = WmsFromCapabilities(server, "1.3.0");
                server.Reply("image/png", Png());
                XmlDocument query = new XmlDocument();
                query.LoadXml("<GetMap><Layer>Straße</Layer></GetMap>");
                handler.SendXml(query);

                Assert.False(handler.IsError);
                Assert.Equal("<GetMap><Layer>Straße</Layer></GetMap>", server.LastBody);
            }
        }

        /// <summary>
        /// Version 1.1.0 is sent as an XML body. The Envelope corners "1 2" and "3 4" come from the
        /// source's BoundingBox(1, 2, 3, 4), and srsName comes from its CRS.
        /// </summary>
        [Fact]
        public void GetFeatureSendsTheBoundingBoxFilterAndReadsTheGml32Answer()
        {
            using (LocalServer server = new LocalServer())
            {
                HandlerWFS handler = Wfs(server, "1.1.0");
                server.Reply("text/xml; subtype=gml/3.2.1", GmlTests.Gml32);
                handler.GetFeature();

                Assert.False(handler.IsError);
                string body = server.LastBody;
                Assert.Contains("xmlns:app=\"http://example.org/app\"", body);
                Assert.Contains("xmlns:gml=\"http://www.opengis.net/gml/3.2\"", body);
                Assert.Contains("outputFormat=\"text/xml; subtype=gml/3.2.1\" maxFeatures=\"50\"", body);
                Assert.Contains("<Query typeName=\"app:roads\" srsName=\"EPSG:4326\"", body);
                Assert.Contains("<ogc:Filter><ogc:BBOX><ogc:PropertyName>app:geom</ogc:PropertyName><gml:Envelope", body);
                Assert.Contains("<gml:lowerCorner>1 2</gml:lowerCorner><gml:upperCorner>3 4</gml:upperCorner>", body);
                // The answer is the Gml32 fixture, so its three members become the data.
                Assert.Equal(3, ((DataFeatures)handler.Data).Features.Count);
            }
        }

        /// <summary>
        /// No reply is queued, so the three features can only come from the given stream.
        /// </summary>
        [Fact]
        public void GmlStreamReadWithCachingBeforeAnyRequestBecomesTheData()
        {
            using (LocalServer server = new LocalServer())
            {
                HandlerWFS handler = Wfs(server, "1.1.0");
                handler.GetFeature(new MemoryStream(Encoding.UTF8.GetBytes(GmlTests.Gml32)));

                Assert.Equal(3, ((DataFeatures)handler.Data).Features.Count);
            }
        }

        /// <summary>
        /// Clearing works with nothing pinned, after one pin, and when repeated. An emptied pin
        /// list reads back as null rather than as an empty list.
        /// </summary>
        [Fact]
        public void ClearingPinnedFeaturesWhenNoneArePinnedDoesNothing()
        {
            HandlerWFS handler = new HandlerWFS();
            handler.ClearPersistentFeatures();
            handler.AddPersistentFeature(new ItemMember());
            handler.ClearPersistentFeatures();
            handler.ClearPersistentFeatures();
            Assert.Null(handler.GetPersistentFeatures());
        }

        /// <summary>
        /// The one member has a boundedBy Box and no fid. Three identical answers must still leave
        /// a single feature.
        /// </summary>
        [Fact]
        public void FeatureWithABoxIsKeptOnceOverRepeatedAnswers()
        {
            using (LocalServer server = new LocalServer())
            {
                HandlerWFS handler = Wfs(server, "1.0.0");
                ((SourceWFS)handler.Source).Format = GmlVersions.GML2;
                server.Reply("text/xml", "<wfs:FeatureCollection xmlns:wfs='http://www.opengis.net/wfs' xmlns:gml='http://www.opengis.net/gml' " +
                    "xmlns:app='http://example.org/app'><gml:featureMember><app:roads><gml:boundedBy><gml:Box><gml:coordinates>1,2 3,4</gml:coordinates>" +
                    "</gml:Box></gml:boundedBy><app:name>Main</app:name></app:roads></gml:featureMember></wfs:FeatureCollection>");
                handler.GetFeature();
                handler.GetFeature();
                handler.GetFeature();

                Assert.False(handler.IsError);
                Assert.Single(((DataFeatures)handler.Data).Features);
            }
        }

        /// <summary>
        /// QueryBuilder is called directly, so nothing is sent. Version 1.0.0 expresses the box as
        /// a gml:Box with comma-separated coordinates.
        /// </summary>
        [Fact]
        public void Wfs100BoundingBoxFilterIsAGmlBox()
        {
            using (LocalServer server = new LocalServer())
            {
                string query = DraneVio.Content.OGC.WFS.QueryBuilder.BuildGetFeature((SourceWFS)Wfs(server, "1.0.0").Source);
                // The format comes from the Wfs helper's GmlVersions.GML3_2, which appears here
                // under the enum member's name.
                Assert.Contains("outputFormat=\"GML3_2\"", query);
                Assert.Contains("<ogc:Filter><ogc:BBOX><ogc:PropertyName>app:geom</ogc:PropertyName><gml:Box srsName=\"EPSG:4326\"><gml:coordinates>1,2 3,4</gml:coordinates>", query);
            }
        }

        /// <summary>
        /// The features of the stand-in's places layer by fid, fetched as the Add Layer dialog does.
        /// </summary>
        private static Dictionary<string, ItemMember> Places(StandIns stubs, string version)
        {
            SourceWFS source = new SourceWFS();
            source.Address = new System.Uri(stubs.Root + "wfs");
            source.Version = version;
            source.Layers.Add(new WFSLayerType("places"));
            source.UseBoundingBoxFilter = false;
            HandlerWFS handler = new HandlerWFS(source);
            handler.UseSchema = false;
            handler.Synchronous = true;
            handler.GetFeature();
            Assert.False(handler.IsError);
            // Each feature's first child is the place itself, keyed by its fid attribute.
            // ToDictionary throws if two places share a fid.
            return ((DataFeatures)handler.Data).Features.Select(f => (ItemMember)((ItemMember)f).Items[0])
                .ToDictionary(p => (string)((ItemElement)p.Attributes.Find(a => a.Name == "fid")).Value);
        }

        private static ItemElement Name(ItemMember place)
        {
            return (ItemElement)place.Items.Find(i => i.Name == "name");
        }

        private static DraneVio.Geometries.Point Location(ItemMember place)
        {
            // The point sits as the first item of the msGeometry member.
            return (DraneVio.Geometries.Point)((ItemGeometry)((ItemMember)place.Items.Find(i => i.Name == "msGeometry")).Items[0]).GeometryObject;
        }

        /// <summary>
        /// Places.1 is renamed and inserted again, places.4 is renamed and updated, and places.21
        /// is deleted, all in one transaction. The layer is then reread to see the effect.
        /// </summary>
        [Theory]
        [InlineData("1.0.0")]
        [InlineData("1.1.0")]
        public void TransactionInsertsUpdatesAndDeletesTheStandInsPlaces(string version)
        {
            using (StandIns stubs = new StandIns())
            {
                Dictionary<string, ItemMember> before = Places(stubs, version);
                ItemMember london = before["places.1"], rome = before["places.4"];
                Name(london).Value = "Greenwich";
                Name(rome).Value = "Roma";
                // BuildInsert receives london.Parent, the member wrapping the place Places
                // returned, so the whole feature is inserted.
                string xml = TransactionBuilder.BuildTransaction(new[] {
                    TransactionBuilder.BuildInsert(london.Parent, null),
                    TransactionBuilder.BuildUpdate(rome, "places.4", "places", null),
                    TransactionBuilder.BuildDelete("places.21", "places", null) }, "xmlns:stubs=\"http://127.0.0.1/stubs\"", version, null);
                SourceWFS source = new SourceWFS();
                source.Address = new System.Uri(stubs.Root + "wfs");
                HandlerWFS handler = new HandlerWFS(source);
                handler.Synchronous = true;
                TransactionResponse response = handler.SendTransaction(xml);

                Assert.Equal(TransactionResponseStatus.SUCCESS, response.Status);
                // Totals are checked only for 1.1.0; for 1.0.0 only the status and the reread
                // layer are checked.
                if (version == "1.1.0")
                    Assert.Equal(new[] { 1, 1, 1 }, new[] { response.TotalInserted, response.TotalUpdated, response.TotalDeleted });
                Dictionary<string, ItemMember> after = Places(stubs, version);
                Assert.Equal("Roma", Name(after["places.4"]).Value);
                Assert.False(after.ContainsKey("places.21"));
                // The inserted copy comes back as places.22, with the new name and the original
                // location.
                Assert.Equal("Greenwich", Name(after["places.22"]).Value);
                Assert.Equal(Location(before["places.1"]).X, Location(after["places.22"]).X);
                Assert.Equal(Location(before["places.1"]).Y, Location(after["places.22"]).Y);
            }
        }

        /// <summary>
        /// A 0,0 to 40,20 box at 4 by 2 pixels gives 10 by 10 pixels. Pixel centres run 5..35 in x
        /// and 5..15 in y, which this CRS writes latitude first as BoundingBox=5,5,15,35. The
        /// upper-left centre is (x 5, y 15), so GridOrigin=15,5. GridOffsets=-10,10 moves 10 down
        /// per row and 10 right per column.
        /// </summary>
        [Fact]
        public void Wcs111CoverageIsAskedFromTheUpperLeftPixelAndReadFromMapServersMultipartAnswer()
        {
            using (LocalServer server = new LocalServer())
            {
                SourceWCS source = new SourceWCS();
                source.Address = server.Address;
                source.Version = "1.1.1";
                source.Coverages.Add("elevation");
                source.Format = "image/tiff";
                source.CoverageDescription = new CoverageDescription();
                HandlerWCS handler = new HandlerWCS(source);
                handler.Synchronous = true;
                // The image bytes follow the part headers as they are; MapServer starts with a blank line.
                Bitmap coverage = new Bitmap(4, 2);
                // A single coloured pixel shows, at the last check, that the TIFF part itself was
                // decoded.
                coverage.SetPixel(0, 0, Color.FromArgb(200, 150, 250));
                MemoryStream tiff = new MemoryStream();
                coverage.Save(tiff, ImageFormat.Tiff);
                byte[] head = System.Text.Encoding.ASCII.GetBytes("\r\n--wcs\r\nContent-Type: text/xml\r\n\r\n<Coverages/>\r\n\r\n--wcs\r\nContent-Type: image/tiff\r\n\r\n");
                server.Reply("multipart/mixed; boundary=wcs", head.Concat(tiff.ToArray()).ToArray());
                handler.UpdateData(new BoundingBox(0, 0, 40, 20, "urn:ogc:def:crs:EPSG::4326"), 4, 2, null);

                Assert.Contains("&BoundingBox=5,5,15,35,urn:ogc:def:crs:EPSG::4326&", server.LastUrl);
                Assert.Contains("&GridOrigin=15,5&GridOffsets=-10,10&", server.LastUrl);
                Assert.False(handler.IsError);
                Assert.Equal(Color.FromArgb(200, 150, 250).ToArgb(), ((Bitmap)((DataRaster)handler.Data).Map).GetPixel(0, 0).ToArgb());
                // The data keeps the requested box, with MaxX 40, not the box of pixel centres
                // that was sent.
                Assert.Equal(40, handler.Data.BBox.MaxX);
            }
        }

        /// <summary>
        /// The same WCS 1.1.1 source as in the test above, shared by the tests below.
        /// </summary>
        private static SourceWCS Wcs111(System.Uri address)
        {
            SourceWCS source = new SourceWCS();
            source.Address = address;
            source.Version = "1.1.1";
            source.Coverages.Add("elevation");
            source.Format = "image/tiff";
            source.CoverageDescription = new CoverageDescription();
            return source;
        }

        /// <summary>
        /// The same multipart answer as above, with a blank TIFF after the XML part.
        /// </summary>
        private static byte[] WcsMultipart()
        {
            MemoryStream tiff = new MemoryStream();
            new Bitmap(4, 2).Save(tiff, ImageFormat.Tiff);
            byte[] head = System.Text.Encoding.ASCII.GetBytes("\r\n--wcs\r\nContent-Type: text/xml\r\n\r\n<Coverages/>\r\n\r\n--wcs\r\nContent-Type: image/tiff\r\n\r\n");
            return head.Concat(tiff.ToArray()).ToArray();
        }

        /// <summary>
        /// With no box but a CRS and a time, the request must still be sent, with the time as
        /// TimeSequence.
        /// </summary>
        [Fact]
        public void Wcs111CoverageForATimeWithoutABoxIsRead()
        {
            using (LocalServer server = new LocalServer())
            {
                SourceWCS source = Wcs111(server.Address);
                source.BBox = null;
                source.CRS = new CoordinateReferenceSystem("EPSG:4326");
                source.Time = "2020-01-01";
                HandlerWCS handler = new HandlerWCS(source);
                handler.Synchronous = true;
                server.Reply("multipart/mixed; boundary=wcs", WcsMultipart());
                handler.GetCoverage();

                Assert.Contains("&TimeSequence=2020-01-01&", server.LastUrl);
                Assert.False(handler.IsError);
                Assert.True(handler.Data.HasData());
            }
        }

        /// <summary>
        /// The silent listener accepts connections but never answers, so the first request stays
        /// pending.
        /// </summary>
        [Fact]
        public void WcsRequestStillRunningIsAbortedByTheNextOne()
        {
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            using (LocalServer server = new LocalServer())
            {
                SourceWCS source = Wcs111(new System.Uri("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/ows"));
                HandlerWCS handler = new HandlerWCS(source);
                handler.Synchronous = false;
                int done = 0;
                handler.OperationDone += delegate { done++; };
                BoundingBox box = new BoundingBox(0, 0, 40, 20, "EPSG:4326");
                handler.UpdateData(box, 4, 2, null);
                // Accepting here waits until the first request has connected, so it is truly in
                // flight before the address changes.
                Socket first = silent.AcceptSocket();
                source.Address = server.Address;
                server.Reply("multipart/mixed; boundary=wcs", WcsMultipart());
                handler.UpdateData(box, 4, 2, null);
                // The second request must finish, raising OperationDone once, even though the
                // first never got an answer.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => done > 0, 5000));
                // An answer that never came ends when the server drops the connection.
                first.Close();
                // The return value is not checked; the count asserted below is what matters. The
                // aborted request must not add a second OperationDone.
                System.Threading.SpinWait.SpinUntil(() => done > 1, 1000);
                silent.Stop();

                Assert.Equal(1, done);
                Assert.True(handler.Data.HasData());
            }
        }

        /// <summary>
        /// A WMS report in se_xml and a WFS OWS ExceptionReport must each set IsError and raise
        /// OperationError once, two in total. For capabilities, the report text must appear among
        /// the log entries added after "logged".
        /// </summary>
        [Fact]
        public void ServiceExceptionReportsEndInTheHandlersErrorPath()
        {
            using (LocalServer server = new LocalServer())
            {
                string report = "<ServiceExceptionReport><ServiceException code='LayerNotDefined'>No layer roads</ServiceException></ServiceExceptionReport>";
                int errors = 0;

                HandlerWMS wms = WmsFromCapabilities(server, "1.1.1");
                wms.OperationError += delegate { errors++; };
                server.Reply("application/vnd.ogc.se_xml", report);
                wms.GetMap();
                Assert.True(wms.IsError);
                Assert.False(wms.Data.HasData());

                HandlerWFS wfs = Wfs(server, "1.1.0");
                wfs.OperationError += delegate { errors++; };
                server.Reply("text/xml", "<ows:ExceptionReport xmlns:ows='http://www.opengis.net/ows'><ows:Exception exceptionCode='x'>"
                    + "<ows:ExceptionText>Bad filter</ows:ExceptionText></ows:Exception></ows:ExceptionReport>");
                wfs.GetFeature();
                Assert.True(wfs.IsError);
                Assert.Equal(2, errors);

                SourceOGCCapabilities source = new SourceOGCCapabilities();
                source.Address = server.Address;
                source.Version = "1.3.0";
                HandlerOGCCapabilities caps = new HandlerOGCCapabilities(source);
                caps.Synchronous = true;
                server.Reply("text/xml", report);
                int logged = MessagesLog.Count;
                caps.GetCapabilities();
                Assert.True(caps.IsError);
                Assert.Contains(Enumerable.Range(logged, MessagesLog.Count - logged), i => MessagesLog.GetMessage(i).Contains("No layer roads"));
            }
        }

        /// <summary>
        /// The pixel goes out as I/J under 1.3.0 and as X/Y under 1.1.1, from InfoX 3 and InfoY 1.
        /// </summary>
        [Theory]
        [InlineData("1.3.0", "&I=3&J=1")]
        [InlineData("1.1.1", "&X=3&Y=1")]
        public void GetFeatureInfoSendsThePixelUnderTheVersionsKeys(string version, string pixel)
        {
            using (LocalServer server = new LocalServer())
            {
                HandlerWMS handler = WmsFromCapabilities(server, version);
                SourceWMS source = (SourceWMS)handler.Source;
                source.InfoX = 3;
                source.InfoY = 1;
                server.Reply("text/plain", "roads: Main");
                handler.GetFeatureInfo();

                Assert.Contains(pixel, server.LastUrl);
                Assert.Contains("roads: Main", handler.GetFeatureInfoData());
            }
        }

        [Fact]
        public void SynchronousXmlPostToAClosedPortEndsInTheErrorPath()
        {
            // Binding to port 0 gets a free port; stopping the listener leaves nothing there, so
            // the connection is refused.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            SourceXml source = new SourceXml();
            source.Xml = new XmlDocument();
            source.Xml.LoadXml("<GetCapabilities/>");
            source.Address = new System.Uri("http://127.0.0.1:" + port + "/ows");
            HandlerXml handler = new HandlerXml(source);
            handler.Synchronous = true;
            int errors = 0;
            handler.OperationError += delegate { errors++; };
            // Task.Run with a 10 second wait fails the test instead of hanging if the post never
            // returns. The error path must then run exactly once.
            Assert.True(Task.Run(() => handler.GetWithHttpPost()).Wait(10000));
            Assert.True(handler.IsError);
            Assert.Equal(1, errors);
        }
    }
}
