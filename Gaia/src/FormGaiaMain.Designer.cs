namespace Gaia
{
	public partial class FormGaiaMain
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.Windows.Forms.ContextMenuStrip contextMenuStripLayerEntity;
		private System.Windows.Forms.ToolStripMenuItem zoomToLayerToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
		private System.Windows.Forms.ToolStripMenuItem exportToFileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exportAndOpenToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator20;
		private System.Windows.Forms.ToolStripMenuItem clearCachedDataToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator21;
		private System.Windows.Forms.ToolStripMenuItem deleteLayerToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteAllLayersToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
		private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
		private System.Windows.Forms.ToolStripPanel BottomToolStripPanel;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
		private System.Windows.Forms.ToolStripPanel TopToolStripPanel;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openFileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem importGeospatialSessionFileGSFToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem recentGaiaSessionsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem saveGeospatialSessionFileGSFToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveGeospatialSessionFileGSFAsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator26;
		private System.Windows.Forms.ToolStripMenuItem exportLayersWithoutNotesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exportMyNotesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exportCurrentViewToImaToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator22;
		private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem printPreviewToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator28;
		private System.Windows.Forms.ToolStripMenuItem extendersToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator25;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem messagesLogToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem clearMessagesLogToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem sidePanelToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem legendPanelToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator24;
		private System.Windows.Forms.ToolStripMenuItem toolbarsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator29;
		private System.Windows.Forms.ToolStripMenuItem splashImageToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem defaultImageToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem newImageToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showSplashImageToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addLayerToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
		private System.Windows.Forms.ToolStripMenuItem zoomInToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem zoomOutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem panToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
		private System.Windows.Forms.ToolStripMenuItem itemInfoToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
		private System.Windows.Forms.ToolStripMenuItem fullViewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem refreshDataToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
		private System.Windows.Forms.ToolStripMenuItem dragNoteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addNoteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteNoteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editNoteToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator27;
		private System.Windows.Forms.ToolStripMenuItem mapRegionToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator31;
		private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem networkKeepAliveToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator23;
		private System.Windows.Forms.ToolStripMenuItem proxySettingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem userGuideToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem videoTutorialsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator30;
		private System.Windows.Forms.ToolStripMenuItem aboutDraneVioPROToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutCyteRixToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem aboutGaiaToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem extendersDeveloperGuideToolStripMenuItem;
		private System.Windows.Forms.ToolStripPanel RightToolStripPanel;
		private System.Windows.Forms.ToolStripPanel LeftToolStripPanel;
		private System.Windows.Forms.ToolStripContentPanel ContentPanel;
		private System.Windows.Forms.Panel panelNotes;
		private DraneVio.Windows.Forms.NotesContainer notesContainerMyNotes;
		private System.Windows.Forms.Panel panelMyNotesHeader;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonMyNotesOpenClose;
		private System.Windows.Forms.Panel panelLayers;
		private DraneVio.Windows.Forms.LayersContainer layersContainer1;
		private System.Windows.Forms.Panel panelLayersCaption;
		private System.Windows.Forms.Button buttonPanelAddLayer;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Splitter splitterSidePanel;
		private System.Windows.Forms.Panel panelMainMap;
		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.PictureBox pictureBoxSplashImage;
		private DraneVio.Windows.Forms.MultiMap multiMap1;
		private System.Windows.Forms.ToolStrip toolStripBookmarks;
		private System.Windows.Forms.ToolStripButton toolStripButtonBookmarksProgram;
		private System.Windows.Forms.ToolStrip toolStripMapTools;
		private System.Windows.Forms.ToolStripButton toolStripButtonZoomIn;
		private System.Windows.Forms.ToolStripButton toolStripButtonZoomOut;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripButton toolStripButtonPan;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
		private System.Windows.Forms.ToolStripButton toolStripButtonPrevBBox;
		private System.Windows.Forms.ToolStripButton toolStripButtonNextBBox;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
		private System.Windows.Forms.ToolStripButton toolStripButtonInfo;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripButton toolStripButtonFullView;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
		private System.Windows.Forms.ToolStripButton toolStripButtonRefresh;
		private System.Windows.Forms.ToolStrip toolStripOneClickLayerAdd;
		private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonOneClickSelectService;
		private System.Windows.Forms.ToolStripComboBox toolStripComboBoxOneClickSelectLayer;
		private System.Windows.Forms.ToolStrip toolStripGSFTools;
		private System.Windows.Forms.ToolStripButton toolStripButtonLoadGSF;
		private System.Windows.Forms.ToolStripButton toolStripButtonSaveGSF;
		private System.Windows.Forms.ToolStrip toolStripNoteTools;
		private System.Windows.Forms.ToolStripButton toolStripButtonDragNote;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator19;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddNote;
		private System.Windows.Forms.ToolStripButton toolStripButtonDelNote;
		private System.Windows.Forms.ToolStripButton toolStripButtonEditNote;
		private System.Windows.Forms.Splitter splitterLegendPanel;
		private System.Windows.Forms.Panel panelLegend;
		private DraneVio.Windows.Forms.Legend legend1;
		private System.Windows.Forms.Button buttonCloseLegendPanel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripLayerEntityVE;
		private System.Windows.Forms.ToolStripMenuItem showAsRoadsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showAsAerialToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showAsHybridToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showAsHillshadeToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator32;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripLayerEntityYahoo;
		private System.Windows.Forms.ToolStripMenuItem showAsRoadsYahooToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showAsAerialYahooToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showAsTransparentYahooToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator33;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripMyNoteEntity;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemMyNoteGoto;
		private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItemMyNoteEdit;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItemMyNoteDelete;
		private System.Windows.Forms.ToolStripMenuItem deleteAllNotesToolStripMenuItem;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Windows.Forms.PrintPreviewDialog printPreviewDialog1;
		private System.Drawing.Printing.PrintDocument printDocument1;
		private System.Windows.Forms.SplitContainer splitContainerSide;
	}
}
