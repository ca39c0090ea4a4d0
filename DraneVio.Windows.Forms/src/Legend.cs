/*
 * Shows a map legend in a ListView set to tile view: one group per layer, holding a "Default" item
 * for the renderer's default symbol and then one item per range, set entry or styled image, each
 * with a 32x32 icon from a shared ImageList. SetLayers stores the layer list under the sync lock
 * and calls Redraw, which clears groups, items and images and then calls AddLayer for each layer.
 * Redraw(GeoObject) rebuilds a single group through UpdateLayer. While frozen, the public entry
 * points return at once, and the Redraw overloads and the double-click handler re-post themselves
 * with BeginInvoke when called off the UI thread. A double click opens the symbol selector, writes
 * a clone of the chosen symbol back into the renderer, swaps the item's icon and raises
 * SymbolChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DraneVio.Drawing;
using DraneVio.Data;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// Legend control based on <b>ListView</b>. This control shows "visible" (actually only such layers can be passed to it) 
	/// layers on the basis of their renderers.
	/// </summary>
	[ToolboxBitmap(typeof(Legend), "Resources.Legend.bmp")]
	public class Legend : ListView
	{
		/// <summary>
		/// Matches the signature of Redraw(GeoObject), so that call can be re-posted through
		/// BeginInvoke from a non-UI thread.
		/// </summary>
		private delegate void DelegateRefreshLayer(GeoObject geoObj);

		// image list to store symbol images for all layers
		private ImageList imageList1;
		// if true then redrawing is frozen
		private bool frozen;
		private bool allowSymbolChange = true;
		// synchronization
		private object syncControl = Common.CommonSync;
		// symbol selector dialog
		private SymbolSelectorDialog symbolSelectorDialog;
		// layer list to be drawn
		private GeoObjectList _goList;

		/// <summary>
		/// Creates the instance of the class. 
		/// </summary>
		public Legend()
		{
			// GetSymbolImage creates its bitmaps at this size, so every generated symbol icon fits
			// the 32-pixel tile height set below.
			imageList1 = new ImageList();
			imageList1.ColorDepth = ColorDepth.Depth8Bit;
			imageList1.ImageSize = new Size(32, 32);
			imageList1.TransparentColor = System.Drawing.Color.Transparent;

			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LabelWrap = false;
			// Tile view draws item icons from LargeImageList, which is why only that list is
			// assigned.
			this.LargeImageList = imageList1;
			this.MultiSelect = false;
			this.ShowItemToolTips = true;
			this.Size = new System.Drawing.Size(180, 275);
			// The tile width matches the control's initial width, and the tile height matches the
			// 32-pixel icon height.
			this.TileSize = new System.Drawing.Size(180, 32);
			this.UseCompatibleStateImageBehavior = false;
			this.View = View.Tile;

			// double click event handler
			this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(listViewLegend_MouseDoubleClick);
		}

		/// <summary>
		/// Gets or sets whether changing of symbols is allowed (double click on the list item shows symbol selector dialog if TRUE).
		/// The default value is TRUE.
		/// </summary>
		[DefaultValue(true), Description("Enables or disables changing of symbols using mouse double-click on the list item."),
		CategoryAttribute("(DraneVio)")]
		public bool AllowSymbolChange
		{
			get { return allowSymbolChange; }
			set { allowSymbolChange = value; }
		}

		/// <summary>
		/// Gets or sets synchronization control instance.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SyncControl
		{
			get { return syncControl; }
			set { syncControl = value; }
		}

		/// <summary>
		/// Gets the layer list.
		/// </summary>
		[Browsable(false)]
		public GeoObjectList Layers
		{
			get { return _goList; }
		}

		/// <summary>
		/// Freezes drawing.
		/// </summary>
		public void Freeze()
		{
			frozen = true;
		}

		/// <summary>
		/// Unfreezes drawing.
		/// </summary>
		public void Unfreeze()
		{
			frozen = false;
		}

		/// <summary>
		/// Sets layers from the specific list to be drawn.
		/// </summary>
		/// <param name="goList">Layer list.</param>
		public void SetLayers(GeoObjectList goList)
		{
			// While frozen, the new list is dropped rather than queued, and Unfreeze does not
			// replay it.
			if (frozen)
				return;

			lock (syncControl)
			{
				_goList = goList;
			}

			// When called off the UI thread, Redraw only queues the rebuild, so LayersSet handlers
			// may run before the items exist.
			Redraw();
			OnLayersSet(EventArgs.Empty);
		}

		/// <summary>
		/// Sets the specific layer.
		/// </summary>
		/// <param name="go">Layer instance.</param>
		public void SetLayers(GeoObject go)
		{
			if (frozen)
				return;

			lock (syncControl)
			{
				// A fresh list is built on each call. A null layer therefore gives an empty
				// legend.
				_goList = new GeoObjectList();
				if (go != null)
					_goList.Add(go);
			}

			Redraw();
			OnLayersSet(EventArgs.Empty);
		}

		/// <summary>
		/// Redraws the control according to the current state.
		/// </summary>
		public virtual void Redraw()
		{
			if (frozen)
				return;

			if (this.InvokeRequired)
			{
				// Re-posts itself asynchronously to the UI thread and returns at once, so the
				// caller does not wait for the rebuild.
				this.BeginInvoke(new MethodInvoker(Redraw));
				return;
			}

			lock (syncControl)
			{
				this.BeginUpdate();
				try
				{
					this.Groups.Clear();
					this.Items.Clear();
					// The bitmaps are disposed before the list is cleared because they were
					// created by this control in GetSymbolImage or added by AddLayer.
					foreach (Image image in imageList1.Images)
						image.Dispose();
					imageList1.Images.Clear();

					// Returning here still runs the finally block, so EndUpdate stays paired with
					// BeginUpdate even for an empty list.
					if (_goList == null || _goList.Count == 0)
						return;

					// AddLayer inserts each group at position 0, so the last layer in the list
					// ends up as the top group.
					foreach (GeoObject go in _goList)
					{
						AddLayer(go);
					}
				}
				finally
				{
					this.EndUpdate();
				}
			}
		}

		private void AddLayer(GeoObject go)
		{
			if (frozen)
				return;

			// A layer whose renderer does not implement IRendererFeatures gets no group and no
			// items.
			if (!(go.Renderer is IRendererFeatures))
				return;

			ListViewGroup group = new ListViewGroup(go.Title, HorizontalAlignment.Left);
			this.Groups.Insert(0, group);
			// UpdateLayer and the double-click handler use this tag to find the layer that owns a
			// group.
			group.Tag = go;

			Image image = null;

			// default (main) symbol
			DraneVio.Drawing.IRendererFeatures rend = go.Renderer as DraneVio.Drawing.IRendererFeatures;
			if (rend != null)
			{
				image = GetSymbolImage(rend.DefaultSymbol);
				if (image != null)
					imageList1.Images.Add(image);
			}
			// The Default item is added even when no image was produced; in that case it keeps its
			// default ImageIndex and shows no icon.
			ListViewItem li = new ListViewItem("Default", group);
			// The tag holds the symbol itself, which lets the double-click handler tell the
			// default entry apart from range and set entries.
			li.Tag = rend.DefaultSymbol;
			if (image != null)
				li.ImageIndex = imageList1.Images.Count - 1;
			this.Items.Add(li);

			// depending on renderer type
			RendererUniqueValuesRange rendRange;
			RendererUniqueValuesSet rendSet;
			RendererStyledFeatures rendStyled;

			if ((rendRange = go.Renderer as RendererUniqueValuesRange) != null)
			{
				group.Header += " / " + rendRange.UniqueValueProperty;
				// Each label shows the interval its symbol covers, built from its own value and
				// the next one. For values 10, 20, 30: item 0 reads "... 20", item 1 reads "20 -
				// 30" and item 2 reads "30 ...". A single value 10 reads "... 10 ...".
				for (int i = 0; i < rendRange.SymbolValues.Length; i++)
				{
					image = GetSymbolImage(rendRange.SymbolValues[i].Symbol);

					string txt;
					if (i == 0)
					{
						if (rendRange.SymbolValues.Length == 1)
							txt = "... " + rendRange.SymbolValues[i].Value.ToString() + " ...";
						else
							txt = "... " + rendRange.SymbolValues[i + 1].Value.ToString();
					}
					else if (i == rendRange.SymbolValues.Length - 1)
					{
						txt = rendRange.SymbolValues[i].Value.ToString() + " ...";
					}
					else
					{
						txt = rendRange.SymbolValues[i].Value.ToString() + " - " + rendRange.SymbolValues[i + 1].Value.ToString();
					}

					ListViewItem item = new ListViewItem(txt, group);
					// The tag is the array index, so the double-click handler can write a new
					// symbol back into SymbolValues at that position.
					item.Tag = i;
					if (image != null)
					{
						imageList1.Images.Add(image);
						item.ImageIndex = imageList1.Images.Count - 1;
					}
					this.Items.Add(item);
				}
			}
			else if ((rendSet = go.Renderer as RendererUniqueValuesSet) != null)
			{
				group.Header += " / " + rendSet.UniqueValueProperty;
				foreach (string str in rendSet.Dictionary.Keys)
				{
					image = GetSymbolImage(rendSet.Dictionary[str]);
					ListViewItem item = new ListViewItem(str, group);
					// The tag is the dictionary key, used later to read and replace that entry's
					// symbol.
					item.Tag = str;
					if (image != null)
					{
						imageList1.Images.Add(image);
						item.ImageIndex = imageList1.Images.Count - 1;
					}
					this.Items.Add(item);
				}
			}
			else if ((rendStyled = go.Renderer as RendererStyledFeatures) != null)
			{
				group.Header += " / icons and images";
				// These images come from the renderer rather than from GetSymbolImage, and they
				// are added to the image list as returned.
				Dictionary<string, Image> images = rendStyled.GetParsedImages();
				foreach (string key in images.Keys)
				{
					image = images[key];

					ListViewItem item = new ListViewItem(key, group);
					item.Tag = key;
					if (image != null)
					{
						imageList1.Images.Add(image);
						item.ImageIndex = imageList1.Images.Count - 1;
					}
					this.Items.Add(item);
				}
			}
		}

		/// <summary>
		/// Redraws the specific layer within the control.
		/// </summary>
		/// <param name="go">Layer instance.</param>
		public virtual void Redraw(GeoObject go)
		{
			if (frozen)
				return;

			if (this.InvokeRequired)
			{
				this.BeginInvoke(new DelegateRefreshLayer(Redraw), new object[] { go });
				return;
			}

			lock (syncControl)
			{
				this.BeginUpdate();
				try
				{
					// Only a layer in the current list is rebuilt; any other layer is ignored
					// without error.
					if (_goList == null || _goList.Count == 0 || !_goList.Contains(go))
						return;

					UpdateLayer(go);
				}
				finally
				{
					this.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Rebuilds the items of one existing group in place, so the group keeps its position. The
		/// item layout and tags are the same as in AddLayer.
		/// </summary>
		private void UpdateLayer(GeoObject go)
		{
			if (frozen)
				return;

			if (!(go.Renderer is IRendererFeatures))
				return;


			int index = -1;
			ListViewGroup group = null;
			// Groups are matched by reference against the layer stored in their Tag. A layer that
			// has no group yet is left alone.
			foreach (ListViewGroup gr in this.Groups)
			{
				index++;
				if (object.ReferenceEquals(gr.Tag, go))
				{
					group = gr;
					break;
				}
			}

			if (group == null)
				return;

			foreach (ListViewItem li in this.Items)
			{
				if (object.ReferenceEquals(li.Group, group))
				{
					// Each removed item's bitmap is disposed, but its slot stays in the image
					// list, so the indexes of other items remain valid. New images are appended.
					if (li.ImageIndex >= 0)
						imageList1.Images[li.ImageIndex].Dispose();
					this.Items.Remove(li);
				}
			}

			// update group header
			group.Header = go.Title;

			Image image = null;

			// default (main) symbol
			DraneVio.Drawing.IRendererFeatures rend = go.Renderer as DraneVio.Drawing.IRendererFeatures;
			if (rend != null)
			{
				image = GetSymbolImage(rend.DefaultSymbol);
				if (image != null)
					imageList1.Images.Add(image);
			}
			ListViewItem li1 = new ListViewItem("Default", group);
			li1.Tag = rend.DefaultSymbol;
			if (image != null)
				li1.ImageIndex = imageList1.Images.Count - 1;
			this.Items.Add(li1);

			// depending on renderer type
			RendererUniqueValuesRange rendRange;
			RendererUniqueValuesSet rendSet;
			RendererStyledFeatures rendStyled;

			if ((rendRange = go.Renderer as RendererUniqueValuesRange) != null)
			{
				group.Header += " / " + rendRange.UniqueValueProperty;
				for (int i = 0; i < rendRange.SymbolValues.Length; i++)
				{
					image = GetSymbolImage(rendRange.SymbolValues[i].Symbol);

					string txt;
					if (i == 0)
					{
						if (rendRange.SymbolValues.Length == 1)
							txt = "... " + rendRange.SymbolValues[i].Value.ToString() + " ...";
						else
							txt = "... " + rendRange.SymbolValues[i + 1].Value.ToString();
					}
					else if (i == rendRange.SymbolValues.Length - 1)
					{
						txt = rendRange.SymbolValues[i].Value.ToString() + " ...";
					}
					else
					{
						txt = rendRange.SymbolValues[i].Value.ToString() + " - " + rendRange.SymbolValues[i + 1].Value.ToString();
					}

					ListViewItem item = new ListViewItem(txt, group);
					item.Tag = i;
					if (image != null)
					{
						imageList1.Images.Add(image);
						item.ImageIndex = imageList1.Images.Count - 1;
					}
					this.Items.Add(item);
				}
			}
			else if ((rendSet = go.Renderer as RendererUniqueValuesSet) != null)
			{
				group.Header += " / " + rendSet.UniqueValueProperty;
				foreach (string str in rendSet.Dictionary.Keys)
				{
					image = GetSymbolImage(rendSet.Dictionary[str]);
					ListViewItem item = new ListViewItem(str, group);
					item.Tag = str;
					if (image != null)
					{
						imageList1.Images.Add(image);
						item.ImageIndex = imageList1.Images.Count - 1;
					}
					this.Items.Add(item);
				}
			}
			else if ((rendStyled = go.Renderer as RendererStyledFeatures) != null)
			{
				group.Header += " / icons and images";
				Dictionary<string, Image> images = rendStyled.GetParsedImages();
				foreach (string key in images.Keys)
				{
					image = images[key];

					ListViewItem item = new ListViewItem(key, group);
					item.Tag = key;
					if (image != null)
					{
						imageList1.Images.Add(image);
						item.ImageIndex = imageList1.Images.Count - 1;
					}
					this.Items.Add(item);
				}
			}
		}

		/// <summary>
		/// Clears the control.
		/// </summary>
		public void ClearLayers()
		{
			if (frozen)
				return;

			// With no list set, nothing is cleared. Otherwise the stored list is emptied, so the
			// Redraw that follows finds it empty and leaves the control blank.
			if (_goList != null)
			{
				this.Groups.Clear();
				this.Items.Clear();
				foreach (Image image in imageList1.Images)
					image.Dispose();
				imageList1.Images.Clear();
				_goList.Clear();

				Redraw();
			}
		}

		/// <summary>
		/// Occurs when a symbol manually changed from this control.
		/// </summary>
		[CategoryAttribute("(DraneVio)"), Description("Occurs when a symbol manually changed from this control.")]
		public event LayerUpdatedEventHandler SymbolChanged;
		/// <summary>
		/// Raises the SymbolChanged event.
		/// </summary>
		/// <param name="e">Arguments.</param>
		protected virtual void OnSymbolChanged(LayerUpdatedEventArgs e)
		{
			// Raised only from the double-click handler, after the renderer and the item's image
			// have been updated.
			if (SymbolChanged != null)
				SymbolChanged(this, e);
		}

		/// <summary>
		/// Occurs when new layers are set for the control.
		/// </summary>
		[CategoryAttribute("(DraneVio)"), Description("Occurs when new layers are set for the control.")]
		public event EventHandler LayersSet;
		/// <summary>
		/// Raises the LayersSet event.
		/// </summary>
		/// <param name="e">Arguments.</param>
		protected virtual void OnLayersSet(EventArgs e)
		{
			if (LayersSet != null)
				LayersSet(this, e);
		}

		/// <summary>
		/// Gets or sets symbol selector dialog that allows client to make symbol changes.
		/// </summary>
		[Browsable(false)]
		public SymbolSelectorDialog SymbolSelectorDialog
		{
			get { return symbolSelectorDialog; }
			set { symbolSelectorDialog = value; }
		}

		/// <summary>
		/// Gets image of the specific symbol.
		/// </summary>
		/// <param name="symbol">Symbol instance.</param>
		private Image GetSymbolImage(ISymbol symbol)
		{
			// Returns null for any symbol that is not a point, line or area symbol, and callers
			// then add the item without an icon.
			Image img = null;

			if (symbol is SymbolPoint)
			{
				// A new bitmap is created on every call. The caller hands it to the image list,
				// and Redraw, UpdateLayer, ClearLayers or the double-click handler later dispose
				// it.
				img = new System.Drawing.Bitmap(imageList1.ImageSize.Width, imageList1.ImageSize.Height);
				Symbol.DrawPointOnImage(symbol as SymbolPoint, img, -1);
			}
			else if (symbol is SymbolLine)
			{
				img = new System.Drawing.Bitmap(imageList1.ImageSize.Width, imageList1.ImageSize.Height);
				Symbol.DrawLineOnImage(symbol as SymbolLine, img, -1);
			}
			else if (symbol is SymbolArea)
			{
				img = new System.Drawing.Bitmap(imageList1.ImageSize.Width, imageList1.ImageSize.Height);
				Symbol.DrawAreaOnImage(symbol as SymbolArea, img, -1);
			}

			return img;
		}

		private void listViewLegend_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// When symbol changes are disabled, double clicks are ignored entirely, before any hit
			// test.
			if (!allowSymbolChange)
				return;

			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MouseEventHandler(listViewLegend_MouseDoubleClick), new object[] { this, e });
				return;
			}

			try
			{
				// Hit test at the mouse position; a double click on empty space does nothing.
				ListViewItem li = this.GetItemAt(e.X, e.Y);
				if (li == null)
					return;
				DraneVio.Drawing.IRendererFeatures rend = (li.Group.Tag as GeoObject).Renderer as DraneVio.Drawing.IRendererFeatures;
				// Styled renderers list images rather than editable symbols, so they are skipped.
				if (rend == null || rend is RendererStyledFeatures)
					return;

				// Only the Default item holds an ISymbol tag. Other items hold a key or an index,
				// which is resolved against the renderer here.
				ISymbol symbol = li.Tag as ISymbol;
				if (symbol == null)
				{
					if (rend is RendererUniqueValuesSet)
						symbol = (rend as RendererUniqueValuesSet).Dictionary[(string)li.Tag];
					else if (rend is RendererUniqueValuesRange)
						symbol = (rend as RendererUniqueValuesRange).SymbolValues[(int)li.Tag].Symbol;
				}

				if (symbol == null)
					return;

				// The dialog is created once and then reused through SetView, so a dialog assigned
				// through the SymbolSelectorDialog property is used as well.
				if (symbolSelectorDialog != null)
					symbolSelectorDialog.SetView(symbol);
				else
					symbolSelectorDialog = new SymbolSelectorDialog(symbol, null, null);

				if (symbolSelectorDialog.ShowDialog() == DialogResult.OK)
				{
					// update symbol info in the renderer object
					if (symbol == rend.DefaultSymbol)
					{
						// A clone is stored so that later edits in the reused dialog do not change
						// the renderer's symbol.
						rend.DefaultSymbol = (symbolSelectorDialog.Symbol as ICloneable).Clone() as ISymbol;
						li.Tag = symbol = rend.DefaultSymbol;
					}
					else if (rend is RendererUniqueValuesSet)
					{
						(rend as RendererUniqueValuesSet).Dictionary[(string)li.Tag] = (symbolSelectorDialog.Symbol as ICloneable).Clone() as ISymbol;
						symbol = (rend as RendererUniqueValuesSet).Dictionary[(string)li.Tag];
					}
					else if (rend is RendererUniqueValuesRange)
					{
						(rend as RendererUniqueValuesRange).SymbolValues[(int)li.Tag].Symbol = (symbolSelectorDialog.Symbol as ICloneable).Clone() as ISymbol;
						symbol = (rend as RendererUniqueValuesRange).SymbolValues[(int)li.Tag].Symbol;
					}

					// update symbol image
					imageList1.Images[li.ImageIndex].Dispose();
					imageList1.Images[li.ImageIndex] = GetSymbolImage(symbol);
					Rectangle rc = li.GetBounds(ItemBoundsPortion.Icon);
					rc.Inflate(2, 2);
					this.Invalidate(rc);

					// Listeners receive the layer taken from the group tag, so they can re-render
					// that layer.
					OnSymbolChanged(new LayerUpdatedEventArgs(li.Group.Tag as GeoObject));
				}
			}
			catch { }
		}

	}
}
