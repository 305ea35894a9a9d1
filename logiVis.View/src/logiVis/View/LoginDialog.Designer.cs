namespace vellaro.logiVis.View
{
    partial class LoginDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginDialog));
            this.mOKBtn = new System.Windows.Forms.Button();
            this.mCancelBtn = new System.Windows.Forms.Button();
            this.mAccountBox = new System.Windows.Forms.TextBox();
            this.mPasswordBox = new System.Windows.Forms.TextBox();
            this.mAccountLbl = new System.Windows.Forms.Label();
            this.mPasswordLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mOKBtn
            // 
            resources.ApplyResources(this.mOKBtn, "mOKBtn");
            this.mOKBtn.Name = "mOKBtn";
            this.mOKBtn.Click += new System.EventHandler(this.mOKBtn_Click);
            // 
            // mCancelBtn
            // 
            resources.ApplyResources(this.mCancelBtn, "mCancelBtn");
            this.mCancelBtn.Name = "mCancelBtn";
            this.mCancelBtn.Click += new System.EventHandler(this.mCancelBtn_Click);
            // 
            // mAccountBox
            // 
            resources.ApplyResources(this.mAccountBox, "mAccountBox");
            this.mAccountBox.Name = "mAccountBox";
            // 
            // mPasswordBox
            // 
            resources.ApplyResources(this.mPasswordBox, "mPasswordBox");
            this.mPasswordBox.Name = "mPasswordBox";
            // 
            // mAccountLbl
            // 
            resources.ApplyResources(this.mAccountLbl, "mAccountLbl");
            this.mAccountLbl.Name = "mAccountLbl";
            // 
            // mPasswordLbl
            // 
            resources.ApplyResources(this.mPasswordLbl, "mPasswordLbl");
            this.mPasswordLbl.Name = "mPasswordLbl";
            // 
            // LoginDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.mPasswordLbl);
            this.Controls.Add(this.mAccountLbl);
            this.Controls.Add(this.mPasswordBox);
            this.Controls.Add(this.mAccountBox);
            this.Controls.Add(this.mCancelBtn);
            this.Controls.Add(this.mOKBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button mOKBtn;
        private System.Windows.Forms.Button mCancelBtn;
        private System.Windows.Forms.TextBox mAccountBox;
        private System.Windows.Forms.TextBox mPasswordBox;
        private System.Windows.Forms.Label mAccountLbl;
        private System.Windows.Forms.Label mPasswordLbl;
    }
}
