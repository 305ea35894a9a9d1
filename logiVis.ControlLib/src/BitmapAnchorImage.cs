/*
 * Holds a picture path and an integer range for an anchor image, along with a designer and a
 * file-name editor that work on it. The image keeps an owner control and a reference resolver,
 * which SetRefResolver sets together. UnresolveLocation passes a path through that resolver when
 * one is present. The editor opens a graphics file dialog, converts the chosen path through the
 * edited image and records that image in a static field. The designer removes font and foreground
 * color from the grid and outlines borderless components at design time.
 */
namespace vellaro.logiVis.ControlLib
{
	using vellaro.logiVis.ControlHost;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
    using System.Collections;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

    using vellaro.logiVis.Common;

    public class BitmapAnchorImage
    {
        #region Members

        /// <summary>
        /// Both fields stay null until SetRefResolver runs; until then UnresolveLocation returns
        /// its input unchanged.
        /// </summary>
        private Control mOwnerControl;
        private ILvRefResolver mRefResolver;

        private string mPath;
        private int mMin = 0;
        private int mMax = 0;

        #endregion
        #region Public Properties

        [System.ComponentModel.Category("Picture")]
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.Editor(typeof(BitmapAnchorFilenameEditor), typeof(UITypeEditor))]
        public string Path
        {
            get { return mPath; }
            set { mPath = value; }
        }

        [System.ComponentModel.Category("Range")]
        public int Max
        {
            get { return mMax; }
            set { mMax = value; }
        }

        [System.ComponentModel.Category("Range")]
        public int Min
        {
            get { return mMin; }
            set { mMin = value; }
        }


        #endregion

        /// <summary>
        /// Passes the owner control to the resolver as context. Without a resolver the reference
        /// comes back as is, so a path chosen before SetRefResolver is stored in full dialog form.
        /// </summary>
        internal string UnresolveLocation(string pReference)
        {
            if (mRefResolver != null)
            {
                return mRefResolver.UnresolveLocation(mOwnerControl, pReference);
            }
            else
            {
                return pReference;
            }
        }

        /// <summary>
        /// The owner and resolver are replaced as a pair, so UnresolveLocation always uses the pair
        /// from the most recent call.
        /// </summary>
        internal void SetRefResolver(Control pOwnerControl, vellaro.logiVis.ControlHost.ILvRefResolver pRefResolver)
        {
            mOwnerControl = pOwnerControl;
            mRefResolver = pRefResolver;
        }


    }

    internal class BitmapAnchorDesigner : LvBaseControlDesigner
    {
        /// <summary>
        /// The base filter runs first; Font and ForeColor are then dropped from the properties the
        /// designer exposes.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            properties.Remove("Font");
            properties.Remove("ForeColor");
        }
    
        protected override void OnPaintAdornments(PaintEventArgs pPaintEventArgs)
        {
            // The property is looked up by name, so a component without a BorderStyle property
            // gets no adornment.
            PropertyDescriptor lBorderStyleProperty = TypeDescriptor.GetProperties(this.Component)["BorderStyle"];

            if (lBorderStyleProperty != null)
            {
                object lValue = lBorderStyleProperty.GetValue(this.Component);

                if (lValue.Equals(BorderStyle.None))
                {
                    DrawDesignTimeBorder(pPaintEventArgs.Graphics, (Control)this.Component);
                }
            }
        }

        private static void DrawDesignTimeBorder(Graphics pGraphics, Control pControl)
        {
            Rectangle lRectangle = pControl.ClientRectangle;
            Color lBaseColor = pControl.BackColor;
            // A back color with brightness below 0.5 gets a lighter dash color, and any other gets
            // a darker one. A white back color, with brightness 1.0, gets a dark outline.
            Color lDesignTimeBorderColor = (lBaseColor.GetBrightness() < 0.5) ? ControlPaint.Light(pControl.BackColor) : ControlPaint.Dark(pControl.BackColor);

            using (Pen lDesignTimeBorderPen = new Pen(lDesignTimeBorderColor))
            {
                lDesignTimeBorderPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                // DrawRectangle with a one-pixel pen reaches one pixel past Width and Height.
                // Shrinking by one keeps the right and bottom lines inside, so a 100 by 50 control
                // gets lines at x 0 and 99 and at y 0 and 49.
                lRectangle.Width--;
                lRectangle.Height--;

                pGraphics.DrawRectangle(lDesignTimeBorderPen, lRectangle);
            }
        }




    }

	public class BitmapAnchorFilenameEditor : FileNameEditor
	{
        /// <summary>
        /// Static, so every editor instance shares it; it holds the last BitmapAnchorImage whose
        /// path was chosen until another choice replaces it.
        /// </summary>
        public static BitmapAnchorImage mLastImage = null;
	    private IWindowsFormsEditorService edSvc = null;

	    /// <summary>
	    /// Returns the chosen file, so the property grid sets it through the property descriptor.
	    /// Without a choice the incoming value is returned unchanged.
	    /// </summary>
	    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
	    {
	        // Without a context instance, a provider or the editor service, no dialog opens and
	        // the incoming value is returned untouched.
	        if (context != null && context.Instance != null && provider != null)
	        {
	            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
	            if (edSvc != null)
	            {
	                OpenFileDialog lOpenFileDialog = new OpenFileDialog();

	                lOpenFileDialog.Filter = "Graphics Files (*.bmp;*.gif;*.jpeg;*.jpg;*.png)|*.bmp;*.gif;*.jpeg;*.jpg;*.png";
	                lOpenFileDialog.FilterIndex = 0;
                    lOpenFileDialog.RestoreDirectory = true;
	                if (lOpenFileDialog.ShowDialog() == DialogResult.OK)
	                {
	                    string lGraphicsPath = lOpenFileDialog.FileName;

                        BitmapAnchorImage lbmImage = context.Instance as BitmapAnchorImage;
                        if (lbmImage != null)
                        {
                            // The image gets the unresolved path and is remembered in the static
                            // mLastImage. A BitmapAnchor gets the full dialog path as
                            // DefaultPicture, which its setter unresolves.
                            lGraphicsPath = lbmImage.UnresolveLocation(lGraphicsPath);
                            BitmapAnchorFilenameEditor.mLastImage = lbmImage;
                        }
                        value = lGraphicsPath;
                    }
                    // The dialog is disposed after either ShowDialog outcome.
                    lOpenFileDialog.Dispose();
	            }
	        }
	        return value;
	    }
	}
}
