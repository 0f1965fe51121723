namespace _selraLio
{
    partial class ActivityIndicator
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.VisiblePicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.VisiblePicture)).BeginInit();
            this.SuspendLayout();
            // 
            // VisiblePictureBox
            // 
            this.VisiblePicture.BackColor = System.Drawing.Color.Transparent;
            this.VisiblePicture.Location = new System.Drawing.Point(0, 0);
            this.VisiblePicture.Name = "VisiblePictureBox";
            this.VisiblePicture.Size = new System.Drawing.Size(100, 89);
            this.VisiblePicture.TabIndex = 0;
            this.VisiblePicture.TabStop = false;
            // 
            // ActivityIndicator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(138, 132);
            this.Controls.Add(this.VisiblePicture);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ActivityIndicator";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ActvityIndicator";
            this.TransparencyKey = System.Drawing.Color.White;
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.VisiblePicture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
	}
}
