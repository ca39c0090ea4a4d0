/*
 * Shows an ordered list of GeoObject layers as docked LayerEntityControl children and keeps the
 * layers list and the child control order in step. Each Add and Insert overload funnels into one
 * full method that refuses a duplicate by reference, records the layer, hooks the entity's events
 * and, for inserts, re-sorts the children. Removal unhooks and disposes the entity. Check changes
 * and drag events from entities are forwarded here, so a drop on a child is handled as a drop on
 * the container. A drag ends back in the source's MouseMove handler, which reads the effect the
 * drop target chose and finishes the reorder or removal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DraneVio.Data;

namespace DraneVio.Windows.Forms
{
	[ToolboxBitmap(typeof(LayersContainer), "Resources.LayersContainer.bmp")]
	public class LayersContainer : UserControl
	{
		#region Public properties

		/// <summary>
		/// Holds the layer order; after UpdateOrderOfLayerEntities, each entity's child index
		/// equals its layer's position in this list.
		/// </summary>
		GeoObjectList layers = new GeoObjectList();

		/// <summary>
		/// Returns the live list itself, so edits made through it bypass the child controls and
		/// LayersChanged.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public virtual GeoObjectList Layers
		{
			get {  return layers;  }
		}

		#endregion

		#region Constructor

		public LayersContainer()
		{
		}

		#endregion

		/// <summary>
		/// Compares by identity rather than Equals, so two distinct but equal GeoObjects can both
		/// be added.
		/// </summary>
		bool LayerInLayers(GeoObject geoObj)
		{
			foreach (GeoObject go in layers)
				if (Object.ReferenceEquals(geoObj, go))
					return true;
			return false;
		}

		void entity_CheckedChanged(object sender, EventArgs e)
		{
			// Re-raised with the entity as the control, so subscribers learn which entity changed;
			// a sender that is not a Control becomes null.
			ControlEventArgs ce = new ControlEventArgs(sender as Control);
			OnCheckedChanged(ce);
		}

		void AddEntityToControl(LayerEntityControl entity)
		{
			this.Controls.Add(entity);
			// Sending to back gives the new entity the highest child index, matching a layer
			// appended to Layers. Windows Forms docks from the back of the z-order, so with
			// DockStyle.Top the highest index sits at the top.
			entity.SendToBack();
			entity.Dock = DockStyle.Top;
			// These four handlers must match the ones DisconnectEntity unhooks.
			entity.CheckedChanged += new EventHandler(entity_CheckedChanged);
			entity.MouseMove += new System.Windows.Forms.MouseEventHandler(entity_MouseMove);
			entity.DragDrop += new DragEventHandler(entity_DragDrop);
			entity.DragOver += new DragEventHandler(entity_DragOver);
		}

		#region Add overloads

		public virtual LayerEntityControl AddLayer(GeoObject geoObj, string text)
		{
			// Builds through the full overload, then hides the parts this overload has no value
			// for.
			LayerEntityControl entity = AddLayer(geoObj, text, null, false);
			entity.ShowImage = false;
			entity.ShowCheckBox = false;
			return entity;
		}

		public virtual LayerEntityControl AddLayer(GeoObject geoObj, string text, Image thumbnail)
		{
			LayerEntityControl entity = AddLayer(geoObj, text, thumbnail, false);
			entity.ShowCheckBox = false;
			return entity;
		}

		public virtual LayerEntityControl AddLayer(GeoObject geoObj, string text, bool check)
		{
			LayerEntityControl entity = AddLayer(geoObj, text, null, check);
			entity.ShowImage = false;
			return entity;
		}

		public virtual LayerEntityControl AddLayer(GeoObject geoObj, string text, Image thumbnail, bool check)
		{
			// The duplicate check runs before any change, so nothing is altered when it throws.
			if (LayerInLayers(geoObj))
				throw new DraneVioException("Item already exists in the control.");
			// Layout is suspended while the child is added and docked, so the panel lays out once.
			this.SuspendLayout();

			Layers.Add(geoObj);
			LayerEntityControl entity = new LayerEntityControl(geoObj);
			entity.SetParameters(text, thumbnail, check);
			AddEntityToControl(entity);

			this.ResumeLayout(true);
			OnLayersChanged(EventArgs.Empty);

			return entity;
		}

		public virtual LayerEntityControl AddLayer(LayerEntityControl entity)
		{
			// Checks the wrapped GeoObject rather than the entity, so a second entity around an
			// already listed layer is refused.
			if (LayerInLayers(entity.Layer))
				throw new DraneVioException("Contained GeoObject in item already exists in the control.");
			this.SuspendLayout();

			Layers.Add(entity.Layer);
			AddEntityToControl(entity);

			this.ResumeLayout(true);
			OnLayersChanged(EventArgs.Empty);

			return entity;
		}

		#endregion

		#region Insert overloads

		public virtual LayerEntityControl InsertLayer(int index, GeoObject geoObj, string text)
		{
			LayerEntityControl entity = InsertLayer(index, geoObj, text, null, false);
			entity.ShowImage = false;
			entity.ShowCheckBox = false;
			return entity;
		}

		public virtual LayerEntityControl InsertLayer(int index, GeoObject geoObj, string text, Image thumbnail)
		{
			LayerEntityControl entity = InsertLayer(index, geoObj, text, thumbnail, false);
			entity.ShowCheckBox = false;
			return entity;
		}

		public virtual LayerEntityControl InsertLayer(int index, GeoObject geoObj, string text, bool check)
		{
			LayerEntityControl entity = InsertLayer(index, geoObj, text, null, check);
			entity.ShowImage = false;
			return entity;
		}

		// show that new entity have to be shown in the Controls
		public virtual LayerEntityControl InsertLayer(int index, GeoObject geoObj, string text, Image thumbnail, bool check)
		{
			if (LayerInLayers(geoObj))
				throw new DraneVioException("Item already exists in the control.");
			this.SuspendLayout();

			// AddEntityToControl places the entity at the back as if appended, so
			// UpdateOrderOfLayerEntities is needed to move it to the child index matching index.
			Layers.Insert(index, geoObj);
			LayerEntityControl entity = new LayerEntityControl(geoObj);
			entity.SetParameters(text, thumbnail, check);
			AddEntityToControl(entity);
			UpdateOrderOfLayerEntities();

			this.ResumeLayout(true);
			OnLayersChanged(EventArgs.Empty);

			return entity;
		}

		public virtual LayerEntityControl InsertLayer(int index, LayerEntityControl entity)
		{
			if (LayerInLayers(entity.Layer))
				throw new DraneVioException("Contained GeoObject in item already exists in the control.");
			this.SuspendLayout();

			Layers.Insert(index, entity.Layer);
			AddEntityToControl(entity);
			UpdateOrderOfLayerEntities();

			this.ResumeLayout(true);
			OnLayersChanged(EventArgs.Empty);

			return entity;
		}

		#endregion

		public virtual LayerEntityControl GetLayerControl(GeoObject geoObj)
		{
			foreach (LayerEntityControl entity in Controls)
			{
				if (Object.ReferenceEquals(entity.Layer, geoObj))
					return entity;
			}
			return null;
		}

		void FindAndDisposeLayerControl(GeoObject geoObj)
		{
			// Returning at the first match also stops the foreach from continuing over a
			// collection that was just changed.
			foreach (LayerEntityControl entity in Controls)
			{
				if (Object.ReferenceEquals(entity.Layer, geoObj))
				{
					DisconnectEntity(entity);
					this.Controls.Remove(entity);
					entity.Layer = null;
					entity.Dispose();
					return;
				}
			}
		}

		/// <summary>
		/// If no entity wraps geoObj, the control pass does nothing and the list removal still
		/// runs.
		/// </summary>
		public virtual void RemoveLayer(GeoObject geoObj)
		{
			this.SuspendLayout();
			FindAndDisposeLayerControl(geoObj);
			layers.Remove(geoObj);
			this.ResumeLayout(true);
			OnLayersChanged(EventArgs.Empty);
		}

		protected virtual void RemoveLayer(LayerEntityControl entity)
		{
			this.SuspendLayout();
			DisconnectEntity(entity);
			layers.Remove(entity.Layer);
			this.Controls.Remove(entity);
			entity.Layer = null;
			entity.Dispose();
			this.ResumeLayout(true);
			OnLayersChanged(EventArgs.Empty);
		}

		public virtual void ClearLayers()
		{
			this.SuspendLayout();
			// Entities are disposed before the list is cleared, because FindAndDisposeLayerControl
			// finds each control through its layer.
			foreach (GeoObject geoObj in Layers)
				FindAndDisposeLayerControl(geoObj);
			layers.Clear();
			this.ResumeLayout(true);
			OnLayersChanged(EventArgs.Empty);
		}

		public virtual void DisconnectEntity(LayerEntityControl entity)
		{
			// Removing with new delegate instances works because delegates compare equal by target
			// and method.
			entity.CheckedChanged -= new EventHandler(entity_CheckedChanged);
			entity.MouseMove -= new System.Windows.Forms.MouseEventHandler(entity_MouseMove);
			entity.DragDrop -= new DragEventHandler(entity_DragDrop);
			entity.DragOver -= new DragEventHandler(entity_DragOver);
		}

		/// <summary>
		/// Sends each entity to the back in list order, so child indices end up equal to list
		/// positions. For example, Layers [A, B, C] ends with A at 0, B at 1 and C at 2.
		/// </summary>
		protected virtual void UpdateOrderOfLayerEntities()
		{
			foreach (GeoObject l in Layers)
			{
				foreach (LayerEntityControl entity in Controls)
					if (Object.ReferenceEquals(entity.Layer, l))
					{
						entity.SendToBack();
						break;
					}
			}
		}

		#region Events declarations

		[System.ComponentModel.Category("(DraneVio)")]
		public event ControlEventHandler CheckedChanged;

		protected virtual void OnCheckedChanged(ControlEventArgs e)
		{
			if (CheckedChanged != null) CheckedChanged(this, e);
		}

		[System.ComponentModel.Category("(DraneVio)")]
		public event EventHandler LayersChanged;

		protected virtual void OnLayersChanged(EventArgs e)
		{
			if (LayersChanged != null) LayersChanged(this, e);
		}

		#endregion

		#region Drag and drop event handling

		void entity_DragDrop(object sender, DragEventArgs e)
		{
			// Entities cover the container's surface, so their drag events are routed to the
			// container's own handlers.
			OnDragDrop(e);
		}

		void entity_DragOver(object sender, DragEventArgs e)
		{
			OnDragOver(e);
		}

		void entity_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{	// if left button isn't pressed return
			// Each left-button move starts a drag. DoDragDrop blocks until the drop ends and
			// returns the effect the target set.
			if (e.Button != MouseButtons.Left)
				return;

			// sender has to be LayerEntityControl
			LayerEntityControl entity = sender as LayerEntityControl;
			if (entity == null)
				return;

			// transfer if available
			DragDropEffects transfer = DoDragDrop(entity, DragDropEffects.Move | DragDropEffects.Copy);
			// Move means another container took the entity and already removed it from Controls,
			// so only the list and the order are updated here.
			if (transfer == DragDropEffects.Move)
			{
				this.SuspendLayout();
				layers.Remove(entity.Layer);
				UpdateOrderOfLayerEntities();
				this.ResumeLayout(true);
				OnLayersChanged(EventArgs.Empty);
			}
			else if (transfer == DragDropEffects.Copy)
			{
				// Copy is the effect OnDragDrop sets after a reorder within this container; the
				// list is already reordered, so only the children are re-sorted to match.
				this.SuspendLayout();
				UpdateOrderOfLayerEntities();
				this.ResumeLayout(true);
			}
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{	// data type is not compatible, no action
			// Accepts only LayerEntityControl data, and only as a move; OnDragDrop sets Copy
			// itself to signal a reorder.
			if (!drgevent.Data.GetDataPresent(typeof(LayerEntityControl)))
			{
				drgevent.Effect = DragDropEffects.None;
				return;
			}

			if ((drgevent.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
				drgevent.Effect = DragDropEffects.Move;
			else
				drgevent.Effect = DragDropEffects.None;
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			if (drgevent.Effect == DragDropEffects.Move)
			{	// transfer full layer entity
				LayerEntityControl entity = drgevent.Data.GetData(typeof(LayerEntityControl)) as LayerEntityControl;
				if (entity == null)
					return;

				// Drop coordinates arrive in screen space, while child Bounds are in client space.
				Point p = PointToClient(new Point(drgevent.X, drgevent.Y));
				// Stays -1 when the point is over no entity.
				int newIndex = -1;

				foreach (LayerEntityControl childEntity in Controls)
				{
					if (childEntity.Bounds.Contains(p))
					{
						newIndex = Controls.GetChildIndex(childEntity);
						break;
					}
				}

				if (Object.ReferenceEquals(this, entity.Parent))	//change of order
				{	// if point p out of the entities refer to first index
					if (newIndex < 0)
						newIndex = 0;

					int oldIndex = Controls.GetChildIndex(entity);
					if (oldIndex == newIndex)
					{
						// Setting None tells entity_MouseMove there is nothing to re-sort.
						drgevent.Effect = DragDropEffects.None;
						return;
					}

					// For example, with Layers [A, B, C] and A dropped onto C, newIndex is 2:
					// removing gives [B, C] and inserting gives [B, C, A]. The children are
					// re-sorted later in entity_MouseMove.
					Layers.Remove(entity.Layer);
					Layers.Insert(newIndex, entity.Layer);
					OnLayersChanged(EventArgs.Empty);
					drgevent.Effect = DragDropEffects.Copy;
				}
				else	// transfer new layer to this container
				{	// if point p is not over the entities refer to first index
					// Inserts after the entity under the point, or at 0 when none was hit (-1 +
					// 1).
					newIndex++;
					// disconnect from sender events
					if (entity.Parent is LayersContainer)
						(entity.Parent as LayersContainer).DisconnectEntity(entity);
					// remove entity from original group
					entity.Parent.Controls.Remove(entity);
					// insert into this group
					InsertLayer(newIndex, entity);
					// the sender will remove entity automaticly in mouse move event handler
				}
			}
		}

		#endregion
	}
}
