/*
 * Turns a chosen file into a previewable GeoObject and handles the form's OGC and capability
 * controls. Registered data extenders are asked for the file first; if none accepts it, a switch
 * on the file extension builds a source/handler pair for GML, Shape, MIF, DXF or KML/KMZ. The
 * result is shown alone in the preview map, with a bounding box taken from the object, then its
 * source, then a default. CreateLayerFromFile follows the same path but replaces a missing or
 * shared preview renderer with a random simple renderer. Radio-button handlers filter the OGC
 * service list by type and reload it, and other members raise AddLayer, open a capabilities
 * analyzer and dispose components.
 */
using System;
using System.Windows.Forms;

using DraneVio;
using DraneVio.Data;
using DraneVio.Content;
using DraneVio.Content.OGC;
using DraneVio.Content.OGC.GML;
using DraneVio.Content.OGC.Capabilities;
using DraneVio.Content.ESRI.Shape;
using DraneVio.Content.MapInfo.MIF;
using DraneVio.Content.Autodesk.DXF;
using DraneVio.Content.GoogleEarth.KmlKmz;
using DraneVio.Drawing;
using DraneVio.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using Gaia.ExtenderHelper;
using System.Globalization;
using System.Resources;

namespace Gaia
{
    public partial class FormAddLayer : Form
    {
        #region *** Events
        /// <summary>
        /// The accessors forward subscriptions to the addLayer delegate field, which OnAddLayer
        /// invokes.
        /// </summary>
        public event AddLayerEventHandler AddLayer
        {
            add { addLayer += value; }
            remove { addLayer -= value; }
        }
        #endregion //*************************************************** Events

        #region *** Methods
        /// <summary>
        /// Clears the preview first, so each call leaves at most one layer in it; a null object
        /// also blanks the status label and its tooltip and returns without enabling the add and OK
        /// buttons.
        /// </summary>
        private void GeneratePreviewFromGeoObject(GeoObject go)
        {
            multiMapPreview.ClearLayers();

            if (go == null)
            {
                this.toolStripStatusLabel1.Text = "";
                this.toolStripStatusLabel1.ToolTipText = "";
                return;
            }


            // A clone of the object's own box is used when present; the source box is used only
            // when both width and height are positive, so a single-point source of width 0 falls
            // through to defaultPreviewBBox, which is assigned without cloning.
            if (go.BBox != null)
            {
                multiMapPreview.BBox = go.BBox.Clone() as BoundingBox;
            }
            else if(go.Handler.Source.BBox != null && go.Handler.Source.BBox.Width>0 && go.Handler.Source.BBox.Height>0)
            {
                multiMapPreview.BBox = go.Handler.Source.BBox.Clone() as BoundingBox;
            }
            else
            {
                multiMapPreview.BBox = defaultPreviewBBox;
            }

            // The layer is added before reading starts, so data read by the handler has a preview
            // layer to go to.
            multiMapPreview.AddLayer(go);

            // Handlers that read files are started through IFileReader.ReadFile; any other handler
            // relies on the preview's RefreshData instead.
            if (go.Handler is IFileReader)
                ((IFileReader)go.Handler).ReadFile();
            else
                multiMapPreview.RefreshData();

            // Reached only for a non-null object, so these buttons stay in their previous state
            // after a null or failed preview.
            buttonAddLayer.Enabled = true;
            buttonOk.Enabled = true;
        }

