/*
 * Draws small feature layers into 200 by 200 bitmaps with the simple, styled, value-range and
 * value-set renderers and with single symbols, then reads single pixels to check where each colour
 * landed. Most tests draw through Draw with the shared transform Ct and check colours with
 * AssertColour, so an expected colour is given at a map point rather than at a pixel. Feature,
 * Member and Element build the nested item trees that carry geometry, style and label values.
 * BluePixels counts exact blue pixels in a rectangle to check that outlines or labels are present
 * or absent. TransformMapsRegionToImageAndBack checks the mapping that the other tests rely on.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using DraneVio.Content.Features;
using DraneVio.Drawing;
using DraneVio.Geometries;
using Xunit;
using Point = DraneVio.Geometries.Point;

namespace DraneVio.Tests.Drawing
{
    public class RendererTests
    {
        // A 200 x 200 image over the region 0..100, so one map unit is two pixels.
        private static readonly CoordinatesTransform Ct = new CoordinatesTransform(new BoundingBox(0, 0, 100, 100), 200, 200);

        /// <summary>
        /// A null style adds nothing, so the feature holds its geometry alone and is drawn with the
        /// renderer's own symbols.
        /// </summary>
        private static ItemMember Feature(IGeometryBase geometry, ItemMember style)
        {
            ItemMember member = new ItemMember();
            member.Items.Add(new ItemGeometry(geometry));
            if (style != null)
                member.Items.Add(style);
            return member;
        }

        /// <summary>
        /// Items are added in the order given, so a Style member holds its Symbol, Pen or Brush
        /// members as nested children.
        /// </summary>
        private static ItemMember Member(string name, params Item[] items)
        {
            ItemMember member = new ItemMember();
            member.Name = name;
            member.Items.AddRange(items);
            return member;
        }

        private static ItemElement Element(string name, object value)
        {
            ItemElement element = new ItemElement();
            element.Name = name;
            element.Value = value;
            return element;
        }

        /// <summary>
        /// A horizontal line at y = 10 from x = 10 to x = 90. The point (50, 10) lies on it and is
        /// pixel (100, 180) under Ct.
        /// </summary>
        private static LineString Line()
        {
            LineString line = new LineString();
            line.AddCoord(10, 10);
            line.AddCoord(90, 10);
            return line;
        }

        /// <summary>
        /// A 40 by 40 area from (50, 50) to (90, 90), whose centre (70, 70) is pixel (140, 60)
        /// under Ct.
        /// </summary>
        private static Polygon Square()
        {
            Polygon polygon = new Polygon();
            polygon.AddCoord(50, 50);
            polygon.AddCoord(90, 50);
            polygon.AddCoord(90, 90);
            polygon.AddCoord(50, 90);
            polygon.Complete();
            return polygon;
        }

        private static DataFeatures Layer(params ItemMember[] features)
        {
            DataFeatures data = new DataFeatures();
            data.Features = new ItemList();
            data.Features.AddRange(features);
            return data;
        }

        /// <summary>
        /// Clearing to white gives every untouched pixel a known colour, so a White assertion means
        /// nothing was drawn there.
        /// </summary>
        private static Bitmap Draw(IRenderer renderer, DataFeatures data)
        {
            Bitmap image = new Bitmap(200, 200);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                renderer.Draw(g, data, Ct);
            }
            return image;
        }

        /// <summary>
        /// Converts a map point through Ct, so it only fits images drawn with Ct. For example, (20,
        /// 40) checks pixel (40, 120), because image rows count down from the top.
        /// </summary>
        private static void AssertColour(Color expected, Bitmap image, double x, double y)
        {
            System.Drawing.Point p = Ct.TransformToImage(x, y);
            Assert.Equal(expected.ToArgb(), image.GetPixel(p.X, p.Y).ToArgb());
        }

        [Fact]
        public void SimpleRendererDrawsPointsLinesAndAreasWhereTheyFall()
        {
            Ellipse ellipse = new Ellipse();
            ellipse.AddCoord(10, 60);
            ellipse.AddCoord(40, 80);
            RendererSimple renderer = new RendererSimple();
            renderer.SymbolPoints.DrawBrush = new SolidBrush(Color.Red);
            renderer.SymbolPoints.DrawPen = new Pen(Color.Red);
            renderer.SymbolLines.DrawPen = new Pen(Color.Blue, 3);
            renderer.SymbolPolygons.DrawBrush = new SolidBrush(Color.Lime);
            renderer.SymbolPolygons.DrawPen = new Pen(Color.Lime);
            Bitmap image = Draw(renderer, Layer(Feature(new Point(20, 40), null), Feature(Line(), null), Feature(Square(), null), Feature(ellipse, null)));

            AssertColour(Color.Red, image, 20, 40);
            // (21, 41) is pixel (42, 118), two pixels from the point's centre, so the point symbol
            // must cover more than one pixel.
            AssertColour(Color.Red, image, 21, 41);
            AssertColour(Color.Blue, image, 50, 10);
            AssertColour(Color.Lime, image, 70, 70);
            // (12, 70) and (25, 78) lie inside an ellipse centred on (25, 70) with half-axes 15
            // and 10: (13/15)² is about 0.75 and (8/10)² is 0.64, both under 1.
            AssertColour(Color.Lime, image, 12, 70);
            AssertColour(Color.Lime, image, 25, 78);
            // (11, 61) is inside the ellipse's box but outside the ellipse, since 0.87 + 0.81 > 1.
            // (45, 70) lies between the ellipse and the square, (70, 45) is below the square, and
            // (50, 20) is above the 3-pixel line.
            foreach (double[] outside in new[] { new[] { 30.0, 30 }, new[] { 95.0, 95 }, new[] { 45.0, 70 }, new[] { 70, 45.0 }, new[] { 50.0, 20 }, new[] { 11.0, 61 } })
                AssertColour(Color.White, image, outside[0], outside[1]);
        }

        [Fact]
        public void AreaZoomedFarIntoIsFilledInTheImageWithItsHoleKept()
        {
            Polygon park = Square();
            LinearRing pond = new LinearRing();
            // Five coordinates with the first repeated at the end, and added to Interior they form
            // a hole from (60, 60) to (70, 70).
            foreach (double[] c in new[] { new[] { 60.0, 60 }, new[] { 70.0, 60 }, new[] { 70.0, 70 }, new[] { 60.0, 70 }, new[] { 60.0, 60 } })
                pond.AddCoord(c[0], c[1]);
            park.Interior.Add(pond);
            RendererSimple renderer = new RendererSimple();
            renderer.SymbolPolygons.DrawBrush = new SolidBrush(Color.Lime);
            // 100 pixels a unit, so the park is 4000 pixels wide; the view is on the pond's corner.
            Bitmap image = new Bitmap(200, 200);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                // A 69..71 box over 200 pixels gives 100 pixels a unit. Pixel (50, 150) is map
                // (69.5, 69.5), inside the pond, and pixel (150, 50) is (70.5, 70.5), in the park
                // outside it.
                renderer.Draw(g, Layer(Feature(park, null)), new CoordinatesTransform(new BoundingBox(69, 69, 71, 71), 200, 200));
            }
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(50, 150).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), image.GetPixel(150, 50).ToArgb());
            // a million pixels a unit: the park's corners lie far beyond the range that libgdiplus fills right
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                // The same image is cleared and reused. At a million pixels a unit, pixel (50,
                // 150) is 0.00005 inside the pond's corner on both axes and pixel (150, 50) is
                // just as far outside it.
                renderer.Draw(g, Layer(Feature(park, null)), new CoordinatesTransform(new BoundingBox(70 - 1e-4, 70 - 1e-4, 70 + 1e-4, 70 + 1e-4), 200, 200));
            }
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(50, 150).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), image.GetPixel(150, 50).ToArgb());
        }

        [Fact]
        public void StyledRendererDrawsEachFeatureWithItsStyle()
        {
            ItemMember pointStyle = Member("Style", Member("Symbol", Element("Shape", 4)));
            ItemMember lineStyle = Member("Style", Member("Pen", Element("Color", Color.Blue.ToArgb())));
            ItemMember areaStyle = Member("Style", Member("Brush", Element("Pattern", 20000), Element("Forecolor", Color.Lime.ToArgb())));
            RendererStyledFeatures renderer = new RendererStyledFeatures();
            renderer.SymbolPoints.DrawBrush = new SolidBrush(Color.Red);
            LineString path = new LineString();
            path.AddCoord(10, 25);
            path.AddCoord(40, 25);
            // Features with no style, drawn after styled ones, keep the layer's own symbols.
            Bitmap image = Draw(renderer, Layer(Feature(new Point(20, 40), pointStyle), Feature(Line(), lineStyle), Feature(Square(), areaStyle), Feature(new Point(80, 20), null), Feature(path, null)));

            // The styled point takes its colour from its Shape style and not from the layer's red
            // brush.
            AssertColour(Color.LightBlue, image, 20, 40);
            AssertColour(Color.Blue, image, 50, 10);
            AssertColour(Color.Lime, image, 70, 70);
            // The unstyled point uses the layer's red brush, and the path, whose line symbol the
            // test never sets, is expected black.
            AssertColour(Color.Red, image, 80, 20);
            AssertColour(Color.Black, image, 30, 25);
            // (30, 30) is 5 units off the path at y = 25, and (45, 70) is left of the square, so
            // both stay white.
            AssertColour(Color.White, image, 30, 30);
            AssertColour(Color.White, image, 45, 70);
        }

        [Fact]
        public void AskingForAStyledFeaturesSymbolLeavesTheLayersOwnSymbols()
        {
            RendererStyledFeatures renderer = new RendererStyledFeatures();
            renderer.SymbolPoints.DrawBrush = new SolidBrush(Color.Red);
            // The returned symbol is discarded, and only the call's effect on the renderer matters
            // here.
            renderer.GetSymbolFromFeature(Feature(new Point(20, 40), Member("Style", Member("Symbol", Element("Shape", 4)))));

            // A later unstyled point still draws red, so building a styled symbol did not replace
            // SymbolPoints.
            AssertColour(Color.Red, Draw(renderer, Layer(Feature(new Point(80, 20), null))), 80, 20);
        }

        [Fact]
        public void AreaWithAPatternedOutlineKeepsItsFill()
        {
            // The area's style sets both a patterned fill with an outline and a patterned 3-wide
            // blue pen.
            ItemMember style = Member("Style", Member("Brush", Element("Pattern", 20000), Element("Forecolor", Color.Lime.ToArgb()), Element("Outline", 1)),
                Member("Pen", Element("Pattern", 10000), Element("Color", Color.Blue.ToArgb()), Element("Width", 3)));
            Bitmap image = Draw(new RendererStyledFeatures(), Layer(Feature(Square(), style)));

            AssertColour(Color.Lime, image, 70, 70);
            // (50, 70) lies on the square's left edge at pixel (100, 60), where the blue outline
            // is drawn over the fill.
            AssertColour(Color.Blue, image, 50, 70);
        }

        [Fact]
        public void AreaStackGivenNoPenDrawsItsPartsWithoutOutline()
        {
            SymbolAreaSimple part = new SymbolAreaSimple();
            part.DrawBrush = new SolidBrush(Color.Lime);
            part.DrawPen = new Pen(Color.Blue, 3);
            SymbolAreaStack stack = new SymbolAreaStack();
            stack.Symbols.Add(part);
            // The stack's pen is null while its only part has a 3-pixel blue pen.
            stack.DrawPen = null;
            RendererSimple renderer = new RendererSimple();
            renderer.SymbolPolygons = stack;
            Bitmap image = Draw(renderer, Layer(Feature(Square(), null)));

            AssertColour(Color.Lime, image, 70, 70);
            // Not one exact blue pixel appears anywhere, so the part's own pen was not used
            // either.
            Assert.Equal(0, BluePixels(image, 0, 0, 200, 200));
        }

        /// <summary>
        /// Counts pixels equal to Color.Blue in the half-open rectangle [x0, x1) by [y0, y1), so
        /// blended edge pixels are not counted.
        /// </summary>
        private static int BluePixels(Bitmap image, int x0, int y0, int x1, int y1)
        {
            int count = 0;
            for (int x = x0; x < x1; x++)
                for (int y = y0; y < y1; y++)
                    if (image.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb())
                        count++;
            return count;
        }

        [Fact]
        public void LabelsShowEachFeaturesOwnTextAboveIt()
        {
            RendererSimple renderer = new RendererSimple();
            renderer.LabelsTextProperties.Add("name");
            SymbolTextSimple label = new SymbolTextSimple();
            label.DrawBrush = new SolidBrush(Color.Blue);
            label.Font = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold, GraphicsUnit.Pixel);
            // A negative OffsetY moves the label toward the top of the image.
            label.OffsetY = -30;
            renderer.SymbolLabels.Symbols.Add(label);
            ItemMember named = Feature(new Point(25, 50), null);
            named.Items.Add(Element("name", "WWW"));
            // The second feature has no name element, so it has no text to show.
            Bitmap image = Draw(renderer, Layer(named, Feature(new Point(75, 50), null)));

            // (25, 50) is pixel (50, 100): the text is centred 30 pixels above it.
            Assert.True(BluePixels(image, 20, 55, 80, 85) > 20);
            // Nothing blue below row 90 shows the label sits above its point. Nothing blue in the
            // right half, where the unnamed feature is pixel (150, 100), shows it got no label.
            Assert.Equal(0, BluePixels(image, 0, 90, 200, 200));
            Assert.Equal(0, BluePixels(image, 100, 0, 200, 200));
        }

        [Fact]
        public void PointShapesFollowStyleRotationAndOffset()
        {
            SymbolPointSimple symbol = new SymbolPointSimple();
            symbol.DrawBrush = new SolidBrush(Color.Red);
            symbol.Size = 20;
            symbol.Style = GenericPointStyles.TRIANGLE;
            // OffsetX 20 is applied in pixels, so the anchor (50, 50) at pixel (100, 100) draws
            // the triangle around x = 120.
            symbol.OffsetX = 20;
            Bitmap image = new Bitmap(200, 200);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                symbol.Draw(g, new Point(50, 50), Ct);
                // Rotation stays set on the symbol, so the second draw, at pixel (100, 160), is
                // the turned triangle.
                symbol.Rotation = 180;
                symbol.Draw(g, new Point(50, 20), Ct);
            }
            // The first triangle points up from its base, the turned one points down.
            Assert.Equal(Color.Red.ToArgb(), image.GetPixel(126, 107).ToArgb());
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(126, 93).ToArgb());
            // (100, 100) is the first anchor itself, left white because the offset moved the
            // triangle away from it.
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(100, 100).ToArgb());
            // x = 126 is red again after the turn, so the offset still moves the shape right and
            // is not turned with it.
            Assert.Equal(Color.Red.ToArgb(), image.GetPixel(126, 153).ToArgb());
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(126, 167).ToArgb());
        }

        [Fact]
        public void ClickOnAPointSymbolMovedByItsOffsetsHitsIt()
        {
            SymbolPointSimple symbol = Dot(Color.Red);
            symbol.OffsetX = 20;
            symbol.OffsetY = 20;

            // (50, 50) is pixel (100, 100): the 10-pixel dot is drawn around (120, 120).
            Assert.True(symbol.IsPointInSymbol(new Point(50, 50), Ct, 120, 120));
            // The anchor's own pixel misses because the hit test applies both offsets, leaving the
            // 5-pixel dot about 28 pixels away.
            Assert.False(symbol.IsPointInSymbol(new Point(50, 50), Ct, 100, 100));
        }

        [Fact]
        public void TransformMapsRegionToImageAndBack()
        {
            // The 100..300 by 200..400 box maps into a 200 by 100 image, so x scales by 1 and y by
            // 0.5, with y flipped. For example, (150, 250) gives x = 50 and y = 100 - 25 = 75.
            CoordinatesTransform ct = new CoordinatesTransform(new BoundingBox(100, 200, 300, 400, "EPSG:4326"), 200, 100);
            Assert.Equal(new System.Drawing.Point(50, 75), ct.TransformToImage(150, 250));
            Point back = ct.TransformToRegion(50, 75);
            Assert.Equal(150, back.X);
            Assert.Equal(250, back.Y);
            // The lower-left corner maps to the image's bottom-left pixel (0, 100), and the
            // top-right pixel (200, 0) maps back to (300, 400).
            Assert.Equal(new System.Drawing.Point(0, 100), ct.TransformToImage(new Point(100, 200)));
            Assert.Equal(new Point(300, 400), ct.TransformToRegion(new System.Drawing.Point(200, 0)));
        }

        private static SymbolPointSimple Dot(Color colour)
        {
            // Only a brush and a size of 10 are set, so the colour alone shows which symbol drew a
            // feature.
            SymbolPointSimple dot = new SymbolPointSimple();
            dot.DrawBrush = new SolidBrush(colour);
            dot.Size = 10;
            return dot;
        }

        [Fact]
        public void ValueRangeDrawsFeaturesWithNoNumberOrAnEmptyLabel()
        {
            RendererUniqueValuesRange renderer = new RendererUniqueValuesRange();
            renderer.UniqueValueProperty = "height";
            renderer.DefaultSymbol = Dot(Color.Red);
            renderer.SymbolValues = new[] { new SymbolValue(Dot(Color.Blue), 0), new SymbolValue(Dot(Color.Blue), 10) };
            renderer.LabelsTextProperties = new List<string> { "name" };
            renderer.SymbolLabels = new SymbolTextStack();
            renderer.SymbolLabels.Symbols.Add(new SymbolTextSimple());
            ItemMember unmeasured = Feature(new Point(25, 50), null);
            // A NaN height gives no usable number, and the test expects the red default symbol for
            // it.
            unmeasured.Items.Add(Element("height", double.NaN));
            ItemMember unnamed = Feature(new Point(75, 50), null);
            // 5 lies between the range values 0 and 10, and the test expects the range's blue dot.
            unnamed.Items.Add(Element("height", 5));
            // A null label value must not stop either feature from being drawn.
            unnamed.Items.Add(Element("name", null));
            // Drawing runs on a task, so a draw that never returns fails the 10-second Wait
            // instead of stalling the whole test run.
            Task<Bitmap> drawing = Task.Run(() => Draw(renderer, Layer(unmeasured, unnamed)));

            Assert.True(drawing.Wait(10000));
            AssertColour(Color.Red, drawing.Result, 25, 50);
            AssertColour(Color.Blue, drawing.Result, 75, 50);
        }

        [Fact]
        public void ValueSetDrawsAFeatureWithAnEmptyLabel()
        {
            RendererUniqueValuesSet renderer = new RendererUniqueValuesSet();
            renderer.UniqueValueProperty = "kind";
            renderer.DefaultSymbol = Dot(Color.Red);
            // A feature whose kind is "well" takes the blue dot, and any other kind takes the red
            // default.
            renderer.Dictionary["well"] = Dot(Color.Blue);
            renderer.LabelsTextProperties = new List<string> { "name" };
            renderer.SymbolLabels = new SymbolTextStack();
            renderer.SymbolLabels.Symbols.Add(new SymbolTextSimple());
            ItemMember unnamed = Feature(new Point(50, 50), null);
            unnamed.Items.Add(Element("kind", "well"));
            // The null name reaches the label step, yet the blue dot must still be drawn.
            unnamed.Items.Add(Element("name", null));

            AssertColour(Color.Blue, Draw(renderer, Layer(unnamed)), 50, 50);
        }

        [Fact]
        public void StyledRendererDrawsFeaturesWithAnEmptyLabel()
        {
            RendererStyledFeatures renderer = new RendererStyledFeatures();
            renderer.SymbolPoints.DrawBrush = new SolidBrush(Color.Red);
            renderer.LabelsTextProperties = new List<string> { "name" };
            renderer.SymbolLabels = new SymbolTextStack();
            renderer.SymbolLabels.Symbols.Add(new SymbolTextSimple());
            ItemMember plain = Feature(new Point(50, 50), null);
            plain.Items.Add(Element("name", null));
            ItemMember styled = Feature(new Point(20, 40), Member("Style", Member("Symbol", Element("Shape", 4))));
            styled.Items.Add(Element("name", null));
            Bitmap image = Draw(renderer, Layer(plain, styled));

            // Red comes from the layer's brush and light blue from the style, each drawn despite
            // its null label.
            AssertColour(Color.Red, image, 50, 50);
            AssertColour(Color.LightBlue, image, 20, 40);
        }

        [Fact]
        public void ImageSymbolsSharingAnImageDrawOnWhenOneIsDisposed()
        {
            // A 64 by 32 sheet filled blue, so any part of it draws blue.
            Bitmap sheet = new Bitmap(64, 32);
            using (Graphics g = Graphics.FromImage(sheet))
                g.Clear(Color.Blue);
            SymbolPointImage left = new SymbolPointImage(), right = new SymbolPointImage();
            // Both symbols hold the same Bitmap, and each draws its own 32 by 32 half of it.
            left.Image = right.Image = sheet;
            left.SourceRect = new Rectangle(0, 0, 32, 32);
            right.SourceRect = new Rectangle(32, 0, 32, 32);
            // Disposing one symbol must leave the shared Bitmap usable by the other.
            left.Dispose();
            Bitmap image = new Bitmap(200, 200);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                right.Draw(g, new Point(50, 50), Ct);
            }

            // (50, 50) is pixel (100, 100), where the right half of the sheet is drawn.
            Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(100, 100).ToArgb());
        }

        [Fact]
        public void ImageSymbolDrawsPartOfItsImageInThatPartsShape()
        {
            Bitmap sheet = new Bitmap(64, 32);
            using (Graphics g = Graphics.FromImage(sheet))
                g.Clear(Color.Blue);
            SymbolPointImage symbol = new SymbolPointImage();
            symbol.Image = sheet;
            // The left 16 by 32 strip of the sheet, with Size 40 setting the drawn height.
            symbol.SourceRect = new Rectangle(0, 0, 16, 32);
            symbol.Size = 40;
            Bitmap image = new Bitmap(200, 200);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                symbol.Draw(g, new Point(50, 50), Ct);
            }

            // A 16 x 32 part drawn 40 pixels high is 20 wide, around pixel (100, 100).
            Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(100, 85).ToArgb());
            // 15 pixels either side of the centre is past the half-width of 10, while a 40 by 40
            // square would have coloured these pixels.
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(115, 100).ToArgb());
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(85, 100).ToArgb());
        }
    }
}
