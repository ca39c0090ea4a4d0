/*
 * Saves a session of two drawn layers through GeoPackage.Save and loads it again, then checks that
 * the titles, the bounding box, the renderer settings and the geometry come back. It also feeds
 * Load hand-built BinaryFormatter streams to check three refusals: a type outside those
 * SavedTypesBinder lists, a format number above the supported one, and bytes that form no package
 * at all. The Layer helper wraps one geometry in a single-feature DataFeatures inside a titled
 * GeoObject, the shape both layers of the round trip share.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using DraneVio.Content.Features;
using DraneVio.Data;
using DraneVio.Drawing;
using DraneVio.Geometries;
using Xunit;
using Point = DraneVio.Geometries.Point;

namespace DraneVio.Tests.Data
{
    public class GeoPackageTests
    {
        private static GeoObject Layer(string title, IGeometryBase geometry, IRenderer renderer)
        {
            // The feature holds only its geometry item, so the loaded feature is compared on that
            // geometry alone.
            ItemMember feature = new ItemMember();
            feature.Items.Add(new ItemGeometry(geometry));
            DataFeatures data = new DataFeatures();
            data.Features = new ItemList();
            data.Features.Add(feature);
            GeoObject layer = new GeoObject(data);
            layer.Title = title;
            layer.Renderer = renderer;
            return layer;
        }

        [Fact]
        public void SavedSessionLoadsWithItsLayersTitlesAndRenderers()
        {
            // One renderer of each kind, each given one setting (brush colour, property name, pen
            // width) that is read back after loading.
            RendererSimple simple = new RendererSimple();
            simple.SymbolPoints.DrawBrush = new SolidBrush(Color.Red);
            RendererUniqueValuesSet unique = new RendererUniqueValuesSet();
            unique.UniqueValueProperty = "kind";
            SymbolLineSimple road = new SymbolLineSimple();
            // The width 3 is read back through PenWidth at the end, so a width lost in saving
            // shows up as a different number.
            road.DrawPen = new Pen(Color.Blue, 3);
            unique.DefaultSymbol = road;
            LineString line = new LineString();
            line.AddCoord(0, 0);
            line.AddCoord(10, 5);
            GeoObjectList layers = new GeoObjectList();
            layers.Title = "Session";
            layers.Add(Layer("Towns", new Point(3, 4), simple));
            layers.Add(Layer("Roads", line, unique));
            // The map has drawn the layers before the session is saved.
            foreach (GeoObject layer in layers)
                layer.Renderer.Draw(Graphics.FromImage(new Bitmap(20, 20)), layer.Data, new CoordinatesTransform(new BoundingBox(0, 0, 10, 10), 20, 20));
            GeoPackage package = new GeoPackage();
            package.SetData(layers);
            package.BBox = new BoundingBox(0, 0, 10, 10);

            // Save and Load share one MemoryStream, and Position is reset to 0 so that Load starts
            // at the first byte Save wrote.
            MemoryStream stream = new MemoryStream();
            package.Save(stream);
            stream.Position = 0;
            GeoPackage loaded = new GeoPackage();
            loaded.Load(stream);

            // BoundingBox is compared with Equals, so every stored bound must come back unchanged.
            Assert.Equal(new BoundingBox(0, 0, 10, 10), loaded.BBox);
            Assert.Equal("Session", loaded.Layers.Title);
            Assert.Equal(2, loaded.Layers.Count);
            Assert.Equal("Towns", loaded.Layers[0].Title);
            Assert.Equal("Roads", loaded.Layers[1].Title);
            // Colours are compared by ToArgb because Color equality also tells a named colour from
            // the same ARGB value, and the loaded brush colour is a rebuilt one.
            Assert.Equal(Color.Red.ToArgb(), ((RendererSimple)loaded.Layers[0].Renderer).SymbolPoints.BrushColor.ToArgb());
            RendererUniqueValuesSet loadedUnique = (RendererUniqueValuesSet)loaded.Layers[1].Renderer;
            Assert.Equal("kind", loadedUnique.UniqueValueProperty);
            Assert.Equal(3, ((SymbolLine)loadedUnique.DefaultSymbol).PenWidth);
            Assert.Equal(Color.Blue.ToArgb(), ((SymbolLine)loadedUnique.DefaultSymbol).PenColor.ToArgb());
            // The first feature of the second layer is the road, and its extent must still span
            // (0, 0) to (10, 5).
            ItemMember feature = (ItemMember)((DataFeatures)loaded.Layers[1].Data).Features[0];
            Assert.Equal(line.Extent, ((ItemGeometry)feature.Items[0]).GeometryObject.Extent);
        }

        [Fact]
        public void LoadRefusesATypeThatNoSavedLayerHolds()
        {
            // Hashtable is not among the framework types SavedTypesBinder lists, and the values
            // written before it let the read reach it. The test expects the refusal to surface as
            // a DraneVioException.
            MemoryStream package = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(package, GeoPackage.SupportedGsfVersion);
            formatter.Serialize(package, new Version(1, 0));
            formatter.Serialize(package, new BoundingBox());
            formatter.Serialize(package, true);
            formatter.Serialize(package, new System.Collections.Hashtable());
            package.Position = 0;
            Assert.Throws<DraneVioException>(() => new GeoPackage().Load(package));
            // a layer's handler and data are stored as bytes of their own
            byte[] handler = BinarizeObjects.Binarize(new System.Collections.Hashtable());
            // Debinarize must refuse the same type when it comes wrapped in a layer's own byte
            // array.
            Assert.Throws<DraneVioException>(() => BinarizeObjects.Debinarize(handler));
        }

        [Fact]
        public void LoadRefusesNewerAndForeignFiles()
        {
            MemoryStream newer = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            // In C# the sum is an int, so the cast keeps this record the same short type as the
            // version the previous test writes directly.
            formatter.Serialize(newer, (short)(GeoPackage.SupportedGsfVersion + 1));
            formatter.Serialize(newer, new Version(1, 0));
            newer.Position = 0;
            // Only the format number and a Version are written, so the refusal with the word
            // "higher" is expected from the format number.
            DraneVioException error = Assert.Throws<DraneVioException>(() => new GeoPackage().Load(newer));
            Assert.Contains("higher", error.Message);

            // Four bytes that form no BinaryFormatter stream, and Load must turn the failed read
            // into a DraneVioException saying the file is not supported.
            MemoryStream foreign = new MemoryStream(new byte[] { 1, 2, 3, 4 });
            error = Assert.Throws<DraneVioException>(() => new GeoPackage().Load(foreign));
            Assert.Contains("not supported", error.Message);
        }
    }
}
