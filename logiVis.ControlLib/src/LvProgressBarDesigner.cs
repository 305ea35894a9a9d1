/*
 * Design-time behavior for the progress bar. When a data connection is dropped on it, a drop with
 * the right mouse button goes straight to the base designer, and any other drop opens a menu at
 * the control's top-left corner offering Value or Color. Value replays the stored drop to the base
 * handler. Color copies the dropped connection into ColorServerName, ColorItemName,
 * ColorAccessRights and ColorItemType inside a designer transaction. Font, ForeColor and Visible
 * are hidden from the property grid, and a dashed outline is drawn when the border style is None.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Drawing;
using System.Diagnostics;
using System.Collections;

using vellaro.logiVis.Designer.Common;

namespace vellaro.logiVis.ControlLib
{
	internal class LvProgressBarDesigner : LvBaseControlDesigner
	{
		/// <summary>
		/// The designed control, set in Initialize; null when the component is not an
		/// LvProgressBar.
		/// </summary>
		private LvProgressBar mBaseControl;

		BorderStyle mOriginalBorderStyle;

        private bool mFlashEnabled = false;
		/// <summary>
		/// The last drop, kept so the menu handlers can use it after OnDragDrop returns; both
		/// handlers rely on a drop having been stored.
		/// </summary>
		DragEventArgs mDragEventArgs;

        ContextMenuStrip mContextMenuStrip = new ContextMenuStrip();

        public LvProgressBarDesigner()
			: base()
        {
            mContextMenuStrip.Items.Add("Value", null, lToolStripMenuItemValue_Click);
            mContextMenuStrip.Items.Add("Color", null, lToolStripMenuItemColor_Click);
        }

        private void lToolStripMenuItemValue_Click(object sender, EventArgs e)
        {
            base.OnDragDrop(mDragEventArgs);
        }

        private void lToolStripMenuItemColor_Click(object sender, EventArgs e)
        {
            GetColorConnectionData();
        }

		protected override void OnPaintAdornments(PaintEventArgs pPaintEventArgs)
		{
			// Only draw the outline if BorderStyle is set to None.
			PropertyDescriptor lPropertyDescriptor = TypeDescriptor.GetProperties(this.Component)["BorderStyle"];
			if(lPropertyDescriptor!= null)
			{
				object lBorderStyle = lPropertyDescriptor.GetValue(this.Component);   
				if(lBorderStyle.Equals(BorderStyle.None))
				{
					DrawDesignTimeBorder(pPaintEventArgs.Graphics, this.Component as Control);
				}
			}
		}

		private static void DrawDesignTimeBorder(Graphics pGraphics, Control pControl)
		{ 
			Rectangle lRect = pControl.ClientRectangle;
			// Light backgrounds get a darker outline and dark ones a lighter outline, split at
			// brightness 0.5.
			Color lContrastColor = pControl.BackColor.GetBrightness() >= 0.5f ? ControlPaint.Dark(pControl.BackColor) : 
				ControlPaint.Light(pControl.BackColor);
			using(Pen p = new Pen(lContrastColor))
			{
				p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				// DrawRectangle covers width plus one pixels, so shrinking by one keeps the right
				// and bottom edges inside: a 100 by 40 control gets a 99 by 39 rectangle spanning
				// pixels 0 to 99.
				lRect.Width -= 1;
				lRect.Height -= 1;
				pGraphics.DrawRectangle(p, lRect);
			}
		}

		/// <summary>
		/// Changes the control's default properties.
		/// </summary>
		/// <param name="properties"></param>
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties (properties);
			properties.Remove("Font");
			properties.Remove("ForeColor");
			properties.Remove("Visible");
		}

		#region Designer connection/data exchange

		protected override void OnDragDrop(DragEventArgs pDragEventArgs)
		{
			mDragEventArgs = pDragEventArgs;

			try
			{
                if (MouseButton == MouseButtons.Right)
                {
                    base.OnDragDrop(mDragEventArgs);
                }
                else
                {
                    // Show returns without waiting for a choice, so the flashing below ends before
                    // either menu item is clicked.
                    mContextMenuStrip.Show(mBaseControl.PointToScreen(new Point(0, 0)));
                }
			}
            catch (Exception e)
            {
                Trace.WriteLine(this + ": Error: " + e.Message);
            }
			// Restores the border style captured in Initialize.
			if(mFlashEnabled)
			{
				this.mBaseControl.StopFlashTimer();
				this.mBaseControl.BorderStyle = this.mOriginalBorderStyle;
				this.mFlashEnabled = false;
			}
			this.EndFlashing();
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			this.mBaseControl = this.Control as LvProgressBar;
			if(this.Control is LvProgressBar)
			{
				// This border style is the one restored after flashing.
				mOriginalBorderStyle = ((LvProgressBar)this.Control).BorderStyle;
			}
			else
			{
				mOriginalBorderStyle = BorderStyle.None;
			}
		}

		#endregion Designer connection/data exchange

		#region Designer data exchange


		public void GetColorConnectionData()
		{
			DragConnectionData lDragConnectionData = mDragEventArgs.Data.GetData(typeof(DragConnectionData)) as DragConnectionData;
			if(lDragConnectionData != null)
			{

				// Declare a cancelable "transaction" for the serialization mechanism
				IDesignerHost lDesignerHost = (IDesignerHost)this.GetService(typeof(IDesignerHost));
                DesignerTransaction lTransaction = null;
                // All property changes below belong to one transaction, committed at the end.
                lTransaction = lDesignerHost.CreateTransaction("Load Components");
				// Update related color connection properties
				PropertyDescriptor lPropertyDesc = TypeDescriptor.GetProperties(this.Component)["ColorServerName"];
				// Each property is set only when it exists with the expected type; otherwise that
				// field is skipped.
				if((null != lPropertyDesc) && (lPropertyDesc.PropertyType == typeof(string)))
					lPropertyDesc.SetValue(this.Component, lDragConnectionData.ServerName);
				
				lPropertyDesc = TypeDescriptor.GetProperties(this.Component)["ColorItemName"];
				if((null != lPropertyDesc) && (lPropertyDesc.PropertyType == typeof(string)))
				{
					// Array items get a "[]" suffix, so dimension 1 with item name Temp stores
					// Temp[]; the suffix is appended to the drag data object itself.
					if (lDragConnectionData.dimension > 0)
						lDragConnectionData.ItemName += "[]";
					lPropertyDesc.SetValue(this.Component, lDragConnectionData.ItemName);
				}

				lPropertyDesc = TypeDescriptor.GetProperties(this.Component)["ColorAccessRights"];
				if((null != lPropertyDesc) && (lPropertyDesc.PropertyType == typeof(xhmiAccessRights)))
					lPropertyDesc.SetValue(this.Component, lDragConnectionData.AccessRights);

				lPropertyDesc = TypeDescriptor.GetProperties(this.Component)["ColorItemType"];
				if((null != lPropertyDesc) && (lPropertyDesc.PropertyType == typeof(xhmiItemType)))
					lPropertyDesc.SetValue(this.Component, lDragConnectionData.ItemType);

				ISelectionService s = (ISelectionService)this.GetService(typeof(ISelectionService));
				if (s != null) 
				{
					// Selecting nothing and then the component again gives selection listeners a
					// fresh selection of it.
					object[] tmp = new object[0];
					s.SetSelectedComponents(tmp);
					tmp = new object[] { this.Component };
					s.SetSelectedComponents(tmp);
				}
                lTransaction.Commit();
			}
		}
		#endregion Designer data exchange
	}
}
