using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace vellaro.logiVis.ControlLib
{
   public partial class ExtLink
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

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.mButtonLink = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // mButtonLink
         // 
         this.mButtonLink.Dock = System.Windows.Forms.DockStyle.Fill;
         this.mButtonLink.Location = new System.Drawing.Point(0, 0);
         this.mButtonLink.Name = "mButtonLink";
         this.mButtonLink.Size = new System.Drawing.Size(140, 54);
         this.mButtonLink.TabIndex = 0;
         this.mButtonLink.Text = "button1";
         this.mButtonLink.UseVisualStyleBackColor = true;
         this.mButtonLink.Click += new System.EventHandler(this.mButtonLink_Click);
         // 
         // ExtLink
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
         this.Controls.Add(this.mButtonLink);
         this.Size = new System.Drawing.Size(140, 54);
         this.ResumeLayout(false);

      }
      #endregion

      private void Init()
      {

         InitializeComponent();

         Name = null;

      }

      private Button mButtonLink;
   }

   class ExtLinkDesigner : LvBaseControlDesigner
   {
      protected override void PreFilterProperties(System.Collections.IDictionary properties)
      {
         base.PreFilterProperties(properties);
      }
   }

   public class FilenameEditorExe : System.Windows.Forms.Design.FileNameEditor
   {
      private IWindowsFormsEditorService edSvc;

      public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
      {
         if (context != null && context.Instance != null && provider != null)
         {
            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc != null)
            {
               OpenFileDialog ofd = new OpenFileDialog();
               ofd.Filter = "All Files (*.*)|*.*";
               ofd.FilterIndex = 0;
               ofd.RestoreDirectory = true;
               // The chosen file is returned, so the property grid sets Command on every selected
               // control through its descriptor and the designer records the change.
               if (ofd.ShowDialog() == DialogResult.OK)
               {
                  value = ofd.FileName;
               }
               ofd.Dispose();
            }
         }

         return value;
      }
   }
}
