/*
 * Tests the file readers end to end. Each test writes a small DXF, shape, MIF/MID, KML or KMZ file
 * into a private temporary folder, then reads it through Read, which picks the handler from the
 * extension and waits for the handler's own thread to finish. The tests then check the resulting
 * feature items, their styles and attributes, or the pixels that RendererStyledFeatures paints for
 * them. Features wraps Read for files that must load cleanly, and DrawnAt renders them onto a 100
 * by 100 white bitmap. Write, WriteShape and WriteZip build the inputs; the constructor creates
 * the folder and Dispose removes it with everything in it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using System.Xml;
using DraneVio.Content;
using DraneVio.Content.Autodesk.DXF;
using DraneVio.Content.ESRI.Shape;
using DraneVio.Content.Features;
using DraneVio.Content.GoogleEarth.KmlKmz;
using DraneVio.Content.MapInfo.MIF;
using DraneVio.Content.OGC.GML;
using DraneVio.Drawing;
using DraneVio.Geometries;
using Xunit;
using Point = DraneVio.Geometries.Point;

namespace DraneVio.Tests.Readers
{
    public class FileReadersTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the GUID suffix gives each test a folder
        /// that no other test writes into.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "readers" + Guid.NewGuid().ToString("N"));

        public FileReadersTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The delete is recursive because tests leave companion files (.shx, .dbf, .mid,
            // export.gml) beside the file they read.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Builds the source and handler for the extension as the Add Layer dialog does, and reads
        /// on the handler's own thread until it reports done.
        /// </summary>
        private HandlerObject Read(string file, out bool failed)
        {
            // Every file name is resolved inside the test folder.
            string path = Path.Combine(dir, file);
            HandlerObject handler;
            // The extension picks the source and handler pair. Anything that is not .dxf, .shp or
            // .mif, here .kml and .kmz, goes to the KML/KMZ handler, whose source takes a URI
            // instead of a FileName.
            switch (Path.GetExtension(path))
            {
                case ".dxf":
                    SourceDxfFile dxf = new SourceDxfFile();
                    dxf.FileName = path;
                    handler = new HandlerDxfFile(dxf);
                    break;
                case ".shp":
                    SourceShapeFile shp = new SourceShapeFile();
                    shp.FileName = path;
                    handler = new HandlerShapeFile(shp);
                    break;
                case ".mif":
                    SourceMifFile mif = new SourceMifFile();
                    mif.FileName = path;
                    handler = new HandlerMifFile(mif);
                    break;
                default:
                    SourceKmlKmz kml = new SourceKmlKmz();
                    kml.URI = path;
                    handler = new HandlerKmlKmz(kml);
                    break;
            }
            // This makes the read asynchronous, so ReadFile returns at once and the outcome
            // arrives through the events subscribed below.
            handler.Synchronous = false;
            bool error = false;
            ManualResetEvent done = new ManualResetEvent(false);
            // Both handlers are attached before ReadFile starts the work, so an event raised
            // quickly is not missed. Only OperationDone releases the wait, so a read that fails
            // must still raise it within ten seconds; the error-path test relies on this.
            handler.OperationError += delegate { error = true; };
            handler.OperationDone += delegate { done.Set(); };
            ((IFileReader)handler).ReadFile();
            Assert.True(done.WaitOne(10000));
            // The error flag is read only after the wait, once the handler's thread has signalled.
            failed = error;
            return handler;
        }

        private ItemList Features(string file)
        {
            bool failed;
            HandlerObject handler = Read(file, out failed);
            // For files expected to load: there must be no error event and the handler must be
            // back in READY before the feature list is taken from its DataFeatures.
            Assert.False(failed);
            Assert.Equal(ThreadStates.READY, handler.State);
            return ((DataFeatures)handler.Data).Features;
        }

        private static IGeometryBase Geometry(Item feature, int index)
        {
            // The index counts the feature's geometries in the order GetAllGeometries returns
            // them.
            return FeatureAnalysis.GetAllGeometries((ItemMember)feature)[index].GeometryObject;
        }

        private static object Value(Item item, params string[] path)
        {
            // Each name is looked up from the item found by the previous one, so Value(f, "Style",
            // "Pen", "Color") descends three levels. The last item found must be an ItemElement.
            foreach (string name in path)
                item = FeatureAnalysis.FindItemByName(item, name);
            return ((ItemElement)item).Value;
        }

        private static void AssertPoint(double x, double y, Point point)
        {
            Assert.Equal(x, point.X);
            Assert.Equal(y, point.Y);
        }

        private void Write(string file, string text)
        {
            // The literals use '|' for line breaks so that line-based DXF and MIF text fits on one
            // line; '||' becomes an empty line.
            File.WriteAllText(Path.Combine(dir, file), text.Replace('|', '\n'));
        }

        [Fact]
        public void DxfEntitiesComeWithTheColourOfTheirLayer()
        {
            // These are DXF code/value pairs. The layer table gives Walls colour 1 and linetype
            // DASHED. The point and line are on Walls; the arc has no layer code and sits at
            // centre (5,5) with radius 2, running from 30 to 120 degrees.
            Write("plan.dxf", "0|SECTION|2|TABLES|0|TABLE|2|LAYER|0|LAYER|2|Walls|62|1|6|DASHED|0|ENDTAB|0|ENDSEC|" +
                "0|SECTION|2|ENTITIES|0|POINT|8|Walls|10|1.5|20|2.5|30|0|0|LINE|8|Walls|10|0|20|0|11|3|21|4|" +
                "0|ARC|10|5|20|5|40|2|50|30|51|120|0|ENDSEC|0|EOF|");
            ItemList features = Features("plan.dxf");

            Assert.Equal(3, features.Count);
            AssertPoint(1.5, 2.5, (Point)Geometry(features[0], 0));
            LineString line = (LineString)Geometry(features[1], 0);
            AssertPoint(3, 4, line.Points[1]);
            // Colour index 1 must arrive as RGB 0xFF0000 on a feature whose own group codes carry
            // no colour, so the colour comes from its layer.
            Assert.Equal(0xFF0000, Value(features[0], "Style", "Color"));
            Assert.Equal("DASHED", Value(features[1], "Style", "PatternDxf"));
            Arc arc = (Arc)Geometry(features[2], 0);
            // The arc's box corners are 5 - 2 = 3 on the left and 5 + 2 = 7 at the top, and 120 -
            // 30 gives the 90 degree sweep.
            AssertPoint(3, 7, new Point(arc.LowerLeft.X, arc.UpperRight.Y));
            Assert.Equal(90, arc.SweepAngle);
        }

        [Fact]
        public void TheEntityAfterAnLwPolylineIsRead()
        {
            // A two-vertex open LWPOLYLINE (flag 70 = 0) is followed directly by a LINE. The LINE
            // must still appear as the second feature, ending at (5,6).
            Write("fence.dxf", "0|SECTION|2|ENTITIES|0|LWPOLYLINE|90|2|70|0|10|0|20|0|10|4|20|1|0|LINE|10|1|20|1|11|5|21|6|0|ENDSEC|0|EOF|");
            ItemList features = Features("fence.dxf");

            Assert.Equal(2, features.Count);
            LineString fence = (LineString)Geometry(features[0], 0);
            Assert.Equal(2, fence.Points.Count);
            AssertPoint(4, 1, fence.Points[1]);
            AssertPoint(5, 6, ((LineString)Geometry(features[1], 0)).Points[1]);
        }

        [Fact]
        public void ClosedDxfPolylinesAreDrawnWithTheirClosingSide()
        {
            // The LWPOLYLINE and the POLYLINE with VERTEX/SEQEND both set flag 70 to 1 and list
            // only four corners, so the side back to the first corner exists only if the reader
            // closes them.
            Write("plots.dxf", "0|SECTION|2|ENTITIES|0|LWPOLYLINE|90|4|70|1|10|1|20|1|10|5|20|1|10|5|20|5|10|1|20|5|" +
                "0|POLYLINE|70|1|0|VERTEX|10|6|20|6|0|VERTEX|10|9|20|6|0|VERTEX|10|9|20|9|0|VERTEX|10|6|20|9|0|SEQEND|0|ENDSEC|0|EOF|");
            // (1,3) lies midway on the closing side of the first square, from (1,5) to (1,1), and
            // (6,7.5) lies on the closing side of the second, from (6,9) to (6,6). Anything but
            // white there means that side was drawn.
            Assert.NotEqual(Color.White.ToArgb(), DrawnAt("plots.dxf", 1, 3).ToArgb());
            Assert.NotEqual(Color.White.ToArgb(), DrawnAt("plots.dxf", 6, 7.5).ToArgb());
        }

        private Color DrawnAt(string file, double x, double y)
        {
            // The world box 0..10 is mapped onto 100 by 100 pixels, so one unit is ten pixels.
            CoordinatesTransform ct = new CoordinatesTransform(new BoundingBox(0, 0, 10, 10), 100, 100);
            Bitmap image = new Bitmap(100, 100);
            using (Graphics g = Graphics.FromImage(image))
            {
                // The white background makes an unpainted pixel read as Color.White.
                g.Clear(Color.White);
                new RendererStyledFeatures().Draw(g, new DataFeatures { Features = Features(file) }, ct);
            }
            // The same transform turns the world point into the pixel to sample.
            System.Drawing.Point p = ct.TransformToImage(x, y);
            return image.GetPixel(p.X, p.Y);
        }

        [Fact]
        public void DxfAndMifLayersAreDrawnInTheirOwnColours()
        {
            Write("wall.dxf", "0|SECTION|2|TABLES|0|TABLE|2|LAYER|0|LAYER|2|Walls|62|1|6|CONTINUOUS|0|ENDTAB|0|ENDSEC|" +
                "0|SECTION|2|ENTITIES|0|LINE|8|Walls|10|0|20|5|11|10|21|5|0|ENDSEC|0|EOF|");
            // The region is the triangle (2,2),(2,8),(8,8) with brush foreground 65280, which is
            // 0x00FF00, the value of Color.Lime; the point (4,6) lies inside it.
            Write("park.mif", "Version 300|Columns 1|  ID Integer|Data||Region 1|  4|2 2|2 8|8 8|2 2|    Pen (1,2,0)|    Brush (2,65280,0)|");
            // The Walls line runs along y = 5 across the view, so (5,5) is on it and must be drawn
            // in layer colour 1, red.
            Assert.Equal(Color.Red.ToArgb(), DrawnAt("wall.dxf", 5, 5).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), DrawnAt("park.mif", 4, 6).ToArgb());
        }

        [Fact]
        public void DxfCirclesAndArcsAreOutlinedInTheirLayerColour()
        {
            // A circle at (2,2) with radius 1.5, and an arc at (6,6) with radius 3 running from
            // 270 through 0 to 90 degrees, which is its right half.
            Write("rings.dxf", "0|SECTION|2|TABLES|0|TABLE|2|LAYER|0|LAYER|2|Walls|62|1|6|CONTINUOUS|0|ENDTAB|0|ENDSEC|" +
                "0|SECTION|2|ENTITIES|0|CIRCLE|8|Walls|10|2|20|2|40|1.5|0|ARC|8|Walls|10|6|20|6|40|3|50|270|51|90|0|ENDSEC|0|EOF|");
            // (2,3.5) is the top of the circle, on its outline. The centre must stay white, so
            // circles are not filled.
            Assert.Equal(Color.Red.ToArgb(), DrawnAt("rings.dxf", 2, 3.5).ToArgb());
            Assert.Equal(Color.White.ToArgb(), DrawnAt("rings.dxf", 2, 2).ToArgb());
            // (9,6) is at angle 0 on the arc. (3,6) is at 180 degrees, on the missing left half,
            // and must stay white.
            Assert.Equal(Color.Red.ToArgb(), DrawnAt("rings.dxf", 9, 6).ToArgb());
            Assert.Equal(Color.White.ToArgb(), DrawnAt("rings.dxf", 3, 6).ToArgb());
        }

        [Fact]
        public void EveryPartOfAMultiPartAreaIsDrawn()
        {
            // One region made of two triangles, (1,1),(1,3),(3,3) and (6,6),(6,9),(9,9), sharing
            // one brush; each test point lies inside a different triangle.
            Write("lakes.mif", "Version 300|Columns 1|  ID Integer|Data||Region 2|  4|1 1|1 3|3 3|1 1|  4|6 6|6 9|9 9|6 6|    Brush (2,65280,0)|");
            Assert.Equal(Color.Lime.ToArgb(), DrawnAt("lakes.mif", 1.5, 2.5).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), DrawnAt("lakes.mif", 6.5, 8.5).ToArgb());
        }

        /// <summary>
        /// Writes a polygon shape file (.shp, .shx) whose records are lists of rings, and a .dbf
        /// with a text and a number column.
        /// </summary>
        private void WriteShape(string name, int type, string[] texts, double[] numbers, params double[][][] records)
        {
            // Both streams get the same 100-byte header. It holds the file code in big-endian, 24
            // zero bytes that include the file length patched below, version and shape type in
            // little-endian, then eight doubles: the box 0..10 and zero Z and M ranges.
            MemoryStream shp = new MemoryStream(), shx = new MemoryStream();
            BinaryWriter shpOut = new BinaryWriter(shp), shxOut = new BinaryWriter(shx);
            foreach (BinaryWriter output in new BinaryWriter[] { shpOut, shxOut })
            {
                output.Write(IPAddress.HostToNetworkOrder(9994));
                output.Write(new byte[24]);
                output.Write(1000);
                output.Write(type);
                foreach (double value in new double[] { 0, 0, 10, 10, 0, 0, 0, 0 })
                    output.Write(value);
            }
            for (int r = 0; r < records.Length; r++)
            {
                int points = 0;
                foreach (double[] ring in records[r])
                    points += ring.Length / 2;
                // This is the record's content length in bytes: 4 for the type, 32 for the record
                // box (left zero), 4 each for the part and point counts, 4 per part start and 16
                // per x,y pair. For example, a lone five-point ring gives 44 + 4 + 80 = 128 bytes,
                // written as 64 16-bit words.
                int length = 44 + 4 * records[r].Length + 16 * points;
                // The index entry holds the record's offset in the shape file, taken before its
                // header is written, and its length. Both are in 16-bit words and big-endian.
                shxOut.Write(IPAddress.HostToNetworkOrder((int)shp.Position / 2));
                shxOut.Write(IPAddress.HostToNetworkOrder(length / 2));
                shpOut.Write(IPAddress.HostToNetworkOrder(r + 1));
                shpOut.Write(IPAddress.HostToNetworkOrder(length / 2));
                shpOut.Write(type);
                shpOut.Write(new byte[32]);
                shpOut.Write(records[r].Length);
                shpOut.Write(points);
                // Part starts are point indices; for a five-point outer ring followed by a hole
                // they are 0, then 5.
                for (int i = 0, start = 0; i < records[r].Length; start += records[r][i++].Length / 2)
                    shpOut.Write(start);
                foreach (double[] ring in records[r])
                    foreach (double value in ring)
                        shpOut.Write(value);
            }
            foreach (MemoryStream stream in new MemoryStream[] { shp, shx })
            {
                // Offset 24 is the header's file length field, in 16-bit words, written once the
                // whole stream is known.
                stream.Position = 24;
                new BinaryWriter(stream).Write(IPAddress.HostToNetworkOrder((int)stream.Length / 2));
            }
            File.WriteAllBytes(Path.Combine(dir, name + ".shp"), shp.ToArray());
            File.WriteAllBytes(Path.Combine(dir, name + ".shx"), shx.ToArray());

            // The .dbf header holds version byte 3 and three more header bytes, the record count,
            // header length 97 (a 32-byte header, two 32-byte field descriptors and a terminator)
            // and record length 17 (a deletion flag, 10 text and 6 number).
            BinaryWriter dbf = new BinaryWriter(File.Create(Path.Combine(dir, name + ".dbf")));
            dbf.Write(new byte[] { 3, 120, 1, 1 });
            dbf.Write(texts.Length);
            dbf.Write((short)97);
            dbf.Write((short)17);
            dbf.Write(new byte[20]);
            // Each field descriptor is 18 characters: an 11-character padded name, type C or N,
            // four zeros, width 10 or 6 and no decimals. Adding 14 zero bytes makes 32;
            // BinaryWriter writes these ASCII characters as one byte each.
            dbf.Write("NAME\0\0\0\0\0\0\0C\0\0\0\0\x0A\0".ToCharArray());
            dbf.Write(new byte[14]);
            dbf.Write("POP\0\0\0\0\0\0\0\0N\0\0\0\0\x06\0".ToCharArray());
            dbf.Write(new byte[14]);
            dbf.Write((byte)0x0D);
            for (int i = 0; i < texts.Length; i++)
                dbf.Write((" " + texts[i].PadRight(10) + numbers[i].ToString().PadLeft(6)).ToCharArray());
            dbf.Close();
        }

        [Fact]
        public void ShapeRecordsComeWithTheirAttributesAndHoles()
        {
            double[] outer = { 0, 0, 0, 10, 10, 10, 10, 0, 0, 0 };
            double[] hole = { 4, 4, 6, 4, 6, 6, 4, 6, 4, 4 };
            // Type 5 is the polygon shape type. The hole runs counter-clockwise, opposite to the
            // clockwise outer ring.
            WriteShape("parcels", 5, new string[] { "Plain", "Holed" }, new double[] { 120, 7 }, new double[][] { outer }, new double[][] { outer, hole });
            bool failed;
            HandlerObject handler = Read("parcels.shp", out failed);
            ItemList features = ((DataFeatures)handler.Data).Features;

            Assert.False(failed);
            // MaxX 10 matches both the header box and the outer ring.
            Assert.Equal(10, handler.Data.BBox.MaxX);
            Assert.Equal(2, features.Count);
            Assert.Equal("Plain", Value(features[0], "NAME"));
            // The N column comes back as the double 7.0.
            Assert.Equal(7.0, Value(features[1], "POP"));
            Polygon plain = (Polygon)FeatureAnalysis.GetGeometry((ItemMember)features[0]).GeometryObject;
            // Points are kept in file order, so the second point of the outer ring is (0,10).
            AssertPoint(0, 10, plain.Exterior.Points[1]);
            Polygon holed = (Polygon)FeatureAnalysis.GetGeometry((ItemMember)features[1]).GeometryObject;
            AssertPoint(6, 4, Assert.Single(holed.Interior).Points[1]);
        }

        [Fact]
        public void ALineOfOnePointDoesNotShiftTheRecordsAfterIt()
        {
            // Type 3 is the polyline shape type. The first record is the single point (1,1), a
            // 64-byte record; the second is the segment from (2,3) to (4,5).
            WriteShape("roads", 3, new string[] { "Stub", "Main" }, new double[] { 1, 2 }, new double[][] { new double[] { 1, 1 } }, new double[][] { new double[] { 2, 3, 4, 5 } });
            ItemList features = Features("roads.shp");

            // The second record must keep its own geometry and its row "Main" instead of picking
            // up its neighbour's.
            AssertPoint(4, 5, ((LineString)Geometry(features[1], 1)).Points[1]);
            Assert.Equal("Main", Value(features[1], "NAME"));
        }

        [Fact]
        public void MifRecordsComeWithTheirStyleAndMidRow()
        {
            // Point, Pline and Region records are each followed by their style lines. The MID file
            // holds one comma-separated row per record, in record order.
            Write("roads.mif", "Version 300|Charset \"WindowsLatin1\"|Delimiter \",\"|CoordSys Earth Projection 1, 0|" +
                "Columns 2|  ID Integer|  Name Char(20)|Data||Point 1 2|    Symbol (35,255,12)|Pline 3|0 0|1 1|2 0|" +
                "    Pen (2,2,16711680)|Region 1|  4|0 0|0 5|5 5|0 0|    Pen (1,2,0)|    Brush (2,65280,0)|");
            // The first row's quoted text contains the delimiter, which must stay part of the
            // value.
            Write("roads.mid", "1,\"Main, north\"|2,\"Side\"|3,\"Park\"|");
            bool failed;
            HandlerObject handler = Read("roads.mif", out failed);
            ItemList features = ((DataFeatures)handler.Data).Features;

            // This is the extent of all three objects: the point (1,2), the line up to (2,1) and
            // the region up to (5,5).
            Assert.Equal(new BoundingBox(0, 0, 5, 5), handler.Data.BBox);

            Assert.Equal(3, features.Count);
            AssertPoint(1, 2, (Point)Geometry(features[0], 0));
            Assert.Equal(35, Value(features[0], "Style", "Symbol", "ShapeMif"));
            Assert.Equal(1, Value(features[0], "ID"));
            Assert.Equal("Main, north", Value(features[0], "Name"));
            AssertPoint(2, 0, ((LineString)Geometry(features[1], 0)).Points[2]);
            // The pen colour 16711680 is 0xFF0000.
            Assert.Equal(16711680, Value(features[1], "Style", "Pen", "Color"));
            // The region's four listed points include the repeated first point.
            Assert.Equal(4, ((Polygon)Geometry(features[2], 0)).Exterior.Points.Count);
            Assert.Equal(65280, Value(features[2], "Style", "Brush", "Forecolor"));
            Assert.Equal("Park", Value(features[2], "Name"));
        }

        /// <summary>
        /// The style map's normal pair points to #s, and its highlight pair names a style that is
        /// not defined. KML colours are aabbggrr, so ff0000ff is opaque red. The ground overlay has
        /// a relative icon link and a rotation.
        /// </summary>
        private const string Kml = "<?xml version=\"1.0\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document>" +
            "<Style id=\"s\"><IconStyle><scale>1.5</scale><Icon><href>http://icons.test/pin.png</href></Icon></IconStyle>" +
            "<LineStyle><color>ff0000ff</color><width>3</width></LineStyle></Style>" +
            "<StyleMap id=\"m\"><Pair><key>highlight</key><styleUrl>#x</styleUrl></Pair><Pair><key>normal</key><styleUrl>#s</styleUrl></Pair></StyleMap>" +
            "<Folder><Placemark><name>Pin</name><styleUrl>#m</styleUrl><Point><coordinates>7.5,46.25,300</coordinates></Point></Placemark>" +
            "<Placemark><name>Lake</name><Style><PolyStyle><color>7f00ff00</color><fill>0</fill></PolyStyle></Style><MultiGeometry>" +
            "<LineString><coordinates>0,0 1,1</coordinates></LineString><Polygon><outerBoundaryIs><LinearRing><coordinates>0,0 0,4 4,4 4,0 0,0</coordinates></LinearRing></outerBoundaryIs>" +
            "<innerBoundaryIs><LinearRing><coordinates>1,1 2,1 2,2 1,1</coordinates></LinearRing></innerBoundaryIs></Polygon></MultiGeometry></Placemark></Folder>" +
            "<GroundOverlay><name>Scan</name><Icon><href>scan.png</href></Icon><LatLonBox><north>2</north><south>1</south><east>4</east><west>3</west><rotation>30</rotation></LatLonBox></GroundOverlay>" +
            "</Document></kml>";

        private void WriteZip(string file, string entryName, string text)
        {
            // The writer is disposed before the archive, so the entry is flushed before the zip is
            // finalised.
            using (ZipArchive zip = new ZipArchive(File.Create(Path.Combine(dir, file)), ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entryName).Open()))
                writer.Write(text);
        }

        [Theory]
        [InlineData("places.kml")]
        [InlineData("places.kmz")]
        public void KmlPlacemarksComeWithNamesAndStyles(string file)
        {
            // Both files are written for every case, so the KML and KMZ runs read identical
            // content.
            Write("places.kml", Kml);
            WriteZip("places.kmz", "doc.kml", Kml);
            bool failed;
            HandlerObject handler = Read(file, out failed);
            ItemList features = ((DataFeatures)handler.Data).Features;

            // The extent runs from the lake's corner (0,0) to the pin at (7.5,46.25).
            Assert.Equal(new BoundingBox(0, 0, 7.5, 46.25, "EPSG:4326"), handler.Data.BBox);
            Assert.Equal(3, features.Count);
            Assert.Equal("Pin", Value(features[0], "name"));
            Point pin = (Point)Geometry(features[0], 0);
            AssertPoint(7.5, 46.25, pin);
            Assert.Equal(300, pin.Z);
            Assert.Equal("http://icons.test/pin.png", Value(features[0], "Style", "Symbol", "Uri"));
            Assert.Equal(1.5, Value(features[0], "Style", "Symbol", "Scale"));
            // KML ff0000ff (alpha ff, blue 00, green 00, red ff) becomes ARGB 0xFFFF0000.
            Assert.Equal(unchecked((int)0xFFFF0000), Value(features[0], "Style", "Pen", "Color"));

            Assert.IsType<LineString>(Geometry(features[1], 0));
            Assert.Single(((Polygon)Geometry(features[1], 1)).Interior);
            // 7f00ff00 keeps its 0x7F alpha. The fill of 0 is kept as the text "0", and the
            // outline, absent from the file, comes back as "1".
            Assert.Equal(0x7F00FF00, Value(features[1], "Style", "Brush", "Forecolor"));
            Assert.Equal("0", Value(features[1], "Style", "Brush", "Fill"));
            Assert.Equal("1", Value(features[1], "Style", "Brush", "Outline"));

            // A KML's links are taken from beside it, a KMZ's from inside it.
            string overlay = (string)Value(features[2], "Style", "GroundOverlayIcon", "Uri");
            Assert.Equal("scan.png", Path.GetFileName(overlay));
            // Comparing the two booleans requires the directory to be the test folder exactly when
            // the KML, not the KMZ, was read.
            Assert.Equal(file == "places.kml", Path.GetDirectoryName(overlay) == dir);
            // The overlay's rotation of 30 is stored negated.
            Assert.Equal(-30.0, Value(features[2], "Style", "Rotation"));
            ItemGeometry cover = FeatureAnalysis.GetGeometry((ItemMember)features[2]);
            Assert.Equal("GroundOverlayGeometry", cover.Parent.Name);
            // The overlay geometry follows its LatLonBox: west 3, north 2.
            Assert.Equal(3, cover.GeometryObject.Extent.MinX);
            Assert.Equal(2, cover.GeometryObject.Extent.MaxY);

            // exported to GML 2 and 3 as the layer menu does, the program's GML reader reads it back
            foreach (XmlDocument gml in new XmlDocument[] { FeaturesToGML.GetGML((DataFeatures)handler.Data, null), FeaturesToGML.GetGML3((DataFeatures)handler.Data, null) })
            {
                // Both passes save to the same path, so each overwrites the previous export.
                gml.Save(Path.Combine(dir, "export.gml"));
                SourceGMLFile source = new SourceGMLFile();
                source.FileName = Path.Combine(dir, "export.gml");
                HandlerGMLFile reader = new HandlerGMLFile(source);
                reader.UseSchema = false;
                reader.ReadFile();
                ItemList back = ((DataFeatures)reader.Data).Features;
                // All three features must survive the round trip, and the second must keep its
                // name.
                Assert.Equal(3, back.Count);
                Assert.Equal("Lake", Value(back[1], "name"));
            }
        }

        [Fact]
        public void KmzIconsComeFromInsideItTintedAndAreasKeepTheirAlpha()
        {
            // An 8 by 8 white PNG is stored inside the KMZ; the icon colour ff0000ff should tint
            // it red.
            MemoryStream png = new MemoryStream();
            using (Bitmap dot = new Bitmap(8, 8))
            {
                using (Graphics g = Graphics.FromImage(dot))
                    g.Clear(Color.White);
                dot.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            }
            using (ZipArchive zip = new ZipArchive(File.Create(Path.Combine(dir, "marks.kmz")), ZipArchiveMode.Create))
            {
                using (Stream icon = zip.CreateEntry("files/dot.png").Open())
                    icon.Write(png.ToArray(), 0, (int)png.Length);
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("doc.kml").Open()))
                    writer.Write("<kml><Document><Placemark><Style><IconStyle><color>ff0000ff</color><Icon><href>files/dot.png</href></Icon></IconStyle></Style>" +
                        "<Point><coordinates>2,2</coordinates></Point></Placemark><Placemark><Style><PolyStyle><color>7f00ff00</color></PolyStyle></Style>" +
                        "<Polygon><outerBoundaryIs><LinearRing><coordinates>5,5 5,9 9,9 9,5 5,5</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark></Document></kml>");
            }
            // The renderer loads an icon on another thread and asks to be drawn again.
            RendererStyledFeatures renderer = new RendererStyledFeatures();
            ManualResetEvent loaded = new ManualResetEvent(false);
            renderer.NeedsRedraw += delegate { loaded.Set(); };
            DataFeatures data = new DataFeatures { Features = Features("marks.kmz") };
            CoordinatesTransform ct = new CoordinatesTransform(new BoundingBox(0, 0, 10, 10), 100, 100);
            Bitmap image = new Bitmap(100, 100);
            using (Graphics g = Graphics.FromImage(image))
            {
                renderer.Draw(g, data, ct);
                // The test waits up to five seconds for the icon load to signal, then clears the
                // image and draws again with the icon available.
                Assert.True(loaded.WaitOne(5000));
                g.Clear(Color.White);
                renderer.Draw(g, data, ct);
            }

            // Pixel (20,80) is world point (2,2): x is 2 × 10, and y is (10 − 2) × 10 because
            // image rows grow downward.
            Assert.Equal(Color.Red.ToArgb(), image.GetPixel(20, 80).ToArgb());
            // (70,30) is world point (7,7), inside the 5..9 square. Half-transparent green over
            // white keeps G at 255 and leaves R near 255 × (1 − 0x7F/255) ≈ 128, hence the range
            // 100..160.
            Color lake = image.GetPixel(70, 30);
            Assert.Equal(255, lake.G);
            Assert.InRange(lake.R, 100, 160);
        }

        [Theory]
        [InlineData("bad.dxf")]
        [InlineData("bad.shp")]
        [InlineData("bad.mif")]
        [InlineData("bad.kml")]
        [InlineData("bad.kmz")]
        public void FileTheReaderRejectsEndsInTheErrorPath(string file)
        {
            // All five bad inputs are written in every case, but only the one named by the case is
            // read. The DXF point's x value is not a number, the MIF has an unknown header line,
            // the KML stops after its opening tags, and the KMZ holds no .kml entry.
            Write("bad.dxf", "0|SECTION|2|ENTITIES|0|POINT|10|x|0|ENDSEC|0|EOF|");
            Write("bad.mif", "Version 300|Bogus 1|Data|");
            Write("bad.kml", "<kml><Document>");
            WriteZip("bad.kmz", "readme.txt", Kml);
            // An index whose header names another shape type than the shape file.
            WriteShape("bad", 5, new string[0], new double[0]);
            byte[] shx = File.ReadAllBytes(Path.Combine(dir, "bad.shx"));
            // Byte 32 is the low byte of the little-endian shape type in the index header, so 5
            // becomes 1 while the .shp still says 5.
            shx[32] = 1;
            File.WriteAllBytes(Path.Combine(dir, "bad.shx"), shx);

            bool failed;
            HandlerObject handler = Read(file, out failed);
            Assert.True(failed);
            // Besides the error event, the handler itself must report IsError.
            Assert.True(handler.IsError);
        }

        [Fact]
        public void DxfEllipsesKeepTheirPlaceAndTurn()
        {
            // Each ellipse has centre (5,5), a major-axis endpoint relative to the centre, and
            // ratio 0.5. The second has axis (-2,2), and the third adds start and end parameters
            // 3π/2 and π/2.
            Write("ovals.dxf", "0|SECTION|2|ENTITIES|0|ELLIPSE|10|5|20|5|11|2|21|0|40|0.5|0|ELLIPSE|10|5|20|5|11|-2|21|2|40|0.5|" +
                "0|ELLIPSE|10|5|20|5|11|2|21|0|40|0.5|41|4.71238898038469|42|1.5707963267949|0|ENDSEC|0|EOF|");
            ItemList features = Features("ovals.dxf");

            Ellipse flat = (Ellipse)Geometry(features[0], 0);
            // Semi-axes 2 and 2 × 0.5 = 1 give the box from (3,4) to (7,6).
            AssertPoint(3, 4, flat.LowerLeft);
            AssertPoint(7, 6, flat.UpperRight);
            // The axis (-2,2) points at 135 degrees, which is the same ellipse as one turned by
            // 45, the value expected to six places.
            Assert.Equal(45, ((Ellipse)Geometry(features[1], 0)).Rotation, 6);
            Arc rightHalf = (Arc)Geometry(features[2], 0);
            // Running from 270 degrees round through 0 to 90 gives a 180 degree sweep, the right
            // half.
            Assert.Equal(270, rightHalf.StartAngle, 6);
            Assert.Equal(180, rightHalf.SweepAngle, 6);
        }

        [Fact]
        public void AHoleInAnIslandInAHoleBelongsToTheIslandOnly()
        {
            // Four nested squares: the ring at 1..9 is a hole in the outer square, the ring at
            // 2..8 is an island inside that hole, and the ring at 4..6 is a pond in the island.
            double[] outer = { 0, 0, 0, 10, 10, 10, 10, 0, 0, 0 };
            double[] hole = { 1, 1, 9, 1, 9, 9, 1, 9, 1, 1 };
            double[] island = { 2, 2, 2, 8, 8, 8, 8, 2, 2, 2 };
            double[] pond = { 4, 4, 6, 4, 6, 6, 4, 6, 4, 4 };
            WriteShape("lake", 5, new string[] { "Lake" }, new double[] { 1 }, new double[][] { outer, hole, island, pond });
            PolygonCollection parts = (PolygonCollection)Geometry(Features("lake.shp")[0], 1);

            // Two polygons must result, each taking only the ring directly inside it as its hole;
            // their holes' first points are (1,1) and (4,4).
            Assert.Equal(2, parts.Count);
            AssertPoint(1, 1, Assert.Single(parts[0].Interior).FromPoint);
            AssertPoint(4, 4, Assert.Single(parts[1].Interior).FromPoint);
        }

        [Fact]
        public void MifRecordsAfterACollectionAndTextCornersAreRead()
        {
            // A Collection of a region and a polyline, each with its style, is followed by a Point
            // and by a Text whose line gives the corners (1,1) and (3,2).
            Write("site.mif", "Version 300|Columns 1|  ID Integer|Data||Collection 2|Region 1|  4|0 0|0 5|5 5|0 0|    Brush (2,65280,0)|" +
                "Pline 2|0 0|1 1|    Pen (1,2,0)|Point 3 4|    Symbol (35,255,12)|Text \"Gate\"|  1 1 3 2|");
            ItemList features = Features("site.mif");

            // The collection counts as one feature, so the point is the second and the text the
            // third.
            Assert.Equal(3, features.Count);
            AssertPoint(3, 4, (Point)Geometry(features[1], 0));
            Envelope corners = (Envelope)Geometry(features[2], 0);
            AssertPoint(3, 2, corners.UpperRight);
        }
    }
}
