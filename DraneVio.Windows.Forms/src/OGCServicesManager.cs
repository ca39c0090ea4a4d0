/*
 * Keeps an editable list of OGC service entries (WMS, WCS, WFS, CSW, WMTS) in a grouped ListView,
 * with dialogs to add, edit and remove entries, a quick search, and load and save to an XML file
 * whose passwords are protected per Windows user. Each ListViewItem's Tag holds its
 * OGCServiceDescriptor, and _Items is the master list, while the ListView shows only entries whose
 * type is not hidden. Every add path, including file loading, goes through the private
 * AddItem(descriptor, selected), which rejects duplicates, fills the row with SetItem and applies
 * the hide flags. SaveToFile walks _Items rather than the visible rows. The Hide* flags and
 * PreserveHiddenItems take effect only when items are added, so set them before LoadFromFile or
 * any AddItem.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

using DraneVio.Content.OGC;
using DraneVio.Content.OGC.Capabilities;

using System.Xml;

#endregion

namespace DraneVio.Windows.Forms {
    /// <summary>
    /// User control for the service list. Callers read the chosen entry through SelectedService and
    /// react to SelectedServiceChanged and ServicesListChanged.
    /// </summary>
    [ToolboxBitmap(typeof(OGCServicesManager), "Resources.OGCServicesManager.bmp")]
    public class OGCServicesManager : UserControl {
        /// <summary>
        /// Master list of rows, including rows kept for hidden service types when
        /// preserveHiddenItems is set. Duplicate checks, IsServiceInList and SaveToFile use this
        /// list, so entries that are not displayed still count and still get saved.
        /// </summary>
        private List<ListViewItem> _Items = new List<ListViewItem>();
        private bool showListViewSettings = true;
        private bool showQuickSearch = true;
        /// <summary>
        /// Applied only to matches in the description. Quick search matches name and address with a
        /// fixed invariant, case-insensitive comparison.
        /// </summary>
        private StringComparison quickSearchComparison = StringComparison.InvariantCultureIgnoreCase;
        /// <summary>
        /// Fore color of the Type cell for entries that need authentication, applied in SetItem.
        /// Rows already built keep their old color until SetItem runs for them again.
        /// </summary>
        private Color securedServicesColor = Color.Red;
        private bool hideWMS = false;
        private bool hideWCS = false;
        private bool hideWFS = false;
        private bool hideCSW = false;
        /// <summary>
        /// When true, entries of a hidden type stay in _Items, so a load followed by a save writes
        /// them back. When false, they are dropped when added.
        /// </summary>
        private bool preserveHiddenItems = true;
        private bool hideWMTS = false;
        /// <summary>
        /// Sixteen texts by index: 0-3 are the column headers, 4 the quick search label and 5 the
        /// groups check box. Entries 6-13 go to the add-service dialog's labels and buttons, and
        /// 14-15 to the Edit and Remove menu items. The Labels setter requires an array of this
        /// same length.
        /// </summary>
        private string[] labels = { "Service Name", "Type", "Version", "Address", "Quick Search", "Groups", "Name:", "URL:", "Version:", "Service Type:", "User Name:", "Password:", "OK", "Cancel", "Edit", "Remove" };

        /// <summary>
        /// Fills the view selector with every View enum value and then syncs both settings controls
        /// with the ListView. Setting SelectedItem fires comboBoxListView_SelectedIndexChanged,
        /// which writes back the same view.
        /// </summary>
        public OGCServicesManager() {
            this.InitializeComponent();
            foreach (object item in Enum.GetValues(typeof(View))) {
                this.comboBoxListView.Items.Add(item);
            }
            this.comboBoxListView.SelectedItem = this.listViewServices.View;
            this.checkBoxShowGroups.Checked = this.listViewServices.ShowGroups;
        }

        /// <summary>
        /// The combo holds boxed View values from the constructor, so the cast back to View always
        /// matches.
        /// </summary>
        private void comboBoxListView_SelectedIndexChanged(object sender, EventArgs e) {
            this.listViewServices.View = (View)this.comboBoxListView.SelectedItem;
        }

        private void checkBoxShowGroups_CheckedChanged(object sender, EventArgs e) {
            this.listViewServices.ShowGroups = this.checkBoxShowGroups.Checked;
        }

        [System.ComponentModel.Browsable(false)]
        public ListView ListViewControl { get { return this.listViewServices; } }

        [System.ComponentModel.Browsable(false)]
        public Button ButtonAddService { get { return this.buttonAddService; } }

        [System.ComponentModel.Browsable(false)]
        public System.Windows.Forms.CheckBox CheckBoxShowGroup { get { return this.checkBoxShowGroups; } }

        /// <summary>
        /// Passes straight through to the ListView. The combo box is not updated, so it can show a
        /// stale view after this is set from code.
        /// </summary>
        [System.ComponentModel.DefaultValue(View.Details)]
        [System.ComponentModel.Description("Sets how items are displayed in the control's list.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public View ListViewType { get { return this.listViewServices.View; } set { this.listViewServices.View = value; } }

        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Sets a value indicating whether items in the list are displayed in groups.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public bool ShowGroups {
            get {
                return this.listViewServices.ShowGroups;
            }
            // Setting false also hides the check box, so the user cannot turn groups back on.
            // Setting true shows it again.
            set {
                this.listViewServices.ShowGroups = value;
                this.checkBoxShowGroups.Checked = value;
                this.checkBoxShowGroups.Visible = value;
            }
        }

        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Sets a value indicating whether the controls for selecting the view settings of the list are shown.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public bool ShowListViewSettings { get { return this.showListViewSettings; } set { this.showListViewSettings = value; this.panelListViewSettings.Visible = this.showListViewSettings; } }

        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Sets a value indicating whether to show or hide the bottom panel of the control.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public bool ShowBottomPanel {
            get {
                return this.panelBottom.Visible;
            }

            set {
                this.panelBottom.Visible = value;
            }
        }

        /// <summary>
        /// Read by contextMenuStripListItems_Opening, which cancels the menu when this is true.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Sets a value indicating whether the context menu will open for items in the list-view.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public bool DisableContextMenu { get; set; }

        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Sets a value indicating whether the quick search tool is shown.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public bool ShowQuickSearch { get { return this.showQuickSearch; } set { this.showQuickSearch = value; this.panelQuickSearch.Visible = this.showQuickSearch; } }

        [System.ComponentModel.DefaultValue(StringComparison.InvariantCultureIgnoreCase)]
        [System.ComponentModel.Description("Sets the method quick search uses for finding sub strings in the services.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public StringComparison QuickSearchComparison { get { return this.quickSearchComparison; } set { this.quickSearchComparison = value; } }

        [System.ComponentModel.Description("Sets a color to paint the service type text item in the list.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public Color SecuredServicesColor { get { return this.securedServicesColor; } set { this.securedServicesColor = value; } }

        /// <summary>
        /// Builds a new SourceOGCCapabilities from the first selected row on each read, or returns
        /// null when nothing is selected. The Uri constructor throws if the stored address is not
        /// an absolute URI.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public SourceOGCCapabilities SelectedService {
            get {
                if (this.listViewServices.SelectedItems.Count <= 0)
                    return null;

                ListViewItem selectedItem = this.listViewServices.SelectedItems[0];
                OGCServiceDescriptor item = selectedItem.Tag as OGCServiceDescriptor;
                SourceOGCCapabilities source = new SourceOGCCapabilities();
                source.Address = new Uri(item.address);
                source.Info.Name = item.name;
                source.Info.Comments = item.description;
                source.ServiceType = item.serviceType;
                source.Version = item.version;
                source.RequestMethod = item.requestMethod;
                // Credentials are attached only when a user name exists. An entry with a password
                // but no user name gets none.
                if (!String.IsNullOrEmpty(item.username)) {
                    source.Credentials = new System.Net.NetworkCredential(item.username, item.password);
                }
                // Side effect on the stored descriptor: once it has a user name, it is marked as
                // needing authentication. This changes its Type color on the next SetItem and
                // makes SaveToFile write an Authorization element.
                item.authenticationNeeded = item.authenticationNeeded || !String.IsNullOrEmpty(item.username);
                return source;
            }
        }

        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Sets a value indicating whether items filtered out during load from file are preserved when saving the list.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public bool PreserveHiddenItems {
            get { return this.preserveHiddenItems; }
            set { this.preserveHiddenItems = value; }
        }

        /// <summary>
        /// The Hide* setters only store the flag. Items already in the list are not refiltered, and
        /// the flags are used by IsHiddenServiceType on later adds and passed to the edit dialog.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Sets a value indicating whether Web Mapping Services (WMS) are shown by the control.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public bool HideWMS { get { return this.hideWMS; } set { this.hideWMS = value; } }

        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Sets a value indicating whether Web Coverage Services (WCS) are shown by the control.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public bool HideWCS { get { return this.hideWCS; } set { this.hideWCS = value; } }

        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Sets a value indicating whether Web Feature Services (WFS) are shown by the control.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public bool HideWFS { get { return this.hideWFS; } set { this.hideWFS = value; } }

        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Sets a value indicating whether Catalog Services for the Web (CS-W) are shown by the control.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public bool HideCSW { get { return this.hideCSW; } set { this.hideCSW = value; } }

        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Sets a value indicating whether Web Map Tiling Services (WMTS) are shown by the control.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public bool HideWMTS { get { return this.hideWMTS; } set { this.hideWMTS = value; } }

        [System.ComponentModel.Description("Sets a list of labels used in the control.")]
        [System.ComponentModel.Category("(DraneVio)")]
        public string[] Labels {
            get { return this.labels; }
            // Rejects an array of a different length before anything changes, so a bad value
            // leaves the old texts in place. Only entries 0-5, 14 and 15 are pushed to controls
            // here, while 6-13 are read when the add dialog opens.
            set {
                if (value.Length != this.labels.Length) {
                    throw new ArgumentException("Array length must be " + this.labels.Length);
                }
                this.labels = value;
                this.columnHeaderName.Text = this.labels[0];
                this.columnHeaderType.Text = this.labels[1];
                this.columnHeaderVersion.Text = this.labels[2];
                this.columnHeaderUrl.Text = this.labels[3];
                this.labelQuickSearch.Text = this.labels[4];
                this.checkBoxShowGroups.Text = this.labels[5];
                this.editToolStripMenuItem.Text = this.labels[14];
                this.removeToolStripMenuItem.Text = this.labels[15];
            }
        }

        /// <summary>
        /// Opens the service dialog with the current hide flags and labels 6-13.
        /// ServicesListChanged is raised only when the dialog returns OK with an item and AddItem
        /// reports that the item is now shown.
        /// </summary>
        private void buttonAddService_Click(object sender, EventArgs e) {
            FormEditService form = new FormEditService(this.hideWMS, this.hideWCS, this.hideWFS, this.hideCSW, this.hideWMTS);
            form.labelName.Text = this.labels[6];
            form.labelURL.Text = this.labels[7];
            form.labelVersion.Text = this.labels[8];
            form.labelServiceType.Text = this.labels[9];
            form.labelUserName.Text = this.labels[10];
            form.labelPassword.Text = this.labels[11];
            form.buttonOk.Text = this.labels[12];
            form.buttonCancel.Text = this.labels[13];
            if (form.ShowDialog() == DialogResult.OK && form.Item != null && this.AddItem(form.Item)) {
                this.OnServicesListChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Core add path. A duplicate returns false, selecting the existing row when selected is
        /// true. A hidden type is built but only kept in _Items (if preserved), and it also returns
        /// false. Otherwise the row is added to both lists, scrolled into view and selected or not.
        /// True therefore means "new and displayed".
        /// </summary>
        private bool AddItem(OGCServiceDescriptor item, bool selected) {
            if (this.IsItemInList(item, selected)) {
                return false;
            }

            ListViewItem lvi = new ListViewItem();
            // The row is filled before the hidden check so that a preserved hidden row still
            // carries its descriptor in Tag, which SaveToFile needs.
            this.SetItem(lvi, item);

            if (this.IsHiddenServiceType(item)) {
                if (this.preserveHiddenItems) {
                    this._Items.Add(lvi);
                }
                return false;
            }

            this._Items.Add(lvi);
            this.listViewServices.Items.Add(lvi);
            // Update makes the ListView process the new row so its Index is valid for
            // EnsureVisible.
            this.listViewServices.Update();
            this.listViewServices.EnsureVisible(lvi.Index);
            lvi.Selected = selected;
            return true;
        }

        /// <summary>
        /// User-facing adds select the new row. LoadFromFile calls the two-argument form with false
        /// so loading does not move the selection.
        /// </summary>
        private bool AddItem(OGCServiceDescriptor item) {
            return this.AddItem(item, true);
        }

        /// <summary>
        /// Converts a capabilities source into a descriptor. Anything other than a
        /// NetworkCredential leaves the user name and password as empty strings, so
        /// authenticationNeeded ends up false.
        /// </summary>
        public bool AddItem(SourceOGCCapabilities source) {
            OGCServiceDescriptor item = new OGCServiceDescriptor();
            item.name = source.Info.Name;
            item.address = source.Address.AbsoluteUri;
            item.serviceType = source.ServiceType;
            // "GET" is stored as null so SaveToFile writes no Method element for it. Any other
            // value, such as "POST", is kept and written.
            if (source.RequestMethod != "GET") {
                item.requestMethod = source.RequestMethod;
            } else {
                item.requestMethod = null;
            }
            item.version = source.Version;
            item.description = source.Info.Comments;
            if (source.Credentials is System.Net.NetworkCredential) {
                item.username = ((System.Net.NetworkCredential)source.Credentials).UserName;
                item.password = ((System.Net.NetworkCredential)source.Credentials).Password;
            } else {
                item.username = "";
                item.password = "";
            }
            item.authenticationNeeded = !String.IsNullOrEmpty(item.username);
            return this.AddItem(item);
        }

        /// <summary>
        /// Authentication is flagged from the user name alone. A null or empty user name with a
        /// password still counts as an unauthenticated entry.
        /// </summary>
        public bool AddItem(string name, string address, OGCServiceTypes serviceType, string version, string description, string username, string password) {
            OGCServiceDescriptor item = new OGCServiceDescriptor();
            item.name = name;
            item.address = address;
            item.serviceType = serviceType;
            item.version = version;
            item.description = description;
            item.username = username;
            item.password = password;
            item.authenticationNeeded = !String.IsNullOrEmpty(username);
            return this.AddItem(item);
        }

        public bool AddItem(string name, string address, OGCServiceTypes serviceType, string version, string description) {
            return this.AddItem(name, address, serviceType, version, description, null, null);
        }

        /// <summary>
        /// Rebuilds a row from a descriptor. It is also called by the edit handler on an existing
        /// row, which is why the sub-items are cleared first. Cells follow the column order Name,
        /// Type, Version, Address.
        /// </summary>
        private void SetItem(ListViewItem lvi, OGCServiceDescriptor item) {
            // Needed so the Type cell can have its own fore color instead of the row's style.
            lvi.UseItemStyleForSubItems = false;
            lvi.SubItems.Clear();
            lvi.Text = item.name;
            lvi.ToolTipText = item.description;
            // The enum name upper-cased, e.g. WMTS shows as "WMTS".
            ListViewItem.ListViewSubItem lviSub = lvi.SubItems.Add(item.serviceType.ToString().ToUpper());
            if (item.authenticationNeeded) {
                lviSub.ForeColor = this.securedServicesColor;
            } else {
                lviSub.ForeColor = Color.Black;
            }
            lvi.SubItems.Add(item.version);
            lvi.SubItems.Add(item.address);
            // Image indices 1-5 line up with both the image list keys and the group order set in
            // InitializeComponent, where index 0 is "(none)". For example, WFS gets image 3, the
            // WFS icon, and Groups[3], "Web Feature Services".
            switch (item.serviceType) {
                case OGCServiceTypes.WMS:
                lvi.ImageIndex = 1;
                break;
                case OGCServiceTypes.WCS:
                lvi.ImageIndex = 2;
                break;
                case OGCServiceTypes.WFS:
                lvi.ImageIndex = 3;
                break;
                case OGCServiceTypes.CSW:
                lvi.ImageIndex = 4;
                break;
                case OGCServiceTypes.WMTS:
                lvi.ImageIndex = 5;
                break;
            }
            lvi.Group = this.listViewServices.Groups[lvi.ImageIndex];
            lvi.Tag = item;
        }

        /// <summary>
        /// Scans the master list using OGCServiceDescriptor's == operator, so what counts as a
        /// duplicate depends on that type. With select set, the found row is also selected and
        /// scrolled to.
        /// </summary>
        private bool IsItemInList(OGCServiceDescriptor item, bool select) {
            foreach (ListViewItem lvi in this._Items) {
                if (item == lvi.Tag as OGCServiceDescriptor) {
                    if (select) {
                        lvi.Selected = true;
                        this.listViewServices.EnsureVisible(lvi.Index);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps each known type to its hide flag. Any other enum value counts as hidden, so such
        /// entries never reach the ListView and live only in _Items when preserved.
        /// </summary>
        private bool IsHiddenServiceType(OGCServiceDescriptor item) {
            switch (item.serviceType) {
                case OGCServiceTypes.WMS:
                if (hideWMS)
                    return true;
                return false;
                case OGCServiceTypes.WCS:
                if (hideWCS)
                    return true;
                return false;
                case OGCServiceTypes.WFS:
                if (hideWFS)
                    return true;
                return false;
                case OGCServiceTypes.CSW:
                if (hideCSW)
                    return true;
                return false;
                case OGCServiceTypes.WMTS:
                if (hideWMTS)
                    return true;
                return false;
                default:
                return true;
            }
        }

        [System.ComponentModel.Category("(DraneVio)")]
        public event EventHandler SelectedServiceChanged;

        /// <summary>
        /// Raised on selection change, double click and after an edit, so handlers can run several
        /// times for one user action.
        /// </summary>
        protected virtual void OnSelectedServiceChanged(EventArgs e) {
            if (this.SelectedServiceChanged != null)
                this.SelectedServiceChanged(this, e);
        }

        [System.ComponentModel.Category("(DraneVio)")]
        public event EventHandler ServicesListChanged;

        protected virtual void OnServicesListChanged(EventArgs e) {
            if (this.ServicesListChanged != null)
                this.ServicesListChanged(this, e);
        }

        /// <summary>
        /// Cancelling Opening stops the menu from showing, so Edit and Remove only run with a
        /// selected row unless the menu is disabled.
        /// </summary>
        private void contextMenuStripListItems_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
            if (this.listViewServices.SelectedItems.Count <= 0 || this.DisableContextMenu)
                e.Cancel = true;
        }

        /// <summary>
        /// Uses sub-items 1-3 (type, version, address) as built by SetItem for the confirmation
        /// text. On Yes, the row leaves both lists before ServicesListChanged is raised.
        /// </summary>
        private void removeToolStripMenuItem_Click(object sender, EventArgs e) {
            if (this.listViewServices.SelectedItems.Count <= 0)
                return;

            ListViewItem selectedItem = this.listViewServices.SelectedItems[0];

            string message = "Are you sure you want to remove the following service from the list?"
                + Environment.NewLine + selectedItem.Text
                + Environment.NewLine + selectedItem.SubItems[1].Text + " version " + selectedItem.SubItems[2].Text
                + Environment.NewLine + selectedItem.SubItems[3].Text
                + Environment.NewLine;

            if (MessageBox.Show(message, "Verify remove service from list", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                == DialogResult.Yes) {
                this._Items.Remove(selectedItem);
                this.listViewServices.Items.Remove(selectedItem);
                this.OnServicesListChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The dialog receives the stored descriptor itself. After OK, the row is rebuilt from
        /// form.Item and both change events fire, list first and then selection.
        /// </summary>
        private void editToolStripMenuItem_Click(object sender, EventArgs e) {
            if (this.listViewServices.SelectedItems.Count <= 0)
                return;

            ListViewItem selectedItem = this.listViewServices.SelectedItems[0];

            FormEditService form = new FormEditService(this.hideWMS, this.hideWCS, this.hideWFS, this.hideCSW, this.hideWMTS);
            form.Text = "Edit Service Information";
            form.Item = selectedItem.Tag as OGCServiceDescriptor;
            if (form.ShowDialog() == DialogResult.OK && form.Item != null) {
                this.SetItem(selectedItem, form.Item);
                this.OnServicesListChanged(EventArgs.Empty);
                this.OnSelectedServiceChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Walks only displayed rows and selects the first whose name, address or description
        /// contains the text, then stops. Since MultiSelect is off, this replaces the previous
        /// selection. No match leaves the selection as it was. An empty box matches the first row,
        /// because IndexOf of "" returns 0.
        /// </summary>
        private void textBoxQuickSearch_TextChanged(object sender, EventArgs e) {
            foreach (ListViewItem lvi in this.listViewServices.Items) {
                OGCServiceDescriptor item = lvi.Tag as OGCServiceDescriptor;
                if ((item.name != null && item.name.IndexOf(this.textBoxQuickSearch.Text, StringComparison.InvariantCultureIgnoreCase) >= 0)
                    || item.address.IndexOf(this.textBoxQuickSearch.Text, StringComparison.InvariantCultureIgnoreCase) >= 0
                    || (item.description != null && item.description.IndexOf(this.textBoxQuickSearch.Text, this.quickSearchComparison) >= 0)) {
                    lvi.Selected = true;
                    this.listViewServices.EnsureVisible(lvi.Index);
                    break;
                }
            }
        }

        /// <summary>
        /// Every selection change is forwarded, including the deselect that precedes a new
        /// selection.
        /// </summary>
        private void listViewServices_SelectedIndexChanged(object sender, EventArgs e) {
            this.OnSelectedServiceChanged(e);
        }

        private void listViewServices_DoubleClick(object sender, EventArgs e) {
            this.OnSelectedServiceChanged(e);
        }

        /// <summary>
        /// Returns true when nothing is selected or the entry needs no authentication. If the user
        /// name or password is missing, FormCredentials is shown for the descriptor. The result is
        /// checked again afterwards, so true means both values are now present.
        /// </summary>
        public bool VerifyAuthentication() {
            if (this.listViewServices.SelectedItems.Count <= 0)
                return true;

            ListViewItem selectedItem = this.listViewServices.SelectedItems[0];
            OGCServiceDescriptor item = selectedItem.Tag as OGCServiceDescriptor;

            if (!item.authenticationNeeded)
                return true;

            if (String.IsNullOrEmpty(item.username) || String.IsNullOrEmpty(item.password)) {
                FormCredentials form = new FormCredentials(item);
                form.ShowDialog();
            }
            return !(String.IsNullOrEmpty(item.username) || String.IsNullOrEmpty(item.password));
        }

        /// <summary>
        /// Drops only the password of an authenticated selected entry and keeps the user name. The
        /// next VerifyAuthentication call will therefore show the credentials dialog again.
        /// </summary>
        public void ClearSelectedItemPassword() {
            if (this.listViewServices.SelectedItems.Count <= 0)
                return;

            ListViewItem selectedItem = this.listViewServices.SelectedItems[0];
            OGCServiceDescriptor item = selectedItem.Tag as OGCServiceDescriptor;

            if (!item.authenticationNeeded)
                return;

            item.password = null;
        }

        public void SaveToFile(string filename) {
            this.SaveToFile(filename, true);
        }

        /// <summary>
        /// Writes one Server element per entry in _Items, including preserved hidden ones. With
        /// authenticationSave false, credentials are not written; an AlwaysRequest="true" marker is
        /// written instead, which LoadFromFile reads as "ask for credentials". Any failure is
        /// rethrown as a DraneVioException with the original as inner exception.
        /// </summary>
        public void SaveToFile(string filename, bool authenticationSave) {
            try {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("ServersList");
                doc.AppendChild(root);
                foreach (ListViewItem lvi in this._Items) {
                    XmlElement elementServer = doc.CreateElement("Server");
                    root.AppendChild(elementServer);
                    OGCServiceDescriptor item = lvi.Tag as OGCServiceDescriptor;

                    XmlElement element = doc.CreateElement("Name");
                    element.InnerText = item.name;
                    elementServer.AppendChild(element);

                    // The service type becomes the element name with the version as an attribute,
                    // e.g. <WMS Version="1.3.0"/>, matching the names LoadFromFile checks.
                    element = doc.CreateElement(item.serviceType.ToString());
                    XmlAttribute xAttribute = doc.CreateAttribute("Version");
                    xAttribute.Value = item.version;
                    element.Attributes.Append(xAttribute);
                    elementServer.AppendChild(element);

                    element = doc.CreateElement("Url");
                    element.InnerText = item.address;
                    elementServer.AppendChild(element);

                    if (item.requestMethod != null) {
                        element = doc.CreateElement("Method");
                        element.InnerText = item.requestMethod;
                        elementServer.AppendChild(element);
                    }

                    element = doc.CreateElement("Description");
                    element.InnerText = item.description;
                    elementServer.AppendChild(element);

                    // Written when either the flag or a user name is set, so an entry with a user
                    // name keeps its Authorization element even when its flag is false.
                    if (item.authenticationNeeded || !String.IsNullOrEmpty(item.username)) {
                        element = doc.CreateElement("Authorization");
                        if (authenticationSave) {
                            xAttribute = doc.CreateAttribute("UserName");
                            xAttribute.Value = item.username;
                            element.Attributes.Append(xAttribute);
                            xAttribute = doc.CreateAttribute("Password");
                            // Non-empty passwords are protected with DPAPI under the current
                            // Windows user and stored as base64. Only the same user on that
                            // machine can unprotect them, and UnprotectPassword falls back to the
                            // raw text otherwise. Empty or null passwords are written as they are.
                            xAttribute.Value = String.IsNullOrEmpty(item.password) ? item.password
                                : Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(item.password), null, DataProtectionScope.CurrentUser));
                            element.Attributes.Append(xAttribute);
                        } else {
                            xAttribute = doc.CreateAttribute("AlwaysRequest");
                            xAttribute.Value = "true";
                            element.Attributes.Append(xAttribute);
                        }
                        elementServer.AppendChild(element);
                    }
                }
                doc.Save(filename);
            }
            catch (Exception ex) {
                throw new DraneVioException("Error while saving services file", ex);
            }
        }

        /// <summary>
        /// Without append, both lists are cleared before the file is read, so a load that throws
        /// leaves the list empty or only partly filled. Rows are added with BeginUpdate/EndUpdate
        /// around them, and EndUpdate runs in finally even when parsing fails.
        /// </summary>
        public void LoadFromFile(string filename, bool append) {
            if (!append) {
                this._Items.Clear();
                this.listViewServices.Items.Clear();
            }
            this.listViewServices.BeginUpdate();
            try {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                doc.XmlResolver = null;
                doc.Load(filename);
                XmlNodeList xnl;
                XmlNodeList xnlTemp;
                XmlElement xeRoot = doc.DocumentElement;
                // Takes Server children of the root element whatever the root is named.
                xnl = xeRoot.SelectNodes("/*/Server");
                foreach (XmlNode xn in xnl) {
                    OGCServiceDescriptor item = new OGCServiceDescriptor();
                    // Child elements are matched by name in any order. If a Server has more than
                    // one service-type element, the last one read sets the type and version.
                    xnlTemp = xn.SelectNodes("*");
                    foreach (XmlNode xnTemp in xnlTemp) {
                        if (xnTemp.Name == "WMS") {
                            item.serviceType = OGCServiceTypes.WMS;
                            XmlNode xnVer = xnTemp.Attributes.GetNamedItem("Version");
                            if (xnVer == null) {
                                // Version defaults when the attribute is missing: 1.1.1 for WMS,
                                // 2.0.0 for CSW, and 1.0.0 for WMTS, WFS and WCS.
                                item.version = "1.1.1";
                            } else {
                                item.version = xnVer.Value;
                            }
                        } else if (xnTemp.Name == "WMTS") {
                            item.serviceType = OGCServiceTypes.WMTS;
                            XmlNode xnVer = xnTemp.Attributes.GetNamedItem("Version");
                            if (xnVer == null) {
                                item.version = "1.0.0";
                            } else {
                                item.version = xnVer.Value;
                            }
                        } else if (xnTemp.Name == "WFS") {
                            item.serviceType = OGCServiceTypes.WFS;
                            XmlNode xnVer = xnTemp.Attributes.GetNamedItem("Version");
                            if (xnVer == null) {
                                item.version = "1.0.0";
                            } else {
                                item.version = xnVer.Value;
                            }
                        } else if (xnTemp.Name == "WCS") {
                            item.serviceType = OGCServiceTypes.WCS;
                            XmlNode xnVer = xnTemp.Attributes.GetNamedItem("Version");
                            if (xnVer == null) {
                                item.version = "1.0.0";
                            } else {
                                item.version = xnVer.Value;
                            }
                        } else if (xnTemp.Name == "CSW") {
                            item.serviceType = OGCServiceTypes.CSW;
                            XmlNode xnVer = xnTemp.Attributes.GetNamedItem("Version");
                            if (xnVer == null) {
                                item.version = "2.0.0";
                            } else {
                                item.version = xnVer.Value;
                            }
                        } else if (xnTemp.Name == "Name") {
                            item.name = xnTemp.InnerText;
                        } else if (xnTemp.Name == "Url") {
                            item.address = xnTemp.InnerText;
                        } else if (xnTemp.Name == "Method") {
                            item.requestMethod = xnTemp.InnerText;
                        } else if (xnTemp.Name == "Description") {
                            item.description = xnTemp.InnerText;
                        } else if (xnTemp.Name == "Authorization") {
                            // AlwaysRequest is matched case-insensitively and takes precedence
                            // over any stored credentials. Otherwise both UserName and Password
                            // must be present for the entry to be marked as authenticated; with
                            // only one of them, the element is ignored.
                            XmlNode xnAlwaysRequest = xnTemp.Attributes.GetNamedItem("AlwaysRequest");
                            if (xnAlwaysRequest != null && xnAlwaysRequest.Value.ToLower() == "true") {
                                item.authenticationNeeded = true;
                            } else {
                                XmlNode xnUser = xnTemp.Attributes.GetNamedItem("UserName");
                                XmlNode xnPass = xnTemp.Attributes.GetNamedItem("Password");
                                if (xnUser != null && xnPass != null) {
                                    item.username = xnUser.Value;
                                    item.password = UnprotectPassword(xnPass.Value);
                                    item.authenticationNeeded = true;
                                }
                            }
                        }
                    }
                    // Goes through the normal add path, so duplicates are skipped and hidden types
                    // follow PreserveHiddenItems. Load does not raise ServicesListChanged.
                    this.AddItem(item, false);
                }
            }
            catch (Exception ex) {
                throw new DraneVioException("Error while reading and parsing services file", ex);
            }
            finally {
                this.listViewServices.EndUpdate();
            }
        }

        // A password is saved protected for the current user; one that does not unprotect is the
        // plain text that lists saved before hold.
        private static string UnprotectPassword(string saved) {
            try {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(saved), null, DataProtectionScope.CurrentUser));
            }
            catch (FormatException) {
                return saved;
            }
            catch (CryptographicException) {
                return saved;
            }
        }

        /// <summary>
        /// Builds a descriptor the same way AddItem(SourceOGCCapabilities) does, except the request
        /// method is left unset and authenticationNeeded comes from CredentialsUsed. It then
        /// compares that descriptor against _Items with ==, so hidden preserved entries also count.
        /// </summary>
        public bool IsServiceInList(SourceOGCCapabilities source) {
            OGCServiceDescriptor source2 = new OGCServiceDescriptor();
            source2.name = source.Info.Name;
            source2.address = source.Address.AbsoluteUri;
            source2.serviceType = source.ServiceType;
            source2.version = source.Version;
            source2.description = source.Info.Comments;
            if (source.Credentials is System.Net.NetworkCredential) {
                source2.username = ((System.Net.NetworkCredential)source.Credentials).UserName;
                source2.password = ((System.Net.NetworkCredential)source.Credentials).Password;
            } else {
                source2.username = "";
                source2.password = "";
            }
            source2.authenticationNeeded = source.CredentialsUsed;
            foreach (ListViewItem lvi in this._Items) {
                OGCServiceDescriptor target = lvi.Tag as OGCServiceDescriptor;
                if (source2 == target) {
                    return true;
                }
            }
            return false;
        }

        #region Component Designer generated code

        /// <summary>
        /// Owns the components created with it (image lists, tool tip, context menu), which Dispose
        /// releases.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Button buttonAddService;
        private ToolTip toolTip1;
        /// <summary>
        /// Shows only entries of non-hidden types. Its six groups, in order (none), WMS, WCS, WFS,
        /// CSW, WMTS, are indexed by SetItem through ImageIndex.
        /// </summary>
        private ListView listViewServices;
        private ColumnHeader columnHeaderType;
        private ColumnHeader columnHeaderName;
        private ColumnHeader columnHeaderVersion;
        private ColumnHeader columnHeaderUrl;
        private Panel panelListViewSettings;
        private System.Windows.Forms.CheckBox checkBoxShowGroups;
        private ComboBox comboBoxListView;
        private ImageList imageListServiceTypesSmall;
        private ImageList imageListServiceTypesBig;
        private ContextMenuStrip contextMenuStripListItems;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem removeToolStripMenuItem;
        private TextBox textBoxQuickSearch;
        private Label labelQuickSearch;
        private Panel panelQuickSearch;
        private Panel panelBottom;

        /// <summary>
        /// Disposes the owned components before the base control releases its child controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and groups. The group order and the image list key order set here
        /// must stay in step with the ImageIndex values chosen in SetItem.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OGCServicesManager));
            ListViewGroup listViewGroupNone = new ListViewGroup("(none)", HorizontalAlignment.Left);
            ListViewGroup listViewGroupWMS = new ListViewGroup("Web Mapping Services", HorizontalAlignment.Left);
            ListViewGroup listViewGroupWCS = new ListViewGroup("Web Coverage Services", HorizontalAlignment.Left);
            ListViewGroup listViewGroupWFS = new ListViewGroup("Web Feature Services", HorizontalAlignment.Left);
            ListViewGroup listViewGroupCSW = new ListViewGroup("Catalog Service for the Web", HorizontalAlignment.Left);
            ListViewGroup listViewGroupWMTS = new ListViewGroup("Web Map Tiling Services", HorizontalAlignment.Left);
            this.panelQuickSearch = new Panel();
            this.textBoxQuickSearch = new TextBox();
            this.labelQuickSearch = new Label();
            this.imageListServiceTypesSmall = new ImageList(this.components);
            this.toolTip1 = new ToolTip(this.components);
            this.checkBoxShowGroups = new System.Windows.Forms.CheckBox();
            this.buttonAddService = new Button();
            this.listViewServices = new ListView();
            this.columnHeaderName = new ColumnHeader();
            this.columnHeaderType = new ColumnHeader();
            this.columnHeaderVersion = new ColumnHeader();
            this.columnHeaderUrl = new ColumnHeader();
            this.contextMenuStripListItems = new ContextMenuStrip(this.components);
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.removeToolStripMenuItem = new ToolStripMenuItem();
            this.imageListServiceTypesBig = new ImageList(this.components);
            this.panelListViewSettings = new Panel();
            this.comboBoxListView = new ComboBox();
            this.panelBottom = new Panel();
            this.panelQuickSearch.SuspendLayout();
            this.contextMenuStripListItems.SuspendLayout();
            this.panelListViewSettings.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            //
            // panelQuickSearch
            //
            this.panelQuickSearch.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelQuickSearch.Controls.Add(this.textBoxQuickSearch);
            this.panelQuickSearch.Controls.Add(this.labelQuickSearch);
            this.panelQuickSearch.Location = new Point(73, 2);
            this.panelQuickSearch.Name = "panelQuickSearch";
            this.panelQuickSearch.Size = new Size(207, 32);
            this.panelQuickSearch.TabIndex = 12;
            //
            // textBoxQuickSearch
            //
            this.textBoxQuickSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxQuickSearch.Location = new Point(84, 5);
            this.textBoxQuickSearch.Name = "textBoxQuickSearch";
            this.textBoxQuickSearch.Size = new Size(120, 20);
            this.textBoxQuickSearch.TabIndex = 1;
            this.textBoxQuickSearch.TextChanged += new EventHandler(this.textBoxQuickSearch_TextChanged);
            //
            // labelQuickSearch
            //
            this.labelQuickSearch.AutoSize = true;
            this.labelQuickSearch.Location = new Point(3, 8);
            this.labelQuickSearch.Name = "labelQuickSearch";
            this.labelQuickSearch.Size = new Size(75, 13);
            this.labelQuickSearch.TabIndex = 0;
            this.labelQuickSearch.Text = "Quick Search:";
            //
            // imageListServiceTypesSmall
            //
            this.imageListServiceTypesSmall.ImageStream = (ImageListStreamer)resources.GetObject("imageListServiceTypesSmall.ImageStream");
            this.imageListServiceTypesSmall.TransparentColor = Color.White;
            this.imageListServiceTypesSmall.Images.SetKeyName(0, "ServerSmallALL.bmp");
            this.imageListServiceTypesSmall.Images.SetKeyName(1, "ServerSmallWMS.bmp");
            this.imageListServiceTypesSmall.Images.SetKeyName(2, "ServerSmallWCS.bmp");
            this.imageListServiceTypesSmall.Images.SetKeyName(3, "ServerSmallWFS.bmp");
            this.imageListServiceTypesSmall.Images.SetKeyName(4, "ServerSmallCSW.bmp");
            this.imageListServiceTypesSmall.Images.SetKeyName(5, "ServerSmallWMTS.bmp");
            //
            // checkBoxShowGroups
            //
            this.checkBoxShowGroups.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.checkBoxShowGroups.AutoSize = true;
            this.checkBoxShowGroups.Location = new Point(130, 7);
            this.checkBoxShowGroups.Name = "checkBoxShowGroups";
            this.checkBoxShowGroups.Size = new Size(60, 17);
            this.checkBoxShowGroups.TabIndex = 1;
            this.checkBoxShowGroups.Text = "Groups";
            this.toolTip1.SetToolTip(this.checkBoxShowGroups, "Show list in groups form");
            this.checkBoxShowGroups.UseVisualStyleBackColor = true;
            this.checkBoxShowGroups.CheckedChanged += new EventHandler(this.checkBoxShowGroups_CheckedChanged);
            //
            // buttonAddService
            //
            this.buttonAddService.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonAddService.BackgroundImage = Properties.Resources.button_Add_Server;
            this.buttonAddService.BackgroundImageLayout = ImageLayout.Center;
            this.buttonAddService.Location = new Point(3, 3);
            this.buttonAddService.Name = "buttonAddService";
            this.buttonAddService.Size = new Size(26, 26);
            this.buttonAddService.TabIndex = 1;
            this.toolTip1.SetToolTip(this.buttonAddService, "Add new service to the list");
            this.buttonAddService.UseVisualStyleBackColor = true;
            this.buttonAddService.Click += new EventHandler(this.buttonAddService_Click);
            //
            // listViewServices
            //
            this.listViewServices.Columns.AddRange(new ColumnHeader[] {
                this.columnHeaderName,
                this.columnHeaderType,
                this.columnHeaderVersion,
                this.columnHeaderUrl});
            this.listViewServices.ContextMenuStrip = this.contextMenuStripListItems;
            this.listViewServices.Dock = DockStyle.Fill;
            this.listViewServices.FullRowSelect = true;
            this.listViewServices.GridLines = true;
            listViewGroupNone.Header = "(none)";
            listViewGroupNone.Name = "listViewGroupNone";
            listViewGroupWMS.Header = "Web Mapping Services";
            listViewGroupWMS.Name = "listViewGroupWMS";
            listViewGroupWCS.Header = "Web Coverage Services";
            listViewGroupWCS.Name = "listViewGroupWCS";
            listViewGroupWFS.Header = "Web Feature Services";
            listViewGroupWFS.Name = "listViewGroupWFS";
            listViewGroupCSW.Header = "Catalog Service for the Web";
            listViewGroupCSW.Name = "listViewGroupCSW";
            listViewGroupWMTS.Header = "Web Map Tiling Services";
            listViewGroupWMTS.Name = "listViewGroupWMTS";
            this.listViewServices.Groups.AddRange(new ListViewGroup[] {
                listViewGroupNone,
                listViewGroupWMS,
                listViewGroupWCS,
                listViewGroupWFS,
                listViewGroupCSW,
                listViewGroupWMTS});
            this.listViewServices.HideSelection = false;
            this.listViewServices.LargeImageList = this.imageListServiceTypesBig;
            this.listViewServices.Location = new Point(0, 0);
            this.listViewServices.MultiSelect = false;
            this.listViewServices.Name = "listViewServices";
            this.listViewServices.ShowItemToolTips = true;
            this.listViewServices.Size = new Size(479, 160);
            this.listViewServices.SmallImageList = this.imageListServiceTypesSmall;
            this.listViewServices.TabIndex = 10;
            this.listViewServices.UseCompatibleStateImageBehavior = false;
            this.listViewServices.View = View.Details;
            this.listViewServices.SelectedIndexChanged += new EventHandler(this.listViewServices_SelectedIndexChanged);
            this.listViewServices.DoubleClick += new EventHandler(this.listViewServices_DoubleClick);
            //
            // columnHeaderName
            //
            this.columnHeaderName.Text = "Service Name";
            this.columnHeaderName.Width = 98;
            //
            // columnHeaderType
            //
            this.columnHeaderType.Text = "Type";
            this.columnHeaderType.Width = 56;
            //
            // columnHeaderVersion
            //
            this.columnHeaderVersion.Text = "Version";
            //
            // columnHeaderUrl
            //
            this.columnHeaderUrl.Text = "Address";
            this.columnHeaderUrl.Width = 249;
            //
            // contextMenuStripListItems
            //
            this.contextMenuStripListItems.Items.AddRange(new ToolStripItem[] {
                this.editToolStripMenuItem,
                this.toolStripSeparator1,
                this.removeToolStripMenuItem});
            this.contextMenuStripListItems.Name = "contextMenuStripListItems";
            this.contextMenuStripListItems.Size = new Size(118, 54);
            this.contextMenuStripListItems.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripListItems_Opening);
            //
            // editToolStripMenuItem
            //
            this.editToolStripMenuItem.Image = (Image)resources.GetObject("editToolStripMenuItem.Image");
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new Size(117, 22);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new EventHandler(this.editToolStripMenuItem_Click);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(114, 6);
            //
            // removeToolStripMenuItem
            //
            this.removeToolStripMenuItem.Image = (Image)resources.GetObject("removeToolStripMenuItem.Image");
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new Size(117, 22);
            this.removeToolStripMenuItem.Text = "Remove";
            this.removeToolStripMenuItem.Click += new EventHandler(this.removeToolStripMenuItem_Click);
            //
            // imageListServiceTypesBig
            //
            this.imageListServiceTypesBig.ImageStream = (ImageListStreamer)resources.GetObject("imageListServiceTypesBig.ImageStream");
            this.imageListServiceTypesBig.TransparentColor = Color.White;
            this.imageListServiceTypesBig.Images.SetKeyName(0, "ServerSmallALL.bmp");
            this.imageListServiceTypesBig.Images.SetKeyName(1, "ServerSmallWMS.bmp");
            this.imageListServiceTypesBig.Images.SetKeyName(2, "ServerSmallWCS.bmp");
            this.imageListServiceTypesBig.Images.SetKeyName(3, "ServerSmallWFS.bmp");
            this.imageListServiceTypesBig.Images.SetKeyName(4, "ServerSmallCSW.bmp");
            this.imageListServiceTypesBig.Images.SetKeyName(5, "ServerSmallWMTS.bmp");
            //
            // panelListViewSettings
            //
            this.panelListViewSettings.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.panelListViewSettings.Controls.Add(this.checkBoxShowGroups);
            this.panelListViewSettings.Controls.Add(this.comboBoxListView);
            this.panelListViewSettings.Location = new Point(283, 2);
            this.panelListViewSettings.Name = "panelListViewSettings";
            this.panelListViewSettings.Size = new Size(193, 32);
            this.panelListViewSettings.TabIndex = 11;
            //
            // comboBoxListView
            //
            this.comboBoxListView.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.comboBoxListView.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxListView.FormattingEnabled = true;
            this.comboBoxListView.Location = new Point(3, 5);
            this.comboBoxListView.Name = "comboBoxListView";
            this.comboBoxListView.Size = new Size(121, 21);
            this.comboBoxListView.TabIndex = 0;
            this.comboBoxListView.SelectedIndexChanged += new EventHandler(this.comboBoxListView_SelectedIndexChanged);
            //
            // panelBottom
            //
            this.panelBottom.Controls.Add(this.panelQuickSearch);
            this.panelBottom.Controls.Add(this.panelListViewSettings);
            this.panelBottom.Controls.Add(this.buttonAddService);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Location = new Point(0, 160);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(479, 37);
            this.panelBottom.TabIndex = 13;
            //
            // OGCServicesManager
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.listViewServices);
            this.Controls.Add(this.panelBottom);
            this.Name = "OGCServicesManager";
            this.Size = new Size(479, 197);
            this.panelQuickSearch.ResumeLayout(false);
            this.panelQuickSearch.PerformLayout();
            this.contextMenuStripListItems.ResumeLayout(false);
            this.panelListViewSettings.ResumeLayout(false);
            this.panelListViewSettings.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
