/*
 * Handles the main form's personal map notes, its zoom history and its layer list, and keeps each
 * on-screen list in step with the map control. Notes are edited through a shared dialog and then
 * placed in the notes container. The container's change handler copies the notes into the note
 * data and shows or hides the notes layer on the map. The map extent history uses two stacks,
 * where the top of the previous stack is the current view, and each extent change is reported to
 * the extenders. Layers added from the add-layer dialog get a list entry with a context menu, a
 * thumbnail and double-click handlers that open the symbol or properties dialogs.
 */
using System;
using System.Windows.Forms;

using DraneVio;
using DraneVio.Drawing;
using DraneVio.Geometries;
using DraneVio.Windows.Forms;
using DraneVio.Content;
using DraneVio.Content.Features;
using DraneVio.Data;

using System.Drawing;
using Gaia.ExtenderHelper;

namespace Gaia
{
    public partial class FormGaiaMain : Form
    {
        #region Notes handling

        /// <summary>
        /// Shows the notes layer unless the display mode is 2 (hidden) or the layer holds no data.
        /// When it is shown, it is marked as an overlay on every call, not only when it is first
        /// added.
        /// </summary>
        private void UpdateMyNotesInMap()
        {
            bool added = multiMap1.Layers.Contains(goMyNotes);
            if (myNotesShowNotes == 2 || !goMyNotes.HasData())
            {
                if (added)
                {
                    multiMap1.RemoveLayer(goMyNotes);
                }
            }
            else
            {
                if (!added)
                {
                    multiMap1.AddLayer(goMyNotes);
                }
                multiMap1.SetAsOverlay(goMyNotes);
            }
        }

        /// <summary>
        /// Toggles the note-dragging tool. Clicking while the tool is active goes back to panning.
        /// </summary>
        private void toolStripButtonDragNote_Click(object sender, EventArgs e)
        {
            if (multiMap1.MapTool == MapTools.DRAGNOTE)
            {
                multiMap1.MapTool = MapTools.PAN;
            }
            else
            {
                multiMap1.MapTool = MapTools.DRAGNOTE;
            }
            UpdateMapToolsUI();
        }

        /// <summary>
        /// Toggles the note-adding tool. Adding a note itself resets the tool to PAN in
        /// multiMap1_AddNote.
        /// </summary>
        private void toolStripButtonAddNote_Click(object sender, EventArgs e)
        {
            if (multiMap1.MapTool == MapTools.ADDNOTE)
            {
                multiMap1.MapTool = MapTools.PAN;
            }
            else
            {
                multiMap1.MapTool = MapTools.ADDNOTE;
            }
            UpdateMapToolsUI();
        }   

        /// <summary>
        /// Toggles the delete tool. Either way the selected note is cleared so that a selection
        /// made under another tool is not deleted, and the map and overlay are redrawn to drop its
        /// highlight.
        /// </summary>
        private void toolStripButtonDelNote_Click(object sender, EventArgs e)
        {
            if (multiMap1.MapTool == MapTools.DELETENOTE)
            {
                multiMap1.MapTool = MapTools.PAN;
                currentlySelectedNote = null;
            }
            else
            {
                multiMap1.MapTool = MapTools.DELETENOTE;
                currentlySelectedNote = null;
            }
            UpdateMapToolsUI();
            UpdateMapWithExternalLayers();
            RedrawMapOverlay();
        }

        /// <summary>
        /// Same toggle as the delete tool, for editing. Clearing the selection keeps a stale
        /// highlight from being edited on the next click.
        /// </summary>
        private void toolStripButtonEditNote_Click(object sender, EventArgs e)
        {
            if (multiMap1.MapTool == MapTools.EDITNOTE)
            {
                multiMap1.MapTool = MapTools.PAN;
                currentlySelectedNote = null;
            }
            else
            {
                multiMap1.MapTool = MapTools.EDITNOTE;
                currentlySelectedNote = null;
            }
            UpdateMapToolsUI();
            UpdateMapWithExternalLayers();
            RedrawMapOverlay();
        }

