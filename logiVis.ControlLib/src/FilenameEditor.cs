namespace vellaro.logiVis.ControlLib
{
	using vellaro.logiVis.ControlHost;
	using System;
	using System.Windows.Forms.Design;


	public class FilenameEditor : System.Windows.Forms.Design.FileNameEditor
	{
        private IWindowsFormsEditorService edSvc = null;

	    /// <summary>
	    /// Returns the chosen file, so the property grid sets PicturePath through its descriptor;
	    /// the setter unresolves and loads the picture. Without a choice the incoming value is
	    /// returned unchanged.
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
                        value = lOpenFileDialog.FileName;
                    }
                    lOpenFileDialog.Dispose();
	            }
	        }
	        return value;
	    }
	}
}
