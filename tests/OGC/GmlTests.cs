/*
 * Checks that GML 2 and GML 3.2 feature collections parse into the expected feature trees, and
 * that writing them back out and parsing them again gives the same trees. It also covers a file
 * read that fails and is then repeated, a background read replaced by a second read, FES 2.0
 * filters, 3D points, coordinate whitespace and srsName forms. The Describe overloads flatten a
 * whole item tree into one string, so each tree is compared with a single assertion. ReadFile
 * writes a fixture to a temporary file, reads it synchronously through a handler from FileHandler,
 * and deletes the file before checking for errors.
 */
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using DraneVio.Content;
using DraneVio.Content.Features;
using DraneVio.Content.OGC.Filters;
using DraneVio.Content.OGC.GML;
using DraneVio.Geometries;
using Xunit;

namespace DraneVio.Tests.OGC
{
    public class GmlTests
    {
        /// <summary>
        /// Three members: a line with an srsName, a polygon with one hole, and a multipoint with no
        /// fid. Coordinates are comma-separated pairs inside gml:coordinates.
        /// </summary>
        private const string Gml2 =
            "<wfs:FeatureCollection xmlns:wfs='http://www.opengis.net/wfs' xmlns:gml='http://www.opengis.net/gml' xmlns:app='http://example.org/app'>" +
            "<gml:featureMember><app:roads fid='r1'><app:name>Main</app:name><app:geom><gml:LineString srsName='EPSG:4326'>" +
            "<gml:coordinates>0,0 5,5 10,0</gml:coordinates></gml:LineString></app:geom></app:roads></gml:featureMember>" +
            "<gml:featureMember><app:parks fid='p1'><app:name>Green</app:name><app:geom><gml:Polygon><gml:outerBoundaryIs><gml:LinearRing>" +
            "<gml:coordinates>0,0 10,0 10,10 0,0</gml:coordinates></gml:LinearRing></gml:outerBoundaryIs><gml:innerBoundaryIs><gml:LinearRing>" +
            "<gml:coordinates>2,1 4,1 4,3 2,1</gml:coordinates></gml:LinearRing></gml:innerBoundaryIs></gml:Polygon></app:geom></app:parks></gml:featureMember>" +
            "<gml:featureMember><app:poi><app:geom><gml:MultiPoint><gml:pointMember><gml:Point><gml:coordinates>1,2</gml:coordinates></gml:Point>" +
            "</gml:pointMember><gml:pointMember><gml:Point><gml:coordinates>3,4</gml:coordinates></gml:Point></gml:pointMember></gml:MultiPoint>" +
            "</app:geom></app:poi></gml:featureMember></wfs:FeatureCollection>";

        /// <summary>
        /// Holds a two-line MultiCurve, a one-polygon MultiSurface and a single point, with
        /// space-separated posList/pos values and gml:id in place of fid. It is internal so
        /// RequestTests can serve it as a WFS answer.
        /// </summary>
        internal const string Gml32 =
            "<wfs:FeatureCollection xmlns:wfs='http://www.opengis.net/wfs/2.0' xmlns:gml='http://www.opengis.net/gml/3.2' xmlns:app='http://example.org/app'>" +
            "<wfs:member><app:roads gml:id='r1'><app:name>Main</app:name><app:geom><gml:MultiCurve><gml:curveMember><gml:LineString>" +
            "<gml:posList>0 0 5 5</gml:posList></gml:LineString></gml:curveMember><gml:curveMember><gml:LineString><gml:posList>6 6 7 8</gml:posList>" +
            "</gml:LineString></gml:curveMember></gml:MultiCurve></app:geom></app:roads></wfs:member>" +
            "<wfs:member><app:parks gml:id='p1'><app:geom><gml:MultiSurface><gml:surfaceMember><gml:Polygon><gml:exterior><gml:LinearRing>" +
            "<gml:posList>0 0 10 0 10 10 0 0</gml:posList></gml:LinearRing></gml:exterior></gml:Polygon></gml:surfaceMember></gml:MultiSurface>" +
            "</app:geom></app:parks></wfs:member>" +
            "<wfs:member><app:poi gml:id='x1'><app:geom><gml:Point><gml:pos>1.5 2</gml:pos></gml:Point></app:geom></app:poi></wfs:member>" +
            "</wfs:FeatureCollection>";

        /// <summary>
        /// Joins the siblings with ";", giving for example "name=Main;geom(...)".
        /// </summary>
        internal static string Describe(ItemList items)
        {
            return string.Join(";", items.Select(Describe));
        }

