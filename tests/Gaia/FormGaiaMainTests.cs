/*
 * Drives the Gaia main form and its add-layer, note and extender parts through reflection, calling
 * their non-public handlers and reading their fields by name, as their menus and dialogs would.
 * Each test gets a fresh form and its own temporary folder from the constructor, and Dispose
 * removes both. Input files are written as text with '|' for line breaks, or as binary for the
 * shape file, and FormAddLayer.CreateLayerFromFile turns them into layers. Layers fill in while
 * the message loop runs, so the tests pump it until data arrives. Modal dialogs are answered from
 * Windows Forms timers, and tests that change application settings restore them in finally blocks.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DraneVio;
using DraneVio.Content.Features;
using DraneVio.Content.OGC.WMS;
using DraneVio.Data;
using DraneVio.Drawing;
using DraneVio.Tests.OGC;
using DraneVio.Windows.Forms;
using Gaia;
using Xunit;

namespace DraneVio.Tests.Gaia
{
    /// <summary>
    /// Drives the main form's own methods, as its menus and dialogs do.
    /// </summary>
    public class FormGaiaMainTests : IDisposable
    {
        /// <summary>
        /// Covers public and non-public instance members, so Get and Call can read fields and
        /// invoke handlers that the form keeps private.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// A new GUID for each test instance keeps the files of different tests apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "gaia" + Guid.NewGuid().ToString("N"));
        private readonly FormGaiaMain form;

        public FormGaiaMainTests()
        {
            Directory.CreateDirectory(dir);
            form = new FormGaiaMain(new string[0]);
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The field is looked up on the runtime type, so private fields declared on a base class
        /// are not found.
        /// </summary>
        private static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Any).GetValue(o);
        }

        /// <summary>
        /// Takes the first method that has the given name and number of parameters, so overloads
        /// with the same count are chosen by reflection's order. An exception thrown inside the
        /// method reaches the caller wrapped in TargetInvocationException.
        /// </summary>
        private static object Call(object o, string name, params object[] args)
        {
            foreach (MethodInfo m in o.GetType().GetMethods(Any))
                if (m.Name == name && m.GetParameters().Length == args.Length)
                    return m.Invoke(o, args);
            throw new MissingMethodException(name);
        }

        /// <summary>
        /// Both properties are read fresh on each use, so they reflect whatever the form holds at
        /// that moment.
        /// </summary>
        private MultiMap Map { get { return Get<MultiMap>(form, "multiMap1"); } }

        private GeoObjectList Layers { get { return Get<LayersContainer>(form, "layersContainer1").Layers; } }

        /// <summary>
        /// Compares each edge to six decimal places, since boxes go through coordinate arithmetic.
        /// The CRS is not compared here.
        /// </summary>
        private static void AssertBox(BoundingBox expected, BoundingBox actual)
        {
            Assert.Equal(expected.MinX, actual.MinX, 6);
            Assert.Equal(expected.MinY, actual.MinY, 6);
            Assert.Equal(expected.MaxX, actual.MaxX, 6);
            Assert.Equal(expected.MaxY, actual.MaxY, 6);
        }

        private string Write(string file, string text)
        {
            string path = Path.Combine(dir, file);
            // Each '|' becomes a newline, so line-based formats such as MIF, MID and DXF can be
            // written on one source line.
            File.WriteAllText(path, text.Replace('|', '\n'));
            return path;
        }

        /// <summary>
        /// A shape file (.shp, .shx) with one point.
        /// </summary>
        private string WritePointShape()
        {
            // Both files get the same header apart from the length field and the record header,
            // and only the .shp gets the point after them. Integers passed through
            // HostToNetworkOrder are written big-endian; the others use BinaryWriter's
            // little-endian order.
            foreach (string ext in new string[] { ".shp", ".shx" })
            {
                using (BinaryWriter output = new BinaryWriter(File.Create(Path.Combine(dir, "wells" + ext))))
                {
                    output.Write(IPAddress.HostToNetworkOrder(9994));
                    output.Write(new byte[20]);
                    output.Write(IPAddress.HostToNetworkOrder(ext == ".shp" ? 64 : 54));
                    output.Write(1000);
                    output.Write(1);
                    foreach (double value in new double[] { 3, 4, 3, 4, 0, 0, 0, 0 })
                        output.Write(value);
                    output.Write(IPAddress.HostToNetworkOrder(ext == ".shp" ? 1 : 50));
                    output.Write(IPAddress.HostToNetworkOrder(10));
                    if (ext == ".shp")
                    {
                        output.Write(1);
                        output.Write(3.0);
                        output.Write(4.0);
                    }
                }
            }
            return Path.Combine(dir, "wells.shp");
        }

        /// <summary>
        /// The box runs from x 4 to 11 and the line from x 5 to 10, so both centre on x = 7.5,
        /// which the zoom test checks. That test removes srsName to get a box with no CRS.
        /// </summary>
        private const string Gml = "<?xml version=\"1.0\"?><wfs:FeatureCollection xmlns:wfs=\"http://www.opengis.net/wfs\" " +
            "xmlns:gml=\"http://www.opengis.net/gml\" xmlns:app=\"http://example.org/app\"><gml:boundedBy><gml:Box srsName=\"EPSG:4326\">" +
            "<gml:coordinates>4,43 11,49</gml:coordinates></gml:Box></gml:boundedBy><gml:featureMember><app:river><app:name>Blue</app:name>" +
            "<app:geom><gml:LineString><gml:coordinates>5,44 8,46 10,48</gml:coordinates></gml:LineString></app:geom></app:river></gml:featureMember>" +
            "</wfs:FeatureCollection>";

        /// <summary>
        /// Adds a note to My Notes as the form's Add Note does.
        /// </summary>
        private void AddNote(string text, SymbolNote symbol, double x, double y)
        {
            // AddNoteEntity is given the note, the My Notes container it joins and the context
            // menu its entry uses.
            ItemNote note = new ItemNote();
            note.Text = text;
            note.Symbol = symbol;
            note.Geometry = new ItemGeometry(new DraneVio.Geometries.Point(x, y));
            Call(form, "AddNoteEntity", note, Get<NotesContainer>(form, "notesContainerMyNotes"), Get<ContextMenuStrip>(form, "contextMenuStripMyNoteEntity"), false);
        }

        private static void WaitForData(GeoObject go)
        {
            // Waits at most about five seconds (100 waits of 50 ms), running queued UI work
            // through DoEvents between sleeps. It returns early once data arrives or an error is
            // flagged, and the callers' asserts report whichever happened.
            for (int i = 0; i < 100 && !go.HasData() && !go.IsError; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        [Theory]
        [InlineData("rivers.gml")]
        [InlineData("wells.shp")]
        [InlineData("roads.mif")]
        [InlineData("plan.dxf")]
        [InlineData("places.kml")]
        public void LayerFromEachKindOfFileReachesTheMainMap(string file)
        {
            // Every input file is written on each run, though only the one named is loaded.
            Write("rivers.gml", Gml);
            WritePointShape();
            Write("roads.mif", "Version 300|Charset \"WindowsLatin1\"|Delimiter \",\"|CoordSys Earth Projection 1, 0|Columns 1|  ID Integer|Data||Point 1 2|");
            // The .mid file holds the attribute row for the .mif file's one point.
            Write("roads.mid", "1|");
            Write("plan.dxf", "0|SECTION|2|ENTITIES|0|POINT|8|0|10|1.5|20|2.5|30|0|0|ENDSEC|0|EOF|");
            Write("places.kml", "<?xml version=\"1.0\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document><Placemark><name>Pin</name>" +
                "<Point><coordinates>7.5,46.25</coordinates></Point></Placemark></Document></kml>");

            GeoObject go = FormAddLayer.CreateLayerFromFile(Path.Combine(dir, file));
            // raised as the dialog's Add Layer button raises it
            Call(Get<FormAddLayer>(form, "formAddLayer"), "OnAddLayer", new AddLayerEventArgs(go));
            WaitForData(go);

            // The layer must be the only one on both the map and the layers panel, and must be
            // titled with its file name.
            Assert.Same(go, Assert.Single(Map.Layers));
            Assert.Same(go, Assert.Single(Layers));
            Assert.Equal(file, go.Title);
            Assert.True(go.HasData(), file + " was not read");
        }

        /// <summary>
        /// Returns true at the first pixel that is not fully transparent and that the predicate
        /// accepts, so c =&gt; true simply asks whether anything was drawn.
        /// </summary>
        private static bool Shows(PictureBox thumbnail, Predicate<Color> match)
        {
            Bitmap image = (Bitmap)thumbnail.Image;
            for (int x = 0; x < image.Width; x++)
                for (int y = 0; y < image.Height; y++)
                    if (image.GetPixel(x, y).A > 0 && match(image.GetPixel(x, y)))
                        return true;
            return false;
        }

        [Fact]
        public void FeatureLayerThumbnailShowsTheSymbolTheMapDrawsAndAChosenOne()
        {
            GeoObject go = FormAddLayer.CreateLayerFromFile(Write("rivers.gml", Gml));
            go.Renderer = new RendererSimple();
            Call(form, "formAddLayer_AddLayer", form, new AddLayerEventArgs(go));
            PictureBox thumbnail = Get<LayersContainer>(form, "layersContainer1").GetLayerControl(go).PictureBoxLayerThumbnail;
            // The thumbnail is drawn after the data loads, so the loop waits up to about five
            // seconds for any visible pixel.
            for (int i = 0; i < 100 && (thumbnail.Image == null || !Shows(thumbnail, c => true)); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(Shows(thumbnail, c => true), "no symbol once loaded");

            // as the thumbnail's double-click does once a symbol is chosen
            SymbolLineSimple red = new SymbolLineSimple();
            // A 4-pixel red pen is easy to find in the small thumbnail; the check looks for strong
            // red with little green. RedrawMap must refresh the layer's thumbnail as well as the
            // map.
            red.DrawPen = new Pen(Color.Red, 4);
            ((IRendererFeatures)go.Renderer).DefaultSymbol = red;
            Call(form, "RedrawMap", go);
            Assert.True(Shows(thumbnail, c => c.R > 200 && c.G < 50), "old symbol after a new one");
        }

        [Fact]
        public void ZoomToALayerWhoseBoxHasNoCrsKeepsTheMapCrs()
        {
            // With srsName removed, the layer's box has no CRS, and the map is set to EPSG:4326
            // before the zoom.
            GeoObject go = FormAddLayer.CreateLayerFromFile(Write("rivers.gml", Gml.Replace(" srsName=\"EPSG:4326\"", "")));
            Call(form, "formAddLayer_AddLayer", form, new AddLayerEventArgs(go));
            WaitForData(go);
            Map.BBox = new BoundingBox(-180, -90, 180, 90, "EPSG:4326");

            Call(form, "ZoomToLayerExtent", go);
            // The zoomed view must keep the map's CRS and centre on the middle of the box: (4 +
            // 11) / 2 = 7.5.
            Assert.Equal("EPSG:4326", Map.BBox.CRS.GetSRS());
            Assert.Equal(7.5, Map.BBox.MinX + Map.BBox.Width / 2, 6);
        }

        [Fact]
        public void FirstFileAddedToAnEmptyListIsPreviewedAndCanBeAdded()
        {
            using (FormAddLayer dialog = new FormAddLayer())
            {
                Get<TabControl>(dialog, "tabControlAddLayer").SelectedTab = Get<TabPage>(dialog, "tabPageFromFile");
                dialog.Show();
                // The grid is emptied after Show, so AddFile meets an empty list, which is the
                // case under test.
                Get<DataGridView>(dialog, "dataGridViewFiles").Rows.Clear();
                Call(dialog, "AddFile", Write("rivers.gml", Gml));

                Assert.Single(Get<MultiMap>(dialog, "multiMapPreview").Layers);
                Assert.True(Get<Button>(dialog, "buttonAddLayer").Enabled);
                Assert.True(Get<Button>(dialog, "buttonOk").Enabled);
            }
        }

        [Fact]
        public void KmlLayerFromTheDialogDrawsEveryPartOfAPlacemarkBesideItsLabel()
        {
            // {0} and {1} are the left and right x of a square. The two squares span x 0 to 4 and
            // 6 to 10, both with y 0 to 4.
            string square = "<Polygon><outerBoundaryIs><LinearRing><coordinates>{0},0 {0},4 {1},4 {1},0 {0},0</coordinates></LinearRing></outerBoundaryIs></Polygon>";
            // KML colours are written aabbggrr, so ff00ff00 is opaque green, the colour GDI+ names
            // Lime.
            string kml = Write("lakes.kml", "<kml><Document><Placemark><name>Lakes</name><Style><PolyStyle><color>ff00ff00</color></PolyStyle></Style><MultiGeometry>" +
                string.Format(square, 0, 4) + string.Format(square, 6, 10) + "</MultiGeometry></Placemark></Document></kml>");
            using (FormAddLayer dialog = new FormAddLayer())
            {
                Get<TabControl>(dialog, "tabControlAddLayer").SelectedTab = Get<TabPage>(dialog, "tabPageFromFile");
                dialog.Show();
                Get<DataGridView>(dialog, "dataGridViewFiles").Rows.Clear();
                Call(dialog, "AddFile", kml);
                GeoObject go = dialog.GetSelectedGeoObject();
                WaitForData(go);

                // the dialog labels a KML layer with its names
                Bitmap image = new Bitmap(100, 40);
                // The 10 by 4 box maps onto 100 by 40 pixels, 10 pixels per unit. Pixel (20, 20)
                // lies at (2, 2) inside the first square and (80, 20) at (8, 2) inside the second,
                // so both parts of the MultiGeometry must be filled.
                using (Graphics g = Graphics.FromImage(image))
                    go.Renderer.Draw(g, go.Data, new CoordinatesTransform(new BoundingBox(0, 0, 10, 4, "EPSG:4326"), 100, 40));
                Assert.Equal(Color.Lime.ToArgb(), image.GetPixel(20, 20).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), image.GetPixel(80, 20).ToArgb());
            }
        }

        [Fact]
        public void SessionSavedToGsfComesBackWithLayersNotesAndView()
        {
            // The session holds a loaded layer, a note and a view, and each one is checked again
            // after ClearAll and a reload.
            GeoObject go = FormAddLayer.CreateLayerFromFile(Write("rivers.gml", Gml));
            Call(form, "formAddLayer_AddLayer", form, new AddLayerEventArgs(go));
            WaitForData(go);
            AddNote("Bridge", new SymbolNote(), 6, 45);
            Map.BBox = new BoundingBox(5, 44, 7, 46, "EPSG:4326");
            BoundingBox view = Map.BBox.Clone() as BoundingBox;
            string gsf = Path.Combine(dir, "session.gsf");
            // Setting gsfFileName directly gives the save its target without a file dialog.
            form.GetType().GetField("gsfFileName", Any).SetValue(form, gsf);

            Assert.True((bool)Call(form, "SaveCurrentViewToGsf", false));
            Call(form, "ClearAll");
            // The view is moved away, so the checks below prove that LoadGsf restored it.
            Map.BBox = new BoundingBox(-180, -90, 180, 90, "EPSG:4326");
            Assert.Empty(Layers);
            Assert.Empty(Get<NotesContainer>(form, "notesContainerMyNotes").Notes);

            Call(form, "LoadGsf", true, gsf);
            Assert.Equal("rivers.gml", Assert.Single(Layers).Title);
            Assert.Equal("Bridge", Assert.Single(Get<NotesContainer>(form, "notesContainerMyNotes").Notes).Text);
            Assert.Contains(Get<GeoObject>(form, "goMyNotes"), Map.Layers);
            AssertBox(view, Map.BBox);
            // A freshly loaded session counts as unchanged, and the file name without its
            // extension leads the window title.
            Assert.False(Get<bool>(form, "gsfChanged"));
            Assert.StartsWith("session - ", form.Text);
            // Opening the File menu builds its recent-sessions list, whose first entry must be the
            // loaded file.
            Call(form, "fileToolStripMenuItem_DropDownOpening", form, EventArgs.Empty);
            Assert.Equal(gsf, Get<ToolStripMenuItem>(form, "recentGaiaSessionsToolStripMenuItem").DropDownItems[0].Text);
        }

        [Fact]
        public void NotesAreDrawnOnTheMapEachWithItsOwnSymbol()
        {
            Color[] colors = { Color.Yellow, Color.Lime };
            for (int i = 0; i < 2; i++)
            {
                SymbolNote symbol = new SymbolNote();
                symbol.BrushColor = colors[i];
                AddNote("", symbol, i * 25, -15);
            }
            // UpdateMapWithExternalLayers puts the notes layer on the map before it is drawn.
            Call(form, "UpdateMapWithExternalLayers");

            // The box from x -10 to 50 and y -20 to 10 maps onto 600 by 300 pixels at 10 pixels
            // per unit, so x 0 and 25 land at pixels 100 and 350 and y -15 lands at 250. The
            // sampled pixels are 180 to the right of each pin and 140 above it.
            Bitmap image = new Bitmap(600, 300);
            using (Graphics g = Graphics.FromImage(image))
                Map.GetImage(g, new BoundingBox(-10, -20, 50, 10, "EPSG:4326"), 600, 300);
            // each pin at (100 + 250 i, 250); its body spans 30 to 230 right of it and 80 to 200 above
            Assert.Equal(Color.Yellow.ToArgb(), image.GetPixel(280, 110).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), image.GetPixel(530, 110).ToArgb());
        }

        [Fact]
        public void ANoteAddedAfterAnotherLeavesTheOthersName()
        {
            // Add Note makes each note from the dialog's last one and keeps a clone of it on OK
            NoteEditorDialog dialog = Get<NoteEditorDialog>(form, "noteEditDialog");
            // Typing into the name box must update NoteData. Each clone must keep its own contact,
            // so changing the box afterwards leaves the first clone unchanged.
            TextBox name = Get<TextBox>(dialog, "textBoxName");
            name.Text = "Alice";
            ItemNote alice = dialog.NoteData.Clone() as ItemNote;
            name.Text = "Bob";
            ItemNote bob = dialog.NoteData.Clone() as ItemNote;
            Assert.Equal("Alice", alice.Contact.Name);
            Assert.Equal("Bob", bob.Contact.Name);
        }

        [Fact]
        public void ANoteLocationTypedWithADecimalCommaIsReportedAndTheLocationDialogStaysOpen()
        {
            NoteEditorDialog editor = Get<NoteEditorDialog>(form, "noteEditDialog");
            ItemNote note = new ItemNote();
            note.Geometry = new ItemGeometry(new DraneVio.Geometries.Point(6, 45));
            // The note starts at x 6, so a rejected entry must leave it there.
            editor.NoteData = note;
            Form location = null;
            bool reported = false, stayedOpen = false;
            // the Set Location dialog is answered as a user would, once each window is shown
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            // The tick works through three states. First, it takes the first modal form as the
            // location dialog, types x with a decimal comma and queues OK. Next, any other modal
            // form on top is the error report, which it closes. Last, once the location dialog is
            // on top again after a report, it stops the timer and cancels the dialog.
            timer.Tick += delegate
            {
                Form top = null;
                foreach (Form open in Application.OpenForms)
                    if (open.Modal)
                        top = open;
                if (top == null)
                    return;
                if (location == null)
                {
                    location = top;
                    Get<TextBox>(location, "textBoxCoordinateX").Text = "7,5";
                    location.BeginInvoke(new MethodInvoker(Get<Button>(location, "buttonOk").PerformClick));
                }
                else if (top != location)
                {
                    reported = true;
                    top.Close();
                }
                else if (reported)
                {
                    timer.Stop();
                    stayedOpen = true;
                    location.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
            // The click handler blocks in the location dialog's modal loop until the timer cancels
            // it.
            Call(editor, "buttonLocationSet_Click", editor, EventArgs.Empty);
            timer.Dispose();

            Assert.True(stayedOpen);
            // Cancelled after the error, the note keeps its x of 6.
            Assert.Equal(6, ((DraneVio.Geometries.Point)note.Geometry.GeometryObject).X);
        }

        [Fact]
        public void NotesExportedToGsfOpenAtTheirView()
        {
            AddNote("Bridge", new SymbolNote(), 6, 45);
            Map.BBox = new BoundingBox(5, 44, 7, 46, "EPSG:4326");
            BoundingBox view = Map.BBox.Clone() as BoundingBox;
            string gsf = Path.Combine(dir, "notes.gsf");
            SaveFileDialog dialog = Get<SaveFileDialog>(form, "saveFileDialog1");
            // The dialog is given the target name beforehand, so pressing its accept button saves
            // there.
            dialog.FileName = gsf;
            // the file dialog is answered with its Save button once it is shown
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                    if (open.Modal)
                    {
                        // The timer is stopped before the click, so only one dialog is answered.
                        timer.Stop();
                        open.AcceptButton.PerformClick();
                        break;
                    }
            };
            timer.Start();
            Assert.True((bool)Call(form, "SaveCurrentNotesToGsf"));
            timer.Dispose();

            // The view is moved away, so the load must restore the saved one.
            Map.BBox = new BoundingBox(-180, -90, 180, 90, "EPSG:4326");
            Call(form, "LoadGsf", true, gsf);
            Assert.Equal("Bridge", Assert.Single(Get<NotesContainer>(form, "notesContainerMyNotes").Notes).Text);
            AssertBox(view, Map.BBox);
        }

        [Fact]
        public void InfoClickOnAWmsLayerAsksForTheFeatureInfoAtThatPixelOfTheView()
        {
            // the program's UI thread has no synchronization context (Gaia.Main)
            WindowsFormsSynchronizationContext.AutoInstall = false;
            // The context is cleared after AutoInstall is turned off, so creating more controls
            // does not install a new one.
            SynchronizationContext.SetSynchronizationContext(null);
            using (LocalServer server = new LocalServer())
            {
                // The plain-text reply is turned into the features tree, and the check below looks
                // for its attribute line as node 3.
                server.Reply("text/plain", "GetFeatureInfo results:\n\nLayer 'places'\n  Feature 4:\n    name = 'Rome'\n");
                SourceWMS source = new SourceWMS();
                source.Address = server.Address;
                source.Layers.Add(new WMSLayerType("places", ""));
                source.BBox = new BoundingBox(-180, -90, 180, 90, "EPSG:4326");
                Call(Get<FormAddLayer>(form, "formAddLayer"), "OnAddLayer", new AddLayerEventArgs(new GeoObject(new HandlerWMS(source))));
                Map.BBox = new BoundingBox(-20, 30, 40, 60, "EPSG:4326");
                // clicked with the Item Info tool
                Call(form, "multiMap1_InfoClicked", Map, new MouseEventArgs(MouseButtons.Left, 1, 30, 20, 0));

                BoundingBox view = Map.BBox;
                Assert.StartsWith("/ows?REQUEST=GetFeatureInfo&", server.LastUrl);
                // Formatted with the invariant culture, so decimals use points as the request URL
                // does.
                Assert.Contains(string.Format(System.Globalization.CultureInfo.InvariantCulture, "&BBOX={0},{1},{2},{3}&WIDTH={4}&HEIGHT={5}&",
                    view.MinX, view.MinY, view.MaxX, view.MaxY, Map.Width, Map.Height), server.LastUrl);
                Assert.EndsWith("&QUERY_LAYERS=places&INFO_FORMAT=text/plain&X=30&Y=20", server.LastUrl);
                TreeView tree = Get<TreeViewFeatures>(Get<FormLayersInfo>(form, "formLayersInfo"), "treeViewFeatures1");
                Assert.Equal("    name = 'Rome'", tree.Nodes[3].Text);
            }
        }

        [Fact]
        public void ViewHistoryGoesBackAndForthAndANewViewDropsTheForwardSteps()
        {
            // Three views step from (0,0)-(2,2) up to (2,2)-(4,4). The first clears the history so
            // that it becomes the only entry, and the other two are added after it.
            BoundingBox[] views = new BoundingBox[3];
            for (int i = 0; i < 3; i++)
            {
                Map.BBox = new BoundingBox(i, i, i + 2, i + 2, "EPSG:4326");
                views[i] = Map.BBox.Clone() as BoundingBox;
                // the history starts at the first view, as after a session is loaded
                Call(form, i == 0 ? "ClearBBoxHistory" : "AddNewBBox");
            }
            // the same view again is no new step
            Call(form, "AddNewBBox");

            // Two steps back reach the first view; a third step stays there, as there is nothing
            // before it.
            Call(form, "GoToPreviousBBox");
            Call(form, "GoToPreviousBBox");
            AssertBox(views[0], Map.BBox);
            Call(form, "GoToPreviousBBox");
            AssertBox(views[0], Map.BBox);
            Call(form, "GoToNextBBox");
            AssertBox(views[1], Map.BBox);

            // Adding a new view after stepping back drops the old third view, so Next reaches the
            // new view and Previous returns to the second.
            Map.BBox = new BoundingBox(10, 10, 12, 12, "EPSG:4326");
            BoundingBox branch = Map.BBox.Clone() as BoundingBox;
            Call(form, "AddNewBBox");
            Call(form, "GoToNextBBox");
            AssertBox(branch, Map.BBox);
            Call(form, "GoToPreviousBBox");
            AssertBox(views[1], Map.BBox);
        }

        [Fact]
        public void BookmarkKeepsTheViewAcrossARestart()
        {
            Call(form, "formAddLayer_AddLayer", form, new AddLayerEventArgs(FormAddLayer.CreateLayerFromFile(Write("rivers.gml", Gml))));
            ToolStripButton program = Get<ToolStripButton>(form, "toolStripButtonBookmarksProgram");
            ToolStripButton second = Get<ToolStripButton[]>(form, "toolStripButtonBookmarks")[1];
            Map.BBox = new BoundingBox(1.25, 2.5, 3.75, 5, "EPSG:4326");
            BoundingBox marked = Map.BBox.Clone() as BoundingBox;
            program.Checked = true;
            // With the program button checked, clicking the second bookmark is expected to store
            // the current view in it and uncheck the program button.
            second.PerformClick();
            Assert.False(program.Checked);

            // A new form must read the bookmark from saved settings, and clicking it there must go
            // to the stored view in its original CRS.
            using (FormGaiaMain restarted = new FormGaiaMain(new string[0]))
            {
                MultiMap map = Get<MultiMap>(restarted, "multiMap1");
                map.BBox = new BoundingBox(-180, -90, 180, 90, "EPSG:4326");
                Get<ToolStripButton[]>(restarted, "toolStripButtonBookmarks")[1].PerformClick();
                AssertBox(marked, map.BBox);
                Assert.Equal("EPSG:4326", map.BBox.CRS.GetSRS());
            }
        }

        private static ApplicationSettingsBase Settings
        {
            // The settings singleton is looked up by name in the form's assembly and read through
            // its static Default property.
            get { return (ApplicationSettingsBase)typeof(FormGaiaMain).Assembly.GetType("Gaia.Properties.Settings").GetProperty("Default").GetValue(null, null); }
        }

        [Fact]
        public void PlugInInThePerUserFolderIsListedAndTheExtendersDialogShowsTheSavedChoice()
        {
            // the folder the README names; an ignored plug-in is listed without being loaded
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Example Vendor", "Gaia 3", "Extenders");
            // Remembered so that finally deletes the folder only when this test created it.
            bool made = !Directory.Exists(folder);
            string plugIn = Path.Combine(Directory.CreateDirectory(folder).FullName, "Plug17Test.dll");
            // An empty file is enough, since an ignored plug-in is only listed and never loaded.
            File.WriteAllText(plugIn, "");
            // The current ignore list is kept and restored in finally; this test never calls Save.
            object ignored = Settings["ExtendersIgnore"];
            try
            {
                Settings["ExtendersIgnore"] = "Plug17Test";
                Type manager = typeof(FormGaiaMain).Assembly.GetType("Gaia.ExtendersManager");
                // Init scans for plug-ins under the ignore list just set, and Extenders is a
                // non-public static list read through reflection.
                manager.GetMethod("Init").Invoke(null, null);
                IList extenders = (IList)manager.GetProperty("Extenders", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null);
                int index = -1;
                // The plug-in's index in Extenders must match its index in the dialog's checked
                // list, which the assert below relies on.
                for (int i = 0; i < extenders.Count; i++)
                    if ((string)extenders[i].GetType().GetField("Filename").GetValue(extenders[i]) == plugIn)
                        index = i;
                Assert.True(index >= 0, "the plug-in in the per-user folder was not found");

                // taken back in the dialog and saved with OK, it shows checked when the dialog opens again
                Settings["ExtendersIgnore"] = "";
                // CreateInstance with true allows a non-public constructor. The new dialog reads
                // the now empty ignore list and must show the plug-in checked.
                using (Form dialog = (Form)Activator.CreateInstance(typeof(FormGaiaMain).Assembly.GetType("Gaia.FormExtenders"), true))
                    Assert.True(Get<CheckedListBox>(dialog, "checkedListBoxExtenders").GetItemChecked(index));
            }
            finally
            {
                Settings["ExtendersIgnore"] = ignored;
                File.Delete(plugIn);
                if (made)
                    Directory.Delete(folder);
            }
        }

        [Fact]
        public void ToolbarHiddenInTheViewMenuStaysHiddenAfterARestart()
        {
            // The toolbar state set here must carry over to the restarted form, so the old value
            // is restored and saved in finally.
            object state = Settings["ToolbarsState"];
            try
            {
                ToolStripMenuItem notes = null;
                foreach (ToolStripMenuItem item in Get<ToolStripMenuItem>(form, "toolbarsToolStripMenuItem").DropDownItems)
                    if (item.Text == "Notes Tools")
                        notes = item;
                // Clicking the Notes Tools item toggles its toolbar, and the item must come out
                // unchecked.
                notes.PerformClick();
                Assert.False(notes.Checked);
                // as closing the main window does
                Call(form, "GetUIStateToSettings");

                using (FormGaiaMain restarted = new FormGaiaMain(new string[0]))
                {
                    // The form is shown so that Visible reports the toolbars' real state; controls
                    // on a form that is not shown report Visible as false.
                    restarted.Show();
                    Assert.False(Get<ToolStrip>(restarted, "toolStripNoteTools").Visible);
                    Assert.True(Get<ToolStrip>(restarted, "toolStripMapTools").Visible);
                    ToolStripItemCollection items = Get<ToolStripMenuItem>(restarted, "toolbarsToolStripMenuItem").DropDownItems;
                    // The menu keeps its five toolbar entries, with Notes Tools second and
                    // unchecked.
                    Assert.Equal(5, items.Count);
                    Assert.False(((ToolStripMenuItem)items[1]).Checked);
                }
            }
            finally
            {
                Settings["ToolbarsState"] = state;
                Settings.Save();
            }
        }

        [Fact]
        public void ExportingLayersOnlyLeavesTheSessionToBeSaved()
        {
            // The session has both a layer and a note, but only the layers are exported.
            Call(form, "formAddLayer_AddLayer", form, new AddLayerEventArgs(FormAddLayer.CreateLayerFromFile(Write("rivers.gml", Gml))));
            AddNote("Bridge", new SymbolNote(), 6, 45);
            Get<SaveFileDialog>(form, "saveFileDialog1").FileName = Path.Combine(dir, "layers.gsf");
            // the file dialog is answered with its Save button once it is shown
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                    if (open.Modal)
                    {
                        timer.Stop();
                        open.AcceptButton.PerformClick();
                        break;
                    }
            };
            timer.Start();
            Assert.True((bool)Call(form, "SaveCurrentLayersToGsf"));
            timer.Dispose();
            // the notes are in no file yet, so closing still asks to save the session
            Assert.True(Get<bool>(form, "gsfChanged"));
        }

        [Fact]
        public void PlugInLeftFromAFailedUpgradeIsCopiedAtTheNextStart()
        {
            // The new plug-in text is written to the test folder, and the upgrade must copy it
            // next to the program's assembly.
            string source = Write("Plug17Upgrade.dll", "new");
            string target = Path.Combine(Path.GetDirectoryName(typeof(FormGaiaMain).Assembly.Location), "Plug17Upgrade.dll");
            object upgrade = Settings["ExtendersUpgrade"];
            try
            {
                // as a failed copy leaves the setting
                Settings["ExtendersUpgrade"] = "\n" + source + ",";
                // Upgrade reads ExtendersUpgrade and copies the listed file; the test checks only
                // the contents of the target.
                typeof(FormGaiaMain).Assembly.GetType("Gaia.ExtendersManager").GetMethod("Upgrade").Invoke(null, null);
                Assert.Equal("new", File.ReadAllText(target));
            }
            finally
            {
                Settings["ExtendersUpgrade"] = upgrade;
                Settings.Save();
                // The copied plug-in is removed so that it is not found at the next start.
                File.Delete(target);
            }
        }
    }
}
