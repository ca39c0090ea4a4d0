using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraneVio.Content;
using DraneVio.Data;
using DraneVio.Drawing;
using Timer = System.Windows.Forms.Timer;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// The map control. Its layers are drawn in list order over the current view into an
	/// off-screen image that is painted on the control; the selected tool zooms, pans or reports
	/// clicks.
	/// </summary>
	public class MultiMap : UserControl
	{
		private GeoObjectList layers = new GeoObjectList();
		// layers whose handlers are still to be asked for the data of the view
		private GeoObjectList pending = new GeoObjectList();
		private BoundingBox bbox = new BoundingBox(-180, -90, 180, 90, "EPSG:4326");
		private MapTools mapTool = MapTools.PAN;
		private MapToolsActions actions = new MapToolsActions();
		private Bitmap mapImage;
		private bool mapImageEmpty = true;
		private bool setToWorld;
		private int effectsTime = 1000;
		private DateTime effectStart;
		private Timer effectTimer = new Timer();
		private object drawLock = new object();
		// draws the features of a layer given without a renderer (the notes, the overlay), each note with its own symbol
		private RendererSimple itemsRenderer = new RendererSimple();

		public event LayerUpdatedEventHandler LayerUpdated;
		public event ProgressChangedEventHandler MapProgressChanged;
		public event EventHandler MapDone;
		public event EventHandler MapDoneRendering;
		public event EventHandler MapToolChanged;
		public event MouseEventHandler InfoClicked;
		public event MouseEventHandler AddNote;
		public event MouseEventHandler EditNote;
		public event MouseEventHandler DeleteNote;

		public MultiMap()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			this.effectTimer.Interval = 40;
			this.effectTimer.Tick += new EventHandler(this.effectTimer_Tick);
		}

		#region Layers

		[Browsable(false)]
		public GeoObjectList Layers
		{
			get { return this.layers; }
		}

		public void AddLayer(GeoObject layer)
		{
			this.Add(layer);
			this.Redraw();
		}

		/// <summary>
		/// Adds the layers that are not in the map yet; those that are move after the others, so the
		/// map order follows the list's.
		/// </summary>
		public void AddLayer(GeoObjectList layers)
		{
			foreach (GeoObject layer in layers)
			{
				if (this.layers.Remove(layer))
					this.layers.Add(layer);
				else
					this.Add(layer);
			}
			this.Redraw();
		}

		public void RemoveLayer(GeoObject layer)
		{
			if (this.layers.Remove(layer))
				this.Hook(layer, false);
			this.pending.Remove(layer);
			this.Redraw();
		}

		public void ClearLayers()
		{
			foreach (GeoObject layer in this.layers)
				this.Hook(layer, false);
			this.layers.Clear();
			this.pending.Clear();
			this.Redraw();
		}

		/// <summary>
		/// Moves the layer to the end of the list, so it is drawn on top of the others.
		/// </summary>
		public void SetAsOverlay(GeoObject layer)
		{
			if (this.layers.Remove(layer))
				this.layers.Add(layer);
		}

		private void Add(GeoObject layer)
		{
			if (this.layers.Contains(layer))
				return;
			this.layers.Add(layer);
			this.Hook(layer, true);
			this.pending.Add(layer);
			this.PostData();
		}

		private void Hook(GeoObject layer, bool on)
		{
			ISupportsEvents events = layer.Handler as ISupportsEvents;
			if (events != null && on)
			{
				events.OperationDone += new EventHandler(this.handler_Done);
				events.OperationError += new EventHandler(this.handler_Done);
				events.ProgressChanged += new ProgressChangedEventHandler(this.handler_ProgressChanged);
			}
			else if (events != null)
			{
				events.OperationDone -= new EventHandler(this.handler_Done);
				events.OperationError -= new EventHandler(this.handler_Done);
				events.ProgressChanged -= new ProgressChangedEventHandler(this.handler_ProgressChanged);
			}
			IRendererEvents renderer = layer.Renderer as IRendererEvents;
			if (renderer != null && on)
				renderer.NeedsRedraw += new EventHandler(this.renderer_NeedsRedraw);
			else if (renderer != null)
				renderer.NeedsRedraw -= new EventHandler(this.renderer_NeedsRedraw);
		}

		#endregion

		#region View

		/// <summary>
		/// The view. A box set here is copied and widened to the control's proportions.
		/// </summary>
		[Browsable(false)]
		public BoundingBox BBox
		{
			get { return this.bbox; }
			set
			{
				this.effectTimer.Stop();
				BoundingBox box = value.Clone() as BoundingBox;
				// a box with no CRS, such as a GML layer's without srsName, keeps the map's
				if (String.IsNullOrEmpty(box.CRS.GetSRS()))
					box.CRS = this.bbox.CRS;
				this.Fit(box);
				if (box == this.bbox)
					return;
				this.bbox = box;
				this.ViewChanged();
			}
		}

		public double MinX
		{
			get { return this.bbox.MinX; }
			set { this.bbox.MinX = value; }
		}

		public double MinY
		{
			get { return this.bbox.MinY; }
			set { this.bbox.MinY = value; }
		}

		public double MaxX
		{
			get { return this.bbox.MaxX; }
			set { this.bbox.MaxX = value; }
		}

		public double MaxY
		{
			get { return this.bbox.MaxY; }
			set { this.bbox.MaxY = value; }
		}

		/// <summary>
		/// Set to true, the view shows the whole world in latitude and longitude.
		/// </summary>
		[DefaultValue(false)]
		public bool SetToWorld
		{
			get { return this.setToWorld; }
			set
			{
				if (value)
					this.BBox = new BoundingBox(-180, -90, 180, 90, "EPSG:4326");
				this.setToWorld = value;
			}
		}

		/// <summary>
		/// Widens the view on one axis so that it has the proportions of the control.
		/// </summary>
		public void FixRatio()
		{
			this.Fit(this.bbox);
		}

		/// <summary>
		/// A box already in proportion is left as it is, so a view taken back from the map and set
		/// again compares equal.
		/// </summary>
		private void Fit(BoundingBox box)
		{
			if (this.Width <= 0 || this.Height <= 0 || box.Width <= 0 || box.Height <= 0)
				return;
			if (Math.Abs(box.Width * this.Height / (box.Height * this.Width) - 1) > 1e-9)
				box.Adjust(this.Width, this.Height);
		}

		/// <summary>
		/// Moves the view to the box, over EffectsTime milliseconds.
		/// </summary>
		public void SetMapTo(BoundingBox bbox)
		{
			this.actions.BBoxSource = this.bbox.Clone() as BoundingBox;
			this.actions.BBoxTarget = bbox.Clone() as BoundingBox;
			this.Fit(this.actions.BBoxTarget);
			if (this.effectsTime <= 0 || !this.IsHandleCreated)
			{
				this.BBox = this.actions.BBoxTarget;
				return;
			}
			this.effectStart = DateTime.Now;
			this.effectTimer.Start();
		}

		/// <summary>
		/// Centres the view on the point, keeping its size.
		/// </summary>
		public void SetMapTo(double x, double y)
		{
			BoundingBox box = this.bbox.Clone() as BoundingBox;
			box.Shift(x - (box.MinX + box.Width / 2), y - (box.MinY + box.Height / 2));
			this.SetMapTo(box);
		}

		[DefaultValue(1000)]
		public int EffectsTime
		{
			get { return this.effectsTime; }
			set { this.effectsTime = value; }
		}

		[Browsable(false)]
		public bool EffectRunning
		{
			get { return this.effectTimer.Enabled; }
		}

		[Browsable(false)]
		public BoundingBox EffectTargetBBox
		{
			get { return this.actions.BBoxTarget; }
		}

		private void effectTimer_Tick(object sender, EventArgs e)
		{
			double done = (DateTime.Now - this.effectStart).TotalMilliseconds / this.effectsTime;
			if (done >= 1)
			{
				this.BBox = this.actions.BBoxTarget;
				return;
			}
			this.bbox = this.actions.BBoxInterim(done);
			this.DrawMap();
		}

		private void ViewChanged()
		{
			this.pending.Clear();
			this.pending.AddRange(this.layers);
			this.PostData();
			this.Redraw();
		}

		#endregion

		#region Data and drawing

		/// <summary>
		/// Asks each layer whose handler updates spatially for the data of the view and size.
		/// </summary>
		public void RefreshData()
		{
			this.pending.Clear();
			this.UpdateData(this.layers.ToArray());
			this.Redraw();
		}

		private void UpdateData(GeoObject[] layers)
		{
			foreach (GeoObject layer in layers)
			{
				ISpatiallyUpdatable updatable = layer.Handler as ISpatiallyUpdatable;
				if (updatable == null || this.Width <= 0 || this.Height <= 0)
					continue;
				try
				{
					updatable.UpdateData(this.bbox.Clone() as BoundingBox, this.Width, this.Height, null);
				}
				catch (Exception ex)
				{
					MessagesLog.Add(ex, layer.Handler);
				}
			}
		}

		/// <summary>
		/// A change of view or of layers asks for data once the current UI event is done, so a
		/// caller that sets the view and then calls RefreshData asks only once.
		/// </summary>
		private void PostData()
		{
			if (this.IsHandleCreated)
				this.BeginInvoke(new MethodInvoker(this.FetchPending));
		}

		private void FetchPending()
		{
			if (this.pending.Count == 0)
				return;
			GeoObject[] layers = this.pending.ToArray();
			this.pending.Clear();
			this.UpdateData(layers);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			this.PostData();
		}

		public void Redraw()
		{
			// a web layer that holds no data, as after its cache was cleared, is asked for it
			foreach (GeoObject layer in this.layers.ToArray())
				if (layer.Handler is ISpatiallyUpdatable && !layer.HasData() && !layer.IsWorking && !this.pending.Contains(layer))
					this.pending.Add(layer);
			this.PostData();
			this.DrawMap();
			this.DoneIfIdle(null);
		}

		/// <summary>
		/// Raises MapDoneRendering unless a layer is still at work; the handler that has just
		/// reported done counts as done, whatever state it tells.
		/// </summary>
		private void DoneIfIdle(object finished)
		{
			foreach (GeoObject layer in this.layers.ToArray())
				if (layer.IsWorking && layer.Handler != finished)
					return;
			this.OnMapDoneRendering(EventArgs.Empty);
		}

		public void Redraw(GeoObject layer)
		{
			if (this.layers.Contains(layer))
			{
				this.Redraw();
				this.OnLayerUpdated(new LayerUpdatedEventArgs(layer));
			}
		}

		private void DrawMap()
		{
			if (this.Width <= 0 || this.Height <= 0)
				return;
			Bitmap image = new Bitmap(this.Width, this.Height);
			bool drawn;
			using (Graphics g = Graphics.FromImage(image))
			{
				g.Clear(this.BackColor);
				drawn = this.DrawLayers(g, this.bbox, this.Width, this.Height);
			}
			Bitmap old;
			lock (this.drawLock)
			{
				old = this.mapImage;
				this.mapImage = image;
				this.mapImageEmpty = !drawn;
			}
			if (old != null)
				old.Dispose();
			this.Invalidate();
		}

		/// <summary>
		/// Draws the visible layers for the box and size, as for printing or export.
		/// </summary>
		public void GetImage(Graphics graphics, BoundingBox bbox, int width, int height)
		{
			this.DrawLayers(graphics, bbox, width, height);
		}

		private bool DrawLayers(Graphics g, BoundingBox bbox, int width, int height)
		{
			bool drawn = false;
			CoordinatesTransform ct = new CoordinatesTransform(bbox, width, height);
			foreach (GeoObject layer in this.layers.ToArray())
			{
				if (!layer.Visible || !layer.HasData())
					continue;
				try
				{
					lock (this.drawLock)
					{
						if (layer.Data is DataRaster)
							((DataRaster)layer.Data).DrawMapForRegion(g, bbox, width, height);
						else if (layer.Data is DataBuffer) // an image file as it came, such as a WCS 1.0.0 coverage
							using (DataRaster raster = new DataRaster())
							{
								raster.Map = Image.FromStream(new System.IO.MemoryStream(((DataBuffer)layer.Data).Buffer));
								raster.BBox = layer.Data.BBox;
								raster.DrawMapForRegion(g, bbox, width, height);
							}
						else if (layer.Renderer != null && layer.Renderer.CanRender(layer.Data))
							layer.Renderer.Draw(g, layer.Data, ct);
						else if (layer.Renderer == null && this.itemsRenderer.CanRender(layer.Data))
							this.itemsRenderer.Draw(g, layer.Data, ct);
						else
							continue;
					}
					drawn = true;
				}
				catch (Exception ex)
				{
					MessagesLog.Add(ex, layer.Handler);
				}
			}
			return drawn;
		}

		public bool IsMapImageEmpty()
		{
			return this.mapImageEmpty;
		}

		/// <summary>
		/// The progress of all layers, scaled to outOf.
		/// </summary>
		public int GetProgress(int outOf)
		{
			int sum = 0, count = 0;
			foreach (GeoObject layer in this.layers.ToArray())
			{
				IStateTrackable st = layer.Handler as IStateTrackable;
				if (st == null)
					continue;
				sum += st.GetProgress(outOf);
				count++;
			}
			return count == 0 ? outOf : sum / count;
		}

		private void handler_Done(object sender, EventArgs e)
		{
			if (this.IsDisposed)
				return;
			if (this.IsHandleCreated && this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(this.handler_Done), sender, e);
				return;
			}
			// drawn first, so a renderer's default symbol is set when the thumbnail is made
			this.DrawMap();
			foreach (GeoObject layer in this.layers.ToArray())
				if (layer.Handler == sender)
					this.OnLayerUpdated(new LayerUpdatedEventArgs(layer));
			if (this.MapDone != null && this.layers.Count > 0)
				this.MapDone(this, EventArgs.Empty);
			this.DoneIfIdle(sender);
		}

		private void handler_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (this.IsDisposed)
				return;
			if (this.IsHandleCreated && this.InvokeRequired)
			{
				this.BeginInvoke(new ProgressChangedEventHandler(this.handler_ProgressChanged), sender, e);
				return;
			}
			this.OnMapProgressChanged(new ProgressChangedEventArgs(this.GetProgress(100), null));
		}

		private void renderer_NeedsRedraw(object sender, EventArgs e)
		{
			if (this.IsHandleCreated && this.InvokeRequired)
				this.BeginInvoke(new MethodInvoker(this.DrawMap));
			else
				this.DrawMap();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(this.BackColor);
			lock (this.drawLock)
			{
				if (this.mapImage != null)
				{
					if (this.actions.ActiveTool == MapTools.PAN)
						e.Graphics.DrawImage(this.mapImage, this.actions.PanDistX, this.actions.PanDistY);
					else
						e.Graphics.DrawImage(this.mapImage, 0, 0);
				}
			}
			if (this.actions.ActiveTool == MapTools.EXTERNAL)
				using (Pen pen = new Pen(this.ForeColor))
					e.Graphics.DrawRectangle(pen, this.actions.RectCurrent);
			base.OnPaint(e);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.FixRatio();
			this.ViewChanged();
		}

		#endregion

		#region Tools

		[DefaultValue(MapTools.PAN)]
		public MapTools MapTool
		{
			get { return this.mapTool; }
			set
			{
				if (this.mapTool == value)
					return;
				this.mapTool = value;
				this.OnMapToolChanged(EventArgs.Empty);
			}
		}

		[DefaultValue(false)]
		public bool GeometryEditContinueOnMapToolSelection { get; set; }

		[DefaultValue(false)]
		public bool GeometryEditEnableUserStop { get; set; }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left || this.actions.Active)
				return;
			if (this.mapTool == MapTools.PAN)
				this.actions.PanStart(e.X, e.Y, this.Width, this.Height, this.bbox);
			else if (this.mapTool == MapTools.ZOOMIN || this.mapTool == MapTools.ZOOMOUT)
				this.actions.RectStart(e.X, e.Y);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (this.actions.ActiveTool == MapTools.PAN)
				this.bbox = this.actions.PanBBox(e.X, e.Y);
			else if (this.actions.ActiveTool == MapTools.EXTERNAL)
				this.actions.RectSetTo(e.X, e.Y);
			if (this.actions.Active)
				this.Invalidate();
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (this.actions.ActiveTool == MapTools.PAN)
			{
				bool moved = this.actions.PanChanged;
				this.actions.PanEnd();
				// The drag has already moved the view, so the setter would see no change.
				if (moved)
				{
					this.effectTimer.Stop();
					this.ViewChanged();
				}
			}
			else if (this.actions.ActiveTool == MapTools.EXTERNAL)
			{
				Rectangle rect = this.actions.RectSetTo(e.X, e.Y);
				this.actions.RectEnd();
				this.Zoom(rect);
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button != MouseButtons.Left)
				return;
			if (this.mapTool == MapTools.CENTER)
			{
				BoundingBox box = this.bbox.Clone() as BoundingBox;
				this.actions.CenterMapStart();
				this.actions.CenterMapTo(e.X, e.Y, ref box, this.Width, this.Height);
				this.actions.CenterMapEnd();
				this.SetMapTo(box);
			}
			else if (this.mapTool == MapTools.INFO && this.InfoClicked != null)
				this.InfoClicked(this, e);
			else if (this.mapTool == MapTools.ADDNOTE && this.AddNote != null)
				this.AddNote(this, e);
			else if (this.mapTool == MapTools.EDITNOTE && this.EditNote != null)
				this.EditNote(this, e);
			else if (this.mapTool == MapTools.DELETENOTE && this.DeleteNote != null)
				this.DeleteNote(this, e);
		}

		/// <summary>
		/// A click zooms by two about the clicked point; a dragged box is zoomed into, or for zoom
		/// out the view shrinks into it.
		/// </summary>
		private void Zoom(Rectangle rect)
		{
			BoundingBox from = this.EffectRunning ? this.EffectTargetBBox : this.bbox;
			bool click = rect.Width < 4 && rect.Height < 4;
			if (this.mapTool == MapTools.ZOOMIN && !click)
			{
				this.SetMapTo(this.actions.BBoxFromRect(from, this.Width, this.Height, rect));
				return;
			}
			double factor = this.mapTool == MapTools.ZOOMIN ? 0.5 : click ? 2 : (double)this.Width / Math.Max(rect.Width, 1);
			CoordinatesTransform ct = new CoordinatesTransform(from, this.Width, this.Height);
			double x = ct.TransformToRegionX(rect.X + rect.Width / 2);
			double y = ct.TransformToRegionY(rect.Y + rect.Height / 2);
			double w = from.Width * factor / 2, h = from.Height * factor / 2;
			this.SetMapTo(new BoundingBox(x - w, y - h, x + w, y + h, from.CRS.GetSRS()));
		}

		#endregion

		protected virtual void OnLayerUpdated(LayerUpdatedEventArgs e)
		{
			if (this.LayerUpdated != null)
				this.LayerUpdated(this, e);
		}

		protected virtual void OnMapProgressChanged(ProgressChangedEventArgs e)
		{
			if (this.MapProgressChanged != null)
				this.MapProgressChanged(this, e);
		}

		protected virtual void OnMapDoneRendering(EventArgs e)
		{
			if (this.MapDoneRendering != null)
				this.MapDoneRendering(this, e);
		}

		protected virtual void OnMapToolChanged(EventArgs e)
		{
			if (this.MapToolChanged != null)
				this.MapToolChanged(this, e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.effectTimer.Dispose();
				if (this.mapImage != null)
					this.mapImage.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