        /// <summary>
        /// The checks run in order: geometry, then element, then anything else, which is cast to
        /// ItemMember and throws if it is some other kind of item.
        /// </summary>
        private static string Describe(Item item)
        {
            ItemGeometry geometry = item as ItemGeometry;
            if (geometry != null)
                return Describe(geometry.GeometryObject);
            ItemElement element = item as ItemElement;
            if (element != null)
                return item.Name + "=" + element.Value;
            // The expected strings show both fid (GML 2) and gml:id (GML 3.2) found here, so r1
            // prints as "roads#r1". An item with neither, like poi in Gml2, gets no "#".
            Item fid = item.Attributes.Find(a => a.Name == "id" || a.Name == "fid");
            string id = fid == null ? "" : "#" + ((ItemElement)fid).Value;
            return item.Name + id + "(" + Describe(((ItemMember)item).Items) + ")";
        }

        /// <summary>
        /// A point prints as "X Y". A LineString prints under its runtime type name, so rings show
        /// as "LinearRing[...]". A polygon is "Polygon", then its exterior, then each hole, with no
        /// separator. Any other geometry is treated as a collection and printed as "Type{a|b}".
        /// </summary>
        private static string Describe(IGeometryBase geometry)
        {
            Point point = geometry as Point;
            if (point != null)
                return point.X + " " + point.Y;
            LineString line = geometry as LineString;
            if (line != null)
                return geometry.GetType().Name + "[" + string.Join(",", line.Points.Select(Describe)) + "]";
            Polygon polygon = geometry as Polygon;
            if (polygon != null)
                return "Polygon" + Describe(polygon.Exterior) + string.Concat(polygon.Interior.Select(Describe));
            // A geometry that is none of the above and not enumerable fails this cast with
            // InvalidCastException.
            return geometry.GetType().Name + "{" + string.Join("|", ((IEnumerable)geometry).Cast<IGeometryBase>().Select(Describe)) + "}";
        }

        /// <summary>
        /// With synchronous set, ReadFile returns only after parsing. Otherwise the read runs in
        /// the background and signals through OperationDone.
        /// </summary>
        private static HandlerGMLFile FileHandler(string file, GmlVersions format, bool synchronous)
        {
            SourceGMLFile source = new SourceGMLFile();
            source.FileName = file;
            source.Format = format;
            HandlerGMLFile handler = new HandlerGMLFile(source);
            handler.UseSchema = false;
            handler.Synchronous = synchronous;
            return handler;
        }

        /// <summary>
        /// Every call uses the same temp path, so consecutive calls overwrite one file. The file is
        /// removed before IsError is asserted.
        /// </summary>
        private static DataFeatures ReadFile(string gml, GmlVersions format)
        {
            string file = Path.Combine(Path.GetTempPath(), "drane-ogc-test.gml");
            File.WriteAllText(file, gml);
            HandlerGMLFile handler = FileHandler(file, format, true);
            handler.ReadFile();
            File.Delete(file);
            Assert.False(handler.IsError);
            return (DataFeatures)handler.Data;
        }

        /// <summary>
        /// Parses a written document again so a round trip can be compared with the first parse.
        /// gml3 selects the 3.2 parser over the GML 2 one.
        /// </summary>
        private static DataFeatures Reparse(XmlDocument doc, bool gml3)
        {
            MemoryStream stream = new MemoryStream();
            doc.Save(stream);
            // Save leaves the position at the end, so without this rewind the parser would read
            // nothing.
            stream.Position = 0;
            DataFeatures data = new DataFeatures();
            if (gml3)
                Parse3_2.Parse(stream, data, false);
            else
                Parser.Parse(stream, data, false);
            return data;
        }

        /// <summary>
        /// The hole shows as a second LinearRing after the exterior, and the MultiPoint becomes a
        /// PointCollection.
        /// </summary>
        [Fact]
        public void Gml2FileParsesIntoFeaturesAndWritesBackToTheSame()
        {
            DataFeatures data = ReadFile(Gml2, GmlVersions.GML2);
            string expected =
                "featureMember(roads#r1(name=Main;geom(LineString[0 0,5 5,10 0])));" +
                "featureMember(parks#p1(name=Green;geom(PolygonLinearRing[0 0,10 0,10 10,0 0]LinearRing[2 1,4 1,4 3,2 1])));" +
                "featureMember(poi(geom(PointCollection{1 2|3 4})))";
            Assert.Equal(expected, Describe(data.Features));
            // Writing with GetGML and reparsing must keep the member names, fids, values and every
            // ring, or the two strings differ.
            Assert.Equal(expected, Describe(Reparse(FeaturesToGML.GetGML(data, null), false).Features));
        }

