namespace DraneVio.Windows.Forms
{
    partial class LayerEntityControl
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

        private void InitializeComponent()
        {
            this.labelLayerText = new System.Windows.Forms.Label();
            this.panelSide = new System.Windows.Forms.Panel();
            this.checkBoxLayer1 = new System.Windows.Forms.CheckBox();
            this.pictureBoxLayerThumbnail = new System.Windows.Forms.PictureBox();
            this.panelSide.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLayerThumbnail)).BeginInit();
            this.SuspendLayout();
            // 
            // labelLayerText
            // 
            this.labelLayerText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelLayerText.Location = new System.Drawing.Point(45, 0);
            this.labelLayerText.Name = "labelLayerText";
            this.labelLayerText.Size = new System.Drawing.Size(95, 34);
            this.labelLayerText.TabIndex = 0;
            this.labelLayerText.Text = "Text";
            this.labelLayerText.MouseLeave += new System.EventHandler(this.component_MouseLeave);
            this.labelLayerText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.component_MouseDown);
            this.labelLayerText.MouseMove += new System.Windows.Forms.MouseEventHandler(this.component_MouseMove);
            this.labelLayerText.MouseEnter += new System.EventHandler(this.component_MouseEnter);
            this.labelLayerText.MouseHover += new System.EventHandler(this.component_MouseHover);
            this.labelLayerText.MouseUp += new System.Windows.Forms.MouseEventHandler(this.component_MouseUp);
            // 
            // panelSide
            // 
            this.panelSide.BackColor = System.Drawing.SystemColors.Info;
            this.panelSide.Controls.Add(this.checkBoxLayer1);
            this.panelSide.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelSide.Location = new System.Drawing.Point(0, 0);
            this.panelSide.Name = "panelSide";
            this.panelSide.Size = new System.Drawing.Size(13, 34);
            this.panelSide.TabIndex = 1;
            this.panelSide.MouseLeave += new System.EventHandler(this.component_MouseLeave);
            this.panelSide.MouseDown += new System.Windows.Forms.MouseEventHandler(this.component_MouseDown);
            this.panelSide.MouseMove += new System.Windows.Forms.MouseEventHandler(this.component_MouseMove);
            this.panelSide.MouseEnter += new System.EventHandler(this.component_MouseEnter);
            this.panelSide.MouseHover += new System.EventHandler(this.component_MouseHover);
            this.panelSide.MouseUp += new System.Windows.Forms.MouseEventHandler(this.component_MouseUp);
            // 
            // checkBoxLayer1
            // 
            this.checkBoxLayer1.AutoSize = true;
            this.checkBoxLayer1.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkBoxLayer1.Location = new System.Drawing.Point(0, 0);
            this.checkBoxLayer1.Name = "checkBoxLayer1";
            this.checkBoxLayer1.Size = new System.Drawing.Size(13, 14);
            this.checkBoxLayer1.TabIndex = 0;
            this.checkBoxLayer1.UseVisualStyleBackColor = true;
            this.checkBoxLayer1.MouseLeave += new System.EventHandler(this.component_MouseLeave);
            this.checkBoxLayer1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.component_MouseDown);
            this.checkBoxLayer1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.component_MouseMove);
            this.checkBoxLayer1.MouseEnter += new System.EventHandler(this.component_MouseEnter);
            this.checkBoxLayer1.CheckedChanged += new System.EventHandler(this.checkBoxLayerVisible_CheckedChanged);
            this.checkBoxLayer1.MouseHover += new System.EventHandler(this.component_MouseHover);
            this.checkBoxLayer1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.component_MouseUp);
            // 
            // pictureBoxLayerThumbnail
            // 
            this.pictureBoxLayerThumbnail.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pictureBoxLayerThumbnail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxLayerThumbnail.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBoxLayerThumbnail.Location = new System.Drawing.Point(13, 0);
            this.pictureBoxLayerThumbnail.Name = "pictureBoxLayerThumbnail";
            this.pictureBoxLayerThumbnail.Size = new System.Drawing.Size(32, 34);
            this.pictureBoxLayerThumbnail.TabIndex = 2;
            this.pictureBoxLayerThumbnail.TabStop = false;
            this.pictureBoxLayerThumbnail.MouseLeave += new System.EventHandler(this.component_MouseLeave);
            this.pictureBoxLayerThumbnail.MouseDown += new System.Windows.Forms.MouseEventHandler(this.component_MouseDown);
            this.pictureBoxLayerThumbnail.MouseMove += new System.Windows.Forms.MouseEventHandler(this.component_MouseMove);
            this.pictureBoxLayerThumbnail.MouseHover += new System.EventHandler(this.component_MouseHover);
            this.pictureBoxLayerThumbnail.MouseUp += new System.Windows.Forms.MouseEventHandler(this.component_MouseUp);
            this.pictureBoxLayerThumbnail.MouseEnter += new System.EventHandler(this.component_MouseEnter);
            // 
            // LayerEntityControl
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.labelLayerText);
            this.Controls.Add(this.pictureBoxLayerThumbnail);
            this.Controls.Add(this.panelSide);
            this.Name = "LayerEntityControl";
            this.Size = new System.Drawing.Size(140, 34);
            this.panelSide.ResumeLayout(false);
            this.panelSide.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLayerThumbnail)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelLayerText;
        private System.Windows.Forms.Panel panelSide;
        private System.Windows.Forms.PictureBox pictureBoxLayerThumbnail;
        private System.Windows.Forms.CheckBox checkBoxLayer1;
    }
}
