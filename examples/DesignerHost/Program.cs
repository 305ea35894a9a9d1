using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Windows.Forms;
using vellaro.logiVis.ControlLib;
using vellaro.logiVis.Designer.Common;

// Does the forms designer host's part for the ControlLib controls: a DesignSurface with a Form root,
// each control created through the IDesignerHost (so its designer initialises) with drag and drop on,
// tag drops delivered to the designers as the forms designer delivers them, and menus answered by
// clicking their items. Prints the bindings and the properties each designer leaves visible.
static class Program
{
    static IDesignerHost sHost;

    [STAThread]
    static void Main()
    {
        DesignSurface lSurface = new DesignSurface(typeof(Form));
        sHost = (IDesignerHost)lSurface.GetService(typeof(IDesignerHost));
        sHost.TransactionClosed += (s, e) => { if (sHost != null) Console.WriteLine("  transaction closed (commit={0})", e.TransactionCommitted); };
        ((IComponentChangeService)lSurface.GetService(typeof(IComponentChangeService))).ComponentChanged +=
            (s, e) => Console.WriteLine("  {0}.{1} = {2}", ((IComponent)e.Component).Site.Name, e.Member.Name, e.NewValue);
        Form lForm = (Form)sHost.RootComponent;
        List<Control> lControls = new List<Control>();
        foreach (Type lType in typeof(LvBaseControl).Assembly.GetTypes())
        {
            if (lType.IsPublic && typeof(LvBaseControl).IsAssignableFrom(lType))
            {
                Control lControl = (Control)sHost.CreateComponent(lType, lType.Name + "1");
                lForm.Controls.Add(lControl);
                ((DefaultControlDesigner)sHost.GetDesigner(lControl)).EnableDragDrop(true);
                lControls.Add(lControl);
            }
        }

        Console.WriteLine("Left drop of tag Level[3] on TagNumBlock1:");
        Control lNumBlock = lControls.Find(c => c is TagNumBlock);
        Drop(lNumBlock, new DragConnectionData("Level", xhmiItemType.ARRAYFLOAT, 3, "Tank level", "m", 0, 10), 1);

        Console.WriteLine("Left drop of tag Alarm on LvProgressBar1, menu:");
        Control lBar = lControls.Find(c => c is LvProgressBar);
        Drop(lBar, new DragConnectionData("Alarm", xhmiItemType.LONG, 0, "", "", 0, 0), 1);
        Choose(Menu(sHost.GetDesigner(lBar), sHost.GetDesigner(lBar).GetType(), "mContextMenuStrip").Items, "Color");

        Console.WriteLine("Right drop of tag Speed on LvProgressBar1, menu:");
        Drop(lBar, new DragConnectionData("Speed", xhmiItemType.LONG, 0, "", "", 0, 0), 2);
        Choose(Menu(lBar, typeof(LvBaseControl), "mContextMenuStrip1").Items, "Width");
        foreach (CollDynProperties lDyn in ((LvBaseControl)lBar).DynProp_Collection)
        {
            Console.WriteLine("  dynamic property {0} <- {1}:{2} ({3}, {4})", lDyn.PropertyName, lDyn.ServerName, lDyn.ItemName, lDyn.ItemType, lDyn.AccessRights);
        }

        // The type descriptor asks the designer host's filter, i.e. each designer's PreFilterProperties.
        Console.WriteLine("Properties left visible by the designers:");
        foreach (Control lControl in lControls)
        {
            List<string> lNames = new List<string>();
            foreach (PropertyDescriptor lProperty in TypeDescriptor.GetProperties(lControl, new Attribute[] { BrowsableAttribute.Yes }))
            {
                lNames.Add(lProperty.Name);
            }
            Console.WriteLine("  {0} ({1}): {2}", lControl.Site.Name, sHost.GetDesigner(lControl).GetType().Name, string.Join(", ", lNames));
        }
        // Unloading removes each component in a transaction of its own; these are not printed.
        sHost = null;
        lSurface.Dispose();
    }

    // The forms designer raises DragEnter and DragOver on the control under the mouse (KeyState 1 left,
    // 2 right) and DragDrop once the button is released; the designer's EnableDragDrop hooks these events.
    static void Drop(Control pControl, DragConnectionData pData, int pKeyState)
    {
        IDropTarget lTarget = pControl;
        DataObject lData = new DataObject(pData);
        lTarget.OnDragEnter(new DragEventArgs(lData, pKeyState, 0, 0, DragDropEffects.All, DragDropEffects.None));
        lTarget.OnDragOver(new DragEventArgs(lData, pKeyState, 0, 0, DragDropEffects.All, DragDropEffects.None));
        lTarget.OnDragDrop(new DragEventArgs(lData, 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy));
    }

    // The menus are private to the designer and the control; a user would pick an item with the mouse.
    static ContextMenuStrip Menu(object pOwner, Type pType, string pField)
    {
        return (ContextMenuStrip)pType.GetField(pField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pOwner);
    }

    // Prints the offered items (submenus indented) and clicks the one whose text starts with pChoice.
    static void Choose(ToolStripItemCollection pItems, string pChoice, string pIndent = "    ")
    {
        foreach (ToolStripItem lItem in pItems)
        {
            Console.WriteLine(pIndent + lItem.Text);
            if (lItem is ToolStripMenuItem && ((ToolStripMenuItem)lItem).HasDropDownItems)
            {
                Choose(((ToolStripMenuItem)lItem).DropDownItems, pChoice, pIndent + "  ");
            }
            else if (lItem.Text.StartsWith(pChoice, StringComparison.Ordinal))
            {
                Console.WriteLine(pIndent + "-> chosen");
                lItem.PerformClick();
            }
        }
    }
}