        [Fact]
        public void Gml32FileParsesCurvesAndSurfacesAndWritesBackAsGml3ToTheSame()
        {
            // MultiCurve reads as LineStringCollection and MultiSurface as PolygonCollection. A
            // single Point prints bare as "1.5 2", and wfs:member keeps the name "member".
            DataFeatures data = ReadFile(Gml32, GmlVersions.GML3_2);
            string expected =
                "member(roads#r1(name=Main;geom(LineStringCollection{LineString[0 0,5 5]|LineString[6 6,7 8]})));" +
                "member(parks#p1(geom(PolygonCollection{PolygonLinearRing[0 0,10 0,10 10,0 0]})));" +
                "member(poi#x1(geom(1.5 2)))";
            Assert.Equal(expected, Describe(data.Features));
            Assert.Equal(expected, Describe(Reparse(FeaturesToGML.GetGML3(data, null), true).Features));
        }

        /// <summary>
        /// The mismatched closing tag makes the first read throw. The same handler then rewrites
        /// and rereads the path and gets all 3 features, so a failed read leaves it usable.
        /// </summary>
        [Fact]
        public void GmlFileThatFailsToParseIsClosedSoItCanBeWrittenAgain()
        {
            string file = Path.Combine(Path.GetTempPath(), "drane-ogc-broken.gml");
            File.WriteAllText(file, Gml2.Replace("</wfs:FeatureCollection>", "</wfs:Features>"));
            HandlerGMLFile handler = FileHandler(file, GmlVersions.GML2, true);
            Assert.Throws<DraneVioException>(() => handler.ReadFile());
            File.WriteAllText(file, Gml2);
            handler.ReadFile();
            File.Delete(file);
            Assert.Equal(3, ((DataFeatures)handler.Data).Features.Count);
        }

        /// <summary>
        /// A named pipe fed by a process of its own, which has passed on the first 100 characters of
        /// Gml2 and passes on the rest at End, so a read of the pipe runs as long as the test wants.
        /// </summary>
        private static Process Pipe(string file)
        {
            // mkfifo fails on an existing path, so a pipe left by an earlier run is removed first.
            File.Delete(file);
            Process.Start("mkfifo", file).WaitForExit();
            // cat opens the fifo for writing and keeps it open. Opening a fifo blocks until a
            // reader opens the other end, so the text written here waits in cat's standard input
            // until the handler opens the file.
            ProcessStartInfo info = new ProcessStartInfo("sh", "-c \"cat > '" + file + "'\"");
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            Process writer = Process.Start(info);
            // The reader gets only a partial document and keeps waiting for the rest.
            writer.StandardInput.Write(Gml2.Substring(0, 100));
            writer.StandardInput.Flush();
            return writer;
        }

        private static void End(Process writer)
        {
            // Closing standard input ends cat, which closes the fifo, so the reader sees end of
            // file. WaitForExit makes sure everything has been handed over before returning.
            writer.StandardInput.Write(Gml2.Substring(100));
            writer.StandardInput.Close();
            writer.WaitForExit();
        }

        /// <summary>
        /// Both pipes are started before any read, so each read blocks until its End call. That
        /// lets the test hold the first read open while the second is started.
        /// </summary>
        [Fact]
        public void BackgroundReadThatAbortGaveUpOnLeavesDataAndStateToTheNextRead()
        {
            string first = Path.Combine(Path.GetTempPath(), "drane-ogc-first.gml"), second = Path.Combine(Path.GetTempPath(), "drane-ogc-second.gml");
            Process firstWriter = Pipe(first), secondWriter = Pipe(second);
            HandlerGMLFile handler = FileHandler(first, GmlVersions.GML2, false);
            // A ManualResetEvent stays set once signalled, so the 500 ms check below fails on any
            // earlier OperationDone, even one from the abandoned first read.
            ManualResetEvent done = new ManualResetEvent(false);
            handler.OperationDone += delegate { done.Set(); };
            handler.ReadFile();
            ((SourceGMLFile)handler.Source).FileName = second;
            handler.ReadFile(); // Abort waits a second for the first read, then gives up on it.

            // Finishing the abandoned read must not raise OperationDone, end the working state or
            // set Data; its result is dropped.
            End(firstWriter);
            Assert.False(done.WaitOne(500));
            Assert.True(TestState.IsWorking(handler.State));
            Assert.Null(handler.Data);

            // Only the second read completes the operation, leaving READY and the 3 features of
            // Gml2.
            End(secondWriter);
            Assert.True(done.WaitOne(5000));
            File.Delete(first);
            File.Delete(second);
            Assert.Equal(ThreadStates.READY, handler.State);
            Assert.Equal(3, ((DataFeatures)handler.Data).Features.Count);
        }

