/*
 * Dialog that edits proxy settings: one of three proxy choices, an address, a local-address bypass
 * and optional user name and password. SetFromSettings copies a ProxySettings into the controls,
 * and GetSettings builds a new ProxySettings from them. Neither keeps the object, so settings go
 * in through one call and come out as a fresh copy through the other. The address and credentials
 * stay in their boxes whatever choice is made.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Gaia
{
    /// <summary>
    /// Proxy settings dialog: no proxy, the system proxy, or a proxy address, with optional
    /// authentication.
    /// </summary>
    public class FormProxySettings : Form
    {
        private RadioButton radioButtonNoProxy;
        private RadioButton radioButtonSystemProxy;
        private RadioButton radioButtonCustomProxy;
        private TextBox textBoxAddress;
        private CheckBox checkBoxBypassLocal;
        private CheckBox checkBoxAuthentication;
        private TextBox textBoxUsername;
        private TextBox textBoxPassword;
        private Button buttonOk;
        private Button buttonCancel;

        public FormProxySettings()
        {
            this.radioButtonNoProxy = new RadioButton();
            this.radioButtonSystemProxy = new RadioButton();
            this.radioButtonCustomProxy = new RadioButton();
            this.textBoxAddress = new TextBox();
            this.checkBoxBypassLocal = new CheckBox();
            this.checkBoxAuthentication = new CheckBox();
            this.textBoxUsername = new TextBox();
            this.textBoxPassword = new TextBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();

            this.radioButtonNoProxy.Text = "No proxy";
            this.radioButtonSystemProxy.Text = "Use the system proxy";
            this.radioButtonCustomProxy.Text = "Use this proxy address:";
            this.checkBoxBypassLocal.Text = "Bypass proxy for local addresses";
            this.checkBoxAuthentication.Text = "Proxy requires authentication (user name, password):";
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.buttonOk.Text = "OK";
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.DialogResult = DialogResult.Cancel;

            int y = 10;
            // Controls are stacked 26 pixels apart starting at y = 10. Text boxes are indented to
            // x 30 and narrowed to 300 so they sit under the option they belong to. Eight controls
            // leave y at 10 + 8·26 = 218, which puts the buttons at 224 and makes the client
            // height 258.
            foreach (Control c in new Control[] { this.radioButtonNoProxy, this.radioButtonSystemProxy, this.radioButtonCustomProxy,
                this.textBoxAddress, this.checkBoxBypassLocal, this.checkBoxAuthentication, this.textBoxUsername, this.textBoxPassword })
            {
                c.SetBounds(c is TextBox ? 30 : 10, y, c is TextBox ? 300 : 320, 22);
                this.Controls.Add(c);
                y += 26;
            }
            this.buttonOk.SetBounds(170, y + 6, 75, 25);
            this.buttonCancel.SetBounds(255, y + 6, 75, 25);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(340, y + 40);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Gaia - Proxy Settings";
        }

        public void SetFromSettings(ProxySettings settings)
        {
            // Two flags map onto three radio buttons: useProxy false selects No proxy, true with
            // useDefaultProxy selects the system proxy, and true without it selects the custom
            // address. The expressions are exclusive, so exactly one is checked. All three buttons
            // share the form as container, so checking one unchecks the others.
            this.radioButtonNoProxy.Checked = !settings.useProxy;
            this.radioButtonSystemProxy.Checked = settings.useProxy && settings.useDefaultProxy;
            this.radioButtonCustomProxy.Checked = settings.useProxy && !settings.useDefaultProxy;
            this.textBoxAddress.Text = settings.proxyAddress;
            this.checkBoxBypassLocal.Checked = settings.bypassProxyForLocalAddresses;
            this.checkBoxAuthentication.Checked = settings.useProxyAuthentication;
            this.textBoxUsername.Text = settings.authenticationUsername;
            this.textBoxPassword.Text = settings.authenticationPassword;
        }

        public ProxySettings GetSettings()
        {
            ProxySettings settings = new ProxySettings();
            // Inverse of SetFromSettings: the custom choice gives useProxy true and
            // useDefaultProxy false. If no radio button is checked, the same values come out.
            settings.useProxy = !this.radioButtonNoProxy.Checked;
            settings.useDefaultProxy = this.radioButtonSystemProxy.Checked;
            // Copied whatever choice is selected, so an address typed earlier survives switching
            // to No proxy and back.
            settings.proxyAddress = this.textBoxAddress.Text;
            settings.bypassProxyForLocalAddresses = this.checkBoxBypassLocal.Checked;
            settings.useProxyAuthentication = this.checkBoxAuthentication.Checked;
            settings.authenticationUsername = this.textBoxUsername.Text;
            settings.authenticationPassword = this.textBoxPassword.Text;
            return settings;
        }
    }
}
