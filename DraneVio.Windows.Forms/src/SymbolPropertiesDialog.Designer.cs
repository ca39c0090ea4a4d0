using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System;
namespace DraneVio.Windows.Forms
{
    public partial class SymbolPropertiesDialog : Form
    {

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SymbolPropertiesDialog));
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonSymbolPartsDown = new System.Windows.Forms.Button();
            this.buttonSymbolPartsUp = new System.Windows.Forms.Button();
            this.buttonRemoveSymbolPart = new System.Windows.Forms.Button();
            this.buttonAddSymbolPart = new System.Windows.Forms.Button();
            this.listViewSymbolParts = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.imageListSymbolParts = new System.Windows.Forms.ImageList(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pictureBoxPreview = new System.Windows.Forms.PictureBox();
            this.trackBarPreviewScale = new System.Windows.Forms.TrackBar();
            this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.comboBoxSymbolPartType = new System.Windows.Forms.ComboBox();
            this.numericUpDownScale = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownOffsetX = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownOffsetY = new System.Windows.Forms.NumericUpDown();
            this.buttonLineColor = new System.Windows.Forms.Button();
            this.numericUpDownLineWidth = new System.Windows.Forms.NumericUpDown();
            this.buttonFillColor = new System.Windows.Forms.Button();
            this.numericUpDownRotation = new System.Windows.Forms.NumericUpDown();
            this.hScrollBarSelectChar = new System.Windows.Forms.HScrollBar();
            this.buttonSelectFont = new System.Windows.Forms.Button();
            this.numericUpDownHeightScale = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownWidthScale = new System.Windows.Forms.NumericUpDown();
            this.textBoxImageFileName = new System.Windows.Forms.TextBox();
            this.buttonImageFileBrowse = new System.Windows.Forms.Button();
            this.textBoxImageURL = new System.Windows.Forms.TextBox();
            this.numericUpDownImageRotation = new System.Windows.Forms.NumericUpDown();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panelPropertiesContainer = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.groupBoxImageSource = new System.Windows.Forms.GroupBox();
            this.groupBoxImageScale = new System.Windows.Forms.GroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.groupBoxLine = new System.Windows.Forms.GroupBox();
            this.groupBoxFill = new System.Windows.Forms.GroupBox();
            this.groupBoxOfsset = new System.Windows.Forms.GroupBox();
            this.groupBoxSymbol = new System.Windows.Forms.GroupBox();
            this.panelCharacterSelect = new System.Windows.Forms.Panel();
            this.listViewSelectCharacter = new System.Windows.Forms.ListView();
            this.listViewSelectSymbol = new System.Windows.Forms.ListView();
            this.imageListSelectSymbol = new System.Windows.Forms.ImageList(this.components);
            this.panelFontSetting = new System.Windows.Forms.Panel();
            this.textBoxSelectedFont = new System.Windows.Forms.TextBox();
            this.panelScale = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            var label1 = new System.Windows.Forms.Label();
            var label2 = new System.Windows.Forms.Label();
            var label3 = new System.Windows.Forms.Label();
            var label4 = new System.Windows.Forms.Label();
            var label5 = new System.Windows.Forms.Label();
            var label6 = new System.Windows.Forms.Label();
            var label8 = new System.Windows.Forms.Label();
            var buttonCancel = new System.Windows.Forms.Button();
            var buttonOk = new System.Windows.Forms.Button();
            var label9 = new System.Windows.Forms.Label();
            var label10 = new System.Windows.Forms.Label();
            var label11 = new System.Windows.Forms.Label();
            var label12 = new System.Windows.Forms.Label();
            var buttonGetFromUrl = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPreviewScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLineWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeightScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidthScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownImageRotation)).BeginInit();
            this.panel2.SuspendLayout();
            this.panelPropertiesContainer.SuspendLayout();
            this.panel4.SuspendLayout();
            this.groupBoxImageSource.SuspendLayout();
            this.groupBoxImageScale.SuspendLayout();
            this.groupBoxLine.SuspendLayout();
            this.groupBoxFill.SuspendLayout();
            this.groupBoxOfsset.SuspendLayout();
            this.groupBoxSymbol.SuspendLayout();
            this.panelCharacterSelect.SuspendLayout();
            this.panelFontSetting.SuspendLayout();
            this.panelScale.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(67, 13);
            label1.TabIndex = 1;
            label1.Text = "Symbol type:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(3, 11);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(37, 13);
            label2.TabIndex = 0;
            label2.Text = "Scale:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.ForeColor = System.Drawing.SystemColors.ControlText;
            label3.Location = new System.Drawing.Point(6, 21);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(48, 13);
            label3.TabIndex = 2;
            label3.Text = "Offset X:";
            // 
            // label4
            // 
            label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            label4.AutoSize = true;
            label4.ForeColor = System.Drawing.SystemColors.ControlText;
            label4.Location = new System.Drawing.Point(195, 21);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(48, 13);
            label4.TabIndex = 4;
            label4.Text = "Offset Y:";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.ForeColor = System.Drawing.SystemColors.ControlText;
            label5.Location = new System.Drawing.Point(6, 24);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(56, 13);
            label5.TabIndex = 0;
            label5.Text = "Line color:";
            // 
            // label6
            // 
            label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            label6.AutoSize = true;
            label6.ForeColor = System.Drawing.SystemColors.ControlText;
            label6.Location = new System.Drawing.Point(184, 24);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(58, 13);
            label6.TabIndex = 2;
            label6.Text = "Line width:";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.ForeColor = System.Drawing.SystemColors.ControlText;
            label8.Location = new System.Drawing.Point(6, 24);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(48, 13);
            label8.TabIndex = 0;
            label8.Text = "Fill color:";
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(284, 3);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 0;
            buttonCancel.Text = "&Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonOk.Location = new System.Drawing.Point(203, 3);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(75, 23);
            buttonOk.TabIndex = 1;
            buttonOk.Text = "&OK";
            buttonOk.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.ForeColor = System.Drawing.SystemColors.ControlText;
            label9.Location = new System.Drawing.Point(6, 21);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(66, 13);
            label9.TabIndex = 2;
            label9.Text = "Width scale:";
            // 
            // label10
            // 
            label10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            label10.AutoSize = true;
            label10.ForeColor = System.Drawing.SystemColors.ControlText;
            label10.Location = new System.Drawing.Point(184, 21);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(69, 13);
            label10.TabIndex = 4;
            label10.Text = "Height scale:";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.ForeColor = System.Drawing.SystemColors.ControlText;
            label11.Location = new System.Drawing.Point(6, 21);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(55, 13);
            label11.TabIndex = 2;
            label11.Text = "File name:";
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.ForeColor = System.Drawing.SystemColors.ControlText;
            label12.Location = new System.Drawing.Point(6, 47);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(51, 13);
            label12.TabIndex = 5;
            label12.Text = "File URL:";
            // 
            // buttonGetFromUrl
            // 
            buttonGetFromUrl.ForeColor = System.Drawing.SystemColors.ControlText;
            buttonGetFromUrl.Location = new System.Drawing.Point(307, 42);
            buttonGetFromUrl.Name = "buttonGetFromUrl";
            buttonGetFromUrl.Size = new System.Drawing.Size(39, 23);
            buttonGetFromUrl.TabIndex = 7;
            buttonGetFromUrl.Text = "Get";
            this.toolTip1.SetToolTip(buttonGetFromUrl, "Retrieve image\r\nNote: alternate symbol will be used if the file could not be retr" +
                    "ieved");
            buttonGetFromUrl.UseVisualStyleBackColor = true;
            buttonGetFromUrl.Click += new System.EventHandler(this.buttonGetFromUrl_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel1.Controls.Add(this.buttonSymbolPartsDown);
            this.panel1.Controls.Add(this.buttonSymbolPartsUp);
            this.panel1.Controls.Add(this.buttonRemoveSymbolPart);
            this.panel1.Controls.Add(this.buttonAddSymbolPart);
            this.panel1.Controls.Add(this.listViewSymbolParts);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(181, 579);
            this.panel1.TabIndex = 0;
            // 
            // buttonSymbolPartsDown
            // 
            this.buttonSymbolPartsDown.BackgroundImage = global::DraneVio.Windows.Forms.Properties.Resources.ButtonDown;
            this.buttonSymbolPartsDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonSymbolPartsDown.ImageKey = "(none)";
            this.buttonSymbolPartsDown.Location = new System.Drawing.Point(143, 42);
            this.buttonSymbolPartsDown.Name = "buttonSymbolPartsDown";
            this.buttonSymbolPartsDown.Size = new System.Drawing.Size(24, 24);
            this.buttonSymbolPartsDown.TabIndex = 8;
            this.toolTip1.SetToolTip(this.buttonSymbolPartsDown, "Movel symbol part down in the list");
            this.buttonSymbolPartsDown.UseVisualStyleBackColor = true;
            this.buttonSymbolPartsDown.Click += new System.EventHandler(this.buttonSymbolPartsDown_Click);
            // 
            // buttonSymbolPartsUp
            // 
            this.buttonSymbolPartsUp.BackgroundImage = global::DraneVio.Windows.Forms.Properties.Resources.ButtonUp;
            this.buttonSymbolPartsUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonSymbolPartsUp.ImageKey = "(none)";
            this.buttonSymbolPartsUp.Location = new System.Drawing.Point(143, 12);
            this.buttonSymbolPartsUp.Name = "buttonSymbolPartsUp";
            this.buttonSymbolPartsUp.Size = new System.Drawing.Size(24, 24);
            this.buttonSymbolPartsUp.TabIndex = 7;
            this.toolTip1.SetToolTip(this.buttonSymbolPartsUp, "Movel symbol part up in the list");
            this.buttonSymbolPartsUp.UseVisualStyleBackColor = true;
            this.buttonSymbolPartsUp.Click += new System.EventHandler(this.buttonSymbolPartsUp_Click);
            // 
            // buttonRemoveSymbolPart
            // 
            this.buttonRemoveSymbolPart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonRemoveSymbolPart.BackgroundImage = global::DraneVio.Windows.Forms.Properties.Resources.ButtonDel;
            this.buttonRemoveSymbolPart.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonRemoveSymbolPart.ImageKey = "(none)";
            this.buttonRemoveSymbolPart.Location = new System.Drawing.Point(142, 322);
            this.buttonRemoveSymbolPart.Name = "buttonRemoveSymbolPart";
            this.buttonRemoveSymbolPart.Size = new System.Drawing.Size(24, 24);
            this.buttonRemoveSymbolPart.TabIndex = 6;
            this.toolTip1.SetToolTip(this.buttonRemoveSymbolPart, "Remove selected symbol part from the list");
            this.buttonRemoveSymbolPart.UseVisualStyleBackColor = true;
            this.buttonRemoveSymbolPart.Click += new System.EventHandler(this.buttonRemoveSymbolPart_Click);
            // 
            // buttonAddSymbolPart
            // 
            this.buttonAddSymbolPart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddSymbolPart.BackgroundImage = global::DraneVio.Windows.Forms.Properties.Resources.ButtonAdd;
            this.buttonAddSymbolPart.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonAddSymbolPart.ImageKey = "(none)";
            this.buttonAddSymbolPart.Location = new System.Drawing.Point(143, 292);
            this.buttonAddSymbolPart.Name = "buttonAddSymbolPart";
            this.buttonAddSymbolPart.Size = new System.Drawing.Size(24, 24);
            this.buttonAddSymbolPart.TabIndex = 1;
            this.toolTip1.SetToolTip(this.buttonAddSymbolPart, "Add new symbol part to list");
            this.buttonAddSymbolPart.UseVisualStyleBackColor = true;
            this.buttonAddSymbolPart.Click += new System.EventHandler(this.buttonAddSymbolPart_Click);
            // 
            // listViewSymbolParts
            // 
            this.listViewSymbolParts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listViewSymbolParts.CheckBoxes = true;
            this.listViewSymbolParts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listViewSymbolParts.GridLines = true;
            this.listViewSymbolParts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewSymbolParts.HideSelection = false;
            this.listViewSymbolParts.LargeImageList = this.imageListSymbolParts;
            this.listViewSymbolParts.Location = new System.Drawing.Point(12, 12);
            this.listViewSymbolParts.MultiSelect = false;
            this.listViewSymbolParts.Name = "listViewSymbolParts";
            this.listViewSymbolParts.Size = new System.Drawing.Size(125, 334);
            this.listViewSymbolParts.SmallImageList = this.imageListSymbolParts;
            this.listViewSymbolParts.TabIndex = 5;
            this.listViewSymbolParts.TileSize = new System.Drawing.Size(40, 40);
            this.toolTip1.SetToolTip(this.listViewSymbolParts, "Symbol parts list");
            this.listViewSymbolParts.UseCompatibleStateImageBehavior = false;
            this.listViewSymbolParts.View = System.Windows.Forms.View.Details;
            this.listViewSymbolParts.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewSymbolParts_ItemChecked);
            this.listViewSymbolParts.SelectedIndexChanged += new System.EventHandler(this.listViewSymbolParts_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 100;
            // 
            // imageListSymbolParts
            // 
            this.imageListSymbolParts.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageListSymbolParts.ImageSize = new System.Drawing.Size(32, 32);
            this.imageListSymbolParts.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.groupBox1.Controls.Add(this.pictureBoxPreview);
            this.groupBox1.Controls.Add(this.trackBarPreviewScale);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBox1.Location = new System.Drawing.Point(12, 352);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(157, 215);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Preview";
            // 
            // pictureBoxPreview
            // 
            this.pictureBoxPreview.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pictureBoxPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxPreview.Location = new System.Drawing.Point(3, 16);
            this.pictureBoxPreview.Name = "pictureBoxPreview";
            this.pictureBoxPreview.Size = new System.Drawing.Size(151, 151);
            this.pictureBoxPreview.TabIndex = 0;
            this.pictureBoxPreview.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxPreview, "Symbol preview (double-click to view at 100%)");
            this.pictureBoxPreview.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxPreview_MouseDoubleClick);
            // 
            // trackBarPreviewScale
            // 
            this.trackBarPreviewScale.Cursor = System.Windows.Forms.Cursors.Hand;
            this.trackBarPreviewScale.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.trackBarPreviewScale.LargeChange = 25;
            this.trackBarPreviewScale.Location = new System.Drawing.Point(3, 167);
            this.trackBarPreviewScale.Maximum = 400;
            this.trackBarPreviewScale.Minimum = 25;
            this.trackBarPreviewScale.Name = "trackBarPreviewScale";
            this.trackBarPreviewScale.Size = new System.Drawing.Size(151, 45);
            this.trackBarPreviewScale.SmallChange = 5;
            this.trackBarPreviewScale.TabIndex = 1;
            this.trackBarPreviewScale.TickFrequency = 25;
            this.toolTip1.SetToolTip(this.trackBarPreviewScale, "Preview zoom");
            this.trackBarPreviewScale.Value = 100;
            this.trackBarPreviewScale.Scroll += new System.EventHandler(this.trackBarPreviewScale_Scroll);
            // 
            // imageListButtons
            // 
            this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
            this.imageListButtons.TransparentColor = System.Drawing.Color.White;
            this.imageListButtons.Images.SetKeyName(0, "ButtonAdd.bmp");
            this.imageListButtons.Images.SetKeyName(1, "ButtonDel.bmp");
            this.imageListButtons.Images.SetKeyName(2, "ButtonUp.bmp");
            this.imageListButtons.Images.SetKeyName(3, "ButtonDown.bmp");
            // 
            // comboBoxSymbolPartType
            // 
            this.comboBoxSymbolPartType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSymbolPartType.FormattingEnabled = true;
            this.comboBoxSymbolPartType.Location = new System.Drawing.Point(76, 6);
            this.comboBoxSymbolPartType.Name = "comboBoxSymbolPartType";
            this.comboBoxSymbolPartType.Size = new System.Drawing.Size(286, 21);
            this.comboBoxSymbolPartType.TabIndex = 2;
            this.toolTip1.SetToolTip(this.comboBoxSymbolPartType, "Select symbol part type");
            this.comboBoxSymbolPartType.SelectedIndexChanged += new System.EventHandler(this.comboBoxSymbolPartType_SelectedIndexChanged);
            // 
            // numericUpDownScale
            // 
            this.numericUpDownScale.DecimalPlaces = 2;
            this.numericUpDownScale.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownScale.Location = new System.Drawing.Point(60, 9);
            this.numericUpDownScale.Name = "numericUpDownScale";
            this.numericUpDownScale.Size = new System.Drawing.Size(107, 20);
            this.numericUpDownScale.TabIndex = 1;
            this.numericUpDownScale.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.numericUpDownScale, "Size ratio of the symbol part.");
            this.numericUpDownScale.Value = new decimal(new int[] {
            100,
            0,
            0,
            131072});
            this.numericUpDownScale.ValueChanged += new System.EventHandler(this.numericUpDownScale_ValueChanged);
            // 
            // numericUpDownOffsetX
            // 
            this.numericUpDownOffsetX.DecimalPlaces = 2;
            this.numericUpDownOffsetX.Location = new System.Drawing.Point(63, 19);
            this.numericUpDownOffsetX.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.numericUpDownOffsetX.Name = "numericUpDownOffsetX";
            this.numericUpDownOffsetX.Size = new System.Drawing.Size(107, 20);
            this.numericUpDownOffsetX.TabIndex = 3;
            this.numericUpDownOffsetX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.numericUpDownOffsetX, "Horizontal offset of the symbol part (in pixels)");
            this.numericUpDownOffsetX.ValueChanged += new System.EventHandler(this.numericUpDownOffset_ValueChanged);
            // 
            // numericUpDownOffsetY
            // 
            this.numericUpDownOffsetY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownOffsetY.DecimalPlaces = 2;
            this.numericUpDownOffsetY.Location = new System.Drawing.Point(249, 19);
            this.numericUpDownOffsetY.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.numericUpDownOffsetY.Name = "numericUpDownOffsetY";
            this.numericUpDownOffsetY.Size = new System.Drawing.Size(107, 20);
            this.numericUpDownOffsetY.TabIndex = 5;
            this.numericUpDownOffsetY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.numericUpDownOffsetY, "Vertical offset of the symbol part (in pixels)");
            this.numericUpDownOffsetY.ValueChanged += new System.EventHandler(this.numericUpDownOffset_ValueChanged);
            // 
            // buttonLineColor
            // 
            this.buttonLineColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonLineColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLineColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonLineColor.Location = new System.Drawing.Point(73, 19);
            this.buttonLineColor.Name = "buttonLineColor";
            this.buttonLineColor.Size = new System.Drawing.Size(75, 22);
            this.buttonLineColor.TabIndex = 1;
            this.toolTip1.SetToolTip(this.buttonLineColor, "Select line color");
            this.buttonLineColor.UseVisualStyleBackColor = true;
            this.buttonLineColor.Click += new System.EventHandler(this.buttonLineColor_Click);
            // 
            // numericUpDownLineWidth
            // 
            this.numericUpDownLineWidth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownLineWidth.Location = new System.Drawing.Point(259, 22);
            this.numericUpDownLineWidth.Name = "numericUpDownLineWidth";
            this.numericUpDownLineWidth.Size = new System.Drawing.Size(97, 20);
            this.numericUpDownLineWidth.TabIndex = 6;
            this.numericUpDownLineWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.numericUpDownLineWidth, "Select drawing line width");
            this.numericUpDownLineWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownLineWidth.ValueChanged += new System.EventHandler(this.numericUpDownLineWidth_ValueChanged);
            // 
            // buttonFillColor
            // 
            this.buttonFillColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonFillColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonFillColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonFillColor.Location = new System.Drawing.Point(73, 19);
            this.buttonFillColor.Name = "buttonFillColor";
            this.buttonFillColor.Size = new System.Drawing.Size(75, 22);
            this.buttonFillColor.TabIndex = 1;
            this.toolTip1.SetToolTip(this.buttonFillColor, "Select fill color");
            this.buttonFillColor.UseVisualStyleBackColor = true;
            this.buttonFillColor.Click += new System.EventHandler(this.buttonFillColor_Click);
            // 
            // numericUpDownRotation
            // 
            this.numericUpDownRotation.DecimalPlaces = 2;
            this.numericUpDownRotation.Location = new System.Drawing.Point(236, 9);
            this.numericUpDownRotation.Maximum = new decimal(new int[] {
            720,
            0,
            0,
            0});
            this.numericUpDownRotation.Minimum = new decimal(new int[] {
            720,
            0,
            0,
            -2147483648});
            this.numericUpDownRotation.Name = "numericUpDownRotation";
            this.numericUpDownRotation.Size = new System.Drawing.Size(107, 20);
            this.numericUpDownRotation.TabIndex = 3;
            this.numericUpDownRotation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.numericUpDownRotation, "Rotation offset of the symbol part.");
            this.numericUpDownRotation.ValueChanged += new System.EventHandler(this.numericUpDownRotation_ValueChanged);
            // 
            // hScrollBarSelectChar
            // 
            this.hScrollBarSelectChar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBarSelectChar.LargeChange = 14;
            this.hScrollBarSelectChar.Location = new System.Drawing.Point(0, 39);
            this.hScrollBarSelectChar.Maximum = 65500;
            this.hScrollBarSelectChar.Minimum = 32;
            this.hScrollBarSelectChar.Name = "hScrollBarSelectChar";
            this.hScrollBarSelectChar.Size = new System.Drawing.Size(161, 17);
            this.hScrollBarSelectChar.TabIndex = 6;
            this.toolTip1.SetToolTip(this.hScrollBarSelectChar, "Select characters range in set");
            this.hScrollBarSelectChar.Value = 32;
            this.hScrollBarSelectChar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBarSelectChar_Scroll);
            // 
            // buttonSelectFont
            // 
            this.buttonSelectFont.Location = new System.Drawing.Point(6, 6);
            this.buttonSelectFont.Name = "buttonSelectFont";
            this.buttonSelectFont.Size = new System.Drawing.Size(95, 23);
            this.buttonSelectFont.TabIndex = 2;
            this.buttonSelectFont.Text = "Select Font";
            this.toolTip1.SetToolTip(this.buttonSelectFont, "Select font to use for the symbol part.");
            this.buttonSelectFont.UseVisualStyleBackColor = true;
            this.buttonSelectFont.Click += new System.EventHandler(this.buttonSelectFont_Click);
            // 
            // numericUpDownHeightScale
            // 
            this.numericUpDownHeightScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDownHeightScale.DecimalPlaces = 2;
            this.numericUpDownHeightScale.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownHeightScale.Location = new System.Drawing.Point(259, 19);
            this.numericUpDownHeightScale.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.numericUpDownHeightScale.Name = "numericUpDownHeightScale";
            this.numericUpDownHeightScale.Size = new System.Drawing.Size(97, 20);
            this.numericUpDownHeightScale.TabIndex = 5;
            this.numericUpDownHeightScale.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.numericUpDownHeightScale, "Height ratio of the symbol part.");
            this.numericUpDownHeightScale.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownHeightScale.ValueChanged += new System.EventHandler(this.numericUpDownDisplayParams_ValueChanged);
            // 
            // numericUpDownWidthScale
            // 
            this.numericUpDownWidthScale.DecimalPlaces = 2;
            this.numericUpDownWidthScale.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownWidthScale.Location = new System.Drawing.Point(73, 19);
            this.numericUpDownWidthScale.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.numericUpDownWidthScale.Name = "numericUpDownWidthScale";
            this.numericUpDownWidthScale.Size = new System.Drawing.Size(97, 20);
            this.numericUpDownWidthScale.TabIndex = 3;
            this.numericUpDownWidthScale.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.numericUpDownWidthScale, "Width ratio of the symbol part.");
            this.numericUpDownWidthScale.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownWidthScale.ValueChanged += new System.EventHandler(this.numericUpDownDisplayParams_ValueChanged);
            // 
            // textBoxImageFileName
            // 
            this.textBoxImageFileName.BackColor = System.Drawing.SystemColors.ControlLight;
            this.textBoxImageFileName.Location = new System.Drawing.Point(67, 18);
            this.textBoxImageFileName.Name = "textBoxImageFileName";
            this.textBoxImageFileName.ReadOnly = true;
            this.textBoxImageFileName.Size = new System.Drawing.Size(245, 20);
            this.textBoxImageFileName.TabIndex = 3;
            this.toolTip1.SetToolTip(this.textBoxImageFileName, "File name used for the symbol image.");
            // 
            // buttonImageFileBrowse
            // 
            this.buttonImageFileBrowse.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonImageFileBrowse.Location = new System.Drawing.Point(318, 16);
            this.buttonImageFileBrowse.Name = "buttonImageFileBrowse";
            this.buttonImageFileBrowse.Size = new System.Drawing.Size(28, 23);
            this.buttonImageFileBrowse.TabIndex = 4;
            this.buttonImageFileBrowse.Text = "...";
            this.toolTip1.SetToolTip(this.buttonImageFileBrowse, "Browse for file name");
            this.buttonImageFileBrowse.UseVisualStyleBackColor = true;
            this.buttonImageFileBrowse.Click += new System.EventHandler(this.buttonImageFileBrowse_Click);
            // 
            // textBoxImageURL
            // 
            this.textBoxImageURL.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBoxImageURL.Location = new System.Drawing.Point(67, 44);
            this.textBoxImageURL.Name = "textBoxImageURL";
            this.textBoxImageURL.Size = new System.Drawing.Size(234, 20);
            this.textBoxImageURL.TabIndex = 6;
            this.toolTip1.SetToolTip(this.textBoxImageURL, "File name from Web address used as the symbol image.");
            // 
            // numericUpDownImageRotation
            // 
            this.numericUpDownImageRotation.DecimalPlaces = 2;
            this.numericUpDownImageRotation.Location = new System.Drawing.Point(73, 50);
            this.numericUpDownImageRotation.Maximum = new decimal(new int[] {
            720,
            0,
            0,
            0});
            this.numericUpDownImageRotation.Minimum = new decimal(new int[] {
            720,
            0,
            0,
            -2147483648});
            this.numericUpDownImageRotation.Name = "numericUpDownImageRotation";
            this.numericUpDownImageRotation.Size = new System.Drawing.Size(97, 20);
            this.numericUpDownImageRotation.TabIndex = 7;
            this.numericUpDownImageRotation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.numericUpDownImageRotation, "Rotation offset of the symbol part.");
            this.numericUpDownImageRotation.ValueChanged += new System.EventHandler(this.numericUpDownDisplayParams_ValueChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(label1);
            this.panel2.Controls.Add(this.comboBoxSymbolPartType);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(181, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(372, 33);
            this.panel2.TabIndex = 3;
            // 
            // panelPropertiesContainer
            // 
            this.panelPropertiesContainer.BackColor = System.Drawing.SystemColors.Control;
            this.panelPropertiesContainer.Controls.Add(this.panel4);
            this.panelPropertiesContainer.Controls.Add(this.groupBoxImageSource);
            this.panelPropertiesContainer.Controls.Add(this.groupBoxImageScale);
            this.panelPropertiesContainer.Controls.Add(this.groupBoxLine);
            this.panelPropertiesContainer.Controls.Add(this.groupBoxFill);
            this.panelPropertiesContainer.Controls.Add(this.groupBoxOfsset);
            this.panelPropertiesContainer.Controls.Add(this.groupBoxSymbol);
            this.panelPropertiesContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPropertiesContainer.Location = new System.Drawing.Point(181, 33);
            this.panelPropertiesContainer.Margin = new System.Windows.Forms.Padding(10);
            this.panelPropertiesContainer.Name = "panelPropertiesContainer";
            this.panelPropertiesContainer.Padding = new System.Windows.Forms.Padding(5);
            this.panelPropertiesContainer.Size = new System.Drawing.Size(372, 546);
            this.panelPropertiesContainer.TabIndex = 4;
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.SystemColors.Control;
            this.panel4.Controls.Add(buttonOk);
            this.panel4.Controls.Add(buttonCancel);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(5, 512);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(362, 29);
            this.panel4.TabIndex = 10;
            // 
            // groupBoxImageSource
            // 
            this.groupBoxImageSource.BackColor = System.Drawing.SystemColors.Control;
            this.groupBoxImageSource.Controls.Add(buttonGetFromUrl);
            this.groupBoxImageSource.Controls.Add(this.textBoxImageURL);
            this.groupBoxImageSource.Controls.Add(label12);
            this.groupBoxImageSource.Controls.Add(this.buttonImageFileBrowse);
            this.groupBoxImageSource.Controls.Add(this.textBoxImageFileName);
            this.groupBoxImageSource.Controls.Add(label11);
            this.groupBoxImageSource.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxImageSource.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxImageSource.Location = new System.Drawing.Point(5, 423);
            this.groupBoxImageSource.Name = "groupBoxImageSource";
            this.groupBoxImageSource.Size = new System.Drawing.Size(362, 72);
            this.groupBoxImageSource.TabIndex = 12;
            this.groupBoxImageSource.TabStop = false;
            this.groupBoxImageSource.Text = "Image source";
            this.groupBoxImageSource.Visible = false;
            // 
            // groupBoxImageScale
            // 
            this.groupBoxImageScale.BackColor = System.Drawing.SystemColors.Control;
            this.groupBoxImageScale.Controls.Add(this.numericUpDownImageRotation);
            this.groupBoxImageScale.Controls.Add(this.label13);
            this.groupBoxImageScale.Controls.Add(this.numericUpDownHeightScale);
            this.groupBoxImageScale.Controls.Add(label9);
            this.groupBoxImageScale.Controls.Add(this.numericUpDownWidthScale);
            this.groupBoxImageScale.Controls.Add(label10);
            this.groupBoxImageScale.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxImageScale.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxImageScale.Location = new System.Drawing.Point(5, 344);
            this.groupBoxImageScale.Name = "groupBoxImageScale";
            this.groupBoxImageScale.Size = new System.Drawing.Size(362, 79);
            this.groupBoxImageScale.TabIndex = 11;
            this.groupBoxImageScale.TabStop = false;
            this.groupBoxImageScale.Text = "Display parameters";
            this.groupBoxImageScale.Visible = false;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label13.Location = new System.Drawing.Point(7, 52);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(50, 13);
            this.label13.TabIndex = 6;
            this.label13.Text = "Rotation:";
            // 
            // groupBoxLine
            // 
            this.groupBoxLine.BackColor = System.Drawing.SystemColors.Control;
            this.groupBoxLine.Controls.Add(this.numericUpDownLineWidth);
            this.groupBoxLine.Controls.Add(label6);
            this.groupBoxLine.Controls.Add(this.buttonLineColor);
            this.groupBoxLine.Controls.Add(label5);
            this.groupBoxLine.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxLine.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxLine.Location = new System.Drawing.Point(5, 294);
            this.groupBoxLine.Name = "groupBoxLine";
            this.groupBoxLine.Size = new System.Drawing.Size(362, 50);
            this.groupBoxLine.TabIndex = 8;
            this.groupBoxLine.TabStop = false;
            this.groupBoxLine.Text = "Line properties";
            this.groupBoxLine.Visible = false;
            // 
            // groupBoxFill
            // 
            this.groupBoxFill.BackColor = System.Drawing.SystemColors.Control;
            this.groupBoxFill.Controls.Add(this.buttonFillColor);
            this.groupBoxFill.Controls.Add(label8);
            this.groupBoxFill.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxFill.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxFill.Location = new System.Drawing.Point(5, 244);
            this.groupBoxFill.Name = "groupBoxFill";
            this.groupBoxFill.Size = new System.Drawing.Size(362, 50);
            this.groupBoxFill.TabIndex = 9;
            this.groupBoxFill.TabStop = false;
            this.groupBoxFill.Text = "Fill properties";
            this.groupBoxFill.Visible = false;
            // 
            // groupBoxOfsset
            // 
            this.groupBoxOfsset.BackColor = System.Drawing.SystemColors.Control;
            this.groupBoxOfsset.Controls.Add(this.numericUpDownOffsetY);
            this.groupBoxOfsset.Controls.Add(label3);
            this.groupBoxOfsset.Controls.Add(this.numericUpDownOffsetX);
            this.groupBoxOfsset.Controls.Add(label4);
            this.groupBoxOfsset.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxOfsset.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxOfsset.Location = new System.Drawing.Point(5, 196);
            this.groupBoxOfsset.Name = "groupBoxOfsset";
            this.groupBoxOfsset.Size = new System.Drawing.Size(362, 48);
            this.groupBoxOfsset.TabIndex = 7;
            this.groupBoxOfsset.TabStop = false;
            this.groupBoxOfsset.Text = "Position offsets";
            this.groupBoxOfsset.Visible = false;
            // 
            // groupBoxSymbol
            // 
            this.groupBoxSymbol.BackColor = System.Drawing.SystemColors.Control;
            this.groupBoxSymbol.Controls.Add(this.panelCharacterSelect);
            this.groupBoxSymbol.Controls.Add(this.listViewSelectSymbol);
            this.groupBoxSymbol.Controls.Add(this.panelFontSetting);
            this.groupBoxSymbol.Controls.Add(this.panelScale);
            this.groupBoxSymbol.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxSymbol.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxSymbol.Location = new System.Drawing.Point(5, 5);
            this.groupBoxSymbol.Name = "groupBoxSymbol";
            this.groupBoxSymbol.Size = new System.Drawing.Size(362, 191);
            this.groupBoxSymbol.TabIndex = 6;
            this.groupBoxSymbol.TabStop = false;
            this.groupBoxSymbol.Text = "Symbol";
            this.groupBoxSymbol.Visible = false;
            // 
            // panelCharacterSelect
            // 
            this.panelCharacterSelect.Controls.Add(this.listViewSelectCharacter);
            this.panelCharacterSelect.Controls.Add(this.hScrollBarSelectChar);
            this.panelCharacterSelect.Location = new System.Drawing.Point(9, 61);
            this.panelCharacterSelect.Name = "panelCharacterSelect";
            this.panelCharacterSelect.Size = new System.Drawing.Size(161, 56);
            this.panelCharacterSelect.TabIndex = 6;
            // 
            // listViewSelectCharacter
            // 
            this.listViewSelectCharacter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewSelectCharacter.Location = new System.Drawing.Point(0, 0);
            this.listViewSelectCharacter.MultiSelect = false;
            this.listViewSelectCharacter.Name = "listViewSelectCharacter";
            this.listViewSelectCharacter.Scrollable = false;
            this.listViewSelectCharacter.ShowGroups = false;
            this.listViewSelectCharacter.Size = new System.Drawing.Size(161, 39);
            this.listViewSelectCharacter.TabIndex = 5;
            this.listViewSelectCharacter.UseCompatibleStateImageBehavior = false;
            this.listViewSelectCharacter.SelectedIndexChanged += new System.EventHandler(this.listViewSelectCharacter_SelectedIndexChanged);
            // 
            // listViewSelectSymbol
            // 
            this.listViewSelectSymbol.LargeImageList = this.imageListSelectSymbol;
            this.listViewSelectSymbol.Location = new System.Drawing.Point(249, 61);
            this.listViewSelectSymbol.MultiSelect = false;
            this.listViewSelectSymbol.Name = "listViewSelectSymbol";
            this.listViewSelectSymbol.Size = new System.Drawing.Size(83, 56);
            this.listViewSelectSymbol.TabIndex = 2;
            this.listViewSelectSymbol.UseCompatibleStateImageBehavior = false;
            this.listViewSelectSymbol.SelectedIndexChanged += new System.EventHandler(this.listViewSelectSymbol_SelectedIndexChanged);
            // 
            // imageListSelectSymbol
            // 
            this.imageListSelectSymbol.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageListSelectSymbol.ImageSize = new System.Drawing.Size(32, 32);
            this.imageListSelectSymbol.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panelFontSetting
            // 
            this.panelFontSetting.Controls.Add(this.textBoxSelectedFont);
            this.panelFontSetting.Controls.Add(this.buttonSelectFont);
            this.panelFontSetting.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelFontSetting.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panelFontSetting.Location = new System.Drawing.Point(3, 152);
            this.panelFontSetting.Name = "panelFontSetting";
            this.panelFontSetting.Size = new System.Drawing.Size(356, 36);
            this.panelFontSetting.TabIndex = 3;
            // 
            // textBoxSelectedFont
            // 
            this.textBoxSelectedFont.BackColor = System.Drawing.SystemColors.ControlLight;
            this.textBoxSelectedFont.Location = new System.Drawing.Point(107, 8);
            this.textBoxSelectedFont.Name = "textBoxSelectedFont";
            this.textBoxSelectedFont.ReadOnly = true;
            this.textBoxSelectedFont.Size = new System.Drawing.Size(236, 20);
            this.textBoxSelectedFont.TabIndex = 3;
            // 
            // panelScale
            // 
            this.panelScale.Controls.Add(this.numericUpDownRotation);
            this.panelScale.Controls.Add(this.label7);
            this.panelScale.Controls.Add(this.numericUpDownScale);
            this.panelScale.Controls.Add(label2);
            this.panelScale.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelScale.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panelScale.Location = new System.Drawing.Point(3, 16);
            this.panelScale.Name = "panelScale";
            this.panelScale.Size = new System.Drawing.Size(356, 36);
            this.panelScale.TabIndex = 4;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(180, 11);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(50, 13);
            this.label7.TabIndex = 2;
            this.label7.Text = "Rotation:";
            // 
            // colorDialog1
            // 
            this.colorDialog1.AnyColor = true;
            this.colorDialog1.FullOpen = true;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "Image files(*.JPG;*.BMP;*.GIF;*.tif;*.png)|*.JPG;*.BMP;*.GIF;*.TIF;*.PNG|All File" +
                "s(*.*)|*.*";
            this.openFileDialog1.Title = "Open Image File...";
            // 
            // SymbolPropertiesDialog
            // 
            this.AcceptButton = buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = buttonCancel;
            this.ClientSize = new System.Drawing.Size(553, 579);
            this.Controls.Add(this.panelPropertiesContainer);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(383, 395);
            this.Name = "SymbolPropertiesDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Symbol Properties";
            this.Shown += new System.EventHandler(this.SymbolPropertiesDialog_Shown);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPreviewScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLineWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeightScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidthScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownImageRotation)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panelPropertiesContainer.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.groupBoxImageSource.ResumeLayout(false);
            this.groupBoxImageSource.PerformLayout();
            this.groupBoxImageScale.ResumeLayout(false);
            this.groupBoxImageScale.PerformLayout();
            this.groupBoxLine.ResumeLayout(false);
            this.groupBoxLine.PerformLayout();
            this.groupBoxFill.ResumeLayout(false);
            this.groupBoxFill.PerformLayout();
            this.groupBoxOfsset.ResumeLayout(false);
            this.groupBoxOfsset.PerformLayout();
            this.groupBoxSymbol.ResumeLayout(false);
            this.panelCharacterSelect.ResumeLayout(false);
            this.panelFontSetting.ResumeLayout(false);
            this.panelFontSetting.PerformLayout();
            this.panelScale.ResumeLayout(false);
            this.panelScale.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBoxPreview;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TrackBar trackBarPreviewScale;
        private System.Windows.Forms.ListView listViewSymbolParts;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ImageList imageListSymbolParts;
        private System.Windows.Forms.Button buttonAddSymbolPart;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ImageList imageListButtons;
        private System.Windows.Forms.Button buttonRemoveSymbolPart;
        private System.Windows.Forms.Button buttonSymbolPartsDown;
        private System.Windows.Forms.Button buttonSymbolPartsUp;
        private System.Windows.Forms.ComboBox comboBoxSymbolPartType;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panelPropertiesContainer;
        private System.Windows.Forms.NumericUpDown numericUpDownScale;
        private System.Windows.Forms.NumericUpDown numericUpDownOffsetX;
        private System.Windows.Forms.NumericUpDown numericUpDownOffsetY;
        private System.Windows.Forms.GroupBox groupBoxOfsset;
        private System.Windows.Forms.GroupBox groupBoxSymbol;
        private System.Windows.Forms.GroupBox groupBoxLine;
        private System.Windows.Forms.Button buttonLineColor;
        private System.Windows.Forms.NumericUpDown numericUpDownLineWidth;
        private System.Windows.Forms.GroupBox groupBoxFill;
        private System.Windows.Forms.Button buttonFillColor;
        private System.Windows.Forms.ListView listViewSelectSymbol;
        private System.Windows.Forms.ImageList imageListSelectSymbol;
        private System.Windows.Forms.Panel panelFontSetting;
        private System.Windows.Forms.Panel panelScale;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.NumericUpDown numericUpDownRotation;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ListView listViewSelectCharacter;
        private System.Windows.Forms.Panel panelCharacterSelect;
        private System.Windows.Forms.HScrollBar hScrollBarSelectChar;
        private System.Windows.Forms.Button buttonSelectFont;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.TextBox textBoxSelectedFont;
        private System.Windows.Forms.GroupBox groupBoxImageScale;
        private System.Windows.Forms.NumericUpDown numericUpDownHeightScale;
        private System.Windows.Forms.NumericUpDown numericUpDownWidthScale;
        private System.Windows.Forms.GroupBox groupBoxImageSource;
        private System.Windows.Forms.Button buttonImageFileBrowse;
        private System.Windows.Forms.TextBox textBoxImageFileName;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.TextBox textBoxImageURL;
        private System.Windows.Forms.NumericUpDown numericUpDownImageRotation;
        private System.Windows.Forms.Label label13;
    }
}
