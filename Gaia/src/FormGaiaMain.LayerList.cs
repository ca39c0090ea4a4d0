/*
 * Keeps the main form's layer list in step with the map, the legend and the layer info window, and
 * serves the per-layer context menus. UpdateLayerEntityThumbnail picks a thumbnail for each layer
 * entry by data type. WMTS tile rasters are drawn over their source's bounding box. Other rasters
 * are drawn over the current map view. Feature layers get a swatch of the renderer's default
 * symbol. Check and list events from layersContainer1 feed multiMap1, formLayersInfo and legend1
 * and set gsfChanged. The map-style menu handlers change a tile source's style, drop its cached
 * data, refresh it and rewrite the entry's tooltip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DraneVio.Content;
using DraneVio.Content.Features;
using DraneVio.Content.OGC.WMTS;
using DraneVio.Data;
using DraneVio.Drawing;
using DraneVio.Windows.Forms;

namespace Gaia
{
    public partial class FormGaiaMain : System.Windows.Forms.Form
    {
        #region Map

        /// <summary>
        /// Rebuilds or keeps the thumbnail on a layer's list entry. Locking on the GeoObject means
        /// two callers that lock the same layer cannot update its thumbnail at once. It returns
        /// without touching anything if the layer has no control in layersContainer1 or reports
        /// IsWorking. In those two cases the finally block below is not reached, so no repaint is
        /// requested.
        /// </summary>
        private void UpdateLayerEntityThumbnail(GeoObject go)
        {
            lock (go)
            {
                var lec = this.layersContainer1.GetLayerControl(go);
                if (lec == null) return;
                if (go.IsWorking) return;

                try
                {
                    // Raster layers are handled entirely in this branch. A non-WMTS raster always
                    // returns at the end of its block, so it never reaches the feature code or the
                    // placeholder fallback after it.
                    var dr = go.Data as DataRaster;
                    if (dr != null)
                    {
                        // If data represents a Web Map Tile Service
                        if( go.Handler is HandlerWMTS && go.Data.HasData())
                        { 
                            try
                            {
                                // The WMTS path draws into the picture box's existing image
                                // instead of replacing it. A bitmap the size of the picture box is
                                // created only on the first call.
                                lec.PictureBoxLayerThumbnail.SizeMode = PictureBoxSizeMode.Zoom;
                                if (lec.PictureBoxLayerThumbnail.Image == null)
                                    lec.PictureBoxLayerThumbnail.Image = new Bitmap(lec.PictureBoxLayerThumbnail.Width, lec.PictureBoxLayerThumbnail.Height);

                                // The extent is the source's own BBox rather than the map view, so
                                // the thumbnail shows the whole service area. If Data is not a
                                // DataRasterTiles, the cast gives null and the call throws into
                                // the catch below.
                                Graphics g = Graphics.FromImage(lec.PictureBoxLayerThumbnail.Image);
                                (go.Data as DataRasterTiles).DrawMapForRegion(g, go.Handler.Source.BBox, lec.PictureBoxLayerThumbnail.Image.Width, lec.PictureBoxLayerThumbnail.Image.Height);
                            }
                            catch
                            {
                                // On a drawing failure an existing thumbnail is kept. The
                                // placeholder image is used only when there is nothing to show at
                                // all.
                                if (lec.PictureBoxLayerThumbnail.Image == null)
                                    lec.PictureBoxLayerThumbnail.Image = Gaia.Properties.Resources.thumbnailNoImage;
                            }
                        }
                        else
                        {
                            // Rasters without a Map or without loaded data keep whatever thumbnail
                            // they already have.
                            if (dr.Map != null && go.Data.HasData())
                            {
                                // Create thumbnail only if it doesn't exist (to save time)
                                // or if the layer is time updatable
                                try
                                {
                                    // An existing thumbnail is reused to avoid redrawing. Handlers
                                    // implementing ITimeUpdatable are redrawn every time because
                                    // their content changes over time.
                                    if (lec.PictureBoxLayerThumbnail.Image == null || go.Handler is ITimeUpdatable)
                                    {
                                        lec.PictureBoxLayerThumbnail.SizeMode = PictureBoxSizeMode.Zoom;

                                        // Create thumbnail
                                        Image.GetThumbnailImageAbort myCallback = ThumbnailCallback;
                                        Image myThumbnail;
                                        // Drawing happens while holding dr.Map's lock, so it
                                        // cannot overlap other code that locks the same map
                                        // object. The region is multiMap1.BBox, so the thumbnail
                                        // matches what the main map currently shows.
                                        lock (dr.Map)
                                        {
                                            myThumbnail = new Bitmap(lec.PictureBoxLayerThumbnail.Width, lec.PictureBoxLayerThumbnail.Height);
                                            Graphics g = Graphics.FromImage(myThumbnail);
                                            dr.DrawMapForRegion(g, this.multiMap1.BBox, myThumbnail.Width, myThumbnail.Height);
                                            g.Dispose();
                                        }

                                        // Remove old image
                                        if (lec.PictureBoxLayerThumbnail.Image != null)
                                            lec.PictureBoxLayerThumbnail.Image.Dispose();

                                        // The new bitmap is fully drawn before the old image is
                                        // disposed. If drawing throws, the old thumbnail stays in
                                        // place untouched.
                                        lec.PictureBoxLayerThumbnail.Image = myThumbnail;
                                    }
                                }
                                catch
                                {
                                    if (lec.PictureBoxLayerThumbnail.Image == null)
                                        lec.PictureBoxLayerThumbnail.Image = Gaia.Properties.Resources.thumbnailNoImage;
                                }
                            }
                            // Ends raster handling whether or not a thumbnail was drawn. Without
                            // this return, a raster without data would fall into the feature
                            // checks and the placeholder branch.
                            return;
                        }
                    }

                    // Feature layers are not rendered geometrically. The thumbnail is a sample of
                    // the renderer's default symbol, drawn onto a blank bitmap the size of the
                    // picture box.
                    DataFeatures df = go.Data as DataFeatures;
                    if (df != null && go.Data.HasData())
                    {
                        var r = lec.Layer.Renderer as IRendererFeatures;
                        // A renderer that is not an IRendererFeatures leaves the current thumbnail
                        // as it is. Because this return is inside the try, the finally block still
                        // invalidates the picture box.
                        if (r == null) return;
                        Image myThumbnail = new Bitmap(lec.PictureBoxLayerThumbnail.Width, lec.PictureBoxLayerThumbnail.Height);
                        
                        // If the default symbol is none of the three types, the blank bitmap is
                        // still assigned, so the entry shows an empty thumbnail.
                        if (r.DefaultSymbol is SymbolPoint)
                            Symbol.DrawPointOnImage(r.DefaultSymbol as SymbolPoint, myThumbnail, -1);
                        else if(r.DefaultSymbol is SymbolLine)
                            Symbol.DrawLineOnImage(r.DefaultSymbol as SymbolLine, myThumbnail, -1);
                        else if (r.DefaultSymbol is SymbolArea)
                            Symbol.DrawAreaOnImage(r.DefaultSymbol as SymbolArea, myThumbnail, -1);
                        
                        // Remove old image
                        if (lec.PictureBoxLayerThumbnail.Image != null)
                            lec.PictureBoxLayerThumbnail.Image.Dispose();
                        lec.PictureBoxLayerThumbnail.Image = myThumbnail;

                        // The legend is refreshed only while its panel is shown. A hidden legend
                        // is brought up to date by the SetLayers calls elsewhere in this class.
                        if (this.panelLegend.Visible)
                            this.legend1.Redraw(go);
                    }
                    else
                    {
                        // Layers that are neither raster nor feature, or feature layers without
                        // data, get the placeholder only if no image is set yet.
                        if (lec.PictureBoxLayerThumbnail.Image == null)
                            lec.PictureBoxLayerThumbnail.Image = Gaia.Properties.Resources.thumbnailNoImage;
                    }
                }
                catch
                {
                    // Any other failure replaces the thumbnail with the placeholder, even if an
                    // image was already there.
                    lec.PictureBoxLayerThumbnail.Image = Gaia.Properties.Resources.thumbnailNoImage;
                }
                finally
                {
                    // Runs for every exit inside the try, including the early returns, so the
                    // picture box repaints with whatever image it now holds.
                    lec.PictureBoxLayerThumbnail.Invalidate();
                }
            }
        }

        /// <summary>
        /// Runs when a layer's visibility check box changes. The map is redrawn, gsfChanged is set
        /// and the info window gets the current layer list.
        /// </summary>
        private void layersContainer1_CheckedChanged(object sender, ControlEventArgs e)
        {
            this.RedrawMap();
            gsfChanged = true;
            this.formLayersInfo.UpdateLayers(layersContainer1.Layers);
        }

        private void layersContainer1_LayersChanged(object sender, EventArgs e)
        {
            // Set by RemoveAllLayers, so a bulk removal does not run this sync once for every
            // layer it removes.
            if (disableLayersChanged) return;
            
            // Layer changes can be raised off the UI thread. BeginInvoke queues this same handler
            // on the form's thread and returns at once, so the thread that raised the event does
            // not wait for it.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(this.layersContainer1_LayersChanged), new object[] { sender, e });
                return;
            }
            
            // The full current list is handed to the map each time, not just the layer that
            // changed. The external layers, the gsfChanged flag and the info window are then
            // updated.
            this.multiMap1.AddLayer(this.layersContainer1.Layers);
            this.UpdateMapWithExternalLayers();
            this.gsfChanged = true;
            this.formLayersInfo.UpdateLayers(this.layersContainer1.Layers);

            if (this.panelLegend.Visible)
                this.legend1.SetLayers(this.layersContainer1.Layers);
        }

        /// <summary>
        /// Tears a layer down in a set order. The renderer is disposed if it can be, then the layer
        /// leaves the map, its control is unhooked, it leaves the list, and its cached data is
        /// cleared last.
        /// </summary>
        private void RemoveLayer(GeoObject go)
        {
            if (go.Renderer is System.IDisposable) (go.Renderer as System.IDisposable).Dispose();

            this.multiMap1.RemoveLayer(go);
            // Any failure while unhooking is ignored so the layer is still removed from the list.
            // A missing control makes lec null and throws here, and that is swallowed too.
            try
            {
                var lec = this.layersContainer1.GetLayerControl(go);
                // Removing a newly created delegate works because delegates with the same target
                // and method compare equal.
                lec.LabelLayerText.DoubleClick -= new System.EventHandler(this.labelLayerText_DoubleClick);
                lec.PictureBoxLayerThumbnail.DoubleClick -= new System.EventHandler(this.PictureBoxLayerThumbnail_DoubleClick);
                lec.ContextMenuStrip = null;
                this.toolTip1.SetToolTip(lec.LabelLayerText, null);
            }
            catch { }
            this.layersContainer1.RemoveLayer(go);

            // Data is cleared only when the layer reports it holds some.
            if (go.HasData())
                go.Data.ClearData();
        }

        /// <summary>
        /// Removes every layer with the legend frozen, suspendMapRedraw set and
        /// disableLayersChanged set. The loop always takes index 0, so it depends on each
        /// RemoveLayer call shrinking Layers.
        /// </summary>
        private void RemoveAllLayers()
        {
            try
            {
                this.legend1.Freeze();
                this.suspendMapRedraw = true;
                this.disableLayersChanged = true;
                while (this.layersContainer1.Layers.Count > 0)
                    this.RemoveLayer(this.layersContainer1.Layers[0]);
                this.legend1.ClearLayers();
            }
            finally
            {
                // The finally block resets both flags and unfreezes the legend even if a removal
                // throws. The legend is then resynced and the map is redrawn once.
                this.suspendMapRedraw = false;
                this.disableLayersChanged = false;
                this.legend1.Unfreeze();
                if (this.panelLegend.Visible)
                    this.legend1.SetLayers(this.layersContainer1.Layers);
                this.multiMap1.Redraw();
            }
        }

        /// <summary>
        /// Enables the menu items before the layer context menu opens. Export needs a layer with a
        /// Data object. Clearing the cache also needs that data to hold something.
        /// </summary>
        private void contextMenuStripLayerEntity_Opening(object sender, CancelEventArgs e)
        {
            // SourceControl is the control the menu was opened on, which tells the handler which
            // layer entry was right-clicked.
            var lec = (sender as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null || lec.Layer == null || lec.Layer.Data == null)
            {
                exportToFileToolStripMenuItem.Enabled = false;
                exportAndOpenToolStripMenuItem.Enabled = false;
                clearCachedDataToolStripMenuItem.Enabled = false;
                return;
            }
            
            exportToFileToolStripMenuItem.Enabled = true;
            exportAndOpenToolStripMenuItem.Enabled = true;
            clearCachedDataToolStripMenuItem.Enabled = lec.Layer.Data.HasData();
        }

        private void clearCachedDataToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The menu item's Owner is the context menu, and its SourceControl identifies the
            // layer entry.
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null || lec.Layer == null || lec.Layer.Data == null) return;

            // WFS layers keep their persistent features and drop only the rest. Every other layer
            // clears all of its data.
            var ft = lec.Layer.Handler as DraneVio.Content.OGC.WFS.HandlerWFS;
            if (ft != null)
                ft.ClearDataPreservePersistantFeatures();
            else
                lec.Layer.Data.ClearData();

            // The map is redrawn so the cleared layer's removed data no longer shows.
            this.multiMap1.Redraw();
        }

        private void deleteLayerToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null) return;
            this.RemoveLayer(lec.Layer);
        }

        private void deleteAllLayersToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // All layers are removed only after the user answers Yes.
            if (MessageBox.Show("Are you sure you want to remove all layers?", "Gaia - Remove all layers", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                this.RemoveAllLayers();
        }

        private void zoomToLayerToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The zoom, properties and export items below find their layer the same way as
            // clearing the cache does.
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null) return;
            this.ZoomToLayerExtent(lec.Layer);
        }

        private void propertiesToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null) return;
            this.SetLayerProperties(lec.Layer);
        }

        private void exportToFileToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null) return;
            // The false argument exports without opening the file. The true argument in the next
            // handler exports and then opens it.
            this.ExportToFile(lec.Layer, false);
        }

        private void exportAndOpenToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null) return;
            this.ExportToFile(lec.Layer, true);
        }

       
        /// <summary>
        /// Syncs the four style check marks with the Virtual Earth source's current MapStyle. All
        /// four are cleared first, so a style not listed in the switch leaves none checked. Layers
        /// with another handler or source leave the marks unchanged.
        /// </summary>
        private void contextMenuStripLayerEntityVE_Opening(object sender, CancelEventArgs e)
        {
            var lec = (sender as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null || lec.Layer == null) return;
            var handler = lec.Layer.Handler as DraneVio.Content.Microsoft.VirtualEarth.HandlerVirtualEarth;
            if (handler == null) return;
            var source = handler.Source as DraneVio.Content.Microsoft.VirtualEarth.SourceVirtualEarth;
            if (source == null) return;

            this.showAsRoadsToolStripMenuItem.Checked = false;
            this.showAsAerialToolStripMenuItem.Checked = false;
            this.showAsHybridToolStripMenuItem.Checked = false;
            this.showAsHillshadeToolStripMenuItem.Checked = false;

            switch (source.MapStyle)
            {
                case DraneVio.Content.Microsoft.VirtualEarth.MapStyles.Road:
                    this.showAsRoadsToolStripMenuItem.Checked = true;
                    break;
                case DraneVio.Content.Microsoft.VirtualEarth.MapStyles.Aerial:
                    this.showAsAerialToolStripMenuItem.Checked = true;
                    break;
                case DraneVio.Content.Microsoft.VirtualEarth.MapStyles.Hybrid:
                    this.showAsHybridToolStripMenuItem.Checked = true;
                    break;
                case DraneVio.Content.Microsoft.VirtualEarth.MapStyles.Hillshade:
                    this.showAsHillshadeToolStripMenuItem.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Switches the layer to road style. Selecting the style already in use returns early, so
        /// no data is dropped or fetched again.
        /// </summary>
        private void showAsRoadsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null) return;
            var handler = lec.Layer.Handler as DraneVio.Content.Microsoft.VirtualEarth.HandlerVirtualEarth;
            if (handler == null) return;
            var source = handler.Source as DraneVio.Content.Microsoft.VirtualEarth.SourceVirtualEarth;
            if (source == null) return;
            if (source.MapStyle == DraneVio.Content.Microsoft.VirtualEarth.MapStyles.Road) return;

            this.showAsRoadsToolStripMenuItem.Checked = true;
            this.showAsAerialToolStripMenuItem.Checked = false;
            this.showAsHybridToolStripMenuItem.Checked = false;
            this.showAsHillshadeToolStripMenuItem.Checked = false;
            source.MapStyle = DraneVio.Content.Microsoft.VirtualEarth.MapStyles.Road;
            // Cached data belongs to the old style, so it is cleared before Refresh loads the new
            // style.
            handler.Data.ClearData();
            handler.Refresh();
            // The comment names the new style, for example "Bing Maps for Enterprise (Road)", and
            // it also becomes the label's tooltip.
            lec.Layer.Comments = "Bing Maps for Enterprise (" + source.MapStyle + ")";
            this.toolTip1.SetToolTip(lec.LabelLayerText, lec.Layer.Comments);
        }

        /// <summary>
        /// Same steps as the road handler, but for aerial style, so the tooltip ends with
        /// "(Aerial)".
        /// </summary>
        private void showAsAerialToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null) return;
            var handler = lec.Layer.Handler as DraneVio.Content.Microsoft.VirtualEarth.HandlerVirtualEarth;
            if (handler == null) return;
            var source = handler.Source as DraneVio.Content.Microsoft.VirtualEarth.SourceVirtualEarth;
            if (source == null) return;
            if (source.MapStyle == DraneVio.Content.Microsoft.VirtualEarth.MapStyles.Aerial) return;

            this.showAsRoadsToolStripMenuItem.Checked = false;
            this.showAsAerialToolStripMenuItem.Checked = true;
            this.showAsHybridToolStripMenuItem.Checked = false;
            this.showAsHillshadeToolStripMenuItem.Checked = false;
            source.MapStyle = DraneVio.Content.Microsoft.VirtualEarth.MapStyles.Aerial;
            handler.Data.ClearData();
            handler.Refresh();
            lec.Layer.Comments = "Bing Maps for Enterprise (" + source.MapStyle + ")";
            this.toolTip1.SetToolTip(lec.LabelLayerText, lec.Layer.Comments);
        }

        /// <summary>
        /// Same steps as the road handler, but for hybrid style.
        /// </summary>
        private void showAsHybridToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null) return;
            var handler = lec.Layer.Handler as DraneVio.Content.Microsoft.VirtualEarth.HandlerVirtualEarth;
            if (handler == null) return;
            var source = handler.Source as DraneVio.Content.Microsoft.VirtualEarth.SourceVirtualEarth;
            if (source == null) return;
            if (source.MapStyle == DraneVio.Content.Microsoft.VirtualEarth.MapStyles.Hybrid) return;
            
            this.showAsRoadsToolStripMenuItem.Checked = false;
            this.showAsAerialToolStripMenuItem.Checked = false;
            this.showAsHybridToolStripMenuItem.Checked = true;
            this.showAsHillshadeToolStripMenuItem.Checked = false;
            source.MapStyle = DraneVio.Content.Microsoft.VirtualEarth.MapStyles.Hybrid;
            handler.Data.ClearData();
            handler.Refresh();
            lec.Layer.Comments = "Bing Maps for Enterprise (" + source.MapStyle + ")";
            this.toolTip1.SetToolTip(lec.LabelLayerText, lec.Layer.Comments);
        }

        /// <summary>
        /// Same steps as the road handler, but for hillshade style.
        /// </summary>
        private void showAsHillshadeToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null) return;
            var handler = lec.Layer.Handler as DraneVio.Content.Microsoft.VirtualEarth.HandlerVirtualEarth;
            if (handler == null) return;
            var source = handler.Source as DraneVio.Content.Microsoft.VirtualEarth.SourceVirtualEarth;
            if (source == null) return;
            if (source.MapStyle == DraneVio.Content.Microsoft.VirtualEarth.MapStyles.Hillshade) return;

            this.showAsRoadsToolStripMenuItem.Checked = false;
            this.showAsAerialToolStripMenuItem.Checked = false;
            this.showAsHybridToolStripMenuItem.Checked = false;
            this.showAsHillshadeToolStripMenuItem.Checked = true;
            source.MapStyle = DraneVio.Content.Microsoft.VirtualEarth.MapStyles.Hillshade;
            handler.Data.ClearData();
            handler.Refresh();
            lec.Layer.Comments = "Bing Maps for Enterprise (" + source.MapStyle + ")";
            this.toolTip1.SetToolTip(lec.LabelLayerText, lec.Layer.Comments);
        }

        /// <summary>
        /// Syncs the three Yahoo style check marks with the source's MapStyle, using the same
        /// clear-then-check order as the Virtual Earth menu.
        /// </summary>
        private void contextMenuStripLayerEntityYahoo_Opening(object sender, CancelEventArgs e)
        {
            var lec = (sender as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null || lec.Layer == null) return;
            var handler = lec.Layer.Handler as DraneVio.Content.Yahoo.Maps.HandlerYahooMaps;
            if (handler == null) return;
            var source = handler.Source as DraneVio.Content.Yahoo.Maps.SourceYahooMaps;
            if (source == null) return;

            this.showAsRoadsYahooToolStripMenuItem.Checked = false;
            this.showAsAerialYahooToolStripMenuItem.Checked = false;
            this.showAsTransparentYahooToolStripMenuItem.Checked = false;

            switch (source.MapStyle)
            {
                case DraneVio.Content.Yahoo.Maps.MapStyles.Road:
                    this.showAsRoadsYahooToolStripMenuItem.Checked = true;
                    break;
                case DraneVio.Content.Yahoo.Maps.MapStyles.Aerial:
                    this.showAsAerialYahooToolStripMenuItem.Checked = true;
                    break;
                case DraneVio.Content.Yahoo.Maps.MapStyles.Transparent:
                    this.showAsTransparentYahooToolStripMenuItem.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Switches the Yahoo layer to road style. It returns early when that style is already set,
        /// and otherwise clears the cache, refreshes and updates the tooltip.
        /// </summary>
        private void showAsRoadsYahooToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null) return;
            var handler = lec.Layer.Handler as DraneVio.Content.Yahoo.Maps.HandlerYahooMaps;
            if (handler == null) return;
            var source = handler.Source as DraneVio.Content.Yahoo.Maps.SourceYahooMaps;
            if (source == null) return;
            if (source.MapStyle == DraneVio.Content.Yahoo.Maps.MapStyles.Road) return;

            this.showAsRoadsYahooToolStripMenuItem.Checked = true;
            this.showAsAerialYahooToolStripMenuItem.Checked = false;
            this.showAsTransparentYahooToolStripMenuItem.Checked = false;
            source.MapStyle = DraneVio.Content.Yahoo.Maps.MapStyles.Road;
            handler.Data.ClearData();
            handler.Refresh();
            lec.Layer.Comments = "Yahoo! base map (" + source.MapStyle + ")";
            this.toolTip1.SetToolTip(lec.LabelLayerText, lec.Layer.Comments);
        }

        /// <summary>
        /// Same steps as the Yahoo road handler, but for aerial style.
        /// </summary>
        private void showAsAerialYahooToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null) return;
            var handler = lec.Layer.Handler as DraneVio.Content.Yahoo.Maps.HandlerYahooMaps;
            if (handler == null) return;
            var source = handler.Source as DraneVio.Content.Yahoo.Maps.SourceYahooMaps;
            if (source == null) return;
            if (source.MapStyle == DraneVio.Content.Yahoo.Maps.MapStyles.Aerial) return;

            this.showAsRoadsYahooToolStripMenuItem.Checked = false;
            this.showAsAerialYahooToolStripMenuItem.Checked = true;
            this.showAsTransparentYahooToolStripMenuItem.Checked = false;
            source.MapStyle = DraneVio.Content.Yahoo.Maps.MapStyles.Aerial;
            handler.Data.ClearData();
            handler.Refresh();
            lec.Layer.Comments = "Yahoo! base map (" + source.MapStyle + ")";
            this.toolTip1.SetToolTip(lec.LabelLayerText, lec.Layer.Comments);
        }

        /// <summary>
        /// Same steps as the Yahoo road handler, but for transparent style.
        /// </summary>
        private void showAsTransparentYahooToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            var lec = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl as LayerEntityControl;
            if (lec == null) return;
            var handler = lec.Layer.Handler as DraneVio.Content.Yahoo.Maps.HandlerYahooMaps;
            if (handler == null) return;
            var source = handler.Source as DraneVio.Content.Yahoo.Maps.SourceYahooMaps;
            if (source == null) return;
            if (source.MapStyle == DraneVio.Content.Yahoo.Maps.MapStyles.Transparent) return;

            this.showAsRoadsYahooToolStripMenuItem.Checked = false;
            this.showAsAerialYahooToolStripMenuItem.Checked = false;
            this.showAsTransparentYahooToolStripMenuItem.Checked = true;
            source.MapStyle = DraneVio.Content.Yahoo.Maps.MapStyles.Transparent;
            handler.Data.ClearData();
            handler.Refresh();
            lec.Layer.Comments = "Yahoo! base map (" + source.MapStyle + ")";
            this.toolTip1.SetToolTip(lec.LabelLayerText, lec.Layer.Comments);
        }
        /// <summary>
        /// A symbol edited in the legend changes the layer's look, so its list thumbnail is rebuilt
        /// and only that layer is redrawn on the map.
        /// </summary>
        private void legend1_SymbolChanged(object sender, DraneVio.Windows.Forms.LayerUpdatedEventArgs e)
        {
            this.UpdateLayerEntityThumbnail(e.Layer);
            this.multiMap1.Redraw(e.Layer);
        }
        #endregion
    }
}
