/*
 * Edits a working copy of a symbol as an ordered list of parts, each shown with a thumbnail. The
 * constructor clones the given symbol into workSymbol. The Shown handler fills the part-type combo
 * for point, line or area symbols, lists the parts and draws the preview. Selecting a part sets
 * the combo, whose handler shows the matching property groups and loads the part's values. Edits
 * either change the selected part (held in its list item's Tag) in place and call RefreshParts, or
 * replace the part or change the list, after which BuildSymbolFromParts rebuilds workSymbol from
 * the list order. SelectedSymbol hands workSymbol back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DraneVio.Drawing;
using DraneVio.Geometries;
using System.IO;
using System.Net;
using System.Drawing.Design;
using System.ComponentModel;

namespace DraneVio.Windows.Forms
{
    public partial class SymbolPropertiesDialog : Form
    {
        /// <summary>
        /// The kinds of part offered in the type combo. The enum values themselves are stored as
        /// combo items, so SelectedItem is cast straight back to this type. Point symbols get all
        /// three kinds; line and area symbols only get Simple.
        /// </summary>
        private enum PointSymbolPartsTypes
        {
            Simple = 0,
            Character = 1,
            Image = 2
        }

        /// <summary>
        /// Pixel-sized font used to write the zoom factor in the lower right corner of the preview.
        /// It is static, so every dialog instance shares it.
        /// </summary>
        private static readonly Font zoomFont = new Font("arial", 10, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// Number of blank items that InitFontsData creates in the character grid.
        /// fillSelectionListWithCharacters writes into these existing items by index, so the
        /// characters it shows must never outnumber them.
        /// </summary>
        private const int MaxFontsInList = 40;
        /// <summary>
        /// The symbol being edited. The list items' Tags are the parts handed out by this symbol,
        /// and stacks rebuilt here hold those same Tag objects. As a result, edits made in place to
        /// a part show up here with no rebuild.
        /// </summary>
        Symbol workSymbol;
        /// <summary>
        /// Two-point diagonal from (2,2) to (28,28) on which line thumbnails are drawn in the 32×32
        /// image lists. It is static and is recreated by every constructor.
        /// </summary>
        private static LineString linePreview;
        /// <summary>
        /// Square from (2,2) to (28,28) on which area thumbnails are drawn in the 32×32 image
        /// lists. It is static and is recreated by every constructor.
        /// </summary>
        private static Polygon areaPreview;

        /// <summary>
        /// Lock object, shared by default with Common.CommonSync. In this dialog it guards only the
        /// clone taken in the constructor.
        /// </summary>
        object syncControl = Common.CommonSync;
        /// <summary>
        /// Kept out of designer serialization and the property grid, so it can only be set from
        /// code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public object SyncControl
        {
            get { return syncControl; }
            set { syncControl = value; }
        }

        /// <summary>
        /// The edited symbol. For a single part this is the part itself rather than a stack (see
        /// BuildSymbolFromParts).
        /// </summary>
        public Symbol SelectedSymbol
        {
            get { return workSymbol; }
        }

        /// <summary>
        /// A null symbol fails at Clone. A clone that is not a Symbol leaves workSymbol null.
        /// Symbol types the dialog cannot handle are only rejected later, in the Shown handler.
        /// </summary>
        public SymbolPropertiesDialog(Symbol symbol)
        {
            InitializeComponent();
            // Overrides the designer's client height, which the designer set to 579.
            Height = 449;
            // Sets up the font and the blank character items before the symbol is cloned and
            // before the preview geometries are built.
            InitFontsData();

            lock (syncControl)
                workSymbol = symbol.Clone() as Symbol;

            linePreview = new LineString();
            linePreview.AddCoord(2, 2);
            linePreview.AddCoord(28, 28);

            areaPreview = new Polygon();
            areaPreview.AddCoord(2, 2);
            areaPreview.AddCoord(28, 2);
            areaPreview.AddCoord(28, 28);
            areaPreview.AddCoord(2, 28);
        }

        /// <summary>
        /// Starts the character picker with 16-point Arial. It creates MaxFontsInList empty items,
        /// which fillSelectionListWithCharacters later relabels.
        /// </summary>
        private void InitFontsData()
        {
            fontDialog1.Font = new Font("Arial", 16, FontStyle.Regular, GraphicsUnit.Point);
            listViewSelectCharacter.Font = fontDialog1.Font;

            setFontName();


            for (int i = 0; i < MaxFontsInList; i++)
            {
                listViewSelectCharacter.Items.Add("");
            }
        }

        /// <summary>
        /// The order matters here. The combo items must exist before a part is selected, because
        /// selecting the first part sets comboBoxSymbolPartType.SelectedItem. That in turn runs the
        /// type handler, which shows the property groups and loads the part's values.
        /// </summary>
        private void SymbolPropertiesDialog_Shown(object sender, EventArgs e)
        {
            if (workSymbol is SymbolPoint)
            {
                foreach (PointSymbolPartsTypes spt in Enum.GetValues(typeof(PointSymbolPartsTypes)))
                    comboBoxSymbolPartType.Items.Add(spt);
            }
            else if (workSymbol is SymbolLine)
            {
                comboBoxSymbolPartType.Items.Add(PointSymbolPartsTypes.Simple);
            }
            else if (workSymbol is SymbolArea)
            {
                comboBoxSymbolPartType.Items.Add(PointSymbolPartsTypes.Simple);
            }
            else
                throw new DraneVioException("Form does not support symbol type");

            // The symbol picker and the character panel both fill groupBoxSymbol; the type handler
            // makes only one of them visible.
            listViewSelectSymbol.Dock = DockStyle.Fill;
            panelCharacterSelect.Dock = DockStyle.Fill;

            if (pictureBoxPreview.Image != null)
            {
                pictureBoxPreview.Image.Dispose();
                pictureBoxPreview.Image = null;
            }

            // The preview bitmap matches the picture box size when the dialog is first shown.
            // DrawPreview then builds its geometry from the box size and its transform from this
            // bitmap.
            pictureBoxPreview.Image = new Bitmap(pictureBoxPreview.Width, pictureBoxPreview.Height);

            DrawParts(workSymbol);
            DrawPreview(workSymbol);

            if (listViewSymbolParts.Items.Count > 0)
                listViewSymbolParts.Items[0].Selected = true;

        }

        /// <summary>
        /// Clears the preview and draws the symbol on a fixed sample geometry. A point symbol is
        /// centred and its Size is scaled by the zoom track bar for this drawing only. For example,
        /// Size 16 at 200 draws at 32, and Size 10 at 25 draws at 250/100 = 2 because of integer
        /// division. The original Size is put back afterwards.
        /// </summary>
        private void DrawPreview(ISymbol symbol) {
            CoordinatesTransform tr = CoordinatesTransform.GetDirectTransform(pictureBoxPreview.Image.Width, pictureBoxPreview.Image.Height);
            Graphics graphics = Graphics.FromImage(pictureBoxPreview.Image);
            graphics.Clear(Color.Transparent);

            if (symbol == null)
                return;

            int symbolSize = 0;
            object geometry = null;

            // Only point symbols are zoomed. The type handler disables the track bar for line and
            // area symbols.
            if (symbol is SymbolPoint)
            {
                geometry = new DraneVio.Geometries.Point(pictureBoxPreview.Width / 2, pictureBoxPreview.Height / 2);
                symbolSize = ((SymbolPoint)symbol).Size;
                ((SymbolPoint)symbol).Size = symbolSize * trackBarPreviewScale.Value / 100;
            }
            else if (symbol is SymbolLine)
            {
                // A zigzag line: it starts 10 pixels in from the top left, runs right at one third
                // of the height, back left, down to two thirds, right again, and ends 10 pixels
                // above the bottom right.
                LineString ls = new LineString();
                ls.AddCoord(10, 10);
                ls.AddCoord(pictureBoxPreview.Width - 10, pictureBoxPreview.Height / 3);
                ls.AddCoord(10, pictureBoxPreview.Height / 3);
                ls.AddCoord(10, pictureBoxPreview.Height * 2 / 3);
                ls.AddCoord(pictureBoxPreview.Width - 10, pictureBoxPreview.Height * 2 / 3);
                ls.AddCoord(pictureBoxPreview.Width - 10, pictureBoxPreview.Height - 10);
                geometry = ls;
            }
            else if (symbol is SymbolArea)
            {
                // A rectangle inset 10 pixels from each edge of the picture box, used as the
                // exterior ring of the sample polygon.
                LinearRing lr = new LinearRing();
                lr.AddCoord(10, 10);
                lr.AddCoord(pictureBoxPreview.Width - 10, 10);
                lr.AddCoord(pictureBoxPreview.Width - 10, pictureBoxPreview.Height - 10);
                lr.AddCoord(10, pictureBoxPreview.Height - 10);
                
                Polygon p = new Polygon();
                p.Exterior = lr;
                geometry = p;
            }
            else
                return;

            symbol.Draw(graphics, geometry, tr);
            // Writes the zoom label as the track bar value divided by 100, so 200 shows "x2" and
            // 25 shows "x0.25".
            graphics.DrawString("x" + (trackBarPreviewScale.Value / 100f), zoomFont, Brushes.Black, pictureBoxPreview.Width - 30, pictureBoxPreview.Height - 13);

            if (symbol is SymbolPoint)
                ((SymbolPoint)symbol).Size = symbolSize;

            pictureBoxPreview.Invalidate();
        }

        /// <summary>
        /// Rebuilds a symbol from the parts list, in list order. With exactly one item, that item's
        /// part is returned by itself, whatever type the parameter has. Otherwise the parameter's
        /// type picks a point, line or area stack, and each item's Tag is added to it. The
        /// parameter hides the workSymbol field; it is only used to choose the stack type.
        /// </summary>
        Symbol BuildSymbolFromParts(Symbol workSymbol)
        {
            if (listViewSymbolParts.Items.Count == 1)
                return listViewSymbolParts.Items[0].Tag as Symbol;

            if (workSymbol is SymbolPoint)
            {
                SymbolPointStack res = new SymbolPointStack();
                
                foreach (ListViewItem item in listViewSymbolParts.Items)
                    res.Symbols.Add(item.Tag as SymbolPoint);

                return res;
            }
            else if (workSymbol is SymbolLine)
            {
                SymbolLineStack res = new SymbolLineStack();

                foreach (ListViewItem item in listViewSymbolParts.Items)
                    res.Symbols.Add(item.Tag as SymbolLine);

                return res;
            }
            else if (workSymbol is SymbolArea)
            {
                SymbolAreaStack res = new SymbolAreaStack();

                foreach (ListViewItem item in listViewSymbolParts.Items)
                    res.Symbols.Add(item.Tag as SymbolArea);

                return res;
            }

            return null;
        }

        /// <summary>
        /// Draws a 32×32 thumbnail of the part and appends a list item that points to it. The
        /// item's image index is the last image in the list, so the image list and the items must
        /// grow together. The item's checkbox mirrors the part's Locked flag, and its Tag holds the
        /// part itself.
        /// </summary>
        void AddPartToList(ISymbol symbol)
        {
            Bitmap image = new Bitmap(imageListSymbolParts.ImageSize.Width, imageListSymbolParts.ImageSize.Height);
            CoordinatesTransform tr = CoordinatesTransform.GetDirectTransform(imageListSymbolParts.ImageSize.Width, imageListSymbolParts.ImageSize.Height);

            if (symbol is SymbolPoint)
            {
            SymbolPoint style = symbol as SymbolPoint;
            // This sets the part's Size to 30 for a 32-pixel thumbnail. The part's own Size is
            // restored after the thumbnail is drawn.
            int partSize = style.Size;
            style.Size = imageListSymbolParts.ImageSize.Width - 2;
            // The point is drawn at the thumbnail centre minus the part's offset, so the offset
            // cancels out and the shape appears centred. For example, OffsetX 5 puts it at x = 16
            // − 5 = 11.
            symbol.Draw(Graphics.FromImage(image), new DraneVio.Geometries.Point((int)(imageListSymbolParts.ImageSize.Width / 2 - style.OffsetX), (int)(imageListSymbolParts.ImageSize.Height / 2 - style.OffsetY)), tr);
            style.Size = partSize;
            } else if (symbol is SymbolLine){
                symbol.Draw(Graphics.FromImage(image), linePreview, tr);
            }
            else if (symbol is SymbolArea)
            {
                symbol.Draw(Graphics.FromImage(image), areaPreview, tr);
            }

            // White is passed as the transparent colour when the thumbnail is added.
            imageListSymbolParts.Images.Add(image, Color.White);
            ListViewItem item = new ListViewItem("", imageListSymbolParts.Images.Count - 1);
            item.Checked = ((Symbol)symbol).Locked;
            item.Tag = symbol;
            listViewSymbolParts.Items.Add(item);
        }

        /// <summary>
        /// Rebuilds the whole parts list from a symbol. A point, line or area stack gets one item
        /// per contained part; any other symbol gets a single item. The list and the thumbnail
        /// image list are cleared together, so new items start again at image index 0.
        /// </summary>
        private void DrawParts(ISymbol symbol)
        {
            // Processes pending window messages before the wait cursor is shown and the list is
            // rebuilt.
            Application.DoEvents();

            try
            {
                Cursor = Cursors.WaitCursor;

                listViewSymbolParts.BeginUpdate();
                listViewSymbolParts.Items.Clear();

                imageListSymbolParts.Images.Clear();

                if (symbol is SymbolPointStack)
                {
                    foreach (ISymbol collectionSymbol in ((SymbolPointStack)symbol).Symbols)
                        AddPartToList(collectionSymbol);

                }
                else if (symbol is SymbolLineStack)
                {
                    foreach (ISymbol collectionSymbol in ((SymbolLineStack)symbol).Symbols)
                        AddPartToList(collectionSymbol);
                }
                else if (symbol is SymbolAreaStack)
                {
                    foreach (ISymbol collectionSymbol in ((SymbolAreaStack)symbol).Symbols)
                        AddPartToList(collectionSymbol);
                }
                else
                    AddPartToList(symbol);
            }
            finally
            {
                listViewSymbolParts.EndUpdate();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Zoom changes only redraw the preview. The track bar ranges from 25 to 400 percent.
        /// </summary>
        private void trackBarPreviewScale_Scroll(object sender, EventArgs e)
        {
            DrawPreview(workSymbol);
        }

        /// <summary>
        /// Double-clicking the preview resets the zoom to 100 percent and redraws it.
        /// </summary>
        private void pictureBoxPreview_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            trackBarPreviewScale.Value = 100;
            DrawPreview(workSymbol);
        }

        /// <summary>
        /// Maps the selected part's class to a combo entry. Setting the combo runs its handler,
        /// which shows the right controls and loads the part's values. When nothing is selected the
        /// combo is cleared; its handler then returns at once and leaves the panels and
        /// previousSelection as they were.
        /// </summary>
        private void listViewSymbolParts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewSymbolParts.SelectedItems.Count == 0)
            {
                this.comboBoxSymbolPartType.SelectedItem = null;
                return;
            }

            if ((listViewSymbolParts.SelectedItems[0].Tag is SymbolPointSimple) || (listViewSymbolParts.SelectedItems[0].Tag is SymbolLine) || (listViewSymbolParts.SelectedItems[0].Tag is SymbolArea))
            {
                this.comboBoxSymbolPartType.SelectedItem = PointSymbolPartsTypes.Simple;
            }
            else if (listViewSymbolParts.SelectedItems[0].Tag is SymbolPointCharacter)
            {
                comboBoxSymbolPartType.SelectedItem = PointSymbolPartsTypes.Character;

                // The character picker is rebuilt with the part's font family and character set
                // but a fixed 16-point size. Glyphs therefore show at the same size whatever the
                // part's own font size is. The previous dialog font is disposed first.
                Font f = ((SymbolPointCharacter)listViewSymbolParts.SelectedItems[0].Tag).Font;

                fontDialog1.Font.Dispose();
                fontDialog1.Font = new Font(f.FontFamily, 16, FontStyle.Regular, GraphicsUnit.Point, f.GdiCharSet, f.GdiVerticalFont);
                listViewSelectCharacter.Font = fontDialog1.Font;
                setFontName();
            }
            else if (listViewSymbolParts.SelectedItems[0].Tag is SymbolPointImage)
                comboBoxSymbolPartType.SelectedItem = PointSymbolPartsTypes.Image;
            else if ((listViewSymbolParts.SelectedItems[0].Tag is SymbolLineSimple)
                    || (listViewSymbolParts.SelectedItems[0].Tag is SymbolAreaSimple))
                comboBoxSymbolPartType.SelectedItem = PointSymbolPartsTypes.Simple;
            else
                this.comboBoxSymbolPartType.SelectedItem = null;
        }

        /// <summary>
        /// The checkbox is the part's Locked flag. Checking or unchecking it writes straight to the
        /// part that the item points to.
        /// </summary>
        private void listViewSymbolParts_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            Symbol symbol = e.Item.Tag as Symbol;

            if (symbol != null)
                symbol.Locked = e.Item.Checked;
        }

        /// <summary>
        /// Fills the symbol picker with one template per GenericPointStyles value: a 30-pixel black
        /// outline with a light grey fill. Each template is drawn into a 32×32 thumbnail and kept
        /// in its item's Tag. listViewSelectSymbol_SelectedIndexChanged clones that Tag and then
        /// replaces its pen and brush.
        /// </summary>
        void fillSelectionListWithSimplePoints()
        {
            listViewSelectSymbol.BeginUpdate();

            try
            {
                listViewSelectSymbol.Visible = true;
                panelCharacterSelect.Visible = false;
                // ListView.Clear removes the columns as well as the items; the image list is
                // cleared alongside so that indices restart at 0.
                listViewSelectSymbol.Clear();
                imageListSelectSymbol.Images.Clear();

                CoordinatesTransform tr = CoordinatesTransform.GetDirectTransform(imageListSelectSymbol.ImageSize.Width, imageListSelectSymbol.ImageSize.Height);

                foreach (GenericPointStyles gps in Enum.GetValues(typeof(GenericPointStyles)))
                {
                    SymbolPointSimple st = new SymbolPointSimple();
                    st.Size = imageListSelectSymbol.ImageSize.Width-2;
                    st.Style = gps;
                    st.DrawPen = new Pen(Color.Black);
                    st.DrawBrush = new SolidBrush(Color.LightGray);
                    st.Locked = true;

                    Bitmap bmp = new Bitmap(imageListSelectSymbol.ImageSize.Width, imageListSelectSymbol.ImageSize.Height);
                    Graphics graph = Graphics.FromImage(bmp);
                    st.Draw(graph, new DraneVio.Geometries.Point((int)-st.Extent.Left, (int)st.Extent.Bottom+1), tr);

                    imageListSelectSymbol.Images.Add(bmp, Color.White);
                    ListViewItem item = new ListViewItem(gps.ToString(), imageListSelectSymbol.Images.Count - 1);
                    item.Tag = st;
                    listViewSelectSymbol.Items.Add(item);
                    graph.Dispose();
                    st.Dispose();
                }
            }
            finally
            {
                listViewSelectSymbol.EndUpdate();
            }
        }

        /// <summary>
        /// Shows the dialog font's name followed by its style flags, for example
        /// "Arial;Bold;Italic".
        /// </summary>
        void setFontName()
        {
            textBoxSelectedFont.Text = fontDialog1.Font.Name;

            if (fontDialog1.Font.Bold)
                textBoxSelectedFont.Text += ";Bold";
            
            if (fontDialog1.Font.Italic)
                textBoxSelectedFont.Text += ";Italic";

            if (fontDialog1.Font.Underline)
                textBoxSelectedFont.Text += ";Underline";

            if (fontDialog1.Font.Strikeout)
                textBoxSelectedFont.Text += ";Strikeout";
        }

        /// <summary>
        /// Labels the blank character items with consecutive characters, starting at the scroll bar
        /// value. The upper bound Value + 39 is exclusive, so at most 39 of the 40 items get a
        /// character. For example, Value 32 gives 32 to 70. The scroll bar can reach at most 65500
        /// − 14 + 1 = 65487 by user action, which yields 65487 to 65499, only 13 characters. The
        /// remaining items keep the text from the earlier fill.
        /// </summary>
        void fillSelectionListWithCharacters()
        {
            listViewSelectSymbol.Visible = false;
            panelCharacterSelect.Visible = true;

            listViewSelectCharacter.BeginUpdate();

            try
            {
                listViewSelectCharacter.Font = fontDialog1.Font;

                int idx = 0;

                for (char c = (char)hScrollBarSelectChar.Value; c < (ushort)Math.Min(hScrollBarSelectChar.Value + MaxFontsInList - 1, hScrollBarSelectChar.Maximum); c++)
                {
                    listViewSelectCharacter.Items[idx++].Text = Convert.ToString(c);
                }
            }
            finally
            {
                listViewSelectCharacter.EndUpdate();
                listViewSelectCharacter.Invalidate();
                setFontName();
            }
        }

        /// <summary>
        /// Fills the symbol picker with the simple line symbols from a line symbol library,
        /// captioned with their library names. Thumbnails are drawn on linePreview. Each library
        /// symbol is marked Locked and is stored as the item's Tag.
        /// </summary>
        void fillSelectionListWithSimpleLines()
        {
            listViewSelectSymbol.BeginUpdate();

            try
            {
                listViewSelectSymbol.Visible = true;
                panelCharacterSelect.Visible = false;
                listViewSelectSymbol.Clear();
                imageListSelectSymbol.Images.Clear();

                CoordinatesTransform tr = CoordinatesTransform.GetDirectTransform(imageListSelectSymbol.ImageSize.Width, imageListSelectSymbol.ImageSize.Height);
                SymbolLibrary sl = new SymbolLibrary(typeof(SymbolLine));

                foreach (SymbolLibraryItem item in sl)
                {
                    if (item.Symbol is SymbolLineSimple)
                    {
                        SymbolLine st = item.Symbol as SymbolLine;
                        
                        st.Locked = true;
                        Bitmap bmp = new Bitmap(imageListSelectSymbol.ImageSize.Width, imageListSelectSymbol.ImageSize.Height);
                        Graphics graph = Graphics.FromImage(bmp);
                        st.Draw(graph, linePreview, tr);
                        imageListSelectSymbol.Images.Add(bmp, Color.White);
                        ListViewItem itemlv = new ListViewItem(item.Name, imageListSelectSymbol.Images.Count - 1);
                        itemlv.Tag = st;
                        listViewSelectSymbol.Items.Add(itemlv);
                        graph.Dispose();
                    }
                }
            }
            finally
            {
                listViewSelectSymbol.EndUpdate();
            }
        }

        /// <summary>
        /// Does the same as the line version for simple area symbols, drawn on areaPreview. The
        /// transform is sized from imageListSymbolParts; both image lists are 32×32 in the
        /// designer, so it matches these bitmaps.
        /// </summary>
        void fillSelectionListWithSimpleArea()
        {
            CoordinatesTransform tr = CoordinatesTransform.GetDirectTransform(imageListSymbolParts.ImageSize.Width, imageListSymbolParts.ImageSize.Height);

            listViewSelectSymbol.BeginUpdate();

            try
            {
                listViewSelectSymbol.Visible = true;
                panelCharacterSelect.Visible = false;
                listViewSelectSymbol.Clear();
                imageListSelectSymbol.Images.Clear();
                SymbolLibrary sl = new SymbolLibrary(typeof(SymbolArea));

                foreach (SymbolLibraryItem item in sl)
                {
                    if (item.Symbol is SymbolAreaSimple)
                    {
                        SymbolArea st = item.Symbol as SymbolArea;

                        st.Locked = true;
                        Bitmap bmp = new Bitmap(imageListSelectSymbol.ImageSize.Width, imageListSelectSymbol.ImageSize.Height);
                        Graphics graph = Graphics.FromImage(bmp);
                        st.Draw(graph, areaPreview, tr);
                        imageListSelectSymbol.Images.Add(bmp, Color.White);
                        ListViewItem itemlv = new ListViewItem(item.Name, imageListSelectSymbol.Images.Count - 1);
                        itemlv.Tag = st;
                        listViewSelectSymbol.Items.Add(itemlv);
                        graph.Dispose();
                    }
                }
            }
            finally
            {
                listViewSelectSymbol.EndUpdate();
            }
        }

        /// <summary>
        /// Each scroll shifts the character window and relabels the existing items.
        /// </summary>
        private void hScrollBarSelectChar_Scroll(object sender, ScrollEventArgs e)
        {
            fillSelectionListWithCharacters();
        }

        /// <summary>
        /// Loads the part's values into the controls. Each change of a control's value raises that
        /// control's ValueChanged handler, which writes the value back to the selected part and
        /// redraws it. Values outside a control's Minimum to Maximum make the Value setter throw;
        /// for example, rotation is limited to −720 to 720.
        /// </summary>
        void SetSymbolPartProperties(ISymbol symbol)
        {
            SymbolPoint symbolpoint = symbol as SymbolPoint;
            
            if (symbolpoint != null)
            {
                if (symbolpoint is SymbolPointSimple)
                {
                    // Scale is read only for simple and character parts.
                    this.numericUpDownScale.Value = (decimal)((SymbolPointSimple)symbolpoint).Scale;
                }
                else if (symbolpoint is SymbolPointCharacter)
                {
                    this.numericUpDownScale.Value = (decimal)((SymbolPointCharacter)symbolpoint).Scale;
                }
                else if (symbolpoint is SymbolPointImage)
                {
                    this.numericUpDownWidthScale.Value = (decimal)((SymbolPointImage)symbolpoint).ScaleWidth;
                    this.numericUpDownHeightScale.Value = (decimal)((SymbolPointImage)symbolpoint).ScaleHeight;
                    // The rotation of an image part goes into both rotation boxes, so they agree
                    // whichever group is visible.
                    this.numericUpDownImageRotation.Value = (decimal)symbolpoint.Rotation;
                }
                this.numericUpDownRotation.Value = (decimal)symbolpoint.Rotation;
                this.numericUpDownOffsetX.Value = (decimal)symbolpoint.OffsetX;
                this.numericUpDownOffsetY.Value = (decimal)symbolpoint.OffsetY;
            }

            IDrawPen penSymbol = symbol as IDrawPen;

            if (penSymbol != null)
            {
                this.buttonLineColor.BackColor = penSymbol.PenColor;
                // A zero or negative pen width is not shown, so the box keeps the previous part's
                // width.
                if (penSymbol.PenWidth > 0)
                    numericUpDownLineWidth.Value = (decimal)penSymbol.PenWidth;
            }

            IDrawBrush brushSymbol = symbol as IDrawBrush;

            if (brushSymbol != null)
            {
                this.buttonFillColor.BackColor = brushSymbol.BrushColor;
            }
        }

        /// <summary>
        /// The combo entry handled last. When the combo's new selection is the same object as this
        /// one, the part's values are reloaded but the picker list and group visibility are left
        /// alone. The reference comparison matches because SelectedItem returns the boxed value
        /// stored in the combo's Items.
        /// </summary>
        private object previousSelection = null;

        /// <summary>
        /// Configures the property area for the selected part type and the edited symbol's kind.
        /// The part's values are loaded on every call. The picker is refilled and the groups are
        /// shown or hidden only when the type differs from previousSelection. Layout is suspended
        /// around the visibility changes, and the finally block restores the cursor and records the
        /// selection.
        /// </summary>
        private void comboBoxSymbolPartType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.comboBoxSymbolPartType.SelectedItem == null) return;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                this.SuspendLayout();
                panelPropertiesContainer.SuspendLayout();

                if (workSymbol is SymbolPoint)
                {
                    // Only point previews react to zoom, so the track bar is enabled here and
                    // disabled for every other kind.
                    trackBarPreviewScale.Enabled = true;

                    if ((PointSymbolPartsTypes)this.comboBoxSymbolPartType.SelectedItem == PointSymbolPartsTypes.Simple)
                    {
                        if (listViewSymbolParts.SelectedItems.Count > 0)
                            SetSymbolPartProperties(listViewSymbolParts.SelectedItems[0].Tag as ISymbol);

                        if (this.comboBoxSymbolPartType.SelectedItem != previousSelection)
                        {
                            fillSelectionListWithSimplePoints();
                            panelFontSetting.Visible = false;
                            panelScale.Visible = true;
                            groupBoxSymbol.Visible = true;
                            groupBoxOfsset.Visible = true;
                            groupBoxLine.Visible = true;
                            groupBoxFill.Visible = true;
                            groupBoxImageScale.Visible = false;
                            groupBoxImageSource.Visible = false;
                        }
                    }
                    else if ((PointSymbolPartsTypes)this.comboBoxSymbolPartType.SelectedItem == PointSymbolPartsTypes.Character)
                    {

                        if (listViewSymbolParts.SelectedItems.Count > 0)
                            SetSymbolPartProperties(listViewSymbolParts.SelectedItems[0].Tag as ISymbol);

                        if (this.comboBoxSymbolPartType.SelectedItem != previousSelection)
                        {
                            // Character parts show the font row and the character grid. The Line
                            // group is hidden; only the Fill colour applies.
                            fillSelectionListWithCharacters();
                            panelFontSetting.Visible = true;
                            panelScale.Visible = true;
                            groupBoxSymbol.Visible = true;
                            groupBoxOfsset.Visible = true;
                            groupBoxLine.Visible = false;
                            groupBoxFill.Visible = true;
                            groupBoxImageScale.Visible = false;
                            groupBoxImageSource.Visible = false;
                        }
                    }
                    else if ((PointSymbolPartsTypes)this.comboBoxSymbolPartType.SelectedItem == PointSymbolPartsTypes.Image)
                    {

                        if (listViewSymbolParts.SelectedItems.Count > 0)
                            SetSymbolPartProperties(listViewSymbolParts.SelectedItems[0].Tag as ISymbol);

                        if (this.comboBoxSymbolPartType.SelectedItem != previousSelection)
                        {
                            fillSelectionListWithSimplePoints();
                            panelFontSetting.Visible = false;
                            // Image parts hide the Symbol group and show the display-parameter and
                            // image-source groups instead. The position offsets stay available.
                            panelScale.Visible = false;
                            groupBoxSymbol.Visible = false;
                            groupBoxOfsset.Visible = true;
                            groupBoxLine.Visible = false;
                            groupBoxFill.Visible = false;
                            groupBoxImageScale.Visible = true;
                            groupBoxImageSource.Visible = true;
                        }
                    }
                    else
                    {
                        panelFontSetting.Visible = false;
                        panelScale.Visible = false;
                        groupBoxSymbol.Visible = false;
                        groupBoxOfsset.Visible = false;
                        groupBoxLine.Visible = false;
                        groupBoxFill.Visible = false;
                        groupBoxImageScale.Visible = false;
                        groupBoxImageSource.Visible = false;
                    }
                }
                else if (workSymbol is SymbolLine)
                {
                    trackBarPreviewScale.Enabled = false;

                    if ((PointSymbolPartsTypes)this.comboBoxSymbolPartType.SelectedItem == PointSymbolPartsTypes.Simple)
                    {
                        if (listViewSymbolParts.SelectedItems.Count > 0)
                            SetSymbolPartProperties(listViewSymbolParts.SelectedItems[0].Tag as ISymbol);

                        if (this.comboBoxSymbolPartType.SelectedItem != previousSelection)
                        {
                            fillSelectionListWithSimpleLines();
                            panelFontSetting.Visible = false;
                            panelScale.Visible = false;
                            groupBoxSymbol.Visible = true;
                            groupBoxOfsset.Visible = false;
                            groupBoxLine.Visible = true;
                            groupBoxFill.Visible = false;
                            groupBoxImageScale.Visible = false;
                            groupBoxImageSource.Visible = false;
                        }
                    }
                    else
                    {
                        panelFontSetting.Visible = false;
                        panelScale.Visible = false;
                        groupBoxSymbol.Visible = false;
                        groupBoxOfsset.Visible = false;
                        groupBoxLine.Visible = false;
                        groupBoxFill.Visible = false;
                        groupBoxImageScale.Visible = false;
                        groupBoxImageSource.Visible = false;
                    }
                }
                else if (workSymbol is SymbolArea)
                {
                    trackBarPreviewScale.Enabled = false;

                    if ((PointSymbolPartsTypes)this.comboBoxSymbolPartType.SelectedItem == PointSymbolPartsTypes.Simple)
                    {
                        if (listViewSymbolParts.SelectedItems.Count > 0)
                            SetSymbolPartProperties(listViewSymbolParts.SelectedItems[0].Tag as ISymbol);

                        if (this.comboBoxSymbolPartType.SelectedItem != previousSelection)
                        {
                            fillSelectionListWithSimpleArea();
                            panelFontSetting.Visible = false;
                            panelScale.Visible = false;
                            groupBoxSymbol.Visible = true;
                            groupBoxOfsset.Visible = false;
                            groupBoxLine.Visible = true;
                            groupBoxFill.Visible = true;
                            groupBoxImageScale.Visible = false;
                            groupBoxImageSource.Visible = false;
                        }
                    }
                    else
                    {
                        panelFontSetting.Visible = false;
                        panelScale.Visible = false;
                        groupBoxSymbol.Visible = false;
                        groupBoxOfsset.Visible = false;
                        groupBoxLine.Visible = false;
                        groupBoxFill.Visible = false;
                        groupBoxImageScale.Visible = false;
                        groupBoxImageSource.Visible = false;
                    }
                }
                else
                {
                    trackBarPreviewScale.Enabled = false;
                    panelFontSetting.Visible = false;
                    panelScale.Visible = false;
                    groupBoxSymbol.Visible = false;
                    groupBoxOfsset.Visible = false;
                    groupBoxLine.Visible = false;
                    groupBoxFill.Visible = false;
                    groupBoxImageScale.Visible = false;
                    groupBoxImageSource.Visible = false;
                }
            }
            finally
            {
                panelPropertiesContainer.ResumeLayout();
                this.ResumeLayout();

                this.Cursor = Cursors.Default;

                previousSelection = this.comboBoxSymbolPartType.SelectedItem;
            }
        }

        /// <summary>
        /// Redraws the thumbnail of the selected part and then the preview. It requires a selected
        /// item, and every caller checks for one first. The new bitmap replaces the image at the
        /// item's ImageIndex, and the old one is disposed. Only that row is redrawn. A point is
        /// drawn at its own Size, offset-compensated as in AddPartToList, without the temporary
        /// 30-pixel size used there. Unknown symbol types throw before the list is touched.
        /// </summary>
        void RefreshParts(ISymbol symbol)
        {
            Bitmap image = new Bitmap(imageListSymbolParts.ImageSize.Width, imageListSymbolParts.ImageSize.Height);
            CoordinatesTransform tr = CoordinatesTransform.GetDirectTransform(imageListSymbolParts.ImageSize.Width, imageListSymbolParts.ImageSize.Height);

            if (symbol is SymbolPoint)
            {
                SymbolPoint style = symbol as SymbolPoint;
                symbol.Draw(Graphics.FromImage(image), new DraneVio.Geometries.Point((int)(imageListSymbolParts.ImageSize.Width / 2 - style.OffsetX), (int)(imageListSymbolParts.ImageSize.Height / 2 - style.OffsetY)), tr);
            } else if (symbol is SymbolLine)
            {
                symbol.Draw(Graphics.FromImage(image), linePreview, tr);
            }
            else if (symbol is SymbolArea)
            {
                symbol.Draw(Graphics.FromImage(image), areaPreview, tr);
            }
            else
                throw new DraneVioException("Unrecognized symbol");

            int index = listViewSymbolParts.SelectedItems[0].ImageIndex;
            imageListSymbolParts.Images[index].Dispose();
            imageListSymbolParts.Images[index] = image;

            DrawPreview(workSymbol);

            listViewSymbolParts.RedrawItems(listViewSymbolParts.SelectedIndices[0], listViewSymbolParts.SelectedIndices[0], false);

        }

        /// <summary>
        /// Writes the scale to simple and character parts only; other parts leave the method
        /// without a redraw. It also runs when SetSymbolPartProperties loads a different value.
        /// </summary>
        private void numericUpDownScale_ValueChanged(object sender, EventArgs e)
        {

            if (listViewSymbolParts.SelectedItems.Count <= 0)
                return;

            SymbolPoint symbol = listViewSymbolParts.SelectedItems[0].Tag as SymbolPoint;

            if (symbol == null)
                return;

            if (symbol is SymbolPointSimple)
                ((SymbolPointSimple)symbol).Scale = (double)numericUpDownScale.Value;
            else if (symbol is SymbolPointCharacter)
                ((SymbolPointCharacter)symbol).Scale = (double)numericUpDownScale.Value;
            else return;

            RefreshParts(symbol);
        }

        /// <summary>
        /// Applies to any point part, including image parts, whose rotation is also shown in
        /// numericUpDownImageRotation.
        /// </summary>
        private void numericUpDownRotation_ValueChanged(object sender, EventArgs e)
        {
            if (listViewSymbolParts.SelectedItems.Count <= 0)
                return;

            SymbolPoint symbol = listViewSymbolParts.SelectedItems[0].Tag as SymbolPoint;

            if (symbol == null)
                return;
            
            symbol.Rotation = (float)numericUpDownRotation.Value;

            RefreshParts(symbol);
        }

        /// <summary>
        /// Replaces the selected part with a clone of the chosen template. For point parts, the
        /// current scale, colours, line width, offsets and rotation are copied onto the clone, so
        /// changing the shape keeps these settings. For line and area parts, the template's own
        /// colours and width are pushed into the controls instead. The part's Locked flag carries
        /// over. Because the Tag object changes, workSymbol is rebuilt before the redraw.
        /// </summary>
        private void listViewSelectSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewSymbolParts.SelectedItems.Count <= 0 || listViewSelectSymbol.SelectedItems.Count <= 0)
                return;

            // Templates must implement ICloneable. A clone that is not a Symbol is ignored.
            Symbol tempPart = ((ICloneable)listViewSelectSymbol.SelectedItems[0].Tag).Clone() as Symbol;
            
            if (tempPart == null)
                return;

            if (tempPart is SymbolPoint)
            {
                if (tempPart is SymbolPointSimple)
                    ((SymbolPointSimple)tempPart).Scale = (double)numericUpDownScale.Value;
                else if (tempPart is SymbolPointCharacter)
                    ((SymbolPointCharacter)tempPart).Scale = (double)numericUpDownScale.Value;
                
                ((IDrawPen)tempPart).DrawPen = new Pen(buttonLineColor.BackColor, (float)numericUpDownLineWidth.Value);
                ((IDrawBrush)tempPart).DrawBrush = new SolidBrush(buttonFillColor.BackColor);

                ((SymbolPoint)tempPart).OffsetX = (float)numericUpDownOffsetX.Value;
                ((SymbolPoint)tempPart).OffsetY = (float)numericUpDownOffsetY.Value;
                ((SymbolPoint)tempPart).Rotation = (float)numericUpDownRotation.Value;
            }
            else if (tempPart is SymbolLine)
            {
                buttonLineColor.BackColor = ((IDrawPen)tempPart).PenColor;
                numericUpDownLineWidth.Value = (decimal)((IDrawPen)tempPart).PenWidth;
            }
            else if (tempPart is SymbolArea)
            {
                buttonFillColor.BackColor = ((IDrawBrush)tempPart).BrushColor;
            }

            tempPart.Locked = ((Symbol)listViewSymbolParts.SelectedItems[0].Tag).Locked;
            
            listViewSymbolParts.SelectedItems[0].Tag = tempPart;
            workSymbol = BuildSymbolFromParts(workSymbol);

            RefreshParts(tempPart);
        }
        
        /// <summary>
        /// Replaces the selected part with a new character part for the clicked glyph. It uses the
        /// current scale, fill colour, offsets, rotation and dialog font, and keeps the Locked
        /// flag. Items whose text is not exactly one character, such as the blank leftover items,
        /// are ignored.
        /// </summary>
        private void listViewSelectCharacter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewSymbolParts.SelectedItems.Count <= 0 || listViewSelectCharacter.SelectedItems.Count <= 0) 
                return;

            if (listViewSelectCharacter.SelectedItems[0].Text.Length != 1)
                return;

            SymbolPointCharacter spc=new SymbolPointCharacter();
            spc.Scale = (double)numericUpDownScale.Value;
            spc.DrawBrush = new SolidBrush(buttonFillColor.BackColor);

            spc.OffsetX = (float)numericUpDownOffsetX.Value;
            spc.OffsetY = (float)numericUpDownOffsetY.Value;
            spc.Rotation = (float)numericUpDownRotation.Value;
            // The Font setter stores a rescaled copy, not fontDialog1's instance.
            spc.Font = fontDialog1.Font;

            spc.Char = char.Parse(listViewSelectCharacter.SelectedItems[0].Text);
            spc.Locked = ((Symbol)listViewSymbolParts.SelectedItems[0].Tag).Locked;

            listViewSymbolParts.SelectedItems[0].Tag = spc;
            workSymbol = BuildSymbolFromParts(workSymbol);
            RefreshParts(spc);
        }

        /// <summary>
        /// Shared by both offset boxes; the sender tells which axis to update. Only point parts
        /// have offsets.
        /// </summary>
        private void numericUpDownOffset_ValueChanged(object sender, EventArgs e)
        {
            if (listViewSymbolParts.SelectedItems.Count <= 0) return;

            SymbolPoint symbol = listViewSymbolParts.SelectedItems[0].Tag as SymbolPoint;
            
            if (symbol == null)
                return;

            // Only the axis that changed is written, so the other offset keeps its value on the
            // part.
            if (sender == numericUpDownOffsetX)
                symbol.OffsetX = (float)numericUpDownOffsetX.Value;
            else if (sender == numericUpDownOffsetY)
                symbol.OffsetY = (float)numericUpDownOffsetY.Value;

            RefreshParts(symbol);
        }

        /// <summary>
        /// Writes the width to any part with a pen. Any exception from the setter or the redraw is
        /// caught and reported in a warning box, and the part is left as the failed setter left it.
        /// </summary>
        private void numericUpDownLineWidth_ValueChanged(object sender, EventArgs e)
        {
            if (listViewSymbolParts.SelectedItems.Count <= 0)
                return;
            try
            {
                IDrawPen symbol = listViewSymbolParts.SelectedItems[0].Tag as IDrawPen;

                if (symbol == null)
                    return;

                symbol.PenWidth = (float)numericUpDownLineWidth.Value;

                RefreshParts(symbol as ISymbol);
            }
            catch
            {
                MessageBox.Show("Could not change line width!", "Width setting failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The colour dialog starts from the button's current colour. The button takes the new
        /// colour even when no part is selected, so the next added part uses it. For a solid-brush
        /// pen only the colour changes. A hatch pen is rebuilt with the new foreground and its old
        /// background and width. The preview is redrawn in the finally block whenever a part was
        /// selected.
        /// </summary>
        private void buttonLineColor_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = this.buttonLineColor.BackColor;

            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                this.buttonLineColor.BackColor = colorDialog1.Color;

                if (listViewSymbolParts.SelectedItems.Count <= 0) return;
                try
                {
                    IDrawPen symbol = listViewSymbolParts.SelectedItems[0].Tag as IDrawPen;

                    if (symbol == null)
                        return;

                    if (symbol.DrawPen.Brush is SolidBrush)
                        symbol.PenColor = colorDialog1.Color;
                    else if (symbol.DrawPen.Brush is System.Drawing.Drawing2D.HatchBrush)
                    {
                        System.Drawing.Drawing2D.HatchBrush pt = symbol.DrawPen.Brush as System.Drawing.Drawing2D.HatchBrush;
                        symbol.DrawPen = new Pen(new System.Drawing.Drawing2D.HatchBrush(pt.HatchStyle, colorDialog1.Color, pt.BackgroundColor), symbol.DrawPen.Width);
                   
                    }

                    RefreshParts(symbol as ISymbol);
                }
                catch
                {
                    MessageBox.Show("Could not change line color!", "Color change failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                finally
                {
                    DrawPreview(workSymbol);
                }
            }
        }

        /// <summary>
        /// Works like the line colour handler, but sets the part's brush colour directly whatever
        /// its brush type is.
        /// </summary>
        private void buttonFillColor_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = this.buttonFillColor.BackColor;

            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                this.buttonFillColor.BackColor = colorDialog1.Color;

                if (listViewSymbolParts.SelectedItems.Count <= 0) return;
                try
                {
                    IDrawBrush symbol = listViewSymbolParts.SelectedItems[0].Tag as IDrawBrush;

                    if (symbol == null)
                        return;

                    symbol.BrushColor = colorDialog1.Color;

                    RefreshParts(symbol as ISymbol);
                }
                catch
                {
                    MessageBox.Show("Could not change fill color!", "Color change failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                finally
                {
                    DrawPreview(workSymbol);
                }
            }
        }

        /// <summary>
        /// Appends a new simple part in the current button colours; point parts get the CROSS
        /// style. Selecting the new item runs the selection handler, which configures the property
        /// area. workSymbol is then rebuilt, because the number of parts changed.
        /// </summary>
        private void buttonAddSymbolPart_Click(object sender, EventArgs e)
        {
            if (workSymbol == null) return;

            if (workSymbol is SymbolPoint)
            {
                SymbolPointSimple symbolpoint = new SymbolPointSimple();
                symbolpoint.DrawBrush = new SolidBrush(buttonFillColor.BackColor);
                symbolpoint.DrawPen = new Pen(buttonLineColor.BackColor);
                symbolpoint.Style = GenericPointStyles.CROSS;
                AddPartToList(symbolpoint);
                listViewSymbolParts.Items[listViewSymbolParts.Items.Count - 1].Selected = true;
            }
            else if (workSymbol is SymbolLine)
            {
                SymbolLineSimple line = new SymbolLineSimple();
                line.DrawPen = new Pen(buttonLineColor.BackColor);
                AddPartToList(line);
                listViewSymbolParts.Items[listViewSymbolParts.Items.Count - 1].Selected = true;
            }
            else if (workSymbol is SymbolArea)
            {
                SymbolAreaSimple area = new SymbolAreaSimple();
                area.DrawBrush = new SolidBrush(buttonFillColor.BackColor);
                area.DrawPen = new Pen(buttonLineColor.BackColor);
                AddPartToList(area);
                listViewSymbolParts.Items[listViewSymbolParts.Items.Count - 1].Selected = true;    
            }
            else return;

            workSymbol = BuildSymbolFromParts(workSymbol);
            DrawPreview(workSymbol);
        }

        /// <summary>
        /// Removes the selected part and selects the one before it, or the new first part when the
        /// first was removed. For example, removing index 3 selects 2 and removing index 0 selects
        /// 0. With only one item the button does nothing, so the list never becomes empty. The
        /// removed thumbnail stays in the image list, so the other items' image indices stay valid.
        /// </summary>
        private void buttonRemoveSymbolPart_Click(object sender, EventArgs e)
        {
            if (listViewSymbolParts.Items.Count <= 1 || listViewSymbolParts.SelectedItems.Count <= 0) return;

            int delIndex = listViewSymbolParts.SelectedIndices[0];
            
            delIndex--;
            
            if (delIndex < 0) 
            {
                delIndex = 0;
            }

            listViewSymbolParts.Items.Remove(listViewSymbolParts.SelectedItems[0]);

            if (listViewSymbolParts.Items.Count > 0)
                listViewSymbolParts.Items[delIndex].Selected = true;

            workSymbol = BuildSymbolFromParts(workSymbol);
            DrawPreview(workSymbol);
        }

        /// <summary>
        /// Moves the selected part one place earlier by removing it and inserting it again; its
        /// ImageIndex moves with the item. For example, index 2 becomes 1. The first item stays
        /// put. The rebuild makes the stack follow the new order.
        /// </summary>
        private void buttonSymbolPartsUp_Click(object sender, EventArgs e)
        {
          if (listViewSymbolParts.SelectedItems.Count <= 0)
                return;

            int move = listViewSymbolParts.SelectedIndices[0];
            if (move == 0)
                return;

            ListViewItem item = listViewSymbolParts.Items[move];

            listViewSymbolParts.Items.Remove(item);
            listViewSymbolParts.Items.Insert(move - 1, item);
            item.Selected = true;

            workSymbol = BuildSymbolFromParts(workSymbol);
            DrawPreview(workSymbol);
        }

        /// <summary>
        /// Moves the selected part one place later; nothing happens when it is already last.
        /// </summary>
        private void buttonSymbolPartsDown_Click(object sender, EventArgs e)
        {
            if (listViewSymbolParts.SelectedItems.Count <= 0)
                return;

            int move = listViewSymbolParts.SelectedIndices[0];
            if (move >= listViewSymbolParts.Items.Count - 1)
                return;

            ListViewItem item = listViewSymbolParts.Items[move];

            listViewSymbolParts.Items.Remove(item);
            listViewSymbolParts.Items.Insert(move + 1, item);
            item.Selected = true;

            workSymbol = BuildSymbolFromParts(workSymbol);
            DrawPreview(workSymbol);
        }

        /// <summary>
        /// Applies the chosen font to the character grid and clears its selection. The same
        /// characters are then shown in the new font, and the next click creates a part with that
        /// font.
        /// </summary>
        private void buttonSelectFont_Click(object sender, EventArgs e)
        {
            if (fontDialog1.ShowDialog() == DialogResult.OK)
            {
                listViewSelectCharacter.Font = fontDialog1.Font;
                listViewSelectCharacter.SelectedItems.Clear();

            }
        }

        /// <summary>
        /// Builds an image part from the display-parameter boxes and the shared offset boxes, and
        /// copies the Locked flag from the selected part. Callers must make sure a part is
        /// selected.
        /// </summary>
        private ISymbol CreateNewSymbolPointImage(Image image)
        {
            SymbolPointImage symbolImage = new SymbolPointImage();

            symbolImage.ScaleWidth = (double)numericUpDownWidthScale.Value;
            symbolImage.ScaleHeight = (double)numericUpDownHeightScale.Value;
            symbolImage.Rotation = (float)numericUpDownImageRotation.Value;

            symbolImage.OffsetX = (float)numericUpDownOffsetX.Value;
            symbolImage.OffsetY = (float)numericUpDownOffsetY.Value;

            symbolImage.Image = image;
            symbolImage.Locked = ((Symbol)listViewSymbolParts.SelectedItems[0].Tag).Locked;
            return symbolImage;
        }

        /// <summary>
        /// Loads the chosen file as an image. On failure it shows the path and the exception
        /// message and leaves the part unchanged. On success it replaces the selected part with a
        /// new image part, rebuilds workSymbol and redraws.
        /// </summary>
        private void buttonImageFileBrowse_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Image image = null;
                string errText = "";
                try
                {
                    image = Image.FromFile(openFileDialog1.FileName);
                }
                catch (Exception er)
                {
                    image = null;
                    errText = er.Message;
                }
                if (image == null)
                {
                    MessageBox.Show("Could not open image from:" + openFileDialog1.FileName + Environment.NewLine + errText,
                        "Error opening image file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                textBoxImageFileName.Text = openFileDialog1.FileName;

                ISymbol symbol = CreateNewSymbolPointImage(image);

                listViewSymbolParts.SelectedItems[0].Tag = symbol;
                workSymbol = BuildSymbolFromParts(workSymbol);
                RefreshParts(symbol);
            }
        }

        /// <summary>
        /// Downloads the image at the URL box address and decodes it with DataRaster.ReadImage. A
        /// malformed or empty address makes the Uri constructor throw, and this is reported through
        /// the same error message as a failed download. The 6000 ms ReadWriteTimeout limits reads
        /// from the response stream, not the connection itself.
        /// </summary>
        private void buttonGetFromUrl_Click(object sender, EventArgs e)
        {
            Image image = null;
            string errText = "";

            Stream stream = null;
            WebResponse response = null;

            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(new Uri(textBoxImageURL.Text));
                myRequest.ReadWriteTimeout = 6000;
                response = myRequest.GetResponse();
                stream = response.GetResponseStream();
                image = DraneVio.Content.DataRaster.ReadImage(stream);
            }
            catch (Exception er)
            {
                image = null;
                errText = er.Message;
            }
            finally
            {
                // The stream and response are closed whether or not the download worked.
                // Exceptions from closing are ignored, so they cannot replace the original error.
                try
                {
                    if (stream != null)
                        stream.Close();
                    if (response != null)
                        response.Close();
                }
                catch
                {
                }
            }

            if (image == null)
            {
                MessageBox.Show("Could not open image from:" + textBoxImageURL.Text + Environment.NewLine + errText,
                    "Error opening remote image", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The file-name box is cleared because this image came from the URL, not from a file.
            textBoxImageFileName.Text = "";
            ISymbol symbol = CreateNewSymbolPointImage(image);

            listViewSymbolParts.SelectedItems[0].Tag = symbol;
            workSymbol = BuildSymbolFromParts(workSymbol);
            RefreshParts(symbol);
        }

        /// <summary>
        /// Shared by the width-scale, height-scale and image-rotation boxes. All three values are
        /// written to the selected image part together, whichever box changed; other part types are
        /// ignored.
        /// </summary>
        private void numericUpDownDisplayParams_ValueChanged(object sender, EventArgs e)
        {
            if (listViewSymbolParts.SelectedItems.Count <= 0)
                return;

            SymbolPointImage symbol = listViewSymbolParts.SelectedItems[0].Tag as SymbolPointImage;

            if (symbol == null)
                return;

            symbol.ScaleWidth = (double)numericUpDownWidthScale.Value;
            symbol.ScaleHeight = (double)numericUpDownHeightScale.Value;
            symbol.Rotation = (float)numericUpDownImageRotation.Value;

            RefreshParts(symbol);
        }
    }
}
