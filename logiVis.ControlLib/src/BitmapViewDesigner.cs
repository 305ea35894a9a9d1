/*
 * Designer for BitmapView: it trims the property grid and draws a dashed outline around borderless
 * instances at design time.
 */
namespace vellaro.logiVis.ControlLib
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Collections;
    using System.Drawing.Drawing2D;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Windows.Forms.Design.Behavior;

	internal class BitmapViewDesigner : LvBaseControlDesigner
    {
		/// <summary>
		/// After the base filter, Font, ForeColor and ItemType are removed from the grid.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);
			properties.Remove("Font");
			properties.Remove("ForeColor");
			properties.Remove("ItemType");
		}
    
        protected override void OnPaintAdornments(PaintEventArgs pPaintEventArgs)
        {
            PropertyDescriptor lBorderStyleProperty = TypeDescriptor.GetProperties(this.Component)["BorderStyle"];

            if (lBorderStyleProperty != null)
            {
                object lValue = lBorderStyleProperty.GetValue(this.Component);

                // Only BorderStyle.None gets the outline, since bordered controls are already
                // visible.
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
            // Back colors with brightness under 0.5 get a lighter dash color, and all others a
            // darker one.
            Color lDesignTimeBorderColor = (lBaseColor.GetBrightness() < 0.5) ? ControlPaint.Light(pControl.BackColor) : ControlPaint.Dark(pControl.BackColor);

            using (Pen lDesignTimeBorderPen = new Pen(lDesignTimeBorderColor))
            {
                lDesignTimeBorderPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                // Shrinking by one pixel keeps the one-pixel pen's right and bottom lines inside
                // the client area.
                lRectangle.Width--;
                lRectangle.Height--;

                pGraphics.DrawRectangle(lDesignTimeBorderPen, lRectangle);
            }
        }
    }
}
