/*
 * Runs the main form's session, settings and plug-in work. LoadGsf reads a session file into a
 * temporary package, adds its layers and notes to the form's containers, and then rebuilds the
 * map, notes data and legend from those containers even when loading fails. SetFromSettings and
 * GetUIStateToSettings move window, panel, splash and toolbar state between the form and the saved
 * settings, and SetProxy turns the proxy settings into the process-wide default web proxy. The
 * View > Toolbars menu pairs each tool strip with a checkable item. Those items drive showing,
 * hiding and row rearranging, and the names of the hidden strips are stored as a '|'-separated
 * string. The Extenders_ methods reach plug-ins only through reflection on optionally present
 * public members, so a plug-in can implement any subset of them.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using DraneVio;
using DraneVio.Content;
using DraneVio.Data;
using DraneVio.Drawing;
using DraneVio.Windows.Forms;
using Gaia.ExtenderHelper;

namespace Gaia
{
    public partial class FormGaiaMain : Form
    {

        #region Session Operations ==========================================================================================================

        /// <summary>
        /// Either replaces the current session (clearExistingLayers true) or merges the file's
        /// layers and notes into it (false). A null filename opens the file dialog. Cancelling it
        /// returns from inside the try, so the finally block still runs and rebuilds the map from
        /// the layers already present.
        /// </summary>
        private void LoadGsf(bool clearExistingLayers, string filename)
        {
            try
            {
                // The legend freeze and these three flags are undone in the finally block on every
                // exit path, so a cancelled or failed load never leaves them set.
                legend1.Freeze();
                this.suspendMapRedraw = true;
                this.disableLayersChanged = true;
                this.disableNotesChanged = true;

                if (filename == null)
                {
                    this.openFileDialog1.Title = "Open Geospatial Session File";
                    this.openFileDialog1.Filter = "Geospatial Session Files (*.gsf)|*.gsf|All Files (*.*)|*.*";
                    if (this.openFileDialog1.ShowDialog() !=
                                    System.Windows.Forms.DialogResult.OK) return;
                    filename = this.openFileDialog1.FileName;
                }

                // Maximum 70 matches the seven PerformStep calls of a complete load, five in this
                // try block and two in the finally block.
                this.toolStripStatusLabel1.Text = "Opening " + filename;
                this.toolStripProgressBar1.Visible = true;
                this.toolStripProgressBar1.Value = 0;
                this.toolStripProgressBar1.Maximum = 70;
                this.toolStripProgressBar1.PerformStep();
                this.Cursor = Cursors.WaitCursor;
                // Lets the status text, progress bar and wait cursor paint before the blocking
                // file read below.
                Application.DoEvents();

                this.toolStripProgressBar1.PerformStep();
                // The file is parsed into a temporary package before anything is cleared. A file
                // that fails to load throws to the outer catch with the current session still
                // intact.
                GeoPackage tmpGsf = new GeoPackage();
                tmpGsf.Load(filename);

                this.toolStripProgressBar1.PerformStep();
                if (clearExistingLayers)
                {
                    // disableLayersChanged is set again right after ClearAll, so the flag is on
                    // for the layer additions below whatever ClearAll does to it.
                    this.ClearAll();
                    this.disableLayersChanged = true;
                    this.gsfFileName = filename;
                    string shortName = Path.GetFileNameWithoutExtension(this.gsfFileName);
                    this.Text = shortName + " - " + gaiaTitle;
                    this.layersContainer1.ClearLayers();
                    this.notesContainerMyNotes.ClearNotes();
                    // Only a replacing load takes the file's bounding box; a merge keeps the
                    // current map view.
                    this.multiMap1.BBox = tmpGsf.BBox;
                    this.multiMap1.FixRatio();
                }

                this.toolStripProgressBar1.PerformStep();
                // Each layer is loaded on its own. A failure shows a message naming that layer,
                // and the loop goes on with the next one, so one bad layer does not stop the rest.
                // A layer without a handler is accepted only when its title is exactly "Gaia Notes
                // Layer", and it goes to the notes container instead of the layer list. Any other
                // handler-less layer is reported as an error.
                foreach (GeoObject go in tmpGsf.Layers)
                {
                        try
                        {
                            if (go.Handler == null)
                            {
                                if (go.Title == "Gaia Notes Layer")
                                {
                                    this.AddNotesLayer(go, notesContainerMyNotes);
                                }
                                else
                                {
                                    throw new ApplicationException("Handler is empty");
                                }
                            }
                            else
                            {
                                this.CreateLayerEntity(go, false);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Layer \"" + go.Title + "\" could not load" + Environment.NewLine +
                                "Exception: " + ex.Message,
                                "Gaia - Error reading layer",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                        }
                }
                this.toolStripProgressBar1.PerformStep();
                // Reached only when the package loaded. The session is marked unchanged here for
                // both replacing and merging loads.
                this.ClearBBoxHistory();
                this.gsfChanged = false;
                this.SaveRecentSessionsList();

                // Extenders hear about the session only on this success path; a cancelled or
                // failed load raises no event.
                gaiaToExtendersEventsHandler.OnSessionLoaded(new FileNameEventArgs(filename));

                this.toolStripStatusLabel1.Text = "Geospatial Session File loaded successfully";
            }
            catch (Exception ex)
            {
                // The error goes to the status bar, the message log and a dialog. The finally
                // block then restores the map from whatever layers the containers hold.
                this.toolStripStatusLabel1.Text = "Error loading Geospatial Session File";
                MessagesLog.Add("Error loading Geospatial Session File. Exception: " + ex.Message);
                MessageBox.Show(ex.Message, "Gaia - Error importing Geospatial Session File", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.suspendMapRedraw = false;
                this.disableLayersChanged = false;
                this.disableNotesChanged = false;

                // The map's layer list is rebuilt wholesale from layersContainer1 and is not
                // patched. The map and the layer list therefore match after success, failure or
                // cancel alike.
                this.multiMap1.ClearLayers();
                this.multiMap1.AddLayer(this.layersContainer1.Layers);
                formLayersInfo.UpdateLayers(this.layersContainer1.Layers);
                this.toolStripProgressBar1.PerformStep();
                
                // The notes features are rebuilt from the notes container. Capacity is set to the
                // final count after Clear, so adding the notes does not regrow the list.
                myNotesData.Features.Clear();
                myNotesData.Features.Capacity = notesContainerMyNotes.Notes.Count;
                for (int i = 0; i < notesContainerMyNotes.Notes.Count; i++)
                {
                    myNotesData.Features.Add(notesContainerMyNotes.Notes[i]);
                }
                this.toolStripProgressBar1.PerformStep();
                this.UpdateMapWithExternalLayers();
                this.RedrawMap();

                // Runs over the map's layers after the rebuild and external-layer update. Timers
                // are started only for time-updatable handlers whose TimerOn is already true.
                foreach (GeoObject go in this.multiMap1.Layers)
                {
                    if (go.Handler is ITimeUpdatable)
                    {
                        if (((ITimeUpdatable)go.Handler).TimerOn)
                        {
                            ((ITimeUpdatable)go.Handler).TimerStart();
                        }
                    }
                }

                this.Cursor = Cursors.Default;
                this.toolStripProgressBar1.Visible = false;
                // The legend is unfrozen on every path but given the new layer list only while its
                // panel is visible.
                this.legend1.Unfreeze();
                if (this.panelLegend.Visible)
                {
                    this.legend1.SetLayers(this.layersContainer1.Layers);
                }
            }
        }

        /// <summary>
        /// Each layer whose data is a raster holding a TIFF bitmap has that bitmap replaced by a
        /// transparent copy. The copy is made before the old image is disposed, because new Bitmap
        /// reads from it. A copy built this way reports a memory bitmap format rather than TIFF, so
        /// a later pass does not match the same raster again.
        /// </summary>
        private bool RemoveTIFFfromLayers(GeoObjectList layers)
        {
            bool ret = false;
            foreach(GeoObject go in layers)
            {
                DataRaster r = go.Data as DataRaster;
                // if this is a TIFF raster, make it transparent
                if (r != null && r.Map != null && r.Map.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
                {
                    Bitmap b = new Bitmap(r.Map);
                    b.MakeTransparent();
                    r.Map.Dispose();
                    r.Map = b;
                }
            }
            return ret;
        }

        // Sets the default web proxy from the settings
        private void SetProxy()
        {
            // A missing proxy configuration is replaced by a default one in the settings object,
            // so every read below has an object. Nothing is saved here.
            if (Gaia.Properties.Settings.Default.ProxyConfig == null)
            {
                Gaia.Properties.Settings.Default.ProxyConfig = new ProxySettings();
            }
            
            // First Part, set up the use of proxy or not
            if (Gaia.Properties.Settings.Default.ProxyConfig.useProxy)
            {
                // use proxy ...
                if (Gaia.Properties.Settings.Default.ProxyConfig.useDefaultProxy)
                {
                    // ... use the DefaultProxy
                    WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
                }
                else
                {
                    // use a custom proxy
                    try
                    {
                        // The WebProxy constructor throws on an address it cannot parse as a URI.
                        // The catch then reports it and clears the default proxy, so requests go
                        // without a proxy.
                        WebRequest.DefaultWebProxy =
                            new WebProxy(Gaia.Properties.Settings.Default.ProxyConfig.proxyAddress,
                                         Gaia.Properties.Settings.Default.ProxyConfig.bypassProxyForLocalAddresses);
                    }
                    catch
                    {
                        MessageBox.Show("Bad web-proxy address!", "Gaia - Error setting proxy", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        WebRequest.DefaultWebProxy = null;
                    }
                }
                // then if the proxy requires authentication
                if (Gaia.Properties.Settings.Default.ProxyConfig.useProxyAuthentication && WebRequest.DefaultWebProxy != null)
                {
                    NetworkCredential credentialCache =
                        new NetworkCredential(Gaia.Properties.Settings.Default.ProxyConfig.authenticationUsername, 
                                              Gaia.Properties.Settings.Default.ProxyConfig.authenticationPassword);
                    WebRequest.DefaultWebProxy.Credentials = credentialCache;
                }  
            }
            else
            {
                // not using proxy at all !
                WebRequest.DefaultWebProxy = null;
            }
        }
        #endregion Session Operations Functions *****************************************************************************************

        #region UI State Operations ========================================================================================================
        
        /// <summary>
        /// Layout is suspended while the saved sizes and visibility are applied, so the form lays
        /// out once at ResumeLayout. The proxy is set afterwards because it does not touch layout.
        /// </summary>
        private void SetFromSettings()
        {
            this.SuspendLayout();

            // My Notes -- setup
            this.MyNotesShowNotes = Gaia.Properties.Settings.Default.NotesShowState;
 
            this.splitContainerSide.Width = Gaia.Properties.Settings.Default.SidePanelWidth;
            this.splitContainerSide.Visible = Gaia.Properties.Settings.Default.SidePanelVisible;
            this.panelLegend.Width = Gaia.Properties.Settings.Default.LegendPanelWidth;
            this.panelLegend.Visible = Gaia.Properties.Settings.Default.LegendPanelVisible;
            this.splitterLegendPanel.Visible = Gaia.Properties.Settings.Default.LegendPanelVisible;
            this.sidePanelToolStripMenuItem.Checked = Gaia.Properties.Settings.Default.SidePanelVisible;
            this.legendPanelToolStripMenuItem.Checked = Gaia.Properties.Settings.Default.LegendPanelVisible;
            this.networkKeepAliveToolStripMenuItem.Checked = DraneVio.Network.KeepAliveSet;
            // View > Toolbars: the form's toolbars, row by row as the designer placed them
            foreach (ToolStripPanel panel in this.ToolStripPanels)
            {
                List<ToolStrip> strips = new List<ToolStrip>();
                foreach (Control c in panel.Controls)
                    strips.Add((ToolStrip)c);
                // Sorts by Top, then by Left, so items follow the visual order. For example,
                // strips at (Left 100, Top 0) and (Left 0, Top 25) sort with the first one ahead,
                // because 0 < 25 decides before Left is compared.
                strips.Sort(delegate(ToolStrip a, ToolStrip b) { return a.Top != b.Top ? a.Top - b.Top : a.Left - b.Left; });
                foreach (ToolStrip ts in strips)
                    AddToolbarItem(ts);
            }
 
            // The saved size is skipped when the state is maximized. In that case
            // GetUIStateToSettings stored the maximized size, which is not wanted as a normal
            // size.
            this.WindowState = Gaia.Properties.Settings.Default.FormWindowState;
            if (this.WindowState != FormWindowState.Maximized)
            {
                this.Size = new Size(
                                    Gaia.Properties.Settings.Default.FormSizeWidth,
                                    Gaia.Properties.Settings.Default.FormSizeHeight
                                    );
            }

            this.multiMap1.EffectsTime = Gaia.Properties.Settings.Default.MapEffectsTime;
            this.showSplashImageToolStripMenuItem.Checked = Gaia.Properties.Settings.Default.SplashImageShow;
            // A custom splash file is used only when one is named and the splash menu item is
            // still enabled. A file that cannot be loaded as an image falls back to the built-in
            // splash, as does the case with no file.
            if (!string.IsNullOrEmpty(Gaia.Properties.Settings.Default.SpalshImageFile) && this.splashImageToolStripMenuItem.Enabled)
            {
                try
                {
                    this.pictureBoxSplashImage.Image = Image.FromFile(Gaia.Properties.Settings.Default.SpalshImageFile);
                }
                catch
                {
                    this.pictureBoxSplashImage.Image = Gaia.Properties.Resources.Gaia3_SplashImage;
                }
            }
            else
            {
                this.pictureBoxSplashImage.Image = Gaia.Properties.Resources.Gaia3_SplashImage;
            }
            this.pictureBoxSplashImage.SizeMode = Gaia.Properties.Settings.Default.SplashImageImageMode;
            this.pictureBoxSplashImage.Visible = Gaia.Properties.Settings.Default.SplashImageShow;

            this.ResumeLayout();

            this.SetProxy();
        }

        /// <summary>
        /// Copies the current layout back into the settings and saves them in one call at the end.
        /// </summary>
        private void GetUIStateToSettings()
        {
            Gaia.Properties.Settings.Default.SidePanelWidth = this.splitContainerSide.Width;
            Gaia.Properties.Settings.Default.SidePanelVisible = this.splitContainerSide.Visible;
            Gaia.Properties.Settings.Default.LegendPanelWidth = this.panelLegend.Width;
            Gaia.Properties.Settings.Default.LegendPanelVisible = this.panelLegend.Visible;
            Gaia.Properties.Settings.Default.FormSizeWidth = this.Size.Width;
            Gaia.Properties.Settings.Default.FormSizeHeight = this.Size.Height;
            Gaia.Properties.Settings.Default.FormWindowState = this.WindowState;
            Gaia.Properties.Settings.Default.MapEffectsTime = this.multiMap1.EffectsTime;
            // My Notes -- setup
            Gaia.Properties.Settings.Default.NotesShowState = this.MyNotesShowNotes;
            // Stores the texts of unchecked toolbar items joined with '|'. For example, with
            // "Draw" and "Edit" hidden the value is "Draw|Edit". AddToolbarItem matches strips
            // back by text, so strips with equal texts share one state. The loop assumes every
            // item in the menu is a ToolStripMenuItem.
            List<string> hidden = new List<string>();
            foreach (ToolStripMenuItem item in this.toolbarsToolStripMenuItem.DropDownItems)
                if (!item.Checked)
                    hidden.Add(item.Text);
            Gaia.Properties.Settings.Default.ToolbarsState = string.Join("|", hidden.ToArray());
            Gaia.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Returns a new array on each call, always in the order top, bottom, left, right.
        /// </summary>
        private ToolStripPanel[] ToolStripPanels
        {
            get { return new ToolStripPanel[] { this.toolStripContainer1.TopToolStripPanel, this.toolStripContainer1.BottomToolStripPanel, this.toolStripContainer1.LeftToolStripPanel, this.toolStripContainer1.RightToolStripPanel }; }
        }

        /// <summary>
        /// Gives a toolbar its checkable item in View > Toolbars; a toolbar named in ToolbarsState
        /// starts hidden.
        /// </summary>
        private void AddToolbarItem(ToolStrip ts)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(ts.Text);
            item.Tag = ts;
            item.CheckOnClick = true;
            // A strip is checked (shown) when its text is not among the '|'-separated stored
            // names. With "Draw|Edit" stored, a strip titled "Edit" has index 1 and starts hidden,
            // while "View" has index -1 and starts shown.
            item.Checked = Array.IndexOf(Gaia.Properties.Settings.Default.ToolbarsState.Split('|'), ts.Text) < 0;
            ts.Visible = item.Checked;
            // The handler is attached only after Checked and Visible are set, so building the menu
            // triggers no rearranging. Later clicks, through CheckOnClick, show or hide the strip
            // and reflow every panel.
            item.CheckedChanged += delegate
            {
                ts.Visible = item.Checked;
                ArrangeToolStrips();
            };
            this.toolbarsToolStripMenuItem.DropDownItems.Add(item);
        }

        /// <summary>
        /// Mono parts a tool strip panel into rows once, at its first layout; after that an added
        /// strip joins the last row and a new size changes no row, so a row comes to hold more than
        /// the panel's width while the panel, as high as its strips flow, cuts the last rows off.
        /// Each strip is taken out and added again, in the order of View > Toolbars with the shown
        /// ones first, so that it joins the row before if it fits there or starts the next; and it
        /// is laid out again, as Mono leaves its items where the first layout put them.
        /// </summary>
        private void ArrangeToolStrips()
        {
            // The order comes from the menu, shown strips first and then hidden ones. For example,
            // items A (shown), B (hidden) and C (shown) on one panel give A, C, B. Only strips
            // whose current parent is this panel are taken, so a strip moved to another panel is
            // arranged there. Strips without a menu item stay untouched.
            foreach (ToolStripPanel panel in this.ToolStripPanels)
            {
                List<ToolStrip> strips = new List<ToolStrip>();
                foreach (bool shown in new bool[] { true, false })
                    foreach (ToolStripMenuItem item in this.toolbarsToolStripMenuItem.DropDownItems)
                        if (item.Checked == shown && ((ToolStrip)item.Tag).Parent == panel)
                            strips.Add((ToolStrip)item.Tag);
                panel.SuspendLayout();
                foreach (ToolStrip ts in strips)
                    panel.Controls.Remove(ts);
                for (int i = 0; i < strips.Count; i++)
                {
                    // TabIndex follows the new order, so keyboard focus moves through the strips
                    // in the same sequence they are re-added.
                    strips[i].TabIndex = i;
                    panel.Controls.Add(strips[i]);
                    strips[i].PerformLayout();
                }
                panel.ResumeLayout();
            }
            // BeginInvoke needs a window handle and throws without one, hence the check. Deferring
            // PlaceToolStrips lets the queued layout of the re-added rows finish first.
            if (this.IsHandleCreated)
                this.BeginInvoke(new MethodInvoker(PlaceToolStrips));
        }

        /// <summary>
        /// Whether each row of a top or bottom panel fits in its width and takes all that fits.
        /// </summary>
        private static bool ToolStripRowsFit(ToolStripPanel panel)
        {
            // length -1 means no earlier non-empty row yet. A row fails when the previous row's
            // total width plus this row's first strip still fits the panel. For example, with a
            // panel width of 500, a previous row of 200+150=350 and a first strip of 120, 470 <=
            // 500 returns false. A row also fails when it holds more than one strip and their
            // total exceeds the width. A lone over-wide strip passes, because nothing can be moved
            // out of its row.
            int length = -1;
            foreach (ToolStripPanelRow row in panel.Rows)
            {
                if (row.Controls.Length == 0)
                    continue;
                if (length >= 0 && length + row.Controls[0].Width <= panel.Width)
                    return false;
                length = 0;
                foreach (Control c in row.Controls)
                    length += c.Width;
                if (length > panel.Width && row.Controls.Length > 1)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Puts each strip after the one before it in its row, once the moves of the rows are done.
        /// Mono may take a strip to be where its row put it while its window stays elsewhere, and
        /// then does not move it; sent off the panel first, the strip moves to its place.
        /// </summary>
        private void PlaceToolStrips()
        {
            // Point is a value type, so advancing p does not change the row's bounds. For example,
            // a horizontal row at (0,25) with strips 120 and 80 wide places them at (0,25) and
            // (120,25). Vertical panels advance by height instead.
            foreach (ToolStripPanel panel in this.ToolStripPanels)
            {
                foreach (ToolStripPanelRow row in panel.Rows)
                {
                    Point p = row.Bounds.Location;
                    foreach (Control c in row.Controls)
                    {
                        c.Location = new Point(-32000, -32000);
                        c.Location = p;
                        if (panel.Orientation == Orientation.Horizontal)
                            p.X += c.Width;
                        else
                            p.Y += c.Height;
                    }
                }
            }
        }

        #endregion  UI State Operations functions ********************************************************************************************
        
        #region Menu Events ================================================================================================================

        /// <summary>
        /// On OK the dialog's values are copied field by field into the stored proxy configuration,
        /// rather than replacing that object. They are applied with SetProxy and only then saved.
        /// Cancel changes nothing.
        /// </summary>
        private void proxySettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormProxySettings f = new FormProxySettings();
            f.SetFromSettings(Gaia.Properties.Settings.Default.ProxyConfig);
            if (f.ShowDialog() == DialogResult.OK)
            {
                ProxySettings ps = f.GetSettings();
                Gaia.Properties.Settings.Default.ProxyConfig.useProxy = ps.useProxy;
                Gaia.Properties.Settings.Default.ProxyConfig.useDefaultProxy = ps.useDefaultProxy;
                Gaia.Properties.Settings.Default.ProxyConfig.useProxyAuthentication = ps.useProxyAuthentication;
                Gaia.Properties.Settings.Default.ProxyConfig.proxyAddress = ps.proxyAddress;
                Gaia.Properties.Settings.Default.ProxyConfig.authenticationPassword = ps.authenticationPassword;
                Gaia.Properties.Settings.Default.ProxyConfig.authenticationUsername = ps.authenticationUsername;
                Gaia.Properties.Settings.Default.ProxyConfig.bypassProxyForLocalAddresses = ps.bypassProxyForLocalAddresses;
                this.SetProxy();
                Gaia.Properties.Settings.Default.Save();
            }
        }

        private void networkKeepAliveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu check is read back from the library's setting after toggling, so it shows
            // the value actually in effect.
            DraneVio.Network.KeepAliveSet = !DraneVio.Network.KeepAliveSet;
            this.networkKeepAliveToolStripMenuItem.Checked = DraneVio.Network.KeepAliveSet;
        }

        #endregion Menu Events \ aux functions

        #region Extenders aux - from Extenders to Gaia Events ==============================================================================

        /// <summary>
        /// Subscribes this form's handlers to every extender-to-form event, then hands both event
        /// hubs to each allowed extender. Calling it again adds the handlers again, so each event
        /// would run its handler once per call.
        /// </summary>
        private void Extenders_HookEvents()
        {
            // Main events
            this.extendersToGaiaEventsHandler.ChangeMapCenter += new EventHandler<PositionEventArgs>(this.extendersEventsHandler_ChangeMapCenter);
            this.extendersToGaiaEventsHandler.ChangeMapBBox += new EventHandler<BBoxEventArgs>(this.extendersEventsHandler_ChangeMapBBox);
            this.extendersToGaiaEventsHandler.AddFile += new EventHandler<FileNameEventArgs>(this.extendersEventsHandler_AddFile);
            this.extendersToGaiaEventsHandler.AddGeoObject += new EventHandler<ObjectEventArgs>(this.extendersEventsHandler_AddGeoObject);
            this.extendersToGaiaEventsHandler.RemoveGeoObject += new EventHandler<ObjectEventArgs>(this.extendersEventsHandler_RemoveGeoObject);
            this.extendersToGaiaEventsHandler.RefreshLayer +=new EventHandler<ObjectEventArgs>(this.extendersEventsHandler_RefreshLayer);
            this.extendersToGaiaEventsHandler.RefreshAllLayers +=new EventHandler(this.extendersToGaiaEventsHandler_RefreshAllLayers);

            this.extendersToGaiaEventsHandler.StartNewSession += new EventHandler(this.extendersToGaiaEventsHandler_StartNewSession);
            this.extendersToGaiaEventsHandler.MarkSessionAsUnsaved += new EventHandler(this.extendersToGaiaEventsHandler_MarkSessionAsUnsaved);
            this.extendersToGaiaEventsHandler.LoadSession += new EventHandler<FileNameEventArgs>(this.extendersToGaiaEventsHandler_LoadSession);
            this.extendersToGaiaEventsHandler.LoadInsertSession += new EventHandler<FileNameEventArgs>(this.extendersToGaiaEventsHandler_LoadInsertSession);

            // Set ExtenderToGaiaEventsHandler and GaiaToExtenderEventsHandler for each implementer in extenders
            foreach (ExtenderInfo ei in ExtendersManager.Extenders)
            {
                if (ei.Allowed)
                {
                    try
                    {
                        // InvokeMember throws when the public property is absent or its setter
                        // fails. The empty catch turns that into "not needed", so an extender may
                        // take either hub, both or neither.
                        ei.Implementer.InvokeMember("ExtenderToGaiaEventsHandler",
                            BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty,
                                null, ei.Instance, new object[] { this.extendersToGaiaEventsHandler });
                    }
                    catch
                    {
                    }
                    try
                    {
                        ei.Implementer.InvokeMember("GaiaToExtenderEventsHandler",
                            BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty,
                                null, ei.Instance, new object[] { this.gaiaToExtendersEventsHandler });
                    }
                    catch
                    {
                    }
                }
            }
        }

        void extendersToGaiaEventsHandler_MarkSessionAsUnsaved(object sender, EventArgs e)
        {
            // Only the flag is set; the save prompt that reads it is elsewhere.
            gsfChanged = true;
        }

        void extendersToGaiaEventsHandler_LoadInsertSession(object sender, FileNameEventArgs e)
        {
            // When VerifySave returns false the merge is abandoned. Otherwise the session is
            // merged without clearing, and a null file name lets the user pick the file.
            if (!VerifySave())
            {
                return;
            }
            this.LoadGsf(false, e.Filename);
        }

        void extendersToGaiaEventsHandler_LoadSession(object sender, FileNameEventArgs e)
        {
            // Same check as the merge, but the load replaces the current layers, notes, title and
            // view.
            if (!VerifySave())
            {
                return;
            }
            this.LoadGsf(true, e.Filename);
        }

        void extendersToGaiaEventsHandler_StartNewSession(object sender, EventArgs e)
        {
            // Runs exactly what the New menu command does, passing the extender's sender and
            // arguments through.
            this.newToolStripMenuItem_Click(sender, e);
        }

        void extendersEventsHandler_AddFile(object sender, FileNameEventArgs e)
        {
            // No try block here, so a failure to create the layer propagates to the code that
            // raised the extender event. The extender's title replaces the file-derived one only
            // when it is non-empty.
            GeoObject go = FormAddLayer.CreateLayerFromFile(e.Filename);
            if (!String.IsNullOrEmpty(e.Title))
            {
                go.Title = e.Title;
            }
            this.CreateLayerEntity(go, true);
        }

        void extendersEventsHandler_AddGeoObject(object sender, ObjectEventArgs e)
        {
            // Payloads that are not GeoObjects are ignored silently; the same holds in the remove
            // and refresh handlers below.
            GeoObject go = e.Object as GeoObject;

            if (go != null)
            {
                this.CreateLayerEntity(go, true);
            }
        }

        void extendersEventsHandler_RemoveGeoObject(object sender, ObjectEventArgs e)
        {
            GeoObject go = e.Object as GeoObject;
            if (go != null)
            {
                // The layer is taken off both the map and the layer list, so the two stay in step.
                multiMap1.RemoveLayer(go);
                layersContainer1.RemoveLayer(go);
            }
        }

        void extendersEventsHandler_RefreshLayer(object sender, ObjectEventArgs e)
        {
            GeoObject go = e.Object as GeoObject;
            if (go != null)
            {
                // Redraws only the given layer; the RefreshAllLayers handler below redraws the
                // whole map.
                this.RedrawMap(go);
            }
        }

        void extendersToGaiaEventsHandler_RefreshAllLayers(object sender, EventArgs e)
        {
            this.RedrawMap();
        }

        void extendersEventsHandler_ChangeMapBBox(object sender, BBoxEventArgs e)
        {
            // The extender supplies only corner coordinates. They are read in the coordinate
            // system the map currently uses, which is reused for the new box.
            multiMap1.SetMapTo(new BoundingBox(e.X0, e.Y0, e.X1, e.Y1, multiMap1.BBox.CRS.GetSRS()));
        }

        void extendersEventsHandler_ChangeMapCenter(object sender, PositionEventArgs args)
        {
            multiMap1.SetMapTo(args.X, args.Y);
        }

        #endregion Extenders aux - from Extenders to Gaia function

        #region Extenders aux - Extenders UI setup =========================================================================================

        /// <summary>
        /// The form, the tool strip container, the status strip and the menu are suspended while
        /// plug-in items are added, and resumed in reverse order with a layout pass.
        /// ArrangeToolStrips then reflows the panel rows once all strips are in.
        /// </summary>
        private void Extenders_InitToolStrips()
        {
            this.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();

            foreach (ExtenderInfo ei in ExtendersManager.Extenders)
            {
                if (ei.Allowed)
                {
                    // adding any tool strip in the extenders to the corresponding panel in the toolstripcontainer
                    try
                    {
                        // Each Get...Tools method may return one ToolStrip or a List<ToolStrip>;
                        // any other type, such as an array, is ignored because both casts yield
                        // null. A missing method throws and is swallowed. An exception partway
                        // through a list stops the rest of that list only. The bottom, left and
                        // right blocks repeat this for their own panels.
                        Object o = ei.Implementer.InvokeMember("GetTopToolStripPanelTools",
                            BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                            null, ei.Instance, null);
                        ToolStrip ts = o as ToolStrip;
                        if (ts != null)
                        {
                            AddToolStrip(this.toolStripContainer1.TopToolStripPanel, ts);
                        }
                        else
                        {
                            List<ToolStrip> tsl = o as List<ToolStrip>;
                            if (tsl != null)
                            {
                                foreach (ToolStrip ts1 in tsl)
                                {
                                    AddToolStrip(this.toolStripContainer1.TopToolStripPanel, ts1);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // ok, there is nothing to add from this extender here
                    }
                    try
                    {
                        Object o = ei.Implementer.InvokeMember("GetBottomToolStripPanelTools",
                            BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                            null, ei.Instance, null);
                        ToolStrip ts = o as ToolStrip;
                        if (ts != null)
                        {
                            AddToolStrip(this.toolStripContainer1.BottomToolStripPanel, ts);
                        }
                        else
                        {
                            List<ToolStrip> tsl = o as List<ToolStrip>;
                            if (tsl != null)
                            {
                                foreach (ToolStrip ts1 in tsl)
                                {
                                    AddToolStrip(this.toolStripContainer1.BottomToolStripPanel, ts1);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // ok, there is nothing to add from this extender here
                    }
                    try
                    {
                        Object o = ei.Implementer.InvokeMember("GetLeftToolStripPanelTools",
                            BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                            null, ei.Instance, null);
                        ToolStrip ts = o as ToolStrip;
                        if (ts != null)
                        {
                            AddToolStrip(this.toolStripContainer1.LeftToolStripPanel, ts);
                        }
                        else
                        {
                            List<ToolStrip> tsl = o as List<ToolStrip>;
                            if (tsl != null)
                            {
                                foreach (ToolStrip ts1 in tsl)
                                {
                                    AddToolStrip(this.toolStripContainer1.LeftToolStripPanel, ts1);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // ok, there is nothing to add from this extender here
                    }
                    try
                    {
                        Object o = ei.Implementer.InvokeMember("GetRightToolStripPanelTools",
                            BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                            null, ei.Instance, null);
                        ToolStrip ts = o as ToolStrip;
                        if (ts != null)
                        {
                            AddToolStrip(this.toolStripContainer1.RightToolStripPanel, ts);
                        }
                        else
                        {
                            List<ToolStrip> tsl = o as List<ToolStrip>;
                            if (tsl != null)
                            {
                                foreach (ToolStrip ts1 in tsl)
                                {
                                    AddToolStrip(this.toolStripContainer1.RightToolStripPanel, ts1);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // ok, there is nothing to add from this extender here
                    }
                    try
                    {
                        // Status items are added after those already on the status strip, one item
                        // or a List<ToolStripItem>.
                        Object o = ei.Implementer.InvokeMember("GetStatusStripTools",
                            BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                            null, ei.Instance, null);
                        ToolStripItem ts = o as ToolStripItem;
                        if (ts != null)
                        {
                            this.statusStrip1.Items.Add(ts);
                        }
                        else
                        {
                            List<ToolStripItem> tsl = o as List<ToolStripItem>;
                            if (tsl != null)
                            {
                                foreach (ToolStripItem ts1 in tsl)
                                {
                                    this.statusStrip1.Items.Add(ts1);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // ok, there is nothing to add from this extender here
                    }
                    try
                    {
                        // Returns one menu item or a List<ToolStripMenuItem>, appended to the menu
                        // bar.
                        Object o = ei.Implementer.InvokeMember("GetMenuStripItems",
                            BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                            null, ei.Instance, null);
                        ToolStripMenuItem ts = o as ToolStripMenuItem;
                        if (ts != null)
                        {
                            this.menuStrip1.Items.Add(ts);
                        }
                        else
                        {
                            List<ToolStripMenuItem> tsl = o as List<ToolStripMenuItem>;
                            if (tsl != null)
                            {
                                foreach (ToolStripMenuItem ts1 in tsl)
                                {
                                    this.menuStrip1.Items.Add(ts1);
                                }
                            }
                        }
                        // move help to the end
                        this.menuStrip1.Items.Remove(helpToolStripMenuItem);
                        // Removing and re-adding Help puts it last after the extender's items. For
                        // example, File, View, Help plus an extender's Tools becomes File, View,
                        // Tools, Help. An extender without the method throws before reaching this
                        // step, which is harmless because it added nothing.
                        this.menuStrip1.Items.Add(helpToolStripMenuItem);
                    }
                    catch
                    {
                        // ok, there is nothing to add from this extender here
                    }

                    // override image splashscreen if any
                    try
                    {
                        // Only the first extender that supplies the property sets the splash
                        // image, because the menu item is disabled right after. An extender
                        // without the property throws before the disable, leaving the next one
                        // free to try.
                        if (this.splashImageToolStripMenuItem.Enabled)
                        {
                            Object o = ei.Implementer.InvokeMember("OverridingSplashImage",
                                BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public,
                                null, ei.Instance, null) as Image;
                            this.pictureBoxSplashImage.Image = o as Image;
                            this.splashImageToolStripMenuItem.Enabled = false;
                            this.splashImageToolStripMenuItem.Text = "Splash Image (extender)";
                        }
                    }
                    catch
                    {
                        // ok, there is nothing to add from this extender here
                    }

                    // override background color in the map
                    try
                    {

                        Object o = ei.Implementer.InvokeMember("MapBackgroundColor",
                            BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public,
                            null, ei.Instance, null);
                        // Unboxing with (Color) throws on null or a non-Color value, so the colors
                        // are kept in that case. With no guard, a later extender that succeeds
                        // overrides an earlier one.
                        this.panelMainMap.BackColor = (Color)o;
                        this.multiMap1.BackColor = (Color)o;
                    }
                    catch
                    {
                        // ok, there is nothing to add from this extender here
                    }

                }
            }

            this.menuStrip1.ResumeLayout(true);
            this.statusStrip1.ResumeLayout(true);
            this.toolStripContainer1.ResumeLayout(true);
            this.ResumeLayout(true);
            ArrangeToolStrips();
        }

        /// <summary>
        /// Adds a plug-in's strip to a panel after the strips there, with its item in View > Toolbars.
        /// </summary>
        private void AddToolStrip(ToolStripPanel panel, ToolStrip ts)
        {
            // The strip is appended after the panel's current strips and registered in View >
            // Toolbars, where the saved state may hide it at once.
            panel.Controls.Add(ts);
            AddToolbarItem(ts);
        }

        /// <summary>
        /// Passes the version, the form and its main controls to each allowed extender through
        /// optionally present public members. Each call has its own try, so a missing member skips
        /// just that one, and return values are not used.
        /// </summary>
        private void Extenders_SetUI()
        {
            // Pass all UI parameteres
            foreach (ExtenderInfo ei in ExtendersManager.Extenders)
            {
                if (ei.Allowed)
                {
                    // try to set the gaia version (if the extender need it)
                    try
                    {
                        // The version string is the application's product version, passed to a
                        // settable public property.
                        Object ret =
                            ei.Implementer.InvokeMember("GaiaVersion", BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, ei.Instance, new object[] { Application.ProductVersion });
                    }
                    catch
                    {
                    }
                    // try to set the reference to the form (if the extender needs it)
                    try
                    {

                        Object ret =
                            ei.Implementer.InvokeMember("SetMainForm", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { this });
                    }
                    catch
                    {
                    }
                    // try to set the main panel (if the extender needs it)
                    try
                    {
                        Object ret =
                            ei.Implementer.InvokeMember("SetMainMapPanel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { this.panelMainMap });
                    }
                    catch
                    {
                    }
                    // try to set the legend (if the extender needs it)
                    try
                    {
                        Object ret =
                            ei.Implementer.InvokeMember("SetLegendPanel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { this.panelLegend });
                    }
                    catch
                    {
                    }
                    // try to set the layers panel (if the extender needs it)
                    try
                    {
                        Object ret =
                            ei.Implementer.InvokeMember("SetLayersPanel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { this.splitContainerSide });
                    }
                    catch
                    {
                    }
                    // try to set the toolstripcontainer (if the extender needs it)
                    try
                    {
                        Object ret =
                            ei.Implementer.InvokeMember("SetToolStripContainer", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { this.toolStripContainer1 });
                    }
                    catch
                    {
                    }
                    // try to set the statusstrip (if the extender needs it)
                    try
                    {
                        Object ret =
                            ei.Implementer.InvokeMember("SetStatusStrip", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { this.statusStrip1 });
                    }
                    catch
                    {
                    }
                    // try to set the menustrip (if the extender needs it)
                    try
                    {
                        Object ret =
                            ei.Implementer.InvokeMember("SetMenuStrip", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { this.menuStrip1 });
                    }
                    catch
                    {
                    }
                    // try to set the multimap (if the extender needs it)
                    try
                    {                        
                        Object ret =
                            ei.Implementer.InvokeMember("SetMultiMap", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { this.multiMap1 });
                    }
                    catch
                    {
                    }
                    try
                    {
                        Object ret =
                            ei.Implementer.InvokeMember("SetLayersContainer", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { this.layersContainer1 });
                    }
                    catch
                    {
                    }
                    try
                    {
                        Object ret =
                            ei.Implementer.InvokeMember("SetNotesContainer", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { this.notesContainerMyNotes });
                    }
                    catch
                    {
                    }

                    // try to set the UI SymbolSelectorDialog class
                    try
                    {
                        Object ret =
                            ei.Implementer.InvokeMember("SetSymbolSelectorDialog", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { this.symbolSelectorDialog });
                    }
                    catch
                    {
                    }
                    // try to set the notes UI SymbolSelectorDialog class
                    try
                    {
                        Object ret =
                            ei.Implementer.InvokeMember("SetNotesSymbolSelectorDialog", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { this.notesSymbolSelectorDialog });
                    }
                    catch
                    {
                    }
                    // try to set the other UI extender
                    try
                    {
                        // The extender receives whatever ExtendersManager.GetExtenders returns, so
                        // extenders can find one another.
                        Object ret =
                            ei.Implementer.InvokeMember("SetExtendersImplementers", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ei.Instance, new object[] { ExtendersManager.GetExtenders() });
                    }
                    catch
                    {
                    }

                }
            }
        }

        /// <summary>
        /// Gathers one data-file handler from each allowed extender that exposes it, in
        /// ExtendersManager order. Null or non-DataExtenderFile values are skipped.
        /// </summary>
        private void Extenders_DataExtenders()
        {
            List<DataExtenderFile> dfs = new List<DataExtenderFile>();
            foreach (ExtenderInfo ei in ExtendersManager.Extenders)
            {
                if (ei.Allowed)
                {
                    try
                    {
                        Object o = ei.Implementer.InvokeMember("DataExtenderFile",
                            BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
                            null, ei.Instance, null);
                        DataExtenderFile df = o as DataExtenderFile;
                        if (df != null)
                        {
                            dfs.Add(df);
                        }
                    }
                    catch
                    {
                        // ok, there is not a DataExtenderFile for this extender
                    }
                }
            }
            // The list replaces the add-layer form's previous one on every call, even when it is
            // empty.
            this.formAddLayer.DataExtenderFiles = dfs;
        }
        #endregion Extenders aux - Extenders UI setup
    }
}
