/*
 * Dialog that shows a bounding box's four coordinates in text boxes and rebuilds a box from
 * whatever is typed there. The constructor fills the boxes and keeps the region's SRS string.
 * Region parses the four texts back and attaches that same SRS, so the result stays in the
 * reference system of the box it was built from.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DraneVio;

namespace Gaia
{
    /// <summary>
    /// Shows the region of the map and lets it be typed in.
    /// </summary>
    internal class FormMapRegion : Form
    {
        /// <summary>
        /// Invariant culture is used both to write and to read the numbers, so a value written with
        /// a decimal point parses back the same in any user locale.
        /// </summary>
        private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
        private TextBox[] textBoxes = { new TextBox(), new TextBox(), new TextBox(), new TextBox() };
        private string srs;

        public FormMapRegion(BoundingBox region)
        {
            string[] names = { "Min X:", "Min Y:", "Max X:", "Max Y:" };
            double[] values = { region.MinX, region.MinY, region.MaxX, region.MaxY };
            for (int i = 0; i < 4; i++)
            {
                Label label = new Label();
                label.Text = names[i];
                label.SetBounds(10, 13 + i * 26, 60, 20);
                this.textBoxes[i].SetBounds(75, 10 + i * 26, 200, 22);
                // The "R" round-trip format writes enough digits for parsing to give back the same
                // double, so an unedited OK returns a box with identical coordinates.
                this.textBoxes[i].Text = values[i].ToString("R", nfi);
                this.Controls.Add(label);
                this.Controls.Add(this.textBoxes[i]);
            }
            // Taken once here for Region and for the window title; nothing in the dialog lets the
            // reference system change.
            this.srs = region.CRS.GetSRS();
            Button buttonOk = new Button();
            buttonOk.SetBounds(119, 118, 75, 25);
            buttonOk.Text = "OK";
            buttonOk.DialogResult = DialogResult.OK;
            Button buttonCancel = new Button();
            buttonCancel.SetBounds(200, 118, 75, 25);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            this.Controls.Add(buttonOk);
            this.Controls.Add(buttonCancel);
            this.AcceptButton = buttonOk;
            this.CancelButton = buttonCancel;
            this.ClientSize = new Size(285, 153);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Gaia - Map Region (" + this.srs + ")";
        }

        /// <summary>
        /// The region typed in, in the map's reference system.
        /// </summary>
        public BoundingBox Region
        {
            get
            {
                // double.Parse throws FormatException or OverflowException on text that is not a
                // number, and nothing here checks it first. A caller reading Region must be ready
                // for that. Index order matches the constructor: 0 MinX, 1 MinY, 2 MaxX, 3 MaxY.
                return new BoundingBox(double.Parse(this.textBoxes[0].Text, nfi), double.Parse(this.textBoxes[1].Text, nfi),
                    double.Parse(this.textBoxes[2].Text, nfi), double.Parse(this.textBoxes[3].Text, nfi), this.srs);
            }
        }
    }
}