        /// <summary>
        /// Empties the container, then fills the notes list from the feature list of goNotes. It
        /// returns early, leaving the list empty, when there is no data or no feature list. Every
        /// feature is cast to ItemNote.
        /// </summary>
        private void AddNotesLayer(GeoObject goNotes, NotesContainer container)
        {
            container.ClearNotes();
            if (goNotes.Data == null) return;

            ItemList il = ((DataFeatures) goNotes.Data).Features;
            if (il == null) return;

            foreach (ItemNote note in il)
            {
                AddNoteEntity(note, notesContainerMyNotes, contextMenuStripMyNoteEntity, false);
            }
        }

        /// <summary>
        /// Builds one list entry. The thumbnail is a new bitmap the size of the entry's picture
        /// box, with the note's point symbol drawn at the image width. Background and text colours
        /// come from the note symbol, so the note must carry a SymbolNote.
        /// </summary>
        private void AddNoteEntity(ItemNote note, NotesContainer container, ContextMenuStrip contextMenu, bool showCheckBox)
        {
            NoteEntityControl entity = container.AddNote(note, note.Text, null, true);
            entity.ShowCheckBox = showCheckBox;
            Image img = new Bitmap(entity.PictureBoxNoteThumbnail.Width, entity.PictureBoxNoteThumbnail.Height);
            SymbolNote noteSymbol = note.Symbol as SymbolNote;
            Symbol.DrawPointOnImage(noteSymbol.PointSymbol, img, img.Width);
            entity.PictureBoxNoteThumbnail.Image = img;
            entity.BackColor = noteSymbol.BrushColor;
            entity.LabelNoteText.ContextMenuStrip = contextMenu;
            entity.LabelNoteText.ForeColor = noteSymbol.TextColor;
            entity.ShowSidePanel = false;
        }

        /// <summary>
        /// The dialog works on a clone of the note and of its symbol. Cancelling leaves the
        /// original untouched.
        /// </summary>
        private void EditNote(NoteEntityControl entity)
        {
            ItemNote note = entity.Note.Clone() as ItemNote;
            if (note.Symbol is ICloneable) note.Symbol = ((ICloneable) entity.Note.Symbol).Clone();

            // The previous note and symbol held by the shared dialog are disposed before they are
            // replaced, so each edit releases the last one.
            if (noteEditDialog.NoteData != null) noteEditDialog.NoteData.Dispose();
            if (noteEditDialog.NoteSymbol != null) noteEditDialog.NoteSymbol.Dispose();

            noteEditDialog.NoteData = note;
            noteEditDialog.NoteSymbol = note.Symbol as SymbolNote;

            // Any result other than OK discards the cloned copy, which stays in the dialog until
            // the next edit disposes it.
            if (noteEditDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            DataFeatures dfMyNotes = goMyNotes.Data as DataFeatures;


            // The index is found by reference in the container's Notes list and is also used as
            // the position in goMyNotes' feature list. This relies on the two lists holding the
            // same order, which notesContainerMyNotes_NotesChanged maintains by copying the list
            // in order.
            int index = GetNoteIndex(entity.Note);
            ItemNote newNote = noteEditDialog.NoteData.Clone() as ItemNote;
            dfMyNotes.Features[index] = newNote;

            // The old note is disposed only after its index has been looked up, because
            // GetNoteIndex compares references against the entry's current note.
            entity.Note.Dispose();
            entity.Note = newNote;

            notesContainerMyNotes.Notes[index] = newNote;
            Image img = new Bitmap(entity.PictureBoxNoteThumbnail.Width, entity.PictureBoxNoteThumbnail.Height);
            SymbolNote noteSymbol = newNote.Symbol as SymbolNote;
            Symbol.DrawPointOnImage(noteSymbol.PointSymbol, img, img.Width);
            // The old thumbnail bitmap is disposed before the new one is assigned, so each edit
            // releases the previous image.
            entity.PictureBoxNoteThumbnail.Image.Dispose();
            entity.PictureBoxNoteThumbnail.Image = img;

            entity.BackColor = noteSymbol.BrushColor;
            entity.LabelNoteText.Text = entity.Note.Text;
            entity.LabelNoteText.ForeColor = noteSymbol.TextColor;


        }
        /// <summary>
        /// Events raised off the UI thread are posted back to it with BeginInvoke, re-entering this
        /// handler there with the form as sender.
        /// </summary>
        private void multiMap1_AddNote(object sender, MouseEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MouseEventHandler(multiMap1_AddNote), new object[] { this, e });
                return;
            }

