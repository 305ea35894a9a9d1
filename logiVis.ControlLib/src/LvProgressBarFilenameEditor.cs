using System;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace vellaro.logiVis.ControlLib
{
	/// <summary>
	/// File chooser for BarPicture. The chosen path is returned, so the property grid sets it
	/// through the property descriptor; the setter passes it through the reference resolver and
	/// the picture reloads.
	/// </summary>
	public class LvProgressBarFilenameEditor : FileNameEditor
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
						  value = dlg.FileName;
					  }
					  dlg.Dispose();
				}
			}

			// Returns the incoming value unchanged when no file was chosen.
			return value;
		}
	}
}
