/*
 * Window that shows an image scaled to fit, with a tooltip on the picture. Both properties read
 * and write the picture box and tooltip directly, so the form stores no copy of either.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Gaia
{
    /// <summary>
    /// Shows the picture of a note, with the note's text as tooltip.
    /// </summary>
    public class FormNotePictureView : Form
    {
        private PictureBox pictureBox1;
        private ToolTip toolTip1;

        public FormNotePictureView()
        {
            this.pictureBox1 = new PictureBox();
            this.toolTip1 = new ToolTip();
            this.pictureBox1.Dock = DockStyle.Fill;
            // Zoom keeps the image's aspect ratio while fitting it into the resizable window.
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.Controls.Add(this.pictureBox1);
            this.ClientSize = new Size(640, 480);
            this.ShowInTaskbar = false;
            this.Text = "Note Picture";
        }

        public Image Picture
        {
            get { return this.pictureBox1.Image; }
            set { this.pictureBox1.Image = value; }
        }

        public string TooltipText
        {
            // GetToolTip returns an empty string rather than null when no text has been set.
            get { return this.toolTip1.GetToolTip(this.pictureBox1); }
            set { this.toolTip1.SetToolTip(this.pictureBox1, value); }
        }
    }
}
