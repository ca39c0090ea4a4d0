/*
 * Tests the OGC services list control as a user drives it: adding, editing and removing services
 * through its dialogs, and loading and saving its list file. The first test hosts the control on a
 * shown form and answers each modal dialog from a Windows Forms timer, because the add button and
 * the context-menu clicks block in a modal loop until their dialog closes. The answer delegate is
 * a one-shot slot that the timer clears before calling it, so each handler can set the handler for
 * the dialog that follows. The file tests write a temporary XML servers list, load it with
 * LoadFromFile, and then check the list view or the rewritten file.
 */
using System.Windows.Forms;
using DraneVio.Content.OGC;
using DraneVio.Content.OGC.Capabilities;
using DraneVio.Windows.Forms;
using Xunit;

namespace DraneVio.Tests.Forms
{
    public class ServicesManagerTests
    {
        /// <summary>
        /// Handles one modal dialog; the timer uses it up, and a handler may set the next one
        /// before it returns.
        /// </summary>
        private delegate void Answer(Form dialog);

        [Fact]
        public void ManagerAddsEditsAndRemovesAServiceThroughItsDescriptor()
        {
            Form host = new Form();
            OGCServicesManager manager = new OGCServicesManager();
            host.Controls.Add(manager);
            // The final check expects three raises of ServicesListChanged, one each for the add,
            // the edit and the removal, so the cancelled add and the rejected duplicate must not
            // raise it.
            int changes = 0;
            manager.ServicesListChanged += delegate { changes++; };
            // The dialogs the manager opens are answered as a user would, once they are shown.
            Answer answer = null;
            // A Windows Forms timer ticks on the UI thread and keeps firing while a modal dialog's
            // message loop runs, which is how the blocking clicks below get their answers.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // The dialog on top is answered: a message box shown over the editor comes first.
                Form top = null;
                // The loop keeps the last modal form it meets in Application.OpenForms.
                foreach (Form form in Application.OpenForms)
                    if (form.Modal)
                        top = form;
                if (top != null && answer != null)
                {
                    // The slot is cleared before the call, so a later tick cannot answer the same
                    // dialog again while the handler's click is still running, and the handler is
                    // free to set the next answer.
                    Answer now = answer;
                    answer = null;
                    now(top);
                }
            };
            try
            {
                host.Show();
                timer.Start();
                // An empty address gets a message and keeps the editor open; cancelled, nothing is added.
                answer = delegate(Form dialog)
                {
                    // The next answer is set before the OK click, so the message box raised by the
                    // empty address is answered next. Closing it returns to the editor, which the
                    // third handler then cancels.
                    answer = delegate(Form message)
                    {
                        answer = delegate(Form editor) { editor.CancelButton.PerformClick(); };
                        message.Close();
                    };
                    // The OK click is queued with BeginInvoke, so it runs after this tick returns
                    // rather than inside it.
                    dialog.BeginInvoke(new MethodInvoker(dialog.AcceptButton.PerformClick));
                };
                manager.ButtonAddService.PerformClick();
                Assert.Empty(manager.ListViewControl.Items);

                answer = delegate(Form dialog)
                {
                    // The descriptor is given to the editor through its Item property instead of
                    // being typed into its fields.
                    OGCServiceDescriptor item = new OGCServiceDescriptor();
                    item.name = "Roads";
                    item.address = "http://127.0.0.1/ows";
                    item.serviceType = OGCServiceTypes.WFS;
                    item.version = "1.1.0";
                    item.username = "user";
                    ((FormEditService)dialog).Item = item;
                    dialog.AcceptButton.PerformClick();
                };
                manager.ButtonAddService.PerformClick();
                // SelectedService is read straight after the add, so the test relies on the added
                // entry being selected.
                SourceOGCCapabilities source = manager.SelectedService;
                Assert.Equal("Roads", source.Info.Name);
                Assert.Equal(OGCServiceTypes.WFS, source.ServiceType);
                // The username from the descriptor comes back as a NetworkCredential on the
                // source.
                Assert.Equal("user", ((System.Net.NetworkCredential)source.Credentials).UserName);
                // The same address, type and version is the same service, listed once.
                Assert.True(manager.IsServiceInList(source));
                // A different name does not make a new entry: AddItem returns false and nothing is
                // added.
                Assert.False(manager.AddItem("Roads again", "http://127.0.0.1/ows", OGCServiceTypes.WFS, "1.1.0", ""));

                answer = delegate(Form dialog)
                {
                    // The edit dialog's name box is found by the current name it holds, not by a
                    // field name.
                    foreach (Control control in dialog.Controls)
                        if (control is TextBox && control.Text == "Roads")
                            control.Text = "Main roads";
                    dialog.AcceptButton.PerformClick();
                };
                // Context menu item 0 opens the editor for the selected entry and item 2 removes
                // it, so these indexes depend on the order of the menu's items.
                manager.ListViewControl.ContextMenuStrip.Items[0].PerformClick();
                Assert.Equal("Main roads", manager.ListViewControl.Items[0].Text);
                Assert.Equal("Main roads", manager.SelectedService.Info.Name);

                // Setting DialogResult on a modal form closes it, so this answers the removal
                // confirmation with Yes.
                answer = delegate(Form dialog) { dialog.DialogResult = DialogResult.Yes; };
                manager.ListViewControl.ContextMenuStrip.Items[2].PerformClick();
                Assert.Empty(manager.ListViewControl.Items);
                Assert.Equal(3, changes);
            }
            finally
            {
                // The timer is disposed first, so no tick runs against the disposed host.
                timer.Dispose();
                host.Dispose();
            }
        }