        /// <summary>
        /// The selected grid row is recoloured only when its Tag equals this filename: red when the
        /// file is missing, black again when it exists.
        /// </summary>
        private void GeneratePreviewFromFile(string filename, GmlVersions gmlVer, bool reverseCoords)
        {
            GeoObject go = null;

            textBoxSelectedLayerInfo.Text = string.Empty;

            if (!File.Exists(filename))
            {
                multiMapPreview.ClearLayers();
                MessageBox.Show("File not found", "Gaia - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (dataGridViewFiles.SelectedRows.Count > 0 && (string)dataGridViewFiles.SelectedRows[0].Tag == filename)
                {
                    dataGridViewFiles.SelectedRows[0].DefaultCellStyle.ForeColor = Color.Red;
                }
                return;
            }

            if (dataGridViewFiles.SelectedRows.Count > 0 && (string)dataGridViewFiles.SelectedRows[0].Tag == filename)
            {
                dataGridViewFiles.SelectedRows[0].DefaultCellStyle.ForeColor = Color.Black;
            }

            // If neither an extender nor the extension switch yields an object, the method ends
            // without touching the preview, leaving only the info text cleared.
            go = GetPreviewGeoObjectFromFile(filename, gmlVer, reverseCoords);

            if (go != null)
            {
                // The file name becomes the title only when the handler or extender left it empty,
                // unlike CreateLayerFromFile, which always overwrites it.
                if (string.IsNullOrEmpty(go.Title))
                {
                    go.Title = Path.GetFileName(filename);
                }
                GeneratePreviewFromGeoObject(go);
                return;
            }

        }

        /// <summary>
        /// Generates the layer object.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        public static GeoObject CreateLayerFromFile(string filename) 
        {
            // Uses an undefined GML version and no coordinate reversal, so a .gml or .gml2 file
            // gets an undefined format.
            return CreateLayerFromFile(filename, GmlVersions.GML_Undefined, false);
        }

        /// <summary>
        /// Creates the layer from file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="gmlVer">The GML version.</param>
        /// <param name="reverseCoords">if set to <c>true</c> [reverse coords].</param>
        /// <returns></returns>
        public static GeoObject CreateLayerFromFile(string filename, GmlVersions gmlVer, bool reverseCoords) 
        {
            GeoObject go = GetPreviewGeoObjectFromFile(filename, gmlVer, reverseCoords); 
            if (go == null) 
            {
                return null;
            }
            // ReferenceEquals tests identity with the shared static preview renderer; MIF, DXF and
            // KML objects carry their own RendererStyledFeatures and keep it.
            if (go.Renderer == null || object.ReferenceEquals(featuresPreviewRenderer, go.Renderer)) 
            {
                go.Renderer = FormAddLayer.CreateRandomSimpleRenderer();
            }
            go.Title = Path.GetFileName(filename);
            return go;
        }

        private static GeoObject GetPreviewGeoObjectFromDataExtenderFile(string filename) 
        {
            // The first extender returning a non-null object wins, so the order of
            // _dataExtenderFiles decides between extenders that accept the same file.
            foreach (var item in _dataExtenderFiles) 
            {
                GeoObject go = item.GetPreviewGeoObjectFromFile(filename) as GeoObject;
                if (go != null) 
                {
                    // An extender's own renderer is kept; only a missing one is replaced by the
                    // shared preview renderer.
                    if (go.Renderer == null)
                    {
                        go.Renderer = featuresPreviewRenderer;
                    }
                    return go;
                }
            }
            return null;
        }

        private static GeoObject GetPreviewGeoObjectFromFile(string filename, GmlVersions gmlVer, bool reverseCoords) 
        {
            // Extenders are asked before the extension switch, so an extender can take over any
            // extension listed below.
            GeoObject go = GetPreviewGeoObjectFromDataExtenderFile(filename); 
            if (go != null) 
            {
                return go;
            }
            // Invariant lower-casing lets ".GML" or ".Shp" match the cases; any extension not
            // listed reaches default and returns null.
            string ext = Path.GetExtension(filename).ToLower(CultureInfo.InvariantCulture);
            switch (ext)
            {
                case ".gml":
                case ".gml2":
                case ".gml3":
                case ".gml3_2":
                    SourceGMLFile src = new SourceGMLFile();
                    src.FileName = filename;                    
                    // .gml3 and .gml3_2 force their versions; .gml and .gml2 take the caller's
                    // gmlVer, e.g. "roads.gml2" with GML3 selected is parsed as GML3.
                    if (ext == ".gml3")
                    {
                        src.Format = GmlVersions.GML3;
                    }
                    else if (ext == ".gml3_2")
                    {
                        src.Format = GmlVersions.GML3_2;
                    }
                    else
                    {
                        src.Format = gmlVer;
                    }

                    HandlerGMLFile hndGML = new HandlerGMLFile(src);
                    // Schema use is off, reading is asynchronous, and the axis-order flag is
                    // passed straight from the caller.
                    hndGML.UseSchema = false;
                    hndGML.Synchronous = false;
                    hndGML.ReverseXYCoordinateParsing = reverseCoords;
                    go = new GeoObject(hndGML);
                    go.Renderer = featuresPreviewRenderer;
                    break;

                case ".shp":
                // Any of the three shapefile component extensions is opened the same way, with the
                // chosen file name given to the source.
                case ".shx":
                case ".dbf":
                    SourceShapeFile srcShape = new SourceShapeFile();
                    srcShape.FileName = filename;
                    HandlerShapeFile hndShape = new HandlerShapeFile(srcShape);
                    hndShape.Synchronous = false;
                    go = new GeoObject(hndShape);
                    go.Renderer = featuresPreviewRenderer;
                    break;

                case ".mif":
                    SourceMifFile srcMif = new SourceMifFile();
                    srcMif.FileName = filename;
                    HandlerMifFile hndMif = new HandlerMifFile(srcMif);
                    hndMif.Synchronous = false;
                    go = new GeoObject(hndMif);
                    go.Renderer = new RendererStyledFeatures();
                    break;

                case ".dxf":
                    SourceDxfFile srcDxf = new SourceDxfFile();
                    srcDxf.FileName = filename;
                    HandlerDxfFile hndDxf = new HandlerDxfFile(srcDxf);
                    hndDxf.Synchronous = false;
                    go = new GeoObject(hndDxf);
                    go.Renderer = new RendererStyledFeatures();
                    break;

                case ".kml":
                case ".kmz":
                    SourceKmlKmz srcKML = new SourceKmlKmz();
                    // The KML/KMZ source takes the path through URI rather than FileName.
                    srcKML.URI = filename;
                    
                    HandlerKmlKmz hndKML = new HandlerKmlKmz(srcKML);
                    hndKML.Synchronous = false;
                    go = new GeoObject(hndKML);
                    RendererStyledFeatures render = new RendererStyledFeatures();
                    go.Renderer = render;
                    break;

                default:
                    break;
            }

            return go;
        }
        #endregion //*********************************************** Methods

        /// <summary>
        /// Raises AddLayer with this form as sender, only when at least one handler is subscribed.
        /// </summary>
        protected virtual void OnAddLayer(AddLayerEventArgs e)
        {
            if (addLayer != null) 
            {
                // call the event handler
                this.addLayer(this, e);
            }
        }

        /// <summary>
        /// CheckedChanged fires for both the button being unchecked and the one being checked; the
        /// early return means the list is reloaded once per switch, by the newly checked button.
        /// </summary>
        private void radioButtonOGCServicesAll_CheckedChanged(object sender, EventArgs e)
        {          
            if (!radioButtonOGCServicesAll.Checked) 
            {
                return;
            }
            // All four Hide flags are set before LoadFromFile, so the reload applies the new
            // filter; this button shows every service type.
            ogcServicesManager1.HideWMS = false;
            ogcServicesManager1.HideWMTS = false;
            ogcServicesManager1.HideWCS = false;
            ogcServicesManager1.HideWFS = false;
            ogcServicesManager1.LoadFromFile(ogcServicesFilename, false);
        }

        /// <summary>
        /// Same pattern as the other filter buttons, showing only WMS entries.
        /// </summary>
        private void radioButtonOGCServicesWMS_CheckedChanged(object sender, EventArgs e)
        {            
            if (!radioButtonOGCServicesWMS.Checked) 
            {
                return;
            }
            ogcServicesManager1.HideWMS = false;
            ogcServicesManager1.HideWMTS = true;
            ogcServicesManager1.HideWCS = true;
            ogcServicesManager1.HideWFS = true;
            ogcServicesManager1.LoadFromFile(ogcServicesFilename, false);
        }

        /// <summary>
        /// Same pattern, showing only WMTS entries.
        /// </summary>
        private void radioButtonOGCServicesWMTS_CheckedChanged(object sender, EventArgs e)
        {            
            if (!radioButtonOGCServicesWMTS.Checked) 
            {
                return;
            }
            ogcServicesManager1.HideWMS = true;
            ogcServicesManager1.HideWMTS = false;
            ogcServicesManager1.HideWCS = true;
            ogcServicesManager1.HideWFS = true;
            ogcServicesManager1.LoadFromFile(ogcServicesFilename, false);
        }

        /// <summary>
        /// Same pattern, showing only WCS entries.
        /// </summary>
        private void radioButtonOGCServicesWCS_CheckedChanged(object sender, EventArgs e)
        {            
            if (!radioButtonOGCServicesWCS.Checked) 
            {
                return;
            }
            ogcServicesManager1.HideWMS = true;
            ogcServicesManager1.HideWMTS = true;
            ogcServicesManager1.HideWCS = false;
            ogcServicesManager1.HideWFS = true;
            ogcServicesManager1.LoadFromFile(ogcServicesFilename, false);
        }

        /// <summary>
        /// Same pattern, showing only WFS entries.
        /// </summary>
        private void radioButtonOGCServicesWFS_CheckedChanged(object sender, EventArgs e)
        {            
            if (!radioButtonOGCServicesWFS.Checked) 
            {
                return;
            }
            ogcServicesManager1.HideWMS = true;
            ogcServicesManager1.HideWMTS = true;
            ogcServicesManager1.HideWCS = true;
            ogcServicesManager1.HideWFS = false;
            ogcServicesManager1.LoadFromFile(ogcServicesFilename, false);
        }

        /// <summary>
        /// Does nothing until the capabilities tree's handler holds data for which HasData returns
        /// true.
        /// </summary>
        private void buttonCapabilitiesAnalyzer_Click(object sender, EventArgs e)
        {
            if (treeViewOGCCapabilities1.Handler.Data == null || !(treeViewOGCCapabilities1.Handler.Data as DataOGCCapabilities).HasData()) 
            {
                return;
            }
            string logoUrl = null;
            //when not even a single OGC set has been choosen, the tree is empty so any action to it will return errors.
            if (this.treeViewOGCCapabilities1.Nodes.Count > 0 && this.treeViewOGCCapabilities1.Nodes[0] != null && (treeViewOGCCapabilities1.Handler.Data as DataOGCCapabilities).ServiceType == OGCServiceTypes.WMS  && (this.treeViewOGCCapabilities1.Nodes[0].Tag as LayerItemWMS).Logo != null) 
            {
                logoUrl = (this.treeViewOGCCapabilities1.Nodes[0].Tag as LayerItemWMS).Logo.Address;
            }
            // The analyzer receives the capabilities data, a GetCapabilities query rebuilt from
            // the handler's source, and the optional logo, and is shown modally.
            FormCapabilitiesAnalyzer frm = new FormCapabilitiesAnalyzer(treeViewOGCCapabilities1.Handler.Data as DataOGCCapabilities, QueryBuilder.BuildGetCapabilities(treeViewOGCCapabilities1.Handler.Source as SourceOGCCapabilities), logoUrl);
            frm.ShowDialog();
        }

        /// <summary>
        /// Disposes the designer component container when disposing managed resources, then lets
        /// the base form release its own.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