            ItemNote note;
            try
            {
                // Reuses the dialog's last note as a template, so the symbol chosen last carries
                // over. Text and media are reset so that only the style is inherited.
                note = noteEditDialog.NoteData;
                if (note != null)
                {
                    note.Text = "";
                    note.Media = null;
                }
                else
                {
                    note = new ItemNote();
                }
                note.DateTime = DateTime.Now;

                // Converts the mouse pixel to map coordinates using the current extent and the
                // control size. For example, in a 400x200 control showing x 0..40, a click at
                // pixel x 100 maps to x 10.
                CoordinatesTransform ct = new CoordinatesTransform(multiMap1.BBox, multiMap1.Width, multiMap1.Height);
                DraneVio.Geometries.Point location = ct.TransformToRegion(e.X, e.Y);
                note.Geometry = new ItemGeometry(location);
                noteEditDialog.NoteData = note;


                if (noteEditDialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                // The new note is a clone with a fresh Guid. Repeated adds from the same template
                // therefore never share an instance or an id.
                ItemNote newNote = noteEditDialog.NoteData.Clone() as ItemNote;
                newNote.Id = Guid.NewGuid();

                // Never add directly to myNotesData - if done, cannot undo change
                AddNoteEntity(newNote, notesContainerMyNotes, contextMenuStripMyNoteEntity, false);

                UpdateMapWithExternalLayers();
                RedrawMapOverlay();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, "Gaia error - Could not create the note", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            finally
            {
                // Runs after success, cancel and error alike, so adding a note is always a
                // one-shot tool that ends in PAN.
                multiMap1.MapTool = MapTools.PAN;
                UpdateMapToolsUI();
            }
        }

        private void multiMap1_DeleteNote(object sender, MouseEventArgs e)
        {
            // Does nothing unless a note was selected beforehand; the mouse position itself is not
            // used here.
            if (currentlySelectedNote == null) return;
            ClearOverlay();
            notesContainerMyNotes.RemoveNote(currentlySelectedNote);
        }

        private void multiMap1_EditNote(object sender, MouseEventArgs e)
        {
            // The selection is tested before marshalling to the UI thread, so a call with no
            // selection returns on whatever thread raised it.
            if (currentlySelectedNote == null) return;

            if (InvokeRequired)
            {
                BeginInvoke(new MouseEventHandler(multiMap1_EditNote), new object[] { this, e });
                return;
            }

            NoteEntityControl entity = notesContainerMyNotes.GetNoteControl(currentlySelectedNote);
            EditNote(entity);

            ClearOverlay();

            // The selection is cleared after editing, so the next click must select a note again.
            currentlySelectedNote = null;
            RedrawMapOverlay();
        }

        /// <summary>
        /// Display mode for the notes. 0 shows them in full, 1 draws each as a point and 2 hides
        /// the layer. Values above 2 wrap to 0.
        /// </summary>
        private short MyNotesShowNotes
        {
            get { return myNotesShowNotes; }
            set
            {
                myNotesShowNotes = value;
                // Wraps the cycle. For example, 2 plus 1 gives 3, which is stored as 0. A negative
                // value reaches the default branch and returns after being stored, without
                // touching the button image or the symbols.
                if (myNotesShowNotes > 2) myNotesShowNotes = 0;

                SymbolNote note;
                switch (myNotesShowNotes)
                {
                    case 0:
                        buttonMyNotesOpenClose.Image = Properties.Resources.NotesAreDisplayed_20x20;
                        break;
                    case 1:
                        buttonMyNotesOpenClose.Image = Properties.Resources.NotesAreNotDisplayed_20x20;
                        break;
                    case 2:
                        buttonMyNotesOpenClose.Image = Properties.Resources.NotesAreHidden_20x20;
                        break;
                    default:
                        return;
                }

                // Without note data only the button image changes and no redraw is done.
                if (goMyNotes == null || goMyNotes.Data == null || !goMyNotes.Data.HasData()) return;
                foreach (ItemNote noteItem in ((DataFeatures)goMyNotes.Data).Features)
                {
                    // Every note's symbol is switched between point and full drawing. Only mode 1
                    // draws points; modes 0 and 2 set full drawing.
                    note = noteItem.Symbol as SymbolNote;
                    note.DrawAsPoint = (myNotesShowNotes == 1);
                }

                UpdateMapWithExternalLayers();
                RedrawMapOverlay();
            }
        }

        private void buttonMyNotesOpenClose_Click(object sender, EventArgs e)
        {
            // Each click advances the mode by one, cycling 0, 1, 2 and back to 0 through the
            // setter.
            MyNotesShowNotes += 1;
        }

        private void notesContainerMyNotes_NotesChanged(object sender, EventArgs e)
        {
            // The flag lets callers make bulk changes to the container without triggering a
            // rebuild and redraw for each one.
            if (disableNotesChanged) return;

            // Rebuilds the notes data as an in-order copy of the container's list. The capacity is
            // set first, so the loop adds without regrowing.
            myNotesData.Features.Clear();
            myNotesData.Features.Capacity = notesContainerMyNotes.Notes.Count;
            for (int i = 0; i < notesContainerMyNotes.Notes.Count; i++)
            {
                myNotesData.Features.Add(notesContainerMyNotes.Notes[i]);
            }
            // Entries added without a menu get the notes context menu on their label.
            foreach (NoteEntityControl entity in notesContainerMyNotes.Controls)
            {
                if (entity.ContextMenu == null)
                {
                    entity.LabelNoteText.ContextMenuStrip = contextMenuStripMyNoteEntity;
                }
            }

            // Marks the session as modified so the change can be saved.
            gsfChanged = true;

            UpdateMyNotesInMap();
            ClearOverlay();
            RedrawMapOverlay();
        }

        /// <summary>
        /// Walks from the clicked menu item to its owning strip, then to the label that opened it,
        /// then to the entry that holds the label. Any missing link ends the handler quietly.
        /// </summary>
        private void toolStripMenuItemMyNoteGoto_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (item == null) return;
            ContextMenuStrip cms = (ContextMenuStrip) item.Owner;
            if (cms == null) return;
            Label label = cms.SourceControl as Label;
            if (label == null) return;
            NoteEntityControl entity = label.Parent as NoteEntityControl;
            if (entity == null) return;

            // Only notes with point geometry can be centred on; other geometry types are ignored.
            DraneVio.Geometries.Point note = entity.Note.Geometry.GeometryObject as DraneVio.Geometries.Point;
            if (note == null) return;

            multiMap1.SetMapTo(note.X, note.Y);
        }

