namespace vellaro.logiVis.ControlLib
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
    using vellaro.logiVis.Common;

    /// <summary>
    /// Zusammenfassung für TagNumBlock.
    /// </summary>
    partial class TagNumBlock
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.mTagnameLbl = new System.Windows.Forms.Label();
			this.mButtonNumBlock = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// mTagnameLbl
			// 
			this.mTagnameLbl.AutoSize = true;
			this.mTagnameLbl.Location = new System.Drawing.Point(4, 7);
			this.mTagnameLbl.Name = "mTagnameLbl";
			this.mTagnameLbl.Size = new System.Drawing.Size(0, 13);
			this.mTagnameLbl.TabIndex = 2;
			// 
			// mButtonNumBlock
			// 
			this.mButtonNumBlock.Dock = System.Windows.Forms.DockStyle.Right;
			this.mButtonNumBlock.Location = new System.Drawing.Point(343, 0);
			this.mButtonNumBlock.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.mButtonNumBlock.Name = "mButtonNumBlock";
			this.mButtonNumBlock.Size = new System.Drawing.Size(34, 34);
			this.mButtonNumBlock.TabIndex = 1;
			this.mButtonNumBlock.Text = "...";
			this.mButtonNumBlock.AutoSize = true;
			this.mButtonNumBlock.UseVisualStyleBackColor = false;
			this.mButtonNumBlock.Click += new System.EventHandler(this.btnNumBlock_Click);
			// 
			// TagNumBlock
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.mButtonNumBlock);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.Name = "TagNumBlock";
			this.Size = new System.Drawing.Size(377, 34);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.Label mTagnameLbl;
		private System.Windows.Forms.Button mButtonNumBlock;
    }
}
