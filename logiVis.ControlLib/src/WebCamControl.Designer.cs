namespace vellaro.logiVis.ControlLib
{
    partial class WebCamControl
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
            this.components = new System.ComponentModel.Container();
            this.mButtonR = new System.Windows.Forms.Button();
            this.mButtonDR = new System.Windows.Forms.Button();
            this.mButtonD = new System.Windows.Forms.Button();
            this.mButtonL = new System.Windows.Forms.Button();
            this.mButtonUL = new System.Windows.Forms.Button();
            this.mButtonDL = new System.Windows.Forms.Button();
            this.mButtonUR = new System.Windows.Forms.Button();
            this.mButtonPositHome = new System.Windows.Forms.Button();
            this.mButtonU = new System.Windows.Forms.Button();
            this.mRepeatTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // mButtonR
            // 
            this.mButtonR.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.mButtonR.UseVisualStyleBackColor = false;
            this.mButtonR.Location = new System.Drawing.Point(95, 49);
            this.mButtonR.Name = "mButtonR";
            this.mButtonR.Size = new System.Drawing.Size(40, 40);
            this.mButtonR.TabIndex = 1;
            this.mButtonR.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mButtonR_MouseDown);
            this.mButtonR.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mButton_MouseUp);
            // 
            // mButtonDR
            // 
            this.mButtonDR.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.mButtonDR.UseVisualStyleBackColor = true;
            this.mButtonDR.Location = new System.Drawing.Point(95, 95);
            this.mButtonDR.Name = "mButtonDR";
            this.mButtonDR.Size = new System.Drawing.Size(40, 40);
            this.mButtonDR.TabIndex = 5;
            this.mButtonDR.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mButtonDR_MouseDown);
            this.mButtonDR.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mButton_MouseUp);
            // 
            // mButtonD
            // 
            this.mButtonD.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.mButtonD.UseVisualStyleBackColor = false;
            this.mButtonD.Location = new System.Drawing.Point(49, 95);
            this.mButtonD.Name = "mButtonD";
            this.mButtonD.Size = new System.Drawing.Size(40, 40);
            this.mButtonD.TabIndex = 1;
            this.mButtonD.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mButtonD_MouseDown);
            this.mButtonD.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mButton_MouseUp);
            // 
            // mButtonL
            // 
            this.mButtonL.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.mButtonL.UseVisualStyleBackColor = false;
            this.mButtonL.Location = new System.Drawing.Point(3, 49);
            this.mButtonL.Name = "mButtonL";
            this.mButtonL.Size = new System.Drawing.Size(40, 40);
            this.mButtonL.TabIndex = 1;
            this.mButtonL.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mButtonL_MouseDown);
            this.mButtonL.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mButton_MouseUp);
            // 
            // mButtonUL
            // 
            this.mButtonUL.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.mButtonUL.UseVisualStyleBackColor = true;
            this.mButtonUL.Location = new System.Drawing.Point(3, 3);
            this.mButtonUL.Name = "mButtonUL";
            this.mButtonUL.Size = new System.Drawing.Size(40, 40);
            this.mButtonUL.TabIndex = 2;
            this.mButtonUL.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mButtonUL_MouseDown);
            this.mButtonUL.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mButton_MouseUp);
            // 
            // mButtonDL
            // 
            this.mButtonDL.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.mButtonDL.UseVisualStyleBackColor = true;
            this.mButtonDL.Location = new System.Drawing.Point(3, 95);
            this.mButtonDL.Name = "mButtonDL";
            this.mButtonDL.Size = new System.Drawing.Size(40, 40);
            this.mButtonDL.TabIndex = 4;
            this.mButtonDL.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mButtonDL_MouseDown);
            this.mButtonDL.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mButton_MouseUp);
            // 
            // mButtonUR
            // 
            this.mButtonUR.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.mButtonUR.UseVisualStyleBackColor = true;
            this.mButtonUR.Enabled = true;
            this.mButtonUR.Location = new System.Drawing.Point(95, 3);
            this.mButtonUR.Name = "mButtonUR";
            this.mButtonUR.Size = new System.Drawing.Size(40, 40);
            this.mButtonUR.TabIndex = 3;
            this.mButtonUR.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mButtonUR_MouseDown);
            this.mButtonUR.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mButton_MouseUp);
            // 
            // mButtonPositHome
            // 
            this.mButtonPositHome.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.mButtonPositHome.UseVisualStyleBackColor = false;
            this.mButtonPositHome.Location = new System.Drawing.Point(49, 49);
            this.mButtonPositHome.Name = "mButtonPositHome";
            this.mButtonPositHome.Size = new System.Drawing.Size(40, 40);
            this.mButtonPositHome.TabIndex = 1;
            this.mButtonPositHome.Click += new System.EventHandler(this.mButtonPositHome_Click);
            // 
            // mButtonU
            // 
            this.mButtonU.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.mButtonU.UseVisualStyleBackColor = false;
            this.mButtonU.Location = new System.Drawing.Point(49, 3);
            this.mButtonU.Name = "mButtonU";
            this.mButtonU.Size = new System.Drawing.Size(40, 40);
            this.mButtonU.TabIndex = 1;
            this.mButtonU.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mButtonU_MouseDown);
            this.mButtonU.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mButton_MouseUp);
            // 
            // mRepeatTimer
            // 
            this.mRepeatTimer.Interval = 1000;
            this.mRepeatTimer.Tick += new System.EventHandler(this.mRepeatTimer_Tick);
            // 
            // WebCamControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.mButtonR);
            this.Controls.Add(this.mButtonDR);
            this.Controls.Add(this.mButtonD);
            this.Controls.Add(this.mButtonL);
            this.Controls.Add(this.mButtonUL);
            this.Controls.Add(this.mButtonDL);
            this.Controls.Add(this.mButtonUR);
            this.Controls.Add(this.mButtonPositHome);
            this.Controls.Add(this.mButtonU);
            this.Name = "WebCamControl";
            this.Size = new System.Drawing.Size(138, 137);
            this.Resize += new System.EventHandler(this.WebCamControl_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        void Init()
        {
            this.InitializeComponent();

            if (this.Name != null)
            {
                this.Name = null;
            }
        }

        private System.Windows.Forms.Button mButtonL;
        private System.Windows.Forms.Button mButtonR;
        private System.Windows.Forms.Button mButtonU;
        private System.Windows.Forms.Button mButtonD;
        private System.Windows.Forms.Button mButtonUL;
        private System.Windows.Forms.Button mButtonUR;
        private System.Windows.Forms.Button mButtonDL;
        private System.Windows.Forms.Button mButtonDR;
        private System.Windows.Forms.Button mButtonPositHome;
        private System.Windows.Forms.Timer mRepeatTimer;
    }
}
