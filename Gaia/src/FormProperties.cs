/*
 * Dialog that edits a layer's title, default feature symbol, stored extent and the refresh timer
 * of its handler. SetLayer loads a layer into the controls and resets the pending symbol and the
 * ExtentChanged flag, so it comes before showing. The Symbol button edits a clone held in the
 * form. Only OK writes title, symbol, extent and timer back to the layer and then closes with
 * DialogResult.OK; Cancel writes nothing. The extent is kept in the layer's LayerInfo tag, which
 * takes precedence over the layer's own box whenever the extent is read.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DraneVio;
using DraneVio.Content;
using DraneVio.Data;
using DraneVio.Drawing;
using DraneVio.Windows.Forms;

namespace Gaia
{
    /// <summary>
    /// Layer properties dialog: title, symbol, extent and periodic refresh of a layer.
    /// </summary>
    public class FormProperties : Form
    {
        private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
        /// <summary>
        /// Main form whose controls are searched to relabel the layer in the layers list when its
        /// title changes.
        /// </summary>
        private FormGaiaMain owner;
        private SymbolSelectorDialog symbolSelector;
        private GeoObject layer;
        /// <summary>
        /// Symbol picked in this session but not yet applied; null means the renderer's symbol is
        /// kept.
        /// </summary>
        private ISymbol symbol;
        /// <summary>
        /// Reset by SetLayer and set by OK only when a typed extent differing from the current one
        /// was stored.
        /// </summary>
        private bool extentChanged;
        private TextBox textBoxTitle;
        private Button buttonSymbol;
        private TextBox[] textBoxExtent;
        private CheckBox checkBoxRefresh;
        private NumericUpDown numericUpDownRefreshSeconds;
        private Button buttonOk;
        private Button buttonCancel;

        public FormProperties(FormGaiaMain owner, SymbolSelectorDialog symbolSelector)
        {
            this.owner = owner;
            this.symbolSelector = symbolSelector;
            this.textBoxTitle = new TextBox();
            this.buttonSymbol = new Button();
            this.textBoxExtent = new TextBox[] { new TextBox(), new TextBox(), new TextBox(), new TextBox() };
            this.checkBoxRefresh = new CheckBox();
            this.numericUpDownRefreshSeconds = new NumericUpDown();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();

            AddLabel("Title:", 10);
            this.textBoxTitle.SetBounds(110, 10, 220, 22);
            this.buttonSymbol.SetBounds(110, 38, 100, 25);
            this.buttonSymbol.Text = "Symbol...";
            this.buttonSymbol.Click += new EventHandler(this.buttonSymbol_Click);
            string[] extentNames = { "Min X:", "Min Y:", "Max X:", "Max Y:" };
            for (int i = 0; i < 4; i++)
            {
                AddLabel(extentNames[i], 70 + i * 26);
                this.textBoxExtent[i].SetBounds(110, 70 + i * 26, 220, 22);
                this.Controls.Add(this.textBoxExtent[i]);
            }
            this.checkBoxRefresh.SetBounds(10, 178, 200, 22);
            this.checkBoxRefresh.Text = "Refresh data every (seconds):";
            this.numericUpDownRefreshSeconds.SetBounds(220, 178, 110, 22);
            // Range from 1 second to one day (86400 s), in whole seconds; SetLayer caps longer
            // loaded intervals at the top.
            this.numericUpDownRefreshSeconds.Minimum = 1;
            this.numericUpDownRefreshSeconds.Maximum = 86400;
            this.buttonOk.SetBounds(170, 212, 75, 25);
            this.buttonOk.Text = "OK";
            // OK uses a click handler instead of a DialogResult on the button, so the dialog
            // closes only after buttonOk_Click has applied the changes and set DialogResult
            // itself.
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            this.buttonCancel.SetBounds(255, 212, 75, 25);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { this.textBoxTitle, this.buttonSymbol, this.checkBoxRefresh,
                this.numericUpDownRefreshSeconds, this.buttonOk, this.buttonCancel });
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(340, 247);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Gaia - Layer Properties";
        }

        private void AddLabel(string text, int y)
        {
            Label label = new Label();
            label.Text = text;
            // The label sits 3 pixels lower than y so its text lines up with a 22-pixel control
            // placed at y.
            label.SetBounds(10, y + 3, 95, 20);
            this.Controls.Add(label);
        }

        /// <summary>
        /// True when OK set a new extent to the layer.
        /// </summary>
        public bool ExtentChanged
        {
            get { return this.extentChanged; }
        }

        /// <summary>
        /// Shows the properties of a layer; false when there is no layer to show.
        /// </summary>
        public bool SetLayer(GeoObject layer)
        {
            // A null layer returns false before any field is touched, so the previously loaded
            // layer stays in place.
            if (layer == null) return false;
            this.layer = layer;
            // Drops a symbol picked for the previous layer so it is not applied to this one.
            this.symbol = null;
            this.extentChanged = false;
            this.textBoxTitle.Text = layer.Title;
            IRendererFeatures renderer = layer.Renderer as IRendererFeatures;
            // Only enabled for feature renderers that already have a default symbol, because
            // buttonSymbol_Click opens the selector on that symbol.
            this.buttonSymbol.Enabled = renderer != null && renderer.DefaultSymbol != null;
            BoundingBox bbox = LayerExtent();
            // With no extent the four boxes are left empty; buttonOk_Click then fails to parse
            // them and leaves the extent alone.
            double[] values = bbox == null ? new double[4] : new double[] { bbox.MinX, bbox.MinY, bbox.MaxX, bbox.MaxY };
            for (int i = 0; i < 4; i++)
                this.textBoxExtent[i].Text = bbox == null ? "" : values[i].ToString("R", nfi);
            ITimeUpdatable updatable = layer.Handler as ITimeUpdatable;
            this.checkBoxRefresh.Enabled = this.numericUpDownRefreshSeconds.Enabled = updatable != null;
            this.checkBoxRefresh.Checked = updatable != null && updatable.TimerOn;
            // Intervals are in milliseconds and are divided by 1000 with integer division, so 1500
            // ms shows as 1. For example, 90000 ms shows 90, while 100000000 ms gives 100000 and
            // is capped to 86400. Below 1000 ms the control keeps whatever value it already had.
            if (updatable != null && updatable.TimerInterval >= 1000)
                this.numericUpDownRefreshSeconds.Value = Math.Min(86400, updatable.TimerInterval / 1000);
            return true;
        }

        private BoundingBox LayerExtent()
        {
            // An extent stored earlier in the LayerInfo tag overrides the layer's own box; without
            // one the layer's BBox is used.
            LayerInfo info = this.layer.Tag as LayerInfo;
            if (info != null && info.BBox != null)
                return info.BBox;
            return this.layer.BBox;
        }

        private void buttonSymbol_Click(object sender, EventArgs e)
        {
            IRendererFeatures renderer = this.layer.Renderer as IRendererFeatures;
            // Opens on the symbol already picked in this dialog if there is one, so repeated edits
            // build on each other.
            this.symbolSelector.SetView(this.symbol != null ? this.symbol : renderer.DefaultSymbol);
            if (this.symbolSelector.ShowDialog(this) == DialogResult.OK)
                this.symbol = ((ICloneable)this.symbolSelector.Symbol).Clone() as ISymbol;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            BoundingBox bbox = LayerExtent();
            double[] values = new double[4];
            bool extentSet = true;
            for (int i = 0; i < 4; i++)
                extentSet &= double.TryParse(this.textBoxExtent[i].Text, NumberStyles.Float, nfi, out values[i]);
            // The new extent is written only when all four boxes parsed and either there was no
            // extent or at least one coordinate differs. Equal values leave ExtentChanged false.
            if (extentSet && (bbox == null || bbox.MinX != values[0] || bbox.MinY != values[1] || bbox.MaxX != values[2] || bbox.MaxY != values[3]))
            {
                LayerInfo info = this.layer.Tag as LayerInfo;
                // A tag of any type other than LayerInfo is replaced by a new LayerInfo.
                if (info == null)
                    this.layer.Tag = info = new LayerInfo();
                // With no previous extent there is no reference system to copy, so the box is
                // built without one; otherwise it keeps the previous box's SRS.
                info.BBox = bbox == null ? new BoundingBox(values[0], values[1], values[2], values[3]) :
                    new BoundingBox(values[0], values[1], values[2], values[3], bbox.CRS.GetSRS());
                this.extentChanged = true;
            }

            if (this.layer.Title != this.textBoxTitle.Text)
            {
                this.layer.Title = this.textBoxTitle.Text;
                // Searches the owner's controls recursively for those named "layersContainer1" and
                // sets this layer's label, so the list shows the new title at once.
                foreach (Control c in this.owner.Controls.Find("layersContainer1", true))
                    ((LayersContainer)c).GetLayerControl(this.layer).LabelLayerText.Text = this.layer.Title;
            }
            if (this.symbol != null)
                ((IRendererFeatures)this.layer.Renderer).DefaultSymbol = this.symbol;

            ITimeUpdatable updatable = this.layer.Handler as ITimeUpdatable;
            if (updatable != null)
            {
                // Seconds back to milliseconds, e.g. 90 gives 90000. The interval is written even
                // when the timer stays off.
                updatable.TimerInterval = (int)this.numericUpDownRefreshSeconds.Value * 1000;
                // A checked box starts the timer; an unchecked one stops it only if it is running.
                if (this.checkBoxRefresh.Checked)
                    updatable.TimerStart();
                else if (updatable.TimerOn)
                    updatable.TimerStop();
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
