using System;
using System.Drawing;
using System.Windows.Forms;

using DraneVio.Content.Features;
using DraneVio.Data;
using DraneVio.Drawing;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// Implements a Windows.Forms.Control that acts as a repository for NoteEntities.
	/// </summary>
    [System.Drawing.ToolboxBitmap(typeof(NotesContainer), "Resources.NotesContainer.bmp")]
    public class NotesContainer : UserControl
	{
		#region Members
		
		/// <summary>
		/// Holds the notes in display order. A row's child index in Controls matches its note's
		/// index here, and the drop logic relies on that.
		/// </summary>
		private System.Collections.Generic.List<ItemNote>		notes = new System.Collections.Generic.List<ItemNote>();

		#endregion

		#region Constructors / Destructor

		/// <summary>
		/// Initializes a new instance of <see cref="NotesContainer"/>.
		/// </summary>
		public NotesContainer()
		{
		}

		#endregion

		#region Properties
		
		/// <summary>
		/// Gets the list, of <see cref="DraneVio.Content.Features.ItemNote"/>, containing all the ItemNotes 
		/// that have been added to the control, either by using 'AddItem' or 'InsertItem' methods or 
		/// using the control IDE in Visual Studio.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public virtual System.Collections.Generic.List<ItemNote> Notes
		{
			get { return notes; }
		}

        #endregion

        #region Methods

        /// <summary>
        /// Compares by reference, so two equal but distinct notes can both be added. Only the same
        /// instance counts as a duplicate.
        /// </summary>
        private bool NoteInNotes(ItemNote note)
        {
            foreach (ItemNote n in notes)
            {
                if (object.ReferenceEquals(note, n))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets this instance of <see cref="NotesContainer"/> as <see cref="DataFeatures"/>.
        /// </summary>
        /// <returns><see cref="DataFeatures"/> containing the ItemNotes in the <see cref="Notes"/> property of this instance.</returns>
        public virtual DataFeatures GetNotesAsDataFeatures()
        {
            // With no notes the result has an empty feature list and BBox stays null.
            DataFeatures df = new DataFeatures();
            df.Features = new DraneVio.Content.Features.ItemList();
            foreach (ItemNote note in notes)
            {
                df.Features.Add(note);
                // The first extent seeds the box and later ones are merged into it. Without the
                // null check the first merge would have nothing to add to.
                if (df.BBox == null)
                    df.BBox = note.Geometry.GeometryObject.Extent;
                else
                    df.BBox += note.Geometry.GeometryObject.Extent;
            }
            return df;
        }
        /// <summary>
        /// Gets this instance of <see cref="NotesContainer"/> as <see cref="GeoObject"/>.
        /// </summary>
        /// <returns><see cref="GeoObject"/> containing the ItemNotes in the <see cref="Notes"/> property of this instance.</returns>
        public virtual GeoObject GetNotesAsGeoObject()
        {
            return new GeoObject(this.GetNotesAsDataFeatures());
        }
        #endregion

        private void entity_CheckedChanged(object sender, EventArgs e)
        {
            // Passes the row that changed, so handlers can tell which entity fired. A sender that
            // is not a Control gives a null control.
            ControlEventArgs e2 = new ControlEventArgs(sender as Control);
            this.OnCheckedChanged(e2);
        }

        private void AddEntityToControl(NoteEntityControl entity)
        {
            // Controls.Add appends the row at the end, and SendToBack keeps it at the last child
            // index. That matches a note appended to the end of Notes.
            this.Controls.Add(entity);
            entity.SendToBack();
            // Docked controls are laid out by child index, so the order of SendToBack calls
            // decides the visual order of the rows.
            entity.Dock = DockStyle.Top;
            // Every handler attached here has a matching removal in DisconnectEntity. Both must be
            // kept in step.
            entity.CheckedChanged += new EventHandler(entity_CheckedChanged);
            entity.MouseMove += new MouseEventHandler(entity_MouseMove);
            entity.DragDrop += new DragEventHandler(entity_DragDrop);
            entity.DragOver += new DragEventHandler(entity_DragOver);
        }

        /// <summary>
        /// Adds a new note entity to this instance with the ItemNote specified.
        /// </summary>
        /// <param name="note">The note to associate with the entity that will be added.</param>
        /// <param name="text">The text parameter associated with the entity that will be added.</param>
        /// <returns><see cref="NoteEntityControl"/> that was added to this instance.</returns>
        public virtual NoteEntityControl AddNote(ItemNote note, string text)
        {
            NoteEntityControl t = this.AddNote(note, text, null, false);
            t.ShowImage = false;
            t.ShowCheckBox = false;
            return t;
        }

        /// <summary>
        /// Adds a new note entity to this instance with the ItemNote and thumbnail specified.
        /// </summary>
        /// <param name="note">The note to associate with the entity that will be added.</param>
        /// <param name="text">The text parameter associated with the entity that will be added.</param>
        /// <param name="thumbnail">The image to associate with the entity that will be added.</param>
        /// <returns><see cref="NoteEntityControl"/> that was added to this instance.</returns>
        public virtual NoteEntityControl AddNote(ItemNote note, string text, Image thumbnail)
        {
            NoteEntityControl t = this.AddNote(note, text, thumbnail, false);
            t.ShowCheckBox = false;
            return t;
        }

        /// <summary>
        /// Adds a new note entity to this instance with the ItemNote specified.
        /// </summary>
        /// <param name="note">The note to associate with the entity that will be added.</param>
        /// <param name="text">The text parameter associated with the entity that will be added.</param>
        /// <param name="check">The value to be assigned to the 'Checked' property for the entity that will be added.</param>
        /// <returns><see cref="NoteEntityControl"/> that was added to this instance.</returns>
        public virtual NoteEntityControl AddNote(ItemNote note, string text, bool check)
        {
            NoteEntityControl t = this.AddNote(note, text, null, check);
            t.ShowImage = false;
            return t;
        }

        /// <summary>
        /// Adds a new note entity to this instance with the parameters specified.
        /// </summary>
        /// <param name="note">The note to associate with the entity that will be added.</param>
        /// <param name="text">The text parameter associated with the entity that will be added.</param>
        /// <param name="thumbnail">The image to associate with the entity that will be added.</param>
        /// <param name="check">The value to be assigned to the 'Checked' property for the entity that will be added.</param>
        /// <returns><see cref="NoteEntityControl"/> that was added to this instance.</returns>
        public virtual NoteEntityControl AddNote(ItemNote note, string text, Image thumbnail, bool check)
        {
            // A note may appear only once. The check runs before any list or layout change, so a
            // duplicate leaves the control untouched.
            if (this.NoteInNotes(note))
                throw new DraneVioException("Item already exists in the control.");

            // Layout is suspended so the new docked row is laid out once, in ResumeLayout, rather
            // than on every property change.
            this.SuspendLayout();
            this.Notes.Add(note);
            NoteEntityControl entity = new NoteEntityControl(note);
            entity.SetParameters(text, thumbnail, check);
            this.AddEntityToControl(entity);
            this.ResumeLayout(true);

            // Raised after layout resumes, so handlers see the final rows.
            this.OnNotesChanged(EventArgs.Empty);

            return entity;
        }

        /// <summary>
        /// Adds a new note entity to this instance with the <see cref="NoteEntityControl"/> specified.
        /// </summary>
        /// <param name="entity"><see cref="NoteEntityControl"/> to add to this instance.</param>
        /// <returns><see cref="NoteEntityControl"/> that was added to this instance.</returns>
        public virtual NoteEntityControl AddNote(NoteEntityControl entity)
        {
            // The entity passed in is added as is. Its text, image and check state are not reset
            // here.
            if (this.NoteInNotes(entity.Note))
                throw new DraneVioException("Contained ItemNote in item already exists in the control.");

            this.SuspendLayout();
            this.Notes.Add(entity.Note);
            this.AddEntityToControl(entity);
            this.ResumeLayout(true);

            this.OnNotesChanged(EventArgs.Empty);

            return entity;
        }
        
        /// <summary>
        /// Inserts a new item at the specified index of this instance with the ItemNote specified.
        /// </summary>
        /// <param name="note">The note to associate with the entity that will be added.</param>
        /// <param name="text">The text parameter associated with the entity that will be added.</param>
        /// <returns><see cref="NoteEntityControl"/> that was inserted into this instance.</returns>
        public virtual NoteEntityControl InsertNote(int index, ItemNote note, string text)
        {
            NoteEntityControl t = this.InsertNote(index, note, text, null, false);
            t.ShowImage = false;
            t.ShowCheckBox = false;
            return t;
        }

        /// <summary>
        /// Inserts a new item at the specified index of this instance with the ItemNote and thumbnail specified.
        /// </summary>
        /// <param name="note">The note to associate with the entity that will be added.</param>
        /// <param name="text">The text parameter associated with the entity that will be added.</param>
        /// <param name="thumbnail">The image to associate with the entity that will be added.</param>
        /// <returns><see cref="NoteEntityControl"/> that was inserted into this instance.</returns>
        public virtual NoteEntityControl InsertNote(int index, ItemNote note, string text, Image thumbnail)
        {
            NoteEntityControl t = this.InsertNote(index, note, text, thumbnail, false);
            t.ShowCheckBox = false;
            return t;
        }

        /// <summary>
        /// Inserts a new item at the specified index of this instance with the ItemNote specified.
        /// </summary>
        /// <param name="note">The note to associate with the entity that will be added.</param>
        /// <param name="text">The text parameter associated with the entity that will be added.</param>
        /// <param name="check">The value to be assigned to the 'Checked' property for the entity that will be added.</param>
        /// <returns><see cref="NoteEntityControl"/> that was inserted into this instance.</returns>
        public virtual NoteEntityControl InsertNote(int index, ItemNote note, string text, bool check)
        {
            NoteEntityControl t = this.InsertNote(index, note, text, null, check);
            t.ShowImage = false;
            return t;
        }

        /// <summary>
        /// Inserts a new item at the specified index of this instance with the ItemNote specified.
        /// </summary>
        /// <param name="note">The note to associate with the entity that will be added.</param>
        /// <param name="text">The text parameter associated with the entity that will be added.</param>
        /// <param name="thumbnail">The image to associate with the entity that will be added.</param>
        /// <param name="check">The value to be assigned to the 'Checked' property for the entity that will be added.</param>
        /// <returns><see cref="NoteEntityControl"/> that was inserted into this instance.</returns>
        public virtual NoteEntityControl InsertNote(int index, ItemNote note, string text, Image thumbnail, bool check)
        {
            if (this.NoteInNotes(note))
                throw new DraneVioException("Item already exists in the control.");

            this.SuspendLayout();
            // List.Insert accepts 0 to Count and throws for any other index.
            this.Notes.Insert(index, note);
            NoteEntityControl entity = new NoteEntityControl(note);
            entity.SetParameters(text, thumbnail, check);
            // The row is first placed last like an appended one. The reorder below then moves it
            // to match its position in Notes.
            this.AddEntityToControl(entity);

            // Needed only for inserts, because the new note is not at the end of Notes.
            this.UpdateOrderOfLayerEntities();
            this.ResumeLayout(true);

            this.OnNotesChanged(EventArgs.Empty);

            return entity;
        }

        /// <summary>
        /// Inserts a new item at the specified index of this instance with the specified <see cref="NoteEntityControl"/>.
        /// </summary>
        /// <param name="entity"><see cref="NoteEntityControl"/> to add to this instance.</param>
        /// <returns><see cref="NoteEntityControl"/> that was inserted into this instance.</returns>
        public virtual NoteEntityControl InsertNote(int index, NoteEntityControl entity)
        {
            if (this.NoteInNotes(entity.Note))
                throw new DraneVioException("Contained ItemNote in item already exists in the control.");

            this.SuspendLayout();
            this.Notes.Insert(index, entity.Note);
            this.AddEntityToControl(entity);

            this.UpdateOrderOfLayerEntities();
            this.ResumeLayout(true);

            this.OnNotesChanged(EventArgs.Empty);

            return entity;
        }

        /// <summary>
        /// Gets the <see cref="NoteEntityControl"/> contained in this instance that contains the <see cref="ItemNote"/> specified.
        /// </summary>
        /// <param name="note">The <see cref="ItemNote"/> to search.</param>
        /// <returns><see cref="NoteEntityControl"/> that contains the <see cref="ItemNote"/> specified.</returns>
        public virtual NoteEntityControl GetNoteControl(ItemNote note)
        {
            // Walks Controls, not Notes, so it returns the actual row. It gives null when no row
            // holds this note.
            foreach (NoteEntityControl entity in this.Controls)
            {
                if (object.ReferenceEquals(entity.Note, note))
                    return entity;
            }
            return null;
        }

        #region Remove Items / Controls

        private void FindAndDisposeNoteControl(ItemNote note)
        {
            // The loop returns right after Controls.Remove. Continuing to enumerate a collection
            // that has just been modified would not be valid.
            foreach (NoteEntityControl entity in this.Controls)
            {
                if (object.ReferenceEquals(entity.Note, note))
                {
                    // Handlers are detached before disposal so the disposed row no longer calls
                    // back into this container.
                    this.DisconnectEntity(entity);
                    this.Controls.Remove(entity);
                    entity.Dispose();
                    return;
                }
            }
        }

        private void FindAndRemoveNoteItem(ItemNote note)
        {
            // Removes only the first reference match, which is enough because duplicates are
            // refused on add.
            for (int i = 0; i < notes.Count; i++)
            {
                if (object.ReferenceEquals(note, notes[i]))
                {
                    notes.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Removes the specified ItemNote from this instance.
        /// </summary>
        /// <param name="note"><see cref="ItemNote"/> to remove from this instance.</param>
        public virtual void RemoveNote(ItemNote note)
        {
            this.SuspendLayout();
            // A note that is not present is a no-op for both lists, but NotesChanged is still
            // raised.
            this.FindAndRemoveNoteItem(note);
            this.FindAndDisposeNoteControl(note);
            this.ResumeLayout(true);

            this.OnNotesChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Removes the specified <see cref="NoteEntityControl"/> from this instance.
        /// </summary>
        /// <param name="entity"><see cref="NoteEntityControl"/> to remove from this instance.</param>
        public virtual void RemoveNote(NoteEntityControl entity)
        {
            this.SuspendLayout();
            this.DisconnectEntity(entity);
            this.FindAndRemoveNoteItem(entity.Note);
            this.Controls.Remove(entity);
            entity.Dispose();
            this.ResumeLayout(true);

            this.OnNotesChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Removes all the ItemNote / <see cref="NoteEntityControl"/> from this instance.
        /// </summary>
        public virtual void ClearNotes()
        {
            this.SuspendLayout();
            // Only Controls changes inside this loop, so enumerating Notes is valid. The list is
            // cleared after the loop.
            foreach (ItemNote note in this.Notes)
            {
                this.FindAndDisposeNoteControl(note);
            }
            notes.Clear();
            this.ResumeLayout(true);

            this.OnNotesChanged(EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Override this method to disconnect events of the <see cref="NoteEntityControl"/> specified.
        /// </summary>
        /// <param name="entity"><see cref="NoteEntityControl"/> to disconnect/disable events.</param>
        public virtual void DisconnectEntity(NoteEntityControl entity)
        {
            // Removal with a new delegate works because delegates compare equal by target and
            // method.
            entity.CheckedChanged -= new EventHandler(entity_CheckedChanged);
            entity.MouseMove -= new MouseEventHandler(entity_MouseMove);
            entity.DragDrop -= new DragEventHandler(entity_DragDrop);
            entity.DragOver -= new DragEventHandler(entity_DragOver);
        }

        /// <summary>
        /// Reorders the entities based on the index of the ItemNotes in this instance.
        /// </summary>
        protected virtual void UpdateOrderOfLayerEntities()
        {
            // Each note's row is sent to the back in list order. Afterwards the child indexes are
            // 0..n-1 in the same order as Notes.
            foreach (ItemNote note in this.Notes)
            {
                foreach (NoteEntityControl entity in this.Controls)
                {
                    if (object.ReferenceEquals(entity.Note, note))
                    {
                        // SendToBack changes Controls while it is being enumerated, so the inner
                        // loop must stop at once.
                        entity.SendToBack();
                        break;
                    }
                }
            }
        }

        #region Events

        /// <summary>
        /// Occurs when the 'Checked' proeprty of a NoteEntityControl contained within this instance changes.
        /// </summary>
        [System.ComponentModel.Category("(DraneVio)")]
        public event ControlEventHandler CheckedChanged;

        /// <summary>
        /// Raises the 'CheckedChanged' event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnCheckedChanged(ControlEventArgs e)
        {
            if (CheckedChanged != null)
                this.CheckedChanged(this, e);
        }

        /// <summary>
        /// Occurs when an item is added or removed from this instance.
        /// </summary>
        [System.ComponentModel.Category("(DraneVio)")]
        public event EventHandler NotesChanged;

        /// <summary>
        /// Raises the 'NotesChanged' event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnNotesChanged(EventArgs e)
        {
            if (NotesChanged != null)
                this.NotesChanged(this, e);
        }

        #endregion

        #region Drag and Drop

        private void entity_DragDrop(object sender, DragEventArgs e)
        {
            this.OnDragDrop(e);
        }

        private void entity_DragOver(object sender, DragEventArgs e)
        {
            this.OnDragOver(e);
        }

        private void entity_MouseMove(object sender, MouseEventArgs e)
        {
            // Any left-button movement over a row starts a drag, and DoDragDrop blocks until the
            // drop ends.
            if (e.Button != MouseButtons.Left)
                return;

            NoteEntityControl entity = sender as NoteEntityControl;
            if (entity == null)
                return;

            // The result returned by the drop target tells this source what happened. Move means
            // another container took the entity. Copy means the rows were reordered inside this
            // one.
            DragDropEffects dde = this.DoDragDrop(entity, DragDropEffects.Move | DragDropEffects.Copy);
            if (dde == DragDropEffects.Move)
            {
                this.SuspendLayout();
                // The note is dropped from this container's Notes and its row from its controls. If
                // the target already removed the row from Controls, the search finds nothing.
                this.FindAndRemoveNoteItem(entity.Note);
                this.FindAndDisposeNoteControl(entity.Note);
                this.UpdateOrderOfLayerEntities();
                this.ResumeLayout(true);

                this.OnNotesChanged(EventArgs.Empty);
            }
            else if (dde == DragDropEffects.Copy)
            {
                this.SuspendLayout();
                this.UpdateOrderOfLayerEntities();
                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// This method is used internally by the class and should not be called by your code. Use NotesChanged for notification instead.
        /// </summary>
        /// <param name="e"><see cref="DragEventArgs"/> containing information about the drag event.</param>
        protected override void OnDragOver(DragEventArgs e)
        {
            // Only NoteEntityControl payloads are accepted. Anything else shows the no-drop
            // cursor.
            if (!e.Data.GetDataPresent(typeof(NoteEntityControl)))
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // drag may be internal or external (a note in this control or another control?)
            if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
            {
                e.Effect = DragDropEffects.Move;
                return;
            }

            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// This method is used internally by the class and should not be called by your code. Use NotesChanged for notification instead.
        /// </summary>
        /// <param name="e"><see cref="DragEventArgs"/> containing information about the drag event.</param>
        protected override void OnDragDrop(DragEventArgs e)
        {
            if (e.Effect == DragDropEffects.Move)
            {
                NoteEntityControl entity = e.Data.GetData(typeof(NoteEntityControl)) as NoteEntityControl;
                if (entity == null)
                    return;

                // Drop coordinates arrive in screen space and must be converted before testing row
                // bounds.
                Point p = this.PointToClient(new Point(e.X, e.Y));
                // Stays -1 when the pointer is over no row, for example below the last one.
                int i = -1;
                foreach (NoteEntityControl c in this.Controls)
                {
                    if (c.Bounds.Contains(p))
                    {
                        // The child index of the row under the pointer is used as the target index
                        // in Notes. This works because the two orders match.
                        i = this.Controls.GetChildIndex(c);
                        break;
                    }
                }

                if (object.ReferenceEquals(this, entity.Parent))
                {
                    // A drop on empty space moves the note to index 0.
                    if (i < 0)
                        i = 0;

                    int j = this.Controls.GetChildIndex(entity);
                    // Dropping a row onto itself changes nothing. Effect None makes the source
                    // skip both branches.
                    if (j == i)
                    {
                        // no difference, so exit
                        e.Effect = DragDropEffects.None;
                        return;
                    }

                    // After the note is removed, later indexes shift down by one. Inserting at i
                    // still lands the note at the hovered row's old position.
                    this.FindAndRemoveNoteItem(entity.Note);
                    this.Notes.Insert(i, entity.Note);

                    // Only Notes changes here. The source's MouseMove handler realigns the rows
                    // when it sees Copy.
                    this.OnNotesChanged(EventArgs.Empty);

                    // Copy is used as a marker so the source reorders instead of disposing the
                    // row. The note stays in this container.
                    e.Effect = DragDropEffects.Copy;
                    return;
                }

                // A foreign note is placed after the row under the pointer. With no row hit, -1
                // becomes 0.
                i++;
                if (entity.Parent is NotesContainer)
                    (entity.Parent as NotesContainer).DisconnectEntity(entity);
                // A control can have only one parent, so it is taken out of the old container's
                // Controls first.
                entity.Parent.Controls.Remove(entity);
                // InsertNote refuses a note already held here and attaches this container's
                // handlers to the entity.
                this.InsertNote(i, entity);
            }
        }

        #endregion
    }
}
