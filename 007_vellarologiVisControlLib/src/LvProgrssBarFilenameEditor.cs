using System;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace vellaro.logiVis.ControlLib
{
	/// <summary>
	/// File chooser for BarPicture. The chosen path is assigned straight to the control, so it
	/// passes through the reference resolver and the picture reloads.
	/// </summary>
	public class LvProgrssBarFilenameEditor : FileNameEditor
	{

		public static BitmapAnchorImage mLastImage;

		// Private fields
		private IWindowsFormsEditorService edSvc;

		// Methods
		public override object EditValue(
							ITypeDescriptorContext context, 
							IServiceProvider provider, 
							object value)
		{
			// Return value if the appropriate params weren't passed in
			if (context != null && context.Instance != null && provider != null)
			{
				edSvc = (IWindowsFormsEditorService)
                        provider.GetService(typeof(IWindowsFormsEditorService));
				if(edSvc != null)
				{
					  OpenFileDialog dlg = new OpenFileDialog();
					  dlg.Filter = "Graphics Files (*.bmp;*.gif;*.jpeg;*.jpg;*.png)|*.bmp;*.gif;*.jpeg;*.jpg;*.png";
					  dlg.FilterIndex = 0;
					  dlg.RestoreDirectory = true;

					  if (dlg.ShowDialog() == DialogResult.OK)
					  {
						  string lFilePath = dlg.FileName;
						  LvProgressBar lProgressBar = context.Instance as LvProgressBar;
						  if(lProgressBar != null)
							  lProgressBar.BarPicture = lFilePath;
					  }
				}
			}

			// Always returns the incoming value unchanged. The new path reaches the control only
			// through the direct assignment above.
			return value;
		}
	}
}
