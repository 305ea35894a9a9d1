/*
 * Designer that binds a numeric block to a tag dropped on it with the left mouse button, and makes
 * a borderless block visible at design time. A tag drop copies the server, caption, item name,
 * access rights and item type onto same-named properties in one transaction. It then reselects the
 * component and calls EndFlashing. Any other drop goes to the base designer. When BorderStyle is
 * None, a dashed outline is painted as an adornment so the block can still be located and sized.
 */
using vellaro.logiVis.Designer.Common;
using vellaro.logiVis.Model;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace vellaro.logiVis.ControlLib
{
    internal class TagNumBlockDesigner : LvBaseControlDesigner
    {
        protected override void OnDragDrop(DragEventArgs de)
        {
            // A drop carrying any other data, and a right-button drop (the binding menu), get only
            // the base handling; a left drop of a tag is handled here alone, so it is bound once,
            // in one transaction.
            DragConnectionData ldata = de.Data.GetData(typeof(DragConnectionData)) as DragConnectionData;
            if (ldata == null || MouseButton == MouseButtons.Right)
            {
                base.OnDragDrop(de);
            }
            else
            {
                IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
                DesignerTransaction lTransaction = null;
                lTransaction = host.CreateTransaction("Load Components");

                PropertyDescriptor lPropertyDescriptor = TypeDescriptor.GetProperties(Component)["ServerName"];
                if (lPropertyDescriptor != null)
                {
                    if (lPropertyDescriptor.PropertyType == typeof(string))
                    {
                        lPropertyDescriptor.SetValue(Component, ldata.ServerName);
                    }
                }
                lPropertyDescriptor = TypeDescriptor.GetProperties(Component)["Caption"];
                if (lPropertyDescriptor != null)
                {
                    // A caption the user has already set is kept. An empty one takes the
                    // description, or else the bare item name, before any "[]" is added below.
                    if ((lPropertyDescriptor.GetValue(Component) == null) || (string.IsNullOrEmpty(lPropertyDescriptor.GetValue(Component).ToString())))
                    {
                        if (!string.IsNullOrEmpty(ldata.description))
                        {
                            lPropertyDescriptor.SetValue(Component, ldata.description);
                        }
                        else if (!string.IsNullOrEmpty(ldata.ItemName))
                        {
                            lPropertyDescriptor.SetValue(Component, ldata.ItemName);
                        }
                    }
                }
                lPropertyDescriptor = TypeDescriptor.GetProperties(Component)["ItemName"];
                if (lPropertyDescriptor != null)
                {
                    if (lPropertyDescriptor.PropertyType == typeof(string))
                    {
                        // For an array tag, "Temp" with dimension 2 is stored as "Temp[]". The
                        // dropped data's ItemName is changed too.
                        if (ldata.dimension > 0)
                        {
                            ldata.ItemName += "[]";
                        }
                        lPropertyDescriptor.SetValue(Component, ldata.ItemName);
                    }
                }
                lPropertyDescriptor = TypeDescriptor.GetProperties(Component)["AccessRights"];
                if (lPropertyDescriptor != null)
                {
                    if (lPropertyDescriptor.PropertyType == typeof(xhmiAccessRights))
                    {
                        lPropertyDescriptor.SetValue(Component, ldata.AccessRights);
                    }
                }
                lPropertyDescriptor = TypeDescriptor.GetProperties(Component)["ItemType"];
                if (lPropertyDescriptor != null)
                {
                    if (lPropertyDescriptor.PropertyType == typeof(xhmiItemType))
                    {
                        lPropertyDescriptor.SetValue(Component, ldata.ItemType);
                    }
                }
                ISelectionService lSelectionService = GetService(typeof(ISelectionService)) as ISelectionService;
                if (lSelectionService != null)
                {
                    // Select nothing (so that we can select again).
                    object[] objects = new object[0];
                    lSelectionService.SetSelectedComponents(objects);
                    // Select the component that owns this designer.
                    objects = new object[1];
                    objects[0] = Component;
                    lSelectionService.SetSelectedComponents(objects);
                }
                lTransaction.Commit();
                // This is reached only on the tag-drop branch, after the transaction has been
                // committed.
                EndFlashing();
            }
        }

        protected override void OnPaintAdornments(PaintEventArgs pPaintEventArgs)
        {
            PropertyDescriptor lPropertyDescriptor = TypeDescriptor.GetProperties(Component)["BorderStyle"];
            if (lPropertyDescriptor != null)
            {
                object lValue = lPropertyDescriptor.GetValue(Component);
                // The boxed value matches only a Windows Forms BorderStyle.None, so the outline is
                // drawn only for borderless blocks.
                if (lValue.Equals(BorderStyle.None))
                {
                    DrawDesignTimeBorder(pPaintEventArgs.Graphics, (Control)Component);
                }
            }
        }

        private static void DrawDesignTimeBorder(Graphics pGraphics, Control pControl)
        {
            Rectangle contentBounds = pControl.ClientRectangle;
            Color backColor = pControl.BackColor;
            // The outline contrasts with the background: on a dark background it is lightened, so
            // black, with brightness 0, gives a light border; otherwise it is darkened.
            Color borderColor = backColor.GetBrightness() < 0.5f ? ControlPaint.Light(pControl.BackColor) : ControlPaint.Dark(pControl.BackColor);

            using (Pen pen = new Pen(borderColor))
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                // DrawRectangle covers width+1 by height+1 pixels, so shrinking by one keeps the
                // right and bottom edges inside the client area. A 100×20 client gives edges at x
                // 0 to 99 and y 0 to 19.
                contentBounds.Width--;
                contentBounds.Height--;
                pGraphics.DrawRectangle(pen, contentBounds);
            }
        }
    }
}
