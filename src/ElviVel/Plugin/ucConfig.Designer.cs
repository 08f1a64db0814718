namespace ElviVel.Plugin
{
    partial class ucConfig
    {
        /// <summary>
        /// Das Formular überschreibt den Löschvorgang, um die Liste der Komponenten zu bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen, andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbTitle = new System.Windows.Forms.TextBox();
            this.lbSampleTitle = new System.Windows.Forms.Label();
            this.lblAmountInWords = new System.Windows.Forms.Label();
            this.btnSampleTitle = new System.Windows.Forms.LinkLabel();
            this.tbCompanyName = new System.Windows.Forms.TextBox();
            this.lbSampleCompanyName = new System.Windows.Forms.Label();
            this.btnSampleCompanyName = new System.Windows.Forms.LinkLabel();
            this.lblTitleReserved = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbTitle
            // 
            this.tbTitle.Location = new System.Drawing.Point(129, 14);
            this.tbTitle.Name = "tbTitle";
            this.tbTitle.Size = new System.Drawing.Size(255, 20);
            this.tbTitle.TabIndex = 1;
            // 
            // lbSampleTitle
            // 
            this.lbSampleTitle.AutoSize = true;
            this.lbSampleTitle.Location = new System.Drawing.Point(3, 17);
            this.lbSampleTitle.Name = "lbSampleTitle";
            this.lbSampleTitle.Size = new System.Drawing.Size(104, 13);
            this.lbSampleTitle.TabIndex = 0;
            this.lbSampleTitle.Text = "Beispiel für Anrede";
            // 
            // lblAmountInWords
            // 
            this.lblAmountInWords.AutoSize = true;
            this.lblAmountInWords.Enabled = false;
            this.lblAmountInWords.Location = new System.Drawing.Point(126, 37);
            this.lblAmountInWords.Name = "lblAmountInWords";
            this.lblAmountInWords.Size = new System.Drawing.Size(104, 13);
            this.lblAmountInWords.TabIndex = 2;
            this.lblAmountInWords.Text = "<Name des Titels>";
            // 
            // btnSampleTitle
            // 
            this.btnSampleTitle.AutoSize = true;
            this.btnSampleTitle.Location = new System.Drawing.Point(390, 17);
            this.btnSampleTitle.Name = "btnSampleTitle";
            this.btnSampleTitle.Size = new System.Drawing.Size(13, 13);
            this.btnSampleTitle.TabIndex = 5;
            this.btnSampleTitle.TabStop = true;
            this.btnSampleTitle.Text = "Beispiel";
            this.btnSampleTitle.Click += new System.EventHandler(this.btnSampleTitle_Click);
            this.btnSampleTitle.MouseLeave += new System.EventHandler(this.btnSampleTitle_MouseLeave);
            this.btnSampleTitle.MouseHover += new System.EventHandler(this.btnSampleTitle_MouseHover);
            // 
            // tbCompanyName
            // 
            this.tbCompanyName.Location = new System.Drawing.Point(126, 63);
            this.tbCompanyName.Name = "tbCompanyName";
            this.tbCompanyName.Size = new System.Drawing.Size(258, 20);
            this.tbCompanyName.TabIndex = 4;
            // 
            // lbSampleCompanyName
            // 
            this.lbSampleCompanyName.AutoSize = true;
            this.lbSampleCompanyName.Location = new System.Drawing.Point(3, 66);
            this.lbSampleCompanyName.Name = "lbSampleCompanyName";
            this.lbSampleCompanyName.Size = new System.Drawing.Size(117, 13);
            this.lbSampleCompanyName.TabIndex = 3;
            this.lbSampleCompanyName.Text = "Beispiel Firmierung";
            // 
            // btnSampleCompanyName
            // 
            this.btnSampleCompanyName.AutoSize = true;
            this.btnSampleCompanyName.Location = new System.Drawing.Point(390, 66);
            this.btnSampleCompanyName.Name = "btnSampleCompanyName";
            this.btnSampleCompanyName.Size = new System.Drawing.Size(13, 13);
            this.btnSampleCompanyName.TabIndex = 5;
            this.btnSampleCompanyName.TabStop = true;
            this.btnSampleCompanyName.Text = "Beispiel";
            this.btnSampleCompanyName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnSampleCompanyName_LinkClicked);
            this.btnSampleCompanyName.MouseLeave += new System.EventHandler(this.btnSampleCompanyName_MouseLeave);
            // 
            // lblTitleReserved
            // 
            this.lblTitleReserved.AutoSize = true;
            this.lblTitleReserved.Enabled = false;
            this.lblTitleReserved.Location = new System.Drawing.Point(123, 86);
            this.lblTitleReserved.Name = "lblTitleReserved";
            this.lblTitleReserved.Size = new System.Drawing.Size(104, 13);
            this.lblTitleReserved.TabIndex = 2;
            this.lblTitleReserved.Text = "Reserviert {0}";
            // 
            // ucConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnSampleCompanyName);
            this.Controls.Add(this.btnSampleTitle);
            this.Controls.Add(this.tbCompanyName);
            this.Controls.Add(this.lbSampleCompanyName);
            this.Controls.Add(this.lblTitleReserved);
            this.Controls.Add(this.lblAmountInWords);
            this.Controls.Add(this.tbTitle);
            this.Controls.Add(this.lbSampleTitle);
            this.Name = "ucConfig";
            this.Size = new System.Drawing.Size(417, 128);
            this.Load += new System.EventHandler(this.ucConfig_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbSampleTitle;
        public System.Windows.Forms.TextBox tbTitle;
        private System.Windows.Forms.Label lblAmountInWords;
        private System.Windows.Forms.Label lblTitleReserved;
        public System.Windows.Forms.TextBox tbCompanyName;
        private System.Windows.Forms.Label lbSampleCompanyName;
        private System.Windows.Forms.LinkLabel btnSampleTitle;
        private System.Windows.Forms.LinkLabel btnSampleCompanyName;

    }
}
