namespace DraneVio.Windows.Forms
{
	partial class GeoCoder
	{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
			this.textBoxFullAddress = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelGoTo = new System.Windows.Forms.Label();
			this.buttonGetLocation = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxFullAddress
			// 
			this.textBoxFullAddress.AcceptsReturn = true;
			this.textBoxFullAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxFullAddress.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.textBoxFullAddress.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
			this.textBoxFullAddress.Location = new System.Drawing.Point(48, 3);
			this.textBoxFullAddress.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxFullAddress.Name = "textBoxFullAddress";
			this.textBoxFullAddress.Size = new System.Drawing.Size(349, 20);
			this.textBoxFullAddress.TabIndex = 0;
			this.textBoxFullAddress.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBoxFullAddress_PreviewKeyDown);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.labelGoTo);
			this.panel1.Controls.Add(this.textBoxFullAddress);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(404, 28);
			this.panel1.TabIndex = 2;
			// 
			// labelGoTo
			// 
			this.labelGoTo.AutoSize = true;
			this.labelGoTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelGoTo.ForeColor = System.Drawing.Color.MidnightBlue;
			this.labelGoTo.Location = new System.Drawing.Point(2, 6);
			this.labelGoTo.Name = "labelGoTo";
			this.labelGoTo.Size = new System.Drawing.Size(42, 13);
			this.labelGoTo.TabIndex = 1;
			this.labelGoTo.Text = "Go to:";
			// 
			// buttonGetLocation
			// 
			this.buttonGetLocation.AutoSize = true;
			this.buttonGetLocation.BackgroundImage = global::DraneVio.Windows.Forms.Properties.Resources.SearchButton25x25;
			this.buttonGetLocation.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.buttonGetLocation.Dock = System.Windows.Forms.DockStyle.Right;
			this.buttonGetLocation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonGetLocation.Location = new System.Drawing.Point(404, 0);
			this.buttonGetLocation.Margin = new System.Windows.Forms.Padding(0);
			this.buttonGetLocation.Name = "buttonGetLocation";
			this.buttonGetLocation.Size = new System.Drawing.Size(28, 28);
			this.buttonGetLocation.TabIndex = 1;
			this.buttonGetLocation.UseVisualStyleBackColor = true;
			this.buttonGetLocation.Click += new System.EventHandler(this.buttonGetLocation_Click);
			// 
			// GeoCoder
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.buttonGetLocation);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "GeoCoder";
			this.Size = new System.Drawing.Size(432, 28);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

    }

    #endregion

		private System.Windows.Forms.TextBox textBoxFullAddress;
		private System.Windows.Forms.Button buttonGetLocation;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label labelGoTo;
  }
}
