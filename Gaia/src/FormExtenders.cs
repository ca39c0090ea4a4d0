/*
 * Lets the user choose which extenders found by ExtendersManager stay active and queue assemblies
 * for upgrade, storing both choices in application settings that take effect at the next start.
 * The constructor builds the controls in code, with one checked item per extender. OK writes the
 * unchecked ones back to ExtendersIgnore, while Upgrade saves at once, whether the form then ends
 * with OK or Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Gaia.Properties;

namespace Gaia
{
    /// <summary>
    /// Lists the extenders found at start: unchecked ones are ignored, and chosen assemblies are
    /// upgraded, from the next start on.
    /// </summary>
    internal class FormExtenders : Form
    {
        private CheckedListBox checkedListBoxExtenders = new CheckedListBox();

        public FormExtenders()
        {
            this.checkedListBoxExtenders.SetBounds(10, 10, 420, 200);
            this.checkedListBoxExtenders.CheckOnClick = true;
            // Items are added in the order of ExtendersManager.Extenders, which buttonOk_Click
            // relies on to map item index i back to extender i. An item starts checked when its
            // file name without extension does not occur in the comma-joined ExtendersIgnore
            // string.
            foreach (ExtenderInfo ei in ExtendersManager.Extenders)
                this.checkedListBoxExtenders.Items.Add(Path.GetFileNameWithoutExtension(ei.Filename) + " - " + ei.Name + " " + ei.Description,
                    Settings.Default.ExtendersIgnore.IndexOf(Path.GetFileNameWithoutExtension(ei.Filename)) < 0);
            Button buttonUpgrade = new Button();
            buttonUpgrade.SetBounds(10, 220, 100, 25);
            buttonUpgrade.Text = "Upgrade...";
            buttonUpgrade.Click += new EventHandler(this.buttonUpgrade_Click);
            Button buttonOk = new Button();
            buttonOk.SetBounds(274, 220, 75, 25);
            buttonOk.Text = "OK";
            buttonOk.Click += new EventHandler(this.buttonOk_Click);
            Button buttonCancel = new Button();
            buttonCancel.SetBounds(355, 220, 75, 25);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { this.checkedListBoxExtenders, buttonUpgrade, buttonOk, buttonCancel });
            this.AcceptButton = buttonOk;
            this.CancelButton = buttonCancel;
            this.ClientSize = new Size(440, 255);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Gaia - Extenders";
        }

        private void buttonUpgrade_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Extender Assemblies (*.dll)|*.dll";
            if (dialog.ShowDialog(this) != DialogResult.OK) return;
            // Each chosen path gets a trailing comma, so two picks give "a.dll,b.dll,". The
            // setting is saved here, so Cancel on this form does not undo it.
            Settings.Default.ExtendersUpgrade += dialog.FileName + ",";
            Settings.Default.Save();
            MessageBox.Show("The extender is upgraded at the next start of Gaia.", "Gaia - Extenders", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            List<string> ignored = new List<string>();
            for (int i = 0; i < ExtendersManager.Extenders.Count; i++)
            {
                if (!this.checkedListBoxExtenders.GetItemChecked(i))
                    ignored.Add(Path.GetFileNameWithoutExtension(ExtendersManager.Extenders[i].Filename));
            }
            // The list is rebuilt from scratch, so names of extenders no longer listed are
            // dropped. Unchecked extenders A and B give "A,B" with no trailing comma, and no
            // unchecked ones give an empty string.
            Settings.Default.ExtendersIgnore = string.Join(",", ignored.ToArray());
            Settings.Default.Save();
            // Setting DialogResult closes the modal dialog; Cancel closes it without touching
            // ExtendersIgnore.
            this.DialogResult = DialogResult.OK;
        }
    }
}
