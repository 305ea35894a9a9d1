namespace vellaro.logiVis.ControlLib
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using vellaro.logiVis.Common;
	using vellaro.logiVis.Model;
	using vellaro.logiVis.ControlHost;
	using vellaro.logiVis.Designer.Common;

    partial class TagListView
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
            if (disposing && (components != null))
            {
                this.components.Dispose();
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
			mListView = new System.Windows.Forms.ListView();
			mTagName = new System.Windows.Forms.ColumnHeader();
			mDescription = new System.Windows.Forms.ColumnHeader();
			mValue = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// mListView
			// 
			this.mListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.mTagName,
			this.mValue,
			this.mDescription});
			this.mListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mListView.GridLines = true;
			this.mListView.Location = new System.Drawing.Point(0, 0);
			this.mListView.Name = "mListView";
			this.mListView.Size = new System.Drawing.Size(381, 286);
			this.mListView.TabIndex = 0;
			this.mListView.UseCompatibleStateImageBehavior = false;
			this.mListView.View = System.Windows.Forms.View.Details;
			// 
			// mTagName
			// 
			this.mTagName.Text = "Name";
			this.mTagName.Width = 160;
			// 
			// mDescription
			// 
			this.mDescription.Text = "Description";
			this.mDescription.Width = 343;
			// 
			// mValue
			// 
			this.mValue.Text = "Value";
			this.mValue.Width = 86;
			// 
			// TagListView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.mListView);
			this.Size = new System.Drawing.Size(381, 286);
			this.ResumeLayout(false);

		}


		#endregion

		private System.Windows.Forms.ListView mListView;
		private System.Windows.Forms.ColumnHeader mTagName;
		private System.Windows.Forms.ColumnHeader mDescription;
		private System.Windows.Forms.ColumnHeader mValue;
	}
}
