/*
 * Designer that binds a control to a tag dropped onto it. After the base drop handling, a
 * DragConnectionData payload is copied onto the component's properties by name through
 * TypeDescriptor, all within one designer transaction. Each property is set only if it exists and
 * has the expected type, and the label is filled only when empty. Finally the component is
 * deselected and selected again so the property grid shows the new values.
 */
using vellaro.logiVis.Designer.Common;
using vellaro.logiVis.Model;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace vellaro.logiVis.ControlLib
{
   internal class TagInOutFieldDesigner : LvBaseControlDesigner
   {
      protected override void OnDragDrop(DragEventArgs de)
      {
         // The base handling runs for every drop, including drops without tag data.
         base.OnDragDrop(de);
         DragConnectionData ldata = de.Data.GetData(typeof(DragConnectionData)) as DragConnectionData;
         if (ldata != null)
         {
            IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            DesignerTransaction lTransaction = null;
            // Grouping the property writes in one transaction lets the designer record and undo
            // the whole binding as one change.
            lTransaction = host.CreateTransaction("Load Components");

            PropertyDescriptor lPropertyDescriptor = TypeDescriptor.GetProperties(Component)["ServerName"];
            if (lPropertyDescriptor != null)
            {
               if (lPropertyDescriptor.PropertyType == typeof(string))
               {
                  lPropertyDescriptor.SetValue(Component, ldata.ServerName);
               }
            }
            lPropertyDescriptor = TypeDescriptor.GetProperties(Component)["LabelName"];
            if (lPropertyDescriptor != null)
            {
               // An existing label is kept. An empty one takes the description or, failing that,
               // the item name. For example, description "" and item "Level" gives "Level". The
               // name does not yet have any "[]" suffix at this point.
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
                  if (ldata.dimension > 0)
                  {
                     // An array tag gets "[]" appended, so "Level" with dimension 1 becomes
                     // "Level[]". The suffix is written into the dropped data object itself.
                     ldata.ItemName += "[]";
                  }
                  lPropertyDescriptor.SetValue(Component, ldata.ItemName);
               }
            }
            lPropertyDescriptor = TypeDescriptor.GetProperties(Component)["AccessRights"];
            if (lPropertyDescriptor != null)
            {
               // The access rights and the item type are copied only when the property has exactly
               // the matching enum type.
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
            // The transaction is committed only after the selection is reset, so that step is part
            // of the same unit.
            lTransaction.Commit();
         }
      }
   }
}