        private void editToolStripMenuItemMyNoteEdit_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (item == null) return;
            ContextMenuStrip cms = (ContextMenuStrip) item.Owner;
            if (cms == null) return;
            Label label = cms.SourceControl as Label;
            if (label == null) return;
            NoteEntityControl entity = label.Parent as NoteEntityControl;
            if (entity == null) return;

            // Redraws the overlay after the edit; EditNote updates the entry and the data but not
            // the overlay.
            EditNote(entity);
            RedrawMapOverlay();
        }

        private void deleteToolStripMenuItemMyNoteDelete_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (item == null) return;
            ContextMenuStrip cms = (ContextMenuStrip) item.Owner;
            if (cms == null) return;
            Label label = cms.SourceControl as Label;
            if (label == null) return;
            // The entry is not checked here; ClearNote returns on null.
            NoteEntityControl entity = label.Parent as NoteEntityControl;

            // The note's symbol, the note and the thumbnail control are disposed before the entry
            // leaves the container.
            ClearNote(entity);
            notesContainerMyNotes.RemoveNote(entity);

            // Takes the notes layer off the map once the last note is deleted.
            if (notesContainerMyNotes.Notes.Count == 0 && multiMap1.Layers.Contains(goMyNotes))
            {
                multiMap1.RemoveLayer(goMyNotes);
            }

