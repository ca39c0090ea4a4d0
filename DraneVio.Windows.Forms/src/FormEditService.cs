/*
 * Edits a service descriptor in a dialog: the constructor lists the service types not hidden,
 * setting Item loads a descriptor into the fields, and OK writes the fields back. OK has no
 * DialogResult of its own, so the dialog closes only when buttonOk_Click sets one after the
 * address passes as an absolute URI. The caller then reads Item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DraneVio.Content.OGC;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// Adds a service to the services list or edits one. The fields are written to Item only when
	/// the dialog closes with OK; a new Item is made then if none was set. OK keeps the dialog open
	/// until the address is a full URI.
	/// </summary>
	public class FormEditService : Form
	{
		private OGCServiceDescriptor item;

		public FormEditService(bool hideWMS, bool hideWCS, bool hideWFS, bool hideCSW, bool hideWMTS)
		{
			this.InitializeComponent();
			OGCServiceTypes[] types = { OGCServiceTypes.WMS, OGCServiceTypes.WCS, OGCServiceTypes.WFS, OGCServiceTypes.CSW, OGCServiceTypes.WMTS };
			bool[] hide = { hideWMS, hideWCS, hideWFS, hideCSW, hideWMTS };
			// types and hide are parallel: index i pairs a service type with its hide flag.
			for (int i = 0; i < types.Length; i++)
				if (!hide[i])
					this.comboBoxServiceType.Items.Add(types[i]);
			// With all five hidden the list is empty and nothing is selected, and OK then leaves
			// the item's service type as it was.
			if (this.comboBoxServiceType.Items.Count > 0)
				this.comboBoxServiceType.SelectedIndex = 0;
			this.comboBoxRequestMethod.SelectedIndex = 0;
		}

		public OGCServiceDescriptor Item
		{
			get { return this.item; }
			set
			{
				// value is read at once, so it must not be null.
				this.item = value;
				this.textBoxName.Text = value.name;
				this.textBoxURL.Text = value.address;
				this.comboBoxServiceType.SelectedItem = value.serviceType;
				this.textBoxVersion.Text = value.version;
				// No request method counts as GET, the first entry; OK turns GET back into null,
				// so an unset method stays unset.
				this.comboBoxRequestMethod.SelectedItem = value.requestMethod ?? "GET";
				this.textBoxDescription.Text = value.description;
				this.textBoxUserName.Text = value.username;
				this.textBoxPassword.Text = value.password;
			}
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			Uri address;
			if (!Uri.TryCreate(this.textBoxURL.Text, UriKind.Absolute, out address))
			{
				MessageBox.Show(this, "Enter the full address of the service, such as http://server/path.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// A new descriptor is made only when Item was never set, as when adding.
			if (this.item == null)
				this.item = new OGCServiceDescriptor();
			this.item.name = this.textBoxName.Text;
			this.item.address = this.textBoxURL.Text;
			if (this.comboBoxServiceType.SelectedItem != null)
				this.item.serviceType = (OGCServiceTypes)this.comboBoxServiceType.SelectedItem;
			this.item.version = this.textBoxVersion.Text;
			this.item.requestMethod = this.comboBoxRequestMethod.SelectedIndex == 0 ? null : this.comboBoxRequestMethod.Text;
			this.item.description = this.textBoxDescription.Text;
			this.item.username = this.textBoxUserName.Text;
			this.item.password = this.textBoxPassword.Text;
			// An empty or missing user name marks the service as not needing authentication.
			this.item.authenticationNeeded = !String.IsNullOrEmpty(this.item.username);
			this.DialogResult = DialogResult.OK;
		}

		#region Designer code

		internal Label labelName;
		internal Label labelURL;
		internal Label labelServiceType;
		internal Label labelVersion;
		internal Label labelUserName;
		internal Label labelPassword;
		internal Button buttonOk;
		internal Button buttonCancel;
		private Label labelRequestMethod;
		private Label labelDescription;
		private TextBox textBoxName;
		private TextBox textBoxURL;
		private ComboBox comboBoxServiceType;
		private TextBox textBoxVersion;
		private ComboBox comboBoxRequestMethod;
		private TextBox textBoxDescription;
		private TextBox textBoxUserName;
		private TextBox textBoxPassword;

		private void InitializeComponent()
		{
			this.labelName = new Label();
			this.labelURL = new Label();
			this.labelServiceType = new Label();
			this.labelVersion = new Label();
			this.labelRequestMethod = new Label();
			this.labelDescription = new Label();
			this.labelUserName = new Label();
			this.labelPassword = new Label();
			this.textBoxName = new TextBox();
			this.textBoxURL = new TextBox();
			this.comboBoxServiceType = new ComboBox();
			this.textBoxVersion = new TextBox();
			this.comboBoxRequestMethod = new ComboBox();
			this.textBoxDescription = new TextBox();
			this.textBoxUserName = new TextBox();
			this.textBoxPassword = new TextBox();
			this.buttonOk = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			Label[] labels = { this.labelName, this.labelURL, this.labelServiceType, this.labelVersion, this.labelRequestMethod, this.labelDescription, this.labelUserName, this.labelPassword };
			string[] texts = { "Name:", "URL:", "Service Type:", "Version:", "Method:", "Description:", "User Name:", "Password:" };
			Control[] fields = { this.textBoxName, this.textBoxURL, this.comboBoxServiceType, this.textBoxVersion, this.comboBoxRequestMethod, this.textBoxDescription, this.textBoxUserName, this.textBoxPassword };
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i].AutoSize = true;
				labels[i].Location = new Point(12, 15 + i * 28);
				labels[i].Text = texts[i];
				fields[i].Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				fields[i].Location = new Point(100, 12 + i * 28);
				fields[i].Size = new Size(272, 20);
				fields[i].TabIndex = i;
				this.Controls.Add(labels[i]);
				this.Controls.Add(fields[i]);
			}
			this.comboBoxServiceType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxRequestMethod.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxRequestMethod.Items.AddRange(new object[] { "GET", "POST" });
			this.textBoxPassword.UseSystemPasswordChar = true;
			this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOk.Location = new Point(216, 244);
			this.buttonOk.Size = new Size(75, 23);
			this.buttonOk.TabIndex = 8;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(297, 244);
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOk;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(384, 279);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Add Service";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
