/*
 * Runs the main window's setup, session commands, menu items and help links. The constructor wires
 * map and tool-strip events, runs the Init steps, starts the extenders and then loads what the
 * command line names: a .gsf session file and the services and links of the session-start object
 * in GSS. The menu handlers ask VerifySave before anything that would drop the current session.
 * They keep the session file name, window title and changed flag in step through ClearAll and
 * LoadGsf. Several view and note menu items only forward to the matching toolbar button handlers.
 * The recent-sessions list is stored in the settings as one '|'-separated string and rebuilt into
 * the File menu each time that menu opens.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DraneVio;
using DraneVio.Content;
using DraneVio.Content.Features;
using DraneVio.Content.OGC.Capabilities;
using DraneVio.Data;
using DraneVio.Drawing;
using DraneVio.Windows.Forms;
using Gaia.ExtenderHelper;
using Gaia.Properties;

namespace Gaia
{
    public partial class FormGaiaMain : Form
    {
        #region Member Variables

        /// <summary>
        /// Session-start file given on the command line (a .gaia file), or null.
        /// </summary>
        internal static GaiaSessionStart GSS = null;

        /// <summary>
        /// Both number formats are the read-only invariant one, so numbers shown or parsed with
        /// them keep '.' as decimal separator whatever the user's culture.
        /// </summary>
        private static NumberFormatInfo nfiStatus = CultureInfo.InvariantCulture.NumberFormat;
        private NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// Form caption as designed, taken in the constructor before any session name changes it;
        /// ClearAll restores it and the About box shows it.
        /// </summary>
        private string gaiaTitle;
        /// <summary>
        /// Path of the current session file, null after ClearAll; SaveRecentSessionsList does
        /// nothing while it is null or empty.
        /// </summary>
        private string gsfFileName = null;
        private bool gsfChanged = false;
        private bool disableLayersChanged = false;
        private bool disableNotesChanged = false;
        private bool suspendMapRedraw = false;

        private GeoObject goMyNotes;
        private GeoObject goOverlay;
        private DataFeatures myNotesData;
        private DataFeatures overlayData;
        private short myNotesShowNotes = 0;
        private ItemNote currentlySelectedNote = null;
        private SymbolNote selectedNoteSymbol;

        private Stack<BoundingBox> prevBBox = new Stack<BoundingBox>();
        private Stack<BoundingBox> nextBBox = new Stack<BoundingBox>();
        private BoundingBox[] locationBookmarks;
        private ToolStripButton[] toolStripButtonBookmarks;

        private HandlerOGCCapabilities _handlerCaps = null;

        private NoteEditorDialog noteEditDialog;
        private SymbolSelectorDialog notesSymbolSelectorDialog;
        private SymbolSelectorDialog symbolSelectorDialog;
        private FormAddLayer formAddLayer;
        private FormLayersInfo formLayersInfo;
        private FormNotePictureView formNotePictureView;
        private FormProperties formProperties;

        private GaiaToExtenderEvents gaiaToExtendersEventsHandler = new GaiaToExtenderEvents();
        private ExtenderToGaiaEvents extendersToGaiaEventsHandler = new ExtenderToGaiaEvents();

        #endregion

        public FormGaiaMain(string[] args)
        {
            InitializeComponent();
            // The wheel and mouse-enter handlers are attached in code rather than in
            // InitializeComponent, so they come after the designer's own wiring.
            this.multiMap1.MouseWheel += new MouseEventHandler(this.multiMap1_MouseWheel);
            this.multiMap1.MouseEnter += new EventHandler(this.multiMap1_MouseEnter);
            // Mono lays a strip in the container's side panel out in a row; the bookmarks stand in a column.
            this.toolStripBookmarks.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            // Mono wraps the top strips while the form is first laid out; once shown, and at each
            // new size, they are placed again in the rows they fit.
            this.Shown += delegate { ArrangeToolStrips(); };
            this.toolStripContainer1.SizeChanged += delegate
            {
                // Rearranging only when the top or bottom panel's rows no longer fit keeps
                // ordinary resizes from moving the strips the user placed.
                if (!ToolStripRowsFit(this.toolStripContainer1.TopToolStripPanel) || !ToolStripRowsFit(this.toolStripContainer1.BottomToolStripPanel))
                    ArrangeToolStrips();
            };

            gaiaTitle = this.Text;
            symbolSelectorDialog = new SymbolSelectorDialog();
            notesSymbolSelectorDialog = new SymbolSelectorDialog();

            // The Init steps and SetFromSettings come before the extenders start and before any
            // session or link is loaded below, so all of that lands in handling that is already
            // set up.
            InitBookmarks();
            InitOverlayHandling();
            InitNotesHandling();
            InitLayerHandling();
            SetFromSettings();

            ExtendersManager.Init();
            Extenders_HookEvents();
            Extenders_InitToolStrips();
            Extenders_SetUI();
            Extenders_DataExtenders();

            // The instance is built only for what its constructor does with the product version
            // and this form; no reference to it is kept.
            new UpdateGaia(Application.ProductVersion, this);

            // a session file given on the command line
            if (args != null && args.Length > 0 && args[0].EndsWith(".gsf", StringComparison.OrdinalIgnoreCase))
            {
                // Only the first argument is looked at, and only when it ends in .gsf in any
                // letter case, so "Trip.GSF" is loaded while any other file is ignored here.
                LoadGsf(true, args[0]);
            }
            // the services and links of the session-start file
            if (GSS != null)
            {
                if (GSS.Services != null)
                {
                    foreach (ServiceItem si in GSS.Services)
                    {
                        try
                        {
                            // formAddLayer must be set by this point; each service is added on its
                            // own, so one that fails is logged and the next is still tried.
                            formAddLayer.AddServiceFromUrl(si.Name, si.Url, si.ServiceType, si.Version, si.Description, si.Username, si.Password);
                        }
                        catch (Exception ex)
                        {
                            MessagesLog.Add(ex);
                        }
                    }
                }
                foreach (string link in GSS.Links)
                {
                    try
                    {
                        // Each link is made into a layer from its file and goes through the same
                        // handler the Add Layer dialog raises; a failing link is logged and
                        // skipped.
                        formAddLayer_AddLayer(this, new AddLayerEventArgs(FormAddLayer.CreateLayerFromFile(link)));
                    }
                    catch (Exception ex)
                    {
                        MessagesLog.Add(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the one-click service drop-down with the services list kept by the Add Layer dialog.
        /// </summary>
        private void LoadFromOGCServicesFile()
        {
            // The drop-down is emptied first, so calling this again rebuilds the list instead of
            // adding duplicates.
            toolStripDropDownButtonOneClickSelectService.DropDownItems.Clear();
            using (OGCServicesManager services = new OGCServicesManager())
            {
                try
                {
                    // A load error is only logged; the loop below then lists whatever the manager
                    // holds, which may be nothing.
                    services.LoadFromFile(FormAddLayer.ogcServicesFilename, false);
                }
                catch (Exception ex)
                {
                    MessagesLog.Add(ex);
                }
                foreach (ListViewItem lvi in services.ListViewControl.Items)
                {
                    OGCServiceDescriptor sd = lvi.Tag as OGCServiceDescriptor;
                    // Each service becomes an item showing its name, with its description as
                    // tooltip and the descriptor kept in Tag for the click that picks it.
                    ToolStripItem item = toolStripDropDownButtonOneClickSelectService.DropDownItems.Add(sd.name);
                    item.ToolTipText = sd.description;
                    item.Tag = sd;
                }
            }
        }

        /// <summary>
        /// Puts the current session file first in the recent sessions list, which keeps at most
        /// NumOfRecentSession names separated by '|'.
        /// </summary>
        private void SaveRecentSessionsList()
        {
            if (string.IsNullOrEmpty(gsfFileName)) return;
            // Example with NumOfRecentSession 3 and stored "a|b|c": opening b gives [b,a,c];
            // opening d gives [d,a,b,c], and the RemoveRange below trims it to [d,a,b].
            List<string> sessions = new List<string>(Settings.Default.RecentSessions.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
            // Removing before inserting keeps a path that is opened again from showing up twice.
            sessions.Remove(gsfFileName);
            sessions.Insert(0, gsfFileName);
            if (sessions.Count > Settings.Default.NumOfRecentSession)
                sessions.RemoveRange(Settings.Default.NumOfRecentSession, sessions.Count - Settings.Default.NumOfRecentSession);
            Settings.Default.RecentSessions = string.Join("|", sessions.ToArray());
            // Saved at once, so the list holds even if the program ends without a normal close.
            Settings.Default.Save();
        }

        /// <summary>
        /// Empties the session: layers, notes, overlay, and the session file name.
        /// </summary>
        private void ClearAll()
        {
            // Layers, notes and the overlay are emptied before the name, title and changed flag
            // are reset.
            RemoveAllLayers();
            RemoveAllNotes();
            ClearOverlay();
            gsfFileName = null;
            this.Text = gaiaTitle;
            // Cleared last, after the removals, so the emptied session counts as unchanged and
            // VerifySave will not ask about it.
            gsfChanged = false;
        }

        #region Menu Events

        private void FormGaiaMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When VerifySave returns false the close is cancelled and the UI state is not written
            // to the settings.
            if (!VerifySave())
            {
                e.Cancel = true;
                return;
            }
            GetUIStateToSettings();
        }

        private void fileToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Rebuilt on every opening from the stored string, so sessions saved since the last
            // opening appear; clearing first keeps entries from piling up.
            recentGaiaSessionsToolStripMenuItem.DropDownItems.Clear();
            foreach (string session in Settings.Default.RecentSessions.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                ToolStripItem item = recentGaiaSessionsToolStripMenuItem.DropDownItems.Add(session);
                item.Click += new EventHandler(recentSessionItem_Click);
            }
            // RemoveEntriesEmpty drops blank pieces, so an empty stored string gives no items and
            // a disabled submenu.
            recentGaiaSessionsToolStripMenuItem.Enabled = recentGaiaSessionsToolStripMenuItem.DropDownItems.Count > 0;
        }

        private void recentSessionItem_Click(object sender, EventArgs e)
        {
            if (!VerifySave()) return;
            // The item's text is the stored path itself, so it is passed straight to LoadGsf.
            LoadGsf(true, ((ToolStripItem)sender).Text);
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!VerifySave()) return;
            ClearAll();
        }

        private void OpenFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonLoadGSF_Click(sender, e);
        }

        private void importGeospatialSessionFileGSFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!VerifySave()) return;
            LoadGsf(false, null);
        }

        private void saveGeospatialSessionFileGSFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveCurrentViewToGsf(false);
        }

        private void saveGeospatialSessionFileGSFAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveCurrentViewToGsf(true);
        }

        private void exportLayersWithoutNotesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveCurrentLayersToGsf();
        }

        private void exportMyNotesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveCurrentNotesToGsf();
        }

        private void exportCurrentViewToImgToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The filter order matches the formats array below: PNG, JPEG, BMP.
            saveFileDialog1.Title = "Export Current View to Image";
            saveFileDialog1.Filter = "PNG Image (*.png)|*.png|JPEG Image (*.jpg)|*.jpg|Bitmap Image (*.bmp)|*.bmp";
            saveFileDialog1.FilterIndex = 1;
            if (saveFileDialog1.ShowDialog() != DialogResult.OK) return;
            try
            {
                // The bitmap has the map control's pixel size, so the file shows the view as it is
                // on screen.
                using (Bitmap bmp = new Bitmap(multiMap1.Width, multiMap1.Height))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        // Filled with the map's back colour first, since GetImage draws the layers
                        // over whatever the bitmap already holds.
                        g.Clear(multiMap1.BackColor);
                        multiMap1.GetImage(g, multiMap1.BBox, bmp.Width, bmp.Height);
                    }
                    ImageFormat[] formats = { ImageFormat.Png, ImageFormat.Jpeg, ImageFormat.Bmp };
                    // FilterIndex counts from 1, hence the minus one; choosing JPEG gives
                    // FilterIndex 2 and formats[1], which is Jpeg.
                    bmp.Save(saveFileDialog1.FileName, formats[saveFileDialog1.FilterIndex - 1]);
                }
                // The status bar is updated only after a successful save; any failure goes to the
                // message box instead.
                toolStripStatusLabel1.Text = "Exported current view to \"" + saveFileDialog1.FileName + "\"";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Gaia - Error exporting the current view", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Mono's print dialog and preview leave their controllers in the document; each command
            // starts from the standard one, as a new document does.
            printDocument1.PrintController = new System.Drawing.Printing.StandardPrintController();
            printDialog1.Document = printDocument1;
            if (printDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    printDocument1.Print();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Gaia - Error when printing the session", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same controller reset as in printing, done before the preview takes the document.
            printDocument1.PrintController = new System.Drawing.Printing.StandardPrintController();
            printPreviewDialog1.Document = printDocument1;
            printPreviewDialog1.ShowDialog(this);
        }

        private void extendersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new FormExtenders().ShowDialog(this);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void messagesLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new FormMessagesLog().Show(this);
        }

        private void clearMessagesLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessagesLog.Clear();
        }

        private void sidePanelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The new state comes from the panel's real visibility, not from the menu's own check
            // mark, so the two get back in step even if they differed.
            sidePanelToolStripMenuItem.Checked = !splitContainerSide.Visible;
            splitContainerSide.Visible = sidePanelToolStripMenuItem.Checked;
            // The splitter is shown and hidden with the panel, so no bare splitter is left behind.
            splitterSidePanel.Visible = sidePanelToolStripMenuItem.Checked;
        }

        private void legendPanelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            legendPanelToolStripMenuItem.Checked = !panelLegend.Visible;
            panelLegend.Visible = legendPanelToolStripMenuItem.Checked;
            splitterLegendPanel.Visible = legendPanelToolStripMenuItem.Checked;
            // The legend is filled from the layers container each time the panel is shown.
            if (panelLegend.Visible)
                legend1.SetLayers(layersContainer1.Layers);
        }

        private void legend1_SizeChanged(object sender, EventArgs e)
        {
            // the legend tiles take the whole width of the panel
            legend1.TileSize = new Size(Math.Max(1, legend1.ClientSize.Width), legend1.TileSize.Height);
        }

        private void defaultImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Settings.Default.SpalshImageFile = "";
            Settings.Default.Save();
            // The stored file name is cleared and the image built into the resources is shown
            // again.
            pictureBoxSplashImage.Image = Resources.Gaia3_SplashImage;
        }

        private void newImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog1.Title = "Select Splash Image";
            openFileDialog1.Filter = "Image Files (*.png;*.jpg;*.gif;*.bmp)|*.png;*.jpg;*.gif;*.bmp|All Files (*.*)|*.*";
            if (openFileDialog1.ShowDialog() != DialogResult.OK) return;
            try
            {
                // The setting is written only after the image has loaded, so a file that cannot be
                // read leaves the stored choice as it was.
                pictureBoxSplashImage.Image = Image.FromFile(openFileDialog1.FileName);
                Settings.Default.SpalshImageFile = openFileDialog1.FileName;
                Settings.Default.Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Gaia - Error reading the image", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void showSplashImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            showSplashImageToolStripMenuItem.Checked = !showSplashImageToolStripMenuItem.Checked;
            Settings.Default.SplashImageShow = showSplashImageToolStripMenuItem.Checked;
            Settings.Default.Save();
            // The splash picture shows only while the option is on and the map has no layers.
            pictureBoxSplashImage.Visible = Settings.Default.SplashImageShow && multiMap1.Layers.Count == 0;
        }

        private void addLayerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // the dialog only hides when closed, so it is shown modeless and kept
            if (formAddLayer.Visible)
                formAddLayer.Activate();
            else
                formAddLayer.Show(this);
        }

        /// <summary>
        /// The zoom, pan, info, full view, refresh and note menu items below only forward to the
        /// toolbar handlers, so the menu and the buttons act the same.
        /// </summary>
        private void zoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonZoomIn_Click(sender, e);
        }

        private void zoomOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonZoomOut_Click(sender, e);
        }

        private void panToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonPan_Click(sender, e);
        }

        private void itemInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonInfo_Click(sender, e);
        }

        private void fullViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonFullView_Click(sender, e);
        }

        private void refreshDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonRefresh_Click(sender, e);
        }

        private void dragNoteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonDragNote_Click(sender, e);
        }

        private void addNoteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonAddNote_Click(sender, e);
        }

        private void deleteNoteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonDelNote_Click(sender, e);
        }

        private void editNoteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            toolStripButtonEditNote_Click(sender, e);
        }

        private void mapRegionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormMapRegion f = new FormMapRegion(multiMap1.BBox);
            if (f.ShowDialog(this) != DialogResult.OK) return;
            try
            {
                // Only a FormatException from setting the region is caught and shown; the dialog
                // starts from the current map box.
                multiMap1.SetMapTo(f.Region);
            }
            catch (FormatException ex)
            {
                MessageBox.Show(ex.Message, "Gaia - Map Region", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OpenWithSystem(string document)
        {
            try
            {
                // Process.Start with a file path or web address opens it in the program the system
                // has for it; any failure is shown together with what was asked for.
                Process.Start(document);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not open \"" + document + "\": " + ex.Message, "Gaia - Help", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void userGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The guide is looked for in the program's start-up folder.
            OpenWithSystem(Path.Combine(Application.StartupPath, "Gaia User Guide.pdf"));
        }

        private void videoTutorialsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenWithSystem("http://www.CyteRix.example/Gaia/VideoTutorials");
        }

        private void extendersDeveloperGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenWithSystem(Path.Combine(Application.StartupPath, "Gaia Extenders Developers Guide.pdf"));
        }

        private void aboutDraneVioPROToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The version shown is that of the library assembly that holds GeoObject.
            MessageBox.Show("DraneVio PRO " + typeof(GeoObject).Assembly.GetName().Version + Environment.NewLine +
                "Map data readers, OGC and tile service clients, drawing and Windows Forms controls.",
                "About DraneVio PRO", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void aboutCyteRixToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("CyteRix" + Environment.NewLine + "www.CyteRix.example",
                "About CyteRix", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void aboutGaiaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // gaiaTitle is the caption from before any session name was added to it.
            MessageBox.Show(gaiaTitle + Environment.NewLine + "Version " + Application.ProductVersion,
                "About Gaia 3", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion
    }
}
