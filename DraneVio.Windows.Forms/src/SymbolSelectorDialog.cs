/*
 * Shows a dialog for browsing a SymbolLibrary, choosing a point, line or area symbol, and
 * adjusting its colour, size, rotation and alpha with a live preview. Init stores two clones of
 * the given symbol: originalSymbol, which Cancel restores, and workSymbol, which is edited and
 * exposed through Symbol. Init also sets the library's SymbolType to the symbol's geometry family.
 * The list and group combo are filled lazily on the first Shown event through InitList, which
 * skips rebuilding when the group filter has not changed. Edit handlers write to workSymbol and
 * call DrawPreview, which pushes the symbol's values back into the controls while
 * disableSymbolUpdate is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraneVio.Drawing;
using DraneVio.Geometries;

namespace DraneVio.Windows.Forms
{
  /// <summary>
  /// a dialog implementing the symbol selector
  /// </summary>
  public class SymbolSelectorDialog : System.Windows.Forms.Form
  {
    /// <summary>
    /// The copy Cancel restores. OK replaces it with a clone of workSymbol, so a later Cancel
    /// returns to the last accepted symbol.
    /// </summary>
    private Symbol originalSymbol;
    /// <summary>
    /// The symbol being edited. Selections and edits replace or change this clone, never the
    /// caller's instance or the library item it came from.
    /// </summary>
    private Symbol workSymbol;
    private SymbolLibrary symbolsLib;
    /// <summary>
    /// Group passed to Init. A null value means InitList shows every group.
    /// </summary>
    private string groupNameFilter;
    /// <summary>
    /// Used only when it is above 0 and the selected library symbol is a SymbolPoint.
    /// </summary>
    private int selectedPointSize;
    /// <summary>
    /// Makes the Shown handler populate the list once per Init. SetView sets it back to true.
    /// </summary>
    private bool firstTime = true;
    /// <summary>
    /// The sentinel differs from every real filter and from null, so the first InitList call always
    /// builds, even for InitList(null).
    /// </summary>
    private string currentGroupFilter = "##notset##"; // is needed because comboBox.SelectedIndex cannot be set properly
    /// <summary>
    /// Set while DrawPreview writes symbol values into controls. The ValueChanged handlers then
    /// only sync their track bars, without writing back to the symbol or redrawing again.
    /// </summary>
    private bool disableSymbolUpdate = false;
    /// <summary>
    /// Set around the programmatic SelectedIndex = 0 in the Shown handler. Without it, the
    /// selection event would call InitList(null, null) and replace a list just filtered by
    /// groupNameFilter with the unfiltered one.
    /// </summary>
    private bool comboBoxGroupSuspendSelectionEvent = false;
    /// <summary>
    /// Guards the swaps of workSymbol and originalSymbol. It defaults to the shared
    /// Common.CommonSync and can be replaced through SyncControl.
    /// </summary>
    private object syncControl = Common.CommonSync;

    /// <summary>
    /// initialises a new instance of <see cref="SymbolSelectorDialog"/>
    /// </summary>
    /// <param name="symbol">the initial symbol</param>
    /// <param name="groupName">the group name (filter)</param>
    /// <param name="library">the symbol library</param>
    public SymbolSelectorDialog(ISymbol symbol, string groupName, SymbolLibrary library)
    {
      // Must run before Init, because Init sizes the preview bitmap from pictureBoxPreview.
      InitializeComponent();
      this.Init(symbol, groupName, library);
    }


    /// <summary>
    /// initialises a new instance of <see cref="SymbolSelectorDialog"/>
    /// </summary>
    /// <param name="groupName">the group name (filter)</param>
    /// <param name="library">the symbol library</param>
    public SymbolSelectorDialog(string groupName, SymbolLibrary library) : 
      this(null, groupName, library) { }

    /// <summary>
    /// initialises a new instance of <see cref="SymbolSelectorDialog"/>
    /// </summary>
    public SymbolSelectorDialog() : this(null, null, null) { }

    /// <summary>
    /// set view
    /// </summary>
    /// <param name="symbol">the initial symbol</param>
    /// <param name="groupName">the group name (filter)</param>
    /// <param name="library">the symbol library</param>
    /// <param name="forceRefresh">force refresh of parameters</param>
    public void SetView(ISymbol symbol, string groupName, SymbolLibrary library, bool forceRefresh)
    {
      // Clears the combo and the list when forced, when there is no new or current symbol, or when
      // the new symbol's family (point, line or area) differs from the current one. Resetting
      // currentGroupFilter makes InitList rebuild. Otherwise the existing list stays, and InitList
      // skips if the filter is unchanged.
      if (forceRefresh || symbol == null || workSymbol == null ||
          (!(symbol is SymbolPoint && workSymbol is SymbolPoint) &&
           !(symbol is SymbolLine && workSymbol is SymbolLine) &&
           !(symbol is SymbolArea && workSymbol is SymbolArea)))
      {
        currentGroupFilter = "##notset##"; // refresh complete group list 
        this.comboBoxGroup.Items.Clear();
        this.listViewSymbols.Clear();
      }

      // Lets the next Shown event repopulate and redraw the preview.
      firstTime = true;  // refresh list of symols
      // The old preview bitmap is released here, before Init assigns a new one.
      try
      {
        // dispose old image string
        if (this.pictureBoxPreview.Image != null)
          this.pictureBoxPreview.Image.Dispose();
      }
      catch { } // this should in fact not happen

      this.Init(symbol, groupName, library);
    }

    /// <summary>
    /// set view
    /// </summary>
    /// <param name="symbol">the initial symbol</param>
    /// <param name="groupName">the group name (filter)</param>
    /// <param name="library">the symbol library</param>
    public void SetView(ISymbol symbol, string groupName, SymbolLibrary library)
    {
      this.SetView(symbol, groupName, library, false);
    }

    /// <summary>
    /// set view
    /// </summary>
    /// <param name="symbol">the initial symbol</param>
    /// <param name="groupName">the group name (filter)</param>
    public void SetView(ISymbol symbol, string groupName)
    {
      // Keeps the library stored from earlier calls.
      this.SetView(symbol, groupName, this.symbolsLib, false);
    }

    /// <summary>
    /// set view
    /// </summary>
    /// <param name="symbol">the initial symbol</param>
    public void SetView(ISymbol symbol)
    {
      // Keeps the stored group filter and library.
      this.SetView(symbol, this.groupNameFilter, this.symbolsLib, false);
    }

    /// <summary>
    /// redraws the preview
    /// </summary>
    /// <remarks>
    /// this is required if you have updated the very symbol in this control object via the exposed
    /// <see cref="Symbol"/> or the complete library via <see cref="SymbolLibrary"/>.
    /// </remarks>
    public void Redraw()
    {
      // Passes workSymbol into Init, so originalSymbol also becomes the current edited state.
      // forceRefresh rebuilds the list, for example after library changes.
      this.SetView(this.workSymbol, this.groupNameFilter, this.symbolsLib, true);
    }

    /// <summary>
    /// Prepares a blank preview bitmap, clones the symbol, stores the filter and library, and
    /// derives the library's SymbolType. When symbol is null, the previous work and original
    /// symbols are kept.
    /// </summary>
    private void Init(ISymbol symbol, string groupName, SymbolLibrary library)
    {
      // DrawPreview draws into this image through Graphics.FromImage, so it must match the preview
      // size.
      this.pictureBoxPreview.Image = new Bitmap(this.pictureBoxPreview.Width, this.pictureBoxPreview.Height);

      if (symbol != null)
        lock (syncControl)
        {
          // Two separate clones keep edits to workSymbol from changing the copy Cancel restores.
          this.originalSymbol = ((Symbol)symbol).Clone() as Symbol;
          Symbol newWorkSymbol = ((Symbol)symbol).Clone() as Symbol;
          // The new clone is taken before the old work symbol is disposed. This order matters when
          // Redraw passes workSymbol itself as symbol.
          if (this.workSymbol != null) workSymbol.Dispose();
          this.workSymbol = newWorkSymbol;
        }
      this.groupNameFilter = groupName;
      if (library == null)
        this.symbolsLib = new SymbolLibrary();
      else
        this.symbolsLib = library;
      // A null symbol counts as a point, so a dialog opened without a symbol lists point symbols.
      // Any other family throws.
      if (this.workSymbol == null || this.workSymbol is SymbolPoint)
        symbolsLib.SymbolType = typeof(SymbolPoint);
      else if (this.workSymbol is SymbolLine)
        symbolsLib.SymbolType = typeof(SymbolLine);
      else if (this.workSymbol is SymbolArea)
        symbolsLib.SymbolType = typeof(SymbolArea);
      else
        throw new DraneVioException("Symbol selector does not support symbol " + this.workSymbol.GetType().ToString());
    }

    /// <summary>
    /// sync object
    /// </summary>
    /// <remarks>this object can be used for locking</remarks>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object SyncControl
    {
      // Replacing the object affects only locks taken after the change.
      get { return syncControl; }
      set { syncControl = value; }
    }

    /// <summary>
    /// get/set the symbol
    /// </summary>
    public ISymbol Symbol
    {
      // Returns the live work copy, so callers see edits before OK is pressed.
      get { return this.workSymbol; }
      set
      {
        // A value that is not a Symbol becomes null through "as" and, when a work symbol exists,
        // is rejected like a different family. Unlike Init, this leaves the library's SymbolType
        // and the list unchanged.
        Symbol symbol = value as Symbol;
        if (this.workSymbol != null && (symbol == null ||
          (symbol is SymbolPoint && !(this.workSymbol is SymbolPoint)) ||
          (symbol is SymbolLine && !(this.workSymbol is SymbolLine)) ||
          (symbol is SymbolArea && !(this.workSymbol is SymbolArea))))
        {
          throw new DraneVioException("Symbol must be of same geometry group as initiating symbol.");
        }
        lock (syncControl)
        {
          // Replaces both copies, so the new value also becomes what Cancel restores.
          this.originalSymbol = symbol.Clone() as Symbol;
          this.workSymbol = symbol.Clone() as Symbol;
        }
        this.DrawPreview(this.workSymbol);
      }
    }

    /// <summary>
    /// get/set symbol library
    /// </summary>
    /// <remarks>
    /// Whereas the symbol type required by this symbol selector is implicetly defined by the
    /// symbol, this symbol instance must be of the same type as the one of the symbol!
    /// 
    /// This is even true, if you have provided a symbol of the same geometry type but different
    /// i.e. SymbolPoint instead of SymbolMarker.
    /// </remarks>
    public SymbolLibrary SymbolLibrary
    {
      get { return this.symbolsLib; }
      // Redraw re-runs Init with the new library and forces the group list to rebuild.
      set { this.symbolsLib = value; this.Redraw(); }
    }

    /// <summary>
    /// get/set the a selected point size
    /// </summary>
    /// <remarks>If this value is above 0 and the points have a size property, then the selected point size will be set accordingly.</remarks>
    public int SelectedPointSize
    {
      // Read only in listViewSymbols_SelectedIndexChanged when a library item is selected.
      get { return this.selectedPointSize; }
      set { this.selectedPointSize = value; }
    }

    /// <summary>
    /// Runs on every Shown event but works only after an Init or SetView has reset firstTime.
    /// </summary>
    private void SymbolSelectorDialog_Shown(object sender, EventArgs e)
    {
      if (!firstTime) return;
      firstTime = false;

      // get list of symbols in library based on filter
      InitList(this.groupNameFilter, this.comboBoxGroup.Items);
      // Index 0 is the "<all>" entry added by InitList. The selection event is suspended so the
      // list just built is not rebuilt.
      if (this.comboBoxGroup.Items.Count > 0)
      {
        this.comboBoxGroupSuspendSelectionEvent = true;
        this.comboBoxGroup.SelectedIndex = 0;
        this.comboBoxGroupSuspendSelectionEvent = false;
      }

      // With no symbol, selecting the first item fires the selection handler, which clones that
      // item into workSymbol and draws it.
      if (this.workSymbol == null)
      {
        // select first
        if (this.listViewSymbols.Items.Count > 0)
          this.listViewSymbols.Items[0].Selected = true;
        return;
      }
      this.DrawPreview(this.workSymbol);
    }

    /// <summary>
    /// Rebuilds the list view and its image list from the library. Groups are matched
    /// case-insensitively when groupFilter is set. The combo items are refilled only when groups is
    /// non-null, which happens only from the Shown handler, so choosing a combo entry refilters
    /// without changing the entries.
    /// </summary>
    private void InitList(string groupFilter, System.Windows.Forms.ComboBox.ObjectCollection groups)
    {
      if (groupFilter == this.currentGroupFilter) return;
      this.currentGroupFilter = groupFilter;

      // Processes pending window messages before the build starts.
      Application.DoEvents();
      try
      {
        this.Cursor = Cursors.WaitCursor;
        // Suppresses repainting while items are added. The finally block restores the list, cursor
        // and progress bar even if an item fails.
        this.listViewSymbols.BeginUpdate();
        this.listViewSymbols.Clear();
        this.imageListSymbols.Images.Clear();

        // Every library item advances the bar, including items the filter skips.
        this.progressBarListView.Maximum = this.symbolsLib.Count;
        this.progressBarListView.Value = 0;
        this.progressBarListView.Visible = true;

        IDictionary<string, ListViewGroup> listViewGroups = new Dictionary<string, ListViewGroup>();

        if (groups != null)
        {
          groups.Clear();
          groups.Add("<all>");
        }
        foreach (SymbolLibraryItem item in this.symbolsLib)
        {
          try
          {
            // If an increment would pass Maximum, the catch sets the bar to Maximum.
            this.progressBarListView.Value++;
          }
          catch
          {
            this.progressBarListView.Value = this.progressBarListView.Maximum;
          }

          // For example, filter "Arrows" matches group "arrows". A null filter keeps every item.
          if (groupFilter != null)
            if (groupFilter.ToLower() != item.Group.ToLower()) continue;
          // Thumbnail size comes from the image list, 32x32 per the designer. Points and areas get
          // a size of 30 (width minus 2), and lines get -1.
          Bitmap b = new Bitmap(this.imageListSymbols.ImageSize.Width, this.imageListSymbols.ImageSize.Height);
          if (item.Symbol is SymbolPoint)
            DraneVio.Drawing.Symbol.DrawPointOnImage(item.Symbol as SymbolPoint, b, this.imageListSymbols.ImageSize.Width - 2);
          else if (item.Symbol is SymbolLine)
            DraneVio.Drawing.Symbol.DrawLineOnImage(item.Symbol as SymbolLine, b, -1);
          else if (item.Symbol is SymbolArea)
            DraneVio.Drawing.Symbol.DrawAreaOnImage(item.Symbol as SymbolArea, b, this.imageListSymbols.ImageSize.Width - 2);

          // The new image's index is Count - 1, which binds the list item below to its thumbnail.
          // Images and items must be added in the same order.
          this.imageListSymbols.Images.Add(b);
          try
          {
            // Creates one ListViewGroup per distinct group name, keyed case-sensitively. While a
            // filter is active, only the matching group reaches the combo, giving "<all>" plus
            // that group.
            if (!listViewGroups.ContainsKey(item.Group))
            {
              listViewGroups.Add(item.Group, new ListViewGroup());
              listViewGroups[item.Group].Name = item.Group;
              listViewGroups[item.Group].Header = item.Group;
              this.listViewSymbols.Groups.Add(listViewGroups[item.Group]);
              if (groups != null) groups.Add(item.Group);
            }
          }
          catch (ArgumentException) { } // duplicate keys are no problem in this case
          // The Tag keeps the SymbolLibraryItem so the selection handler can clone its symbol.
          ListViewItem i = new ListViewItem(item.Name, this.imageListSymbols.Images.Count - 1, listViewGroups[item.Group]);
          i.ToolTipText = item.Description;
          i.Tag = item;

          this.listViewSymbols.Items.Add(i);
        }
      }
      finally
      {
        this.progressBarListView.Visible = false;
        this.listViewSymbols.EndUpdate();
        this.Cursor = Cursors.Default;
      }
    }

    private void listViewSymbols_SelectedIndexChanged(object sender, EventArgs e)
    {
      // A selection change can report no selected items. These are ignored, and the current work
      // symbol is kept.
      if (this.listViewSymbols.SelectedItems == null || this.listViewSymbols.SelectedItems.Count <= 0) return;
      // Disposes the old copy and clones the library symbol, so edits never touch the library.
      if (this.workSymbol != null) this.workSymbol.Dispose();
      lock (syncControl)
        this.workSymbol = ((SymbolLibraryItem)this.listViewSymbols.SelectedItems[0].Tag).Symbol.Clone() as Symbol;
      // For example, with SelectedPointSize 12, every chosen point symbol gets size 12, whatever
      // its library size.
      if (selectedPointSize > 0 && workSymbol is SymbolPoint)
        ((SymbolPoint)workSymbol).Size = this.selectedPointSize;

      this.DrawPreview(this.workSymbol);
    }

    /// <summary>
    /// Clears the preview bitmap, syncs the option controls to the symbol, draws the symbol on
    /// sample geometry sized to the preview, and enables the colour buttons that apply.
    /// </summary>
    private void DrawPreview(ISymbol symbol)
    {
      Graphics g = Graphics.FromImage(this.pictureBoxPreview.Image);
      g.Clear(Color.Transparent);

      CoordinatesTransform ct = CoordinatesTransform.GetDirectTransform(this.pictureBoxPreview.Width, this.pictureBoxPreview.Height);
      if (symbol == null)
      {
        g.Dispose();
        return;
      }
      try
      {
        // Keeps the ValueChanged handlers from writing these control values back into the symbol.
        this.disableSymbolUpdate = true;

        // enable/disable controls
        if (symbol is SymbolPoint)
        {
          this.numericUpDownRotation.Enabled = true;
          this.trackBarRotation.Enabled = true;

          SymbolPoint sp = (SymbolPoint)symbol;
          // Clamps the size to the control range, 0 to 200 per the designer. For example, size 250
          // shows as 200.
          if ((decimal)sp.Size > numericUpDownSize.Maximum)
            numericUpDownSize.Value = numericUpDownSize.Maximum;
          else if ((decimal)sp.Size < numericUpDownSize.Minimum)
            numericUpDownSize.Value = numericUpDownSize.Minimum;
          else
            numericUpDownSize.Value = (decimal)sp.Size;

          // Decimal remainder keeps the sign. A rotation of 450 shows as 90, while -90 stays -90,
          // falls below Minimum and shows as 0.
          if (((decimal)sp.Rotation % 360) < numericUpDownRotation.Minimum)
            numericUpDownRotation.Value = numericUpDownRotation.Minimum;
          else
            numericUpDownRotation.Value = ((decimal)sp.Rotation % 360);
        }
        else if (symbol is SymbolLine)
        {
          this.numericUpDownRotation.Enabled = false;
          this.trackBarRotation.Enabled = false;
          SymbolLine sl = (SymbolLine)symbol;
          // The int cast truncates the pen width before clamping, so 2.7 shows as 2.
          if ((decimal)(int)sl.PenWidth > numericUpDownSize.Maximum)
            numericUpDownSize.Value = numericUpDownSize.Maximum;
          else if ((decimal)(int)sl.PenWidth < numericUpDownSize.Minimum)
            numericUpDownSize.Value = numericUpDownSize.Minimum;
          else
            numericUpDownSize.Value = (decimal)(int)sl.PenWidth;
          // Rotation applies only to points, so it shows 0 and its controls are disabled.
          numericUpDownRotation.Value = 0;
        }
        else if (symbol is SymbolArea)
        {
          this.numericUpDownRotation.Enabled = false;
          this.trackBarRotation.Enabled = false;
          SymbolArea sa = (SymbolArea)symbol;
          if ((decimal)(int)sa.PenWidth > numericUpDownSize.Maximum)
            numericUpDownSize.Value = numericUpDownSize.Maximum;
          else if ((decimal)(int)sa.PenWidth < numericUpDownSize.Minimum)
            numericUpDownSize.Value = numericUpDownSize.Minimum;
          else
            numericUpDownSize.Value = (decimal)(int)sa.PenWidth;
          numericUpDownRotation.Value = 0;
        }
        else
        {
          this.numericUpDownRotation.Enabled = false;
          this.trackBarRotation.Enabled = false;
        }


        // The sample geometry uses preview pixel coordinates.
        object o = null;
        if (symbol is SymbolPoint)
          o = new DraneVio.Geometries.Point(this.pictureBoxPreview.Width / 2, this.pictureBoxPreview.Height / 2);
        else if (symbol is SymbolLine)
        {
          // Zigzag with 10-pixel margins. In a 151x151 box it runs (10,10), (141,50), (10,50),
          // (10,100), (141,100), (141,141).
          LineString l = new LineString();
          l.AddCoord(10, 10);
          l.AddCoord(this.pictureBoxPreview.Width - 10, this.pictureBoxPreview.Height / 3);
          l.AddCoord(10, this.pictureBoxPreview.Height / 3);
          l.AddCoord(10, this.pictureBoxPreview.Height * 2 / 3);
          l.AddCoord(this.pictureBoxPreview.Width - 10, this.pictureBoxPreview.Height * 2 / 3);
          l.AddCoord(this.pictureBoxPreview.Width - 10, this.pictureBoxPreview.Height - 10);
          o = l;
        }
        else if (symbol is SymbolArea)
        {
          // Rectangle inset 10 pixels from each edge of the preview.
          LinearRing l = new LinearRing();
          l.AddCoord(10, 10);
          l.AddCoord(this.pictureBoxPreview.Width - 10, 10);
          l.AddCoord(this.pictureBoxPreview.Width - 10, (this.pictureBoxPreview.Height - 10));
          l.AddCoord(10, (this.pictureBoxPreview.Height - 10));
          Polygon p = new Polygon();
          p.Exterior = l;
          o = p;
        }
        else // not supported
        {
          // Returns early for an unsupported type, with the finally block still clearing
          // disableSymbolUpdate.
          return;
        }

        symbol.Draw(g, o, ct);
        g.Dispose();

        // Makes the picture box repaint the changed bitmap.
        this.pictureBoxPreview.Invalidate();

        // Pen controls are enabled only when the symbol has a non-null DrawPen. The line colour
        // button then shows the pen's colour.
        if (symbol is IDrawPen && ((IDrawPen)symbol).DrawPen != null)
        {
          this.buttonLineColor.Enabled = true;
          this.buttonPenWidth1.Enabled = true;
          this.buttonPenWidth2.Enabled = true;
          this.buttonPenWidth3.Enabled = true;
          this.buttonLineColor.BackColor = ((IDrawPen)symbol).PenColor;
        }
        else
        {
          this.buttonLineColor.Enabled = false;
          this.buttonPenWidth1.Enabled = false;
          this.buttonPenWidth2.Enabled = false;
          this.buttonPenWidth3.Enabled = false;
        }
        // Shows the alpha. The ValueChanged that follows only moves the track bar, because
        // disableSymbolUpdate is set.
        this.numericUpDownAlpha.Value = (int)((ITransparency)symbol).Alpha;

        // The fill button is enabled only when the symbol has a non-null DrawBrush.
        if (symbol is IDrawBrush && ((IDrawBrush)symbol).DrawBrush != null)
        {
          this.buttonFillColor.Enabled = true;
          this.buttonFillColor.BackColor = ((IDrawBrush)symbol).BrushColor;
        }
        else
        {
          this.buttonFillColor.Enabled = false;
        }
      }
      finally
      {
        this.disableSymbolUpdate = false;
      }
    }

    /// <summary>
    /// The button takes the chosen colour even with no work symbol. A solid pen gets PenColor. A
    /// hatch pen gets a new pen with the same style, background and width but the new foreground.
    /// Other brushes are left unchanged.
    /// </summary>
    private void buttonLineColor_Click(object sender, EventArgs e)
    {
      this.colorDialog1.Color = buttonLineColor.BackColor;
      if (this.colorDialog1.ShowDialog() == DialogResult.OK)
      {
        this.buttonLineColor.BackColor = this.colorDialog1.Color;
        if (this.workSymbol == null) return;
        try
        {
          IDrawPen drawPen = this.workSymbol as IDrawPen;
          if (drawPen != null)
            if (drawPen.DrawPen.Brush is SolidBrush)
              drawPen.PenColor = this.colorDialog1.Color;
            else if (drawPen.DrawPen.Brush is System.Drawing.Drawing2D.HatchBrush)
            {
              System.Drawing.Drawing2D.HatchBrush b = drawPen.DrawPen.Brush as System.Drawing.Drawing2D.HatchBrush;
              drawPen.DrawPen = new Pen(new System.Drawing.Drawing2D.HatchBrush(b.HatchStyle, this.colorDialog1.Color, b.BackgroundColor), drawPen.DrawPen.Width);
            }
        }
        catch
        {
          MessageBox.Show("Could not change line color!", "Color change failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        finally
        {
          // Redraws even after a failure, which resets the button from the symbol's actual pen
          // colour.
          this.DrawPreview(this.workSymbol);
        }
      }
    }

    /// <summary>
    /// The colour dialog starts at the button's current colour. The new colour goes to BrushColor
    /// only when the symbol implements IDrawBrush.
    /// </summary>
    private void buttonFillColor_Click(object sender, EventArgs e)
    {
      this.colorDialog1.Color = buttonFillColor.BackColor;
      if (this.colorDialog1.ShowDialog() == DialogResult.OK)
      {
        this.buttonFillColor.BackColor = this.colorDialog1.Color;
        if (this.workSymbol == null) return;
        try
        {
          IDrawBrush drawBrush = this.workSymbol as IDrawBrush;
          if (drawBrush != null)
            drawBrush.BrushColor = this.colorDialog1.Color;
        }
        catch
        {
          MessageBox.Show("Could not change fill color!", "Color change failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        finally
        {
          this.DrawPreview(this.workSymbol);
        }
      }
    }

    /// <summary>
    /// Copies the slider into the numeric control, then also calls its handler directly so the
    /// symbol updates even if the value did not change.
    /// </summary>
    private void trackBarSymbolSize_Scroll(object sender, EventArgs e)
    {
      this.numericUpDownSize.Value = trackBarSymbolSize.Value;
      this.numericUpDownSize_ValueChanged(sender, e);
    }

    private void numericUpDownSize_ValueChanged(object sender, EventArgs e)
    {
      try
      {
        // The track bar follows first, so both controls match even during DrawPreview's updates.
        this.trackBarSymbolSize.Value = (int)this.numericUpDownSize.Value;

        if (this.disableSymbolUpdate) return;

        // Points take Size. Any other IDrawPen symbol takes a truncated integer PenWidth.
        if (this.workSymbol is SymbolPoint)
          ((SymbolPoint)this.workSymbol).Size = (int)numericUpDownSize.Value;
        else if (this.workSymbol is IDrawPen)
          ((IDrawPen)this.workSymbol).PenWidth = (int)numericUpDownSize.Value;
      }
      catch
      {
        MessageBox.Show("Could not change line width!", "Width setting failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      finally
      {
        // Skipped while DrawPreview is filling the controls, to avoid re-entering it.
        if (!this.disableSymbolUpdate) DrawPreview(this.workSymbol);
      }
    }

    /// <summary>
    /// Sets pen widths 1, 2 or 3, chosen by which button sent the click. The default is 1.
    /// </summary>
    private void buttonPenWidth_Click(object sender, EventArgs e)
    {
      if (this.workSymbol == null) return;
      try
      {
        float width = 1;
        if (sender == this.buttonPenWidth2) width = 2;
        if (sender == this.buttonPenWidth3) width = 3;
        if (this.workSymbol is IDrawPen)
          ((IDrawPen)this.workSymbol).PenWidth = width;
      }
      catch
      {
        MessageBox.Show("Could not change line width!", "Width setting failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      finally
      {
        DrawPreview(this.workSymbol);
      }
    }

    private void trackBarRotation_Scroll(object sender, EventArgs e)
    {
      this.numericUpDownRotation.Value = trackBarRotation.Value;
      this.numericUpDownRotation_ValueChanged(sender, e);
    }

    /// <summary>
    /// Only points store rotation. The value comes from the track bar, which was just synced.
    /// </summary>
    private void numericUpDownRotation_ValueChanged(object sender, EventArgs e)
    {
      try
      {
        this.trackBarRotation.Value = (int)this.numericUpDownRotation.Value;

        if (this.disableSymbolUpdate) return;

        if (this.workSymbol is SymbolPoint)
          ((SymbolPoint)this.workSymbol).Rotation = this.trackBarRotation.Value;
      }
      catch
      {
        MessageBox.Show("Could not change rotation value!", "Rotation setting failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      finally
      {
        if (!this.disableSymbolUpdate) DrawPreview(this.workSymbol);
      }
    }

    private void trackBarAlpha_Scroll(object sender, EventArgs e)
    {
      this.numericUpDownAlpha.Value = this.trackBarAlpha.Value;
      this.numericUpDownAlpha_ValueChanged(sender, e);
    }

    /// <summary>
    /// Alpha is stored as a short from 0 to 255. Unlike the other handlers, this one has no try and
    /// no null check.
    /// </summary>
    private void numericUpDownAlpha_ValueChanged(object sender, EventArgs e)
    {
      this.trackBarAlpha.Value = (int)this.numericUpDownAlpha.Value;
      if (this.disableSymbolUpdate) return;
      this.workSymbol.Alpha = (short)this.trackBarAlpha.Value;
      DrawPreview(this.workSymbol);
    }

    /// <summary>
    /// Index 0 ("&lt;all&gt;") maps to a null filter, and other entries to their group name.
    /// Reselecting the current entry does nothing, because InitList skips an unchanged filter.
    /// </summary>
    private void comboBoxGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.comboBoxGroup.SelectedIndex < 0 || this.comboBoxGroupSuspendSelectionEvent) return;
      if (this.comboBoxGroup.SelectedIndex == 0)
        this.InitList(null, null);
      else
        this.InitList(this.comboBoxGroup.SelectedItem.ToString(), null);
      this.listViewSymbols.Invalidate();
    }

    private void buttonProperties_Click(object sender, EventArgs e)
    {
      // Editing happens on workSymbol. On OK, the dialog's SelectedSymbol replaces it.
      SymbolPropertiesDialog f = new SymbolPropertiesDialog(this.workSymbol);
      f.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      if (f.ShowDialog() == DialogResult.OK)
      {
        this.workSymbol = f.SelectedSymbol;
        this.DrawPreview(this.workSymbol);
      }
    }

    /// <summary>
    /// Restores a clone of originalSymbol and a blank preview bitmap. The designer's
    /// DialogResult.Cancel then closes a modal dialog.
    /// </summary>
    private void buttonCancel_Click(object sender, EventArgs e)
    {
      if (this.workSymbol != null) this.workSymbol.Dispose();
      lock (syncControl)
        this.workSymbol = this.originalSymbol != null ? this.originalSymbol.Clone() as Symbol : null;

      this.pictureBoxPreview.Image.Dispose();
      this.pictureBoxPreview.Image = new Bitmap(this.pictureBoxPreview.Width, this.pictureBoxPreview.Height);
      
      if (this.workSymbol == null)
      {
        // With no original symbol, selecting the first item lets the selection handler set
        // workSymbol.
        this.listViewSymbols.Items[0].Selected = true;
        return;
      }
      this.listViewSymbols.SelectedItems.Clear();
      this.DrawPreview(this.workSymbol);
    }

    private void buttonOk_Click(object sender, EventArgs e)
    {
      // Makes the accepted symbol what a later Cancel restores. The designer's DialogResult.OK
      // closes a modal dialog.
      this.originalSymbol = this.workSymbol.Clone() as Symbol;
      this.listViewSymbols.SelectedItems.Clear();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // The components container owns imageListSymbols, so disposing it releases the thumbnails.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Builds the layout and wires every handler. The ranges set here bound DrawPreview's clamping:
    /// size 0 to 200, rotation 0 to 359, alpha 0 to 255, thumbnails 32x32. The pen width buttons
    /// are 1, 2 and 3 pixels tall to match the widths they set.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.label1 = new System.Windows.Forms.Label();
      this.comboBoxGroup = new System.Windows.Forms.ComboBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.pictureBoxPreview = new System.Windows.Forms.PictureBox();
      this.buttonProperties = new System.Windows.Forms.Button();
      this.buttonOk = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.imageListSymbols = new System.Windows.Forms.ImageList(this.components);
      this.listViewSymbols = new System.Windows.Forms.ListView();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.numericUpDownAlpha = new System.Windows.Forms.NumericUpDown();
      this.label6 = new System.Windows.Forms.Label();
      this.numericUpDownRotation = new System.Windows.Forms.NumericUpDown();
      this.trackBarSymbolSize = new System.Windows.Forms.TrackBar();
      this.buttonPenWidth3 = new System.Windows.Forms.Button();
      this.buttonPenWidth2 = new System.Windows.Forms.Button();
      this.buttonPenWidth1 = new System.Windows.Forms.Button();
      this.trackBarRotation = new System.Windows.Forms.TrackBar();
      this.numericUpDownSize = new System.Windows.Forms.NumericUpDown();
      this.label5 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.buttonFillColor = new System.Windows.Forms.Button();
      this.buttonLineColor = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.trackBarAlpha = new System.Windows.Forms.TrackBar();
      this.colorDialog1 = new System.Windows.Forms.ColorDialog();
      this.progressBarListView = new System.Windows.Forms.ProgressBar();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).BeginInit();
      this.groupBox2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlpha)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarSymbolSize)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarRotation)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSize)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarAlpha)).BeginInit();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(12, 156);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(42, 13);
      this.label1.TabIndex = 1;
      this.label1.Text = "Group :";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // comboBoxGroup
      // 
      this.comboBoxGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.comboBoxGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxGroup.FormattingEnabled = true;
      this.comboBoxGroup.Location = new System.Drawing.Point(60, 153);
      this.comboBoxGroup.Name = "comboBoxGroup";
      this.comboBoxGroup.Size = new System.Drawing.Size(396, 21);
      this.comboBoxGroup.TabIndex = 2;
      this.comboBoxGroup.SelectedIndexChanged += new System.EventHandler(this.comboBoxGroup_SelectedIndexChanged);
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.groupBox1.Controls.Add(this.pictureBoxPreview);
      this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
      this.groupBox1.Location = new System.Drawing.Point(12, 187);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(157, 170);
      this.groupBox1.TabIndex = 3;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Preview";
      // 
      // pictureBoxPreview
      // 
      this.pictureBoxPreview.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pictureBoxPreview.Location = new System.Drawing.Point(3, 16);
      this.pictureBoxPreview.Name = "pictureBoxPreview";
      this.pictureBoxPreview.Size = new System.Drawing.Size(151, 151);
      this.pictureBoxPreview.TabIndex = 0;
      this.pictureBoxPreview.TabStop = false;
      // 
      // buttonProperties
      // 
      this.buttonProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.buttonProperties.Location = new System.Drawing.Point(12, 363);
      this.buttonProperties.Name = "buttonProperties";
      this.buttonProperties.Size = new System.Drawing.Size(157, 23);
      this.buttonProperties.TabIndex = 4;
      this.buttonProperties.Text = "Properties";
      this.buttonProperties.UseVisualStyleBackColor = true;
      this.buttonProperties.Click += new System.EventHandler(this.buttonProperties_Click);
      // 
      // buttonOk
      // 
      this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOk.Location = new System.Drawing.Point(302, 363);
      this.buttonOk.Name = "buttonOk";
      this.buttonOk.Size = new System.Drawing.Size(75, 23);
      this.buttonOk.TabIndex = 5;
      this.buttonOk.Text = "&OK";
      this.buttonOk.UseVisualStyleBackColor = true;
      this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(383, 363);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 6;
      this.buttonCancel.Text = "&Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // imageListSymbols
      // 
      this.imageListSymbols.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
      this.imageListSymbols.ImageSize = new System.Drawing.Size(32, 32);
      this.imageListSymbols.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // listViewSymbols
      // 
      this.listViewSymbols.Alignment = System.Windows.Forms.ListViewAlignment.SnapToGrid;
      this.listViewSymbols.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listViewSymbols.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.listViewSymbols.GridLines = true;
      this.listViewSymbols.LargeImageList = this.imageListSymbols;
      this.listViewSymbols.Location = new System.Drawing.Point(12, 12);
      this.listViewSymbols.MultiSelect = false;
      this.listViewSymbols.Name = "listViewSymbols";
      this.listViewSymbols.ShowItemToolTips = true;
      this.listViewSymbols.Size = new System.Drawing.Size(444, 135);
      this.listViewSymbols.TabIndex = 7;
      this.listViewSymbols.UseCompatibleStateImageBehavior = false;
      this.listViewSymbols.SelectedIndexChanged += new System.EventHandler(this.listViewSymbols_SelectedIndexChanged);
      // 
      // groupBox2
      // 
      this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox2.Controls.Add(this.numericUpDownAlpha);
      this.groupBox2.Controls.Add(this.label6);
      this.groupBox2.Controls.Add(this.numericUpDownRotation);
      this.groupBox2.Controls.Add(this.trackBarSymbolSize);
      this.groupBox2.Controls.Add(this.buttonPenWidth3);
      this.groupBox2.Controls.Add(this.buttonPenWidth2);
      this.groupBox2.Controls.Add(this.buttonPenWidth1);
      this.groupBox2.Controls.Add(this.trackBarRotation);
      this.groupBox2.Controls.Add(this.numericUpDownSize);
      this.groupBox2.Controls.Add(this.label5);
      this.groupBox2.Controls.Add(this.label4);
      this.groupBox2.Controls.Add(this.buttonFillColor);
      this.groupBox2.Controls.Add(this.buttonLineColor);
      this.groupBox2.Controls.Add(this.label3);
      this.groupBox2.Controls.Add(this.label2);
      this.groupBox2.Controls.Add(this.trackBarAlpha);
      this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
      this.groupBox2.Location = new System.Drawing.Point(178, 187);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(278, 170);
      this.groupBox2.TabIndex = 8;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "Options";
      // 
      // numericUpDownAlpha
      // 
      this.numericUpDownAlpha.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.numericUpDownAlpha.Location = new System.Drawing.Point(205, 132);
      this.numericUpDownAlpha.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
      this.numericUpDownAlpha.Name = "numericUpDownAlpha";
      this.numericUpDownAlpha.Size = new System.Drawing.Size(58, 20);
      this.numericUpDownAlpha.TabIndex = 16;
      this.numericUpDownAlpha.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.numericUpDownAlpha.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
      this.numericUpDownAlpha.ValueChanged += new System.EventHandler(this.numericUpDownAlpha_ValueChanged);
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.ForeColor = System.Drawing.SystemColors.ControlText;
      this.label6.Location = new System.Drawing.Point(6, 134);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(37, 13);
      this.label6.TabIndex = 14;
      this.label6.Text = "Alpha:";
      // 
      // numericUpDownRotation
      // 
      this.numericUpDownRotation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.numericUpDownRotation.Location = new System.Drawing.Point(205, 89);
      this.numericUpDownRotation.Maximum = new decimal(new int[] {
            359,
            0,
            0,
            0});
      this.numericUpDownRotation.Name = "numericUpDownRotation";
      this.numericUpDownRotation.Size = new System.Drawing.Size(58, 20);
      this.numericUpDownRotation.TabIndex = 13;
      this.numericUpDownRotation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.numericUpDownRotation.ValueChanged += new System.EventHandler(this.numericUpDownRotation_ValueChanged);
      // 
      // trackBarSymbolSize
      // 
      this.trackBarSymbolSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.trackBarSymbolSize.AutoSize = false;
      this.trackBarSymbolSize.Cursor = System.Windows.Forms.Cursors.Hand;
      this.trackBarSymbolSize.LargeChange = 20;
      this.trackBarSymbolSize.Location = new System.Drawing.Point(62, 44);
      this.trackBarSymbolSize.Maximum = 200;
      this.trackBarSymbolSize.Name = "trackBarSymbolSize";
      this.trackBarSymbolSize.Size = new System.Drawing.Size(137, 34);
      this.trackBarSymbolSize.TabIndex = 12;
      this.trackBarSymbolSize.TickFrequency = 20;
      this.trackBarSymbolSize.Value = 1;
      this.trackBarSymbolSize.Scroll += new System.EventHandler(this.trackBarSymbolSize_Scroll);
      // 
      // buttonPenWidth3
      // 
      this.buttonPenWidth3.BackColor = System.Drawing.SystemColors.ControlText;
      this.buttonPenWidth3.Cursor = System.Windows.Forms.Cursors.Hand;
      this.buttonPenWidth3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.buttonPenWidth3.ForeColor = System.Drawing.SystemColors.ControlText;
      this.buttonPenWidth3.Location = new System.Drawing.Point(117, 26);
      this.buttonPenWidth3.Name = "buttonPenWidth3";
      this.buttonPenWidth3.Size = new System.Drawing.Size(10, 3);
      this.buttonPenWidth3.TabIndex = 11;
      this.buttonPenWidth3.UseVisualStyleBackColor = false;
      this.buttonPenWidth3.Click += new System.EventHandler(this.buttonPenWidth_Click);
      // 
      // buttonPenWidth2
      // 
      this.buttonPenWidth2.BackColor = System.Drawing.SystemColors.ControlText;
      this.buttonPenWidth2.Cursor = System.Windows.Forms.Cursors.Hand;
      this.buttonPenWidth2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.buttonPenWidth2.ForeColor = System.Drawing.SystemColors.ControlText;
      this.buttonPenWidth2.Location = new System.Drawing.Point(117, 18);
      this.buttonPenWidth2.Name = "buttonPenWidth2";
      this.buttonPenWidth2.Size = new System.Drawing.Size(10, 2);
      this.buttonPenWidth2.TabIndex = 10;
      this.buttonPenWidth2.UseVisualStyleBackColor = false;
      this.buttonPenWidth2.Click += new System.EventHandler(this.buttonPenWidth_Click);
      // 
      // buttonPenWidth1
      // 
      this.buttonPenWidth1.BackColor = System.Drawing.SystemColors.ControlText;
      this.buttonPenWidth1.Cursor = System.Windows.Forms.Cursors.Hand;
      this.buttonPenWidth1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.buttonPenWidth1.ForeColor = System.Drawing.SystemColors.ControlText;
      this.buttonPenWidth1.Location = new System.Drawing.Point(117, 11);
      this.buttonPenWidth1.Name = "buttonPenWidth1";
      this.buttonPenWidth1.Size = new System.Drawing.Size(10, 1);
      this.buttonPenWidth1.TabIndex = 9;
      this.buttonPenWidth1.UseVisualStyleBackColor = false;
      this.buttonPenWidth1.Click += new System.EventHandler(this.buttonPenWidth_Click);
      // 
      // trackBarRotation
      // 
      this.trackBarRotation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.trackBarRotation.AutoSize = false;
      this.trackBarRotation.Cursor = System.Windows.Forms.Cursors.Hand;
      this.trackBarRotation.LargeChange = 45;
      this.trackBarRotation.Location = new System.Drawing.Point(62, 84);
      this.trackBarRotation.Maximum = 359;
      this.trackBarRotation.Name = "trackBarRotation";
      this.trackBarRotation.Size = new System.Drawing.Size(137, 34);
      this.trackBarRotation.TabIndex = 7;
      this.trackBarRotation.TickFrequency = 30;
      this.trackBarRotation.Scroll += new System.EventHandler(this.trackBarRotation_Scroll);
      // 
      // numericUpDownSize
      // 
      this.numericUpDownSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.numericUpDownSize.Location = new System.Drawing.Point(205, 49);
      this.numericUpDownSize.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
      this.numericUpDownSize.Name = "numericUpDownSize";
      this.numericUpDownSize.Size = new System.Drawing.Size(58, 20);
      this.numericUpDownSize.TabIndex = 6;
      this.numericUpDownSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.numericUpDownSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDownSize.ValueChanged += new System.EventHandler(this.numericUpDownSize_ValueChanged);
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
      this.label5.Location = new System.Drawing.Point(6, 91);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(50, 13);
      this.label5.TabIndex = 5;
      this.label5.Text = "Rotation:";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
      this.label4.Location = new System.Drawing.Point(6, 51);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(30, 13);
      this.label4.TabIndex = 4;
      this.label4.Text = "Size:";
      // 
      // buttonFillColor
      // 
      this.buttonFillColor.Cursor = System.Windows.Forms.Cursors.Hand;
      this.buttonFillColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.buttonFillColor.ForeColor = System.Drawing.SystemColors.ControlText;
      this.buttonFillColor.Location = new System.Drawing.Point(205, 11);
      this.buttonFillColor.Name = "buttonFillColor";
      this.buttonFillColor.Size = new System.Drawing.Size(42, 23);
      this.buttonFillColor.TabIndex = 3;
      this.buttonFillColor.UseVisualStyleBackColor = true;
      this.buttonFillColor.Click += new System.EventHandler(this.buttonFillColor_Click);
      // 
      // buttonLineColor
      // 
      this.buttonLineColor.Cursor = System.Windows.Forms.Cursors.Hand;
      this.buttonLineColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.buttonLineColor.ForeColor = System.Drawing.SystemColors.ControlText;
      this.buttonLineColor.Location = new System.Drawing.Point(69, 11);
      this.buttonLineColor.Name = "buttonLineColor";
      this.buttonLineColor.Size = new System.Drawing.Size(42, 23);
      this.buttonLineColor.TabIndex = 2;
      this.buttonLineColor.UseVisualStyleBackColor = true;
      this.buttonLineColor.Click += new System.EventHandler(this.buttonLineColor_Click);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
      this.label3.Location = new System.Drawing.Point(150, 16);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(49, 13);
      this.label3.TabIndex = 1;
      this.label3.Text = "Fill Color:";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
      this.label2.Location = new System.Drawing.Point(6, 16);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(57, 13);
      this.label2.TabIndex = 0;
      this.label2.Text = "Line Color:";
      // 
      // trackBarAlpha
      // 
      this.trackBarAlpha.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.trackBarAlpha.AutoSize = false;
      this.trackBarAlpha.Cursor = System.Windows.Forms.Cursors.Hand;
      this.trackBarAlpha.LargeChange = 45;
      this.trackBarAlpha.Location = new System.Drawing.Point(62, 124);
      this.trackBarAlpha.Maximum = 255;
      this.trackBarAlpha.Name = "trackBarAlpha";
      this.trackBarAlpha.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
      this.trackBarAlpha.Size = new System.Drawing.Size(137, 34);
      this.trackBarAlpha.TabIndex = 15;
      this.trackBarAlpha.TickFrequency = 30;
      this.trackBarAlpha.Value = 255;
      this.trackBarAlpha.Scroll += new System.EventHandler(this.trackBarAlpha_Scroll);
      // 
      // colorDialog1
      // 
      this.colorDialog1.AnyColor = true;
      this.colorDialog1.FullOpen = true;
      // 
      // progressBarListView
      // 
      this.progressBarListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.progressBarListView.ForeColor = System.Drawing.Color.Orange;
      this.progressBarListView.Location = new System.Drawing.Point(12, 137);
      this.progressBarListView.Name = "progressBarListView";
      this.progressBarListView.Size = new System.Drawing.Size(444, 10);
      this.progressBarListView.Step = 1;
      this.progressBarListView.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
      this.progressBarListView.TabIndex = 9;
      this.progressBarListView.Visible = false;
      // 
      // SymbolSelectorDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(468, 398);
      this.Controls.Add(this.progressBarListView);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.listViewSymbols);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOk);
      this.Controls.Add(this.buttonProperties);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.comboBoxGroup);
      this.Controls.Add(this.label1);
      this.KeyPreview = true;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(431, 345);
      this.Name = "SymbolSelectorDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Text = "Symbol Selector";
      this.Shown += new System.EventHandler(this.SymbolSelectorDialog_Shown);
      this.groupBox1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).EndInit();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlpha)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarSymbolSize)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarRotation)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSize)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarAlpha)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    /// <summary>
    /// Container for components that need disposal with the form, such as the image list.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox comboBoxGroup;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Button buttonProperties;
    private System.Windows.Forms.Button buttonOk;
    private System.Windows.Forms.Button buttonCancel;
    /// <summary>
    /// Its Image is the bitmap that Init and Cancel replace and DrawPreview draws into.
    /// </summary>
    private System.Windows.Forms.PictureBox pictureBoxPreview;
    /// <summary>
    /// Image indices run parallel to the list items built by InitList.
    /// </summary>
    private System.Windows.Forms.ImageList imageListSymbols;
    /// <summary>
    /// Single selection. Each item's Tag holds its SymbolLibraryItem.
    /// </summary>
    private System.Windows.Forms.ListView listViewSymbols;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label2;
    /// <summary>
    /// Shared by both colour buttons. Each click starts it at that button's colour.
    /// </summary>
    private System.Windows.Forms.ColorDialog colorDialog1;
    /// <summary>
    /// Kept in step with trackBarSymbolSize in both directions.
    /// </summary>
    private System.Windows.Forms.NumericUpDown numericUpDownSize;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Button buttonFillColor;
    private System.Windows.Forms.Button buttonLineColor;
    private System.Windows.Forms.TrackBar trackBarRotation;
    /// <summary>
    /// The three pen width buttons share buttonPenWidth_Click, which tells them apart by sender.
    /// </summary>
    private System.Windows.Forms.Button buttonPenWidth3;
    private System.Windows.Forms.Button buttonPenWidth2;
    private System.Windows.Forms.Button buttonPenWidth1;
    /// <summary>
    /// Shown only while InitList builds the list.
    /// </summary>
    private System.Windows.Forms.ProgressBar progressBarListView;
    private System.Windows.Forms.TrackBar trackBarSymbolSize;
    /// <summary>
    /// Kept in step with trackBarRotation and enabled only for point symbols.
    /// </summary>
    private System.Windows.Forms.NumericUpDown numericUpDownRotation;
    /// <summary>
    /// Kept in step with trackBarAlpha.
    /// </summary>
    private System.Windows.Forms.NumericUpDown numericUpDownAlpha;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.TrackBar trackBarAlpha;
  }
}
