/*
 * Tool window that lists what a chosen layer has at the point of the last info click. UpdateLayers
 * fills the layer combo box and SetInfoCoords keeps the clicked pixel with its coordinate
 * transform. UpdateFromSelectedLayer, also run on each change of layer, then either asks a WMS
 * layer's server for feature info or tests each feature's symbol against the pixel. SetInfoCoords
 * has to come before any search, since nothing is searched while no transform is stored. A close
 * by the user only hides the window, so the same instance is used again.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using DraneVio;
using DraneVio.Content.Features;
using DraneVio.Content.OGC.WMS;
using DraneVio.Data;
using DraneVio.Drawing;
using DraneVio.Geometries;
using DraneVio.Windows.Forms;

namespace Gaia
{
    /// <summary>
    /// Tool window with the features of a layer found at the point clicked with the info tool.
    /// </summary>
    public class FormLayersInfo : Form
    {
        private ComboBox comboBoxLayers;
        private Label labelCoords;
        private TreeViewFeatures treeViewFeatures1;
        /// <summary>
        /// Pixel position of the info click and the transform of the view it was made in; infoCt
        /// stays null until SetInfoCoords is called.
        /// </summary>
        private int infoX, infoY;
        private CoordinatesTransform infoCt;

        public FormLayersInfo()
        {
            this.comboBoxLayers = new ComboBox();
            this.labelCoords = new Label();
            this.treeViewFeatures1 = new TreeViewFeatures();
            this.comboBoxLayers.Dock = DockStyle.Top;
            this.comboBoxLayers.DropDownStyle = ComboBoxStyle.DropDownList;
            // The combo box holds the layer objects themselves and shows each one's Title.
            this.comboBoxLayers.DisplayMember = "Title";
            this.comboBoxLayers.SelectedIndexChanged += new EventHandler(this.comboBoxLayers_SelectedIndexChanged);
            this.labelCoords.Dock = DockStyle.Top;
            this.treeViewFeatures1.Dock = DockStyle.Fill;
            this.Controls.Add(this.treeViewFeatures1);
            this.Controls.Add(this.labelCoords);
            // The Fill control is added first and the Top ones after it, so the combo box, added
            // last, sits at the very top, the label under it, and the tree takes the rest.
            this.Controls.Add(this.comboBoxLayers);
            this.ClientSize = new System.Drawing.Size(300, 360);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.ShowInTaskbar = false;
            this.Text = "Layers Info";
            this.FormClosing += new FormClosingEventHandler(this.FormLayersInfo_FormClosing);
        }

        /// <summary>
        /// Lists the layers that can be inspected, keeping the selected one when it is still there.
        /// </summary>
        public void UpdateLayers(GeoObjectList layers)
        {
            object selected = this.comboBoxLayers.SelectedItem;
            this.comboBoxLayers.Items.Clear();
            foreach (GeoObject go in layers)
                this.comboBoxLayers.Items.Add(go);
            // Setting the selection raises SelectedIndexChanged, which refreshes the list; with no
            // layers there is no selection to raise it, so the tree is cleared directly.
            if (selected != null && this.comboBoxLayers.Items.Contains(selected))
                this.comboBoxLayers.SelectedItem = selected;
            else if (this.comboBoxLayers.Items.Count > 0)
                this.comboBoxLayers.SelectedIndex = 0;
            else
                this.treeViewFeatures1.Nodes.Clear();
        }

        public void SetInfoCoords(int x, int y, CoordinatesTransform ct)
        {
            this.infoX = x;
            this.infoY = y;
            this.infoCt = ct;
            // Region coordinates with four decimals and '.' as separator, so 12.5 shows as
            // "12.5000".
            this.labelCoords.Text = ct.TransformToRegionX(x).ToString("F04", CultureInfo.InvariantCulture) + ", " +
                                    ct.TransformToRegionY(y).ToString("F04", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Shows the features of the selected layer whose symbol covers the info point; a WMS layer
        /// is asked for them.
        /// </summary>
        public void UpdateFromSelectedLayer()
        {
            ItemList found = new ItemList();
            GeoObject go = this.comboBoxLayers.SelectedItem as GeoObject;
            HandlerWMS wms = go == null ? null : go.Handler as HandlerWMS;
            // A WMS layer is asked only while the window is visible, so a hidden window sends no
            // request to the server.
            if (this.infoCt != null && wms != null && this.Visible)
            {
                UpdateFromWMS(wms);
                return;
            }
            DataFeatures data = go == null ? null : go.Data as DataFeatures;
            IRendererFeatures renderer = go == null ? null : go.Renderer as IRendererFeatures;
            if (this.infoCt != null && data != null && data.Features != null && renderer != null)
            {
                // The feature collection is locked for the whole loop, so other code that locks on
                // it cannot change it midway.
                lock (data.Features)
                {
                    foreach (Item item in data.Features)
                    {
                        // A member item's geometry is looked up through FeatureAnalysis; any other
                        // item counts only when it is itself a geometry.
                        ItemGeometry geometry = item is ItemMember ? FeatureAnalysis.GetGeometry(item as ItemMember) : item as ItemGeometry;
                        ISymbol symbol = renderer.GetSymbolFromFeature(item);
                        // An item is listed only when it has both a geometry and a symbol and the
                        // symbol, drawn with the stored transform, covers the clicked pixel.
                        if (geometry != null && symbol != null && symbol.IsPointInSymbol(geometry.GeometryObject as IGeometry, this.infoCt, this.infoX, this.infoY))
                            found.Add(item);
                    }
                }
            }
            // When there is no layer, data, renderer or transform, an empty list is passed and the
            // tree shows nothing.
            this.treeViewFeatures1.SetData(found);
        }

        /// <summary>
        /// Asks the WMS layer for the feature info at the info point of the view and lists the
        /// lines of the answer, or the handler's error.
        /// </summary>
        private void UpdateFromWMS(HandlerWMS handler)
        {
            SourceWMS source = handler.Source as SourceWMS;
            BoundingBox view = this.infoCt.RegionTransform;
            // The request uses a copy of the current view box and an image size worked out from
            // its extent in pixels, so the clicked pixel means the same place to the server.
            source.BBox = view.Clone() as BoundingBox;
            source.Width = (int)Math.Round(this.infoCt.ToImageWidth(view.MaxX - view.MinX));
            source.Height = (int)Math.Round(this.infoCt.ToImageHeight(view.MaxY - view.MinY));
            source.InfoX = this.infoX;
            source.InfoY = this.infoY;
            if (source.InfoFormat == null)
                source.InfoFormat = "text/plain";
            string answer;
            bool synchronous = handler.Synchronous;
            // The call is made synchronous, so the answer can be read right after; the finally
            // block puts the handler's own setting back even when the request fails.
            handler.Synchronous = true;
            try
            {
                handler.GetFeatureInfo();
                answer = handler.GetFeatureInfoData();
            }
            catch (Exception ex)
            {
                // A failed request shows its error message in the tree in place of an answer.
                answer = ex.Message;
            }
            finally
            {
                handler.Synchronous = synchronous;
            }
            this.treeViewFeatures1.Nodes.Clear();
            // Answers are split on '\n' and each line's end trimmed, so "a\r\n\r\nb" gives the
            // nodes "a" and "b": the '\r' is removed and blank lines are skipped.
            foreach (string line in answer.Split('\n'))
                if (line.Trim().Length > 0)
                    this.treeViewFeatures1.Nodes.Add(line.TrimEnd());
        }

        private void comboBoxLayers_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateFromSelectedLayer();
        }

        private void FormLayersInfo_FormClosing(object sender, FormClosingEventArgs e)
        {
            // the window is kept for the next info click
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
    }
}
