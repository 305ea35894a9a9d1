using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace vellaro.logiVis.Designer.Common
{
	public class DefaultControlDesigner : System.Windows.Forms.Design.ControlDesigner{
		public override void Initialize(IComponent component){
			base.Initialize (component);
			// Starts with drag-drop off; callers can switch it on through the public
			// EnableDragDrop below.
			EnableDragDrop(false);
		}

		public override bool CanBeParentedTo(IDesigner parentDesigner){
			return true;
		}		
		
		/// <summary>
		/// Hides the protected base method so that code outside the designer can toggle drag-drop.
		/// </summary>
		public new void EnableDragDrop (bool enable) {
			base.EnableDragDrop(enable);
		}

		/// <summary>
		/// Only a DragConnectionData payload gets the Copy effect; any other data keeps the effect
		/// the base handler set.
		/// </summary>
		protected override void OnDragEnter (DragEventArgs de) {
			base.OnDragEnter (de);
			
			// Check if the user is dragging a Variable...
			DragConnectionData DCD = de.Data.GetData (typeof(DragConnectionData)) as DragConnectionData;
			
			if(DCD != null){
				// ...if yes, accept the drag/drop.
				de.Effect = DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// Repeats the check from OnDragEnter, because the effect is set again on every drag-over
		/// event.
		/// </summary>
		protected override void OnDragOver (DragEventArgs de) {
			base.OnDragOver (de);

			// Check if the user is dragging a Variable...
			DragConnectionData DCD = de.Data.GetData (typeof(DragConnectionData)) as DragConnectionData;
			
			if(DCD != null){
				// ...if yes, accept the drag/drop.
				de.Effect = DragDropEffects.Copy;
			}
		}

		protected override void OnDragDrop (DragEventArgs de) {
			base.OnDragDrop (de);
			// Check if the user is dragging a Variable...
			DragConnectionData DCD = de.Data.GetData (typeof(DragConnectionData)) as DragConnectionData;

			// Properties are matched by name and exact type, so a control without one of them, or
			// with another type, keeps its own value.
			if(DCD != null){
				// Get a reference to the design surface's host.
				IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
				DesignerTransaction transaction = null;
				PropertyDescriptor item;

				// Create a designer transaction.
				transaction = host.CreateTransaction("Load Components");
				
				// Set the server name
				item = TypeDescriptor.GetProperties(Component)["ServerName"];
				if (item != null && item.PropertyType == typeof(string)){
					item.SetValue(Component, DCD.ServerName);
				}

				// Set the item name
				item = TypeDescriptor.GetProperties(Component)["ItemName"];
				if (item != null && item.PropertyType == typeof(string)){
					if(DCD.dimension > 0){
						// This changes the payload object itself; for example, item "Level" with
						// dimension 3 is stored as "Level[]".
						DCD.ItemName += "[]";
					}
					item.SetValue(Component, DCD.ItemName);
				}

				// Set the access rights
				item = TypeDescriptor.GetProperties(Component)["AccessRights"];
				if (item != null && item.PropertyType == typeof(xhmiAccessRights)){
					item.SetValue(Component, DCD.AccessRights);
				}

				// Set the item type
				item = TypeDescriptor.GetProperties(Component)["ItemType"];
				if (item != null && item.PropertyType == typeof(xhmiItemType)){
					item.SetValue(Component, DCD.ItemType);
				}

				// Get a reference to the design surface's selection service.
				ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
				// Clear current selection.
				if (selectionService != null){
					// The selection is cleared first and only then set to the dropped component
					// alone.
					object[] selection = {};
					selectionService.SetSelectedComponents(selection);
					// Select only the Component currently being dropped.
					selection = new object[] {Component};
					selectionService.SetSelectedComponents(selection);
				}

				// Commit the transaction.
				transaction.Commit();
			}
		}

		/// <summary>
		/// Removing entries only hides them from the property grid; the control keeps the
		/// properties.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties) {
			base.PreFilterProperties (properties);
			// Hide a bunch of properties from the property grid.
			properties.Remove("Visible");
			properties.Remove("AllowDrop");
			properties.Remove("BackgroundImageLayout");
			properties.Remove("UseWaitCursor");
			properties.Remove("AutoValidate");
			properties.Remove("AutoSize");
			properties.Remove("AutoSizeMode");
			properties.Remove("MaximumSize");
			properties.Remove("MinimumSize");
			properties.Remove("Padding");
			properties.Remove("ContextMenuStrip");
			properties.Remove("BackgroundImage");
			properties.Remove("Cursor");
			properties.Remove("RightToLeft");
			properties.Remove("ContextMenu");
			properties.Remove("Enabled");
			properties.Remove("ImeMode");
			properties.Remove("Tag");
			properties.Remove("Locked");
			properties.Remove("Modifiers");
			properties.Remove("CausesValidation");
			properties.Remove("Anchor");
			properties.Remove("AutoScroll");
			properties.Remove("AutoScrollMargin");
			properties.Remove("AutoScrollMinSize");
			properties.Remove("Dock");
			properties.Remove("DockPadding");
			properties.Remove("Data");
			properties.Remove("AccessibleDescription");
			properties.Remove("AccessibleRole");
			properties.Remove("AccessibleName");
			properties.Remove("DataBindings");
		}

		protected override void PreFilterEvents(IDictionary events) {
			base.PreFilterEvents (events);
			// Clear the events list.
			events.Clear();
		}

		/// <summary>
		/// The base handler is not called; the SizeAll cursor goes to the parent of the root
		/// component.
		/// </summary>
		protected override void OnSetCursor () {
			IDesignerHost host = (IDesignerHost)GetService(typeof(System.ComponentModel.Design.IDesignerHost));
			if(host != null){
				Control c = host.RootComponent as Control;
				if(c != null && c.Parent != null){
					c.Parent.Cursor = Cursors.SizeAll;
				}
			}
		}
	}
}
