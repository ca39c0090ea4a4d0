/*
 * Lets the user pick an OGC service from a list, load its capabilities into a tree, set
 * per-service parameters, preview the selected layer and ask for it to be added. Selecting a
 * service rebuilds the capabilities tree and shows the parameter groups for its type. When a
 * capabilities operation finishes, the spatial-operator list, the analyzer button and the GML
 * version are updated. Selecting a tree node or changing a parameter refreshes the preview, and
 * Add Layer or Ok raises the add-layer request. The disableUpdate flag mutes the selection
 * handlers while the form is hidden, and cross-thread events are re-posted to the UI thread with
 * BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DraneVio;
using DraneVio.Data;
using DraneVio.Windows.Forms;
using DraneVio.Content;
using DraneVio.Content.OGC;
using DraneVio.Content.OGC.GML;
using DraneVio.Content.OGC.Filters;
using DraneVio.Content.OGC.Capabilities;
using DraneVio.Content.Features;
using DraneVio.Drawing;

namespace Gaia
{
	/// <summary>Contains a form to manage layers (themes) and associated services to be loaded or removed from  the main control.</summary>
	public partial class FormAddLayer: Form
	{
		/// <summary>
		/// Static, so every instance shares it, and each constructor call replaces it with a new
		/// renderer.
		/// </summary>
		static RendererSimple featuresPreviewRenderer;
		/// <summary>
		/// While true, the service-selection, services-list and tree-selection handlers return at
		/// once; FormClosing sets it when hiding the form and RestoreVisibility clears it once the
		/// form is visible again.
		/// </summary>
		bool disableUpdate = false;
		/// <summary>
		/// Set to true for the whole time a service change is rebuilding the capabilities tree, and
		/// set back to false afterwards.
		/// </summary>
		bool disablePreview = false;
		/// <summary>
		/// Static, so one list is shared by every instance of the form.
		/// </summary>
		static List<ExtenderHelper.DataExtenderFile> _dataExtenderFiles = new List<ExtenderHelper.DataExtenderFile>();
		
		/// <summary>To be raised when the user press one button (Add Layer or Ok) to add one layer.</summary>		
		private AddLayerEventHandler addLayer;
		
		private IContainer components;
		private OGCServicesManager ogcServicesManager1;
		private TabControl tabControlAddLayer;
		private TabPage tabPageOGCServices;
		private GroupBox groupBoxParameters;
		private TextBox textBoxParameters;
		private Label label9;
		private ComboBox comboBoxMapStyle;
		private Label label11;
		private ComboBox comboBoxImageMapFormat;
		private Label label8;
		private TabPage tabPageFromFile;
		private GroupBox groupBoxMapParemeters;
		private SplitContainer splitContainer1;
		private TreeViewOGCCapabilities treeViewOGCCapabilities1;
		private Button buttonCancel;
		private Button buttonOk;
		private GroupBox groupBoxWFSFiltering;
		private NumericUpDown numericUpDownWFSMaxFeatures;
		private CheckBox checkBoxGMLValidatingParser;
		private CheckBox checkBoxWFSUseBoundingBoxFilter;
		private CheckBox checkBoxWFSMaxFeatures;
		private Label label1;
		private ComboBox comboBoxGMLVersion;
		private GroupBox groupBoxLayerPreview;
		private MultiMap multiMapPreview;
		private GroupBox groupBoxSelectedLayerInfo;
		private TextBox textBoxSelectedLayerInfo;
		private ProgressBar progressBarPreview;
		private ProgressBar progressBarCapabilities;
		private Splitter splitter1;
		private TabPage tabPageWebService;
		private GroupBox groupBoxGMLSettings;
		private Button buttonAddLayer;
		private NumericUpDown numericUpDownMaxNumberOfTiles;
		private OpenFileDialog openFileDialog1;
		private Panel panelFiles;
		private Panel panelFileButtons;
		private Button buttonRemoveFile;
		private Button buttonAddFile;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatusLabel1;
		private GroupBox groupBox2;
		private GroupBox groupBox1;
		private Label label4;
		private Label label14;
		private ComboBox comboBoxSpatialOp;
		private Label label2;
		private CheckBox checkBoxReverseGmlXY;
		private ToolTip toolTip1;
		private Panel panelFilterOGCServiceTypes;
		private RadioButton radioButtonOGCServicesWFS;
		private RadioButton radioButtonOGCServicesWCS;
		private RadioButton radioButtonOGCServicesWMS;
		private RadioButton radioButtonOGCServicesAll;
		private PictureBox pictureBoxNoPreview;
		private Button buttonMSVEHillShade;
		private Button buttonMSVEHybrid;
		private Button buttonMSVEAerial;
		private Button buttonMSVERoads;
		private Button buttonYahooTransparentRoads;
		private Button buttonYahooAerial;
		private Button buttonYahooRoads;
		private ComboBox comboBoxFileGMLVersion;
		private Label labelGMLVersion;
		private Button buttonCapabilitiesAnalyzer;
		private RadioButton radioButtonOGCServicesWMTS;
		private GroupBox groupBox3;
		private Button buttonOpenStreet;
		private TextBox textBoxOpenStreetURL;
		private Label label3;
		private CheckBox checkBoxReverseGMLFileXY;
		private Label label5;
		private Button buttonRemoveAllFiles;
		private Panel panelGMLOptions;
		private DataGridView dataGridViewFiles;
		private DataGridViewTextBoxColumn ColumnName;
		private DataGridViewTextBoxColumn ColumnType;
		private DataGridViewTextBoxColumn ColumnSize;
		private DataGridViewTextBoxColumn ColumnFullPath;
		private Panel panel1;
		private GroupBox groupBoxWMTS;
		private Label label6;
		private ComboBox comboBoxMatrixSet;
		private DataGridView dataGridViewWMTSDimensions;
		private Label label7;
		private DataGridViewTextBoxColumn ColumnDimName;
		private DataGridViewComboBoxColumn ColumnValue;
		private Button buttonWCSBandsTemplate;
		private Panel paneBottom;
		
		/// <summary>Constructor.</summary>	
		public FormAddLayer()
		{
			InitializeComponent();
			ogcServicesManager1.ShowBottomPanel = true;
			
			textBoxOpenStreetURL.Width = 276;
			
			// Both GML combo boxes get every GmlVersions value in enum order and start at GML2;
			// OperationDone may later raise the service combo to GML3.
			foreach (GmlVersions version in Enum.GetValues(typeof(GmlVersions)))
			{
				comboBoxGMLVersion.Items.Add(version);
				comboBoxFileGMLVersion.Items.Add(version);
			}
			comboBoxGMLVersion.SelectedItem = GmlVersions.GML2;
			comboBoxFileGMLVersion.SelectedItem = GmlVersions.GML2;
			
			// The "as" cast gives null if the created renderer is not a RendererSimple.
			featuresPreviewRenderer = CreateSimpleRenderer() as RendererSimple;
			
			InitOgcServices();
			
			InitFileList();
		}
		
		private void tabControlAddLayer_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The service-type filter radio buttons only make sense on the OGC services tab, so
			// they are hidden on the other tabs.
			panelFilterOGCServiceTypes.Visible = (tabControlAddLayer.SelectedTab == tabPageOGCServices);
		}
		
		private void RestoreVisibility()
		{
			// Does nothing while hidden, so disableUpdate stays set until the form is really
			// visible; then it scrolls the selected service and capabilities node into view and
			// re-enables the selection handlers.
			if (!this.Visible)
				return;
			
			if (ogcServicesManager1.ListViewControl.SelectedItems.Count > 0)
				ogcServicesManager1.ListViewControl.SelectedItems[0].EnsureVisible();
			
			if (treeViewOGCCapabilities1.SelectedNode != null)
				treeViewOGCCapabilities1.SelectedNode.EnsureVisible();

			disableUpdate = false;
		}
		
		void FormAddLayer_Shown(object sender, EventArgs e)
		{
			// When raised off the UI thread, the handler re-posts itself with BeginInvoke and
			// returns, so RestoreVisibility always runs on the thread that owns the form;
			// VisibleChanged below does the same.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(
					new EventHandler(FormAddLayer_Shown),
					new object[] {sender, e} );
				return;
			}
			RestoreVisibility();
		}
		
		void FormAddLayer_VisibleChanged(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(
					new EventHandler(FormAddLayer_VisibleChanged),
					new object[] {sender, e} );
				return;
			}
			RestoreVisibility();
		}

		void FormAddLayer_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing by the user only hides the form so the service list, capabilities tree and
			// preview stay loaded for the next time it is shown; disableUpdate stops selection
			// events firing while hidden until RestoreVisibility clears it.
			if (e.CloseReason != CloseReason.UserClosing)
				return;
			e.Cancel = true;
			disableUpdate = true;
			this.Hide();
		}
		
		/// <summary>Adds a service to the service list from an URL.</summary>	
		/// <param name="name">Service entry name</param>
		/// <param name="url">URL for the service</param>		
		/// <param name="type">Service type as string compatible with OGCServiceTypes. Can be empty/null if URL contains SERVICE=xxx parameter</param>
		/// <param name="version">Service version, can be empty/null to use the default for each service</param>
		/// <param name="desc">Service entry description</param>
		/// <param name="username">User name, can be empty</param>
		/// <param name="password">User password, can be empty</param>
		internal bool AddServiceFromUrl(string name, string url, string type, string version, string desc, string username, string password)
		{
			// With no type given, the type is cut from the URL's SERVICE parameter. For example,
			// "?SERVICE=WFS&REQUEST=GetCapabilities" yields "WFS". The method returns false when
			// no such parameter or value exists.
			if (String.IsNullOrEmpty(type))
			{
		  		//try to extract the service from the URL param: &SERVICE=XXX
		  		int index = url.ToLower().IndexOf("service=");
		  		if (index < 0)
		  			return false;
				// Takes the characters after "service=" up to the next '&' or the end of the URL,
				// so "SERVICE=WFS&..." yields "WFS".
				int start = index + "service=".Length;
				int end = url.IndexOf('&', start);
				type = end < 0 ? url.Substring(start) : url.Substring(start, end - start);
		  		if (String.IsNullOrEmpty(type))
		  			return false;
			}
			// The type is upper-cased so "wfs" parses too; a name that is not in OGCServiceTypes
			// makes Enum.Parse throw to the caller, and WMSC services are refused with false.
			OGCServiceTypes service = (OGCServiceTypes)Enum.Parse(typeof(OGCServiceTypes), type.ToUpper());
			if (service == OGCServiceTypes.WMSC)
				return false;
			if (String.IsNullOrEmpty(version))
			{
		  		//try to extract the version from the URL param: &VERSION=x.x.x
		  		int index = url.ToLower().IndexOf("version=");
		  		// Takes exactly five characters after "version=", so "VERSION=1.3.0&..." gives
		  		// "1.3.0".
		  		if (index > 0)
		  			version = url.Substring(index + "version=".Length, 5);
				if (String.IsNullOrEmpty(version))
				{
					// Defaults when neither the argument nor the URL gives a version: WCS 1.1.1,
					// WMS and WFS 1.1.0; any other type, such as WMTS, keeps the empty version.
					switch (service)
					{
						case OGCServiceTypes.WCS:
							version = "1.1.1";
							break;
						case OGCServiceTypes.WMS:
							version = "1.1.0";
							break;
						case OGCServiceTypes.WFS:
							version = "1.1.0";
							break;
					}
				}
			}
			if (String.IsNullOrEmpty(name))
				name = url;
			
			ogcServicesManager1.AddItem(name, url, service, version, desc, username, password);
			// The list is written to the services file right after each added entry.
			ogcServicesManager1.SaveToFile(ogcServicesFilename);
			return true;
		}
		
		void buttonAddLayer_Click(object sender, EventArgs e)
		{
			// Add Layer disables itself after use so the same selection is not sent twice.
			buttonAddLayer.Enabled = false;
			OnAddLayer(new AddLayerEventArgs(GetSelectedGeoObject()));
			checkBoxWFSUseBoundingBoxFilter.Enabled = false;
		}
		
		void buttonOk_Click(object sender, EventArgs e)
		{
			// Ok only raises the add when Add Layer is still enabled, so a layer already added
			// with Add Layer is not added again; Close then goes through FormAddLayer_FormClosing.
			if (buttonAddLayer.Enabled)
				OnAddLayer(new AddLayerEventArgs(GetSelectedGeoObject()));
			buttonAddLayer.Enabled = false;
			checkBoxWFSUseBoundingBoxFilter.Enabled = false;
			this.Close();
			
		}
		
		void buttonCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		
		void ogcServicesManager1_SelectedServiceChanged(object sender, EventArgs e)
		{
			if (disableUpdate)
				return;
			
			if (this.InvokeRequired)
			{
				this.BeginInvoke(
					new EventHandler(ogcServicesManager1_SelectedServiceChanged),
					new object[] {sender, e} );
				return;
			}
			// Previews stay blocked while the tree is cleared and refilled for the new service.
			disablePreview = true;
			buttonCapabilitiesAnalyzer.Enabled = false;
			// The reverse-XY option is reset for every newly selected service.
			checkBoxReverseGmlXY.Checked = false;
			
			// A service saved with a user name and no password asks for them first.
			ogcServicesManager1.VerifyAuthentication();
			SourceOGCCapabilities source = ogcServicesManager1.SelectedService;
			// BeginUpdate stops node-by-node redraws, and EndUpdate in finally re-enables drawing
			// even when reading fails.
			treeViewOGCCapabilities1.BeginUpdate();
			try
			{
				treeViewOGCCapabilities1.Nodes.Clear();
				if (source != null)
				{
					treeViewOGCCapabilities1.GetCapabilities(source);
					SetParametersSelectionGroupsVisibility(source.ServiceType);
				}
				else
				{
					HideParametersSelectionGroups();
				}
			}
			catch
			{
				// Any failure while reading capabilities leaves an empty tree and a status message
				// instead of an exception.
				treeViewOGCCapabilities1.Nodes.Clear();
				toolStripStatusLabel1.Text = "Error when reading Capabilities";
			}
			finally
			{
				treeViewOGCCapabilities1.EndUpdate();
			}
			disablePreview = false;
		}

		void ogcServicesManager1_ServicesListChanged(object sender, EventArgs e)
		{
			if (disableUpdate)
				return;
			
			try
			{
				// Every change to the list is saved to the services file; a failed save is shown
				// in the status strip, with its message as tooltip, and logged instead of thrown.
				ogcServicesManager1.SaveToFile(ogcServicesFilename);
			}
			catch (Exception ex)
			{
				toolStripStatusLabel1.Text = "Error saving OGC services list.";
				toolStripStatusLabel1.ToolTipText = ex.Message;
				MessagesLog.Add(ex);
			}
		}
		
		void treeViewOGCCapabilities1_OperationDone(object sender, EventArgs e)
		{
			comboBoxSpatialOp.Items.Clear();
			
			var dataOgc = treeViewOGCCapabilities1.Handler.Data as DataOGCCapabilities;
			// The spatial-operator box is disabled when no capabilities data, no filter
			// capabilities or no operators were read, or when the service version is 1.0.0.
			if (dataOgc == null || dataOgc.Filtering == null || dataOgc.Filtering.SpatialFiltering.SpatialOperators.Operators.Count == 0 ||
				((SourceOGCCapabilities)treeViewOGCCapabilities1.Handler.Source).Version == "1.0.0")
			{
				comboBoxSpatialOp.Enabled = false;
			}
			else
			{
				bool spatialOpSet = false;
				
				foreach (string item in dataOgc.Filtering.SpatialFiltering.SpatialOperators.Operators)
				{
					try
					{
						string opName;
						// Operator names are made singular before a case-insensitive parse, for
						// example "Intersects" becomes "Intersect" and "Touches" becomes "Touch",
						// while "BBOX" stays as it is.
						if (item.EndsWith("es"))
							opName = item.Remove(item.Length - 2);
						else if (item.EndsWith("s"))
							opName = item.Remove(item.Length - 1);
						else
							opName = item;
						
						// Enum.Parse throws on a name that is not a SpatialOperators value; the
						// empty catch below then skips that operator.
						object nextOp = Enum.Parse(typeof(SpatialOperators), opName, true);
						
						if (nextOp != null)
						{
							int index = comboBoxSpatialOp.Items.Add((SpatialOperators)nextOp);
							
							// BBOX is the preferred default and Intersect is the fallback. With
							// [Intersects, BBOX], Intersect is selected and then replaced by BBOX;
							// with [BBOX, Intersects], BBOX stays selected.
							if (opName.ToLower() == "bbox")
							{
								comboBoxSpatialOp.SelectedIndex = index;
								spatialOpSet = true;
							}
							else if (!spatialOpSet && opName.ToLower() == "intersect")
							{
								comboBoxSpatialOp.SelectedIndex = index;
							}
						}
					}
					catch {}
				}
				comboBoxSpatialOp.Enabled = (comboBoxSpatialOp.Items.Count > 0);
			}
			
			// The capabilities analyzer is only enabled when capabilities data was loaded and
			// holds data.
			buttonCapabilitiesAnalyzer.Enabled = (treeViewOGCCapabilities1.Handler.Data != null && ((DataOGCCapabilities)treeViewOGCCapabilities1.Handler.Data).HasData());
			
			var source = treeViewOGCCapabilities1.Handler.Source as SourceOGCCapabilities;
			// For a WFS whose version is not 1.0.0, GML2 is switched to GML3; any other GML choice
			// the user made is kept.
			if (source != null &&
				source.ServiceType == OGCServiceTypes.WFS &&
				source.Version != "1.0.0" &&
				(GmlVersions)comboBoxGMLVersion.SelectedItem == GmlVersions.GML2)
			{
				comboBoxGMLVersion.SelectedItem = GmlVersions.GML3;
			}
		}

		void treeViewOGCCapabilities1_OperationProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(
					new ProgressChangedEventHandler(treeViewOGCCapabilities1_OperationProgressChanged),
					new object[] { this, e } );
				return;
			}
			// Progress is scaled to the bar's Maximum, and the bar is hidden once that maximum is
			// reached.
			int progress = treeViewOGCCapabilities1.GetProgress(progressBarCapabilities.Maximum);
			progressBarCapabilities.Value = progress;
			progressBarCapabilities.Visible = (progress < progressBarCapabilities.Maximum);
		}

		void treeViewOGCCapabilities1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			
			// Ignored while the form is hidden; errors while reading the selected layer are shown
			// in a message box instead of propagating.
			if (disableUpdate)
				return;
			if (this.InvokeRequired)
			{
				this.BeginInvoke(
					new TreeViewEventHandler(treeViewOGCCapabilities1_AfterSelect),
					new object[] { this, e } );
				return;
			}
			try
			{
				SetUiPropertiesFromSelectedOGCLayer();
				GeneratePreviewFromOGC();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error when accessing the selected layer\n\n" + ex.Message,
				                "Gaia - Error",
				                MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		void treeViewOGCCapabilities1_DoubleClick(object sender, EventArgs e)
		{
			// EventArgs.Empty is not a TreeViewEventArgs, so the cast gives null and AfterSelect
			// gets a null argument, which it does not read on the UI thread.
			treeViewOGCCapabilities1_AfterSelect(sender, EventArgs.Empty as TreeViewEventArgs);
		}

		void control_Changed(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(
					new EventHandler(control_Changed),
					new object[] { this, e } );
				return;
			}
			// Any change to a parameter control rebuilds the preview on the UI thread.
			GeneratePreviewFromOGC();
		}
		
		void checkBoxWFSUseBoundingBoxFilter_CheckedChanged(object sender, EventArgs e)
		{
			// Uses the data of the first preview layer; it is null when there are no layers or the
			// data is not DataFeatures.
			var data = multiMapPreview.Layers.Count <= 0 ? null : multiMapPreview.Layers[0].Data as DataFeatures;
			// When the bounding-box filter is on and the preview features are empty, both
			// expressions below are false, so Ok and Add Layer are disabled; in every other case
			// both are enabled.
			if (checkBoxWFSUseBoundingBoxFilter.Checked && data != null && !data.HasData())
			{
				buttonOk.Enabled = !checkBoxWFSUseBoundingBoxFilter.Checked;
				buttonAddLayer.Enabled = !checkBoxWFSUseBoundingBoxFilter.Checked;
			}
			else
			{
				buttonOk.Enabled = true;
				buttonAddLayer.Enabled = true;
			}
		}
		
		void SetParametersSelectionGroupsVisibility(OGCServiceTypes serviceType)
		{
			// WMS and WCS show the generic and map parameters. WMTS shows the map parameters and
			// the WMTS group but no generic parameters. WFS shows the generic parameters, WFS
			// filtering and GML settings.
			groupBoxParameters.Visible = (serviceType != OGCServiceTypes.WMTS);
			groupBoxMapParemeters.Visible = (serviceType == OGCServiceTypes.WMS || serviceType == OGCServiceTypes.WCS || serviceType == OGCServiceTypes.WMTS);
			groupBoxWFSFiltering.Visible = (serviceType == OGCServiceTypes.WFS);
			groupBoxGMLSettings.Visible = (serviceType == OGCServiceTypes.WFS);
			groupBoxWMTS.Visible = (serviceType == OGCServiceTypes.WMTS);
		}
		
		void HideParametersSelectionGroups()
		{
			// Used when no service is selected, so no parameter group is left showing.
			groupBoxParameters.Visible = false;
			groupBoxMapParemeters.Visible = false;
			groupBoxWMTS.Visible = false;
			groupBoxWFSFiltering.Visible = false;
			groupBoxGMLSettings.Visible = false;
		}
	}
}
