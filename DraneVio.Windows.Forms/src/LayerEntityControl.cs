/*
 * Shows one layer as a row with a checkbox on a side strip, a thumbnail and a text label, tied to
 * an optional GeoObject. Ticking the checkbox writes the checked state to that object's Visible
 * flag and then raises this control's CheckedChanged event. Mouse events from the child controls
 * are raised again on the control itself, with their positions shifted into the control's
 * coordinates, so a host can handle the whole row as one surface. SetParameters fills in the
 * label, image and check state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraneVio.Drawing;
using DraneVio.Data;

namespace DraneVio.Windows.Forms
{
    [ToolboxBitmap(typeof(LayerEntityControl), "Resources.LayerEntityControl.bmp")]
    public partial class LayerEntityControl : UserControl
    {
        #region Constants and fields

        /// <summary>
        /// May be null; the checkbox handler then only raises the event.
        /// </summary>
        GeoObject geoObject;

        #endregion

        #region Constructors

        public LayerEntityControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The this() call runs InitializeComponent before Layer is set. Storing the layer does not
        /// read its Visible state into the checkbox, so call SetParameters to show it.
        /// </summary>
        public LayerEntityControl(GeoObject geoObj)
            : this()
        {
            Layer = geoObj;
        }

        #endregion

        #region Properties

        public GeoObject Layer
        {
            get { return geoObject; }
            set { geoObject = value; }
        }

        /// <summary>
        /// Each Show property toggles one child's visibility. The label is docked Fill, so it takes
        /// over the width of a hidden Left-docked thumbnail or side panel.
        /// </summary>
        [Category("(DraneVio)")]
        [Description("Set the text label visibility.")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        public bool ShowText
        {
            get { return labelLayerText.Visible; }
            set { labelLayerText.Visible = value; }
        }

        [Category("(DraneVio)")]
        [Description("Set the thumbnail image visibility.")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        public bool ShowImage
        {
            get { return pictureBoxLayerThumbnail.Visible; }
            set { pictureBoxLayerThumbnail.Visible = value; }
        }

        [Category("(DraneVio)")]
        [Description("Set the side panel visibility.")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        public bool ShowSidePanel
        {
            get { return panelSide.Visible; }
            set { panelSide.Visible = value; }
        }

        [Category("(DraneVio)")]
        [Description("Set the checkbox visibility.")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        public bool ShowCheckBox
        {
            get { return checkBoxLayer1.Visible; }
            set { checkBoxLayer1.Visible = value; }
        }

        /// <summary>
        /// These accessors expose the child controls so callers can restyle them or hook their
        /// events.
        /// </summary>
        public Label LabelLayerText
        {
            get { return labelLayerText; }
        }

        public Panel PanelSide
        {
            get { return panelSide; }
        }

        public PictureBox PictureBoxLayerThumbnail
        {
            get { return pictureBoxLayerThumbnail; }
        }

        public CheckBox CheckBoxLayer1
        {
            get { return checkBoxLayer1; }
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// The previous image is disposed before it is replaced, so this control owns the images
        /// passed to it. Never pass the image it is already showing. Setting Checked to a new value
        /// raises the checkbox's CheckedChanged, which also updates the layer.
        /// </summary>
        public void SetParameters(string text, Image thumbnail, bool check)
        {
            labelLayerText.Text = text;
            if (pictureBoxLayerThumbnail.Image != null)
            {
                pictureBoxLayerThumbnail.Image.Dispose();
            }
            pictureBoxLayerThumbnail.Image = thumbnail;

            checkBoxLayer1.Checked = check;
        }

        #endregion

        #region Events

        [Category("(DraneVio)")]
        public event EventHandler CheckedChanged;

        /// <summary>
        /// Subclasses can override this to react before or instead of subscribers.
        /// </summary>
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            if (CheckedChanged != null)
                CheckedChanged(this, e);
        }
        
        #endregion

        #region Event Handlers

        /// <summary>
        /// The layer is updated before subscribers are notified, so their handlers already see the
        /// new Visible value.
        /// </summary>
        private void checkBoxLayerVisible_CheckedChanged(object sender, EventArgs e)
        {
            if (geoObject != null)
                geoObject.Visible = checkBoxLayer1.Checked;

            OnCheckedChanged(e);
        }

        /// <summary>
        /// Left and Top are relative to the sender's parent. For the label that parent is this
        /// control, so a press at (5, 10) on it, with Left 45 (13 side panel + 32 thumbnail), is
        /// raised as (50, 10). The checkbox's parent is the side panel, which sits at the origin.
        /// </summary>
        private void component_MouseDown(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
                return;

            MouseEventArgs args = new MouseEventArgs(
                e.Button,
                e.Clicks,
                e.X + control.Left,
                e.Y + control.Top,
                e.Delta);

            this.OnMouseDown(args);
        }

        private void component_MouseMove(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
                return;

            MouseEventArgs args = new MouseEventArgs(
                e.Button,
                e.Clicks,
                e.X + control.Left,
                e.Y + control.Top,
                e.Delta);

            this.OnMouseMove(args);
        }

        private void component_MouseUp(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
                return;

            MouseEventArgs args = new MouseEventArgs(
                e.Button,
                e.Clicks,
                e.X + control.Left,
                e.Y + control.Top,
                e.Delta);

            this.OnMouseUp(args);
        }

        /// <summary>
        /// Moving between children raises Leave and then Enter on this control each time, because
        /// every child forwards both.
        /// </summary>
        private void component_MouseEnter(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
                return;

            this.OnMouseEnter(e);
        }

        private void component_MouseHover(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
                return;

            this.OnMouseHover(e);
        }

        private void component_MouseLeave(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
                return;

            this.OnMouseLeave(e);
        }

        #endregion
    }
}
