namespace DraneVio.Windows.Forms
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using System;
    using System.Drawing;
    
    public partial class NoteEntityControl : UserControl
    {
        private IContainer components = null;
        
        private Label labelNoteText;
        
        private Panel panelSide;
        
        private PictureBox pictureBoxNoteThumbnail;
        
        private CheckBox checkBoxNote1;
        
        protected override void Dispose(bool disposing)
        {
            if ((disposing && (this.components != null)))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        private void InitializeComponent()
        {
            this.labelNoteText = new System.Windows.Forms.Label();
            this.panelSide = new System.Windows.Forms.Panel();
            this.checkBoxNote1 = new System.Windows.Forms.CheckBox();
            this.pictureBoxNoteThumbnail = new System.Windows.Forms.PictureBox();
            this.panelSide.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoteThumbnail)).BeginInit();
            this.SuspendLayout();
            this.labelNoteText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelNoteText.Location = new System.Drawing.Point(45, 0);
            this.labelNoteText.Name = "labelNoteText";
            this.labelNoteText.Size = new System.Drawing.Size(95, 34);
            this.labelNoteText.TabIndex = 0;
            this.labelNoteText.Text = "Text";
            this.labelNoteText.MouseDown += new MouseEventHandler(this.component_MouseDown);
            this.labelNoteText.MouseMove += new MouseEventHandler(this.component_MouseMove);
            this.labelNoteText.MouseUp += new MouseEventHandler(this.component_MouseUp);
            this.labelNoteText.MouseEnter += new EventHandler(this.component_MouseEnter);
            this.labelNoteText.MouseHover += new EventHandler(this.component_MouseHover);
            this.labelNoteText.MouseLeave += new EventHandler(this.component_MouseLeave);
            // 
            // panelSide
            // 
            this.panelSide.BackColor = System.Drawing.Color.Bisque;
            this.panelSide.Controls.Add(this.checkBoxNote1);
            this.panelSide.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelSide.Location = new System.Drawing.Point(0, 0);
            this.panelSide.Name = "panelSide";
            this.panelSide.Size = new System.Drawing.Size(13, 34);
            this.panelSide.TabIndex = 1;
            this.panelSide.MouseDown += new MouseEventHandler(this.component_MouseDown);
            this.panelSide.MouseMove += new MouseEventHandler(this.component_MouseMove);
            this.panelSide.MouseUp += new MouseEventHandler(this.component_MouseUp);
            this.panelSide.MouseEnter += new EventHandler(this.component_MouseEnter);
            this.panelSide.MouseHover += new EventHandler(this.component_MouseHover);
            this.panelSide.MouseLeave += new EventHandler(this.component_MouseLeave);
            // 
            // checkBoxNote1
            // 
            this.checkBoxNote1.AutoSize = true;
            this.checkBoxNote1.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkBoxNote1.Location = new System.Drawing.Point(0, 0);
            this.checkBoxNote1.Name = "checkBoxNote1";
            this.checkBoxNote1.Size = new System.Drawing.Size(13, 14);
            this.checkBoxNote1.TabIndex = 0;
            this.checkBoxNote1.UseVisualStyleBackColor = true;
            this.checkBoxNote1.MouseDown += new MouseEventHandler(this.component_MouseDown);
            this.checkBoxNote1.MouseMove += new MouseEventHandler(this.component_MouseMove);
            this.checkBoxNote1.MouseUp += new MouseEventHandler(this.component_MouseUp);
            this.checkBoxNote1.MouseEnter += new EventHandler(this.component_MouseEnter);
            this.checkBoxNote1.MouseHover += new EventHandler(this.component_MouseHover);
            this.checkBoxNote1.MouseLeave += new EventHandler(this.component_MouseLeave);
            this.checkBoxNote1.CheckedChanged += new EventHandler(this.checkBoxLayerVisible_CheckedChanged);
            // 
            // pictureBoxNoteThumbnail
            // 
            this.pictureBoxNoteThumbnail.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pictureBoxNoteThumbnail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxNoteThumbnail.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBoxNoteThumbnail.Location = new System.Drawing.Point(13, 0);
            this.pictureBoxNoteThumbnail.Name = "pictureBoxNoteThumbnail";
            this.pictureBoxNoteThumbnail.Size = new System.Drawing.Size(32, 34);
            this.pictureBoxNoteThumbnail.TabIndex = 2;
            this.pictureBoxNoteThumbnail.TabStop = false;
            this.pictureBoxNoteThumbnail.MouseDown += new MouseEventHandler(this.component_MouseDown);
            this.pictureBoxNoteThumbnail.MouseMove += new MouseEventHandler(this.component_MouseMove);
            this.pictureBoxNoteThumbnail.MouseUp += new MouseEventHandler(this.component_MouseUp);
            this.pictureBoxNoteThumbnail.MouseEnter += new EventHandler(this.component_MouseEnter);
            this.pictureBoxNoteThumbnail.MouseHover += new EventHandler(this.component_MouseHover);
            this.pictureBoxNoteThumbnail.MouseLeave += new EventHandler(this.component_MouseLeave);
            // 
            // NoteEntityControl
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.labelNoteText);
            this.Controls.Add(this.pictureBoxNoteThumbnail);
            this.Controls.Add(this.panelSide);
            this.Name = "NoteEntityControl";
            this.Size = new System.Drawing.Size(140, 34);
            this.panelSide.ResumeLayout(false);
            this.panelSide.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoteThumbnail)).EndInit();
            this.ResumeLayout(false);

        }
    }

}
