namespace vellaro.logiVis.ControlLib
{
	using vellaro.logiVis.ControlHost;
	using System;
	using System.Windows.Forms.Design;


	public class FilenameEditor : System.Windows.Forms.Design.FileNameEditor
	{
        private IWindowsFormsEditorService edSvc = null;

	    /// <summary>
	    /// Sets PicturePath directly, which unresolves and loads the picture at once. The incoming
	    /// value is returned unchanged.
	    /// </summary>
	    public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
	    {
	        if (context != null && context.Instance != null && provider != null)
	        {
	            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
	            if (edSvc != null)
	            {
	                System.Windows.Forms.OpenFileDialog lOpenFileDialog = new System.Windows.Forms.OpenFileDialog();

	                // The dialog is shown only when the editor service is available.
	                lOpenFileDialog.Filter = vellaro.logiVis.ControlLib.Properties.Resources.FilterGraphicsFiles;
	                lOpenFileDialog.FilterIndex = 0;
                    lOpenFileDialog.RestoreDirectory = true;
                    if (lOpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
	                {
		                BitmapView pc = context.Instance as BitmapView;
		                if(pc != null)
		                {
                            pc.PicturePath = lOpenFileDialog.FileName;
		                }
                        NavigationButton lNavigationButton = context.Instance as NavigationButton;
                        if (lNavigationButton != null)
                        {
                            lNavigationButton.PicturePath = lOpenFileDialog.FileName;
                        }

                    }
	            }
	        }
	        return value;
	    }
	}
}
