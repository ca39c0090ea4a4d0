/*
 * Shows the symbols of a unique-values renderer as a list with one 32x32 icon per value and lets
 * the user edit a symbol by double-clicking its row. Setting Renderer rebuilds the rows. A set
 * renderer gives one row per dictionary key. A range renderer gives one row per SymbolValues
 * entry, labelled with the range it starts. Icons are drawn by GetImage under a lock on
 * SyncControl and kept in one ImageList shared by the small and large views. After an edit, a
 * clone of the chosen symbol is written back into the renderer and only that row's icon is
 * replaced.
 */
using System;
using System.Windows.Forms;
using DraneVio.Drawing;
using System.ComponentModel;
namespace DraneVio.Windows.Forms
{
    [System.Drawing.ToolboxBitmap(typeof(RendererSymbolValueList), "Resources.RendererSymbolValueList.bmp")]
    public class RendererSymbolValueList : ListView
    {

        private RendererFeatureObject renderer;
        private SymbolSelectorDialog symbolSelectorDialog;
        private ImageList images = new ImageList();

        /// <summary>
        /// Defaults to the shared Common.CommonSync object; drawing icons locks on it, so callers
        /// drawing symbols elsewhere can share or swap the lock through SyncControl.
        /// </summary>
        private object syncControl = Common.CommonSync;

