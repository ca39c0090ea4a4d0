/*
 * Lets the user choose where a note sits, either by typing X and Y or by taking coordinates read
 * from the first image in the note's media. Setting Note fills both pairs of fields: the typed
 * fields from the note's current point geometry, and the picture fields through SetPicture, which
 * also enables or disables the picture option. OK writes a new Point into the note's geometry from
 * whichever option is checked, so the caller reads the result from the same note. Numbers are
 * written and parsed with the invariant culture.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using DraneVio.Content.Features;
using DraneVio.Geometries;

namespace DraneVio.Windows.Forms
{
  /// <summary>
  /// Enables user to provide location of selected NoteType Item.
  /// </summary>
  public class NoteLocationSelectionDialog : Form
  {
    #region Design Controls
    private RadioButton radioButtonCoordinates;
    private RadioButton radioButtonFromPicture;
    private TextBox textBoxCoordinateX;
    private TextBox textBoxCoordinateY;
    private TextBox textBoxPictureY;
    private TextBox textBoxPictureX;
    private Button buttonCancel;
    private Button buttonOk;
    private GroupBox groupBox1;
    #endregion
    /// <summary>
    /// Shared by every ToString and Parse here, so text written into the fields parses back the
    /// same way under any system culture; for example 12.5 is shown as "12.5", not "12,5".
    /// </summary>
    private static NumberFormatInfo nfi = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
    private ItemNote note;
    /// <summary>
    /// Constructor.
    /// </summary>
    public NoteLocationSelectionDialog()
    {
      InitializeComponent();
    }
    /// <summary>
    /// Wrapper around the radio Buttons. Selecting any of the options causes the alternative one to be unselected.
    /// </summary>
    public enum NoteLocationSelectionType { Coordinates, Picture }
    /// <summary>
    /// Gets/Sets the selection type.
    /// </summary>
    public NoteLocationSelectionType SelectionType 
    {
      get
      {
        // Any state other than Coordinates being checked reads as Picture.
        if (radioButtonCoordinates.Checked)
        {
          return NoteLocationSelectionType.Coordinates; 
        }
        else
        {
          return NoteLocationSelectionType.Picture; 
        }
      }
      // Setting Note afterwards can undo a Picture choice, because SetPicture switches back to
      // Coordinates when it is given an image with no coordinates.
      set 
      {
        if (value == NoteLocationSelectionType.Coordinates) 
        {
          radioButtonCoordinates.Checked = true;
        }
        else
        {
          radioButtonFromPicture.Checked = true;
        }
      }
    }
    /// <summary>
    /// Gets/Sets the note being processed.
    /// </summary>
    public ItemNote Note
    {
      get { return note; }
      set
      {
        // The value must not be null, since the next lines read its Media and Geometry.
        note = value;
        if (note.Media != null) //Search for a picture that includes coordinates in its metadata
        {
          foreach (Item item in note.Media.Items)
          {
            if (item is ItemElement && ((ItemElement)item).Value is System.Drawing.Image)
            {
              SetPicture(((ItemElement)item).Value as System.Drawing.Image);
              // Only the first image is examined, and later images are ignored even if this one
              // has no coordinates.
              break;
            }
          }
        }
        //show current coordinates in the dialog
        if (note.Geometry.GeometryObject is Point)
        {
          Point _point = note.Geometry.GeometryObject as Point;
          textBoxCoordinateX.Text = _point.X.ToString(nfi);
          textBoxCoordinateY.Text = _point.Y.ToString(nfi);
        }
        else
        {
          // Geometries other than a point are not shown, so the typed fields start empty.
          textBoxCoordinateX.Text = "";
          textBoxCoordinateY.Text = "";
        }
      }
    }
    /// <summary>
    /// Initializes the picture coordinates from the specified picture image.
    /// </summary>
    /// <param name="picture">the picture to set</param>
    public void SetPicture(System.Drawing.Image picture)
    {
      Point _location = null;
      _location = GeoTaggedImageUtil.GetCoordinatesFromPicture(picture);
      // Null means no coordinates could be read: the picture option is disabled, its fields are
      // cleared and Coordinates is checked instead.
      if (_location == null)
      {
        radioButtonFromPicture.Enabled = false;
        textBoxPictureX.Text = "";
        textBoxPictureY.Text = "";
        radioButtonCoordinates.Checked = true;
      }
      else
      {
        radioButtonFromPicture.Enabled = true;
        textBoxPictureX.Text = _location.X.ToString(nfi);
        textBoxPictureY.Text = _location.Y.ToString(nfi);
      }
    }

    private void buttonOk_Click(object sender, EventArgs e)
    {
      if (radioButtonCoordinates.Checked)
      {
        // Both values are parsed before the geometry is replaced, so one bad entry leaves the
        // note's location unchanged; it is reported and the dialog stays open. No thousands
        // separator is taken, so a decimal comma is refused rather than read as one.
        try
        {
          double _x = double.Parse(textBoxCoordinateX.Text, NumberStyles.Float, nfi);
          double _y = double.Parse(textBoxCoordinateY.Text, NumberStyles.Float, nfi);
          Point _newLocation = new Point(_x, _y);
          note.Geometry.GeometryObject = _newLocation;
        }
        catch
        {
          MessageBox.Show(this, "Enter each coordinate as a number with a decimal point, such as 12.5.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }
      }
      else
      {
        try
        {
          // These fields were filled by SetPicture with the same format, so they parse back to the
          // picture's values. If they are empty, the failure is swallowed, the geometry stays as
          // it was and the dialog still closes with OK.
          double _x = double.Parse(textBoxPictureX.Text, nfi);
          double _y = double.Parse(textBoxPictureY.Text, nfi);
          Point _newLocation = new Point(_x, _y);
          note.Geometry.GeometryObject = _newLocation;
        }
        catch { }
      }
      // OK closes the dialog only here, once the location is taken.
      this.DialogResult = DialogResult.OK;
    }

    #region Windows Form Designer generated code

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      // The designer components are released only on explicit disposal; when disposing is false
      // the call goes straight to the base class.
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
			this.radioButtonCoordinates = new System.Windows.Forms.RadioButton();
			this.radioButtonFromPicture = new System.Windows.Forms.RadioButton();
			this.textBoxCoordinateX = new System.Windows.Forms.TextBox();
			this.textBoxCoordinateY = new System.Windows.Forms.TextBox();
			this.textBoxPictureY = new System.Windows.Forms.TextBox();
			this.textBoxPictureX = new System.Windows.Forms.TextBox();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			System.Windows.Forms.Label _label1 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label _label2 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label _label3 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label _label4 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _label1
			// 
			_label1.AutoSize = true;
			_label1.ForeColor = System.Drawing.SystemColors.ControlText;
			_label1.Location = new System.Drawing.Point(102, 25);
			_label1.Name = "label1";
			_label1.Size = new System.Drawing.Size(17, 13);
			_label1.TabIndex = 4;
			_label1.Text = "X:";
			// 
			// _label2
			// 
			_label2.AutoSize = true;
			_label2.ForeColor = System.Drawing.SystemColors.ControlText;
			_label2.Location = new System.Drawing.Point(263, 25);
			_label2.Name = "label2";
			_label2.Size = new System.Drawing.Size(17, 13);
			_label2.TabIndex = 6;
			_label2.Text = "Y:";
			// 
			// _label3
			// 
			_label3.AutoSize = true;
			_label3.ForeColor = System.Drawing.SystemColors.ControlText;
			_label3.Location = new System.Drawing.Point(263, 86);
			_label3.Name = "label3";
			_label3.Size = new System.Drawing.Size(17, 13);
			_label3.TabIndex = 10;
			_label3.Text = "Y:";
			// 
			// _label4
			// 
			_label4.AutoSize = true;
			_label4.ForeColor = System.Drawing.SystemColors.ControlText;
			_label4.Location = new System.Drawing.Point(102, 86);
			_label4.Name = "label4";
			_label4.Size = new System.Drawing.Size(17, 13);
			_label4.TabIndex = 8;
			_label4.Text = "X:";
			// 
			// radioButtonCoordinates
			// 
			this.radioButtonCoordinates.AutoSize = true;
			this.radioButtonCoordinates.Checked = true;
			this.radioButtonCoordinates.ForeColor = System.Drawing.SystemColors.ControlText;
			this.radioButtonCoordinates.Location = new System.Drawing.Point(6, 23);
			this.radioButtonCoordinates.Name = "radioButtonCoordinates";
			this.radioButtonCoordinates.Size = new System.Drawing.Size(81, 17);
			this.radioButtonCoordinates.TabIndex = 0;
			this.radioButtonCoordinates.TabStop = true;
			this.radioButtonCoordinates.Text = "Coordinates";
			this.radioButtonCoordinates.UseVisualStyleBackColor = true;
			// 
			// radioButtonFromPicture
			// 
			this.radioButtonFromPicture.AutoSize = true;
			this.radioButtonFromPicture.ForeColor = System.Drawing.SystemColors.ControlText;
			this.radioButtonFromPicture.Location = new System.Drawing.Point(6, 84);
			this.radioButtonFromPicture.Name = "radioButtonFromPicture";
			this.radioButtonFromPicture.Size = new System.Drawing.Size(83, 17);
			this.radioButtonFromPicture.TabIndex = 1;
			this.radioButtonFromPicture.Text = "From picture";
			this.radioButtonFromPicture.UseVisualStyleBackColor = true;
			// 
			// textBoxCoordinateX
			// 
			this.textBoxCoordinateX.Location = new System.Drawing.Point(125, 22);
			this.textBoxCoordinateX.Name = "textBoxCoordinateX";
			this.textBoxCoordinateX.Size = new System.Drawing.Size(131, 20);
			this.textBoxCoordinateX.TabIndex = 3;
			// 
			// textBoxCoordinateY
			// 
			this.textBoxCoordinateY.Location = new System.Drawing.Point(286, 22);
			this.textBoxCoordinateY.Name = "textBoxCoordinateY";
			this.textBoxCoordinateY.Size = new System.Drawing.Size(131, 20);
			this.textBoxCoordinateY.TabIndex = 5;
			// 
			// textBoxPictureY
			// 
			this.textBoxPictureY.BackColor = System.Drawing.SystemColors.Info;
			this.textBoxPictureY.Enabled = false;
			this.textBoxPictureY.Location = new System.Drawing.Point(286, 83);
			this.textBoxPictureY.Name = "textBoxPictureY";
			this.textBoxPictureY.Size = new System.Drawing.Size(131, 20);
			this.textBoxPictureY.TabIndex = 9;
			// 
			// textBoxPictureX
			// 
			this.textBoxPictureX.BackColor = System.Drawing.SystemColors.Info;
			this.textBoxPictureX.Enabled = false;
			this.textBoxPictureX.Location = new System.Drawing.Point(125, 83);
			this.textBoxPictureX.Name = "textBoxPictureX";
			this.textBoxPictureX.Size = new System.Drawing.Size(131, 20);
			this.textBoxPictureX.TabIndex = 7;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(365, 146);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 12;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.Location = new System.Drawing.Point(284, 146);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.TabIndex = 11;
			this.buttonOk.Text = "&OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.radioButtonFromPicture);
			this.groupBox1.Controls.Add(this.radioButtonCoordinates);
			this.groupBox1.Controls.Add(_label3);
			this.groupBox1.Controls.Add(this.textBoxCoordinateX);
			this.groupBox1.Controls.Add(this.textBoxPictureY);
			this.groupBox1.Controls.Add(_label1);
			this.groupBox1.Controls.Add(_label4);
			this.groupBox1.Controls.Add(this.textBoxCoordinateY);
			this.groupBox1.Controls.Add(this.textBoxPictureX);
			this.groupBox1.Controls.Add(_label2);
			this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(425, 121);
			this.groupBox1.TabIndex = 13;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			// 
			// NoteLocationSelectionDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(449, 181);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MinimizeBox = false;
			this.Name = "NoteLocationSelectionDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Note Location Selection";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

    }
    #endregion
  }
}
