namespace PritaNix {
    partial class BusyForm {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonOK;
        private BusyAnimationPanel busyAnimationPanel1;
        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.Timer timer;

        protected override void Dispose(bool disposing) {
            if(disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BusyForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.lblMsg = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.busyAnimationPanel1 = new BusyAnimationPanel();
            ((System.ComponentModel.ISupportInitialize)(this.busyAnimationPanel1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonOK.Location = new System.Drawing.Point(319, 123);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(94, 29);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // lblMsg
            // 
            this.lblMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMsg.AutoEllipsis = true;
            this.lblMsg.Location = new System.Drawing.Point(69, 9);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(310, 94);
            this.lblMsg.TabIndex = 2;
            this.lblMsg.UseMnemonic = false;
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // busyAnimationPanel1
            // 
            this.busyAnimationPanel1.Image = ((System.Drawing.Image)(resources.GetObject("busyAnimationPanel1.Image")));
            this.busyAnimationPanel1.Location = new System.Drawing.Point(18, 18);
            this.busyAnimationPanel1.Name = "busyAnimationPanel1";
            this.busyAnimationPanel1.Size = new System.Drawing.Size(25, 25);
            this.busyAnimationPanel1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.busyAnimationPanel1.TabIndex = 1;
            this.busyAnimationPanel1.TabStop = false;
            // 
            // BusyForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(425, 164);
            this.ControlBox = false;
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.busyAnimationPanel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BusyForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Now Searching...";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.BusyForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.busyAnimationPanel1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
