/*
 * A Windows Forms row control for one note, made of a text label, a thumbnail picture box and a
 * side panel holding a checkbox. Mouse events from any child are re-raised as this control's own
 * events, with positions shifted into this control's coordinates, so a caller can handle clicks
 * and drags on the whole row. The checkbox's change is re-raised as CheckedChanged with this
 * control as sender. The Show properties hide or show single children, and SetParameters fills all
 * three children at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DraneVio.Windows.Forms
{

    [ToolboxBitmap(typeof(NoteEntityControl), "Resources.NoteEntityControl.bmp" )]
    public partial class NoteEntityControl
    {
        /// <summary>
        /// Only stored and returned by Note; no member here reads it to fill the children, so the
        /// label, image and checkbox change only through SetParameters or the exposed child
        /// controls.
        /// </summary>
        private DraneVio.Content.Features.ItemNote note;

        public NoteEntityControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent has built the children
        /// before the note is stored.
        /// </summary>
        public NoteEntityControl(DraneVio.Content.Features.ItemNote note)
            : this()
        {
            Note = note;
        }

        public DraneVio.Content.Features.ItemNote Note
        {
            get
            {
                return this.note;
            }

            set
            {
                this.note = value;
            }
        }

        [Category("(DraneVio)")]
        [Description("Set the text label visibility.")]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        public bool ShowText
        {
            get
            {
                // The Visible getter of a WinForms control also reports false while a parent is
                // hidden, so this can read false after being set to true.
                return labelNoteText.Visible;
            }
            set
            {
                labelNoteText.Visible = value;
            }
        }

        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("(DraneVio)")]
        [Description("Set the thumbnail image visibility.")]
        public bool ShowImage
        {
            get
            {
                return pictureBoxNoteThumbnail.Visible;
            }
            set
            {
                pictureBoxNoteThumbnail.Visible = value;
            }
        }

        [Category("(DraneVio)")]
        [Description("Set the side panel visibility.")]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        public bool ShowSidePanel
        {
            get
            {
                return panelSide.Visible;
            }
            set
            {
                panelSide.Visible = value;
            }
        }

        [Category("(DraneVio)")]
        [Description("Set the checkbox visibility.")]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        public bool ShowCheckBox
        {
            get
            {
                return checkBoxNote1.Visible;
            }
            set
            {
                checkBoxNote1.Visible = value;
            }
        }

        public Label LabelNoteText
        {
            get
            {
                return labelNoteText;
            }
        }

        public Panel PanelSide
        {
            get
            {
                return panelSide;
            }
        }

        public PictureBox PictureBoxNoteThumbnail
        {
            get
            {
                return pictureBoxNoteThumbnail;
            }
        }

        public CheckBox CheckBoxNote1
        {
            get
            {
                return checkBoxNote1;
            }
        }

        /// <summary>
        /// Disposes the image already shown before putting in the new one, so the control takes
        /// ownership of each thumbnail passed in; a caller should not dispose or reuse an image
        /// after handing it over. A null thumbnail clears the picture.
        /// </summary>
        public void SetParameters(String text, Image thumbnail, Boolean check)
        {
            labelNoteText.Text = text;
            if (pictureBoxNoteThumbnail.Image != null)
            {
                pictureBoxNoteThumbnail.Image.Dispose();
            }
            pictureBoxNoteThumbnail.Image = thumbnail;
            // The checkbox raises CheckedChanged only when the value actually changes, and that
            // reaches this control's CheckedChanged through the handler below.
            checkBoxNote1.Checked = check;
        }

        [Category("(DraneVio)")]
        public event EventHandler CheckedChanged;

        /// <summary>
        /// Subscribers receive this control as sender rather than the inner checkbox.
        /// </summary>
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
        }

        private void checkBoxLayerVisible_CheckedChanged(object sender, EventArgs e)
        {
            OnCheckedChanged(e);
        }

        private void component_MouseDown(object sender, MouseEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl == null)
            {
                return;
            }

            // Adds the child's offset so the point is in this control's client space. Example: a
            // press at (5, 10) on the label, which docks after the 13-wide panel and 32-wide
            // thumbnail and so sits at Left 45, is raised here as (50, 10).
            MouseEventArgs newArgs = new MouseEventArgs(e.Button, e.Clicks, e.X + ctrl.Left, e.Y + ctrl.Top, e.Delta);
            OnMouseDown(newArgs);
        }

        private void component_MouseMove(object sender, MouseEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl == null)
            {
                return;
            }

            MouseEventArgs newArgs = new MouseEventArgs(e.Button, e.Clicks, e.X + ctrl.Left, e.Y + ctrl.Top, e.Delta);
            OnMouseMove(newArgs);
        }

        private void component_MouseUp(object sender, MouseEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl == null)
            {
                return;
            }

            MouseEventArgs newArgs = new MouseEventArgs(e.Button, e.Clicks, e.X + ctrl.Left, e.Y + ctrl.Top, e.Delta);
            OnMouseUp(newArgs);
        }

        /// <summary>
        /// Enter, hover and leave are passed on unchanged, so moving the pointer from one child to
        /// another raises a MouseLeave and a MouseEnter on this control even though it never left
        /// the row.
        /// </summary>
        private void component_MouseEnter(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl == null)
            {
                return;
            }

            OnMouseEnter(e);
        }

        private void component_MouseHover(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl == null)
            {
                return;
            }

            OnMouseHover(e);
        }

        private void component_MouseLeave(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl == null)
            {
                return;
            }

            OnMouseLeave(e);
        }
    }

}