        /// <summary>
        /// The FES 2.0 ValueReference and the GML 3.2 point are read into a SpatialFilter. Writing
        /// it for GML3 switches to the ogc prefix and a PropertyName element.
        /// </summary>
        [Fact]
        public void Fe2SpatialFilterReadsItsGml32GeometryAndWritesAPropertyName()
        {
            string fes =
                "<fes:Filter xmlns:fes='http://www.opengis.net/fes/2.0' xmlns:gml='http://www.opengis.net/gml/3.2'>" +
                "<fes:Intersects><fes:ValueReference>app:geom</fes:ValueReference>" +
                "<gml:Point srsName='EPSG:4326'><gml:pos>10 20</gml:pos></gml:Point></fes:Intersects></fes:Filter>";
            SpatialFilter filter = (SpatialFilter)FilterParser.Parse(fes, GmlVersions.GML3_2);
            Assert.Equal(SpatialOperators.Intersect, filter.Operator);
            Assert.Equal(new Point(10, 20), filter.Geometry);
            string xml = filter.GetXml(GmlVersions.GML3);
            Assert.StartsWith("<ogc:Intersects><ogc:PropertyName>app:geom</ogc:PropertyName><gml:Point", xml);
            Assert.Contains(">10 20</gml:pos>", xml);
        }

        /// <summary>
        /// The expected output wraps the TimePeriod in fes:Literal and rewrites both instants with
        /// seven fractional-second digits.
        /// </summary>
        [Fact]
        public void Fe2TemporalFilterWritesItsTimePeriodAsGmlInsideTheLiteral()
        {
            string fes =
                "<fes:Filter xmlns:fes='http://www.opengis.net/fes/2.0' xmlns:gml='http://www.opengis.net/gml/3.2'>" +
                "<fes:During><fes:ValueReference>app:time</fes:ValueReference><gml:TimePeriod><gml:beginPosition>2020-01-01T00:00:00Z</gml:beginPosition>" +
                "<gml:endPosition>2020-02-01T00:00:00Z</gml:endPosition></gml:TimePeriod></fes:During></fes:Filter>";
            string xml = FilterParser.Parse(fes, GmlVersions.GML3_2).GetXml(GmlVersions.GML3_2);
            Assert.Equal("<fes:During><fes:ValueReference>app:time</fes:ValueReference><fes:Literal><gml:TimePeriod>" +
                "<gml:beginPosition>2020-01-01T00:00:00.0000000Z</gml:beginPosition><gml:endPosition>2020-02-01T00:00:00.0000000Z</gml:endPosition>" +
                "</gml:TimePeriod></fes:Literal></fes:During>", xml);
        }

        /// <summary>
        /// Both GetGML3 overloads, one for a bare geometry and one for an ItemGeometry wrapper,
        /// must keep the third ordinate in each gml:pos.
        /// </summary>
        [Fact]
        public void Gml3OfA3DPointCollectionKeepsTheHeights()
        {
            PointCollection points = new PointCollection();
            points.Add(new Point(1, 2, 3));
            points.Add(new Point(4, 5, 6));
            Assert.Contains(">1 2 3</gml:pos>", FeaturesToGML.GetGML3(points).OuterXml);
            Assert.Contains(">4 5 6</gml:pos>", FeaturesToGML.GetGML3(new ItemGeometry(points)).OuterXml);
        }

        /// <summary>
        /// Each altered fixture must describe exactly like the original. The replacements add a
        /// doubled space and a line break inside the roads line, and a doubled space inside the
        /// Gml32 point's pos.
        /// </summary>
        [Fact]
        public void CoordinatesWrappedOverLinesOrWithDoubledSpacesAreRead()
        {
            Assert.Equal(Describe(ReadFile(Gml2, GmlVersions.GML2).Features),
                Describe(ReadFile(Gml2.Replace("0,0 5,5 10,0", "0,0  5,5\n 10,0"), GmlVersions.GML2).Features));
            Assert.Equal(Describe(ReadFile(Gml32, GmlVersions.GML3_2).Features),
                Describe(ReadFile(Gml32.Replace("0 0 5 5", "0 0\n  5 5").Replace("1.5 2", "1.5  2"), GmlVersions.GML3_2).Features));
        }

        /// <summary>
        /// "...epsg.xml#4326" is reduced to "EPSG:4326", while the def/crs URL comes back as
        /// written. Features[0] is the roads member, whose LineString carries the srsName.
        /// </summary>
        [Fact]
        public void Gml2SrsNamesInUrlFormsKeepTheirCode()
        {
            string[] srsNames = { "http://www.opengis.net/gml/srs/epsg.xml#4326", "http://www.opengis.net/def/crs/EPSG/0/4326" };
            string[] expected = { "EPSG:4326", "http://www.opengis.net/def/crs/EPSG/0/4326" };
            for (int i = 0; i < srsNames.Length; i++)
            {
                DataFeatures data = ReadFile(Gml2.Replace("srsName='EPSG:4326'", "srsName='" + srsNames[i] + "'"), GmlVersions.GML2);
                Assert.Equal(expected[i], FeatureAnalysis.GetGeometry((ItemMember)data.Features[0]).GeometryObject.CRS.GetSRS());
            }
        }
    }
}
