namespace Gaia
{
	partial class FormAddLayer
	{
		#region Component
		/// <summary>
		/// Required method for Designer support- do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabControlAddLayer = new System.Windows.Forms.TabControl();
			this.tabPageOGCServices = new System.Windows.Forms.TabPage();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.ogcServicesManager1 = new DraneVio.Windows.Forms.OGCServicesManager();
			this.treeViewOGCCapabilities1 = new DraneVio.Windows.Forms.TreeViewOGCCapabilities();
			this.progressBarCapabilities = new System.Windows.Forms.ProgressBar();
			this.buttonCapabilitiesAnalyzer = new System.Windows.Forms.Button();
			this.groupBoxParameters = new System.Windows.Forms.GroupBox();
			this.label9 = new System.Windows.Forms.Label();
			this.textBoxParameters = new System.Windows.Forms.TextBox();
			this.buttonWCSBandsTemplate = new System.Windows.Forms.Button();
			this.groupBoxMapParemeters = new System.Windows.Forms.GroupBox();
			this.label8 = new System.Windows.Forms.Label();
			this.comboBoxImageMapFormat = new System.Windows.Forms.ComboBox();
			this.label11 = new System.Windows.Forms.Label();
			this.comboBoxMapStyle = new System.Windows.Forms.ComboBox();
			this.groupBoxWMTS = new System.Windows.Forms.GroupBox();
			this.label6 = new System.Windows.Forms.Label();
			this.comboBoxMatrixSet = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.dataGridViewWMTSDimensions = new System.Windows.Forms.DataGridView();
			this.ColumnDimName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnValue = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.groupBoxWFSFiltering = new System.Windows.Forms.GroupBox();
			this.checkBoxWFSMaxFeatures = new System.Windows.Forms.CheckBox();
			this.numericUpDownWFSMaxFeatures = new System.Windows.Forms.NumericUpDown();
			this.checkBoxWFSUseBoundingBoxFilter = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.comboBoxSpatialOp = new System.Windows.Forms.ComboBox();
			this.groupBoxGMLSettings = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxGMLVersion = new System.Windows.Forms.ComboBox();
			this.checkBoxGMLValidatingParser = new System.Windows.Forms.CheckBox();
			this.checkBoxReverseGmlXY = new System.Windows.Forms.CheckBox();
			this.tabPageFromFile = new System.Windows.Forms.TabPage();
			this.panelFiles = new System.Windows.Forms.Panel();
			this.dataGridViewFiles = new System.Windows.Forms.DataGridView();
			this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnFullPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.panelFileButtons = new System.Windows.Forms.Panel();
			this.buttonAddFile = new System.Windows.Forms.Button();
			this.buttonRemoveFile = new System.Windows.Forms.Button();
			this.buttonRemoveAllFiles = new System.Windows.Forms.Button();
			this.panelGMLOptions = new System.Windows.Forms.Panel();
			this.labelGMLVersion = new System.Windows.Forms.Label();
			this.comboBoxFileGMLVersion = new System.Windows.Forms.ComboBox();
			this.checkBoxReverseGMLFileXY = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.tabPageWebService = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxOpenStreetURL = new System.Windows.Forms.TextBox();
			this.buttonOpenStreet = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.buttonYahooRoads = new System.Windows.Forms.Button();
			this.buttonYahooAerial = new System.Windows.Forms.Button();
			this.buttonYahooTransparentRoads = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.buttonMSVERoads = new System.Windows.Forms.Button();
			this.buttonMSVEAerial = new System.Windows.Forms.Button();
			this.buttonMSVEHybrid = new System.Windows.Forms.Button();
			this.buttonMSVEHillShade = new System.Windows.Forms.Button();
			this.label14 = new System.Windows.Forms.Label();
			this.panelFilterOGCServiceTypes = new System.Windows.Forms.Panel();
			this.radioButtonOGCServicesAll = new System.Windows.Forms.RadioButton();
			this.radioButtonOGCServicesWMS = new System.Windows.Forms.RadioButton();
			this.radioButtonOGCServicesWMTS = new System.Windows.Forms.RadioButton();
			this.radioButtonOGCServicesWCS = new System.Windows.Forms.RadioButton();
			this.radioButtonOGCServicesWFS = new System.Windows.Forms.RadioButton();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBoxSelectedLayerInfo = new System.Windows.Forms.GroupBox();
			this.textBoxSelectedLayerInfo = new System.Windows.Forms.TextBox();
			this.groupBoxLayerPreview = new System.Windows.Forms.GroupBox();
			this.pictureBoxNoPreview = new System.Windows.Forms.PictureBox();
			this.multiMapPreview = new DraneVio.Windows.Forms.MultiMap();
			this.progressBarPreview = new System.Windows.Forms.ProgressBar();
			this.paneBottom = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.numericUpDownMaxNumberOfTiles = new System.Windows.Forms.NumericUpDown();
			this.buttonAddLayer = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tabControlAddLayer.SuspendLayout();
			this.tabPageOGCServices.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.groupBoxParameters.SuspendLayout();
			this.groupBoxMapParemeters.SuspendLayout();
			this.groupBoxWMTS.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewWMTSDimensions)).BeginInit();
			this.groupBoxWFSFiltering.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownWFSMaxFeatures)).BeginInit();
			this.groupBoxGMLSettings.SuspendLayout();
			this.tabPageFromFile.SuspendLayout();
			this.panelFiles.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewFiles)).BeginInit();
			this.panelFileButtons.SuspendLayout();
			this.panelGMLOptions.SuspendLayout();
			this.tabPageWebService.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panelFilterOGCServiceTypes.SuspendLayout();
			this.panel1.SuspendLayout();
			this.groupBoxSelectedLayerInfo.SuspendLayout();
			this.groupBoxLayerPreview.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoPreview)).BeginInit();
			this.paneBottom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxNumberOfTiles)).BeginInit();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControlAddLayer
			// 
			this.tabControlAddLayer.Controls.Add(this.tabPageOGCServices);
			this.tabControlAddLayer.Controls.Add(this.tabPageFromFile);
			this.tabControlAddLayer.Controls.Add(this.tabPageWebService);
			this.tabControlAddLayer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlAddLayer.Location = new System.Drawing.Point(0, 0);
			this.tabControlAddLayer.Name = "tabControlAddLayer";
			this.tabControlAddLayer.SelectedIndex = 0;
			this.tabControlAddLayer.Size = new System.Drawing.Size(768, 350);
			this.tabControlAddLayer.TabIndex = 0;
			this.tabControlAddLayer.SelectedIndexChanged += new System.EventHandler(this.tabControlAddLayer_SelectedIndexChanged);
			// 
			// tabPageOGCServices
			// 
			this.tabPageOGCServices.Controls.Add(this.splitContainer1);
			this.tabPageOGCServices.Controls.Add(this.groupBoxParameters);
			this.tabPageOGCServices.Controls.Add(this.groupBoxMapParemeters);
			this.tabPageOGCServices.Controls.Add(this.groupBoxWMTS);
			this.tabPageOGCServices.Controls.Add(this.groupBoxWFSFiltering);
			this.tabPageOGCServices.Controls.Add(this.groupBoxGMLSettings);
			this.tabPageOGCServices.Location = new System.Drawing.Point(4, 22);
			this.tabPageOGCServices.Name = "tabPageOGCServices";
			this.tabPageOGCServices.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageOGCServices.Size = new System.Drawing.Size(760, 324);
			this.tabPageOGCServices.TabIndex = 0;
			this.tabPageOGCServices.Text = "OGC Services";
			this.tabPageOGCServices.UseVisualStyleBackColor = true;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(3, 3);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.ogcServicesManager1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.treeViewOGCCapabilities1);
			this.splitContainer1.Panel2.Controls.Add(this.progressBarCapabilities);
			this.splitContainer1.Panel2.Controls.Add(this.buttonCapabilitiesAnalyzer);
			this.splitContainer1.Size = new System.Drawing.Size(754, 318);
			this.splitContainer1.SplitterDistance = 479;
			this.splitContainer1.TabIndex = 0;
			// 
			// ogcServicesManager1
			// 
			this.ogcServicesManager1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ogcServicesManager1.Location = new System.Drawing.Point(0, 0);
			this.ogcServicesManager1.Name = "ogcServicesManager1";
			this.ogcServicesManager1.Size = new System.Drawing.Size(479, 318);
			this.ogcServicesManager1.TabIndex = 0;
			this.ogcServicesManager1.SelectedServiceChanged += new System.EventHandler(this.ogcServicesManager1_SelectedServiceChanged);
			this.ogcServicesManager1.ServicesListChanged += new System.EventHandler(this.ogcServicesManager1_ServicesListChanged);
			// 
			// treeViewOGCCapabilities1
			// 
			this.treeViewOGCCapabilities1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewOGCCapabilities1.HideSelection = false;
			this.treeViewOGCCapabilities1.Location = new System.Drawing.Point(0, 0);
			this.treeViewOGCCapabilities1.Name = "treeViewOGCCapabilities1";
			this.treeViewOGCCapabilities1.Size = new System.Drawing.Size(271, 286);
			this.treeViewOGCCapabilities1.TabIndex = 0;
			this.treeViewOGCCapabilities1.OperationDone += new System.EventHandler(this.treeViewOGCCapabilities1_OperationDone);
			this.treeViewOGCCapabilities1.OperationProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.treeViewOGCCapabilities1_OperationProgressChanged);
			this.treeViewOGCCapabilities1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewOGCCapabilities1_AfterSelect);
			this.treeViewOGCCapabilities1.DoubleClick += new System.EventHandler(this.treeViewOGCCapabilities1_DoubleClick);
			// 
			// progressBarCapabilities
			// 
			this.progressBarCapabilities.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.progressBarCapabilities.Location = new System.Drawing.Point(0, 286);
			this.progressBarCapabilities.Name = "progressBarCapabilities";
			this.progressBarCapabilities.Size = new System.Drawing.Size(271, 8);
			this.progressBarCapabilities.TabIndex = 1;
			this.progressBarCapabilities.Visible = false;
			// 
			// buttonCapabilitiesAnalyzer
			// 
			this.buttonCapabilitiesAnalyzer.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonCapabilitiesAnalyzer.Enabled = false;
			this.buttonCapabilitiesAnalyzer.Location = new System.Drawing.Point(0, 294);
			this.buttonCapabilitiesAnalyzer.Name = "buttonCapabilitiesAnalyzer";
			this.buttonCapabilitiesAnalyzer.Size = new System.Drawing.Size(271, 24);
			this.buttonCapabilitiesAnalyzer.TabIndex = 2;
			this.buttonCapabilitiesAnalyzer.Text = "Capabilities Analyzer...";
			this.toolTip1.SetToolTip(this.buttonCapabilitiesAnalyzer, "Shows the capabilities of the selected service");
			this.buttonCapabilitiesAnalyzer.UseVisualStyleBackColor = true;
			this.buttonCapabilitiesAnalyzer.Click += new System.EventHandler(this.buttonCapabilitiesAnalyzer_Click);
			// 
			// groupBoxParameters
			// 
			this.groupBoxParameters.Controls.Add(this.label9);
			this.groupBoxParameters.Controls.Add(this.textBoxParameters);
			this.groupBoxParameters.Controls.Add(this.buttonWCSBandsTemplate);
			this.groupBoxParameters.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBoxParameters.Name = "groupBoxParameters";
			this.groupBoxParameters.Size = new System.Drawing.Size(545, 46);
			this.groupBoxParameters.TabIndex = 1;
			this.groupBoxParameters.TabStop = false;
			this.groupBoxParameters.Text = "Request parameters";
			this.groupBoxParameters.Visible = false;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(6, 20);
			this.label9.Name = "label9";
			this.label9.Text = "Extra parameters:";
			// 
			// textBoxParameters
			// 
			this.textBoxParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxParameters.Location = new System.Drawing.Point(104, 17);
			this.textBoxParameters.Name = "textBoxParameters";
			this.textBoxParameters.Size = new System.Drawing.Size(327, 20);
			this.textBoxParameters.TabIndex = 0;
			this.toolTip1.SetToolTip(this.textBoxParameters, "Added to each request, e.g. TRANSPARENT=TRUE&BGCOLOR=0xFFFFFF");
			this.textBoxParameters.Leave += new System.EventHandler(this.control_Changed);
			// 
			// buttonWCSBandsTemplate
			// 
			this.buttonWCSBandsTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonWCSBandsTemplate.Location = new System.Drawing.Point(437, 15);
			this.buttonWCSBandsTemplate.Name = "buttonWCSBandsTemplate";
			this.buttonWCSBandsTemplate.Size = new System.Drawing.Size(100, 23);
			this.buttonWCSBandsTemplate.TabIndex = 1;
			this.buttonWCSBandsTemplate.Text = "Bands 1, 2, 3";
			this.buttonWCSBandsTemplate.UseVisualStyleBackColor = true;
			this.buttonWCSBandsTemplate.Visible = false;
			this.buttonWCSBandsTemplate.Click += new System.EventHandler(this.buttonWCSBandsTemplate_Click);
			// 
			// groupBoxMapParemeters
			// 
			this.groupBoxMapParemeters.Controls.Add(this.label8);
			this.groupBoxMapParemeters.Controls.Add(this.comboBoxImageMapFormat);
			this.groupBoxMapParemeters.Controls.Add(this.label11);
			this.groupBoxMapParemeters.Controls.Add(this.comboBoxMapStyle);
			this.groupBoxMapParemeters.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBoxMapParemeters.Name = "groupBoxMapParemeters";
			this.groupBoxMapParemeters.Size = new System.Drawing.Size(545, 46);
			this.groupBoxMapParemeters.TabIndex = 2;
			this.groupBoxMapParemeters.TabStop = false;
			this.groupBoxMapParemeters.Text = "Map parameters";
			this.groupBoxMapParemeters.Visible = false;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(6, 20);
			this.label8.Name = "label8";
			this.label8.Text = "Format:";
			// 
			// comboBoxImageMapFormat
			// 
			this.comboBoxImageMapFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxImageMapFormat.Location = new System.Drawing.Point(56, 16);
			this.comboBoxImageMapFormat.Name = "comboBoxImageMapFormat";
			this.comboBoxImageMapFormat.Size = new System.Drawing.Size(180, 21);
			this.comboBoxImageMapFormat.TabIndex = 0;
			this.comboBoxImageMapFormat.SelectedIndexChanged += new System.EventHandler(this.control_Changed);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(250, 20);
			this.label11.Name = "label11";
			this.label11.Text = "Style:";
			// 
			// comboBoxMapStyle
			// 
			this.comboBoxMapStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMapStyle.Location = new System.Drawing.Point(290, 16);
			this.comboBoxMapStyle.Name = "comboBoxMapStyle";
			this.comboBoxMapStyle.Size = new System.Drawing.Size(180, 21);
			this.comboBoxMapStyle.TabIndex = 1;
			this.comboBoxMapStyle.SelectedIndexChanged += new System.EventHandler(this.control_Changed);
			// 
			// groupBoxWMTS
			// 
			this.groupBoxWMTS.Controls.Add(this.label6);
			this.groupBoxWMTS.Controls.Add(this.comboBoxMatrixSet);
			this.groupBoxWMTS.Controls.Add(this.label7);
			this.groupBoxWMTS.Controls.Add(this.dataGridViewWMTSDimensions);
			this.groupBoxWMTS.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBoxWMTS.Name = "groupBoxWMTS";
			this.groupBoxWMTS.Size = new System.Drawing.Size(545, 100);
			this.groupBoxWMTS.TabIndex = 3;
			this.groupBoxWMTS.TabStop = false;
			this.groupBoxWMTS.Text = "WMTS";
			this.groupBoxWMTS.Visible = false;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(6, 20);
			this.label6.Name = "label6";
			this.label6.Text = "Tile matrix set:";
			// 
			// comboBoxMatrixSet
			// 
			this.comboBoxMatrixSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMatrixSet.Location = new System.Drawing.Point(96, 16);
			this.comboBoxMatrixSet.Name = "comboBoxMatrixSet";
			this.comboBoxMatrixSet.Size = new System.Drawing.Size(200, 21);
			this.comboBoxMatrixSet.TabIndex = 0;
			this.comboBoxMatrixSet.SelectedIndexChanged += new System.EventHandler(this.comboBoxMatrixSet_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(6, 46);
			this.label7.Name = "label7";
			this.label7.Text = "Dimensions:";
			// 
			// dataGridViewWMTSDimensions
			// 
			this.dataGridViewWMTSDimensions.AllowUserToAddRows = false;
			this.dataGridViewWMTSDimensions.AllowUserToDeleteRows = false;
			this.dataGridViewWMTSDimensions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridViewWMTSDimensions.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridViewWMTSDimensions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewWMTSDimensions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnDimName,
            this.ColumnValue});
			this.dataGridViewWMTSDimensions.Location = new System.Drawing.Point(96, 43);
			this.dataGridViewWMTSDimensions.Name = "dataGridViewWMTSDimensions";
			this.dataGridViewWMTSDimensions.RowHeadersVisible = false;
			this.dataGridViewWMTSDimensions.Size = new System.Drawing.Size(441, 51);
			this.dataGridViewWMTSDimensions.TabIndex = 1;
			this.dataGridViewWMTSDimensions.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewWMTSDimensions_CellValueChanged);
			// 
			// ColumnDimName
			// 
			this.ColumnDimName.HeaderText = "Dimension";
			this.ColumnDimName.Name = "ColumnDimName";
			this.ColumnDimName.ReadOnly = true;
			// 
			// ColumnValue
			// 
			this.ColumnValue.HeaderText = "Value";
			this.ColumnValue.Name = "ColumnValue";
			// 
			// groupBoxWFSFiltering
			// 
			this.groupBoxWFSFiltering.Controls.Add(this.checkBoxWFSMaxFeatures);
			this.groupBoxWFSFiltering.Controls.Add(this.numericUpDownWFSMaxFeatures);
			this.groupBoxWFSFiltering.Controls.Add(this.checkBoxWFSUseBoundingBoxFilter);
			this.groupBoxWFSFiltering.Controls.Add(this.label2);
			this.groupBoxWFSFiltering.Controls.Add(this.comboBoxSpatialOp);
			this.groupBoxWFSFiltering.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBoxWFSFiltering.Name = "groupBoxWFSFiltering";
			this.groupBoxWFSFiltering.Size = new System.Drawing.Size(545, 46);
			this.groupBoxWFSFiltering.TabIndex = 4;
			this.groupBoxWFSFiltering.TabStop = false;
			this.groupBoxWFSFiltering.Text = "WFS filtering";
			this.groupBoxWFSFiltering.Visible = false;
			// 
			// checkBoxWFSMaxFeatures
			// 
			this.checkBoxWFSMaxFeatures.AutoSize = true;
			this.checkBoxWFSMaxFeatures.Location = new System.Drawing.Point(6, 19);
			this.checkBoxWFSMaxFeatures.Name = "checkBoxWFSMaxFeatures";
			this.checkBoxWFSMaxFeatures.TabIndex = 0;
			this.checkBoxWFSMaxFeatures.Text = "Max. features:";
			this.checkBoxWFSMaxFeatures.UseVisualStyleBackColor = true;
			// 
			// numericUpDownWFSMaxFeatures
			// 
			this.numericUpDownWFSMaxFeatures.Location = new System.Drawing.Point(106, 17);
			this.numericUpDownWFSMaxFeatures.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
			this.numericUpDownWFSMaxFeatures.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownWFSMaxFeatures.Name = "numericUpDownWFSMaxFeatures";
			this.numericUpDownWFSMaxFeatures.Size = new System.Drawing.Size(70, 20);
			this.numericUpDownWFSMaxFeatures.TabIndex = 1;
			this.numericUpDownWFSMaxFeatures.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			// 
			// checkBoxWFSUseBoundingBoxFilter
			// 
			this.checkBoxWFSUseBoundingBoxFilter.AutoSize = true;
			this.checkBoxWFSUseBoundingBoxFilter.Enabled = false;
			this.checkBoxWFSUseBoundingBoxFilter.Location = new System.Drawing.Point(184, 19);
			this.checkBoxWFSUseBoundingBoxFilter.Name = "checkBoxWFSUseBoundingBoxFilter";
			this.checkBoxWFSUseBoundingBoxFilter.TabIndex = 2;
			this.checkBoxWFSUseBoundingBoxFilter.Text = "Bounding box filter";
			this.toolTip1.SetToolTip(this.checkBoxWFSUseBoundingBoxFilter, "Requests only the features inside the map view");
			this.checkBoxWFSUseBoundingBoxFilter.UseVisualStyleBackColor = true;
			this.checkBoxWFSUseBoundingBoxFilter.CheckedChanged += new System.EventHandler(this.checkBoxWFSUseBoundingBoxFilter_CheckedChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(310, 20);
			this.label2.Name = "label2";
			this.label2.Text = "Operator:";
			// 
			// comboBoxSpatialOp
			// 
			this.comboBoxSpatialOp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSpatialOp.Enabled = false;
			this.comboBoxSpatialOp.Location = new System.Drawing.Point(366, 16);
			this.comboBoxSpatialOp.Name = "comboBoxSpatialOp";
			this.comboBoxSpatialOp.Size = new System.Drawing.Size(100, 21);
			this.comboBoxSpatialOp.TabIndex = 3;
			// 
			// groupBoxGMLSettings
			// 
			this.groupBoxGMLSettings.Controls.Add(this.label1);
			this.groupBoxGMLSettings.Controls.Add(this.comboBoxGMLVersion);
			this.groupBoxGMLSettings.Controls.Add(this.checkBoxGMLValidatingParser);
			this.groupBoxGMLSettings.Controls.Add(this.checkBoxReverseGmlXY);
			this.groupBoxGMLSettings.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBoxGMLSettings.Name = "groupBoxGMLSettings";
			this.groupBoxGMLSettings.Size = new System.Drawing.Size(545, 46);
			this.groupBoxGMLSettings.TabIndex = 5;
			this.groupBoxGMLSettings.TabStop = false;
			this.groupBoxGMLSettings.Text = "GML";
			this.groupBoxGMLSettings.Visible = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 20);
			this.label1.Name = "label1";
			this.label1.Text = "GML version:";
			// 
			// comboBoxGMLVersion
			// 
			this.comboBoxGMLVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxGMLVersion.Location = new System.Drawing.Point(86, 16);
			this.comboBoxGMLVersion.Name = "comboBoxGMLVersion";
			this.comboBoxGMLVersion.Size = new System.Drawing.Size(90, 21);
			this.comboBoxGMLVersion.TabIndex = 0;
			this.comboBoxGMLVersion.SelectedIndexChanged += new System.EventHandler(this.control_Changed);
			// 
			// checkBoxGMLValidatingParser
			// 
			this.checkBoxGMLValidatingParser.AutoSize = true;
			this.checkBoxGMLValidatingParser.Location = new System.Drawing.Point(190, 19);
			this.checkBoxGMLValidatingParser.Name = "checkBoxGMLValidatingParser";
			this.checkBoxGMLValidatingParser.TabIndex = 1;
			this.checkBoxGMLValidatingParser.Text = "Validating parser";
			this.checkBoxGMLValidatingParser.UseVisualStyleBackColor = true;
			this.checkBoxGMLValidatingParser.CheckedChanged += new System.EventHandler(this.control_Changed);
			// 
			// checkBoxReverseGmlXY
			// 
			this.checkBoxReverseGmlXY.AutoSize = true;
			this.checkBoxReverseGmlXY.Location = new System.Drawing.Point(330, 19);
			this.checkBoxReverseGmlXY.Name = "checkBoxReverseGmlXY";
			this.checkBoxReverseGmlXY.TabIndex = 2;
			this.checkBoxReverseGmlXY.Text = "Reverse X/Y";
			this.checkBoxReverseGmlXY.UseVisualStyleBackColor = true;
			this.checkBoxReverseGmlXY.CheckedChanged += new System.EventHandler(this.control_Changed);
			// 
			// tabPageFromFile
			// 
			this.tabPageFromFile.Controls.Add(this.panelFiles);
			this.tabPageFromFile.Controls.Add(this.panelGMLOptions);
			this.tabPageFromFile.Location = new System.Drawing.Point(4, 22);
			this.tabPageFromFile.Name = "tabPageFromFile";
			this.tabPageFromFile.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageFromFile.Size = new System.Drawing.Size(551, 324);
			this.tabPageFromFile.TabIndex = 1;
			this.tabPageFromFile.Text = "From File";
			this.tabPageFromFile.UseVisualStyleBackColor = true;
			// 
			// panelFiles
			// 
			this.panelFiles.Controls.Add(this.dataGridViewFiles);
			this.panelFiles.Controls.Add(this.panelFileButtons);
			this.panelFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelFiles.Location = new System.Drawing.Point(3, 3);
			this.panelFiles.Name = "panelFiles";
			this.panelFiles.Size = new System.Drawing.Size(545, 288);
			this.panelFiles.TabIndex = 0;
			// 
			// dataGridViewFiles
			// 
			this.dataGridViewFiles.AllowUserToAddRows = false;
			this.dataGridViewFiles.AllowUserToResizeRows = false;
			this.dataGridViewFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewFiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName,
            this.ColumnType,
            this.ColumnSize,
            this.ColumnFullPath});
			this.dataGridViewFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewFiles.Location = new System.Drawing.Point(0, 0);
			this.dataGridViewFiles.MultiSelect = false;
			this.dataGridViewFiles.Name = "dataGridViewFiles";
			this.dataGridViewFiles.ReadOnly = true;
			this.dataGridViewFiles.RowHeadersVisible = false;
			this.dataGridViewFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewFiles.Size = new System.Drawing.Size(449, 288);
			this.dataGridViewFiles.TabIndex = 0;
			this.dataGridViewFiles.SelectionChanged += new System.EventHandler(this.dataGridViewFiles_SelectionChanged);
			this.dataGridViewFiles.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridViewFiles_UserDeletedRow);
			// 
			// ColumnName
			// 
			this.ColumnName.HeaderText = "Name";
			this.ColumnName.Name = "ColumnName";
			this.ColumnName.ReadOnly = true;
			this.ColumnName.Width = 140;
			// 
			// ColumnType
			// 
			this.ColumnType.HeaderText = "Type";
			this.ColumnType.Name = "ColumnType";
			this.ColumnType.ReadOnly = true;
			this.ColumnType.Width = 45;
			// 
			// ColumnSize
			// 
			this.ColumnSize.HeaderText = "Size";
			this.ColumnSize.Name = "ColumnSize";
			this.ColumnSize.ReadOnly = true;
			this.ColumnSize.Width = 70;
			// 
			// ColumnFullPath
			// 
			this.ColumnFullPath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ColumnFullPath.HeaderText = "Folder";
			this.ColumnFullPath.Name = "ColumnFullPath";
			this.ColumnFullPath.ReadOnly = true;
			// 
			// panelFileButtons
			// 
			this.panelFileButtons.Controls.Add(this.buttonAddFile);
			this.panelFileButtons.Controls.Add(this.buttonRemoveFile);
			this.panelFileButtons.Controls.Add(this.buttonRemoveAllFiles);
			this.panelFileButtons.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelFileButtons.Location = new System.Drawing.Point(449, 0);
			this.panelFileButtons.Name = "panelFileButtons";
			this.panelFileButtons.Size = new System.Drawing.Size(96, 288);
			this.panelFileButtons.TabIndex = 1;
			// 
			// buttonAddFile
			// 
			this.buttonAddFile.Image = global::Gaia.Properties.Resources.OpenFile;
			this.buttonAddFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonAddFile.Location = new System.Drawing.Point(6, 0);
			this.buttonAddFile.Name = "buttonAddFile";
			this.buttonAddFile.Size = new System.Drawing.Size(88, 24);
			this.buttonAddFile.TabIndex = 0;
			this.buttonAddFile.Text = "Add...";
			this.buttonAddFile.UseVisualStyleBackColor = true;
			this.buttonAddFile.Click += new System.EventHandler(this.buttonAddFile_Click);
			// 
			// buttonRemoveFile
			// 
			this.buttonRemoveFile.Enabled = false;
			this.buttonRemoveFile.Location = new System.Drawing.Point(6, 30);
			this.buttonRemoveFile.Name = "buttonRemoveFile";
			this.buttonRemoveFile.Size = new System.Drawing.Size(88, 24);
			this.buttonRemoveFile.TabIndex = 1;
			this.buttonRemoveFile.Text = "Remove";
			this.buttonRemoveFile.UseVisualStyleBackColor = true;
			this.buttonRemoveFile.Click += new System.EventHandler(this.buttonRemoveFile_Click);
			// 
			// buttonRemoveAllFiles
			// 
			this.buttonRemoveAllFiles.Enabled = false;
			this.buttonRemoveAllFiles.Location = new System.Drawing.Point(6, 60);
			this.buttonRemoveAllFiles.Name = "buttonRemoveAllFiles";
			this.buttonRemoveAllFiles.Size = new System.Drawing.Size(88, 24);
			this.buttonRemoveAllFiles.TabIndex = 2;
			this.buttonRemoveAllFiles.Text = "Remove All";
			this.buttonRemoveAllFiles.UseVisualStyleBackColor = true;
			this.buttonRemoveAllFiles.Click += new System.EventHandler(this.buttonRemoveAllFiles_Click);
			// 
			// panelGMLOptions
			// 
			this.panelGMLOptions.Controls.Add(this.labelGMLVersion);
			this.panelGMLOptions.Controls.Add(this.comboBoxFileGMLVersion);
			this.panelGMLOptions.Controls.Add(this.checkBoxReverseGMLFileXY);
			this.panelGMLOptions.Controls.Add(this.label5);
			this.panelGMLOptions.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelGMLOptions.Location = new System.Drawing.Point(3, 291);
			this.panelGMLOptions.Name = "panelGMLOptions";
			this.panelGMLOptions.Size = new System.Drawing.Size(545, 30);
			this.panelGMLOptions.TabIndex = 1;
			this.panelGMLOptions.Visible = false;
			// 
			// labelGMLVersion
			// 
			this.labelGMLVersion.AutoSize = true;
			this.labelGMLVersion.Location = new System.Drawing.Point(3, 9);
			this.labelGMLVersion.Name = "labelGMLVersion";
			this.labelGMLVersion.Text = "GML version:";
			// 
			// comboBoxFileGMLVersion
			// 
			this.comboBoxFileGMLVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxFileGMLVersion.Location = new System.Drawing.Point(83, 5);
			this.comboBoxFileGMLVersion.Name = "comboBoxFileGMLVersion";
			this.comboBoxFileGMLVersion.Size = new System.Drawing.Size(90, 21);
			this.comboBoxFileGMLVersion.TabIndex = 0;
			// 
			// checkBoxReverseGMLFileXY
			// 
			this.checkBoxReverseGMLFileXY.AutoSize = true;
			this.checkBoxReverseGMLFileXY.Location = new System.Drawing.Point(187, 7);
			this.checkBoxReverseGMLFileXY.Name = "checkBoxReverseGMLFileXY";
			this.checkBoxReverseGMLFileXY.TabIndex = 1;
			this.checkBoxReverseGMLFileXY.Text = "Reverse X/Y";
			this.checkBoxReverseGMLFileXY.UseVisualStyleBackColor = true;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(290, 9);
			this.label5.Name = "label5";
			this.label5.Text = "(read when the file is selected)";
			// 
			// tabPageWebService
			// 
			this.tabPageWebService.Controls.Add(this.groupBox3);
			this.tabPageWebService.Controls.Add(this.groupBox2);
			this.tabPageWebService.Controls.Add(this.groupBox1);
			this.tabPageWebService.Controls.Add(this.label14);
			this.tabPageWebService.Location = new System.Drawing.Point(4, 22);
			this.tabPageWebService.Name = "tabPageWebService";
			this.tabPageWebService.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageWebService.Size = new System.Drawing.Size(551, 324);
			this.tabPageWebService.TabIndex = 2;
			this.tabPageWebService.Text = "Web Services";
			this.tabPageWebService.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Controls.Add(this.textBoxOpenStreetURL);
			this.groupBox3.Controls.Add(this.buttonOpenStreet);
			this.groupBox3.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(545, 52);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "OpenStreetMap";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 24);
			this.label3.Name = "label3";
			this.label3.Text = "Base URL:";
			// 
			// textBoxOpenStreetURL
			// 
			this.textBoxOpenStreetURL.Location = new System.Drawing.Point(70, 20);
			this.textBoxOpenStreetURL.Name = "textBoxOpenStreetURL";
			this.textBoxOpenStreetURL.Size = new System.Drawing.Size(276, 20);
			this.textBoxOpenStreetURL.TabIndex = 0;
			this.toolTip1.SetToolTip(this.textBoxOpenStreetURL, "Tile server address; empty for the default");
			// 
			// buttonOpenStreet
			// 
			this.buttonOpenStreet.Location = new System.Drawing.Point(352, 18);
			this.buttonOpenStreet.Name = "buttonOpenStreet";
			this.buttonOpenStreet.Size = new System.Drawing.Size(90, 23);
			this.buttonOpenStreet.TabIndex = 1;
			this.buttonOpenStreet.Text = "Tiles";
			this.buttonOpenStreet.UseVisualStyleBackColor = true;
			this.buttonOpenStreet.Click += new System.EventHandler(this.buttonOpenStreet_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.buttonYahooRoads);
			this.groupBox2.Controls.Add(this.buttonYahooAerial);
			this.groupBox2.Controls.Add(this.buttonYahooTransparentRoads);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(545, 52);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Yahoo! Maps";
			// 
			// buttonYahooRoads
			// 
			this.buttonYahooRoads.Location = new System.Drawing.Point(6, 19);
			this.buttonYahooRoads.Name = "buttonYahooRoads";
			this.buttonYahooRoads.Size = new System.Drawing.Size(90, 23);
			this.buttonYahooRoads.TabIndex = 0;
			this.buttonYahooRoads.Text = "Roads";
			this.buttonYahooRoads.UseVisualStyleBackColor = true;
			this.buttonYahooRoads.Click += new System.EventHandler(this.buttonYahooRoads_Click);
			// 
			// buttonYahooAerial
			// 
			this.buttonYahooAerial.Location = new System.Drawing.Point(102, 19);
			this.buttonYahooAerial.Name = "buttonYahooAerial";
			this.buttonYahooAerial.Size = new System.Drawing.Size(90, 23);
			this.buttonYahooAerial.TabIndex = 1;
			this.buttonYahooAerial.Text = "Aerial";
			this.buttonYahooAerial.UseVisualStyleBackColor = true;
			this.buttonYahooAerial.Click += new System.EventHandler(this.buttonYahooAerial_Click);
			// 
			// buttonYahooTransparentRoads
			// 
			this.buttonYahooTransparentRoads.Location = new System.Drawing.Point(198, 19);
			this.buttonYahooTransparentRoads.Name = "buttonYahooTransparentRoads";
			this.buttonYahooTransparentRoads.Size = new System.Drawing.Size(120, 23);
			this.buttonYahooTransparentRoads.TabIndex = 2;
			this.buttonYahooTransparentRoads.Text = "Transparent roads";
			this.buttonYahooTransparentRoads.UseVisualStyleBackColor = true;
			this.buttonYahooTransparentRoads.Click += new System.EventHandler(this.buttonYahooTransparentRoads_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.buttonMSVERoads);
			this.groupBox1.Controls.Add(this.buttonMSVEAerial);
			this.groupBox1.Controls.Add(this.buttonMSVEHybrid);
			this.groupBox1.Controls.Add(this.buttonMSVEHillShade);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(545, 52);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Bing Maps (Microsoft Virtual Earth)";
			// 
			// buttonMSVERoads
			// 
			this.buttonMSVERoads.Location = new System.Drawing.Point(6, 19);
			this.buttonMSVERoads.Name = "buttonMSVERoads";
			this.buttonMSVERoads.Size = new System.Drawing.Size(90, 23);
			this.buttonMSVERoads.TabIndex = 0;
			this.buttonMSVERoads.Text = "Roads";
			this.buttonMSVERoads.UseVisualStyleBackColor = true;
			this.buttonMSVERoads.Click += new System.EventHandler(this.buttonMSVERoads_Click);
			// 
			// buttonMSVEAerial
			// 
			this.buttonMSVEAerial.Location = new System.Drawing.Point(102, 19);
			this.buttonMSVEAerial.Name = "buttonMSVEAerial";
			this.buttonMSVEAerial.Size = new System.Drawing.Size(90, 23);
			this.buttonMSVEAerial.TabIndex = 1;
			this.buttonMSVEAerial.Text = "Aerial";
			this.buttonMSVEAerial.UseVisualStyleBackColor = true;
			this.buttonMSVEAerial.Click += new System.EventHandler(this.buttonMSVEAerial_Click);
			// 
			// buttonMSVEHybrid
			// 
			this.buttonMSVEHybrid.Location = new System.Drawing.Point(198, 19);
			this.buttonMSVEHybrid.Name = "buttonMSVEHybrid";
			this.buttonMSVEHybrid.Size = new System.Drawing.Size(90, 23);
			this.buttonMSVEHybrid.TabIndex = 2;
			this.buttonMSVEHybrid.Text = "Hybrid";
			this.buttonMSVEHybrid.UseVisualStyleBackColor = true;
			this.buttonMSVEHybrid.Click += new System.EventHandler(this.buttonMSVEHybrid_Click);
			// 
			// buttonMSVEHillShade
			// 
			this.buttonMSVEHillShade.Location = new System.Drawing.Point(294, 19);
			this.buttonMSVEHillShade.Name = "buttonMSVEHillShade";
			this.buttonMSVEHillShade.Size = new System.Drawing.Size(90, 23);
			this.buttonMSVEHillShade.TabIndex = 3;
			this.buttonMSVEHillShade.Text = "Hill shade";
			this.buttonMSVEHillShade.UseVisualStyleBackColor = true;
			this.buttonMSVEHillShade.Click += new System.EventHandler(this.buttonMSVEHillShade_Click);
			// 
			// label14
			// 
			this.label14.Dock = System.Windows.Forms.DockStyle.Top;
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(545, 24);
			this.label14.Text = "Choose a base map to preview it, then press Add Layer or OK.";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelFilterOGCServiceTypes
			// 
			this.panelFilterOGCServiceTypes.Controls.Add(this.radioButtonOGCServicesAll);
			this.panelFilterOGCServiceTypes.Controls.Add(this.radioButtonOGCServicesWMS);
			this.panelFilterOGCServiceTypes.Controls.Add(this.radioButtonOGCServicesWMTS);
			this.panelFilterOGCServiceTypes.Controls.Add(this.radioButtonOGCServicesWCS);
			this.panelFilterOGCServiceTypes.Controls.Add(this.radioButtonOGCServicesWFS);
			this.panelFilterOGCServiceTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.panelFilterOGCServiceTypes.Location = new System.Drawing.Point(329, 0);
			this.panelFilterOGCServiceTypes.Name = "panelFilterOGCServiceTypes";
			this.panelFilterOGCServiceTypes.Size = new System.Drawing.Size(230, 22);
			this.panelFilterOGCServiceTypes.TabIndex = 1;
			// 
			// radioButtonOGCServicesAll
			// 
			this.radioButtonOGCServicesAll.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonOGCServicesAll.AutoSize = true;
			this.radioButtonOGCServicesAll.Checked = true;
			this.radioButtonOGCServicesAll.Dock = System.Windows.Forms.DockStyle.Right;
			this.radioButtonOGCServicesAll.Name = "radioButtonOGCServicesAll";
			this.radioButtonOGCServicesAll.TabIndex = 0;
			this.radioButtonOGCServicesAll.TabStop = true;
			this.radioButtonOGCServicesAll.Text = "All";
			this.toolTip1.SetToolTip(this.radioButtonOGCServicesAll, "Show all OGC services");
			this.radioButtonOGCServicesAll.UseVisualStyleBackColor = true;
			this.radioButtonOGCServicesAll.CheckedChanged += new System.EventHandler(this.radioButtonOGCServicesAll_CheckedChanged);
			// 
			// radioButtonOGCServicesWMS
			// 
			this.radioButtonOGCServicesWMS.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonOGCServicesWMS.AutoSize = true;
			this.radioButtonOGCServicesWMS.Dock = System.Windows.Forms.DockStyle.Right;
			this.radioButtonOGCServicesWMS.Name = "radioButtonOGCServicesWMS";
			this.radioButtonOGCServicesWMS.TabIndex = 1;
			this.radioButtonOGCServicesWMS.Text = "WMS";
			this.radioButtonOGCServicesWMS.UseVisualStyleBackColor = true;
			this.radioButtonOGCServicesWMS.CheckedChanged += new System.EventHandler(this.radioButtonOGCServicesWMS_CheckedChanged);
			// 
			// radioButtonOGCServicesWMTS
			// 
			this.radioButtonOGCServicesWMTS.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonOGCServicesWMTS.AutoSize = true;
			this.radioButtonOGCServicesWMTS.Dock = System.Windows.Forms.DockStyle.Right;
			this.radioButtonOGCServicesWMTS.Name = "radioButtonOGCServicesWMTS";
			this.radioButtonOGCServicesWMTS.TabIndex = 2;
			this.radioButtonOGCServicesWMTS.Text = "WMTS";
			this.radioButtonOGCServicesWMTS.UseVisualStyleBackColor = true;
			this.radioButtonOGCServicesWMTS.CheckedChanged += new System.EventHandler(this.radioButtonOGCServicesWMTS_CheckedChanged);
			// 
			// radioButtonOGCServicesWCS
			// 
			this.radioButtonOGCServicesWCS.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonOGCServicesWCS.AutoSize = true;
			this.radioButtonOGCServicesWCS.Dock = System.Windows.Forms.DockStyle.Right;
			this.radioButtonOGCServicesWCS.Name = "radioButtonOGCServicesWCS";
			this.radioButtonOGCServicesWCS.TabIndex = 3;
			this.radioButtonOGCServicesWCS.Text = "WCS";
			this.radioButtonOGCServicesWCS.UseVisualStyleBackColor = true;
			this.radioButtonOGCServicesWCS.CheckedChanged += new System.EventHandler(this.radioButtonOGCServicesWCS_CheckedChanged);
			// 
			// radioButtonOGCServicesWFS
			// 
			this.radioButtonOGCServicesWFS.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonOGCServicesWFS.AutoSize = true;
			this.radioButtonOGCServicesWFS.Dock = System.Windows.Forms.DockStyle.Right;
			this.radioButtonOGCServicesWFS.Name = "radioButtonOGCServicesWFS";
			this.radioButtonOGCServicesWFS.TabIndex = 4;
			this.radioButtonOGCServicesWFS.Text = "WFS";
			this.radioButtonOGCServicesWFS.UseVisualStyleBackColor = true;
			this.radioButtonOGCServicesWFS.CheckedChanged += new System.EventHandler(this.radioButtonOGCServicesWFS_CheckedChanged);
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.Location = new System.Drawing.Point(0, 350);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(559, 3);
			this.splitter1.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupBoxSelectedLayerInfo);
			this.panel1.Controls.Add(this.groupBoxLayerPreview);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 353);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(559, 200);
			this.panel1.TabIndex = 2;
			// 
			// groupBoxSelectedLayerInfo
			// 
			this.groupBoxSelectedLayerInfo.Controls.Add(this.textBoxSelectedLayerInfo);
			this.groupBoxSelectedLayerInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxSelectedLayerInfo.Location = new System.Drawing.Point(270, 0);
			this.groupBoxSelectedLayerInfo.Name = "groupBoxSelectedLayerInfo";
			this.groupBoxSelectedLayerInfo.Size = new System.Drawing.Size(289, 200);
			this.groupBoxSelectedLayerInfo.TabIndex = 1;
			this.groupBoxSelectedLayerInfo.TabStop = false;
			this.groupBoxSelectedLayerInfo.Text = "Layer information";
			// 
			// textBoxSelectedLayerInfo
			// 
			this.textBoxSelectedLayerInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxSelectedLayerInfo.Multiline = true;
			this.textBoxSelectedLayerInfo.Name = "textBoxSelectedLayerInfo";
			this.textBoxSelectedLayerInfo.ReadOnly = true;
			this.textBoxSelectedLayerInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxSelectedLayerInfo.Size = new System.Drawing.Size(283, 181);
			this.textBoxSelectedLayerInfo.TabIndex = 0;
			// 
			// groupBoxLayerPreview
			// 
			this.groupBoxLayerPreview.Controls.Add(this.pictureBoxNoPreview);
			this.groupBoxLayerPreview.Controls.Add(this.multiMapPreview);
			this.groupBoxLayerPreview.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupBoxLayerPreview.Location = new System.Drawing.Point(0, 0);
			this.groupBoxLayerPreview.Name = "groupBoxLayerPreview";
			this.groupBoxLayerPreview.Size = new System.Drawing.Size(270, 200);
			this.groupBoxLayerPreview.TabIndex = 0;
			this.groupBoxLayerPreview.TabStop = false;
			this.groupBoxLayerPreview.Text = "Preview";
			// 
			// pictureBoxNoPreview
			// 
			this.pictureBoxNoPreview.BackColor = System.Drawing.Color.White;
			this.pictureBoxNoPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxNoPreview.Image = global::Gaia.Properties.Resources.PreviewUnavailable;
			this.pictureBoxNoPreview.Name = "pictureBoxNoPreview";
			this.pictureBoxNoPreview.Size = new System.Drawing.Size(264, 173);
			this.pictureBoxNoPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxNoPreview.TabStop = false;
			// 
			// multiMapPreview
			// 
			this.multiMapPreview.BackColor = System.Drawing.Color.White;
			this.multiMapPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.multiMapPreview.Name = "multiMapPreview";
			this.multiMapPreview.Size = new System.Drawing.Size(264, 173);
			this.multiMapPreview.TabIndex = 0;
			this.multiMapPreview.MapProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.multiMapPreview_MapProgressChanged);
			this.multiMapPreview.MapDone += new System.EventHandler(this.multiMapPreview_MapDone);
			this.multiMapPreview.MapDoneRendering += new System.EventHandler(this.multiMapPreview_MapDoneRendering);
			// 
			// progressBarPreview
			// 
			this.progressBarPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBarPreview.Location = new System.Drawing.Point(146, 12);
			this.progressBarPreview.Name = "progressBarPreview";
			this.progressBarPreview.Size = new System.Drawing.Size(150, 12);
			this.progressBarPreview.TabIndex = 1;
			this.progressBarPreview.Visible = false;
			// 
			// paneBottom
			// 
			this.paneBottom.Controls.Add(this.label4);
			this.paneBottom.Controls.Add(this.numericUpDownMaxNumberOfTiles);
			this.paneBottom.Controls.Add(this.progressBarPreview);
			this.paneBottom.Controls.Add(this.buttonAddLayer);
			this.paneBottom.Controls.Add(this.buttonOk);
			this.paneBottom.Controls.Add(this.buttonCancel);
			this.paneBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.paneBottom.Location = new System.Drawing.Point(0, 553);
			this.paneBottom.Name = "paneBottom";
			this.paneBottom.Size = new System.Drawing.Size(559, 36);
			this.paneBottom.TabIndex = 3;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 12);
			this.label4.Name = "label4";
			this.label4.Text = "Max. tiles:";
			// 
			// numericUpDownMaxNumberOfTiles
			// 
			this.numericUpDownMaxNumberOfTiles.Location = new System.Drawing.Point(70, 9);
			this.numericUpDownMaxNumberOfTiles.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.numericUpDownMaxNumberOfTiles.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownMaxNumberOfTiles.Name = "numericUpDownMaxNumberOfTiles";
			this.numericUpDownMaxNumberOfTiles.Size = new System.Drawing.Size(64, 20);
			this.numericUpDownMaxNumberOfTiles.TabIndex = 0;
			this.toolTip1.SetToolTip(this.numericUpDownMaxNumberOfTiles, "Tiles kept in memory by a tiled layer");
			this.numericUpDownMaxNumberOfTiles.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			// 
			// buttonAddLayer
			// 
			this.buttonAddLayer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonAddLayer.Enabled = false;
			this.buttonAddLayer.Location = new System.Drawing.Point(308, 6);
			this.buttonAddLayer.Name = "buttonAddLayer";
			this.buttonAddLayer.Size = new System.Drawing.Size(85, 24);
			this.buttonAddLayer.TabIndex = 1;
			this.buttonAddLayer.Text = "Add Layer";
			this.buttonAddLayer.UseVisualStyleBackColor = true;
			this.buttonAddLayer.Click += new System.EventHandler(this.buttonAddLayer_Click);
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.Location = new System.Drawing.Point(399, 6);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 24);
			this.buttonOk.TabIndex = 2;
			this.buttonOk.Text = "OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.Location = new System.Drawing.Point(480, 6);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 24);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
			this.statusStrip1.Location = new System.Drawing.Point(0, 589);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(559, 22);
			this.statusStrip1.TabIndex = 4;
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(544, 17);
			this.toolStripStatusLabel1.Spring = true;
			this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Multiselect = true;
			this.openFileDialog1.Title = "Add data files";
			// 
			// FormAddLayer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(768, 611);
			this.Controls.Add(this.panelFilterOGCServiceTypes);
			this.Controls.Add(this.tabControlAddLayer);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.paneBottom);
			this.Controls.Add(this.statusStrip1);
			this.MinimizeBox = false;
			this.Name = "FormAddLayer";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Add Layer";
			this.Shown += new System.EventHandler(this.FormAddLayer_Shown);
			this.VisibleChanged += new System.EventHandler(this.FormAddLayer_VisibleChanged);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormAddLayer_FormClosing);
			this.tabControlAddLayer.ResumeLayout(false);
			this.tabPageOGCServices.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.groupBoxParameters.ResumeLayout(false);
			this.groupBoxParameters.PerformLayout();
			this.groupBoxMapParemeters.ResumeLayout(false);
			this.groupBoxMapParemeters.PerformLayout();
			this.groupBoxWMTS.ResumeLayout(false);
			this.groupBoxWMTS.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewWMTSDimensions)).EndInit();
			this.groupBoxWFSFiltering.ResumeLayout(false);
			this.groupBoxWFSFiltering.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownWFSMaxFeatures)).EndInit();
			this.groupBoxGMLSettings.ResumeLayout(false);
			this.groupBoxGMLSettings.PerformLayout();
			this.tabPageFromFile.ResumeLayout(false);
			this.panelFiles.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewFiles)).EndInit();
			this.panelFileButtons.ResumeLayout(false);
			this.panelGMLOptions.ResumeLayout(false);
			this.panelGMLOptions.PerformLayout();
			this.tabPageWebService.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.panelFilterOGCServiceTypes.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.groupBoxSelectedLayerInfo.ResumeLayout(false);
			this.groupBoxSelectedLayerInfo.PerformLayout();
			this.groupBoxLayerPreview.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoPreview)).EndInit();
			this.paneBottom.ResumeLayout(false);
			this.paneBottom.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxNumberOfTiles)).EndInit();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
