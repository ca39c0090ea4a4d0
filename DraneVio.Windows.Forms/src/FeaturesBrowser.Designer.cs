namespace DraneVio.Windows.Forms
{
    partial class FeaturesBrowser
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
            this.panelControls = new System.Windows.Forms.Panel();
            this.buttonFirstFeature = new System.Windows.Forms.Button();
            this.buttonPreviousFeature = new System.Windows.Forms.Button();
            this.buttonNextFeature = new System.Windows.Forms.Button();
            this.buttonLastFeature = new System.Windows.Forms.Button();
            this.panelText = new System.Windows.Forms.Panel();
            this.labelText = new System.Windows.Forms.Label();
            this.treeViewFeatures1 = new DraneVio.Windows.Forms.TreeViewFeatures();
            this.panelControls.SuspendLayout();
            this.panelText.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControls
            // 
            this.panelControls.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panelControls.Controls.Add(this.buttonLastFeature);
            this.panelControls.Controls.Add(this.buttonNextFeature);
            this.panelControls.Controls.Add(this.buttonPreviousFeature);
            this.panelControls.Controls.Add(this.buttonFirstFeature);
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControls.Location = new System.Drawing.Point(0, 177);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(239, 34);
            this.panelControls.TabIndex = 1;
            // 
            // buttonFirstFeature
            // 
            this.buttonFirstFeature.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonFirstFeature.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonFirstFeature.Location = new System.Drawing.Point(46, 6);
            this.buttonFirstFeature.Name = "buttonFirstFeature";
            this.buttonFirstFeature.Size = new System.Drawing.Size(32, 23);
            this.buttonFirstFeature.TabIndex = 0;
            this.buttonFirstFeature.Text = "|<<";
            this.buttonFirstFeature.UseVisualStyleBackColor = true;
            this.buttonFirstFeature.Click += new System.EventHandler(this.buttonFirstFeature_Click);
            // 
            // buttonPreviousFeature
            // 
            this.buttonPreviousFeature.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonPreviousFeature.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonPreviousFeature.Location = new System.Drawing.Point(84, 6);
            this.buttonPreviousFeature.Name = "buttonPreviousFeature";
            this.buttonPreviousFeature.Size = new System.Drawing.Size(32, 23);
            this.buttonPreviousFeature.TabIndex = 1;
            this.buttonPreviousFeature.Text = "<<";
            this.buttonPreviousFeature.UseVisualStyleBackColor = true;
            this.buttonPreviousFeature.Click += new System.EventHandler(this.buttonPreviousFeature_Click);
            // 
            // buttonNextFeature
            // 
            this.buttonNextFeature.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonNextFeature.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonNextFeature.Location = new System.Drawing.Point(122, 6);
            this.buttonNextFeature.Name = "buttonNextFeature";
            this.buttonNextFeature.Size = new System.Drawing.Size(32, 23);
            this.buttonNextFeature.TabIndex = 2;
            this.buttonNextFeature.Text = ">>";
            this.buttonNextFeature.UseVisualStyleBackColor = true;
            this.buttonNextFeature.Click += new System.EventHandler(this.buttonNextFeature_Click);
            // 
            // buttonLastFeature
            // 
            this.buttonLastFeature.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonLastFeature.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLastFeature.Location = new System.Drawing.Point(160, 6);
            this.buttonLastFeature.Name = "buttonLastFeature";
            this.buttonLastFeature.Size = new System.Drawing.Size(32, 23);
            this.buttonLastFeature.TabIndex = 3;
            this.buttonLastFeature.Text = ">>|";
            this.buttonLastFeature.UseVisualStyleBackColor = true;
            this.buttonLastFeature.Click += new System.EventHandler(this.buttonLastFeature_Click);
            // 
            // panelText
            // 
            this.panelText.Controls.Add(this.labelText);
            this.panelText.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelText.Location = new System.Drawing.Point(0, 0);
            this.panelText.Name = "panelText";
            this.panelText.Size = new System.Drawing.Size(239, 21);
            this.panelText.TabIndex = 2;
            // 
            // labelText
            // 
            this.labelText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelText.Location = new System.Drawing.Point(0, 0);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(239, 21);
            this.labelText.TabIndex = 0;
            this.labelText.Text = "No feature";
            this.labelText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // treeViewFeatures1
            // 
            this.treeViewFeatures1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewFeatures1.ElementColor = System.Drawing.Color.DarkBlue;
            this.treeViewFeatures1.GeometryColor = System.Drawing.Color.DarkGreen;
            this.treeViewFeatures1.Location = new System.Drawing.Point(0, 21);
            this.treeViewFeatures1.MemberColor = System.Drawing.Color.Black;
            this.treeViewFeatures1.Name = "treeViewFeatures1";
            this.treeViewFeatures1.Size = new System.Drawing.Size(239, 156);
            this.treeViewFeatures1.TabIndex = 0;
            // 
            // FeaturesBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeViewFeatures1);
            this.Controls.Add(this.panelText);
            this.Controls.Add(this.panelControls);
            this.Name = "FeaturesBrowser";
            this.Size = new System.Drawing.Size(239, 211);
            this.panelControls.ResumeLayout(false);
            this.panelText.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private DraneVio.Windows.Forms.TreeViewFeatures treeViewFeatures1;
        private System.Windows.Forms.Panel panelControls;
        private System.Windows.Forms.Button buttonNextFeature;
        private System.Windows.Forms.Button buttonPreviousFeature;
        private System.Windows.Forms.Button buttonFirstFeature;
        private System.Windows.Forms.Button buttonLastFeature;
        private System.Windows.Forms.Panel panelText;
        private System.Windows.Forms.Label labelText;
    }
}
