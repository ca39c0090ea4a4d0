/*
 * Shows a small fixed dialog that names a service by its name and address and asks for its
 * credentials. The user name box starts with the service's current user name, and the password box
 * starts empty. OK, clicked or chosen with Enter, copies both boxes into the service object given
 * to the constructor, so the caller sees them through its own reference. Cancel or Escape writes
 * nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// Asks for the user name and password of a service; OK writes them to the service.
	/// </summary>
	public class FormCredentials : Form
	{
		private OGCServiceDescriptor service;
		private TextBox textBoxUserName = new TextBox();
		private TextBox textBoxPassword = new TextBox();

		public FormCredentials(OGCServiceDescriptor service)
		{
			this.service = service;
			Label labelService = new Label();
			labelService.AutoSize = true;
			labelService.Location = new Point(12, 12);
			labelService.Text = service.name + Environment.NewLine + service.address;
			Label labelUserName = new Label();
			labelUserName.AutoSize = true;
			labelUserName.Location = new Point(12, 55);
			labelUserName.Text = "User Name:";
			Label labelPassword = new Label();
			labelPassword.AutoSize = true;
			labelPassword.Location = new Point(12, 83);
			labelPassword.Text = "Password:";
			this.textBoxUserName.Location = new Point(100, 52);
			this.textBoxUserName.Size = new Size(200, 20);
			// Only the user name is filled in, so OK always replaces the stored password with what
			// was typed, which is an empty string if nothing was.
			this.textBoxUserName.Text = service.username;
			this.textBoxPassword.Location = new Point(100, 80);
			this.textBoxPassword.Size = new Size(200, 20);
			this.textBoxPassword.UseSystemPasswordChar = true;
			Button buttonOk = new Button();
			buttonOk.DialogResult = DialogResult.OK;
			buttonOk.Location = new Point(144, 115);
			buttonOk.Text = "OK";
			// The button's DialogResult closes a modal dialog; this handler is what stores the
			// values.
			buttonOk.Click += new EventHandler(this.buttonOk_Click);
			Button buttonCancel = new Button();
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new Point(225, 115);
			buttonCancel.Text = "Cancel";
			this.Controls.AddRange(new Control[] { labelService, labelUserName, this.textBoxUserName, labelPassword, this.textBoxPassword, buttonOk, buttonCancel });
			this.AcceptButton = buttonOk;
			this.CancelButton = buttonCancel;
			this.ClientSize = new Size(312, 150);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Service Credentials";
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			this.service.username = this.textBoxUserName.Text;
			this.service.password = this.textBoxPassword.Text;
		}
	}
}
