/*
 * A user control that pages through a list of feature items one at a time. It shows the current
 * item in a tree view, a "n out of m" label and first/previous/next/last buttons. The Index and
 * Features setters and every button handler change the index field, then call UpdateFeature.
 * UpdateFeature moves the call onto the UI thread when needed and hands it to UpdateFeatureEx.
 * UpdateFeatureEx clamps the index for display, refreshes the label, buttons and tree, then raises
 * FeatureUpdated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using DraneVio.Data;
using DraneVio.Content.Features;

namespace DraneVio.Windows.Forms
{
    [ToolboxBitmap(typeof(FeaturesBrowser), "Resources.FeaturesBrowser.bmp")]
    public partial class FeaturesBrowser : UserControl
    {
        private List<Item> features = null;
        /// <summary>
        /// A null list or -1 index both display as "No feature". The field itself is never clamped,
        /// only the local copy used for display.
        /// </summary>
        private int index = -1;

        /// <summary>
        /// Signature used to pass UpdateFeatureEx and its index through Control.Invoke.
        /// </summary>
        private delegate void DelegateUpdateFeatureEx(int index);

        public FeaturesBrowser()
        {
            InitializeComponent();
        }

        #region Properties

        [Browsable(false)]
        public int Index
        {
            get { return index; }
            set
            {
                // Stored as given, even when out of range; UpdateFeatureEx clamps only what it
                // shows.
                index = value;
                UpdateFeature(index);
            }
        }

        [Browsable(false)]
        public List<Item> Features
        {
            get { return features; }
            set 
            {
                // The same list instance is ignored here, so after changing its contents in place,
                // call Update to refresh.
                if (ReferenceEquals(features, value)) return;

                features = value;
                // Reset to 0 even for a null or empty list; UpdateFeatureEx then shows "No
                // feature".
                index = 0;
                UpdateFeature(index);
            }
        }

        [Browsable(false)]
        public Panel PanelText
        {
            get { return panelText; }
        }

        [Browsable(false)]
        public Label LabelText
        {
            get { return labelText; }
        }

        [Browsable(false)]
        public Panel PanelControls
        {
            get { return panelControls; }
        }

        [Browsable(false)]
        public Button ButtonFirstFeature
        {
            get { return buttonFirstFeature; }
        }

        [Browsable(false)]
        public Button ButtonPreviousFeature
        {
            get { return buttonPreviousFeature; }
        }

        [Browsable(false)]
        public Button ButtonNextFeature
        {
            get { return buttonNextFeature; }
        }

        [Browsable(false)]
        public Button ButtonLastFeature
        {
            get { return buttonLastFeature; }
        }

        [Browsable(false)]
        public Item SelectedFeatureItem
        {
            get
            {
                if (treeViewFeatures1.SelectedNode == null) return null;
                // A node whose Tag is not an Item yields null.
                return (treeViewFeatures1.SelectedNode.Tag as Item);
            }
        }

        [Browsable(false)]
        public Item ViewedFeature
        {
            get
            {
                // Clamps again because the index field may exceed the list; with 3 items and index
                // 7, i is 2. A negative index or empty list gives null.
                int i = features == null ? -1 : Math.Min(index, features.Count - 1);
                if (i < 0 || features[i] == null) return null;
                return features[i];
            }
        }

        #endregion

        #region Methods

        public virtual void Update()
        {
            UpdateFeature(Index);
            
            base.Update();
        }

        protected virtual void UpdateFeature(int index)
        {
            // Invoke is used only off the UI thread while the control is not disposed; any other
            // case runs UpdateFeatureEx directly.
            if (this.InvokeRequired & !this.IsDisposed)
            {
                DelegateUpdateFeatureEx updaterDelegate = new DelegateUpdateFeatureEx(UpdateFeatureEx);
                object[] parameters = new object[1];
                parameters[0] = index;
                // Invoke blocks until the UI thread has run the update.
                this.Invoke(updaterDelegate, parameters);
            }
            else
                UpdateFeatureEx(index);
        }

        private void UpdateFeatureEx(int index)
        {
            int maxindex = features != null ? (features.Count - 1) : -1;

            if (maxindex < 0) index = -1;
            // With 3 items and index 7, maxindex is 2 and index becomes 2; a null list forces -1.
            if (index > maxindex) index = maxindex;

            if (index < 0)
            {
                labelText.Text = "No feature";

                buttonFirstFeature.Enabled = false;
                buttonPreviousFeature.Enabled = false;
                buttonNextFeature.Enabled = false;
                buttonLastFeature.Enabled = false;

                treeViewFeatures1.Nodes.Clear();
            }
            else
            {
                // Index 1 of 3 items reads "2 out of 3 features"; a single item reads "1 out of 1
                // feature".
                labelText.Text = String.Concat(index + 1, " out of ", maxindex + 1, " feature", (maxindex == 0 ? "" : "s"));

                // Disabling at the ends keeps the Previous and Next handlers from normally
                // stepping outside the list.
                buttonFirstFeature.Enabled = (index > 0);
                buttonPreviousFeature.Enabled = (index > 0);
                buttonNextFeature.Enabled = (index < maxindex);
                buttonLastFeature.Enabled = (index < maxindex);

                // Rebuilds the tree for the shown item, then scrolls to its root and expands every
                // node.
                treeViewFeatures1.SetData(features[index]);

                if (treeViewFeatures1.Nodes.Count > 0)
                    treeViewFeatures1.Nodes[0].EnsureVisible();

                treeViewFeatures1.ExpandAll();
            }

            // Raised on both branches, including after the tree is cleared.
            OnFeatureUpdated(EventArgs.Empty);
        }

        public void ExpandAll()
        {
            treeViewFeatures1.ExpandAll();
        }

        public void ScrollToTreeViewRoot()
        {
            if (treeViewFeatures1.Nodes != null && treeViewFeatures1.Nodes.Count > 0)
                treeViewFeatures1.Nodes[0].EnsureVisible();
        }

        #endregion

        #region Events

        [Category("(DraneVio)")]
        public event EventHandler FeatureUpdated = null;

        protected virtual void OnFeatureUpdated(EventArgs e)
        {
            if (FeatureUpdated != null)
                FeatureUpdated(this, e);
        }

        #endregion

        #region Controls management

        private void buttonFirstFeature_Click(object sender, EventArgs e)
        {
            index = 0;
            UpdateFeature(index);
        }

        private void buttonPreviousFeature_Click(object sender, EventArgs e)
        {
            index--;
            // Floors at 0. An empty list still shows "No feature" because UpdateFeatureEx forces
            // -1.
            if (index < 0) index = 0;
            UpdateFeature(index);
        }

        private void buttonNextFeature_Click(object sender, EventArgs e)
        {
            // No upper bound check; the Next button is disabled at the last item, and the display
            // clamps anyway.
            index++;
            UpdateFeature(index);
        }

        private void buttonLastFeature_Click(object sender, EventArgs e)
        {
            // A null list gives -1; an empty list gives Count - 1, also -1.
            if (features == null) index = -1;
            else index = features.Count - 1;

            UpdateFeature(index);
        }

        #endregion
    }
}
