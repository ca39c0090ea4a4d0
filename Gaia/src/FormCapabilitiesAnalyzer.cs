/*
 * Builds a read-only view of OGC service capabilities that were parsed elsewhere. The constructor
 * puts the GetCapabilities URL in a text box, starts loading the logo and fills a tree with three
 * root nodes: the service, its requests and its layers. InitializeComponent must run first because
 * the constructor writes into the controls it creates.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DraneVio.Content.OGC.Capabilities;

namespace Gaia
{
	/// <summary>Shows the capabilities read from an OGC service: its logo, request, operations and layers.</summary>
	public class FormCapabilitiesAnalyzer : Form
	{
		private TextBox textBoxUrl;
		private PictureBox pictureBoxLogo;
		private TreeView treeViewCapabilities;
		private Button buttonClose;

		/// <summary>Constructor.</summary>
		public FormCapabilitiesAnalyzer(DataOGCCapabilities data, string getCapabilitiesUrl, string logoUrl)
		{
			InitializeComponent();
			textBoxUrl.Text = getCapabilitiesUrl;
			// With no logo URL, the NoLogo resource set in InitializeComponent stays shown; NoLogo
			// is also the error image if the async load fails.
			if (!string.IsNullOrEmpty(logoUrl))
				pictureBoxLogo.LoadAsync(logoUrl);

			TreeNode service = treeViewCapabilities.Nodes.Add(data.ServiceType + " " + data.Version);
			service.Nodes.Add("SLD: " + data.SupportSLD + ", user layer: " + data.UserLayer + ", user style: " + data.UserStyle + ", remote WFS: " + data.RemoteWFS);
			if (!string.IsNullOrEmpty(data.VendorSpecificCapabilities))
				service.Nodes.Add("Vendor specific: " + data.VendorSpecificCapabilities);

			TreeNode requests = treeViewCapabilities.Nodes.Add("Requests");
			foreach (RequestItem request in data.RequestItems)
			{
				TreeNode node = requests.Nodes.Add(request.Name);
				foreach (string format in request.Formats)
					node.Nodes.Add("Format: " + format);
				foreach (DCPResource resource in request.DCPResources)
					node.Nodes.Add(resource.platform + " " + resource.method + ": " + resource.address);
			}

			TreeNode layers = treeViewCapabilities.Nodes.Add("Layers");
			// Layers are linked in two passes so that a parent listed after its child already has
			// a node when the child is attached. A layer whose parent is null or not among
			// LayerItems goes under the root Layers node.
			Dictionary<LayerItem, TreeNode> layerNodes = new Dictionary<LayerItem, TreeNode>();
			foreach (LayerItem layer in data.LayerItems)
				layerNodes[layer] = new TreeNode(layer.Title + " [" + layer.Name + "]");
			foreach (LayerItem layer in data.LayerItems)
				(layer.Parent != null && layerNodes.ContainsKey(layer.Parent) ? layerNodes[layer.Parent] : layers).Nodes.Add(layerNodes[layer]);

			service.Expand();
			requests.Expand();
			layers.ExpandAll();
		}

		private void InitializeComponent()
		{
			this.textBoxUrl = new System.Windows.Forms.TextBox();
			this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
			this.treeViewCapabilities = new System.Windows.Forms.TreeView();
			this.buttonClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
			this.SuspendLayout();
			// 
			// textBoxUrl
			// 
			this.textBoxUrl.Dock = System.Windows.Forms.DockStyle.Top;
			this.textBoxUrl.Name = "textBoxUrl";
			this.textBoxUrl.ReadOnly = true;
			this.textBoxUrl.TabIndex = 0;
			// 
			// pictureBoxLogo
			// 
			this.pictureBoxLogo.Dock = System.Windows.Forms.DockStyle.Top;
			this.pictureBoxLogo.ErrorImage = global::Gaia.Properties.Resources.NoLogo;
			this.pictureBoxLogo.Image = global::Gaia.Properties.Resources.NoLogo;
			this.pictureBoxLogo.Name = "pictureBoxLogo";
			this.pictureBoxLogo.Size = new System.Drawing.Size(484, 64);
			this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBoxLogo.TabStop = false;
			// 
			// treeViewCapabilities
			// 
			this.treeViewCapabilities.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewCapabilities.Name = "treeViewCapabilities";
			this.treeViewCapabilities.TabIndex = 1;
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(484, 26);
			this.buttonClose.TabIndex = 2;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			// 
			// FormCapabilitiesAnalyzer
			// 
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(484, 461);
			this.Controls.Add(this.treeViewCapabilities);
			this.Controls.Add(this.pictureBoxLogo);
			this.Controls.Add(this.textBoxUrl);
			this.Controls.Add(this.buttonClose);
			this.MinimizeBox = false;
			this.Name = "FormCapabilitiesAnalyzer";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Capabilities Analyzer";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
