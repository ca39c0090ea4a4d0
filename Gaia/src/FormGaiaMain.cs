/*
 * Implements several groups of main-window behaviour for the map viewer: one-click adding of OGC
 * service layers, numbered location bookmarks kept in application settings, map-tool buttons, and
 * setup of the overlay and notes layers. For a service layer, choosing a service starts an
 * asynchronous capabilities request through one shared handler. Its completion fills the layer
 * combo box, and picking a layer builds a GeoObject from the cached capabilities and passes it to
 * formAddLayer_AddLayer. Two Tag properties carry state between these steps: the layer combo's Tag
 * holds the chosen service descriptor, and the service drop-down's Tag holds the parsed
 * capabilities. Bookmarks live in the locationBookmarks array, which is mirrored into a serialized
 * settings string and drawn as one coloured button per slot.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using DraneVio;
using DraneVio.Content;
using DraneVio.Content.ESRI.Shape;
using DraneVio.Content.Features;
using DraneVio.Content.GoogleEarth;
using DraneVio.Content.MapInfo;
using DraneVio.Content.OGC.Capabilities;
using DraneVio.Content.OGC.GML;
using DraneVio.Content.OGC.WCS;
using DraneVio.Content.OGC.WFS;
using DraneVio.Content.OGC.WMS;
using DraneVio.Content.OGC.WMTS;
using DraneVio.Content.OpenStreet;
using DraneVio.Content.Yahoo;
using DraneVio.Data;
using DraneVio.Drawing;
using DraneVio.Windows.Forms;
using Gaia.ExtenderHelper;
using Gaia.Properties;

namespace Gaia
{
    public partial class FormGaiaMain : Form
    {
        #region OGC - SERVICES MENU

        private void toolStripDropDownButtonOneClickSelectService_DropDownOpening(object sender, EventArgs e)
        {
            // The wait cursor covers the synchronous reload of the service list, so the menu shows
            // current entries each time it opens.
            Cursor = Cursors.WaitCursor;
            LoadFromOGCServicesFile();
            Cursor = Cursors.Default;
        }

        private void toolStripDropDownButtonOneClickSelectService_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Items without a descriptor in their Tag are ignored, so only real service entries
            // start a request.
            if (e.ClickedItem.Tag == null) return;

            OGCServiceDescriptor sel = (OGCServiceDescriptor)e.ClickedItem.Tag;

            toolStripComboBoxOneClickSelectLayer.Enabled = false;
            // Slot 0 of the combo is reused as a status line, so the combo must already hold at
            // least one item before a service is picked.
            toolStripComboBoxOneClickSelectLayer.Items[0] = "Reading capabilities...";
            toolStripComboBoxOneClickSelectLayer.SelectedIndex = 0;
            // OperationDone reads this descriptor back to build the header item and tooltip,
            // because the handler's event does not carry it.
            toolStripComboBoxOneClickSelectLayer.Tag = sel; // save serviceDescriptor

            // One capabilities handler is reused for every service. A request still running is
            // aborted so its late result cannot overwrite the new selection, and the event
            // handlers are attached only once, when the handler is first created.
            if (_handlerCaps != null)
            {
                _handlerCaps.Abort();
            }
            else
            {
                _handlerCaps = new DraneVio.Content.OGC.Capabilities.HandlerOGCCapabilities();
                _handlerCaps.OperationDone += _handlerCaps_OperationDone;
                _handlerCaps.OperationError += _handlerCaps_OperationError;
                // Asynchronous mode means OperationDone and OperationError may be raised off the
                // UI thread, which is why both handlers marshal back with BeginInvoke.
                _handlerCaps.Synchronous = false;
            }

            SourceOGCCapabilities src = new SourceOGCCapabilities();
            src.Address = new Uri(sel.address);
            src.Version = sel.version;
            src.ServiceType = sel.serviceType;
            // Credentials are attached only when a user name is present. GetGeoObjFromOGCSelection
            // later copies them from this source into every layer request.
            if (!string.IsNullOrEmpty(sel.username))
                src.Credentials = new NetworkCredential(sel.username, sel.password);

            _handlerCaps.Source = src;
            _handlerCaps.GetCapabilities();
        }

        private void _handlerCaps_OperationError(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                // When called off the UI thread, the handler re-queues itself on the form's thread
                // with the same arguments and returns at once. The else branch then runs on that
                // second pass.
                EventHandler de = new EventHandler(_handlerCaps_OperationError);
                object[] pList = { sender, e };
                this.BeginInvoke(de, pList);
            }
            else
            {
                toolStripComboBoxOneClickSelectLayer.Enabled = false;
                toolStripComboBoxOneClickSelectLayer.Items[0] = "Service error!";
                toolStripComboBoxOneClickSelectLayer.SelectedIndex = 0;
            }
        }

        private void _handlerCaps_OperationDone(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                EventHandler de = new EventHandler(_handlerCaps_OperationDone);
                object[] pList = { sender, e };
                this.BeginInvoke(de, pList);
            }
            else
            {
                // The parsed capabilities are stored on the service drop-down, where
                // GetGeoObjFromOGCSelection finds them when a layer is picked.
                DataOGCCapabilities d = ((HandlerOGCCapabilities)sender).Data as DataOGCCapabilities;

                toolStripDropDownButtonOneClickSelectService.Tag = d;
                if (!d.HasData())
                {
                    toolStripComboBoxOneClickSelectLayer.Enabled = false;
                    toolStripComboBoxOneClickSelectLayer.Items[0] = "No layers";
                    toolStripComboBoxOneClickSelectLayer.SelectedIndex = 0;
                    return;
                }

                OGCServiceDescriptor sel = (OGCServiceDescriptor)toolStripComboBoxOneClickSelectLayer.Tag;

                // The list is rebuilt with a non-selectable header at index 0 that shows the
                // service name. SelectedIndexChanged treats any non-LayerItem entry as "no
                // selection".
                toolStripComboBoxOneClickSelectLayer.Items.Clear();
                toolStripComboBoxOneClickSelectLayer.Items.Add("*** " + sel.name + " ***");
                toolStripComboBoxOneClickSelectLayer.SelectedIndex = 0;
                toolStripComboBoxOneClickSelectLayer.ToolTipText = sel.description;

                foreach (LayerItem li in d.LayerItems)
                {
                    // Unnamed layers are skipped because GetGeoObjFromOGCSelection rejects a
                    // LayerItem with an empty Name.
                    if (!string.IsNullOrEmpty(li.Name)) toolStripComboBoxOneClickSelectLayer.Items.Add(li);
                }
                toolStripComboBoxOneClickSelectLayer.Enabled = true;
            }
        }

        private void toolStripComboBoxOneClickSelectLayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking the header or a status text snaps the combo back to index 0. That assignment
            // raises this event again, and the second call returns here because the index is
            // already 0.
            if (!(toolStripComboBoxOneClickSelectLayer.SelectedItem is LayerItem))
            {
                if (toolStripComboBoxOneClickSelectLayer.SelectedIndex != 0)
                    toolStripComboBoxOneClickSelectLayer.SelectedIndex = 0;
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                // When no GeoObject can be built, the null result leads to an exception on the
                // next line that the empty catch absorbs, so no layer is added.
                GeoObject go = GetGeoObjFromOGCSelection();

                // set bounding box in WFS from a fake single feature request
                if (go.Handler is HandlerWFS)
                {
                    HandlerWFS wfs = go.Handler as HandlerWFS;
                    SourceWFS src = wfs.Source as SourceWFS;
                    // for detecting the bbox filter property (there is no remote query 'getBoundingboxfilter')
                    // request just a single feature
                    // the following bbox ones are query from the retrieved attributes
                    src.MaxFeatures = 1;
                    // The probe runs synchronously so its data is ready on the next line. The
                    // 100-feature limit and asynchronous mode are put back afterwards for normal
                    // map requests.
                    wfs.Synchronous = true;
                    wfs.GetFeature();
                    if (wfs.Data.HasData())
                    {
                        DataFeatures d = wfs.Data as DataFeatures;
                        // Only the first returned feature is examined. Its geometry item gives the
                        // name that later bounding-box filters will query on.
                        Item geomProperty = FeatureAnalysis.GetGeometry(d.Features[0] as ItemMember);
                        if (geomProperty != null)
                        {
                            // ascend in namespace level until gml namespace changes
                            // bounding box filter must not include gml namespace
                            while (geomProperty.NamespaceURI == "http://www.opengis.net/gml")
                            {
                                // Climbing stops at the top-level member, whose grandparent is
                                // null, or at a non-member parent. This keeps the walk from
                                // leaving the feature even if every level is in the GML namespace.
                                if (geomProperty.Parent is ItemMember && geomProperty.Parent.Parent != null)
                                    geomProperty = geomProperty.Parent;
                                else
                                    break;
                            }
                            // The filter is switched on only when a geometry was found. Otherwise
                            // the layer keeps UseBoundingBoxFilter false, as set when the WFS
                            // source was built.
                            src.FilterProperty = geomProperty.Name;
                            src.UseBoundingBoxFilter = true;
                        }
                    }
                    src.MaxFeatures = 100;
                    wfs.Synchronous = false;
                }

                // Resetting to the header lets the same layer be picked again later. The event
                // this raises returns early because index 0 holds no LayerItem.
                toolStripComboBoxOneClickSelectLayer.SelectedIndex = 0;
                this.formAddLayer_AddLayer(this, new AddLayerEventArgs(go));
            }
            catch
            {
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Turns the selected LayerItem into a GeoObject with its own source and handler, using the
        /// capabilities stored on the drop-down. It returns null when there are no capabilities, no
        /// LayerItem is selected, the name is empty, the layer is a coverage, or no usable online
        /// resource is listed.
        /// </summary>
        private GeoObject GetGeoObjFromOGCSelection()
        {
            DataOGCCapabilities d = toolStripDropDownButtonOneClickSelectService.Tag as DataOGCCapabilities;
            if (d == null)
                return null;
            LayerItem li = toolStripComboBoxOneClickSelectLayer.SelectedItem as LayerItem;
            if (li == null)
                return null;
            if (string.IsNullOrEmpty(li.Name))
                return null;

            IRenderer r = null;
            HandlerObject h = null;
            SourceWeb s = null;
            string address = null;
            // Each layer kind picks its request endpoint from the capabilities, a bounding box,
            // and a format. The shared address, credentials and GeoObject setup follow after the
            // branches.
            if (li is LayerItemWMS)
            {
                LayerItemWMS wms = li as LayerItemWMS;
                s = new SourceWMS();

                // Both the "GetMap" and "Map" request names are accepted. The address comes from
                // the HTTP GET online resource.
                RequestItem ri = d.RequestItems.Find("GetMap");
                if (ri == null)
                    ri = d.RequestItems.Find("Map");
                if (ri != null)
                    address = ri.GetDCPOnlineResource("HTTP", "GET");
                if (address == null)
                {
                    MessagesLog.Add("Error in service capabilities (check 'GetMap' query and online resource specifications).");
                    return null;
                }

                // The first listed bounding box wins; only when none is listed does the geographic
                // LLBoundingBox serve.
                List<BoundingBox> lb = wms.GetBoundingBoxes();
                if (lb != null)
                {
                    s.BBox = lb[0].Clone() as BoundingBox;
                    // converting from a geographical bounding box (like LLBBox)
                    // isn't straightforward and would need
                    // one more call
                }
                else
                    s.BBox = wms.LLBoundingBox.Clone() as BoundingBox;
                // The same box is written back to the LayerItem, so the item and the source share
                // one box object.
                li.BBox = s.BBox;

                // request to service
                foreach (string fmt in ri.Formats)
                {
                    // set a default format if none is already set
                    if ((s as SourceWMS).Format == null)
                        (s as SourceWMS).Format = fmt;
                    // prefer png, always
                    // desktop software isn't likely to support jpegs with alpha channel
                    // but if png is available, use it.
                    if (fmt.ToLower().IndexOf("png") >= 0)
                    {
                        (s as SourceWMS).Format = fmt;
                        // The first format acts as a fallback and any PNG replaces it. For
                        // example, with "image/jpeg" then "image/png", JPEG is set first and PNG
                        // ends the loop. ri cannot be null here, because address would then still
                        // be null.
                        break;
                    }
                }
                (s as SourceWMS).Layers.Add(new WMSLayerType(wms.Name, ""));
                (s as SourceWMS).Version = d.Version;
                h = new HandlerWMS(s as SourceWMS);
            }
            else if (li is LayerItemWMTS)
            {
                LayerItemWMTS wmts = li as LayerItemWMTS;
                s = new SourceWMTS();

                // A RESTful GET resource is preferred. If none is listed, the key-value-pair GET
                // resource is used and RequestMethod records which form was chosen.
                RequestItem ri = d.RequestItems.Find("GetTile");
                if (ri != null)
                {
                    address = ri.GetDCPOnlineResource("HTTP", "Get/RESTful");
                    if (address == null)
                    {
                        (s as SourceWMTS).RequestMethod = "GET";
                        address = ri.GetDCPOnlineResource("HTTP", "Get/KVP");
                    }
                    else (s as SourceWMTS).RequestMethod = "GET/RESTful";
                }
                if (address == null)
                {
                    MessagesLog.Add("Error in service capabilities (check 'GetMap' query and online resource specifications).");
                    return null;
                }

                // The box falls back from the first listed bounding box, to the geographic one, to
                // a fixed whole-world box in EPSG:4326.
                List<BoundingBox> lb = wmts.GetBoundingBoxes();
                if (lb != null)
                {
                    s.BBox = lb[0].Clone() as BoundingBox;
                }
                else if (wmts.LLBoundingBox != null)
                    s.BBox = wmts.LLBoundingBox.Clone() as BoundingBox;
                else
                    s.BBox = new BoundingBox(-180.0, -90.0, 180.0, 180.0, "EPSG:4326");
                li.BBox = s.BBox;

                // request to service
                (s as SourceWMTS).LayerName = wmts.Name;
                // Only the first tile matrix set link is used. The matrix set itself is assigned
                // only when its name is found in the layer's set list.
                if (wmts.TileMatrixSetLinkList.Count > 0)
                {
                    (s as SourceWMTS).SetTileMatrixSetLimits(wmts.TileMatrixSetLinkList[0].TileMatrixSetLimits);
                    if (wmts.TileMatrixSetList.ContainsKey(wmts.TileMatrixSetLinkList[0].TileMatrixSetName))
                        (s as SourceWMTS).TileMatrixSet = wmts.TileMatrixSetList[wmts.TileMatrixSetLinkList[0].TileMatrixSetName];
                }
                (s as SourceWMTS).Style = "";
                // A format whose extension contains "png" is preferred. Otherwise the first listed
                // format is used, and with no formats at all Format and MimeType stay unset.
                bool hasPng = false;
                foreach (FileFormat fmt in wmts.Formats)
                {
                    // prefer png
                    if (fmt.Extension.ToLower().IndexOf("png") >= 0)
                    {
                        (s as SourceWMTS).Format = new FileFormat(fmt);
                        (s as SourceWMTS).MimeType = fmt.Mime;
                        hasPng = true;
                        break;
                    }
                }
                if (!hasPng && wmts.Formats.Count > 0)
                {
                    (s as SourceWMTS).Format = new FileFormat(wmts.Formats[0]);
                    (s as SourceWMTS).MimeType = wmts.Formats[0].Mime;
                }
                (s as SourceWMTS).Version = d.Version;
                // The dimension list is always left empty, either newly created or cleared.
                if ((s as SourceWMTS).Dimensions == null)
                    (s as SourceWMTS).Dimensions = new List<WMSDimensionType>();
                else
                    (s as SourceWMTS).Dimensions.Clear();

                // cache 
                int cacheSize = 1000;
                // Tiles are cached for this layer: up to 1000 entries, with least-recently-used
                // expiry. The 0.1f argument is passed as given.
                h = new HandlerWMTS(s as SourceWMTS,
                    cacheSize,
                    DynamicCacheExpiryStrategy.LRU,
                    0.1f);
            }
            else if (li is LayerItemWCS)
            {
                // coverage layers are not added from this menu
            }
            else if (li is LayerItemWFS)
            {
                // For GetFeature the HTTP POST resource is preferred over GET. A missing
                // GetFeature entry leaves address null and rejects the layer.
                LayerItemWFS wfs = li as LayerItemWFS;
                s = new SourceWFS();

                RequestItem DCP = d.RequestItems.Find("GetFeature");
                if (DCP != null)
                    address = DCP.GetDCPOnlineResource("HTTP", "POST");
                if (address == null && DCP != null)
                    address = DCP.GetDCPOnlineResource("HTTP", "GET");
                if (address == null)
                {
                    MessagesLog.Add("Error in service capabilities (check 'GetFeature' query and online resource specifications).");
                    return null;
                }

                // A Transaction endpoint is optional. When a POST address is listed it is stored
                // separately, and the layer still loads without one.
                DCP = d.RequestItems.Find("Transaction");
                if (DCP != null)
                {
                    string address1 = DCP.GetDCPOnlineResource("HTTP", "POST");
                    if (!string.IsNullOrEmpty(address1))
                        (s as SourceWFS).AddressTransactions = new Uri(address1);
                }

                List<BoundingBox> lb = wfs.GetBoundingBoxes();
                if (lb != null)
                    s.BBox = lb[0].Clone() as BoundingBox;
                else if (wfs.LLBoundingBox != null)
                    // converting from a geographical bounding box (like LLBBox)
                    // isn't straightforward and would need
                    // one more call
                    s.BBox = wfs.LLBoundingBox.Clone() as BoundingBox;
                else
                    s.BBox = new BoundingBox(-180.0, -90.0, 180.0, 180.0, "EPSG:4326");
                li.BBox = s.BBox;

                // request to service

                (s as SourceWFS).Layers.Add(new WFSLayerType(wfs.Name));
                (s as SourceWFS).Format = d.Version == "1.0.0" ? GmlVersions.GML2 : GmlVersions.GML3;
                (s as SourceWFS).Version = d.Version;
                (s as SourceWFS).Namespaces = wfs.Namespace;
                (s as SourceWFS).UseBoundingBoxFilter = false;
                (s as SourceWFS).MaxFeatures = 100;

                h = new HandlerWFS(s as SourceWFS);
                (h as HandlerWFS).UseSchema = false;
                (h as HandlerWFS).ReverseXYCoordinateParsing =
                    CoordinateReferenceSystem.ShouldReverseCoordinates(s.BBox.CRS);

                // Only WFS layers get a renderer here; WMS and WMTS layers are added with a null
                // renderer.
                r = FormAddLayer.CreateRandomSimpleRenderer();

            }

            // The WCS branch leaves both source and handler null, so coverage layers always end
            // here with null.
            if (s == null || h == null)
                return null;

            s.Address = new Uri(address);
            // The credentials are taken from the capabilities request, so layer requests log in
            // the same way the capabilities request did.
            s.Credentials = ((SourceWeb)_handlerCaps.Source).Credentials;
            h.Synchronous = false;

            GeoObject g = new GeoObject(h);
            g.Renderer = r;
            g.Tag = li;
            // A missing or empty Title falls back to the layer Name, which is never empty at this
            // point.
            if (li.Title == null || li.Title.Length == 0)
                g.Title = li.Name;
            else
                g.Title = li.Title;
            g.Visible = true;
            g.Comments = li.Abstract;

            return g;
        }

        #endregion

        #region BOOKMARKS

        /// <summary>
        /// The bookmark array must exist before RestoreBookmarks runs, because restoring writes
        /// into it and stops at its length. The button count and array size both come from
        /// NumOfBookmarks.
        /// </summary>
        private void InitBookmarks()
        {
            // restore bookmarks list from settings
            locationBookmarks = new BoundingBox[Settings.Default.NumOfBookmarks];
            RestoreBookmarks();

            toolStripButtonBookmarks = new ToolStripButton[Settings.Default.NumOfBookmarks];
            for (int n = 0; n < Settings.Default.NumOfBookmarks; n++)
            {
                // construct a button for each bookmark dynamically
                toolStripButtonBookmarks[n] = new ToolStripButton();
                toolStripButtonBookmarks[n].DisplayStyle = ToolStripItemDisplayStyle.Text;
                toolStripButtonBookmarks[n].AutoSize = true;
                toolStripButtonBookmarks[n].Name = "toolStripButtonBookmark" + n.ToString();
                // Button text is the one-based slot number, which toolStripButtonBookmark_Click
                // parses back to find the slot. That text therefore must not be changed.
                toolStripButtonBookmarks[n].Text = (n + 1).ToString();
                // Green marks a saved slot and gray an empty one; save mode uses pink and red
                // instead.
                toolStripButtonBookmarks[n].BackColor =
                    locationBookmarks[n] == null ? Color.LightGray : Color.LightGreen;
                toolStripButtonBookmarks[n].ToolTipText = "Location Bookmark " + (n + 1).ToString();
                toolStripButtonBookmarks[n].Click +=
                    new EventHandler(toolStripButtonBookmark_Click);
                toolStripBookmarks.Items.Add(toolStripButtonBookmarks[n]);
            }
        }

        private void toolStripButtonBookmarksProgram_CheckedChanged(object sender, EventArgs e)
        {
            // no layers - uncheck
            if (toolStripButtonBookmarksProgram.Checked && layersContainer1.Layers.Count == 0)
            {
                toolStripButtonBookmarksProgram.Checked = false;
                return;
            }

            // mark as saving mode
            for (int n = 0; n < locationBookmarks.Length; n++)
            {
                if (toolStripButtonBookmarksProgram.Checked)
                {
                    toolStripButtonBookmarks[n].BackColor =
                        locationBookmarks[n] == null ? Color.Red : Color.LightPink;
                }
                else
                {
                    toolStripButtonBookmarks[n].BackColor =
                        locationBookmarks[n] == null ? Color.LightGray : Color.LightGreen;
                }
            }
        }

        private void toolStripButtonBookmark_Click(object sender, EventArgs e)
        {
            ToolStripButton tsb = sender as ToolStripButton;

            // use the text in the button to indicate the bookmark number
            int nbm = int.Parse(tsb.Text, nfi) - 1;

            // save current position
            if (toolStripButtonBookmarksProgram.Checked)
            {
                // The current extent is cloned, so later map navigation does not change the stored
                // bookmark.
                locationBookmarks[nbm] = multiMap1.BBox.Clone() as BoundingBox;
                SaveBookmarks();
                // release persistentloc mode
                toolStripButtonBookmarksProgram.Checked = false;
            }
            else   // goto to saved position
            {
                // Empty slots do nothing in navigation mode.
                if (locationBookmarks[nbm] != null)
                    multiMap1.SetMapTo(locationBookmarks[nbm]);
            }
        }

        /// <summary>
        /// Serializes every slot into one string, with ";" ending each slot. A saved slot writes
        /// MinX,MinY,MaxX,MaxY,SRS and an empty slot writes only ";". For example, an empty slot
        /// followed by a box 0,0,10,10 in EPSG:4326 gives ";0,0,10,10,EPSG:4326;".
        /// </summary>
        private void SaveBookmarks()
        {
            string bbl = "";
            for (int n = 0; n < locationBookmarks.Length; n++)
            {
                if (locationBookmarks[n] == null)
                {
                    bbl += ";";
                }
                else
                {
                    // The coordinates are written with the same nfi format provider that
                    // RestoreBookmarks parses with, so the numbers read back the same way.
                    bbl += locationBookmarks[n].MinX.ToString(nfi) + ",";
                    bbl += locationBookmarks[n].MinY.ToString(nfi) + ",";
                    bbl += locationBookmarks[n].MaxX.ToString(nfi) + ",";
                    bbl += locationBookmarks[n].MaxY.ToString(nfi) + ",";
                    bbl += locationBookmarks[n].CRS.GetSRS() + ";";
                }
            }
            Settings.Default.Bookmarks = bbl;
            Settings.Default.Save();
        }

        /// <summary>
        /// Splitting on ";" yields one more token than there are slots, an empty one after the last
        /// ";". Empty tokens leave their slot null, and tokens beyond the array length are ignored
        /// when NumOfBookmarks has shrunk.
        /// </summary>
        private void RestoreBookmarks()
        {
            if (string.IsNullOrEmpty(Settings.Default.Bookmarks))
                return;
            // tokenize
            string[] bbl1 = Settings.Default.Bookmarks.Split(';');
            // parse
            for (int n = 0; n < bbl1.Length; n++)
            {
                if (n >= locationBookmarks.Length)
                    break;
                if (string.IsNullOrEmpty(bbl1[n]))
                    continue;

                string[] bbl2 = bbl1[n].Split(',');
                // A slot is restored only when it splits into exactly five fields; any other token
                // leaves the slot empty.
                if (bbl2.Length == 5)
                    locationBookmarks[n] = new BoundingBox(
                        double.Parse(bbl2[0], nfi),
                        double.Parse(bbl2[1], nfi),
                        double.Parse(bbl2[2], nfi),
                        double.Parse(bbl2[3], nfi),
                        bbl2[4]);
            }
        }

        #endregion

        #region TOOLS

        private void multiMap1_MapToolChanged(object sender, EventArgs e)
        {
            // The tool-change event may come from another thread, so the UI update is queued on
            // the form's thread.
            if (this.InvokeRequired)
                this.BeginInvoke(new MethodInvoker(UpdateMapToolsUI));
            else
                UpdateMapToolsUI();
        }

        private void toolStripButtonZoomIn_Click(object sender, EventArgs e)
        {
            multiMap1.MapTool = MapTools.ZOOMIN;
        }

        private void toolStripButtonZoomOut_Click(object sender, EventArgs e)
        {
            multiMap1.MapTool = MapTools.ZOOMOUT;
        }

        private void toolStripButtonPan_Click(object sender, EventArgs e)
        {
            multiMap1.MapTool = MapTools.PAN;
        }

        private void toolStripButtonPrevBBox_Click(object sender, EventArgs e)
        {
            GoToPreviousBBox();
        }

        private void toolStripButtonNextBBox_Click(object sender, EventArgs e)
        {
            GoToNextBBox();
        }

        private void toolStripButtonInfo_Click(object sender, EventArgs e)
        {
            multiMap1.MapTool = MapTools.INFO;
        }

        private void toolStripButtonFullView_Click(object sender, EventArgs e)
        {
            // Builds the union of all layer extents. A LayerInfo tag's box takes precedence over
            // the GeoObject's own BBox.
            BoundingBox bb = null;

            foreach (GeoObject go in multiMap1.Layers)
            {
                BoundingBox bb1;
                if (go.Tag is LayerInfo)
                    bb1 = ((LayerInfo)go.Tag).BBox;
                else
                    bb1 = go.BBox;

                if (bb1 == null)
                    continue;
                // The first box is cloned, so the result starts as a separate object from that
                // layer's own box.
                if (bb == null)
                    bb = bb1.Clone() as BoundingBox;
                else
                {
                    // ignore layers with different crs
                    try { bb += bb1; }
                    catch { }
                }
            }

            // With no layer boxes at all the map extent is left unchanged.
            if (bb != null)
                multiMap1.BBox = bb;
        }

        private void toolStripButtonRefresh_Click(object sender, EventArgs e)
        {
            multiMap1.RefreshData();
        }

        private void UpdateMapToolsUI()
        {
            // Each chained assignment keeps the menu item and the toolbar button in the same
            // checked state, both taken from the current map tool.
            panToolStripMenuItem.Checked =
                toolStripButtonPan.Checked = multiMap1.MapTool == MapTools.PAN;
            zoomInToolStripMenuItem.Checked =
                toolStripButtonZoomIn.Checked = multiMap1.MapTool == MapTools.ZOOMIN;
            zoomOutToolStripMenuItem.Checked =
                toolStripButtonZoomOut.Checked = multiMap1.MapTool == MapTools.ZOOMOUT;
            itemInfoToolStripMenuItem.Checked =
                toolStripButtonInfo.Checked = multiMap1.MapTool == MapTools.INFO;

            dragNoteToolStripMenuItem.Checked =
                toolStripButtonDragNote.Checked = multiMap1.MapTool == MapTools.DRAGNOTE;
            addNoteToolStripMenuItem.Checked =
                toolStripButtonAddNote.Checked = multiMap1.MapTool == MapTools.ADDNOTE;
            deleteNoteToolStripMenuItem.Checked =
                toolStripButtonDelNote.Checked = multiMap1.MapTool == MapTools.DELETENOTE;
            editNoteToolStripMenuItem.Checked =
                toolStripButtonEditNote.Checked = multiMap1.MapTool == MapTools.EDITNOTE;
        }

        #endregion

        #region OVERLAY

        /// <summary>
        /// The overlay layer and a blue square-outlined note symbol are created here. The overlay
        /// is not added to the map at this point; UpdateOverlayInMap does that.
        /// </summary>
        private void InitOverlayHandling()
        {
            overlayData = new DataFeatures();
            overlayData.Features = new ItemList();

            goOverlay = new GeoObject(overlayData);
            goOverlay.Title = "Gaia Overlay Layer";

            selectedNoteSymbol = new SymbolNote();
            selectedNoteSymbol.PenWidth = 2;
            selectedNoteSymbol.ShowInfo = false;
            selectedNoteSymbol.ShowPicture = false;
            selectedNoteSymbol.ShowText = false;
            selectedNoteSymbol.UseShadowWithDraw = false;
            selectedNoteSymbol.BrushColor = Color.Transparent;
            selectedNoteSymbol.DrawPen.Color = Color.Blue;
            SymbolPointSimple sp = new SymbolPointSimple();
            sp.DrawBrush = Brushes.Transparent;
            sp.DrawPen = new Pen(Color.Blue, 2.0f);
            sp.Style = GenericPointStyles.SQUARE;
            selectedNoteSymbol.PointSymbol = sp;
        }

        /// <summary>
        /// The overlay is shown only while the drag, delete or edit note tool is active and is
        /// removed for every other tool. When it is already present, it is re-marked as the overlay
        /// rather than added twice.
        /// </summary>
        private void UpdateOverlayInMap()
        {
            int n = multiMap1.Layers.IndexOf(goOverlay);
            if (multiMap1.MapTool != MapTools.DRAGNOTE &&
                multiMap1.MapTool != MapTools.DELETENOTE &&
                multiMap1.MapTool != MapTools.EDITNOTE)
            {
                if (n >= 0)
                    multiMap1.RemoveLayer(goOverlay);
            }
            else
            {
                if (n < 0)
                    multiMap1.AddLayer(goOverlay);
                else
                    multiMap1.SetAsOverlay(goOverlay);
            }
        }

        /// <summary>
        /// Each feature is disposed before the list is cleared. The return value reports whether
        /// anything was removed.
        /// </summary>
        private bool ClearOverlay()
        {
            if (overlayData.HasData())
            {
                foreach (Item it in overlayData.Features)
                    it.Dispose();
                overlayData.Features.Clear();
                return true;
            }
            return false;
        }

        #endregion

        #region NOTES

        /// <summary>
        /// The note editor shares notesSymbolSelectorDialog with the rest of the form. Both dialogs
        /// open centred on their parent.
        /// </summary>
        private void InitNotesHandling()
        {
            noteEditDialog = new NoteEditorDialog();
            noteEditDialog.StartPosition = FormStartPosition.CenterParent;
            noteEditDialog.SymbolSelectorDialog = notesSymbolSelectorDialog;
            formNotePictureView = new FormNotePictureView();
            formNotePictureView.StartPosition = FormStartPosition.CenterParent;

            // The notes data gets an empty feature list, so the layer can be created and edited
            // before any note exists.
            myNotesData = new DataFeatures();
            myNotesData.Features = new ItemList();

            goMyNotes = new GeoObject(myNotesData);
            goMyNotes.Title = "Gaia Notes Layer";
        }

        #endregion

    }
}
