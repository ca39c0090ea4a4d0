/*
 * Turns the dialog's current selection into a GeoObject layer that is ready to add to a map, and
 * drives the OGC preview. GetGeoObjFromOGCSelection reads the selected capabilities tree node. It
 * builds a WMS, WMTS, WCS or WFS source and handler from the capabilities' request endpoints and
 * the dialog's combo boxes, grids and check boxes. GetGeoObjFromWebServiceSelection and
 * GetGeoObjFromSelectedFile instead take layer zero of multiMapPreview as their input.
 * GeneratePreviewFromOGC calls the OGC builder, puts the result into multiMapPreview with
 * preview-only limits and enables the add buttons, so the other builders read whatever the preview
 * currently holds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DraneVio;
using DraneVio.Windows.Forms;
using DraneVio.Drawing;
using DraneVio.Data;
using DraneVio.Content;
using DraneVio.Content.Yahoo.Maps;
using DraneVio.Content.Microsoft.VirtualEarth;
using DraneVio.Content.OGC;
using DraneVio.Content.OGC.Capabilities;
using DraneVio.Content.OGC.GML;
using DraneVio.Content.OGC.WMS;
using DraneVio.Content.OGC.WCS;
using DraneVio.Content.OGC.WFS;
using DraneVio.Content.OGC.WMTS;
using DraneVio.Content.Features;
using DraneVio.Content.GoogleEarth;
using DraneVio.Content.OpenStreet;
using DraneVio.Content.MapInfo;
using DraneVio.Content.Autodesk;
using DraneVio.Content.ESRI;
using Gaia.ExtenderHelper;

namespace Gaia
{
	public partial class FormAddLayer : System.Windows.Forms.Form
	{
        /// <summary>
        /// Gets <see cref="GeoObject"/> from <see cref="OGCCapabilities"/> selected layer
        /// </summary>
        GeoObject GetGeoObjFromOGCSelection()
        {
            // source selected
            System.Windows.Forms.TreeNode node = this.treeViewOGCCapabilities1.SelectedNode;
            // Without a selected node there is nothing to build; null tells callers such as
            // GeneratePreviewFromOGC that no layer is available.
            if (node == null) return null;
            DataOGCCapabilities cap = treeViewOGCCapabilities1.Handler.Data as DataOGCCapabilities;
            // The capabilities document loaded by the tree's handler supplies the request
            // endpoints and the version used by every branch below.
            if (cap == null) return null;
            LayerItem item = node.Tag as LayerItem;
            // A layer item without a name cannot be named in a request, so null is returned before
            // any source is built.
            if (item.Name == null || item.Name.Length <= 0) return null;

            // Each branch fills src, h and addr, and only the WFS branch sets a renderer. h is
            // assigned only after addr was found, so the null check after the branches also
            // guarantees addr is non-null before new Uri(addr).
            IRenderer renderer = null;
            HandlerObject h = null;
            SourceWeb src = null;
            string addr = null;
            if (item is LayerItemWMS)
            {
                LayerItemWMS wmsItem = item as LayerItemWMS;
                src = new SourceWMS();
                // Looks up GetMap first and falls back to a request named Map. The address is that
                // request's HTTP GET online resource.
                RequestItem r = cap.RequestItems.Find("GetMap");
                if (r == null) r = cap.RequestItems.Find("Map");
                if (r != null)
                    addr = r.GetDCPOnlineResource("HTTP", "GET");

                // A missing endpoint only logs a message. src exists but h stays null, so the
                // method ends by returning null.
                if (addr == null) // caused by wrong GetCapabilities / GetMap information
                    MessagesLog.Add("Error in service capabilities (check 'GetMap' query and online resource specifications).");
                else
                {
                    // An empty style name is sent when no MapStyle is selected in the combo box.
                    string mapStyle = "";
                    MapStyle style = this.comboBoxMapStyle.SelectedItem as MapStyle;
                    if (style != null)
                        mapStyle = style.Name;

                    // wms supports a single bbox (checks sizes)
                    List<BoundingBox> boxes = wmsItem.GetBoundingBoxes();
                    // The first listed bounding box wins; with no list, the layer's lat/long box
                    // is used. The source receives a Clone rather than the capabilities object
                    // itself.
                    if (boxes != null)
                        src.BBox = boxes[0].Clone() as BoundingBox;
                    else
                        src.BBox = wmsItem.LLBoundingBox.Clone() as BoundingBox;
                    // After this assignment the capabilities item and the source refer to the same
                    // box instance.
                    item.BBox = src.BBox; // for next layer preview definition

                    (src as SourceWMS).Layers.Add(new WMSLayerType(wmsItem.Name, mapStyle));
                    (src as SourceWMS).Format = this.comboBoxImageMapFormat.Text;
                    (src as SourceWMS).Version = cap.Version;
                    (src as SourceWMS).QueryAnnex = this.textBoxParameters.Text;

                    // The handler wraps the fully configured source; Synchronous, Address and
                    // Credentials are set on it in the shared tail.
                    h = new HandlerWMS((src as SourceWMS));
                }
            }
            else // WMTS/WCS/WFS
            {  // define like that because of requeststyle property
                // WMTS needs a tile matrix set chosen in comboBoxMatrixSet; with no selection, no
                // layer is built.
                if (item is LayerItemWMTS)
                {
                    if (this.comboBoxMatrixSet.SelectedIndex < 0)
                        return null;

                    LayerItemWMTS wmtsItem = item as LayerItemWMTS;
                    src = new SourceWMTS();
                    RequestItem r = cap.RequestItems.Find("GetTile");
                    if (r != null)
                    {
                        // RESTful GET is preferred. If no RESTful endpoint is listed,
                        // RequestMethod becomes plain GET and the KVP endpoint is tried.
                        // RequestMethod is set before that lookup, so it stays GET even if addr
                        // remains null.
                        addr = r.GetDCPOnlineResource("HTTP", "Get/RESTful");
                        if (addr == null)
                        {
                            (src as SourceWMTS).RequestMethod = "GET";
                            addr = r.GetDCPOnlineResource("HTTP", "Get/KVP");
                        }
                        else
                            (src as SourceWMTS).RequestMethod = "GET/RESTful";
                    }

                    if (addr == null) // caused by wrong GetCapabilities / GetMap information
                        MessagesLog.Add("Error in service capabilities (check 'GetMap' query and online resource specifications).");
                    else
                    {
                        // wmts supports a single bbox (checks boundingboxes or llboundingbox)
                        List<BoundingBox> boxes = wmtsItem.GetBoundingBoxes();
                        // Three-level fallback: first listed box, then the lat/long box, then the
                        // whole world in EPSG:4326 (-180,-90 to 180,90).
                        if (boxes != null)
                            src.BBox = boxes[0].Clone() as BoundingBox;
                        else if (wmtsItem.LLBoundingBox != null)
                            src.BBox = wmtsItem.LLBoundingBox.Clone() as BoundingBox;
                        else
                            src.BBox = new BoundingBox(-180, -90, 180, 90, "EPSG:4326");

                        item.BBox = src.BBox; // for next layer preview definition

                        (src as SourceWMTS).LayerName = wmtsItem.Name;
                        // The matrix set is looked up by the combo's text, while the limits on the
                        // next line use its SelectedIndex into TileMatrixSetLinkList. The combo
                        // items are therefore expected to follow the order of that link list.
                        if (wmtsItem.TileMatrixSetList.ContainsKey(comboBoxMatrixSet.Text))
                            (src as SourceWMTS).TileMatrixSet = wmtsItem.TileMatrixSetList[comboBoxMatrixSet.Text];
                        (src as SourceWMTS).SetTileMatrixSetLimits(wmtsItem.TileMatrixSetLinkList[this.comboBoxMatrixSet.SelectedIndex].TileMatrixSetLimits);

                        if (this.comboBoxMapStyle.SelectedItem is MapStyle)
                            (src as SourceWMTS).Style = (this.comboBoxMapStyle.SelectedItem as MapStyle).Name;

                        // With no selected format, the first combo item is used. The items must be
                        // FileFormat objects because of the cast, and the source gets a new
                        // FileFormat built from the chosen one.
                        object format = this.comboBoxImageMapFormat.SelectedItem;
                        if (format == null && this.comboBoxImageMapFormat.Items.Count > 0)
                            format = this.comboBoxImageMapFormat.Items[0];
                        if (format != null)
                            (src as SourceWMTS).Format = new FileFormat((FileFormat)format);
                        (src as SourceWMTS).MimeType = wmtsItem.Formats[0].Mime;
                        (src as SourceWMTS).Version = cap.Version;

                        // The dimension list is reset and then rebuilt from the grid, so values
                        // from an earlier build do not accumulate.
                        if ((src as SourceWMTS).Dimensions == null)
                            (src as SourceWMTS).Dimensions = new List<WMSDimensionType>();
                        else
                            (src as SourceWMTS).Dimensions.Clear();
                        foreach (DataGridViewRow dr in this.dataGridViewWMTSDimensions.Rows)
                        {
                            // Column 0 of each row gives the dimension name and column 1 its
                            // value. Both cells must hold non-null values, and an empty grid
                            // yields an empty list.
                            WMSDimensionType dim = new WMSDimensionType(dr.Cells[0].Value.ToString(), dr.Cells[1].Value.ToString());
                            (src as SourceWMTS).Dimensions.Add(dim);
                        }

                        // handler
                        int maxTilesDownload = (int)this.numericUpDownMaxNumberOfTiles.Value;
                        // Tile downloads are capped by the numeric box; the same LRU strategy and
                        // 0.1f argument are passed to the web-service tile handlers below.
                        h = new HandlerWMTS((src as SourceWMTS), maxTilesDownload, DynamicCacheExpiryStrategy.LRU, 0.1f);
                    }
                }
                else // WCS/WFS
                {
                    if (item is LayerItemWCS)
                    {
                        LayerItemWCS wcsItem = item as LayerItemWCS;
                        src = new DraneVio.Content.OGC.WCS.SourceWCS();
                        // Coverages are fetched through the GetCoverage request's HTTP GET online
                        // resource.
                        RequestItem r = cap.RequestItems.Find("GetCoverage");
                        if (r != null)
                            addr = r.GetDCPOnlineResource("HTTP", "GET");

                        if (addr == null) // caused by wrong GetCapabilities / GetMap information
                            MessagesLog.Add("Error in service capabilities (check 'GetCoverage' query and online resource specifications).");
                        else
                        {
                            (src as SourceWCS).Coverages.Add(wcsItem.Name);
                            (src as SourceWCS).Format = this.comboBoxImageMapFormat.Text;
                            (src as SourceWCS).Version = cap.Version;
                            (src as SourceWCS).QueryAnnex = this.textBoxParameters.Text;
                            (src as SourceWCS).CoverageDescription = wcsItem.CoverageDescription;
                            // The first supported CRS of the coverage description becomes the
                            // request CRS; without a description, CRS is left unassigned here.
                            if (wcsItem.CoverageDescription != null && wcsItem.CoverageDescription.SupportedCRS.Count > 0)
                                (src as SourceWCS).CRS = wcsItem.CoverageDescription.SupportedCRS[0];

                            // With a spatial domain, the first box whose CRS equals the chosen CRS
                            // is cloned. If none matches, src.BBox is not assigned in this branch.
                            // The lat/long box is used only when the description or its box list
                            // is missing.
                            if (wcsItem.CoverageDescription != null &&
                                wcsItem.CoverageDescription.SpatialDomain.BoundingBoxes != null)
                            {
                                foreach (BoundingBox box in wcsItem.CoverageDescription.SpatialDomain.BoundingBoxes)
                                {
                                    if (box.CRS == (src as SourceWCS).CRS)
                                    {
                                        src.BBox = box.Clone() as BoundingBox;
                                        break;
                                    }
                                }
                            }
                            else
                                src.BBox = wcsItem.LLBoundingBox.Clone() as BoundingBox;
                            
                            // If no box matched above, the item receives whatever BBox the new
                            // SourceWCS already holds.
                            item.BBox = src.BBox; // for next layer preview definition

                            h = new HandlerWCS((src as SourceWCS));
                        }
                    }
                    else
                        if (item is LayerItemWFS)
                        {
                            LayerItemWFS wfsItem = item as LayerItemWFS;
                            src = new SourceWFS();
                            // POST is preferred for GetFeature, with GET as the fallback; the r !=
                            // null guard avoids a second lookup on a missing request.
                            RequestItem r = cap.RequestItems.Find("GetFeature");
                            if (r != null)
                                addr = r.GetDCPOnlineResource("HTTP", "POST");
                            if (addr == null && r != null)
                                addr = r.GetDCPOnlineResource("HTTP", "GET");

                            if (addr == null) // caused by wrong GetCapabilities / GetMap information
                                MessagesLog.Add("Error in service capabilities (check 'GetFeature' query and online resource specifications).");
                            else
                            {
                                // check for transactional resources
                                r = (this.treeViewOGCCapabilities1.Handler.Data as DataOGCCapabilities).RequestItems.Find("Transaction");
                                // A Transaction request with an HTTP POST address gives the source
                                // a separate transactions URI; otherwise AddressTransactions is
                                // left unset.
                                if (r != null)
                                {
                                    string txAddress = r.GetDCPOnlineResource("HTTP", "POST");
                                    if (!string.IsNullOrEmpty(txAddress))
                                        (src as SourceWFS).AddressTransactions = new Uri(txAddress);
                                }

                                // wfs supports a single bbox (checks sizes)
                                List<BoundingBox> boxes = wfsItem.GetBoundingBoxes();
                                // Same three-level box fallback as WMTS: first listed box,
                                // lat/long box, then the whole world in EPSG:4326.
                                if (boxes != null)
                                    src.BBox = boxes[0].Clone() as BoundingBox;
                                else if (wfsItem.LLBoundingBox != null)
                                    src.BBox = wfsItem.LLBoundingBox.Clone() as BoundingBox;
                                else
                                    src.BBox = new BoundingBox(-180, -90, 180, 90, "EPSG:4326");
                                
                                item.BBox = src.BBox; // for next layer preview definition

                                (src as SourceWFS).Layers.Add(new WFSLayerType(wfsItem.Name));
                                (src as SourceWFS).Format = (GmlVersions)this.comboBoxGMLVersion.SelectedItem;
                                (src as SourceWFS).Version = cap.Version;
                                (src as SourceWFS).QueryAnnex = this.textBoxParameters.Text;
                                (src as SourceWFS).Namespaces = wfsItem.Namespace;

                                (src as SourceWFS).UseBoundingBoxFilter = false;
                                // The filter is used only when its check box is ticked and preview
                                // layer zero is a WFS feature layer. That is the layer
                                // GeneratePreviewFromOGC loaded for this selection, so its first
                                // feature supplies the geometry property name.
                                if (checkBoxWFSUseBoundingBoxFilter.Checked && this.multiMapPreview.Layers.Count > 0 &&
                                    this.multiMapPreview.Layers[0].Handler is HandlerWFS &&
                                    this.multiMapPreview.Layers[0].Data is DataFeatures)
                                {
                                    // last layer
                                    DataFeatures features = this.multiMapPreview.Layers[0].Data as DataFeatures;
                                    if (features.Features != null && features.HasData())
                                    {
                                        Item f = FeatureAnalysis.GetGeometry(features.Features[0] as ItemMember);
                                        // The loop climbs from a GML-namespace element to its
                                        // ItemMember parent while that parent has a parent of its
                                        // own. FilterProperty then gets the enclosing member's
                                        // name instead of the inner GML element's name.
                                        if (f != null)
                                        {
                                            // up a step
                                            while (f.NamespaceURI == "http://www.opengis.net/gml" && f.Parent is ItemMember && f.Parent.Parent != null)
                                                f = f.Parent;

                                            (src as SourceWFS).FilterProperty = f.Name;

                                            (src as SourceWFS).UseBoundingBoxFilter = true;
                                            // The spatial operator is copied only when one is
                                            // selected; otherwise the SourceWFS value is left as
                                            // constructed.
                                            if (this.comboBoxSpatialOp.SelectedItem != null)
                                                (src as SourceWFS).BoundingBoxSpatialOperator = (DraneVio.Content.OGC.Filters.SpatialOperators)this.comboBoxSpatialOp.SelectedItem;
                                        }
                                    }
                                }

                                // Without the check box, MaxFeatures is not set here, so the
                                // source's own value applies.
                                if (checkBoxWFSMaxFeatures.Checked)
                                    (src as SourceWFS).MaxFeatures = (int)this.numericUpDownWFSMaxFeatures.Value;

                                // UseSchema and ReverseXYCoordinateParsing are handler settings,
                                // so they are applied after construction. Features get a random
                                // simple renderer because WFS carries no styling.
                                h = new HandlerWFS((src as SourceWFS));

                                (h as HandlerWFS).UseSchema = this.checkBoxGMLValidatingParser.Checked;
                                (h as HandlerWFS).ReverseXYCoordinateParsing = this.checkBoxReverseGmlXY.Checked;

                                // wfs don't have render parameters
                                renderer = CreateRandomSimpleRenderer();
                            }
                        }
                }
            }

            // Covers unmatched item types and any branch that found no endpoint.
            if (src == null || h == null) return null;

            // add source credentials and creates new geo obj
            src.Address = new Uri(addr);
            // Credentials are taken from the capabilities source, so layer requests use the same
            // credentials as the capabilities request.
            src.Credentials = (this.treeViewOGCCapabilities1.Handler.Source as SourceWeb).Credentials;
            // The handler is put into non-synchronous mode before the GeoObject wraps it.
            h.Synchronous = false;
            GeoObject geo = new GeoObject(h);
            geo.Renderer = renderer;
            // The capabilities item is kept in Tag so the layer can be traced back to its tree
            // entry.
            geo.Tag = item; // references capabilities item
            // An empty or missing title falls back to the layer name.
            if (item.Title == null || item.Title.Length == 0)
                geo.Title = item.Name;
            else
                geo.Title = item.Title;
            geo.Visible = true;

            // attribute
            if (string.IsNullOrEmpty(item.Abstract))
            {
                // With no abstract, the selected service's info comments are used, or null when no
                // service is selected.
                if (this.ogcServicesManager1.SelectedService == null)
                    geo.Comments = null; // don't know service url
                else
                    geo.Comments = this.ogcServicesManager1.SelectedService.Info.Comments;
            }
            else
                geo.Comments = item.Abstract;

            return geo;
        }

        /// <summary>
        /// Gets <see cref="GeoObject"/> from <see cref="WebServices"/> selection.
        /// </summary>
        GeoObject GetGeoObjFromWebServiceSelection()
        {
            // source selected
            if (this.multiMapPreview.Layers.Count <= 0) return null;

            // Only the handler type of preview layer zero decides the branch. Each branch builds a
            // fresh source and handler, copying just the style or address, so the preview's own
            // handler is not handed out.
            if (this.multiMapPreview.Layers[0].Handler is HandlerYahooMaps)
            {
                SourceYahooMaps src = new SourceYahooMaps();
                src.MapStyle = ((this.multiMapPreview.Layers[0].Handler.Source as SourceYahooMaps).MapStyle);

                int maxTilesDownload = (int)this.numericUpDownMaxNumberOfTiles.Value;
                // The tile cap comes from the same numeric box as WMTS, with identical cache
                // arguments.
                HandlerYahooMaps h = new HandlerYahooMaps(src, maxTilesDownload, DynamicCacheExpiryStrategy.LRU, 0.1f);
                h.Synchronous = false;
                GeoObject g = new GeoObject(h);
                g.Title = "Yahoo! Maps";
                g.Comments = "Yahoo! base map (" + src.MapStyle + ")";
                return g;
            }
            else
                if (this.multiMapPreview.Layers[0].Handler is HandlerVirtualEarth)
                {
                    SourceVirtualEarth src = new SourceVirtualEarth();
                    src.MapStyle = ((this.multiMapPreview.Layers[0].Handler.Source as SourceVirtualEarth).MapStyle);
                    
                    int maxTilesDownload = (int)this.numericUpDownMaxNumberOfTiles.Value;
                    // Same construction as the branch above, copying only MapStyle from the
                    // preview source.
                    HandlerVirtualEarth h = new HandlerVirtualEarth(src, maxTilesDownload, DynamicCacheExpiryStrategy.LRU, 0.1f);
                    h.Synchronous = false;
                    GeoObject g = new GeoObject(h);
                    g.Title = "Bing Maps\n(Microsoft Virtual Earth)";
                    g.Comments = "Microsoft Bing Maps (" + src.MapStyle + ")";
                    return g;
                }
                else
                    if (this.multiMapPreview.Layers[0].Handler is HandlerOpenStreet)
                    {
                        SourceOpenStreet src = new SourceOpenStreet();
                        src.Address = (this.multiMapPreview.Layers[0].Handler.Source as SourceOpenStreet).Address;
                        
                        int maxTilesDownload = (int)this.numericUpDownMaxNumberOfTiles.Value;
                        // For these tiles the address, rather than a style, is copied from the
                        // preview source and appears in the title and comments.
                        HandlerOpenStreet h = new HandlerOpenStreet(src, maxTilesDownload, DynamicCacheExpiryStrategy.LRU, 0.1f);
                        h.Synchronous = false;
                        GeoObject g = new GeoObject(h);
                        g.Title = "OpenStreetMap" + Environment.NewLine + src.Address;
                        g.Comments = "OpenStreet Tiles (" + src.Address + ")";
                        return g;
                    }

            // Any other preview handler type yields no layer.
            return null;
        }

        /// <summary>
        /// Gets from the selected file reader a single new <see cref="GeoObject"/>
        /// </summary>
        /// <returns>Null if none.</returns>
        GeoObject GetGeoObjFromSelectedFile()
        {
            if (this.multiMapPreview.Layers.Count <= 0) return null;

            // Only handlers that implement IFileReader count as a file selection.
            IFileReader reader = multiMapPreview.Layers[0].Handler as IFileReader;
            if (reader != null)
            {
                GeoObject geo = this.multiMapPreview.Layers[0];
                // The preview's own GeoObject is removed and returned, so already loaded data
                // moves to the caller without a reload. It is no longer layer zero of the preview
                // afterwards.
                this.multiMapPreview.RemoveLayer(geo);

                // update user defined renderer
                if (geo.Renderer == null || object.ReferenceEquals(FormAddLayer.featuresPreviewRenderer, geo.Renderer))
                    geo.Renderer = CreateRandomSimpleRenderer();

                // Before returning, a null renderer or the shared static featuresPreviewRenderer
                // has been replaced with a random one, so the added layer never keeps the preview
                // instance; a renderer set any other way is kept.
                return geo;
            }

            return null;
        }
        
        /// <summary>
        /// Creates a simple renderer.
        /// </summary>
        internal static IRenderer CreateSimpleRenderer()
        {
            // Fixed scheme: black-outlined light blue points, 2-pixel red lines and black-outlined
            // yellow polygons.
            RendererSimple rs = new RendererSimple();
            rs.SymbolPoints.PenColor = Color.Black;
            rs.SymbolPoints.BrushColor = Color.LightBlue;
            rs.SymbolLines.PenColor = Color.Red;
            rs.SymbolLines.PenWidth = 2f;
            rs.SymbolPolygons.PenColor = Color.Black;
            rs.SymbolPolygons.BrushColor = Color.Yellow;
            return rs;
        }

        /// <summary>
        /// Creates a random simple renderer.
        /// </summary>
        internal static IRenderer CreateRandomSimpleRenderer()
        {
            RendererSimple rs = new RendererSimple();
            rs.SymbolPoints.PenColor = Color.Black;
            // Each call draws three independent values from the shared rand field, for point fill,
            // line pen and polygon fill. Outlines stay black and line width keeps its default.
            rs.SymbolPoints.BrushColor = Color.FromArgb(rand.Next(16777215));
            rs.SymbolLines.PenColor = Color.FromArgb(rand.Next(16777215));
            rs.SymbolPolygons.PenColor = Color.Black;
            rs.SymbolPolygons.BrushColor = Color.FromArgb(rand.Next(16777215));
            return rs;
        }
        
        private void GeneratePreviewFromOGC()
		{
            // When either flag is set, nothing happens: the preview, status text and buttons are
            // left as they are.
            if (this.disablePreview || this.disableUpdate) return;

            // The description is refreshed before building, so it updates even when no layer can
            // be built.
            this.textBoxSelectedLayerInfo.Text = GetSelectedLayerDescription();

            GeoObject geo = GetGeoObjFromOGCSelection();

            // remove others
            GeoObjectList list = this.multiMapPreview.Layers;
            // Old preview layers are dropped, and data held by their handlers is cleared. Handlers
            // without data are skipped.
            this.multiMapPreview.ClearLayers();
            foreach (GeoObject g in list)
                if (g.Handler.Data != null) // not for file streams (these reuse at least data...)
                    g.Handler.Data.ClearData();

            // With no buildable layer, the status text is cleared and the add buttons keep their
            // current state.
            if (geo == null)
            {
                toolStripStatusLabel1.Text = "";
                toolStripStatusLabel1.ToolTipText = "";
                return;
            }

            // The preview zooms to the source box only if it has positive width and height;
            // otherwise the shared default box is used.
            if (geo.Handler.Source.BBox != null && geo.Handler.Source.BBox.Width > 0 && geo.Handler.Source.BBox.Height > 0)
                multiMapPreview.BBox = geo.Handler.Source.BBox.Clone() as BoundingBox;
            else
                multiMapPreview.BBox = FormAddLayer.defaultPreviewBBox;

            // For WCS versions other than 1.0.0, a missing coverage description stops here after
            // the bounding box was set, so no layer is added and the preview stays empty.
            if (geo.Handler.Source is SourceWCS) // also needs Describe Coverage
                if ((geo.Handler.Source as SourceWCS).Version != "1.0.0" &&
                    (geo.Handler.Source as SourceWCS).CoverageDescription == null)
                    return;

            if (geo.Handler.Source is SourceWFS)
            { // check for transactional resources
                // Here the transaction address comes from the HTTP GET resource, and any exception
                // during the lookup is ignored so the preview still proceeds.
                try
                {
                    RequestItem r = (this.treeViewOGCCapabilities1.Handler.Data as DataOGCCapabilities).RequestItems.Find("Transaction");
                    if (r != null)
                    {
                        string txAddress = r.GetDCPOnlineResource("HTTP", "GET");
                        if (!string.IsNullOrEmpty(txAddress))
                            (geo.Handler.Source as SourceWFS).AddressTransactions = new Uri(txAddress);
                    }
                }
                catch { }
                // bad performance with getfeature
                (geo.Handler.Source as SourceWFS).MaxFeatures = 15;

                (geo.Handler.Source as SourceWFS).UseBoundingBoxFilter = false;
                // Preview-only settings: at most 15 features, no bounding box filter, and the
                // shared preview renderer. GetGeoObjFromSelectedFile recognises this renderer by
                // reference.
                geo.Renderer = FormAddLayer.featuresPreviewRenderer;
            }

            // The capabilities source's RequestMethod preference is applied only if the GetTile
            // request lists a GET resource of that kind. Otherwise the method chosen by
            // GetGeoObjFromOGCSelection stays.
            if (geo.Handler.Source is SourceWMTS)
            {
                string method;
                bool hasRestful = false;
                bool hasKVP = false;

                RequestItem wmtsRequestItem = (this.treeViewOGCCapabilities1.Handler.Data as DataOGCCapabilities).RequestItems.Find("GetTile");
                if (wmtsRequestItem != null)
                {
                    // Each GET resource is classified by its method string, either RESTful or KVP;
                    // other values are ignored.
                    List<DCPResource> resources = wmtsRequestItem.GetDCPResources("HTTP", "GET");
                    foreach (DCPResource resource in resources)
                    {
                        if (resource.method == "RESTful")
                            hasRestful = true;
                        else if (resource.method == "KVP")
                            hasKVP = true;
                    }
                    
                    method = (this.treeViewOGCCapabilities1.Handler.Source as SourceOGCCapabilities).RequestMethod;
                    if (method == "RESTful")
                    {
                        if (hasRestful)
                            (geo.Handler.Source as SourceWMTS).RequestMethod = "GET/RESTful";
                    }
                    else if (method == "KVP")
                    {
                        if (hasKVP)
                            (geo.Handler.Source as SourceWMTS).RequestMethod = "GET";
                    }
                    
                    TreeNode node = treeViewOGCCapabilities1.SelectedNode;
                    // Any early return from here on skips AddLayer, so the preview stays empty.
                    if (node == null) return;
                    // The matrix set is looked up by combo text. Without a matching key the method
                    // returns before the set, limits and dimensions are applied.
                    LayerItemWMTS wmtsItem = node.Tag as LayerItemWMTS;

                    // fix tile matrix set (http request)
                    if (!wmtsItem.TileMatrixSetList.ContainsKey(comboBoxMatrixSet.Text)) return;
                    (geo.Handler.Source as SourceWMTS).TileMatrixSet = wmtsItem.TileMatrixSetList[this.comboBoxMatrixSet.Text];

                    // match
                    if (wmtsItem.TileMatrixSetLinkList != null &&
                        wmtsItem.TileMatrixSetLinkList.Count > this.comboBoxMatrixSet.SelectedIndex)
                        (geo.Handler.Source as SourceWMTS).SetTileMatrixSetLimits(
                            wmtsItem.TileMatrixSetLinkList[this.comboBoxMatrixSet.SelectedIndex].TileMatrixSetLimits);

                    // dimensions
                    if ((geo.Handler.Source as SourceWMTS).Dimensions == null)
                        (geo.Handler.Source as SourceWMTS).Dimensions = new List<WMSDimensionType>();
                    else
                        (geo.Handler.Source as SourceWMTS).Dimensions.Clear();
                    // Dimensions are rebuilt from the grid exactly as in
                    // GetGeoObjFromOGCSelection, so each row needs non-null name and value cells.
                    foreach (DataGridViewRow dr in this.dataGridViewWMTSDimensions.Rows)
                    {
                        WMSDimensionType dim = new WMSDimensionType(dr.Cells[0].Value.ToString(), dr.Cells[1].Value.ToString());
                        (geo.Handler.Source as SourceWMTS).Dimensions.Add(dim);
                    }
                }
            }

            // Adding the layer and then RefreshData starts loading the preview. The add and OK
            // buttons are enabled only on this path.
            multiMapPreview.AddLayer(geo);
            multiMapPreview.RefreshData();
            buttonAddLayer.Enabled = true;
            buttonOk.Enabled = true;
            toolStripStatusLabel1.Text = "Layer ready.";
            toolStripStatusLabel1.ToolTipText = "";
		}
	}
}
