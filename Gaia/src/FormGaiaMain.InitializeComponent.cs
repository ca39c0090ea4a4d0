using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Printing;

using DraneVio.Drawing;
using DraneVio.Windows.Forms;

using DraneVio.Content.OGC;
using DraneVio.Content.Microsoft;
using DraneVio.Content.Yahoo;
using DraneVio.Content.OpenStreet;
using DraneVio.Content.GoogleEarth;
using DraneVio.Content.ESRI;
using DraneVio.Content.MapInfo;
using DraneVio.Content.Autodesk;

namespace Gaia
{
	/// <summary>
	/// Main form in Gaia.
	/// </summary>
	public partial class FormGaiaMain : Form
	{
		#region Component
		/// <summary>
		/// Required method for Designer support- do not modify
		/// the contents of this method with the code editor.
		/// </summary>		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGaiaMain));
			this.contextMenuStripLayerEntity = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.zoomToLayerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
			this.exportToFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportAndOpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
			this.clearCachedDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
			this.deleteLayerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteAllLayersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
			this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.BottomToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
			this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.TopToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.importGeospatialSessionFileGSFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.recentGaiaSessionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.saveGeospatialSessionFileGSFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveGeospatialSessionFileGSFAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator26 = new System.Windows.Forms.ToolStripSeparator();
			this.exportLayersWithoutNotesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportMyNotesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportCurrentViewToImaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
			this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator28 = new System.Windows.Forms.ToolStripSeparator();
			this.extendersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator25 = new System.Windows.Forms.ToolStripSeparator();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.messagesLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.clearMessagesLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.sidePanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.legendPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator24 = new System.Windows.Forms.ToolStripSeparator();
			this.toolbarsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator29 = new System.Windows.Forms.ToolStripSeparator();
			this.splashImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.defaultImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showSplashImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addLayerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.zoomInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.zoomOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.itemInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.fullViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.refreshDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
			this.dragNoteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addNoteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteNoteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editNoteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator27 = new System.Windows.Forms.ToolStripSeparator();
			this.mapRegionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator31 = new System.Windows.Forms.ToolStripSeparator();
			this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.networkKeepAliveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
			this.proxySettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.userGuideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.videoTutorialsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator30 = new System.Windows.Forms.ToolStripSeparator();
			this.aboutDraneVioPROToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutCyteRixToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.aboutGaiaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.extendersDeveloperGuideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.RightToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.LeftToolStripPanel = new System.Windows.Forms.ToolStripPanel();
			this.ContentPanel = new System.Windows.Forms.ToolStripContentPanel();
			this.panelNotes = new System.Windows.Forms.Panel();
			this.notesContainerMyNotes = new DraneVio.Windows.Forms.NotesContainer();
			this.panelMyNotesHeader = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonMyNotesOpenClose = new System.Windows.Forms.Button();
			this.panelLayers = new System.Windows.Forms.Panel();
			this.layersContainer1 = new DraneVio.Windows.Forms.LayersContainer();
			this.panelLayersCaption = new System.Windows.Forms.Panel();
			this.buttonPanelAddLayer = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.splitterSidePanel = new System.Windows.Forms.Splitter();
			this.panelMainMap = new System.Windows.Forms.Panel();
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.pictureBoxSplashImage = new System.Windows.Forms.PictureBox();
			this.multiMap1 = new DraneVio.Windows.Forms.MultiMap();
			this.toolStripBookmarks = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonBookmarksProgram = new System.Windows.Forms.ToolStripButton();
			this.toolStripMapTools = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonZoomIn = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonZoomOut = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonPan = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonPrevBBox = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonNextBBox = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonInfo = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonFullView = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
			this.toolStripOneClickLayerAdd = new System.Windows.Forms.ToolStrip();
			this.toolStripDropDownButtonOneClickSelectService = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripComboBoxOneClickSelectLayer = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripGSFTools = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonLoadGSF = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonSaveGSF = new System.Windows.Forms.ToolStripButton();
			this.toolStripNoteTools = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonDragNote = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonAddNote = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonDelNote = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonEditNote = new System.Windows.Forms.ToolStripButton();
			this.splitterLegendPanel = new System.Windows.Forms.Splitter();
			this.panelLegend = new System.Windows.Forms.Panel();
			this.legend1 = new DraneVio.Windows.Forms.Legend();
			this.buttonCloseLegendPanel = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.contextMenuStripLayerEntityVE = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.showAsRoadsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showAsAerialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showAsHybridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showAsHillshadeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator32 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStripLayerEntityYahoo = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.showAsRoadsYahooToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showAsAerialYahooToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showAsTransparentYahooToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator33 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.contextMenuStripMyNoteEntity = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItemMyNoteGoto = new System.Windows.Forms.ToolStripMenuItem();
			this.editToolStripMenuItemMyNoteEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
			this.deleteToolStripMenuItemMyNoteDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteAllNotesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
			this.printDocument1 = new System.Drawing.Printing.PrintDocument();
			this.splitContainerSide = new System.Windows.Forms.SplitContainer();
			this.contextMenuStripLayerEntity.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.panelNotes.SuspendLayout();
			this.panelMyNotesHeader.SuspendLayout();
			this.panelLayers.SuspendLayout();
			this.panelLayersCaption.SuspendLayout();
			this.panelMainMap.SuspendLayout();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.RightToolStripPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSplashImage)).BeginInit();
			this.toolStripBookmarks.SuspendLayout();
			this.toolStripMapTools.SuspendLayout();
			this.toolStripOneClickLayerAdd.SuspendLayout();
			this.toolStripGSFTools.SuspendLayout();
			this.toolStripNoteTools.SuspendLayout();
			this.panelLegend.SuspendLayout();
			this.contextMenuStripLayerEntityVE.SuspendLayout();
			this.contextMenuStripLayerEntityYahoo.SuspendLayout();
			this.contextMenuStripMyNoteEntity.SuspendLayout();
			this.splitContainerSide.Panel1.SuspendLayout();
			this.splitContainerSide.Panel2.SuspendLayout();
			this.splitContainerSide.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenuStripLayerEntity
			// 
			this.contextMenuStripLayerEntity.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zoomToLayerToolStripMenuItem,
            this.toolStripSeparator14,
            this.exportToFileToolStripMenuItem,
            this.exportAndOpenToolStripMenuItem,
            this.toolStripSeparator20,
            this.clearCachedDataToolStripMenuItem,
            this.toolStripSeparator21,
            this.deleteLayerToolStripMenuItem,
            this.deleteAllLayersToolStripMenuItem,
            this.toolStripSeparator13,
            this.propertiesToolStripMenuItem});
			this.contextMenuStripLayerEntity.Name = "contextMenuStripLayerEntity";
			this.contextMenuStripLayerEntity.Size = new System.Drawing.Size(171, 182);
			this.contextMenuStripLayerEntity.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripLayerEntity_Opening);
			// 
			// zoomToLayerToolStripMenuItem
			// 
			this.zoomToLayerToolStripMenuItem.Name = "zoomToLayerToolStripMenuItem";
			this.zoomToLayerToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.zoomToLayerToolStripMenuItem.Text = "Zoom to Layer";
			this.zoomToLayerToolStripMenuItem.Click += new System.EventHandler(this.zoomToLayerToolStripMenuItem_Click);
			// 
			// toolStripSeparator14
			// 
			this.toolStripSeparator14.Name = "toolStripSeparator14";
			this.toolStripSeparator14.Size = new System.Drawing.Size(167, 6);
			// 
			// exportToFileToolStripMenuItem
			// 
			this.exportToFileToolStripMenuItem.Name = "exportToFileToolStripMenuItem";
			this.exportToFileToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.exportToFileToolStripMenuItem.Text = "Export to file...";
			this.exportToFileToolStripMenuItem.Click += new System.EventHandler(this.exportToFileToolStripMenuItem_Click);
			// 
			// exportAndOpenToolStripMenuItem
			// 
			this.exportAndOpenToolStripMenuItem.Name = "exportAndOpenToolStripMenuItem";
			this.exportAndOpenToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.exportAndOpenToolStripMenuItem.Text = "Export and open...";
			this.exportAndOpenToolStripMenuItem.Click += new System.EventHandler(this.exportAndOpenToolStripMenuItem_Click);
			// 
			// toolStripSeparator20
			// 
			this.toolStripSeparator20.Name = "toolStripSeparator20";
			this.toolStripSeparator20.Size = new System.Drawing.Size(167, 6);
			// 
			// clearCachedDataToolStripMenuItem
			// 
			this.clearCachedDataToolStripMenuItem.Name = "clearCachedDataToolStripMenuItem";
			this.clearCachedDataToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.clearCachedDataToolStripMenuItem.Text = "Clear cached data";
			this.clearCachedDataToolStripMenuItem.Click += new System.EventHandler(this.clearCachedDataToolStripMenuItem_Click);
			// 
			// toolStripSeparator21
			// 
			this.toolStripSeparator21.Name = "toolStripSeparator21";
			this.toolStripSeparator21.Size = new System.Drawing.Size(167, 6);
			// 
			// deleteLayerToolStripMenuItem
			// 
			this.deleteLayerToolStripMenuItem.Image = global::Gaia.Properties.Resources.DeleteMenuItem;
			this.deleteLayerToolStripMenuItem.Name = "deleteLayerToolStripMenuItem";
			this.deleteLayerToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.deleteLayerToolStripMenuItem.Text = "Remove Layer";
			this.deleteLayerToolStripMenuItem.Click += new System.EventHandler(this.deleteLayerToolStripMenuItem_Click);
			// 
			// deleteAllLayersToolStripMenuItem
			// 
			this.deleteAllLayersToolStripMenuItem.Image = global::Gaia.Properties.Resources.DeleteAllMenuItem;
			this.deleteAllLayersToolStripMenuItem.Name = "deleteAllLayersToolStripMenuItem";
			this.deleteAllLayersToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.deleteAllLayersToolStripMenuItem.Text = "Remove All Layers";
			this.deleteAllLayersToolStripMenuItem.Click += new System.EventHandler(this.deleteAllLayersToolStripMenuItem_Click);
			// 
			// toolStripSeparator13
			// 
			this.toolStripSeparator13.Name = "toolStripSeparator13";
			this.toolStripSeparator13.Size = new System.Drawing.Size(167, 6);
			// 
			// propertiesToolStripMenuItem
			// 
			this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
			this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.propertiesToolStripMenuItem.Text = "Properties...";
			this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
			// 
			// BottomToolStripPanel
			// 
			this.BottomToolStripPanel.Location = new System.Drawing.Point(0, 0);
			this.BottomToolStripPanel.Name = "BottomToolStripPanel";
			this.BottomToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.BottomToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.BottomToolStripPanel.Size = new System.Drawing.Size(0, 0);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1,
            this.toolStripStatusLabel2});
			this.statusStrip1.Location = new System.Drawing.Point(0, 533);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(862, 22);
			this.statusStrip1.TabIndex = 2;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(697, 17);
			this.toolStripStatusLabel1.Spring = true;
			this.toolStripStatusLabel1.Text = "Ready...";
			this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// toolStripProgressBar1
			// 
			this.toolStripProgressBar1.AutoSize = false;
			this.toolStripProgressBar1.Name = "toolStripProgressBar1";
			this.toolStripProgressBar1.Size = new System.Drawing.Size(120, 16);
			this.toolStripProgressBar1.Visible = false;
			// 
			// toolStripStatusLabel2
			// 
			this.toolStripStatusLabel2.AutoSize = false;
			this.toolStripStatusLabel2.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.toolStripStatusLabel2.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
			this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
			this.toolStripStatusLabel2.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.toolStripStatusLabel2.Size = new System.Drawing.Size(150, 17);
			// 
			// TopToolStripPanel
			// 
			this.TopToolStripPanel.Location = new System.Drawing.Point(0, 0);
			this.TopToolStripPanel.Name = "TopToolStripPanel";
			this.TopToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.TopToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.TopToolStripPanel.Size = new System.Drawing.Size(0, 0);
			// 
			// menuStrip1
			// 
			this.menuStrip1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(862, 24);
			this.menuStrip1.TabIndex = 1;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openFileToolStripMenuItem,
            this.importGeospatialSessionFileGSFToolStripMenuItem,
            this.toolStripSeparator2,
            this.recentGaiaSessionsToolStripMenuItem,
            this.toolStripSeparator1,
            this.saveGeospatialSessionFileGSFToolStripMenuItem,
            this.saveGeospatialSessionFileGSFAsToolStripMenuItem,
            this.toolStripSeparator26,
            this.exportLayersWithoutNotesToolStripMenuItem,
            this.exportMyNotesToolStripMenuItem,
            this.exportCurrentViewToImaToolStripMenuItem,
            this.toolStripSeparator22,
            this.printToolStripMenuItem,
            this.printPreviewToolStripMenuItem,
            this.toolStripSeparator28,
            this.extendersToolStripMenuItem,
            this.toolStripSeparator25,
            this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "File";
			this.fileToolStripMenuItem.DropDownOpening += new System.EventHandler(this.fileToolStripMenuItem_DropDownOpening);
			// 
			// newToolStripMenuItem
			// 
			this.newToolStripMenuItem.Name = "newToolStripMenuItem";
			this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
			this.newToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.newToolStripMenuItem.Text = "New";
			this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
			// 
			// openFileToolStripMenuItem
			// 
			this.openFileToolStripMenuItem.Name = "openFileToolStripMenuItem";
			this.openFileToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
			this.openFileToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.openFileToolStripMenuItem.Text = "Open...";
			this.openFileToolStripMenuItem.Click += new System.EventHandler(this.OpenFileToolStripMenuItem_Click);
			// 
			// importGeospatialSessionFileGSFToolStripMenuItem
			// 
			this.importGeospatialSessionFileGSFToolStripMenuItem.Name = "importGeospatialSessionFileGSFToolStripMenuItem";
			this.importGeospatialSessionFileGSFToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.importGeospatialSessionFileGSFToolStripMenuItem.Text = "Import Geospatial Session File (GSF)...";
			this.importGeospatialSessionFileGSFToolStripMenuItem.Click += new System.EventHandler(this.importGeospatialSessionFileGSFToolStripMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(393, 6);
			// 
			// recentGaiaSessionsToolStripMenuItem
			// 
			this.recentGaiaSessionsToolStripMenuItem.Name = "recentGaiaSessionsToolStripMenuItem";
			this.recentGaiaSessionsToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.recentGaiaSessionsToolStripMenuItem.Text = "Recent Gaia Sessions";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(393, 6);
			// 
			// saveGeospatialSessionFileGSFToolStripMenuItem
			// 
			this.saveGeospatialSessionFileGSFToolStripMenuItem.Name = "saveGeospatialSessionFileGSFToolStripMenuItem";
			this.saveGeospatialSessionFileGSFToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
			this.saveGeospatialSessionFileGSFToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.saveGeospatialSessionFileGSFToolStripMenuItem.Text = "Save Geospatial Session File (GSF)";
			this.saveGeospatialSessionFileGSFToolStripMenuItem.Click += new System.EventHandler(this.saveGeospatialSessionFileGSFToolStripMenuItem_Click);
			// 
			// saveGeospatialSessionFileGSFAsToolStripMenuItem
			// 
			this.saveGeospatialSessionFileGSFAsToolStripMenuItem.Name = "saveGeospatialSessionFileGSFAsToolStripMenuItem";
			this.saveGeospatialSessionFileGSFAsToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.saveGeospatialSessionFileGSFAsToolStripMenuItem.Text = "Save Geospatial Session File (GSF) As...";
			this.saveGeospatialSessionFileGSFAsToolStripMenuItem.Click += new System.EventHandler(this.saveGeospatialSessionFileGSFAsToolStripMenuItem_Click);
			// 
			// toolStripSeparator26
			// 
			this.toolStripSeparator26.Name = "toolStripSeparator26";
			this.toolStripSeparator26.Size = new System.Drawing.Size(393, 6);
			// 
			// exportLayersWithoutNotesToolStripMenuItem
			// 
			this.exportLayersWithoutNotesToolStripMenuItem.Name = "exportLayersWithoutNotesToolStripMenuItem";
			this.exportLayersWithoutNotesToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.exportLayersWithoutNotesToolStripMenuItem.Text = "Export Layers without Notes to Geospatial Session File (GSF)...";
			this.exportLayersWithoutNotesToolStripMenuItem.Click += new System.EventHandler(this.exportLayersWithoutNotesToolStripMenuItem_Click);
			// 
			// exportMyNotesToolStripMenuItem
			// 
			this.exportMyNotesToolStripMenuItem.Name = "exportMyNotesToolStripMenuItem";
			this.exportMyNotesToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.exportMyNotesToolStripMenuItem.Text = "Export My Notes to Geospatial Session File (GSF)...";
			this.exportMyNotesToolStripMenuItem.Click += new System.EventHandler(this.exportMyNotesToolStripMenuItem_Click);
			// 
			// exportCurrentViewToImaToolStripMenuItem
			// 
			this.exportCurrentViewToImaToolStripMenuItem.Name = "exportCurrentViewToImaToolStripMenuItem";
			this.exportCurrentViewToImaToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.exportCurrentViewToImaToolStripMenuItem.Text = "Export Current View to Image...";
			this.exportCurrentViewToImaToolStripMenuItem.Click += new System.EventHandler(this.exportCurrentViewToImgToolStripMenuItem_Click);
			// 
			// toolStripSeparator22
			// 
			this.toolStripSeparator22.Name = "toolStripSeparator22";
			this.toolStripSeparator22.Size = new System.Drawing.Size(393, 6);
			// 
			// printToolStripMenuItem
			// 
			this.printToolStripMenuItem.Name = "printToolStripMenuItem";
			this.printToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
			this.printToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.printToolStripMenuItem.Text = "Print...";
			this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
			// 
			// printPreviewToolStripMenuItem
			// 
			this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
			this.printPreviewToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.printPreviewToolStripMenuItem.Text = "Print Preview...";
			this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
			// 
			// toolStripSeparator28
			// 
			this.toolStripSeparator28.Name = "toolStripSeparator28";
			this.toolStripSeparator28.Size = new System.Drawing.Size(393, 6);
			// 
			// extendersToolStripMenuItem
			// 
			this.extendersToolStripMenuItem.Name = "extendersToolStripMenuItem";
			this.extendersToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.extendersToolStripMenuItem.Text = "Extenders...";
			this.extendersToolStripMenuItem.Click += new System.EventHandler(this.extendersToolStripMenuItem_Click);
			// 
			// toolStripSeparator25
			// 
			this.toolStripSeparator25.Name = "toolStripSeparator25";
			this.toolStripSeparator25.Size = new System.Drawing.Size(393, 6);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(396, 22);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// viewToolStripMenuItem
			// 
			this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.messagesLogToolStripMenuItem,
            this.clearMessagesLogToolStripMenuItem,
            this.toolStripSeparator5,
            this.sidePanelToolStripMenuItem,
            this.legendPanelToolStripMenuItem,
            this.toolStripSeparator24,
            this.toolbarsToolStripMenuItem,
            this.toolStripSeparator29,
            this.splashImageToolStripMenuItem});
			this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
			this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
			this.viewToolStripMenuItem.Text = "View";
			// 
			// messagesLogToolStripMenuItem
			// 
			this.messagesLogToolStripMenuItem.Name = "messagesLogToolStripMenuItem";
			this.messagesLogToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M)));
			this.messagesLogToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
			this.messagesLogToolStripMenuItem.Text = "Messages Log...";
			this.messagesLogToolStripMenuItem.Click += new System.EventHandler(this.messagesLogToolStripMenuItem_Click);
			// 
			// clearMessagesLogToolStripMenuItem
			// 
			this.clearMessagesLogToolStripMenuItem.Name = "clearMessagesLogToolStripMenuItem";
			this.clearMessagesLogToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
			this.clearMessagesLogToolStripMenuItem.Text = "Clear Messages Log";
			this.clearMessagesLogToolStripMenuItem.Click += new System.EventHandler(this.clearMessagesLogToolStripMenuItem_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(199, 6);
			// 
			// sidePanelToolStripMenuItem
			// 
			this.sidePanelToolStripMenuItem.Name = "sidePanelToolStripMenuItem";
			this.sidePanelToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
			this.sidePanelToolStripMenuItem.Text = "Side Panel";
			this.sidePanelToolStripMenuItem.Click += new System.EventHandler(this.sidePanelToolStripMenuItem_Click);
			// 
			// legendPanelToolStripMenuItem
			// 
			this.legendPanelToolStripMenuItem.Name = "legendPanelToolStripMenuItem";
			this.legendPanelToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
			this.legendPanelToolStripMenuItem.Text = "Legend Panel";
			this.legendPanelToolStripMenuItem.Click += new System.EventHandler(this.legendPanelToolStripMenuItem_Click);
			// 
			// toolStripSeparator24
			// 
			this.toolStripSeparator24.Name = "toolStripSeparator24";
			this.toolStripSeparator24.Size = new System.Drawing.Size(199, 6);
			// 
			// toolbarsToolStripMenuItem
			// 
			this.toolbarsToolStripMenuItem.Name = "toolbarsToolStripMenuItem";
			this.toolbarsToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
			this.toolbarsToolStripMenuItem.Text = "Toolbars";
			// 
			// toolStripSeparator29
			// 
			this.toolStripSeparator29.Name = "toolStripSeparator29";
			this.toolStripSeparator29.Size = new System.Drawing.Size(199, 6);
			// 
			// splashImageToolStripMenuItem
			// 
			this.splashImageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.defaultImageToolStripMenuItem,
            this.newImageToolStripMenuItem,
            this.showSplashImageToolStripMenuItem});
			this.splashImageToolStripMenuItem.Name = "splashImageToolStripMenuItem";
			this.splashImageToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
			this.splashImageToolStripMenuItem.Text = "Splash Image";
			// 
			// defaultImageToolStripMenuItem
			// 
			this.defaultImageToolStripMenuItem.Name = "defaultImageToolStripMenuItem";
			this.defaultImageToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
			this.defaultImageToolStripMenuItem.Text = "Default Image";
			this.defaultImageToolStripMenuItem.Click += new System.EventHandler(this.defaultImageToolStripMenuItem_Click);
			// 
			// newImageToolStripMenuItem
			// 
			this.newImageToolStripMenuItem.Name = "newImageToolStripMenuItem";
			this.newImageToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
			this.newImageToolStripMenuItem.Text = "New Image...";
			this.newImageToolStripMenuItem.Click += new System.EventHandler(this.newImageToolStripMenuItem_Click);
			// 
			// showSplashImageToolStripMenuItem
			// 
			this.showSplashImageToolStripMenuItem.Name = "showSplashImageToolStripMenuItem";
			this.showSplashImageToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
			this.showSplashImageToolStripMenuItem.Text = "Show Splash Image";
			this.showSplashImageToolStripMenuItem.Click += new System.EventHandler(this.showSplashImageToolStripMenuItem_Click);
			// 
			// toolsToolStripMenuItem
			// 
			this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addLayerToolStripMenuItem,
            this.toolStripSeparator10,
            this.zoomInToolStripMenuItem,
            this.zoomOutToolStripMenuItem,
            this.panToolStripMenuItem,
            this.toolStripSeparator11,
            this.itemInfoToolStripMenuItem,
            this.toolStripSeparator12,
            this.fullViewToolStripMenuItem,
            this.refreshDataToolStripMenuItem,
            this.toolStripSeparator17,
            this.dragNoteToolStripMenuItem,
            this.addNoteToolStripMenuItem,
            this.deleteNoteToolStripMenuItem,
            this.editNoteToolStripMenuItem,
            this.toolStripSeparator27,
            this.mapRegionToolStripMenuItem,
            this.toolStripSeparator31,
            this.configurationToolStripMenuItem});
			this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			this.toolsToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
			this.toolsToolStripMenuItem.Text = "Tools";
			// 
			// addLayerToolStripMenuItem
			// 
			this.addLayerToolStripMenuItem.Image = global::Gaia.Properties.Resources.AddLayer_20x20;
			this.addLayerToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.RoyalBlue;
			this.addLayerToolStripMenuItem.Name = "addLayerToolStripMenuItem";
			this.addLayerToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
			this.addLayerToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.addLayerToolStripMenuItem.Text = "Add Layer...";
			this.addLayerToolStripMenuItem.Click += new System.EventHandler(this.addLayerToolStripMenuItem_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			this.toolStripSeparator10.Size = new System.Drawing.Size(185, 6);
			// 
			// zoomInToolStripMenuItem
			// 
			this.zoomInToolStripMenuItem.Image = global::Gaia.Properties.Resources.ToolZoomIn;
			this.zoomInToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
			this.zoomInToolStripMenuItem.Name = "zoomInToolStripMenuItem";
			this.zoomInToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.zoomInToolStripMenuItem.Text = "Zoom In";
			this.zoomInToolStripMenuItem.Click += new System.EventHandler(this.zoomInToolStripMenuItem_Click);
			// 
			// zoomOutToolStripMenuItem
			// 
			this.zoomOutToolStripMenuItem.Image = global::Gaia.Properties.Resources.ToolZoomOut;
			this.zoomOutToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
			this.zoomOutToolStripMenuItem.Name = "zoomOutToolStripMenuItem";
			this.zoomOutToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.zoomOutToolStripMenuItem.Text = "Zoom Out";
			this.zoomOutToolStripMenuItem.Click += new System.EventHandler(this.zoomOutToolStripMenuItem_Click);
			// 
			// panToolStripMenuItem
			// 
			this.panToolStripMenuItem.Image = global::Gaia.Properties.Resources.ToolPan;
			this.panToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
			this.panToolStripMenuItem.Name = "panToolStripMenuItem";
			this.panToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.panToolStripMenuItem.Text = "Pan";
			this.panToolStripMenuItem.Click += new System.EventHandler(this.panToolStripMenuItem_Click);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			this.toolStripSeparator11.Size = new System.Drawing.Size(185, 6);
			// 
			// itemInfoToolStripMenuItem
			// 
			this.itemInfoToolStripMenuItem.Image = global::Gaia.Properties.Resources.ToolInfo;
			this.itemInfoToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
			this.itemInfoToolStripMenuItem.Name = "itemInfoToolStripMenuItem";
			this.itemInfoToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.itemInfoToolStripMenuItem.Text = "Iitem Info";
			this.itemInfoToolStripMenuItem.Click += new System.EventHandler(this.itemInfoToolStripMenuItem_Click);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			this.toolStripSeparator12.Size = new System.Drawing.Size(185, 6);
			// 
			// fullViewToolStripMenuItem
			// 
			this.fullViewToolStripMenuItem.Image = global::Gaia.Properties.Resources.ToolWorldZoom;
			this.fullViewToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
			this.fullViewToolStripMenuItem.Name = "fullViewToolStripMenuItem";
			this.fullViewToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.fullViewToolStripMenuItem.Text = "Full View";
			this.fullViewToolStripMenuItem.Click += new System.EventHandler(this.fullViewToolStripMenuItem_Click);
			// 
			// refreshDataToolStripMenuItem
			// 
			this.refreshDataToolStripMenuItem.Image = global::Gaia.Properties.Resources.ToolRefresh;
			this.refreshDataToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
			this.refreshDataToolStripMenuItem.Name = "refreshDataToolStripMenuItem";
			this.refreshDataToolStripMenuItem.ShortcutKeyDisplayString = "";
			this.refreshDataToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
			this.refreshDataToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.refreshDataToolStripMenuItem.Text = "Refresh Data";
			this.refreshDataToolStripMenuItem.Click += new System.EventHandler(this.refreshDataToolStripMenuItem_Click);
			// 
			// toolStripSeparator17
			// 
			this.toolStripSeparator17.Name = "toolStripSeparator17";
			this.toolStripSeparator17.Size = new System.Drawing.Size(185, 6);
			// 
			// dragNoteToolStripMenuItem
			// 
			this.dragNoteToolStripMenuItem.Image = global::Gaia.Properties.Resources.ToolDragNote;
			this.dragNoteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.dragNoteToolStripMenuItem.Name = "dragNoteToolStripMenuItem";
			this.dragNoteToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.dragNoteToolStripMenuItem.Text = "Drag note";
			this.dragNoteToolStripMenuItem.Click += new System.EventHandler(this.dragNoteToolStripMenuItem_Click);
			// 
			// addNoteToolStripMenuItem
			// 
			this.addNoteToolStripMenuItem.Image = global::Gaia.Properties.Resources.ToolAddNote;
			this.addNoteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.addNoteToolStripMenuItem.Name = "addNoteToolStripMenuItem";
			this.addNoteToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.addNoteToolStripMenuItem.Text = "Add Note";
			this.addNoteToolStripMenuItem.Click += new System.EventHandler(this.addNoteToolStripMenuItem_Click);
			// 
			// deleteNoteToolStripMenuItem
			// 
			this.deleteNoteToolStripMenuItem.Image = global::Gaia.Properties.Resources.ToolDelNote;
			this.deleteNoteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.deleteNoteToolStripMenuItem.Name = "deleteNoteToolStripMenuItem";
			this.deleteNoteToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.deleteNoteToolStripMenuItem.Text = "Delete Note";
			this.deleteNoteToolStripMenuItem.Click += new System.EventHandler(this.deleteNoteToolStripMenuItem_Click);
			// 
			// editNoteToolStripMenuItem
			// 
			this.editNoteToolStripMenuItem.Image = global::Gaia.Properties.Resources.ToolEditNote;
			this.editNoteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.editNoteToolStripMenuItem.Name = "editNoteToolStripMenuItem";
			this.editNoteToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.editNoteToolStripMenuItem.Text = "Edit Note";
			this.editNoteToolStripMenuItem.Click += new System.EventHandler(this.editNoteToolStripMenuItem_Click);
			// 
			// toolStripSeparator27
			// 
			this.toolStripSeparator27.Name = "toolStripSeparator27";
			this.toolStripSeparator27.Size = new System.Drawing.Size(185, 6);
			// 
			// mapRegionToolStripMenuItem
			// 
			this.mapRegionToolStripMenuItem.Name = "mapRegionToolStripMenuItem";
			this.mapRegionToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
			this.mapRegionToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.mapRegionToolStripMenuItem.Text = "Map Region...";
			this.mapRegionToolStripMenuItem.Click += new System.EventHandler(this.mapRegionToolStripMenuItem_Click);
			// 
			// toolStripSeparator31
			// 
			this.toolStripSeparator31.Name = "toolStripSeparator31";
			this.toolStripSeparator31.Size = new System.Drawing.Size(185, 6);
			// 
			// configurationToolStripMenuItem
			// 
			this.configurationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.networkKeepAliveToolStripMenuItem,
            this.toolStripSeparator23,
            this.proxySettingsToolStripMenuItem});
			this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
			this.configurationToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.configurationToolStripMenuItem.Text = "Configuration";
			// 
			// networkKeepAliveToolStripMenuItem
			// 
			this.networkKeepAliveToolStripMenuItem.Name = "networkKeepAliveToolStripMenuItem";
			this.networkKeepAliveToolStripMenuItem.Size = new System.Drawing.Size(278, 22);
			this.networkKeepAliveToolStripMenuItem.Text = "Use persistent connections (KeepAlive)";
			this.networkKeepAliveToolStripMenuItem.Click += new System.EventHandler(this.networkKeepAliveToolStripMenuItem_Click);
			// 
			// toolStripSeparator23
			// 
			this.toolStripSeparator23.Name = "toolStripSeparator23";
			this.toolStripSeparator23.Size = new System.Drawing.Size(275, 6);
			// 
			// proxySettingsToolStripMenuItem
			// 
			this.proxySettingsToolStripMenuItem.Name = "proxySettingsToolStripMenuItem";
			this.proxySettingsToolStripMenuItem.Size = new System.Drawing.Size(278, 22);
			this.proxySettingsToolStripMenuItem.Text = "Proxy Settings...";
			this.proxySettingsToolStripMenuItem.Click += new System.EventHandler(this.proxySettingsToolStripMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userGuideToolStripMenuItem,
            this.videoTutorialsToolStripMenuItem,
            this.toolStripSeparator30,
            this.aboutDraneVioPROToolStripMenuItem,
            this.aboutCyteRixToolStripMenuItem,
            this.toolStripSeparator4,
            this.aboutGaiaToolStripMenuItem,
            this.extendersDeveloperGuideToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
			this.helpToolStripMenuItem.Text = "Help";
			// 
			// userGuideToolStripMenuItem
			// 
			this.userGuideToolStripMenuItem.Name = "userGuideToolStripMenuItem";
			this.userGuideToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
			this.userGuideToolStripMenuItem.Text = "User Guide (PDF)";
			this.userGuideToolStripMenuItem.Click += new System.EventHandler(this.userGuideToolStripMenuItem_Click);
			// 
			// videoTutorialsToolStripMenuItem
			// 
			this.videoTutorialsToolStripMenuItem.Name = "videoTutorialsToolStripMenuItem";
			this.videoTutorialsToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
			this.videoTutorialsToolStripMenuItem.Text = "Video Tutorials (YouTube)";
			this.videoTutorialsToolStripMenuItem.Click += new System.EventHandler(this.videoTutorialsToolStripMenuItem_Click);
			// 
			// toolStripSeparator30
			// 
			this.toolStripSeparator30.Name = "toolStripSeparator30";
			this.toolStripSeparator30.Size = new System.Drawing.Size(248, 6);
			// 
			// aboutDraneVioPROToolStripMenuItem
			// 
			this.aboutDraneVioPROToolStripMenuItem.Name = "aboutDraneVioPROToolStripMenuItem";
			this.aboutDraneVioPROToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
			this.aboutDraneVioPROToolStripMenuItem.Text = "About DraneVio PRO";
			this.aboutDraneVioPROToolStripMenuItem.Click += new System.EventHandler(this.aboutDraneVioPROToolStripMenuItem_Click);
			// 
			// aboutCyteRixToolStripMenuItem
			// 
			this.aboutCyteRixToolStripMenuItem.Name = "aboutCyteRixToolStripMenuItem";
			this.aboutCyteRixToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
			this.aboutCyteRixToolStripMenuItem.Text = "About CyteRix";
			this.aboutCyteRixToolStripMenuItem.Click += new System.EventHandler(this.aboutCyteRixToolStripMenuItem_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(248, 6);
			// 
			// aboutGaiaToolStripMenuItem
			// 
			this.aboutGaiaToolStripMenuItem.Name = "aboutGaiaToolStripMenuItem";
			this.aboutGaiaToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
			this.aboutGaiaToolStripMenuItem.Text = "About Gaia 3";
			this.aboutGaiaToolStripMenuItem.Click += new System.EventHandler(this.aboutGaiaToolStripMenuItem_Click);
			// 
			// extendersDeveloperGuideToolStripMenuItem
			// 
			this.extendersDeveloperGuideToolStripMenuItem.Name = "extendersDeveloperGuideToolStripMenuItem";
			this.extendersDeveloperGuideToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
			this.extendersDeveloperGuideToolStripMenuItem.Text = "Extenders Developers Guide (PDF)";
			this.extendersDeveloperGuideToolStripMenuItem.Click += new System.EventHandler(this.extendersDeveloperGuideToolStripMenuItem_Click);
			// 
			// RightToolStripPanel
			// 
			this.RightToolStripPanel.Location = new System.Drawing.Point(0, 0);
			this.RightToolStripPanel.Name = "RightToolStripPanel";
			this.RightToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.RightToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.RightToolStripPanel.Size = new System.Drawing.Size(0, 0);
			// 
			// LeftToolStripPanel
			// 
			this.LeftToolStripPanel.Location = new System.Drawing.Point(0, 0);
			this.LeftToolStripPanel.Name = "LeftToolStripPanel";
			this.LeftToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.LeftToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.LeftToolStripPanel.Size = new System.Drawing.Size(0, 0);
			// 
			// ContentPanel
			// 
			this.ContentPanel.AutoScroll = true;
			this.ContentPanel.Size = new System.Drawing.Size(837, 485);
			// 
			// panelNotes
			// 
			this.panelNotes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelNotes.Controls.Add(this.notesContainerMyNotes);
			this.panelNotes.Controls.Add(this.panelMyNotesHeader);
			this.panelNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelNotes.Location = new System.Drawing.Point(0, 0);
			this.panelNotes.Name = "panelNotes";
			this.panelNotes.Size = new System.Drawing.Size(150, 101);
			this.panelNotes.TabIndex = 2;
			// 
			// notesContainerMyNotes
			// 
			this.notesContainerMyNotes.AllowDrop = true;
			this.notesContainerMyNotes.AutoScroll = true;
			this.notesContainerMyNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.notesContainerMyNotes.Location = new System.Drawing.Point(0, 22);
			this.notesContainerMyNotes.Name = "notesContainerMyNotes";
			this.notesContainerMyNotes.Size = new System.Drawing.Size(148, 77);
			this.notesContainerMyNotes.TabIndex = 5;
			this.notesContainerMyNotes.NotesChanged += new System.EventHandler(this.notesContainerMyNotes_NotesChanged);
			// 
			// panelMyNotesHeader
			// 
			this.panelMyNotesHeader.BackColor = System.Drawing.Color.RoyalBlue;
			this.panelMyNotesHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelMyNotesHeader.Controls.Add(this.label2);
			this.panelMyNotesHeader.Controls.Add(this.buttonMyNotesOpenClose);
			this.panelMyNotesHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelMyNotesHeader.Location = new System.Drawing.Point(0, 0);
			this.panelMyNotesHeader.Margin = new System.Windows.Forms.Padding(0);
			this.panelMyNotesHeader.Name = "panelMyNotesHeader";
			this.panelMyNotesHeader.Size = new System.Drawing.Size(148, 22);
			this.panelMyNotesHeader.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.label2.Location = new System.Drawing.Point(3, 4);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(52, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "My Notes";
			// 
			// buttonMyNotesOpenClose
			// 
			this.buttonMyNotesOpenClose.BackColor = System.Drawing.Color.Transparent;
			this.buttonMyNotesOpenClose.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonMyNotesOpenClose.Dock = System.Windows.Forms.DockStyle.Right;
			this.buttonMyNotesOpenClose.FlatAppearance.BorderSize = 0;
			this.buttonMyNotesOpenClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.CornflowerBlue;
			this.buttonMyNotesOpenClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightSteelBlue;
			this.buttonMyNotesOpenClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonMyNotesOpenClose.Image = global::Gaia.Properties.Resources.NotesAreDisplayed_20x20;
			this.buttonMyNotesOpenClose.Location = new System.Drawing.Point(121, 0);
			this.buttonMyNotesOpenClose.Name = "buttonMyNotesOpenClose";
			this.buttonMyNotesOpenClose.Size = new System.Drawing.Size(25, 20);
			this.buttonMyNotesOpenClose.TabIndex = 2;
			this.buttonMyNotesOpenClose.UseVisualStyleBackColor = false;
			this.buttonMyNotesOpenClose.Click += new System.EventHandler(this.buttonMyNotesOpenClose_Click);
			// 
			// panelLayers
			// 
			this.panelLayers.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelLayers.Controls.Add(this.layersContainer1);
			this.panelLayers.Controls.Add(this.panelLayersCaption);
			this.panelLayers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelLayers.Location = new System.Drawing.Point(0, 0);
			this.panelLayers.Name = "panelLayers";
			this.panelLayers.Size = new System.Drawing.Size(150, 404);
			this.panelLayers.TabIndex = 0;
			// 
			// layersContainer1
			// 
			this.layersContainer1.AllowDrop = true;
			this.layersContainer1.AutoScroll = true;
			this.layersContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.layersContainer1.Location = new System.Drawing.Point(0, 21);
			this.layersContainer1.Name = "layersContainer1";
			this.layersContainer1.Size = new System.Drawing.Size(148, 381);
			this.layersContainer1.TabIndex = 1;
			this.layersContainer1.CheckedChanged += new System.Windows.Forms.ControlEventHandler(this.layersContainer1_CheckedChanged);
			this.layersContainer1.LayersChanged += new System.EventHandler(this.layersContainer1_LayersChanged);
			// 
			// panelLayersCaption
			// 
			this.panelLayersCaption.BackColor = System.Drawing.Color.RoyalBlue;
			this.panelLayersCaption.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelLayersCaption.Controls.Add(this.buttonPanelAddLayer);
			this.panelLayersCaption.Controls.Add(this.label1);
			this.panelLayersCaption.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelLayersCaption.Location = new System.Drawing.Point(0, 0);
			this.panelLayersCaption.Margin = new System.Windows.Forms.Padding(1);
			this.panelLayersCaption.Name = "panelLayersCaption";
			this.panelLayersCaption.Size = new System.Drawing.Size(148, 21);
			this.panelLayersCaption.TabIndex = 0;
			// 
			// buttonPanelAddLayer
			// 
			this.buttonPanelAddLayer.BackColor = System.Drawing.Color.Transparent;
			this.buttonPanelAddLayer.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonPanelAddLayer.Dock = System.Windows.Forms.DockStyle.Right;
			this.buttonPanelAddLayer.FlatAppearance.BorderSize = 0;
			this.buttonPanelAddLayer.FlatAppearance.MouseDownBackColor = System.Drawing.Color.CornflowerBlue;
			this.buttonPanelAddLayer.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightSteelBlue;
			this.buttonPanelAddLayer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonPanelAddLayer.Image = global::Gaia.Properties.Resources.AddLayer_20x20;
			this.buttonPanelAddLayer.Location = new System.Drawing.Point(121, 0);
			this.buttonPanelAddLayer.Name = "buttonPanelAddLayer";
			this.buttonPanelAddLayer.Size = new System.Drawing.Size(25, 19);
			this.buttonPanelAddLayer.TabIndex = 3;
			this.buttonPanelAddLayer.UseVisualStyleBackColor = false;
			this.buttonPanelAddLayer.Click += new System.EventHandler(this.addLayerToolStripMenuItem_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.label1.Location = new System.Drawing.Point(3, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(62, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Map Layers";
			// 
			// splitterSidePanel
			// 
			this.splitterSidePanel.Location = new System.Drawing.Point(150, 24);
			this.splitterSidePanel.Name = "splitterSidePanel";
			this.splitterSidePanel.Size = new System.Drawing.Size(3, 509);
			this.splitterSidePanel.TabIndex = 1;
			this.splitterSidePanel.TabStop = false;
			// 
			// panelMainMap
			// 
			this.panelMainMap.BackColor = System.Drawing.Color.White;
			this.panelMainMap.Controls.Add(this.toolStripContainer1);
			this.panelMainMap.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMainMap.Location = new System.Drawing.Point(153, 24);
			this.panelMainMap.Name = "panelMainMap";
			this.panelMainMap.Size = new System.Drawing.Size(588, 509);
			this.panelMainMap.TabIndex = 4;
			// 
			// toolStripContainer1
			// 
			// 
			// toolStripContainer1.ContentPanel
			// 
			this.toolStripContainer1.ContentPanel.Controls.Add(this.pictureBoxSplashImage);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.multiMap1);
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(564, 454);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			// 
			// toolStripContainer1.RightToolStripPanel
			// 
			this.toolStripContainer1.RightToolStripPanel.Controls.Add(this.toolStripBookmarks);
			this.toolStripContainer1.Size = new System.Drawing.Size(588, 509);
			this.toolStripContainer1.TabIndex = 0;
			this.toolStripContainer1.Text = "toolStripContainer1";
			// 
			// toolStripContainer1.TopToolStripPanel
			// 
			this.toolStripContainer1.TopToolStripPanel.BackColor = System.Drawing.SystemColors.Control;
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripMapTools);
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripNoteTools);
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripOneClickLayerAdd);
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripGSFTools);
			// 
			// pictureBoxSplashImage
			// 
			this.pictureBoxSplashImage.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxSplashImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureBoxSplashImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxSplashImage.Image = global::Gaia.Properties.Resources.Gaia3_SplashImage;
			this.pictureBoxSplashImage.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxSplashImage.Name = "pictureBoxSplashImage";
			this.pictureBoxSplashImage.Size = new System.Drawing.Size(564, 454);
			this.pictureBoxSplashImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxSplashImage.TabIndex = 0;
			this.pictureBoxSplashImage.TabStop = false;
			// 
			// multiMap1
			// 
			this.multiMap1.BackColor = System.Drawing.Color.White;
			this.multiMap1.Cursor = System.Windows.Forms.Cursors.Default;
			this.multiMap1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.multiMap1.ForeColor = System.Drawing.Color.Black;
			this.multiMap1.GeometryEditContinueOnMapToolSelection = false;
			this.multiMap1.GeometryEditEnableUserStop = false;
			this.multiMap1.Location = new System.Drawing.Point(0, 0);
			this.multiMap1.MapTool = DraneVio.Windows.Forms.MapTools.ZOOMIN;
			this.multiMap1.MaxX = 278.33865814696486;
			this.multiMap1.MaxY = 139.16932907348243;
			this.multiMap1.MinX = -278.33865814696486;
			this.multiMap1.MinY = -139.16932907348243;
			this.multiMap1.Name = "multiMap1";
			this.multiMap1.Size = new System.Drawing.Size(564, 454);
			this.multiMap1.TabIndex = 0;
			this.multiMap1.LayerUpdated += new DraneVio.Windows.Forms.LayerUpdatedEventHandler(this.multiMap1_LayerUpdated);
			this.multiMap1.MapProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.multiMap1_MapProgressChanged);
			this.multiMap1.MapDoneRendering += new System.EventHandler(this.multiMap1_MapDoneRendering);
			this.multiMap1.InfoClicked += new System.Windows.Forms.MouseEventHandler(this.multiMap1_InfoClicked);
			this.multiMap1.AddNote += new System.Windows.Forms.MouseEventHandler(this.multiMap1_AddNote);
			this.multiMap1.EditNote += new System.Windows.Forms.MouseEventHandler(this.multiMap1_EditNote);
			this.multiMap1.DeleteNote += new System.Windows.Forms.MouseEventHandler(this.multiMap1_DeleteNote);
			this.multiMap1.MapToolChanged += new System.EventHandler(this.multiMap1_MapToolChanged);
			this.multiMap1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.multiMap1_MouseDoubleClick);
			this.multiMap1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.multiMap1_MouseMove);
			// 
			// toolStripBookmarks
			// 
			this.toolStripBookmarks.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStripBookmarks.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonBookmarksProgram});
			this.toolStripBookmarks.Location = new System.Drawing.Point(0, 3);
			this.toolStripBookmarks.Name = "toolStripBookmarks";
			this.toolStripBookmarks.Size = new System.Drawing.Size(24, 33);
			this.toolStripBookmarks.TabIndex = 0;
			this.toolStripBookmarks.Text = "Bookmarks";
			// 
			// toolStripButtonBookmarksProgram
			// 
			this.toolStripButtonBookmarksProgram.BackColor = System.Drawing.Color.LightYellow;
			this.toolStripButtonBookmarksProgram.CheckOnClick = true;
			this.toolStripButtonBookmarksProgram.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButtonBookmarksProgram.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStripButtonBookmarksProgram.ForeColor = System.Drawing.Color.Navy;
			this.toolStripButtonBookmarksProgram.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonBookmarksProgram.Name = "toolStripButtonBookmarksProgram";
			this.toolStripButtonBookmarksProgram.Size = new System.Drawing.Size(22, 19);
			this.toolStripButtonBookmarksProgram.Text = "P";
			this.toolStripButtonBookmarksProgram.ToolTipText = "Program location bookmarks:\r\n\r\nClick to start programming and then \r\nclick on the" +
				" bookmark button to set.";
			this.toolStripButtonBookmarksProgram.CheckedChanged += new System.EventHandler(this.toolStripButtonBookmarksProgram_CheckedChanged);
			// 
			// toolStripMapTools
			// 
			this.toolStripMapTools.AllowItemReorder = true;
			this.toolStripMapTools.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStripMapTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonZoomIn,
            this.toolStripButtonZoomOut,
            this.toolStripSeparator6,
            this.toolStripButtonPan,
            this.toolStripSeparator15,
            this.toolStripButtonPrevBBox,
            this.toolStripButtonNextBBox,
            this.toolStripSeparator9,
            this.toolStripButtonInfo,
            this.toolStripSeparator7,
            this.toolStripButtonFullView,
            this.toolStripSeparator8,
            this.toolStripButtonRefresh});
			this.toolStripMapTools.Location = new System.Drawing.Point(11, 0);
			this.toolStripMapTools.Name = "toolStripMapTools";
			this.toolStripMapTools.Size = new System.Drawing.Size(257, 25);
			this.toolStripMapTools.TabIndex = 1;
			this.toolStripMapTools.Text = "Map Tools";
			// 
			// toolStripButtonZoomIn
			// 
			this.toolStripButtonZoomIn.CheckOnClick = true;
			this.toolStripButtonZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonZoomIn.Image = global::Gaia.Properties.Resources.ToolZoomIn;
			this.toolStripButtonZoomIn.ImageTransparentColor = System.Drawing.Color.White;
			this.toolStripButtonZoomIn.Name = "toolStripButtonZoomIn";
			this.toolStripButtonZoomIn.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonZoomIn.Text = "toolStripButton1";
			this.toolStripButtonZoomIn.ToolTipText = "Zoom in";
			this.toolStripButtonZoomIn.Click += new System.EventHandler(this.toolStripButtonZoomIn_Click);
			// 
			// toolStripButtonZoomOut
			// 
			this.toolStripButtonZoomOut.CheckOnClick = true;
			this.toolStripButtonZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonZoomOut.Image = global::Gaia.Properties.Resources.ToolZoomOut;
			this.toolStripButtonZoomOut.ImageTransparentColor = System.Drawing.Color.White;
			this.toolStripButtonZoomOut.Name = "toolStripButtonZoomOut";
			this.toolStripButtonZoomOut.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonZoomOut.Text = "toolStripButton2";
			this.toolStripButtonZoomOut.ToolTipText = "Zoom out";
			this.toolStripButtonZoomOut.Click += new System.EventHandler(this.toolStripButtonZoomOut_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButtonPan
			// 
			this.toolStripButtonPan.CheckOnClick = true;
			this.toolStripButtonPan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonPan.Image = global::Gaia.Properties.Resources.ToolPan;
			this.toolStripButtonPan.ImageTransparentColor = System.Drawing.Color.White;
			this.toolStripButtonPan.Name = "toolStripButtonPan";
			this.toolStripButtonPan.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonPan.Text = "toolStripButton3";
			this.toolStripButtonPan.ToolTipText = "Pan";
			this.toolStripButtonPan.Click += new System.EventHandler(this.toolStripButtonPan_Click);
			// 
			// toolStripSeparator15
			// 
			this.toolStripSeparator15.Name = "toolStripSeparator15";
			this.toolStripSeparator15.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButtonPrevBBox
			// 
			this.toolStripButtonPrevBBox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonPrevBBox.Image = global::Gaia.Properties.Resources.ToolPrevBBox;
			this.toolStripButtonPrevBBox.ImageTransparentColor = System.Drawing.Color.White;
			this.toolStripButtonPrevBBox.Name = "toolStripButtonPrevBBox";
			this.toolStripButtonPrevBBox.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonPrevBBox.Text = "toolStripButton1";
			this.toolStripButtonPrevBBox.ToolTipText = "Return to previous bounding box";
			this.toolStripButtonPrevBBox.Click += new System.EventHandler(this.toolStripButtonPrevBBox_Click);
			// 
			// toolStripButtonNextBBox
			// 
			this.toolStripButtonNextBBox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonNextBBox.Image = global::Gaia.Properties.Resources.ToolNextBBox;
			this.toolStripButtonNextBBox.ImageTransparentColor = System.Drawing.Color.White;
			this.toolStripButtonNextBBox.Name = "toolStripButtonNextBBox";
			this.toolStripButtonNextBBox.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonNextBBox.Text = "toolStripButton2";
			this.toolStripButtonNextBBox.ToolTipText = "Go to next bounding-box";
			this.toolStripButtonNextBBox.Click += new System.EventHandler(this.toolStripButtonNextBBox_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			this.toolStripSeparator9.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButtonInfo
			// 
			this.toolStripButtonInfo.CheckOnClick = true;
			this.toolStripButtonInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonInfo.Image = global::Gaia.Properties.Resources.ToolInfo;
			this.toolStripButtonInfo.ImageTransparentColor = System.Drawing.Color.White;
			this.toolStripButtonInfo.Name = "toolStripButtonInfo";
			this.toolStripButtonInfo.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonInfo.Text = "toolStripButton6";
			this.toolStripButtonInfo.ToolTipText = "Info tool";
			this.toolStripButtonInfo.Click += new System.EventHandler(this.toolStripButtonInfo_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButtonFullView
			// 
			this.toolStripButtonFullView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonFullView.Image = global::Gaia.Properties.Resources.ToolWorldZoom;
			this.toolStripButtonFullView.ImageTransparentColor = System.Drawing.Color.White;
			this.toolStripButtonFullView.Name = "toolStripButtonFullView";
			this.toolStripButtonFullView.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonFullView.Text = "toolStripButton4";
			this.toolStripButtonFullView.ToolTipText = "Full map view";
			this.toolStripButtonFullView.Click += new System.EventHandler(this.toolStripButtonFullView_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			this.toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButtonRefresh
			// 
			this.toolStripButtonRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonRefresh.Image = global::Gaia.Properties.Resources.ToolRefresh;
			this.toolStripButtonRefresh.ImageTransparentColor = System.Drawing.Color.White;
			this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
			this.toolStripButtonRefresh.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonRefresh.Text = "toolStripButton5";
			this.toolStripButtonRefresh.ToolTipText = "Refresh all layers";
			this.toolStripButtonRefresh.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
			// 
			// toolStripOneClickLayerAdd
			// 
			this.toolStripOneClickLayerAdd.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStripOneClickLayerAdd.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButtonOneClickSelectService,
            this.toolStripComboBoxOneClickSelectLayer});
			this.toolStripOneClickLayerAdd.Location = new System.Drawing.Point(3, 25);
			this.toolStripOneClickLayerAdd.Name = "toolStripOneClickLayerAdd";
			this.toolStripOneClickLayerAdd.Size = new System.Drawing.Size(278, 30);
			this.toolStripOneClickLayerAdd.TabIndex = 1;
			this.toolStripOneClickLayerAdd.Text = "One-Click Add Layer";
			// 
			// toolStripDropDownButtonOneClickSelectService
			// 
			this.toolStripDropDownButtonOneClickSelectService.BackColor = System.Drawing.Color.LightBlue;
			this.toolStripDropDownButtonOneClickSelectService.Font = new System.Drawing.Font("Segoe UI", 7F);
			this.toolStripDropDownButtonOneClickSelectService.Image = global::Gaia.Properties.Resources.AddLayer_20x20;
			this.toolStripDropDownButtonOneClickSelectService.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripDropDownButtonOneClickSelectService.Margin = new System.Windows.Forms.Padding(0, 4, 0, 6);
			this.toolStripDropDownButtonOneClickSelectService.Name = "toolStripDropDownButtonOneClickSelectService";
			this.toolStripDropDownButtonOneClickSelectService.Size = new System.Drawing.Size(64, 20);
			this.toolStripDropDownButtonOneClickSelectService.Text = "Service";
			this.toolStripDropDownButtonOneClickSelectService.ToolTipText = "Select service to read its Capabilities";
			this.toolStripDropDownButtonOneClickSelectService.DropDownOpening += new System.EventHandler(this.toolStripDropDownButtonOneClickSelectService_DropDownOpening);
			this.toolStripDropDownButtonOneClickSelectService.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripDropDownButtonOneClickSelectService_DropDownItemClicked);
			// 
			// toolStripComboBoxOneClickSelectLayer
			// 
			this.toolStripComboBoxOneClickSelectLayer.AutoToolTip = true;
			this.toolStripComboBoxOneClickSelectLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.toolStripComboBoxOneClickSelectLayer.DropDownWidth = 350;
			this.toolStripComboBoxOneClickSelectLayer.Enabled = false;
			this.toolStripComboBoxOneClickSelectLayer.Font = new System.Drawing.Font("Segoe UI", 8F);
			this.toolStripComboBoxOneClickSelectLayer.MaxDropDownItems = 10;
			this.toolStripComboBoxOneClickSelectLayer.Name = "toolStripComboBoxOneClickSelectLayer";
			this.toolStripComboBoxOneClickSelectLayer.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.toolStripComboBoxOneClickSelectLayer.Size = new System.Drawing.Size(200, 30);
			this.toolStripComboBoxOneClickSelectLayer.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxOneClickSelectLayer_SelectedIndexChanged);
			// 
			// toolStripGSFTools
			// 
			this.toolStripGSFTools.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStripGSFTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonLoadGSF,
            this.toolStripButtonSaveGSF});
			this.toolStripGSFTools.Location = new System.Drawing.Point(380, 0);
			this.toolStripGSFTools.Name = "toolStripGSFTools";
			this.toolStripGSFTools.Size = new System.Drawing.Size(58, 25);
			this.toolStripGSFTools.TabIndex = 3;
			this.toolStripGSFTools.Text = "Session Files Tools";
			// 
			// toolStripButtonLoadGSF
			// 
			this.toolStripButtonLoadGSF.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonLoadGSF.Image = global::Gaia.Properties.Resources.TooLoadGSF;
			this.toolStripButtonLoadGSF.ImageTransparentColor = System.Drawing.Color.White;
			this.toolStripButtonLoadGSF.Name = "toolStripButtonLoadGSF";
			this.toolStripButtonLoadGSF.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonLoadGSF.ToolTipText = "Load GSF from file";
			this.toolStripButtonLoadGSF.Click += new System.EventHandler(this.toolStripButtonLoadGSF_Click);
			// 
			// toolStripButtonSaveGSF
			// 
			this.toolStripButtonSaveGSF.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonSaveGSF.Image = global::Gaia.Properties.Resources.ToolSaveGSF;
			this.toolStripButtonSaveGSF.ImageTransparentColor = System.Drawing.Color.White;
			this.toolStripButtonSaveGSF.Name = "toolStripButtonSaveGSF";
			this.toolStripButtonSaveGSF.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonSaveGSF.ToolTipText = "Save current session to GSF";
			this.toolStripButtonSaveGSF.Click += new System.EventHandler(this.toolStripButtonSaveGSF_Click);
			// 
			// toolStripNoteTools
			// 
			this.toolStripNoteTools.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStripNoteTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonDragNote,
            this.toolStripSeparator19,
            this.toolStripButtonAddNote,
            this.toolStripButtonDelNote,
            this.toolStripButtonEditNote});
			this.toolStripNoteTools.Location = new System.Drawing.Point(268, 0);
			this.toolStripNoteTools.Name = "toolStripNoteTools";
			this.toolStripNoteTools.Size = new System.Drawing.Size(110, 25);
			this.toolStripNoteTools.TabIndex = 2;
			this.toolStripNoteTools.Text = "Notes Tools";
			// 
			// toolStripButtonDragNote
			// 
			this.toolStripButtonDragNote.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonDragNote.Image = global::Gaia.Properties.Resources.ToolDragNote;
			this.toolStripButtonDragNote.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.toolStripButtonDragNote.Name = "toolStripButtonDragNote";
			this.toolStripButtonDragNote.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonDragNote.ToolTipText = "Drag notes or click to open/close note\'s body";
			this.toolStripButtonDragNote.Click += new System.EventHandler(this.toolStripButtonDragNote_Click);
			// 
			// toolStripSeparator19
			// 
			this.toolStripSeparator19.Name = "toolStripSeparator19";
			this.toolStripSeparator19.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButtonAddNote
			// 
			this.toolStripButtonAddNote.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonAddNote.Image = global::Gaia.Properties.Resources.ToolAddNote;
			this.toolStripButtonAddNote.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.toolStripButtonAddNote.Name = "toolStripButtonAddNote";
			this.toolStripButtonAddNote.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonAddNote.ToolTipText = "Add note";
			this.toolStripButtonAddNote.Click += new System.EventHandler(this.toolStripButtonAddNote_Click);
			// 
			// toolStripButtonDelNote
			// 
			this.toolStripButtonDelNote.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonDelNote.Image = global::Gaia.Properties.Resources.ToolDelNote;
			this.toolStripButtonDelNote.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.toolStripButtonDelNote.Name = "toolStripButtonDelNote";
			this.toolStripButtonDelNote.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonDelNote.ToolTipText = "Delete note";
			this.toolStripButtonDelNote.Click += new System.EventHandler(this.toolStripButtonDelNote_Click);
			// 
			// toolStripButtonEditNote
			// 
			this.toolStripButtonEditNote.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonEditNote.Image = global::Gaia.Properties.Resources.ToolEditNote;
			this.toolStripButtonEditNote.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.toolStripButtonEditNote.Name = "toolStripButtonEditNote";
			this.toolStripButtonEditNote.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonEditNote.ToolTipText = "Edit note";
			this.toolStripButtonEditNote.Click += new System.EventHandler(this.toolStripButtonEditNote_Click);
			// 
			// splitterLegendPanel
			// 
			this.splitterLegendPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitterLegendPanel.Location = new System.Drawing.Point(741, 24);
			this.splitterLegendPanel.Name = "splitterLegendPanel";
			this.splitterLegendPanel.Size = new System.Drawing.Size(3, 509);
			this.splitterLegendPanel.TabIndex = 1;
			this.splitterLegendPanel.TabStop = false;
			this.splitterLegendPanel.Visible = false;
			// 
			// panelLegend
			// 
			this.panelLegend.Controls.Add(this.legend1);
			this.panelLegend.Controls.Add(this.buttonCloseLegendPanel);
			this.panelLegend.Controls.Add(this.label3);
			this.panelLegend.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelLegend.Location = new System.Drawing.Point(744, 24);
			this.panelLegend.Name = "panelLegend";
			this.panelLegend.Size = new System.Drawing.Size(118, 509);
			this.panelLegend.TabIndex = 5;
			// 
			// legend1
			// 
			this.legend1.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.legend1.BackColor = System.Drawing.SystemColors.ControlLight;
			this.legend1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.legend1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.legend1.HotTracking = true;
			this.legend1.HoverSelection = true;
			this.legend1.LabelWrap = false;
			this.legend1.Location = new System.Drawing.Point(0, 21);
			this.legend1.MultiSelect = false;
			this.legend1.Name = "legend1";
			this.legend1.ShowItemToolTips = true;
			this.legend1.Size = new System.Drawing.Size(118, 488);
			this.legend1.SymbolSelectorDialog = null;
			this.legend1.TabIndex = 1;
			this.legend1.TileSize = new System.Drawing.Size(180, 32);
			this.legend1.UseCompatibleStateImageBehavior = false;
			this.legend1.View = System.Windows.Forms.View.Tile;
			this.legend1.SymbolChanged += new DraneVio.Windows.Forms.LayerUpdatedEventHandler(this.legend1_SymbolChanged);
			this.legend1.SizeChanged += new System.EventHandler(this.legend1_SizeChanged);
			// 
			// buttonCloseLegendPanel
			// 
			this.buttonCloseLegendPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCloseLegendPanel.BackColor = System.Drawing.Color.RoyalBlue;
			this.buttonCloseLegendPanel.FlatAppearance.BorderSize = 0;
			this.buttonCloseLegendPanel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.CornflowerBlue;
			this.buttonCloseLegendPanel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightSteelBlue;
			this.buttonCloseLegendPanel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCloseLegendPanel.Image = global::Gaia.Properties.Resources.ClosePanel_16x16;
			this.buttonCloseLegendPanel.Location = new System.Drawing.Point(98, 2);
			this.buttonCloseLegendPanel.Name = "buttonCloseLegendPanel";
			this.buttonCloseLegendPanel.Size = new System.Drawing.Size(17, 17);
			this.buttonCloseLegendPanel.TabIndex = 5;
			this.buttonCloseLegendPanel.UseVisualStyleBackColor = false;
			this.buttonCloseLegendPanel.Click += new System.EventHandler(this.legendPanelToolStripMenuItem_Click);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.RoyalBlue;
			this.label3.Dock = System.Windows.Forms.DockStyle.Top;
			this.label3.ForeColor = System.Drawing.Color.White;
			this.label3.Location = new System.Drawing.Point(0, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(118, 21);
			this.label3.TabIndex = 4;
			this.label3.Text = "Legend";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// contextMenuStripLayerEntityVE
			// 
			this.contextMenuStripLayerEntityVE.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showAsRoadsToolStripMenuItem,
            this.showAsAerialToolStripMenuItem,
            this.showAsHybridToolStripMenuItem,
            this.showAsHillshadeToolStripMenuItem,
            this.toolStripSeparator32,
            this.toolStripMenuItem1,
            this.toolStripSeparator16,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3});
			this.contextMenuStripLayerEntityVE.Name = "contextMenuStripLayerEntity";
			this.contextMenuStripLayerEntityVE.Size = new System.Drawing.Size(175, 170);
			this.contextMenuStripLayerEntityVE.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripLayerEntityVE_Opening);
			// 
			// showAsRoadsToolStripMenuItem
			// 
			this.showAsRoadsToolStripMenuItem.Checked = true;
			this.showAsRoadsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.showAsRoadsToolStripMenuItem.Name = "showAsRoadsToolStripMenuItem";
			this.showAsRoadsToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.showAsRoadsToolStripMenuItem.Text = "Show as Roads";
			this.showAsRoadsToolStripMenuItem.Click += new System.EventHandler(this.showAsRoadsToolStripMenuItem_Click);
			// 
			// showAsAerialToolStripMenuItem
			// 
			this.showAsAerialToolStripMenuItem.Name = "showAsAerialToolStripMenuItem";
			this.showAsAerialToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.showAsAerialToolStripMenuItem.Text = "Show as Aerial";
			this.showAsAerialToolStripMenuItem.Click += new System.EventHandler(this.showAsAerialToolStripMenuItem_Click);
			// 
			// showAsHybridToolStripMenuItem
			// 
			this.showAsHybridToolStripMenuItem.Name = "showAsHybridToolStripMenuItem";
			this.showAsHybridToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.showAsHybridToolStripMenuItem.Text = "Show as Hybrid";
			this.showAsHybridToolStripMenuItem.Click += new System.EventHandler(this.showAsHybridToolStripMenuItem_Click);
			// 
			// showAsHillshadeToolStripMenuItem
			// 
			this.showAsHillshadeToolStripMenuItem.Name = "showAsHillshadeToolStripMenuItem";
			this.showAsHillshadeToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.showAsHillshadeToolStripMenuItem.Text = "Show as Hill-shade";
			this.showAsHillshadeToolStripMenuItem.Click += new System.EventHandler(this.showAsHillshadeToolStripMenuItem_Click);
			// 
			// toolStripSeparator32
			// 
			this.toolStripSeparator32.Name = "toolStripSeparator32";
			this.toolStripSeparator32.Size = new System.Drawing.Size(171, 6);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(174, 22);
			this.toolStripMenuItem1.Text = "Clear cached tiles";
			this.toolStripMenuItem1.Click += new System.EventHandler(this.clearCachedDataToolStripMenuItem_Click);
			// 
			// toolStripSeparator16
			// 
			this.toolStripSeparator16.Name = "toolStripSeparator16";
			this.toolStripSeparator16.Size = new System.Drawing.Size(171, 6);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Image = global::Gaia.Properties.Resources.DeleteMenuItem;
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(174, 22);
			this.toolStripMenuItem2.Text = "Remove Layer";
			this.toolStripMenuItem2.Click += new System.EventHandler(this.deleteLayerToolStripMenuItem_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Image = global::Gaia.Properties.Resources.DeleteAllMenuItem;
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(174, 22);
			this.toolStripMenuItem3.Text = "Remove All Layers";
			this.toolStripMenuItem3.Click += new System.EventHandler(this.deleteAllLayersToolStripMenuItem_Click);
			// 
			// contextMenuStripLayerEntityYahoo
			// 
			this.contextMenuStripLayerEntityYahoo.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showAsRoadsYahooToolStripMenuItem,
            this.showAsAerialYahooToolStripMenuItem,
            this.showAsTransparentYahooToolStripMenuItem,
            this.toolStripSeparator33,
            this.toolStripMenuItem4,
            this.toolStripSeparator3,
            this.toolStripMenuItem5,
            this.toolStripMenuItem6});
			this.contextMenuStripLayerEntityYahoo.Name = "contextMenuStripLayerEntity";
			this.contextMenuStripLayerEntityYahoo.Size = new System.Drawing.Size(184, 148);
			this.contextMenuStripLayerEntityYahoo.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripLayerEntityYahoo_Opening);
			// 
			// showAsRoadsYahooToolStripMenuItem
			// 
			this.showAsRoadsYahooToolStripMenuItem.Checked = true;
			this.showAsRoadsYahooToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.showAsRoadsYahooToolStripMenuItem.Name = "showAsRoadsYahooToolStripMenuItem";
			this.showAsRoadsYahooToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
			this.showAsRoadsYahooToolStripMenuItem.Text = "Show as Roads";
			this.showAsRoadsYahooToolStripMenuItem.Click += new System.EventHandler(this.showAsRoadsYahooToolStripMenuItem_Click);
			// 
			// showAsAerialYahooToolStripMenuItem
			// 
			this.showAsAerialYahooToolStripMenuItem.Name = "showAsAerialYahooToolStripMenuItem";
			this.showAsAerialYahooToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
			this.showAsAerialYahooToolStripMenuItem.Text = "Show as Aerial";
			this.showAsAerialYahooToolStripMenuItem.Click += new System.EventHandler(this.showAsAerialYahooToolStripMenuItem_Click);
			// 
			// showAsTransparentYahooToolStripMenuItem
			// 
			this.showAsTransparentYahooToolStripMenuItem.Name = "showAsTransparentYahooToolStripMenuItem";
			this.showAsTransparentYahooToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
			this.showAsTransparentYahooToolStripMenuItem.Text = "Show as Transparent";
			this.showAsTransparentYahooToolStripMenuItem.Click += new System.EventHandler(this.showAsTransparentYahooToolStripMenuItem_Click);
			// 
			// toolStripSeparator33
			// 
			this.toolStripSeparator33.Name = "toolStripSeparator33";
			this.toolStripSeparator33.Size = new System.Drawing.Size(180, 6);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(183, 22);
			this.toolStripMenuItem4.Text = "Clear cached tiles";
			this.toolStripMenuItem4.Click += new System.EventHandler(this.clearCachedDataToolStripMenuItem_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(180, 6);
			// 
			// toolStripMenuItem5
			// 
			this.toolStripMenuItem5.Image = global::Gaia.Properties.Resources.DeleteMenuItem;
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Size = new System.Drawing.Size(183, 22);
			this.toolStripMenuItem5.Text = "Remove Layer";
			this.toolStripMenuItem5.Click += new System.EventHandler(this.deleteLayerToolStripMenuItem_Click);
			// 
			// toolStripMenuItem6
			// 
			this.toolStripMenuItem6.Image = global::Gaia.Properties.Resources.DeleteAllMenuItem;
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			this.toolStripMenuItem6.Size = new System.Drawing.Size(183, 22);
			this.toolStripMenuItem6.Text = "Remove All Layers";
			this.toolStripMenuItem6.Click += new System.EventHandler(this.deleteAllLayersToolStripMenuItem_Click);
			// 
			// contextMenuStripMyNoteEntity
			// 
			this.contextMenuStripMyNoteEntity.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemMyNoteGoto,
            this.editToolStripMenuItemMyNoteEdit,
            this.toolStripSeparator18,
            this.deleteToolStripMenuItemMyNoteDelete,
            this.deleteAllNotesToolStripMenuItem});
			this.contextMenuStripMyNoteEntity.Name = "contextMenuStripMyNoteEntity";
			this.contextMenuStripMyNoteEntity.Size = new System.Drawing.Size(169, 98);
			this.contextMenuStripMyNoteEntity.Text = "My note";
			// 
			// toolStripMenuItemMyNoteGoto
			// 
			this.toolStripMenuItemMyNoteGoto.Image = global::Gaia.Properties.Resources.GoToNoteMenuItem;
			this.toolStripMenuItemMyNoteGoto.Name = "toolStripMenuItemMyNoteGoto";
			this.toolStripMenuItemMyNoteGoto.Size = new System.Drawing.Size(168, 22);
			this.toolStripMenuItemMyNoteGoto.Text = "Go to";
			this.toolStripMenuItemMyNoteGoto.Click += new System.EventHandler(this.toolStripMenuItemMyNoteGoto_Click);
			// 
			// editToolStripMenuItemMyNoteEdit
			// 
			this.editToolStripMenuItemMyNoteEdit.Image = global::Gaia.Properties.Resources.EditNoteMenuItem;
			this.editToolStripMenuItemMyNoteEdit.Name = "editToolStripMenuItemMyNoteEdit";
			this.editToolStripMenuItemMyNoteEdit.Size = new System.Drawing.Size(168, 22);
			this.editToolStripMenuItemMyNoteEdit.Text = "Edit";
			this.editToolStripMenuItemMyNoteEdit.Click += new System.EventHandler(this.editToolStripMenuItemMyNoteEdit_Click);
			// 
			// toolStripSeparator18
			// 
			this.toolStripSeparator18.Name = "toolStripSeparator18";
			this.toolStripSeparator18.Size = new System.Drawing.Size(165, 6);
			// 
			// deleteToolStripMenuItemMyNoteDelete
			// 
			this.deleteToolStripMenuItemMyNoteDelete.Image = global::Gaia.Properties.Resources.DeleteMenuItem;
			this.deleteToolStripMenuItemMyNoteDelete.Name = "deleteToolStripMenuItemMyNoteDelete";
			this.deleteToolStripMenuItemMyNoteDelete.Size = new System.Drawing.Size(168, 22);
			this.deleteToolStripMenuItemMyNoteDelete.Text = "Remove";
			this.deleteToolStripMenuItemMyNoteDelete.Click += new System.EventHandler(this.deleteToolStripMenuItemMyNoteDelete_Click);
			// 
			// deleteAllNotesToolStripMenuItem
			// 
			this.deleteAllNotesToolStripMenuItem.Image = global::Gaia.Properties.Resources.DeleteAllMenuItem;
			this.deleteAllNotesToolStripMenuItem.Name = "deleteAllNotesToolStripMenuItem";
			this.deleteAllNotesToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
			this.deleteAllNotesToolStripMenuItem.Text = "Remove All Notes";
			this.deleteAllNotesToolStripMenuItem.Click += new System.EventHandler(this.deleteAllNotesToolStripMenuItem_Click);
			// 
			// printDialog1
			// 
			this.printDialog1.UseEXDialog = true;
			// 
			// printPreviewDialog1
			// 
			this.printPreviewDialog1.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.printPreviewDialog1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.printPreviewDialog1.ClientSize = new System.Drawing.Size(400, 300);
			this.printPreviewDialog1.Enabled = true;
			this.printPreviewDialog1.Icon = ((System.Drawing.Icon)(resources.GetObject("printPreviewDialog1.Icon")));
			this.printPreviewDialog1.Name = "printPreviewDialog1";
			this.printPreviewDialog1.ShowIcon = false;
			this.printPreviewDialog1.Visible = false;
			// 
			// printDocument1
			// 
			this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.Document_PrintPage);
			// 
			// splitContainerSide
			// 
			this.splitContainerSide.Dock = System.Windows.Forms.DockStyle.Left;
			this.splitContainerSide.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainerSide.Location = new System.Drawing.Point(0, 24);
			this.splitContainerSide.Name = "splitContainerSide";
			this.splitContainerSide.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainerSide.Panel1
			// 
			this.splitContainerSide.Panel1.Controls.Add(this.panelLayers);
			// 
			// splitContainerSide.Panel2
			// 
			this.splitContainerSide.Panel2.Controls.Add(this.panelNotes);
			this.splitContainerSide.Panel2MinSize = 20;
			this.splitContainerSide.Size = new System.Drawing.Size(150, 509);
			this.splitContainerSide.SplitterDistance = 404;
			this.splitContainerSide.TabIndex = 2;
			// 
			// FormGaiaMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(862, 555);
			this.Controls.Add(this.panelMainMap);
			this.Controls.Add(this.splitterLegendPanel);
			this.Controls.Add(this.panelLegend);
			this.Controls.Add(this.splitterSidePanel);
			this.Controls.Add(this.splitContainerSide);
			this.Controls.Add(this.menuStrip1);
			this.Controls.Add(this.statusStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MainMenuStrip = this.menuStrip1;
			this.MinimumSize = new System.Drawing.Size(370, 300);
			this.Name = "FormGaiaMain";
			this.Text = "Gaia 3 - www.CyteRix.example";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormGaiaMain_FormClosing);
			this.contextMenuStripLayerEntity.ResumeLayout(false);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.panelNotes.ResumeLayout(false);
			this.panelMyNotesHeader.ResumeLayout(false);
			this.panelMyNotesHeader.PerformLayout();
			this.panelLayers.ResumeLayout(false);
			this.panelLayersCaption.ResumeLayout(false);
			this.panelLayersCaption.PerformLayout();
			this.panelMainMap.ResumeLayout(false);
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.RightToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.RightToolStripPanel.PerformLayout();
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSplashImage)).EndInit();
			this.toolStripBookmarks.ResumeLayout(false);
			this.toolStripBookmarks.PerformLayout();
			this.toolStripMapTools.ResumeLayout(false);
			this.toolStripMapTools.PerformLayout();
			this.toolStripOneClickLayerAdd.ResumeLayout(false);
			this.toolStripOneClickLayerAdd.PerformLayout();
			this.toolStripGSFTools.ResumeLayout(false);
			this.toolStripGSFTools.PerformLayout();
			this.toolStripNoteTools.ResumeLayout(false);
			this.toolStripNoteTools.PerformLayout();
			this.panelLegend.ResumeLayout(false);
			this.contextMenuStripLayerEntityVE.ResumeLayout(false);
			this.contextMenuStripLayerEntityYahoo.ResumeLayout(false);
			this.contextMenuStripMyNoteEntity.ResumeLayout(false);
			this.splitContainerSide.Panel1.ResumeLayout(false);
			this.splitContainerSide.Panel2.ResumeLayout(false);
			this.splitContainerSide.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