        /// <summary>
        /// Initializes a new instance of the <see cref="RendererSymbolValueList"/> class.
        /// </summary>
        public RendererSymbolValueList()
        {
            this.images.ImageSize = new System.Drawing.Size(32, 32);
            this.SmallImageList = this.images;
            this.LargeImageList = this.images;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SyncControl
        {
            get { return syncControl; }
            set { syncControl = value; }
        }

        /// <summary>
        /// Gets or sets the renderer.
        /// </summary>
        /// <value>The renderer.</value>
        public virtual RendererFeatureObject Renderer
        {
            get
            {
                return renderer;
            }
            set
            {
                renderer = value;
                // Every assignment rebuilds all rows, even when the same renderer is assigned
                // again.
                SetData();
            }
        }

        /// <summary>
        /// Each bitmap is disposed before the list is emptied, because the images were created by
        /// GetImage and belong to this control.
        /// </summary>
        private void ClearItems()
        {
            this.Items.Clear();
            if (images.Images != null)
            {

                foreach (System.Drawing.Image im in images.Images)
                {
                    im.Dispose();
                }
                images.Images.Clear();
            }
        }

        private System.Drawing.Image GetImage(ISymbol symbol)
        {
            // A symbol of any other kind, or null, returns null, and the caller then adds its row
            // without an icon.
            System.Drawing.Image m_im = null;

            lock (SyncControl)
            {
                if (symbol is SymbolPoint)
                {
                    m_im = new System.Drawing.Bitmap(32, 32);
                    Symbol.DrawPointOnImage(symbol as SymbolPoint, m_im, -1);
                }
                else if (symbol is SymbolLine)
                {
                    m_im = new System.Drawing.Bitmap(32, 32);
                    Symbol.DrawLineOnImage(symbol as SymbolLine, m_im, -1);
                }
                else if (symbol is SymbolArea)
                {
                    m_im = new System.Drawing.Bitmap(32, 32);
                    Symbol.DrawAreaOnImage(symbol as SymbolArea, m_im, -1);
                }
            }
            return m_im;
        }


        private void SetData()
        {
            // Any renderer of another type, or null, leaves the list empty.
            if (renderer is RendererUniqueValuesSet)
                this.SetData(((RendererUniqueValuesSet)renderer).Dictionary);
            else if (renderer is RendererUniqueValuesRange)
                this.SetData(((RendererUniqueValuesRange)renderer).SymbolValues);
            else this.ClearItems();
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="data">The data.</param>
        protected virtual void SetData(System.Collections.Generic.Dictionary<string, ISymbol> data)
        {
            try
            {
                this.BeginUpdate();
                this.ClearItems();
                // Here i counts only the images added, so rows without icons do not shift the
                // indices of later icons.
                int i = 0;
                System.Drawing.Image m_im;
                foreach (string key in data.Keys)
                {
                    m_im = GetImage(data[key]);

                    if (m_im == null)
                    {
                        this.Items.Add(key);
                    }
                    else
                    {
                        this.images.Images.Add(m_im);
                        this.Items.Add(key, i++);
                    }
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Each row label shows the range that starts at its value. For values 0, 10 and 20 the
        /// rows read "... 10", "10 - 20" and "20 ..."; a single value 5 reads "... 5 ...". Rows
        /// without icons show only their own value.
        /// </summary>
        protected virtual void SetData(SymbolValue[] data)
        {
            try
            {
                this.BeginUpdate();
                this.ClearItems();
                for (int i = 0; i < data.Length; i++)
                {
                    System.Drawing.Image m_im = GetImage(data[i].Symbol);

                    if (m_im == null)
                    {
                        this.Items.Add(data[i].Value.ToString());
                    }
                    else
                    {
                        this.images.Images.Add(m_im);
                        string m_s;
                        if (i == 0)
                        {
                            if (data.Length == 1)
                                m_s = "... " + data[i].Value.ToString() + " ...";
                            else
                                m_s = "... " + data[i + 1].Value.ToString();
                        }
                        else if (i == data.Length - 1)
                        {
                            m_s = data[i].Value.ToString() + " ...";
                        }
                        else
                        {
                            m_s = data[i].Value.ToString() + " - " + data[i + 1].Value.ToString();
                        }
                        // The icon just appended is the last one in the list, so Count-1 is its
                        // index.
                        this.Items.Add(m_s, this.images.Images.Count - 1);
                    }
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        public SymbolSelectorDialog SymbolSelectorDialog
        {
            get { return symbolSelectorDialog; }
            set { symbolSelectorDialog = value; }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            ListViewItem m_currentItem = this.GetItemAt(e.X, e.Y);
            if (m_currentItem == null) return;
            ISymbol symbol = null;
            // Set rows are matched back by their text as dictionary key, and range rows by their
            // position, which depends on one row having been added per SymbolValues entry in array
            // order.
            if (renderer is RendererUniqueValuesSet)
                symbol = ((RendererUniqueValuesSet)renderer).Dictionary[m_currentItem.Text];
            else if (renderer is RendererUniqueValuesRange)
                symbol = ((RendererUniqueValuesRange)renderer).SymbolValues[m_currentItem.Index].Symbol;
            if (symbol == null) return;

            if (symbolSelectorDialog != null)
            {
                // The dialog is reused across double-clicks; if it rejects the new symbol, it is
                // disposed and a fresh one is built below.
                try { symbolSelectorDialog.Symbol = symbol; }
                catch { symbolSelectorDialog.Dispose(); symbolSelectorDialog = null; }
            }
            if (symbolSelectorDialog == null)
            {
                symbolSelectorDialog = new SymbolSelectorDialog(symbol, null, null);
            }
            if (symbolSelectorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Drawing.Image m_im = null;
                if (renderer is RendererUniqueValuesSet)
                {
                    ((RendererUniqueValuesSet)renderer).Dictionary[m_currentItem.Text] = symbolSelectorDialog.Symbol.Clone() as ISymbol;
                    m_im = GetImage(((RendererUniqueValuesSet)renderer).Dictionary[m_currentItem.Text]);
                }
                else if (renderer is RendererUniqueValuesRange)
                {
                    ((RendererUniqueValuesRange)renderer).SymbolValues[m_currentItem.Index].Symbol = symbolSelectorDialog.Symbol.Clone() as ISymbol;
                    m_im = GetImage(((RendererUniqueValuesRange)renderer).SymbolValues[m_currentItem.Index].Symbol);
                }
                if (m_im == null)
                {
                    m_currentItem.ImageIndex = -1;
                }
                else if (m_currentItem.ImageIndex >= 0)
                {
                    // The old bitmap is disposed before its slot is overwritten, and the row keeps
                    // its image index.
                    this.images.Images[m_currentItem.ImageIndex].Dispose();
                    this.images.Images[m_currentItem.ImageIndex] = m_im;
                }
                else
                {
                    // A row that had no icon gets the new one appended at the end of the list.
                    this.images.Images.Add(m_im);
                    m_currentItem.ImageIndex = this.images.Images.Count - 1;
                }

                // Only the edited row's icon area is repainted.
                this.Invalidate(m_currentItem.GetBounds(ItemBoundsPortion.Icon));
            }
        }
    }
}
