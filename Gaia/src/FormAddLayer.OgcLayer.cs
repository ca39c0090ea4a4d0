/*
 * Fills the add-layer form's OGC controls from the layer chosen in the capabilities tree, builds a
 * text description of that layer, loads the saved list of OGC services, and keeps the map preview
 * in step. SetUiPropertiesFromSelectedOGCLayer branches on the layer kind (WMS, WMTS, WCS or WFS).
 * For a WCS layer it sends its own DescribeCoverage request to read the coverage's formats and
 * extent. GetSelectedLayerDescription reads the same tree selection but only formats it as text.
 * The event handlers repost themselves to the UI thread through BeginInvoke when needed, then
 * rebuild the preview or update the progress bar. The map-done handler fits the preview extent to
 * the loaded features.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Text;
using System.Xml;

using DraneVio;
using DraneVio.Windows.Forms;

using DraneVio.Content;
using DraneVio.Content.OGC;
using DraneVio.Content.OGC.Capabilities;
using DraneVio.Content.Features;
using DraneVio.Content.OGC.GML;
using DraneVio.Content.OGC.WMTS;
using DraneVio.Content.OGC.WCS;

namespace Gaia
{
    /// <summary>
    /// Layer control Form
    /// </summary>
    public partial class FormAddLayer : System.Windows.Forms.Form
    {
        /// <summary>
        /// Sets button states and the format, style and matrix-set combo boxes from the selected
        /// tree layer. disablePreview stays true for the whole run, so the many combo box changes
        /// made here are done with it raised. The finally block clears it and restores the cursor
        /// on every exit, including each early return and any exception. Nothing is changed when
        /// there is no selected node, when the handler data is not DataOGCCapabilities, or when the
        /// layer has no name.
        /// </summary>
        private void SetUiPropertiesFromSelectedOGCLayer()
        {
            disablePreview = true;
            try
            {
                Cursor = Cursors.WaitCursor;
                // Hidden for every layer kind; only the WCS branch shows it again.
                buttonWCSBandsTemplate.Visible = false;

                System.Windows.Forms.TreeNode node = treeViewOGCCapabilities1.SelectedNode;
                if (node == null) return;
                DataOGCCapabilities data = treeViewOGCCapabilities1.Handler.Data as DataOGCCapabilities;
                if (data == null) return;
                LayerItem layerSelected = node.Tag as LayerItem;
                if (layerSelected.Name == null || layerSelected.Name.Length <= 0) return;

                if (layerSelected is LayerItemWMS)
                {
                    LayerItemWMS item = layerSelected as LayerItemWMS;

                    buttonOk.Enabled = true;
                    buttonAddLayer.Enabled = true;

                    // If there is no GetMap request, it falls back to the name 'Map', which is
                    // what early WMS capabilities use; with neither one, the method logs a message
                    // and stops.
                    RequestItem request = data.RequestItems.Find("GetMap");
                    if (request == null) request = data.RequestItems.Find("Map");
                    if (request == null)
                    {
                        MessagesLog.Add("Service does not support 'GetMap' or 'Map' queries");
                        return;
                    }

                    comboBoxImageMapFormat.Items.Clear();
                    foreach (string format in request.Formats)
                    {
                        int p = comboBoxImageMapFormat.Items.Add(format);
                        // A format containing "png" is selected unless the combo already shows
                        // exactly "image/png" or "png", so an exact PNG entry is not replaced by a
                        // later PNG variant. Example: for "image/png; mode=8bit", "image/png",
                        // "image/png8", index 0 is picked first, then index 1; at "image/png8" the
                        // text is "image/png", so the selection stays at index 1.
                        if (comboBoxImageMapFormat.Text.ToLower() != "image/png" &&
                            comboBoxImageMapFormat.Text.ToLower() != "png" &&
                            format.ToLower(CultureInfo.InvariantCulture).IndexOf("png") >= 0)
                        {
                            comboBoxImageMapFormat.SelectedIndex = p;
                        }
                    }

                    // Puts the request's whole format list on the layer item's Tag; the WCS branch
                    // stores a comma-joined string there instead.
                    item.Tag = request.Formats;
                    // When no format matched PNG, the first advertised format is used.
                    if (comboBoxImageMapFormat.Items.Count > 0 && comboBoxImageMapFormat.SelectedIndex < 0)
                    {
                        comboBoxImageMapFormat.SelectedIndex = 0;
                    }

                    comboBoxMapStyle.Items.Clear();
                    // Index 0 is the string "[default]", which stands for no explicit style; the
                    // entries after it are MapStyle objects, so code reading the selection meets
                    // either type.
                    comboBoxMapStyle.Items.Add("[default]");
                    List<MapStyle> styles = item.GetStyles();
                    if (styles != null)
                    {
                        foreach (MapStyle s in styles)
                        {
                            comboBoxMapStyle.Items.Add(s);
                        }
                    }
                    comboBoxMapStyle.SelectedIndex = 0;
                }
                else if (layerSelected is LayerItemWMTS)
                {
                    LayerItemWMTS item = layerSelected as LayerItemWMTS;

                    buttonOk.Enabled = true;
                    buttonAddLayer.Enabled = true;

                    // WMTS formats are FileFormat objects; the same PNG rule applies, but it is
                    // tested on each format's Extension.
                    comboBoxImageMapFormat.Items.Clear();
                    if (item.Formats != null)
                    {
                        int p = -1;
                        foreach (FileFormat format in item.Formats)
                        {
                            p = comboBoxImageMapFormat.Items.Add(format);
                            if (comboBoxImageMapFormat.Text.ToLower() != "image/png" &&
                                comboBoxImageMapFormat.Text.ToLower() != "png" &&
                                format.Extension.ToLower(CultureInfo.InvariantCulture).IndexOf("png") >= 0)
                            {
                                comboBoxImageMapFormat.SelectedIndex = p;
                            }
                        }
                        // Falls back to the first format when none matched PNG.
                        if (comboBoxImageMapFormat.SelectedIndex < 0 && item.Formats.Count > 0)
                        {
                            comboBoxImageMapFormat.SelectedIndex = 0;
                        }
                    }

                    comboBoxMapStyle.Items.Clear();
                    comboBoxMapStyle.Items.Add("[default]");
                    List<MapStyle> styles = item.GetStyles();
                    if (styles != null)
                    {
                        foreach (MapStyle s in styles)
                        {
                            comboBoxMapStyle.Items.Add(s);
                        }
                    }
                    comboBoxMapStyle.SelectedIndex = 0;

                    // Lists the layer's tile matrix set names by link. Setting index 0 raises the
                    // combo's SelectedIndexChanged event, since Items.Clear left it at -1.
                    comboBoxMatrixSet.Items.Clear();
                    if (item.TileMatrixSetList != null)
                    {
                        foreach (TileMatrixSetLink link in item.TileMatrixSetLinkList)
                        {
                            comboBoxMatrixSet.Items.Add(link.TileMatrixSetName);
                        }
                        comboBoxMatrixSet.SelectedIndex = 0;
                    }
                }
                else if (layerSelected is LayerItemWCS)
                {
                    buttonOk.Enabled = true;
                    buttonAddLayer.Enabled = true;
                    // The bands-template button is shown only for WCS layers.
                    buttonWCSBandsTemplate.Visible = true;

                    LayerItemWCS item = layerSelected as LayerItemWCS;

                    // Builds a separate WCS source for just this coverage so that DescribeCoverage
                    // can be sent. It reuses the endpoint version and the credentials of the
                    // capabilities source.
                    SourceWCS source = new SourceWCS();

                    RequestItem request = data.RequestItems.Find("DescribeCoverage");
                    if (request == null)
                    {
                        MessagesLog.Add("Service does not support 'DescribeCoverage' query");
                        return;
                    }

                    string baseUrl;
                    if (request != null)
                    {
                        // The address is the HTTP GET online resource that the capabilities list
                        // for DescribeCoverage.
                        baseUrl = request.GetDCPOnlineResource("HTTP", "GET");
                    }
                    else
                    {
                        baseUrl = treeViewOGCCapabilities1.URL;
                    }

                    // new Uri throws when baseUrl is null or not an absolute URI. Nothing here
                    // catches it, so the exception leaves the method after the finally block runs.
                    source.Address = new Uri(baseUrl);
                    source.Version = data.Version;
                    source.Coverages.Add(item.Name);
                    source.Credentials = ((ISourceWeb)treeViewOGCCapabilities1.Handler.Source).Credentials;

                    HandlerWCS wcsHandler = new HandlerWCS(source);
                    // WCS 1.0.0 answers are read as raw XML with XPath. Every other version goes
                    // through the parsed CoverageDescription list.
                    if (source.Version == "1.0.0")
                    {
                        XmlDocument xml;
                        wcsHandler.DescribeCoverageXml(out xml);

                        // The combos are cleared before the null check, so a failed describe
                        // leaves the format list empty and the style list disabled.
                        comboBoxImageMapFormat.SelectedIndex = -1;
                        comboBoxImageMapFormat.Items.Clear();
                        comboBoxMapStyle.Enabled = false;
                        comboBoxMapStyle.Items.Clear();

                        if (xml == null) return;
                        // XPath needs the prefixes registered; these URIs are the GML and WCS 1.0
                        // namespaces used in the queries below.
                        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xml.NameTable);
                        nsmgr.AddNamespace("gml", "http://www.opengis.net/gml");
                        nsmgr.AddNamespace("wcs", "http://www.opengis.net/wcs");
                        XmlNodeList nl = xml.SelectNodes("/wcs:CoverageDescription/wcs:CoverageOffering/wcs:supportedFormats/wcs:formats", nsmgr);
                        string formats = string.Empty;
                        foreach (XmlNode n in nl)
                        {
                            if (n != null && n.InnerText != null)
                            {
                                // One formats element may hold several tokens, split on space,
                                // tab, comma or semicolon. Adjacent separators give empty tokens,
                                // and these are added too.
                                string[] fs = n.InnerText.Split(new char[] { ' ', '\t', ',', ';' });
                                foreach (string f in fs)
                                {
                                    int p = comboBoxImageMapFormat.Items.Add(f);
                                    // The last PNG token always wins. A TIFF token is picked only
                                    // while nothing is selected. Example: "GeoTIFF PNG JPEG"
                                    // selects index 0, then index 1, and JPEG leaves index 1
                                    // selected.
                                    if (f.ToLower(CultureInfo.InvariantCulture).IndexOf("png") >= 0)
                                    {
                                        comboBoxImageMapFormat.SelectedIndex = p;
                                    }
                                    else if (comboBoxImageMapFormat.SelectedIndex == -1 &&
                                        f.ToLower(CultureInfo.InvariantCulture).IndexOf("tif") >= 0)
                                    {
                                        comboBoxImageMapFormat.SelectedIndex = p;
                                    }

                                    if (formats.Length > 0) formats += ",";
                                    formats += f;
                                }
                            }
                        }
                        // Tag gets the tokens joined by commas, for example "GeoTIFF,PNG,JPEG".
                        item.Tag = formats;
                        if (comboBoxImageMapFormat.Items.Count > 0 && comboBoxImageMapFormat.SelectedIndex < 0)
                        {
                            comboBoxImageMapFormat.SelectedIndex = 0;
                        }

                        // The extent is read only when there are exactly two gml:pos nodes, taken
                        // as lower and upper corner, each holding two numbers. Example: "-10 35"
                        // and "5 45" give MinX -10, MinY 35, MaxX 5, MaxY 45 in lat/long. Any
                        // other shape leaves BBox unchanged. double.Parse uses the form's nfi
                        // format and throws on text that is not a number.
                        XmlNodeList positions = xml.SelectNodes("/wcs:CoverageDescription/wcs:CoverageOffering/wcs:lonLatEnvelope/gml:pos", nsmgr);
                        if (positions != null && positions.Count == 2)
                        {
                            string[] p0 = positions[0].InnerText.Split(new char[] { ' ', '\t', ',', ';' });
                            string[] p1 = positions[1].InnerText.Split(new char[] { ' ', '\t', ',', ';' });
                            if (p0.Length == 2 && p1.Length == 2)
                            {
                                BoundingBox box = new BoundingBox();
                                box.MinX = double.Parse(p0[0], nfi);
                                box.MinY = double.Parse(p0[1], nfi);
                                box.MaxX = double.Parse(p1[0], nfi);
                                box.MaxY = double.Parse(p1[1], nfi);
                                box.CRS.SetToLatLong();
                                layerSelected.BBox = box;
                            }
                        }
                    }
                    else
                    {
                        List<CoverageDescription> descriptions;
                        wcsHandler.DescribeCoverage(out descriptions);

                        // The first description whose Identifier equals the layer name is used.
                        // Without a match, cd stays the newly built description and the identifier
                        // check below decides whether to go on.
                        CoverageDescription cd = new CoverageDescription();
                        foreach (CoverageDescription d in descriptions)
                        {
                            if (d.Identifier == item.Name)
                            {
                                cd = d;
                                break;
                            }
                        }

                        comboBoxImageMapFormat.SelectedIndex = -1;
                        comboBoxImageMapFormat.Items.Clear();
                        comboBoxMapStyle.Enabled = false;
                        comboBoxMapStyle.Items.Clear();

                        if (string.IsNullOrEmpty(cd.Identifier)) return;

                        // Uses the same PNG-then-TIFF choice and comma-joined Tag as the 1.0.0
                        // branch.
                        string formats = string.Empty;
                        if (cd.SupportedFormats != null)
                        {
                            foreach (string f in cd.SupportedFormats)
                            {
                                int p = comboBoxImageMapFormat.Items.Add(f);
                                if (f.ToLower().IndexOf("png") >= 0)
                                {
                                    comboBoxImageMapFormat.SelectedIndex = p;
                                }
                                else if (comboBoxImageMapFormat.SelectedIndex == -1 &&
                                    f.ToLower().IndexOf("tif") >= 0)
                                {
                                    comboBoxImageMapFormat.SelectedIndex = p;
                                }

                                if (formats.Length > 0) formats += ",";
                                formats += f;
                            }
                        }
                        item.Tag = formats;
                        if (comboBoxImageMapFormat.Items.Count > 0 && comboBoxImageMapFormat.SelectedIndex < 0)
                        {
                            comboBoxImageMapFormat.SelectedIndex = 0;
                        }

                        // The first bounding box of the spatial domain becomes the layer's extent.
                        // The matched description is also kept on the item.
                        if (cd.SpatialDomain.BoundingBoxes != null &&
                            cd.SpatialDomain.BoundingBoxes.Count > 0)
                        {
                            layerSelected.BBox = cd.SpatialDomain.BoundingBoxes[0];
                        }

                        item.CoverageDescription = cd;
                    }
                }
                else if (layerSelected is LayerItemWFS)
                {
                    // pre-configure user interface
                    // enable button only if relevant
                    buttonOk.Enabled = !this.checkBoxWFSUseBoundingBoxFilter.Checked;
                    buttonAddLayer.Enabled = !this.checkBoxWFSUseBoundingBoxFilter.Checked;
                    // Only when a GML version is chosen, the reverse-XY box follows whether the
                    // layer supports SRS 4326 or 4269 with the "urn:" prefix. URN forms of these
                    // geographic CRSs list latitude first.
                    if ((GmlVersions)comboBoxGMLVersion.SelectedItem != GmlVersions.GML_Undefined)
                    {
                        this.checkBoxReverseGmlXY.Checked = layerSelected.SupportsSRS("urn:", 4326) || layerSelected.SupportsSRS("urn:", 4269);
                    }
                }
            }
            finally
            {
                disablePreview = false;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns a multi-line text about the selected OGC layer. It is empty unless the OGC
        /// services tab is active and a named layer is selected under capabilities data. The
        /// sections come in this order: common metadata, WMTS formats and tile matrix sets, WFS
        /// operations, the lat/long box, other boxes, and the SRS list.
        /// </summary>
        private string GetSelectedLayerDescription()
        {
            StringBuilder sb = new StringBuilder();
            if (tabControlAddLayer.SelectedTab == tabPageOGCServices)
            {
                System.Windows.Forms.TreeNode node = treeViewOGCCapabilities1.SelectedNode;
                if (node == null) return string.Empty;
                DataOGCCapabilities data = treeViewOGCCapabilities1.Handler.Data as DataOGCCapabilities;
                if (data == null) return string.Empty;
                LayerItem layerSelected = node.Tag as LayerItem;
                if (layerSelected.Name == null || layerSelected.Name.Length <= 0) return string.Empty;

                sb.Append("Name: " + layerSelected.Name + Environment.NewLine);
                sb.Append("Title: " + layerSelected.Title + Environment.NewLine);
                if (layerSelected.Abstract != null)
                {
                    sb.Append("Abstract: " + Environment.NewLine);
                    // Bare "\n" in the abstract becomes Environment.NewLine, so line breaks show
                    // up in a Windows text box.
                    string desc = layerSelected.Abstract.Replace("\n", Environment.NewLine);
                    sb.Append(desc + Environment.NewLine);
                }
                sb.Append("Namespace: " + layerSelected.Namespace + Environment.NewLine);
                sb.Append("Keywords: " + layerSelected.Keywords + Environment.NewLine);

                if (layerSelected is LayerItemWMTS)
                {
                    LayerItemWMTS item = layerSelected as LayerItemWMTS;

                    sb.Append(Environment.NewLine);
                    if (item.Formats != null)
                    {
                        foreach (FileFormat f in item.Formats)
                        {
                            sb.Append("Supported file type: " + f.Extension + " (" + f.Mime + ")" + Environment.NewLine);
                        }
                    }

                    if (item.InfoFormat != null)
                    {
                        sb.Append(Environment.NewLine);
                        foreach (FileFormat f in item.InfoFormat)
                        {
                            sb.Append("Info type: " + f.Extension + " (" + f.Mime + ")" + Environment.NewLine);
                        }
                    }

                    sb.Append(Environment.NewLine);
                    if (item.TileMatrixSetLinkList != null)
                    {
                        foreach (TileMatrixSetLink link in item.TileMatrixSetLinkList)
                        {
                            // A link that names an undeclared matrix set gets an error line and is
                            // skipped, instead of failing on the dictionary lookup below.
                            if (!item.TileMatrixSetList.ContainsKey(link.TileMatrixSetName))
                            {
                                sb.Append("#### Error: " + link.TileMatrixSetName + " is not a declared Tile Matrix Set! ####" + Environment.NewLine);
                                continue;
                            }

                            TileMatrixSet set = item.TileMatrixSetList[link.TileMatrixSetName];
                            if (!string.IsNullOrEmpty(set.WellKnownScaleSet))
                            {
                                sb.Append("Well known scale set: " + set.WellKnownScaleSet + Environment.NewLine);
                            }
                            sb.Append("Tile Matrix Set: " + set.Identifier +
                                (set.CRS == null ? "" : " (" + set.CRS.ToString() + ")") +
                                Environment.NewLine);
                            // With limits given, only the matrices they name are printed, each
                            // found by identifier in the set. Without limits, every matrix of the
                            // set is printed.
                            if (link.TileMatrixSetLimits != null)
                            {
                                foreach (TileMatrixLimits limit in link.TileMatrixSetLimits)
                                {
                                    TileMatrix matrix = null;
                                    foreach (TileMatrix m in set.TileMatrixes)
                                    {
                                        if (m.Identifier == limit.TileMatrixName)
                                        {
                                            matrix = m;
                                            break;
                                        }
                                    }

                                    // Lines look like " * Matrix [2x1]: name [sd: 559082264.03,
                                    // size: 256x256]", where the Title is used when there is one
                                    // and the Identifier otherwise.
                                    sb.Append(" * Matrix [" + matrix.MatrixWidth + "x" + matrix.MatrixHeight + "]: ");
                                    if (string.IsNullOrEmpty(matrix.Title))
                                    {
                                        sb.Append(matrix.Identifier);
                                    }
                                    else
                                    {
                                        sb.Append(matrix.Title);
                                    }
                                    sb.Append(" [sd: " +
                                        matrix.ScaleDenominator + ", size: " +
                                        matrix.TileWidth + "x" + matrix.TileHeight + "]" +
                                        Environment.NewLine);

                                    // A MinTileCol equal to long.MinValue is taken as no tile
                                    // range, and then the row/column line is left out.
                                    if (limit.MinTileCol != long.MinValue)
                                    {
                                        sb.Append(" [min row: " + limit.MinTileRow +
                                            " min col: " + limit.MinTileCol +
                                            " max row: " + limit.MaxTileRow +
                                            " max col: " + limit.MaxTileCol +
                                            "]" + Environment.NewLine);
                                    }

                                    sb.Append(Environment.NewLine);
                                }
                            }
                            else
                            {
                                foreach (TileMatrix m in item.TileMatrixSetList[set.Identifier].TileMatrixes)
                                {
                                    sb.Append(" * Matrix [" + m.MatrixWidth + "x" + m.MatrixHeight + "]: ");
                                    if (string.IsNullOrEmpty(m.Title))
                                    {
                                        sb.Append(m.Identifier);
                                    }
                                    else
                                    {
                                        sb.Append(m.Title);
                                    }
                                    sb.Append(" [sd: " +
                                        m.ScaleDenominator + ", size: " +
                                        m.TileWidth + "x" + m.TileHeight + "]" +
                                        Environment.NewLine);

                                    sb.Append(Environment.NewLine);
                                }
                            }
                        }
                    }
                }

                if (layerSelected is LayerItemWFS)
                {
                    LayerItemWFS item = layerSelected as LayerItemWFS;

                    if (item.Operations.Count > 0)
                    {
                        // The operations are printed on one line, each one followed by a space.
                        sb.Append("Supported operations: ");
                        foreach (string op in item.Operations)
                        {
                            sb.Append(op + " ");
                        }
                        sb.Append(Environment.NewLine);
                    }
                }

                if (layerSelected.LLBoundingBox != null)
                {
                    sb.Append(Environment.NewLine);
                    // The format is "(minX,minY;maxX,maxY)". The numbers are turned into text by
                    // string concatenation, which uses the current culture.
                    sb.Append("LL BBox: (" + layerSelected.LLBoundingBox.MinX + "," + layerSelected.LLBoundingBox.MinY + ";");
                    sb.Append(layerSelected.LLBoundingBox.MaxX + "," + layerSelected.LLBoundingBox.MaxY + ")" + Environment.NewLine);
                }

                List<BoundingBox> boundingBoxes = layerSelected.GetBoundingBoxes();
                if (boundingBoxes != null)
                {
                    sb.Append(Environment.NewLine);
                    foreach (BoundingBox box in boundingBoxes)
                    {
                        sb.Append("BBox: (" + box.MinX + "," + box.MinY + ";");
                        sb.Append(box.MaxX + "," + box.MaxY + ") crs = " + box.CRS.GetSRS() + Environment.NewLine);
                    }
                }

                // Only the table's keys are printed, one per line; the bool values are not used
                // here.
                Dictionary<string, bool> srsTable = layerSelected.GetSrsTable();
                if (srsTable != null && srsTable.Count > 0)
                {
                    sb.Append(Environment.NewLine);
                    sb.Append("Supported SRS: " + Environment.NewLine);
                    if (srsTable != null)
                    {
                        foreach (string srs in srsTable.Keys)
                        {
                            sb.Append(srs + Environment.NewLine);
                        }
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Loads the OGC service list from ogcServicesFilename and creates its directory if needed.
        /// With no user file yet, it first loads defaultServicesFilename if that exists, then
        /// saves, so the user file exists afterwards even when the list is empty. Any exception is
        /// shown in the status bar, with its message as tooltip, and logged rather than thrown.
        /// </summary>
        public void InitOgcServices()
        {
            try
            {
                string path = Path.GetDirectoryName(ogcServicesFilename);
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                if (File.Exists(ogcServicesFilename))
                {
                    this.ogcServicesManager1.LoadFromFile(ogcServicesFilename, false);
                }
                else
                {
                    if (File.Exists(defaultServicesFilename))
                    {
                        this.ogcServicesManager1.LoadFromFile(defaultServicesFilename, false);
                    }
                    this.ogcServicesManager1.SaveToFile(ogcServicesFilename);
                }
            }
            catch (Exception ex)
            {
                this.toolStripStatusLabel1.Text = "Unable to open OGC services list.";
                this.toolStripStatusLabel1.ToolTipText = ex.Message;
                MessagesLog.Add(ex);
            }
        }

        /// <summary>
        /// Rebuilds the WMTS dimensions grid for the selected layer, then regenerates the preview.
        /// The rows are cleared before the early returns, so a selection that is not WMTS, or a
        /// layer without dimensions, leaves the grid empty and the preview unchanged.
        /// </summary>
        private void comboBoxMatrixSet_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Called off the UI thread, the handler queues itself on the UI thread with this as
            // sender and returns at once.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(comboBoxMatrixSet_SelectedIndexChanged),
                    this, e);
                return;
            }

            this.dataGridViewWMTSDimensions.Rows.Clear();

            System.Windows.Forms.TreeNode node = treeViewOGCCapabilities1.SelectedNode;
            if (node == null) return;
            LayerItemWMTS item = node.Tag as LayerItemWMTS;
            if (item == null) return;
            if (item.Dimensions == null) return;

            foreach (string key in item.Dimensions.Keys)
            {
                // Each dimension key gets a row whose second cell is a combo box. Its items are
                // the values allowed for that key, and the first one is preselected.
                int index = this.dataGridViewWMTSDimensions.Rows.Add(key, null);
                ((DataGridViewComboBoxCell)this.dataGridViewWMTSDimensions.Rows[index].Cells[1]).Items.
                    AddRange(item.Dimensions[key].ToArray());
                ((DataGridViewComboBoxCell)this.dataGridViewWMTSDimensions.Rows[index].Cells[1]).Value =
                    ((DataGridViewComboBoxCell)this.dataGridViewWMTSDimensions.Rows[index].Cells[1]).Items[0];
            }

            GeneratePreviewFromOGC();
        }

        /// <summary>
        /// Regenerates the preview whenever a dimension value changes, moving to the UI thread
        /// first when needed.
        /// </summary>
        private void dataGridViewWMTSDimensions_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DataGridViewCellEventHandler(dataGridViewWMTSDimensions_CellValueChanged),
                    this, e);
                return;
            }

            GeneratePreviewFromOGC();
        }

        /// <summary>
        /// Fills the parameters box with a WCS RangeSubset template: field contents, nearest
        /// interpolation, keys 1, 2 and 3 of the Band axis. It then runs control_Changed as if the
        /// user had edited it.
        /// </summary>
        private void buttonWCSBandsTemplate_Click(object sender, EventArgs e)
        {
            this.textBoxParameters.Text = "RangeSubset=contents:nearest[Band[1,2,3]]";
            control_Changed(this, e);
        }

        private void multiMapPreview_MapProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new System.ComponentModel.ProgressChangedEventHandler(multiMapPreview_MapProgressChanged),
                    this, e);
                return;
            }

            // Progress is scaled to the bar's Maximum. Example: with Maximum 100, a value of 40
            // shows the bar, and 100 hides it.
            int newProgess = multiMapPreview.GetProgress(progressBarPreview.Maximum);
            progressBarPreview.Value = newProgess;
            progressBarPreview.Visible = (newProgess < progressBarPreview.Maximum);
        }

        /// <summary>
        /// Resets the progress bar, then fits the preview to the features when the first layer
        /// holds feature data. Only Layers[0] is looked at, so another data type or an empty layer
        /// leaves the extent as it is.
        /// </summary>
        private void multiMapPreview_MapDone(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(multiMapPreview_MapDone),
                    this, e);
                return;
            }

            progressBarPreview.Value = 0;
            progressBarPreview.Visible = false;
            if (multiMapPreview.Layers[0].Data is DataFeatures &&
                multiMapPreview.Layers[0].Handler.Data.HasData())
            {
                BoundingBox box = FeatureAnalysis.GetBoundingBox(((DataFeatures)multiMapPreview.Layers[0].Handler.Data).Features);
                // With no computable extent, the whole world in EPSG:4326 is used. Both this
                // fallback and the zero-size case skip writing the box back to the layer data.
                if (box == null)
                {
                    box = new BoundingBox(-180, -90, 180, 90, "EPSG:4326");
                }
                else if (box.Width == 0 || box.Height == 0)
                {
                    // A box with zero width or zero height, for example a single point, goes
                    // through Expand(1) before it is used.
                    box.Expand(1);
                }
                else
                {
                    if (multiMapPreview.Layers[0].Data != null)
                    {
                        multiMapPreview.Layers[0].Data.BBox = box.Clone() as BoundingBox;
                    }
                }

                // The source's BBox is set only when the handler is an IFileReader and has a
                // source.
                if (multiMapPreview.Layers[0].Handler.Source != null && multiMapPreview.Layers[0].Handler is IFileReader)
                {
                    multiMapPreview.Layers[0].Handler.Source.BBox = box.Clone() as BoundingBox;
                }

                // The box is adjusted to the preview's pixel width and height. It is assigned only
                // when it differs from the current preview BBox.
                box.Adjust(multiMapPreview.Width, multiMapPreview.Height);
                if (multiMapPreview.BBox != box)
                {
                    multiMapPreview.BBox = box;
                }
            }
        }
    }
}
