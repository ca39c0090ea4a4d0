/*
 * Tests that feed OGC capabilities XML for WMS 1.3.0 and 1.1.1, WFS 1.1.0, WCS 1.0.0 and WMTS
 * 1.0.0 through HandlerOGCCapabilities and check the parsed DataOGCCapabilities. Most tests parse
 * an in-memory string through FromFile. One test fetches over HTTP from a LocalServer and checks
 * the request URL the handler builds. The checks cover how child layers take extents, CRS lists
 * and styles from their parents. Two further tests cover a stalled server under a timeout and WMTS
 * tile matrix sets that share an identifier across separate parses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DraneVio.Content.OGC;
using DraneVio.Content.OGC.Capabilities;
using DraneVio.Content.OGC.WMTS;
using Xunit;

namespace DraneVio.Tests.OGC
{
    public class CapabilitiesTests
    {
        /// <summary>
        /// Only the World parent declares EPSG:4326 and the geographic box; the nested roads layer
        /// declares just EPSG:3857 and its own style, so the test can tell inherited values from
        /// the layer's own.
        /// </summary>
        internal const string Wms130 =
            "<WMS_Capabilities version='1.3.0' xmlns='http://www.opengis.net/wms' xmlns:xlink='http://www.w3.org/1999/xlink'>" +
            "<Capability><Request><GetMap><Format>image/png</Format><Format>image/jpeg</Format>" +
            "<DCPType><HTTP><Get><OnlineResource xlink:href='$ADDR?map=demo'/></Get></HTTP></DCPType></GetMap></Request>" +
            "<Layer><Title>World</Title><CRS>EPSG:4326</CRS>" +
            "<EX_GeographicBoundingBox><westBoundLongitude>-10</westBoundLongitude><eastBoundLongitude>5</eastBoundLongitude>" +
            "<southBoundLatitude>40</southBoundLatitude><northBoundLatitude>50</northBoundLatitude></EX_GeographicBoundingBox>" +
            "<Layer queryable='1'><Name>roads</Name><Title>Roads</Title><CRS>EPSG:3857</CRS>" +
            "<Style><Name>thin</Name><Title>Thin</Title><LegendURL width='20' height='10'><Format>image/png</Format>" +
            "<OnlineResource xlink:href='http://legend/roads.png'/></LegendURL></Style></Layer></Layer></Capability></WMS_Capabilities>";

        /// <summary>
        /// The Base parent holds the SRS, both boxes and the default style, while rivers declares
        /// only EPSG:32633; the UTM box carries SRS='EPSG:32633' as an attribute, not as an
        /// element.
        /// </summary>
        private const string Wms111 =
            "<WMT_MS_Capabilities version='1.1.1'><Capability><Layer><Title>Base</Title><SRS>EPSG:4326</SRS>" +
            "<LatLonBoundingBox minx='1' miny='2' maxx='3' maxy='4'/>" +
            "<BoundingBox SRS='EPSG:32633' minx='100' miny='200' maxx='300' maxy='400'/>" +
            "<Style><Name>default</Name><Title>Default</Title></Style>" +
            "<Layer><Name>rivers</Name><Title>Rivers</Title><SRS>EPSG:32633</SRS></Layer></Layer></Capability></WMT_MS_Capabilities>";

        /// <summary>
        /// The app prefix is declared on the root element, and the Operations list sits on
        /// FeatureTypeList rather than inside the feature type, so both must reach the roads layer
        /// from outside its element.
        /// </summary>
        private const string Wfs110 =
            "<wfs:WFS_Capabilities version='1.1.0' xmlns:wfs='http://www.opengis.net/wfs' xmlns:ows='http://www.opengis.net/ows'" +
            " xmlns:xlink='http://www.w3.org/1999/xlink' xmlns:app='http://example.org/app'>" +
            "<ows:OperationsMetadata><ows:Operation name='GetFeature'><ows:DCP><ows:HTTP><ows:Get xlink:href='http://wfs/get'/>" +
            "<ows:Post xlink:href='http://wfs/post'/></ows:HTTP></ows:DCP></ows:Operation></ows:OperationsMetadata>" +
            "<wfs:FeatureTypeList><wfs:Operations><wfs:Operation>Query</wfs:Operation></wfs:Operations>" +
            "<wfs:FeatureType><wfs:Name>app:roads</wfs:Name><wfs:Title>Roads</wfs:Title><wfs:DefaultSRS>EPSG:4326</wfs:DefaultSRS>" +
            "<ows:WGS84BoundingBox><ows:LowerCorner>-10 40</ows:LowerCorner><ows:UpperCorner>5 50</ows:UpperCorner></ows:WGS84BoundingBox>" +
            "</wfs:FeatureType></wfs:FeatureTypeList></wfs:WFS_Capabilities>";

        /// <summary>
        /// The first gml:pos is the lower corner (-10 40) and the second the upper (5 50); the two
        /// timePosition values give the start and end of the span.
        /// </summary>
        private const string Wcs100 =
            "<WCS_Capabilities version='1.0.0' xmlns='http://www.opengis.net/wcs' xmlns:gml='http://www.opengis.net/gml'>" +
            "<ContentMetadata><CoverageOfferingBrief><name>dem</name><label>Elevation</label><lonLatEnvelope>" +
            "<gml:pos>-10 40</gml:pos><gml:pos>5 50</gml:pos><gml:timePosition>2000</gml:timePosition><gml:timePosition>2010</gml:timePosition>" +
            "</lonLatEnvelope></CoverageOfferingBrief></ContentMetadata></WCS_Capabilities>";

        /// <summary>
        /// TopLeftCorner is written "90 -180" under EPSG:4326, yet the test expects X -180 and Y
        /// 90, so the corner is read latitude first for this CRS.
        /// </summary>
        private const string Wmts100 =
            "<Capabilities version='1.0.0' xmlns='http://www.opengis.net/wmts/1.0' xmlns:ows='http://www.opengis.net/ows/1.1'>" +
            "<Contents><Layer><ows:Title>Ortho</ows:Title><ows:WGS84BoundingBox><ows:LowerCorner>-10 40</ows:LowerCorner>" +
            "<ows:UpperCorner>5 50</ows:UpperCorner></ows:WGS84BoundingBox><ows:Identifier>ortho</ows:Identifier>" +
            "<Style isDefault='true'><ows:Identifier>default</ows:Identifier></Style><Format>image/png</Format><InfoFormat>text/html</InfoFormat>" +
            "<Dimension><ows:Identifier>Time</ows:Identifier><Value>2019</Value><Value>2020</Value></Dimension>" +
            "<TileMatrixSetLink><TileMatrixSet>ortho84</TileMatrixSet><TileMatrixSetLimits><TileMatrixLimits><TileMatrix>0</TileMatrix>" +
            "<MinTileRow>0</MinTileRow><MaxTileRow>0</MaxTileRow><MinTileCol>0</MinTileCol><MaxTileCol>1</MaxTileCol></TileMatrixLimits>" +
            "</TileMatrixSetLimits></TileMatrixSetLink></Layer>" +
            "<TileMatrixSet><ows:Identifier>ortho84</ows:Identifier><ows:SupportedCRS>urn:ogc:def:crs:EPSG::4326</ows:SupportedCRS>" +
            "<TileMatrix><ows:Identifier>0</ows:Identifier><ScaleDenominator>279541132.0143589</ScaleDenominator>" +
            "<TopLeftCorner>90 -180</TopLeftCorner><TileWidth>256</TileWidth><TileHeight>256</TileHeight>" +
            "<MatrixWidth>2</MatrixWidth><MatrixHeight>1</MatrixHeight></TileMatrix></TileMatrixSet></Contents></Capabilities>";

        /// <summary>
        /// Parses capabilities XML from a UTF-8 memory stream with a handler that has no source, so
        /// no network is used; the result is the handler's Data cast to DataOGCCapabilities.
        /// </summary>
        internal static DataOGCCapabilities FromFile(string xml)
        {
            HandlerOGCCapabilities handler = new HandlerOGCCapabilities();
            handler.GetCapabilities(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
            return (DataOGCCapabilities)handler.Data;
        }

        /// <summary>
        /// Picks the layer whose Name matches and casts it; asking for the wrong layer subtype
        /// throws InvalidCastException instead of failing an assertion.
        /// </summary>
        private static T Layer<T>(DataOGCCapabilities data, string name) where T : LayerItem
        {
            return (T)data.LayerItems.Find(l => l.Name == name);
        }

        [Fact]
        public void Wms130ServiceIsReadOverHttpWithInheritedExtentAndStyles()
        {
            // The using block disposes the local server even when an assertion throws.
            using (LocalServer server = new LocalServer())
            {
                server.Reply("text/xml", Wms130);
                SourceOGCCapabilities source = new SourceOGCCapabilities();
                source.Address = server.Address;
                source.ServiceType = OGCServiceTypes.WMS;
                source.Version = "1.3.0";
                HandlerOGCCapabilities handler = new HandlerOGCCapabilities(source);
                // The assertions read IsError and Data right after GetCapabilities returns, so the
                // call has to finish its work before returning.
                handler.Synchronous = true;
                handler.GetCapabilities();

                Assert.False(handler.IsError);
                // The handler appends REQUEST, SERVICE and VERSION, taken from the source's
                // ServiceType and Version, to the source address; LastUrl holds only the path and
                // query.
                Assert.Equal("/ows?REQUEST=GetCapabilities&SERVICE=WMS&VERSION=1.3.0", server.LastUrl);
                DataOGCCapabilities data = (DataOGCCapabilities)handler.Data;
                Assert.Equal(OGCServiceTypes.WMS, data.ServiceType);
                Assert.Equal("1.3.0", data.Version);
                RequestItem getMap = data.RequestItems.Find("GetMap");
                Assert.Equal(new[] { "image/png", "image/jpeg" }, getMap.Formats);
                // The test expects the GetMap href to be the server address followed by
                // "?map=demo".
                Assert.Equal(server.Address.AbsoluteUri + "?map=demo", getMap.GetDCPOnlineResource("HTTP", "GET"));

                LayerItemWMS roads = Layer<LayerItemWMS>(data, "roads");
                Assert.Equal("Roads", roads.Title);
                Assert.True(roads.Queryable);
                Assert.Equal("World", roads.Parent.Title);
                // -10 and 50 come from World's EX_GeographicBoundingBox, because roads has no box
                // of its own.
                Assert.Equal(-10, roads.LLBoundingBox.MinX);
                Assert.Equal(50, roads.LLBoundingBox.MaxY);
                // EPSG:3857 is roads' own CRS and EPSG:4326 is inherited, so both must be
                // supported.
                Assert.True(roads.SupportsSRS("EPSG:4326") && roads.SupportsSRS("EPSG:3857"));
                MapStyle style = roads.GetStyles()[0];
                Assert.Equal("thin", style.Name);
                Assert.Equal("http://legend/roads.png", style.Legends[0].Address);
                Assert.Equal(20, style.Legends[0].Width);
            }
        }

        [Fact]
        public void Wms111ChildLayerKeepsParentBoxesAndStyles()
        {
            DataOGCCapabilities data = FromFile(Wms111);
            Assert.Equal("1.1.1", data.Version);
            LayerItemWMS rivers = Layer<LayerItemWMS>(data, "rivers");
            Assert.Equal("Rivers", rivers.Title);
            Assert.Equal(3, rivers.LLBoundingBox.MaxX);
            // The UTM box comes from the parent's BoundingBox element: SRID 32633 and MaxY 400
            // trace to SRS='EPSG:32633' and maxy='400'.
            BoundingBox utm = rivers.GetBoundingBoxes()[0];
            Assert.Equal(32633, utm.CRS.GetSpatialReferenceId());
            Assert.Equal(400, utm.MaxY);
            Assert.Equal("default", rivers.GetStyles()[0].Name);
            Assert.True(rivers.SupportsSRS("EPSG:4326") && rivers.SupportsSRS("EPSG:32633"));
            // Inheritance runs only downward: the parent must not gain the CRS that only its child
            // declares.
            Assert.False(rivers.Parent.SupportsSRS("EPSG:32633"));
        }

        [Fact]
        public void ChildLayerWithAStyleOfItsOwnKeepsTheParentStyles()
        {
            // The element text "<SRS>EPSG:32633</SRS>" occurs only inside rivers, because the
            // parent's UTM reference is an attribute, so the blue style is added to the child
            // alone.
            DataOGCCapabilities data = FromFile(Wms111.Replace("<SRS>EPSG:32633</SRS>", "<SRS>EPSG:32633</SRS><Style><Name>blue</Name></Style>"));
            LayerItemWMS rivers = Layer<LayerItemWMS>(data, "rivers");
            // The inherited parent style comes first and the child's own style after it.
            Assert.Equal(new[] { "default", "blue" }, rivers.GetStyles().ConvertAll(s => s.Name));
        }

        [Fact]
        public void WfsFeatureTypeHasNamespaceBoxOperationsAndPostAddress()
        {
            DataOGCCapabilities data = FromFile(Wfs110);
            Assert.Equal(OGCServiceTypes.WFS, data.ServiceType);
            // The POST address comes from ows:Post, next to the GET address of the same DCP.
            Assert.Equal("http://wfs/post", data.RequestItems.Find("GetFeature").GetDCPOnlineResource("HTTP", "POST"));
            LayerItemWFS roads = Layer<LayerItemWFS>(data, "app:roads");
            Assert.Equal("Roads", roads.Title);
            // The namespace string is built from the app prefix of "app:roads" and that prefix's
            // declaration on the root.
            Assert.Equal("xmlns:app=\"http://example.org/app\"", roads.Namespace);
            Assert.Equal("EPSG:4326", roads.DefaultSRS);
            // The document says "Query" and the test asks for "QUERY", so the operation check must
            // not depend on case.
            Assert.True(roads.SupportsOperation("QUERY"));
            // LowerCorner "-10 40" gives MinX -10 and UpperCorner "5 50" gives MaxY 50.
            BoundingBox box = roads.GetBoundingBoxes()[0];
            Assert.Equal(-10, box.MinX);
            Assert.Equal(50, box.MaxY);
        }

        [Fact]
        public void WcsCoverageHasLabelEnvelopeAndTimeSpan()
        {
            DataOGCCapabilities data = FromFile(Wcs100);
            Assert.Equal(OGCServiceTypes.WCS, data.ServiceType);
            LayerItemWCS dem = Layer<LayerItemWCS>(data, "dem");
            Assert.Equal("Elevation", dem.Title);
            Assert.Equal(-10, dem.LLBoundingBox.MinX);
            Assert.Equal(50, dem.LLBoundingBox.MaxY);
            Assert.Equal("2000", dem.TimespanFrom);
            Assert.Equal("2010", dem.TimespanTo);
        }

        [Fact]
        public void WmtsLayerHasFormatsDimensionsStylesAndTileMatrixSets()
        {
            DataOGCCapabilities data = FromFile(Wmts100);
            Assert.Equal(OGCServiceTypes.WMTS, data.ServiceType);
            LayerItemWMTS ortho = Layer<LayerItemWMTS>(data, "ortho");
            Assert.Equal("Ortho", ortho.Title);
            Assert.Equal(5, ortho.LLBoundingBox.MaxX);
            Assert.Equal("default", ortho.GetStyles()[0].Name);
            Assert.Equal("image/png", ortho.Formats[0].Mime);
            // The extension "png" is derived from the MIME type image/png.
            Assert.Equal("png", ortho.Formats[0].Extension);
            Assert.Equal("text/html", ortho.InfoFormat[0].Mime);
            Assert.Equal(new List<string> { "2019", "2020" }, ortho.Dimensions["Time"]);

            TileMatrixSetLink link = ortho.TileMatrixSetLinkList[0];
            Assert.Equal("ortho84", link.TileMatrixSetName);
            Assert.Equal(1, link.TileMatrixSetLimits[0].MaxTileCol);
            // The link names its set by identifier, and that name is looked up in the layer's own
            // TileMatrixSetList.
            TileMatrix matrix = ortho.TileMatrixSetList[link.TileMatrixSetName].TileMatrixes[0];
            Assert.Equal(2, matrix.MatrixWidth);
            Assert.Equal(-180, matrix.TopLeftCorner.X);
            Assert.Equal(90, matrix.TopLeftCorner.Y);
        }

        [Fact]
        public void SynchronousRequestToAServerThatStallsFailsAfterTheTimeout()
        {
            // Port 0 lets the system choose a free loopback port, read back from LocalEndpoint.
            TcpListener stalled = new TcpListener(IPAddress.Loopback, 0);
            stalled.Start();
            Socket client = null;
            new Thread(() =>
            {
                client = stalled.AcceptSocket();
                // The headers promise 1000 bytes but far fewer are sent and the socket stays open,
                // so reading the body blocks until the handler gives up.
                client.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nContent-Length: 1000\r\n\r\n<WMS_Capabilities version='1.3.0'>"));
            }) { IsBackground = true }.Start();
            try
            {
                SourceOGCCapabilities source = new SourceOGCCapabilities();
                source.Address = new Uri("http://127.0.0.1:" + ((IPEndPoint)stalled.LocalEndpoint).Port + "/ows");
                source.ServiceType = OGCServiceTypes.WMS;
                source.Version = "1.3.0";
                HandlerOGCCapabilities handler = new HandlerOGCCapabilities(source);
                handler.Synchronous = true;
                handler.Timeout = 1000;
                // The call runs on its own thread so that a hang shows up as a failed Join and not
                // as a blocked test run.
                Thread call = new Thread(() => handler.GetCapabilities()) { IsBackground = true };
                call.Start();
                // Join waits at most 20 seconds, far longer than the handler's Timeout of 1000.
                Assert.True(call.Join(20000));
                Assert.True(handler.IsError);
            }
            finally
            {
                stalled.Stop();
                // client is set by the accept thread and stays null if no connection was ever
                // accepted.
                if (client != null)
                    client.Close();
            }
        }

        [Fact]
        public void WmtsLayerKeepsItsOwnTileMatrixSetWhenAnotherServerReusesTheIdentifier()
        {
            DataOGCCapabilities first = FromFile(Wmts100);
            // A second parse declares the same "ortho84" identifier with MatrixWidth 4, and its
            // result is discarded.
            FromFile(Wmts100.Replace("<MatrixWidth>2</MatrixWidth>", "<MatrixWidth>4</MatrixWidth>"));
            LayerItemWMTS ortho = Layer<LayerItemWMTS>(first, "ortho");
            // The first layer must still report MatrixWidth 2, so a set read in one parse is not
            // replaced by a later parse that reuses its identifier.
            Assert.Equal(2, ortho.TileMatrixSetList["ortho84"].TileMatrixes[0].MatrixWidth);
        }
    }
}
