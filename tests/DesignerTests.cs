/*
 * Drives the ControlLib designers and their type editors on a live design surface and checks what
 * they change on the control. The constructor feeds one shared log from two sources: each
 * component change as Member=NewValue, and "commit" each time a designer transaction closes.
 * Comparing that log shows both which properties a drop set and that they were all set before a
 * single commit. Create must run before Drop, because it adds the control to the root form and
 * switches on its designer's drag and drop. Choose and EditFile then answer the menu or file
 * dialog that a drop or an editor opens, so no user is needed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using vellaro.logiVis.ControlLib;
using vellaro.logiVis.Designer.Common;
using Xunit;

namespace vellaro.logiVis.Tests
{
    /// <summary>
    /// The ControlLib designers hosted as the forms designer hosts them: a DesignSurface with a
    /// Form root, each control created through the IDesignerHost, drag and drop switched on, and a tag
    /// dropped as DragEnter/DragOver (KeyState 1 left, 2 right) and DragDrop raised on the control.
    /// </summary>
    public class DesignerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test and calls Dispose after it, so each test gets a
        /// fresh surface, host and log.
        /// </summary>
        private readonly DesignSurface mSurface = new DesignSurface(typeof(Form));
        private readonly IDesignerHost mHost;
        /// <summary>
        /// Written by both handlers wired in the constructor; a test that changes a control before
        /// the step under test clears it first.
        /// </summary>
        private readonly List<string> mLog = new List<string>();

        public DesignerTests()
        {
            mHost = (IDesignerHost)mSurface.GetService(typeof(IDesignerHost));
            // Every closed transaction adds one "commit", so a drop done in one transaction ends
            // the expected logs with a single "commit" after its property changes.
            mHost.TransactionClosed += (s, e) => mLog.Add("commit");
            ((IComponentChangeService)mSurface.GetService(typeof(IComponentChangeService))).ComponentChanged +=
                (s, e) => mLog.Add(e.Member.Name + "=" + e.NewValue);
        }

        public void Dispose()
        {
            mSurface.Dispose();
        }

        private T Create<T>() where T : Control
        {
            return (T)Create(typeof(T));
        }

        private Control Create(Type pType)
        {
            // Creating through the host sites the component and attaches its designer; the name is
            // the type name plus 1, e.g. TagNumBlock1.
            Control lControl = (Control)mHost.CreateComponent(pType, pType.Name + "1");
            ((Form)mHost.RootComponent).Controls.Add(lControl);
            ((DefaultControlDesigner)mHost.GetDesigner(lControl)).EnableDragDrop(true);
            return lControl;
        }

        private static void Drop(Control pControl, string pItem, int pDimension, int pKeyState)
        {
            // Calling through IDropTarget runs the control's handlers that raise DragEnter,
            // DragOver and DragDrop, as a real drag would.
            IDropTarget lTarget = pControl;
            // A positive dimension shows up as "[]" on the bound item name: Level with 3 becomes
            // Level[], while Speed with 0 stays Speed.
            DataObject lData = new DataObject(new DragConnectionData(pItem, xhmiItemType.ARRAYFLOAT, pDimension, "Tank level", "m", 0, 10));
            // Enter and Over carry the key state that selects left or right handling; the drop
            // itself passes key state 0 and Copy as its effect.
            lTarget.OnDragEnter(new DragEventArgs(lData, pKeyState, 0, 0, DragDropEffects.All, DragDropEffects.None));
            lTarget.OnDragOver(new DragEventArgs(lData, pKeyState, 0, 0, DragDropEffects.All, DragDropEffects.None));
            lTarget.OnDragDrop(new DragEventArgs(lData, 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy));
        }

        /// <summary>Returns the texts offered by a menu the drop opened (private to its owner), clicking pChoice.</summary>
        private static List<string> Choose(object pOwner, Type pType, string pField, string pChoice)
        {
            // GetField returns null for an unknown name, so a renamed field makes this line throw
            // NullReferenceException.
            ContextMenuStrip lMenu = (ContextMenuStrip)pType.GetField(pField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pOwner);
            List<string> lTexts = new List<string>();
            List<ToolStripItem> lItems = new List<ToolStripItem>();
            // Only two levels are walked, the top items and their direct drop-down items; the
            // foreach cast throws if a top item is not a ToolStripMenuItem.
            foreach (ToolStripMenuItem lItem in lMenu.Items)
            {
                lItems.Add(lItem);
                foreach (ToolStripItem lSubItem in lItem.DropDownItems)
                    lItems.Add(lSubItem);
            }
            // Every item whose text starts with pChoice is clicked, so a prefix shared by several
            // entries clicks them all; all texts are returned in menu order, e.g. Value then
            // Color.
            foreach (ToolStripItem lItem in lItems)
            {
                lTexts.Add(lItem.Text);
                if (lItem.Text.StartsWith(pChoice))
                    lItem.PerformClick();
            }
            return lTexts;
        }

        /// <summary>What the property grid hands a type editor: the edited control and an editor service.</summary>
        private class GridContext : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public object Instance { get; set; }
            public IContainer Container { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            /// <summary>
            /// Returns itself for any requested type, so an editor asking for
            /// IWindowsFormsEditorService gets this object and its ShowDialog shows the form
            /// modally.
            /// </summary>
            public object GetService(Type pType) { return this; }
            public void CloseDropDown() { }
            public void DropDownControl(Control pControl) { }
            public DialogResult ShowDialog(Form pForm) { return pForm.ShowDialog(); }
        }

        /// <summary>Opens the property's editor, answers its file dialog with pFile and returns what the editor gives the grid.</summary>
        private static object EditFile(Control pControl, string pProperty, string pFile)
        {
            PropertyDescriptor lProperty = TypeDescriptor.GetProperties(pControl)[pProperty];
            // A Windows Forms timer ticks through this thread's message loop, which the modal
            // dialog keeps running, so the tick can fill the dialog while EditValue is blocked
            // inside it.
            using (Timer lTimer = new Timer { Interval = 50 })
            {
                lTimer.Tick += delegate
                {
                    // Polls every 50 ms for a form titled Open; the timer stops before the clicks
                    // so a later tick does not act a second time.
                    Form lDialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Open");
                    if (lDialog != null)
                    {
                        lTimer.Stop();
                        // The only combo box that accepts typed text is the one not styled
                        // DropDownList; the path goes there before Open is clicked.
                        lDialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = pFile;
                        lDialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                    }
                };
                lTimer.Start();
                GridContext lContext = new GridContext { Instance = pControl };
                // The same object is passed as descriptor context and as service provider;
                // whatever EditValue returns is what the test compares.
                return ((UITypeEditor)lProperty.GetEditor(typeof(UITypeEditor))).EditValue(lContext, lContext, lProperty.GetValue(pControl));
            }
        }

        [Theory]
        [InlineData(typeof(LvBitCheckBox))]
        [InlineData(typeof(LineControl))]
        public void LeftDropBindsTheTagInOneTransaction(Type pType)
        {
            Drop(Create(pType), "Level", 3, 1);

            // Four property sets, with the array mark on the item name, then one commit for the
            // whole drop.
            Assert.Equal(new[] { "ServerName=vellaro.webSERVER", "ItemName=Level[]", "AccessRights=OPCReadWrite", "ItemType=ARRAYFLOAT", "commit" }, mLog);
        }

        [Fact]
        public void TagNumBlockLeftDropKeepsATypedCaptionAndAddsTheArrayMarkOnce()
        {
            TagNumBlock lBlock = Create<TagNumBlock>();
            lBlock.Caption = "Typed";
            // Clearing drops the entries that setting Caption made; Caption is absent from the
            // expected log, which shows the drop left the typed text alone.
            mLog.Clear();
            Drop(lBlock, "Level", 3, 1);

            Assert.Equal("Typed", lBlock.Caption);
            Assert.Equal(new[] { "ServerName=vellaro.webSERVER", "ItemName=Level[]", "AccessRights=OPCReadWrite", "ItemType=ARRAYFLOAT", "commit" }, mLog);
        }

        [Fact]
        public void ProgressBarDropOffersValueOrColorAndBindsTheChosenOne()
        {
            LvProgressBar lBar = Create<LvProgressBar>();
            IDesigner lDesigner = mHost.GetDesigner(lBar);
            Drop(lBar, "Speed", 0, 1);
            // With key state 1 the progress bar opens its designer's menu instead of binding;
            // choosing Value binds Speed to ItemName.
            Assert.Equal(new[] { "Value", "Color" }, Choose(lDesigner, lDesigner.GetType(), "mContextMenuStrip", "Value"));
            Drop(lBar, "Alarm", 0, 1);
            // A second drop reuses the same menu field; choosing Color binds Alarm to the colour
            // item and its type.
            Choose(lDesigner, lDesigner.GetType(), "mContextMenuStrip", "Color");

            Assert.Equal("Speed", lBar.ItemName);
            Assert.Equal("Alarm", lBar.ColorItemName);
            Assert.Equal(xhmiItemType.ARRAYFLOAT, lBar.ColorItemType);
        }

        [Fact]
        public void RightDropAddsTheChosenPropertyToTheDynamicPropertiesOnly()
        {
            TagNumBlock lBlock = Create<TagNumBlock>();
            Drop(lBlock, "Speed", 0, 2);
            // The field is looked up on LvBaseControl because GetField does not return private
            // fields declared on a base type; key state 2 opens this menu, whose entries show the
            // property type.
            List<string> lOffered = Choose(lBlock, typeof(LvBaseControl), "mContextMenuStrip1", "Visible");

            Assert.Contains("Width (System.Int32)", lOffered);
            CollDynProperties lDyn = Assert.Single(lBlock.DynProp_Collection.Cast<CollDynProperties>());
            Assert.Equal("Visible", lDyn.PropertyName);
            Assert.Equal("Speed", lDyn.ItemName);
            // ItemName stays null, so the right drop bound only through the dynamic property.
            Assert.Null(lBlock.ItemName);
        }

        [Fact]
        public void EachDesignerHidesThePropertiesItFiltersOut()
        {
            // The component's properties pass the designer host's filter (PreFilterProperties); the type's do not.
            Control[] lControls = { Create<BitmapView>(), Create<LvCtrlComboBox>(), Create<LvProgressBar>(), Create<TagNumBlock>() };
            // Each row lists, by index, the names hidden on the matching control in lControls.
            string[][] lHidden = { new[] { "Font", "ForeColor" }, new[] { "BackColor" }, new[] { "Font", "ForeColor" }, new[] { "Visible", "Dock", "Tag" } };
            for (int i = 0; i < lControls.Length; i++)
            {
                foreach (string lName in lHidden[i])
                {
                    Assert.NotNull(TypeDescriptor.GetProperties(lControls[i].GetType())[lName]);
                    Assert.Null(TypeDescriptor.GetProperties(lControls[i])[lName]);
                }
            }
            // Font is hidden on BitmapView and LvProgressBar but must remain on TagNumBlock.
            Assert.NotNull(TypeDescriptor.GetProperties(lControls[3])["Font"]);
            // LineControl keeps ItemType in its collection and only marks it not browsable.
            Assert.False(TypeDescriptor.GetProperties(Create<LineControl>())["ItemType"].IsBrowsable);
        }

        [Fact]
        public void FileEditorsGiveTheChosenFileToTheGrid()
        {
            // The grid sets what the editor returns through the property's descriptor.
            Assert.Equal("/bin/true", EditFile(Create<ExtLink>(), "Command", "/bin/true"));
            // Each call pairs a control with a property that has a file editor; the chosen path
            // must come back unchanged.
            Assert.Equal("/bin/true", EditFile(Create<LvProgressBar>(), "BarPicture", "/bin/true"));
            Assert.Equal("/bin/true", EditFile(Create<BitmapView>(), "PicturePath", "/bin/true"));
            Assert.Equal("/bin/true", EditFile(Create<BitmapAnchor>(), "DefaultPicture", "/bin/true"));
        }
    }
}
