/*
 * Extends any control with a Layers property so that hovering it shows those layers in the shared
 * preview window reached through FormPreviewToolTip.Instance. SetLayers stores each control's
 * GeoObjectList in a table and attaches the mouse handlers on first registration. MouseEnter then
 * swaps the previously shown list off the shared MultiMap and adds the hovered control's list.
 * MouseMove places the window beside the cursor, and MouseLeave fades it out. The last control
 * shown stays in m_ActiveControl, and its layers stay on the map after the mouse leaves, so the
 * next MouseEnter knows what to remove.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraneVio.Data;
using Timer = System.Windows.Forms.Timer;

namespace DraneVio.Windows.Forms
{
    [ProvideProperty("Layers", typeof(Control)),
    ToolboxBitmap(typeof(PreviewLayerToolTip), "Resources.PreviewLayerToolTip.bmp")]
    public class PreviewLayerToolTip : Component, IExtenderProvider
    {
        /// <summary>
        /// The control whose layers are currently on the shared MultiMap; null after
        /// RemoveActiveLayers or before the first hover.
        /// </summary>
        private Control m_ActiveControl = null;
        /// <summary>
        /// Checked by MouseEnter and MouseMove only, so turning this off does not stop MouseLeave
        /// from fading out the window.
        /// </summary>
        private bool m_Enabled = true;
        /// <summary>
        /// Keyed by control; every read casts with as, so any entry that is not a GeoObjectList
        /// reads as null and is ignored.
        /// </summary>
        private System.Collections.Hashtable m_goLists = new System.Collections.Hashtable(); // GeoObjectList[] or GeoObjectList
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Occurs when layers have been added to the MultiMap control of the component.
        /// </summary>
        [Category("(DraneVio)"),
        Description("Occurs when layers have been added to the MultiMap control of the component.")]
        public event EventHandler<PreviewLayerToolTipEventArgs> AfterLayersAdded;
        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewLayerToolTip"/> class.
        /// </summary>
        public PreviewLayerToolTip()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewLayerToolTip"/> class.
        /// </summary>
        /// <param name="container">An IContainer representing the container for this <see cref="PreviewLayerToolTip"/>.</param>
        public PreviewLayerToolTip(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }
        /// <summary>
        /// Gets or sets a value indicating whether the control is enabled.
        /// </summary>
        [Category("(DraneVio)"),
        Description("Indicates whether the control is enabled."),
        DefaultValue(true)]
        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// Gets the MultiMap control of the component.
        /// </summary>
        [Browsable(false)]
        public MultiMap MultiMap
        {
            // Not owned by this component: every instance reads the same
            // FormPreviewToolTip.Instance, so layers added by one provider share this map with the
            // others.
            get { return FormPreviewToolTip.Instance.MultiMap; }
        }

        #region IExtenderProvider Members

        public bool CanExtend(object extendee)
        {
            // Any control may get the Layers property, including ones that never raise mouse
            // events.
            return extendee is Control;
        }

        private void RemoveActiveLayers()
        {
            // Removal is skipped when the map already has no layers, but m_ActiveControl is still
            // cleared, so the next MouseEnter on that control adds its list again.
            GeoObjectList golist = m_goLists[m_ActiveControl] as GeoObjectList;
            if (golist != null && golist.Count > 0 && FormPreviewToolTip.Instance.MultiMap.Layers.Count > 0)
                foreach (GeoObject go in golist)
                    FormPreviewToolTip.Instance.MultiMap.RemoveLayer(go);
            m_ActiveControl = null;
        }

        public GeoObjectList GetLayers(Control control)
        {
            return m_goLists[control] as GeoObjectList;
        }

        public void SetLayers(Control control, GeoObjectList value)
        {
            // Null unregisters the control: its shown layers come off the map, its entry is
            // dropped and the three handlers are detached.
            if (value == null)
            {
                if (m_goLists.Contains(control))
                {
                    if (m_ActiveControl == control)
                        RemoveActiveLayers();
                    m_goLists.Remove(control);
                    control.MouseEnter -= new EventHandler(control_MouseEnter);
                    control.MouseLeave -= new EventHandler(control_MouseLeave);
                    control.MouseMove -= new MouseEventHandler(control_MouseMove);
                }
            }
            else
            {
                // The Contains check keeps handlers from being attached twice when the same
                // control is assigned a new list.
                if (!m_goLists.Contains(control))
                {
                    control.MouseEnter += new EventHandler(control_MouseEnter);
                    control.MouseLeave += new EventHandler(control_MouseLeave);
                    control.MouseMove += new MouseEventHandler(control_MouseMove);
                }
                // If the replaced list is on the map now, it is removed first; RemoveActiveLayers
                // also clears m_ActiveControl, so the next MouseEnter adds the new list.
                if (m_ActiveControl == control)
                    RemoveActiveLayers();
                m_goLists[control] = value;
            }
        }


        #endregion
        /// <summary>
        /// Raises the <see cref="E:AfterLayersAdded"/> event.
        /// </summary>
        /// <param name="e">The <see cref="DraneVio.Windows.Forms.PreviewLayerToolTipEventArgs"/> instance containing the event data.</param>
        protected virtual void OnAfterLayersAdded(PreviewLayerToolTipEventArgs e)
        {
            if (AfterLayersAdded != null)
                AfterLayersAdded(this, e);
        }

        #region Control Events

        void control_MouseEnter(object sender, EventArgs e)
        {
            if (!m_Enabled) return;
            // Re-entering the control whose layers are still shown skips the swap and only fades
            // the window back in.
            if (m_ActiveControl != sender)
            {
                // remove previous layers
                if (m_ActiveControl != null && FormPreviewToolTip.Instance.MultiMap.Layers.Count > 0)
                {
                    GeoObjectList golist = m_goLists[m_ActiveControl] as GeoObjectList;
                    if (golist != null && golist.Count > 0)
                        foreach (GeoObject go in golist)
                            FormPreviewToolTip.Instance.MultiMap.RemoveLayer(go);
                }
                // set layers
                m_ActiveControl = sender as Control;
                // SetLayers never stores null, so any control that raised this event has a list
                // here.
                GeoObjectList golist_current = m_goLists[m_ActiveControl] as GeoObjectList;
                FormPreviewToolTip.Instance.MultiMap.AddLayer(golist_current);
                // Raised after AddLayer so that handlers see the layers already on the map.
                OnAfterLayersAdded(new PreviewLayerToolTipEventArgs(FormPreviewToolTip.Instance.MultiMap, golist_current));
            }
            FormPreviewToolTip.Instance.FadeIn();
            // Gives keyboard focus to the hovered control each time the mouse enters it.
            m_ActiveControl.Focus();
        }

        void control_MouseLeave(object sender, EventArgs e)
        {
            // A leave from a control that is not the active one is ignored, so a late leave from
            // an earlier control cannot hide the current preview.
            if (m_ActiveControl == sender)
            {
                FormPreviewToolTip.Instance.FadeOut();
            }
        }

        void control_MouseMove(object sender, MouseEventArgs e)
        {
            if (!m_Enabled) return;
            if (m_ActiveControl != null)
            {
                Form form = m_ActiveControl.FindForm();
                Point screen = m_ActiveControl.PointToScreen(new Point(e.X, e.Y));

                int left = screen.X;
                int top = screen.Y;
                int mapLeft = left;
                int mapTop = top;

                ToolTipCorner newcorner;

                // Only the primary screen's width is tested. Example with a 300x200 window and a
                // 1920-wide screen: at cursor (1000,150), 1300 < 1920 gives mapLeft 1005; 150-200
                // <= 0 gives BottomRight with mapTop 150.
                if (left + FormPreviewToolTip.Instance.Width < Screen.PrimaryScreen.Bounds.Width)
                {
                    mapLeft += 5;
                    if (top - FormPreviewToolTip.Instance.Height <= 0)
                        newcorner = ToolTipCorner.BottomRight;
                    else
                    {
                        newcorner = ToolTipCorner.TopRight;
                        // This subtracts Height-5, so the window's bottom edge sits 5 pixels below
                        // the cursor.
                        mapTop -= FormPreviewToolTip.Instance.Height - 5;
                    }
                }
                else
                {
                    // Example: at cursor (1700,500), 2000 is not below 1920, so mapLeft is
                    // 1700-305 = 1395; 500-200 > 0 gives TopLeft with mapTop 500-195 = 305.
                    mapLeft -= FormPreviewToolTip.Instance.Width + 5;
                    if (top - FormPreviewToolTip.Instance.Height <= 0)
                        newcorner = ToolTipCorner.BottomLeft;
                    else
                    {
                        newcorner = ToolTipCorner.TopLeft;
                        mapTop -= FormPreviewToolTip.Instance.Height - 5;
                    }
                }
                // Corner is assigned along with the position, and Invalidate repaints the window
                // to match the new corner.
                FormPreviewToolTip.Instance.Corner = newcorner;
                FormPreviewToolTip.Instance.Left = mapLeft;
                FormPreviewToolTip.Instance.Top = mapTop;
                FormPreviewToolTip.Instance.Invalidate();
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the shared preview window and the
            // stored lists are left alone.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