        [Fact]
        public void EveryKindOfServiceInTheSavedListIsShown()
        {
            string file = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(file, "<ServersList><Server><Name>Map</Name><WMS Version='1.3.0'/><Url>http://127.0.0.1/wms</Url></Server>"
                + "<Server><Name>Tiles</Name><WMTS Version='1.0.0'/><Url>http://127.0.0.1/wmts</Url></Server></ServersList>");
            // The control is never hosted or shown here, so loading the file alone must fill the
            // list view with one row for each kind of service.
            using (OGCServicesManager manager = new OGCServicesManager())
            {
                manager.LoadFromFile(file, false);
                Assert.Equal(2, manager.ListViewControl.Items.Count);
            }
            System.IO.File.Delete(file);
        }

        [Fact]
        public void AServiceSavedWithItsPasswordLogsInWithItAgainButTheFileDoesNotShowIt()
        {
            string file = System.IO.Path.GetTempFileName();
            // a list saved with the password in plain text, as lists were before
            System.IO.File.WriteAllText(file, "<ServersList><Server><Name>Secured</Name><WMS Version='1.3.0'/><Url>http://127.0.0.1/wms</Url>"
                + "<Authorization UserName='alice' Password='s3cret'/></Server></ServersList>");
            using (Form host = new Form())
            {
                OGCServicesManager manager = new OGCServicesManager();
                host.Controls.Add(manager);
                host.Show();
                // The second pass loads the file that the first save wrote. The password must
                // therefore still log in after being saved in a form other than plain text, and
                // must stay out of the file both times.
                for (int i = 0; i < 2; i++)
                {
                    manager.LoadFromFile(file, false);
                    manager.ListViewControl.Items[0].Selected = true;
                    Assert.Equal("s3cret", ((System.Net.NetworkCredential)manager.SelectedService.Credentials).Password);
                    manager.SaveToFile(file);
                    Assert.DoesNotContain("s3cret", System.IO.File.ReadAllText(file));
                }
            }
            System.IO.File.Delete(file);
        }

        [Fact]
        public void AServiceThatAlwaysAsksForCredentialsKeepsTheFlagWhenSaved()
        {
            string file = System.IO.Path.GetTempFileName();
            // Only the AlwaysRequest flag is given, with no user name. Selecting the entry builds
            // its source before SaveToFile writes the list back.
            System.IO.File.WriteAllText(file, "<ServersList><Server><Name>Secured</Name><WMS Version='1.3.0'/><Url>http://127.0.0.1/wms</Url>"
                + "<Authorization AlwaysRequest='true'/></Server></ServersList>");
            using (Form host = new Form())
            {
                OGCServicesManager manager = new OGCServicesManager();
                host.Controls.Add(manager);
                host.Show();
                manager.LoadFromFile(file, false);
                manager.ListViewControl.Items[0].Selected = true;
                Assert.NotNull(manager.SelectedService);
                manager.SaveToFile(file, false);
            }
            // The file is read after the host is disposed, so the check sees the saved text as it
            // was left on disk.
            Assert.Contains("AlwaysRequest=\"true\"", System.IO.File.ReadAllText(file));
            System.IO.File.Delete(file);
        }
    }
}