            RedrawMapOverlay();
        }

        private void deleteAllNotesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With no notes there is nothing to confirm, so the question is not asked.
            if (notesContainerMyNotes.Notes.Count <= 0) return;

            if (MessageBox.Show("Are you sure you want to permanently discard all notes?", "Gaia - Delete all notes", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }
            RemoveAllNotes();
        }

        /// <summary>
        /// Hit test in map pixels. The loop runs from the last note to the first, so when symbols
        /// overlap, the note later in the list wins. It returns null when no symbol contains the
        /// point.
        /// </summary>
        private ItemNote GetNoteFromLocation(CoordinatesTransform ct, int x, int y)
        {
            ItemNote note;

            for (int i = notesContainerMyNotes.Notes.Count - 1; i >= 0; i--)
            {
                note = notesContainerMyNotes.Notes[i];
                SymbolNote noteSymbol = note.Symbol as SymbolNote;
                DraneVio.Geometries.Point noteLoc = note.Geometry.GeometryObject as DraneVio.Geometries.Point;

                if (noteSymbol.IsPointInSymbol(noteLoc, ct, x, y))
                {
                    return note;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a note by reference, not by value equality, and returns -1 when it is not in the
        /// container.
        /// </summary>
        private int GetNoteIndex(ItemNote note)
        {
            for (int i = notesContainerMyNotes.Notes.Count - 1; i >=0; i--)
            {
                if (object.ReferenceEquals(note, notesContainerMyNotes.Notes[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds a highlighted copy of a note to the overlay. The copy gets the shared
        /// selectedNoteSymbol with the note's size and display flags, so every overlay note shares
        /// one symbol instance holding the values set last.
        /// </summary>
        private void AddNoteFeatureToOverlay(ItemNote note)
        {
            ItemNote newNote = note.Clone() as ItemNote;

            selectedNoteSymbol.Width = ((SymbolNote)newNote.Symbol).Width;
            selectedNoteSymbol.Height = ((SymbolNote)newNote.Symbol).Height;
            selectedNoteSymbol.ShowNote = ((SymbolNote)newNote.Symbol).ShowNote;
            selectedNoteSymbol.DrawAsPoint = ((SymbolNote)newNote.Symbol).DrawAsPoint;
            newNote.Symbol = selectedNoteSymbol;

            // Media is dropped from the highlight copy, since only the symbol is needed to draw
            // it.
            newNote.Media = null;


            overlayData.Features.Add(newNote);
        }

        /// <summary>
        /// Releases one entry: it detaches the context menus, disposes the symbol when it is
        /// disposable, disposes the note, and clears and disposes the thumbnail picture box. Null
        /// is ignored.
        /// </summary>
        private void ClearNote(NoteEntityControl entity)
        {
            if (entity == null) return;

            entity.LabelNoteText.ContextMenuStrip = null;

            if (entity.Note.Symbol is IDisposable)
                ((IDisposable) entity.Note.Symbol).Dispose();

            entity.Note.Dispose();

            entity.ContextMenuStrip = null;
            entity.PictureBoxNoteThumbnail.Image = null;
            entity.PictureBoxNoteThumbnail.Dispose();
        }

        /// <summary>
        /// Releases every entry first, then removes the notes layer from the map, and only then
        /// empties the container.
        /// </summary>
        private void RemoveAllNotes()
        {
            foreach (NoteEntityControl entity in notesContainerMyNotes.Controls)
            {
                ClearNote(entity);
            }

            if (multiMap1.Layers.Contains(goMyNotes))
            {
                multiMap1.RemoveLayer(goMyNotes);
            }

            notesContainerMyNotes.ClearNotes();
        }
        #endregion


        /// <summary>
        /// Clears the bounding box history, keeping only the current bounding box
        /// </summary>
        private void ClearBBoxHistory()
        {
            // Both stacks are emptied, and AddNewBBox then pushes the current extent as the only
            // history entry, provided that extent passes its checks.
            prevBBox.Clear();
            nextBBox.Clear();
            AddNewBBox();
        }

        /// <summary>
        /// Adds new bbox - considering current bbox as the last one in prev and no next stored
        /// </summary>
        private void AddNewBBox()
        {
            try
            {
                // Extents that are invalid, have zero width or height, or equal the top of the
                // history by the == operator are not recorded. Any exception thrown by these
                // checks also skips recording.
                if (!multiMap1.BBox.IsValid() || multiMap1.BBox.Width == 0 || multiMap1.BBox.Height == 0 ||
                    (prevBBox.Count > 0 && multiMap1.BBox == prevBBox.Peek())) return; // check also if different than current bbox
            }
            catch
            {
                return;
            }

            // A recorded extent marks the session as modified.
            gsfChanged = true;

            // A clone is pushed so later changes to the map's box do not alter the history. A new
            // extent discards the forward history, as in browser navigation.
            prevBBox.Push(multiMap1.BBox.Clone() as BoundingBox);
            nextBBox.Clear();

            // Enviar mensagem de atualizaçao das views

            gaiaToExtendersEventsHandler.OnSetMapBBox(new BBoxEventArgs(multiMap1.BBox.MinX, multiMap1.BBox.MinY, multiMap1.BBox.MaxX, multiMap1.BBox.MaxY, multiMap1.BBox.CRS.GetSRS()));
            
        }

        /// <summary>
        /// Sets previous bbox 
        /// </summary>
        private void GoToPreviousBBox()
        {
            // The top of prevBBox is the current view, so going back needs at least two entries.
            // For example, with [A, B, C] and C on top, C moves to the forward stack and the map
            // shows B.
            if (prevBBox.Count <= 1) return;

            nextBBox.Push(prevBBox.Pop().Clone() as BoundingBox);
            multiMap1.BBox = prevBBox.Peek();
            multiMap1.RefreshData();

            // Enviar mensagem de atualizaçao das views
            gaiaToExtendersEventsHandler.OnSetMapBBox(new BBoxEventArgs(multiMap1.BBox.MinX, multiMap1.BBox.MinY, multiMap1.BBox.MaxX, multiMap1.BBox.MaxY, multiMap1.BBox.CRS.GetSRS()));

        }

        /// <summary>
        /// Sets next bbox 
        /// </summary>
        private void GoToNextBBox()
        {
            // Forward moves the top of nextBBox back onto prevBBox, where it becomes the current
            // view again, and gives the map a clone of it.
            if (nextBBox.Count <= 0) return;

            BoundingBox item = nextBBox.Pop();
            prevBBox.Push(item);
            multiMap1.BBox = item.Clone() as BoundingBox;
            multiMap1.RefreshData();

            // Enviar mensagem de atualizaçao das views
            gaiaToExtendersEventsHandler.OnSetMapBBox(new BBoxEventArgs(multiMap1.BBox.MinX, multiMap1.BBox.MinY, multiMap1.BBox.MaxX, multiMap1.BBox.MaxY, multiMap1.BBox.CRS.GetSRS()));

        }

        #region Layers handling
        /// <summary>
        /// Creates the add-layer, layer-info and properties dialogs once, subscribes to the
        /// add-layer event, and seeds the one-click service combo with a placeholder entry at index
        /// 0.
        /// </summary>
        private void InitLayerHandling()
        {
            formAddLayer = new FormAddLayer();
            formAddLayer.Width = 784;
            formAddLayer.Height = 650;
            formAddLayer.AddLayer += new AddLayerEventHandler(formAddLayer_AddLayer);

            formLayersInfo = new FormLayersInfo();

            formProperties = new FormProperties(this, symbolSelectorDialog);

            toolStripComboBoxOneClickSelectLayer.Items.Add("[Select service]");
            toolStripComboBoxOneClickSelectLayer.SelectedIndex = 0;
        }

        private void formAddLayer_AddLayer(object sender, AddLayerEventArgs e)
        {
            // Events that arrive after the form is disposed are dropped. Events from other threads
            // are posted back to the UI thread.
            if (IsDisposed) return;

            if (InvokeRequired)
            {
                BeginInvoke(new AddLayerEventHandler(formAddLayer_AddLayer), new object[] { sender, e });
                return;
            }

            // Only the first layer added to an empty list moves the map to its extent. Later
            // layers keep the current view.
            if (e.Item != null && layersContainer1.Layers.Count <= 0)
            {
                ZoomToLayerExtent(e.Item);
            }
            
            try
            {
                CreateLayerEntity(e.Item, true);
            }
            catch (Exception err)
            {
                // Read or refresh errors from CreateLayerEntity are shown in the status bar
                // instead of being raised.
                toolStripStatusLabel1.Text = "Error reading \"" + e.Item.Title + "\"" + err.Message;
            }
        }

        /// <summary>
        /// Adds a list entry for a layer and optionally loads its data. Exceptions after the entry
        /// is created still propagate, but the finally block has already wired the entry.
        /// </summary>
        private void CreateLayerEntity(GeoObject go, bool refresh)
        {
            if (go == null) return;

            LayerEntityControl entity = null;

            try
            {
                entity = layersContainer1.AddLayer(go, go.Title, null, go.Visible);
                entity.BackColor = Color.WhiteSmoke;
                try
                {
                    // Tooltip errors are swallowed so that a bad comment cannot stop the layer
                    // from being added.
                    toolTip1.SetToolTip(entity.LabelLayerText, go.Comments);
                }
                catch
                {}

                // The context menu depends on the handler type. Virtual Earth and Yahoo layers get
                // their own menus; all others get the general layer menu.
                if (entity.Layer.Handler is DraneVio.Content.Microsoft.VirtualEarth.HandlerVirtualEarth)
                {
                    entity.ContextMenuStrip = contextMenuStripLayerEntityVE;
                }
                else if (entity.Layer.Handler is DraneVio.Content.Yahoo.Maps.HandlerYahooMaps)
                {
                    entity.ContextMenuStrip = contextMenuStripLayerEntityYahoo;
                }
                else
                {
                    entity.ContextMenuStrip = contextMenuStripLayerEntity;
                }

                // Fixed thumbnails are set only for Yahoo, Microsoft and OpenStreet tile handlers.
                // Other layers keep the entry's own thumbnail.
                if (go.Handler is DraneVio.Content.Yahoo.Maps.HandlerYahooMaps)
                {
                    entity.PictureBoxLayerThumbnail.Image = Properties.Resources.thumbnailYahoo;
                }
                else if (go.Handler is DraneVio.Content.Microsoft.VirtualEarth.HandlerVirtualEarth)
                {
                    entity.PictureBoxLayerThumbnail.Image = Properties.Resources.thumbnailMS;
                }
                else if (go.Handler is DraneVio.Content.OpenStreet.HandlerOpenStreet)
                {
                    entity.PictureBoxLayerThumbnail.Image = Properties.Resources.thumbnailOpenStreet;
                }

                if (refresh)
                {
                    // A handler that is both time-updatable and a file reader is refreshed and not
                    // read.
                    if (go.Handler is ITimeUpdatable)
                    {
                        ((ITimeUpdatable)go.Handler).Refresh();
                    }
                    else if (go.Handler is IFileReader)
                    {
                        ((IFileReader)go.Handler).ReadFile();
                    }
                }
            }
            finally
            {
                // Runs even when loading fails, so an entry that was added still gets its
                // double-click handlers and is scrolled into view.
                if (entity != null)
                {
                    entity.LabelLayerText.DoubleClick += new EventHandler(labelLayerText_DoubleClick);
                    entity.PictureBoxLayerThumbnail.DoubleClick += new EventHandler(PictureBoxLayerThumbnail_DoubleClick);
                    
                    layersContainer1.ScrollControlIntoView(entity);
                }
            }
        }

        /// <summary>
        /// Lets the user pick a new default symbol for feature layers. Layers without a feature
        /// renderer or a default symbol are ignored.
        /// </summary>
        private void PictureBoxLayerThumbnail_DoubleClick(object sender, EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if (pic == null) return;
            LayerEntityControl entity = pic.Parent as LayerEntityControl;
            if (entity == null) return;

            IRendererFeatures renderer = entity.Layer.Renderer as IRendererFeatures;
            if (renderer == null || renderer.DefaultSymbol == null) return;

            symbolSelectorDialog.SetView(renderer.DefaultSymbol);
            if (symbolSelectorDialog.ShowDialog() == DialogResult.OK)
            {
                // The chosen symbol is cloned so the renderer does not share the dialog's
                // instance.
                renderer.DefaultSymbol = ((ICloneable)symbolSelectorDialog.Symbol).Clone() as ISymbol;
            }

            // The thumbnail, the legend (when shown) and the layer are redrawn even after a
            // cancel.
            pic.Invalidate();

            if (panelLegend.Visible)
            {
                legend1.Redraw(entity.Layer);
            }

            RedrawMap(entity.Layer);
        }

        private void labelLayerText_DoubleClick(object sender, EventArgs e)
        {
            // The sender's parent must be a layer entry that holds a layer; otherwise nothing
            // happens.
            LayerEntityControl lec = ((Control)sender).Parent as LayerEntityControl;
            if (lec == null) return;
            if (lec.Layer == null) return;

            SetLayerProperties(lec.Layer);
        }

        private void SetLayerProperties(GeoObject go)
        {
            // Does nothing before InitLayerHandling has created the dialog, or when the dialog
            // refuses the layer.
            if (formProperties == null) return;

            if (!formProperties.SetLayer(go))
            {
                return;
            }

            if (formProperties.ShowDialog() == DialogResult.OK)
            {
                // Runs only after OK. A changed extent zooms to the layer; otherwise the data may
                // be refreshed.
                UpdateLayerEntityThumbnail(go);

                if (formProperties.ExtentChanged)
                {
                    ZoomToLayerExtent(go);
                }
                else // if extent was not set to the layer, but data was updated
                {
                    try
                    {
                        // Only time-updatable handlers that are not file readers are refreshed,
                        // and a HandlerObject is skipped when BlockDataUpdate is set. Refresh
                        // errors are swallowed so the redraw below still runs.
                        if (go.Handler != null && 
                            go.Handler is ITimeUpdatable && 
                            !(go.Handler is IFileReader))
                        {
                            if (!(go.Handler is HandlerObject) ||
                                (go.Handler is HandlerObject && !((HandlerObject) go.Handler).BlockDataUpdate))
                            {
                                ((ITimeUpdatable)go.Handler).Refresh();
                            }
                        }
                    }
                    catch{                }
                }
                // The map layer and, when visible, its legend are redrawn after every OK.
                multiMap1.Redraw(go);
                if (panelLegend.Visible)
                {
                    legend1.Redraw(go);
                }
            }
        }

        private void ZoomToLayerExtent(GeoObject go)
        {
            // Try first to zoom to layerinfo bbox, that may differ from the geoobject bbox
            LayerInfo info = go.Tag as LayerInfo;
            // A valid LayerInfo extent from the tag is preferred over the object's own box.
            if (info != null && info.BBox != null && info.BBox.IsValid())
            {
                multiMap1.BBox = info.BBox.Clone() as BoundingBox;
                multiMap1.RefreshData();
            }
            else // otherwise, use the geoobject bbox
            {
                if (go.BBox != null && go.BBox.IsValid())
                {
                    multiMap1.BBox = go.BBox.Clone() as BoundingBox;
                    // A zero-size box, such as one from a single point, is expanded by 0.001 so
                    // the map gets a usable extent.
                    if (multiMap1.BBox.Width == 0 || multiMap1.BBox.Height == 0)
                    {
                        multiMap1.BBox.Expand(0.001);
                    }
                    multiMap1.RefreshData();
                }
                else
                {
                    // With no valid extent at all, the map shows the whole world.
                    multiMap1.SetToWorld = true;
                }
            }
        }
        #endregion

        #region FormMain
        /// <summary>
        /// Always returns false; it reads no state and has no side effects.
        /// </summary>
        public bool ThumbnailCallback()
        {
            return false;
        }
        #endregion
    }
}
