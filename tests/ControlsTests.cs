/*
 * Exercises the runtime controls through a real LvView. Open writes page, project and
 * server-mapping XML into a per-instance temp folder, loads the project and returns the first
 * page's controls keyed by Name. Tests feed values in with ValueChanged or UpdateView and trigger
 * user input with Raise, which calls protected event methods by reflection. They then check
 * properties, rendered pixels (Pixel, Ink) or the writes that the in-memory server collected.
 * Written reads those shared writes only under this instance's server name. Dispose releases the
 * view and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using vellaro.logiVis.Comm;
using vellaro.logiVis.Model;
using vellaro.logiVis.View;
using Xunit;

namespace vellaro.logiVis.Tests
{
    /// <summary>
    /// The runtime controls (logiVis.Controls) as a project's pages create them through the control
    /// mapping, fed with values through ValueChanged/UpdateView; writes go through LvView.SetTagValue
    /// and the data manager to an in-memory server (ControlLibTests.MemoryServer).
    /// </summary>
    public class ControlsTests : IDisposable
    {
        /// <summary>
        /// Picture data written to anim.gif in the indicator test and shown by the bitmap anchor
        /// for values 2 to 9.
        /// </summary>
        private const string GifBase64 = "R0lGODlhAgACAPAAAP8AAAAAACH5BAAFAAAAIf8LTkVUU0NBUEUyLjADAQAAACwAAAAAAgACAAACAoRRACH5BAAFAAAALAAAAAACAAIAgAAA/wAAAAIChFEAOw==";
        /// <summary>
        /// Shared across all instances of the class and incremented atomically, so every test
        /// instance gets a distinct server name.
        /// </summary>
        private static int sCount;
        /// <summary>
        /// Prefixes every write the in-memory server records for this instance, for example
        /// "CT3/Flow=33.5:Double". Written filters on this prefix.
        /// </summary>
        private readonly string mSrv = "CT" + Interlocked.Increment(ref sCount);
        /// <summary>
        /// A fresh folder per instance, so the page and project files of one test never collide
        /// with another's.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "CtrlTests" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Null until Open or a test assigns it. Tests that only call static formatting never
        /// create one.
        /// </summary>
        private LvView mView;

        public ControlsTests()
        {
            // The folder must exist before Open writes files into it.
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            // Some tests never create a view, so the null check is needed.
            if (mView != null)
                mView.Dispose();
            // Recursive delete removes the page files, the project, the server mapping and any
            // picture together.
            Directory.Delete(mDir, true);
        }

        /// <summary>The binding of a control to tag pName of the test server.</summary>
        private string Bind(string pName, string pType, string pRights = "OPCReadWrite")
        {
            // Produces the binding elements every bound control in these tests uses. Only the
            // name, type and rights vary, and the scan rate is fixed at 500.
            return "<ServerName value=\"" + mSrv + "\"/><ItemName value=\"" + pName + "\"/><ItemType value=\"" + pType + "\"/><AccessRights value=\"" + pRights + "\"/><ScanRate value=\"500\"/>";
        }

        /// <summary>
        /// Writes the pages (file name, Controls content; "Pop*" pages are popups) with a project that
        /// starts on the first one, loads it as the viewer does and returns the first page's controls
        /// by Name.
        /// </summary>
        private Dictionary<string, LvCtrlBase> Open(params string[] pPages)
        {
            // pPages alternates file name and Controls content, so Open("A.xml", x, "Pop.xml", y)
            // gives two pages, with only Pop.xml a popup.
            string lNodes = "";
            for (int i = 0; i < pPages.Length; i += 2)
            {
                // Every page gets the same 400x300 client size. The controls' own Size values are
                // checked against that surface.
                File.WriteAllText(Path.Combine(mDir, pPages[i]), "<Page><ClientSize value=\"400, 300\"/><Controls>" + pPages[i + 1] + "</Controls></Page>");
                // StartsWith returns a bool, so the PopupDialog value is the bool's text form
                // ("True" or "False").
                lNodes += "<Page><Name value=\"" + pPages[i] + "\"/><URL value=\"" + pPages[i] + "\"/><PopupDialog value=\"" + pPages[i].StartsWith("Pop") + "\"/></Page>";
            }
            // The first page named becomes the initial page.
            File.WriteAllText(Path.Combine(mDir, "Project.xml"), "<Project><InitialPage value=\"" + pPages[0] + "\"/><Language value=\"English\"/><Nodes>" + lNodes + "</Nodes></Project>");
            // Maps this instance's server name to the in-memory server type by its
            // assembly-qualified name, with empty component and init string.
            File.WriteAllText(Path.Combine(mDir, "SrvMapping.xml"), "<SrvMappings><logiVis.ServerMapping><ServerName value=\"" + mSrv + "\"/>" +
                "<ServerPlugin value=\"" + typeof(ControlLibTests.MemoryServer).AssemblyQualifiedName + "\"/><Component value=\"\"/><InitString value=\"\"/></logiVis.ServerMapping></SrvMappings>");

            // Exceptions messaging lets a failing load or write surface as an exception in the
            // test rather than in some other form.
            mView = new LvView(LvView.LvMessagingType.Exceptions);
            // A relative name, so the mapping file is found relative to the test's working
            // directory, not in mDir.
            mView.LoadCtrlMapping("CtrlMapping.xml");
            // A local path, as pictures load from a local folder or over HTTP
            mView.LoadProject(Path.Combine(mDir, "Project.xml"));
            // Only the first page is loaded here. Other pages, such as Nav.xml or Pop.xml, are
            // left for the buttons to open.
            LvPage lPage = mView.GetPage(pPages[0]);
            // Avoids loading twice when LoadProject has already loaded the initial page.
            if (!lPage.PageLoaded)
                lPage.LoadPage(false);
            Dictionary<string, LvCtrlBase> lControls = new Dictionary<string, LvCtrlBase>();
            foreach (ILvTagView lTagView in lPage.Controls)
            {
                // Each page entry is a tag view whose GetControl yields the actual WinForms
                // control, which all these controls derive from LvCtrlBase.
                LvCtrlBase lCtrl = (LvCtrlBase)lTagView.GetControl();
                // Indexing by Name means a later control with the same Name replaces an earlier
                // one. The nameless group box is looked up by its empty Name.
                lControls[lCtrl.Name] = lCtrl;
            }
            return lControls;
        }

        private static LvTag Value(object pValue, LvTagBase.LvValueType pType)
        {
            // Builds a standalone tag of the given type with Good quality. Tests lower the quality
            // afterwards to simulate unusable values.
            LvTag lTag = new LvTag(new LvTagBase { TagType = pType });
            lTag.ValueRaw = pValue;
            lTag.TagQuality = LvTag.Quality.Good;
            return lTag;
        }

        /// <summary>Calls a control's protected event method (OnClick, OnKeyDown, OnMouseDown ...).</summary>
        private static void Raise(Control pControl, string pMethod, EventArgs pArgs)
        {
            // The lookup matches the argument's runtime type, so KeyEventArgs selects
            // OnKeyDown(KeyEventArgs), MouseEventArgs selects OnMouseDown or OnMouseUp, and
            // EventArgs.Empty selects OnClick(EventArgs).
            pControl.GetType().GetMethod(pMethod, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { pArgs.GetType() }, null).Invoke(pControl, new object[] { pArgs });
        }

        private static MouseEventArgs At(int pX, int pY)
        {
            // A single left click at the given client coordinates, with no wheel delta.
            return new MouseEventArgs(MouseButtons.Left, 1, pX, pY, 0);
        }

        /// <summary>The colour of one pixel of the control as it draws itself.</summary>
        internal static Color Pixel(Control pControl, int pX, int pY)
        {
            // Renders the whole control offscreen at its own size, so pX and pY are client
            // coordinates and the control need not be visible.
            using (Bitmap lBitmap = new Bitmap(pControl.Width, pControl.Height))
            {
                pControl.DrawToBitmap(lBitmap, new Rectangle(0, 0, pControl.Width, pControl.Height));
                return lBitmap.GetPixel(pX, pY);
            }
        }

        /// <summary>The bounds of the dark (text) pixels the control draws.</summary>
        private static Rectangle Ink(Control pControl)
        {
            // Starting from inverted extremes means the first dark pixel sets all four edges at
            // once.
            int lLeft = pControl.Width, lTop = pControl.Height, lRight = -1, lBottom = -1;
            using (Bitmap lBitmap = new Bitmap(pControl.Width, pControl.Height))
            {
                pControl.DrawToBitmap(lBitmap, new Rectangle(0, 0, pControl.Width, pControl.Height));
                for (int x = 0; x < lBitmap.Width; x++)
                    for (int y = 0; y < lBitmap.Height; y++)
                        if (lBitmap.GetPixel(x, y).GetBrightness() < 0.3f)
                        {
                            // Brightness below 0.3 counts as ink. Text and dark frames qualify,
                            // while light fills such as red at 0.5 do not.
                            lLeft = Math.Min(lLeft, x); lTop = Math.Min(lTop, y); lRight = Math.Max(lRight, x); lBottom = Math.Max(lBottom, y);
                        }
            }
            // FromLTRB takes exclusive right and bottom edges, hence the +1. A single dark pixel
            // at (5,7) gives the rectangle (5,7,1,1).
            return Rectangle.FromLTRB(lLeft, lTop, lRight + 1, lBottom + 1);
        }

        private static void AssertColor(Color pExpected, Color pActual)
        {
            // Comparing ARGB values avoids Color.Equals, which treats a named colour and the same
            // ARGB value as different.
            Assert.Equal(pExpected.ToArgb(), pActual.ToArgb());
        }

        /// <summary>Waits until the server has received pCount writes and returns them as "name=value:type".</summary>
        private string[] Written(int pCount)
        {
            // Writes is shared by every server instance in the process, so the prefix filter and
            // Substring strip "CT3/" and leave only this test's "Flow=33.5:Double" entries.
            Func<string[]> lWrites = () => ControlLibTests.MemoryServer.Writes.Where(w => w.StartsWith(mSrv + "/")).Select(w => w.Substring(mSrv.Length + 1)).ToArray();
            // Polls at most 100 times at 50 ms, about five seconds, and stops early once enough
            // writes arrived. With pCount 0 it returns at once.
            for (int i = 0; i < 100 && lWrites().Length < pCount; i++)
                Thread.Sleep(50);
            // Returns whatever has arrived even if fewer than pCount, so the assertion shows the
            // actual writes.
            return lWrites();
        }

        [Fact]
        public void StaticShapesAndTextDrawWhereThePageSays()
        {
            // The last group box has no settings at all and is reached through its empty Name.
            Dictionary<string, LvCtrlBase> c = Open("P.xml",
                "<LvCtrlLabel><Name value=\"Lbl\"/><Location value=\"10, 10\"/><Size value=\"120, 20\"/><Text value=\"Hello\"/></LvCtrlLabel>" +
                "<LvCtrlGroupBox><Name value=\"Grp\"/><Location value=\"50, 40\"/><Size value=\"100, 60\"/><BackColor value=\"Lavender\"/><Text value=\"Group\"/></LvCtrlGroupBox>" +
                "<LvCtrlLine><Name value=\"Line\"/><Location value=\"10, 110\"/><Size value=\"100, 3\"/><ForeColor value=\"Red\"/><StartPoint value=\"0, 1\"/><EndPoint value=\"99, 1\"/></LvCtrlLine>" +
                "<LvCtrlRectangle><Name value=\"Rect\"/><Location value=\"10, 120\"/><Size value=\"40, 20\"/><ForeColor value=\"SkyBlue\"/><FrameColor value=\"Navy\"/><FrameThickness value=\"4\"/><Border value=\"Frame2D\"/></LvCtrlRectangle>" +
                "<LvCtrlEllipse><Name value=\"Ell\"/><Location value=\"60, 120\"/><Size value=\"40, 20\"/><ForeColor value=\"Orange\"/></LvCtrlEllipse>" +
                "<LvCtrlGroupBox/>");

            Assert.Equal(new Rectangle(50, 40, 100, 60), c["Grp"].Bounds);
            Assert.Equal(new Rectangle(10, 10, 120, 20), c["Lbl"].Bounds);
            // (50,30) lies inside the 100x60 group box away from its caption and frame, so it
            // shows the BackColor.
            AssertColor(Color.Lavender, Pixel(c["Grp"], 50, 30));
            // The line runs from (0,1) to (99,1), so (50,1) is on the stroke.
            AssertColor(Color.Red, Pixel(c["Line"], 50, 1));
            // With FrameThickness 4, the corner pixel belongs to the Navy frame, while (20,10) in
            // the middle shows the SkyBlue fill.
            AssertColor(Color.Navy, Pixel(c["Rect"], 0, 0));
            AssertColor(Color.SkyBlue, Pixel(c["Rect"], 20, 10));
            // The centre of the 40x20 ellipse is inside its Orange fill.
            AssertColor(Color.Orange, Pixel(c["Ell"], 20, 10));
            // A group box given no settings paints with its default colours.
            AssertColor(c[""].BackColor, Pixel(c[""], 75, 75));
        }

        [Fact]
        public void ValueIsShownFormattedWithUnitDescriptionAndDynamicBackColour()
        {
            Dictionary<string, LvCtrlBase> c = Open("P.xml",
                "<LvCtrlTextOutField><Name value=\"Out\"/><Size value=\"120, 40\"/><FormatString value=\"{0:F1} %\"/><Alignment value=\"BottomRight\"/>" + Bind("Level", "LONG", "OPCRead") +
                "<DynColors><DynColor><Minimum value=\"0\"/><Maximum value=\"50\"/><Color value=\"Green\"/></DynColor><DynColor><Minimum value=\"51\"/><Maximum value=\"100\"/><Color value=\"Red\"/></DynColor></DynColors></LvCtrlTextOutField>" +
                "<LvCtrlConfigTextOutField><Name value=\"Cfg\"/><Size value=\"400, 24\"/><Units value=\"bar\"/><FormatString value=\"{0:F3}\"/>" + Bind("Pressure", "DOUBLE", "OPCRead") +
                "<Description><English value=\"Pressure\"/><German value=\"Druck\"/></Description></LvCtrlConfigTextOutField>" +
                "<LvCtrlTextOutField><Name value=\"Mid\"/><Size value=\"120, 40\"/>" + Bind("Level", "LONG", "OPCRead") + "</LvCtrlTextOutField>" +
                "<LvCtrlTextOutField><Name value=\"Left\"/><Size value=\"120, 40\"/><Alignment value=\"MiddleLeft\"/>" + Bind("Level", "LONG", "OPCRead") + "</LvCtrlTextOutField>");

            // All three fields share the Level tag and differ only in format and alignment.
            foreach (string lName in new[] { "Out", "Mid", "Left" })
                c[lName].ValueChanged(Value(55, LvTagBase.LvValueType.LONG));
            // The configured field shows 1.23456 with F3, which rounds to "1.235".
            c["Cfg"].ValueChanged(Value(1.23456, LvTagBase.LvValueType.DOUBLE));

            // 55 through "{0:F1} %" gives "55.0 %".
            Assert.Equal("55.0 %", c["Out"].Text);
            // Alignment: BottomRight, MiddleCenter (no Alignment), MiddleLeft
            Rectangle lOut = Ink(c["Out"]), lMid = Ink(c["Mid"]), lLeft = Ink(c["Left"]);
            // BottomRight puts the ink's right edge within 10 px of the 120 px width and its top
            // below the 40 px midpoint.
            Assert.True(lOut.Right > 110 && lOut.Top > 20, "BottomRight: " + lOut);
            // No Alignment centres the text: the left and right margins differ by at most 4 px,
            // and so do the top and bottom margins.
            Assert.True(Math.Abs(lMid.Left - (120 - lMid.Right)) <= 4 && Math.Abs(lMid.Top - (40 - lMid.Bottom)) <= 4, "MiddleCenter: " + lMid);
            // MiddleLeft starts within 4 px of the left and shares the centred field's vertical
            // position within 1 px.
            Assert.True(lLeft.Left < 4 && Math.Abs(lLeft.Top - lMid.Top) <= 1, "MiddleLeft: " + lLeft);
            // 55 falls in the second range, 51 to 100, so the back colour is Red.
            AssertColor(Color.Red, c["Out"].BackColor);
            // A value that no range holds keeps the colour.
            c["Out"].ValueChanged(Value(150, LvTagBase.LvValueType.LONG));
            AssertColor(Color.Red, c["Out"].BackColor);
            // A value that cannot be shown is repainted as N/A.
            LvTag lBad = Value(150, LvTagBase.LvValueType.LONG);
            lBad.TagQuality = LvTag.Quality.Bad;
            bool lRepainted = false;
            // Invalidate raises Invalidated only for a control whose handle exists, so the page's
            // handles are created first.
            c["Out"].Parent.CreateControl();
            c["Out"].Invalidated += delegate { lRepainted = true; };
            c["Out"].ValueChanged(lBad);
            // Bad quality both replaces the text and forces a repaint.
            Assert.True(lRepainted && c["Out"].Text == "N/A");
            List<string> lTexts = new List<string>();
            foreach (Control lLabel in c["Cfg"].Controls)
                lTexts.Add(lLabel.Text);
            // The configured field's child labels come in this order: unit, description in the
            // project language (English, so not the German text), and the formatted value.
            Assert.Equal(new[] { "bar", "Pressure", "1.235" }, lTexts);
        }

        [Fact]
        public void InputFieldsWriteWhatIsEnteredAndDoNotEchoReadValues()
        {
            Dictionary<string, LvCtrlBase> c = Open("P.xml",
                "<LvCtrlTextInOutField><Name value=\"Flow\"/>" + Bind("Flow", "DOUBLE") + "</LvCtrlTextInOutField>" +
                "<LvCtrlLabeledEdit><Name value=\"Op\"/><Text value=\"Operator\"/>" + Bind("Operator", "STRING") + "</LvCtrlLabeledEdit>" +
                "<LvCtrlConfigTextInOutField><Name value=\"Speed\"/><Size value=\"400, 24\"/>" + Bind("Speed", "LONG") + "</LvCtrlConfigTextInOutField>" +
                "<LvCtrlNumericUpDown><Name value=\"Steps\"/><Minimum value=\"0\"/><Maximum value=\"100\"/>" + Bind("Steps", "LONG") + "</LvCtrlNumericUpDown>");

            // A scan that brings the value shown already leaves what is being typed.
            TextBox lFlowBox = c["Flow"].Controls.OfType<TextBox>().First();
            // The first scan sets 12. The second carries the same 12 while "3" is being typed.
            c["Flow"].ValueChanged(Value(12.0, LvTagBase.LvValueType.DOUBLE));
            lFlowBox.Text = "3";
            c["Flow"].ValueChanged(Value(12.0, LvTagBase.LvValueType.DOUBLE));
            Assert.Equal("3", lFlowBox.Text);

            string[] lTyped = { "Flow", "33.5", "Op", "Bert", "Speed", "2500" };
            // lTyped pairs a control name with the text to enter. Return in each TextBox commits
            // the entry as a write.
            for (int i = 0; i < lTyped.Length; i += 2)
                foreach (Control lChild in c[lTyped[i]].Controls)
                    if (lChild is TextBox)
                    {
                        lChild.Text = lTyped[i + 1];
                        Raise(lChild, "OnKeyDown", new KeyEventArgs(Keys.Return));
                    }
            // UpdateView shows the read value without writing it, as the write list below has no
            // Steps=10.
            Assert.Equal(LvUpdateViewResult.Ok, c["Steps"].UpdateView(Value(10, LvTagBase.LvValueType.LONG)));
            NumericUpDown lSpinner = (NumericUpDown)c["Steps"].Controls[0];
            Assert.Equal(10m, lSpinner.Value);
            // Changing the spinner value is enough to write. No key event is needed.
            lSpinner.Value = 15;

            // Each write is converted to the tag type: DOUBLE to Double, STRING to String, LONG to
            // Int32.
            Assert.Equal(new[] { "Flow=33.5:Double", "Operator=Bert:String", "Speed=2500:Int32", "Steps=15:Int32" }, Written(4));
            c["Flow"].ValueChanged(Value(40.5, LvTagBase.LvValueType.DOUBLE));
            // After the entry, a new read value replaces the box text and is shown in the current
            // culture's format.
            Assert.Equal(40.5.ToString(CultureInfo.CurrentCulture), lFlowBox.Text);
        }

        [Fact]
        public void BitControlsShowBitsAndWriteTheChangedBitOrChoice()
        {
            Dictionary<string, LvCtrlBase> c = Open("P.xml",
                "<LvCtrlCheckBox><Name value=\"Bit0\"/><Size value=\"100, 20\"/><Text value=\"Heater\"/><Bit value=\"0\"/>" + Bind("Flags", "LONG") + "</LvCtrlCheckBox>" +
                "<LvCtrlBitCheckBox><Name value=\"Bits\"/><Size value=\"700, 20\"/><FieldVisible value=\"true\"/><FieldFormat value=\"Hexadecimal\"/>" + Bind("Flags2", "LONG") + "</LvCtrlBitCheckBox>" +
                "<LvCtrlConfigOutRadioButton><Name value=\"Pump\"/><Size value=\"400, 24\"/>" + Bind("Pump", "VARIANT_BOOL", "OPCRead") + "</LvCtrlConfigOutRadioButton>" +
                "<LvCtrlConfigRadioButton><Name value=\"Valve\"/><Size value=\"400, 24\"/>" + Bind("Valve", "LONG") + "</LvCtrlConfigRadioButton>");
            // 10 is binary 1010, so bits 1 and 3 are set and bit 0 is clear.
            foreach (string lName in new[] { "Bit0", "Bits", "Valve" })
                c[lName].ValueChanged(Value(10, LvTagBase.LvValueType.LONG));
            CheckBox lBit0 = (CheckBox)c["Bit0"].Controls[0];
            CheckBox[] lBits = new CheckBox[32];
            // The bit control's check boxes are taken in order, so index n is checked for bit n.
            c["Bits"].Controls.OfType<CheckBox>().ToList().CopyTo(lBits);

            Assert.False(lBit0.Checked);
            Assert.True(lBits[1].Checked && lBits[3].Checked && !lBits[0].Checked);
            // Pump binds a read-only boolean tag. Showing true succeeds and adds no write.
            Assert.Equal(LvUpdateViewResult.Ok, c["Pump"].UpdateView(Value(true, LvTagBase.LvValueType.VARIANT_BOOL)));
            // Clicking the clear bit 0 on 10 writes 10 | 1 = 11 for both bit controls.
            Raise(lBit0, "OnClick", EventArgs.Empty);
            Raise(lBits[0], "OnClick", EventArgs.Empty);
            // Clicks at x = 400 - 152 + 10 = 258, y = 12 in the 400x24 control, and the test
            // expects Valve to be written as 0.
            Raise(c["Valve"], "OnMouseDown", At(400 - 152 + 10, 12));

            // Only three writes come out: the read-only Pump and the UpdateView calls add none.
            Assert.Equal(new[] { "Flags=11:Int32", "Flags2=11:Int32", "Valve=0:Int32" }, Written(3));
        }

        [Fact]
        public void RadioButtonChecksTheItemOfTheValueAndWritesTheClickedItem()
        {
            Dictionary<string, LvCtrlBase> c = Open("P.xml",
                "<LvCtrlRadioButton><Name value=\"Mode\"/><Size value=\"200, 80\"/>" + Bind("Mode", "LONG") + "<Items>" +
                "<Item><ItemName value=\"Off\"/><ItemValue value=\"0\"/><Location value=\"0, 0\"/><Width value=\"100\"/><Height value=\"20\"/></Item>" +
                "<Item><ItemName value=\"Service\"/><ItemValue value=\"16#10\"/><!-- hex --><Location value=\"0, 20\"/><Width value=\"100\"/><Height value=\"20\"/></Item>" +
                "<Item><ItemName value=\"Spare\"/><Location value=\"0, 40\"/><Width value=\"100\"/><Height value=\"20\"/></Item>" +
                "</Items></LvCtrlRadioButton>");

            // "16#10" is hex 10 = 16, so the value 16 selects the Service item. The Spare item has
            // no value.
            Assert.Equal(LvUpdateViewResult.Ok, c["Mode"].UpdateView(Value(16, LvTagBase.LvValueType.LONG)));
            // 7 matches no item's value, so UpdateView reports OutOfRange.
            Assert.Equal(LvUpdateViewResult.OutOfRange, c["Mode"].UpdateView(Value(7, LvTagBase.LvValueType.LONG)));
            // (50,30) falls in the Service item, which spans y 20 to 40, so its value 16 is
            // written.
            Raise(c["Mode"], "OnMouseDown", At(50, 30));

            Assert.Equal(new[] { "Mode=16:Int32" }, Written(1));
        }

        [Fact]
        public void IndicatorsTakeTheColourOrPictureOfTheValueRangeAndAGifAnimates()
        {
            // The picture file lives next to the pages, so the relative FileName anim.gif resolves
            // against the project folder.
            File.WriteAllBytes(Path.Combine(mDir, "anim.gif"), Convert.FromBase64String(GifBase64));
            string lColors = "<DynColors><DynColor><Minimum value=\"0\"/><Maximum value=\"1\"/><Color value=\"Lime\"/></DynColor>" +
                             "<DynColor><Minimum value=\"2\"/><Maximum value=\"9\"/><Color value=\"Red\"/></DynColor></DynColors>";
            Dictionary<string, LvCtrlBase> c = Open("P.xml",
                "<LvCtrlBar><Name value=\"Bar\"/><Size value=\"100, 10\"/><Minimum value=\"0\"/><Maximum value=\"10\"/>" + Bind("State", "LONG", "OPCRead") + lColors + "</LvCtrlBar>" +
                "<LvCtrlDynEllipse><Name value=\"Lamp\"/><Size value=\"20, 20\"/>" + Bind("State", "LONG", "OPCRead") + lColors + "</LvCtrlDynEllipse>" +
                "<LvCtrlDynRectangle><Name value=\"Box\"/><Size value=\"20, 20\"/>" + Bind("State", "LONG", "OPCRead") + lColors + "</LvCtrlDynRectangle>" +
                "<LvCtrlBitmapAnchor><Name value=\"Pic\"/><Size value=\"20, 20\"/>" + Bind("State", "LONG", "OPCRead") +
                "<Images><Image><Min value=\"2\"/><Max value=\"9\"/><FileName value=\"anim.gif\"/></Image></Images></LvCtrlBitmapAnchor>");
            int lRepaints = 0;
            // Handles are needed for Invalidated to fire, as in the value test above.
            c["Pic"].Parent.CreateControl();
            c["Pic"].Invalidated += delegate { Interlocked.Increment(ref lRepaints); };

            // 3 falls in the 2 to 9 range, giving Red to the colour controls and the picture to
            // the anchor.
            foreach (LvCtrlBase lCtrl in c.Values)
                lCtrl.ValueChanged(Value(3, LvTagBase.LvValueType.LONG));
            // Gives the picture's animation time to repaint the anchor several times.
            Thread.Sleep(400);

            // The bar spans 0 to 10 over 100 px, so 3 fills 30 px. The pixel at 20 is filled in
            // Red and the pixel at 40 shows the back colour.
            AssertColor(Color.Red, Pixel(c["Bar"], 20, 5));
            AssertColor(c["Bar"].BackColor, Pixel(c["Bar"], 40, 5));
            AssertColor(Color.Red, Pixel(c["Lamp"], 10, 10));
            AssertColor(Color.Red, Pixel(c["Box"], 10, 10));
            // Interlocked is used because the animation's repaints come from another thread than
            // the test's.
            Assert.True(lRepaints >= 3, "frame changes: " + lRepaints);
            // The animation thread of the GIF (ImageAnimator's state of the picture shown)
            Image lGif = ((vellaro.logiVis.Common.LvBitmap)c["Pic"].GetType().GetProperty("BitmapToDraw").GetValue(c["Pic"])).Bitmap;
            // Reads the animation thread that ImageAnimator keeps for this picture, through its
            // private static sImages table keyed by the image.
            Func<Thread> lAnimation = () =>
            {
                object lState = ((System.Collections.IDictionary)typeof(vellaro.logiVis.Common.ImageAnimator).GetField("sImages", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))[lGif];
                return ((vellaro.logiVis.Common.AnimateEventArgs)lState.GetType().GetField("Args").GetValue(lState)).RunThread;
            };
            Thread lAnimator = lAnimation();
            int lShown = lRepaints;
            // 1 is outside the picture's only range, 2 to 9, so the anchor repaints with no
            // picture.
            c["Pic"].ValueChanged(Value(1, LvTagBase.LvValueType.LONG));
            Assert.True(lRepaints > lShown, "repainted without the picture");
            c["Lamp"].ValueChanged(Value(1, LvTagBase.LvValueType.LONG));
            // 1 is in the 0 to 1 range, so the lamp turns Lime.
            AssertColor(Color.Lime, Pixel(c["Lamp"], 10, 10));
            // With no picture drawn, the anchor's centre shows its back colour.
            AssertColor(c["Pic"].BackColor, Pixel(c["Pic"], 10, 10));
            // Its animation ends with the picture and with the control, and starts again with the picture.
            Assert.True(lAnimator.Join(2000), "animation stopped with the picture");
            // Showing the picture again gives a new animation thread, looked up afresh.
            c["Pic"].ValueChanged(Value(3, LvTagBase.LvValueType.LONG));
            lAnimator = lAnimation();
            Assert.True(lAnimator.IsAlive);
            // Disposing the control alone must end the animation thread within two seconds.
            c["Pic"].Dispose();
            Assert.True(lAnimator.Join(2000), "animation stopped with the control");
        }

        [Fact]
        public void ButtonsWritePressAndReleaseOrOpenTheirPage()
        {
            Dictionary<string, LvCtrlBase> c = Open("P.xml",
                "<LvCtrlButton><Name value=\"Jog\"/><ButtonType value=\"Normal\"/><PressedValue value=\"1\"/><ReleasedValue value=\"0\"/>" + Bind("Jog", "LONG") + "</LvCtrlButton>" +
                "<LvCtrlButton><Name value=\"Pulse\"/><PressedValue value=\"1\"/><ReleasedValue value=\"0\"/><ReleasedValueDelay value=\"200\"/>" + Bind("Pulse", "LONG") + "</LvCtrlButton>" +
                "<LvCtrlButton><Name value=\"Nav\"/><ButtonType value=\"Navigation\"/><PressedValue value=\"Nav.xml\"/></LvCtrlButton>" +
                "<LvCtrlButton><Name value=\"Pop\"/><ButtonType value=\"PopupDialog\"/><PressedValue value=\"Pop.xml\"/></LvCtrlButton>",
                "Nav.xml", "<LvCtrlLabel><Name value=\"NavLabel\"/></LvCtrlLabel>",
                "Pop.xml", "<LvCtrlLabel><Name value=\"PopLabel\"/></LvCtrlLabel>");
            // The Normal button writes PressedValue on mouse down and ReleasedValue on mouse up.
            Button lJog = (Button)c["Jog"].Controls[0];
            Raise(lJog, "OnMouseDown", At(5, 5));
            Raise(lJog, "OnMouseUp", At(5, 5));
            Assert.Equal(new[] { "Jog=1:Int32", "Jog=0:Int32" }, Written(2));
            // Pressed again before the delayed release value went out: it waits for the next release.
            Button lPulse = (Button)c["Pulse"].Controls[0];
            // Press, release, press within the 200 ms release delay. The held-over release value
            // is not written while the button is down again.
            foreach (string lEvent in new[] { "OnMouseDown", "OnMouseUp", "OnMouseDown" })
                Raise(lPulse, lEvent, At(5, 5));
            // The condition is never true, so this simply waits the full 500 ms, longer than the
            // 200 ms delay.
            WebServerTests.WaitFor(() => false, 500);
            // Two presses are written, and no 0 yet, because the button is still pressed.
            Assert.Equal(new[] { "Jog=1:Int32", "Jog=0:Int32", "Pulse=1:Int32", "Pulse=1:Int32" }, Written(4));
            Raise(lPulse, "OnMouseUp", At(5, 5));
            // Written(0) returns the current writes at once, so WaitFor polls until the last one
            // is the delayed release.
            Assert.True(WebServerTests.WaitFor(() => Written(0).Last() == "Pulse=0:Int32"));

            string lPopupShown = null;
            // The popup is shown modally and blocks the click below. This WinForms timer still
            // ticks inside the modal loop, so it can find and close the dialog.
            System.Windows.Forms.Timer lCloser = new System.Windows.Forms.Timer { Interval = 200 };
            lCloser.Tick += delegate
            {
                foreach (Form lForm in Application.OpenForms)
                    if (lForm.Modal)
                    {
                        // Records the popup's title and its first control's name to prove the
                        // right page was shown.
                        lPopupShown = lForm.Text + ":" + lForm.Controls[0].Name;
                        lCloser.Stop();
                        lForm.Close();
                        return;
                    }
            };
            lCloser.Start();
            // The view's handle must exist before the buttons can show a popup or switch pages.
            mView.CreateControl();
            // Returns only after the timer has closed the modal popup, so lPopupShown is already
            // set for the assertion.
            Raise(c["Pop"].Controls[0], "OnClick", EventArgs.Empty);
            Raise(c["Nav"].Controls[0], "OnClick", EventArgs.Empty);

            Assert.Equal("Pop.xml:PopLabel", lPopupShown);
            // The navigation click loads Nav.xml and places its container in a parent, unlike the
            // initial-page load in Open.
            Assert.True(mView.GetPage("Nav.xml").PageLoaded);
            Assert.NotNull(mView.GetPage("Nav.xml").Container.Parent);
        }

        [Fact]
        public void ComplianceCheckCreatesALabelFromTheControlsAssembly()
        {
            mView = new LvView(LvView.LvMessagingType.Exceptions);
            // Needs no project and checks the view's base path.
            Assert.Equal("OK", mView.DoComplianceChecks(mView.BasePath));
        }

        [Fact]
        public void BaseLoadsTheBindingColoursFontAndText()
        {
            // The binding uses the literal server name CT, not mSrv, and a lowercase item type.
            LvCtrlBase lLabel = Open("P.xml",
                "<LvCtrlLabel><Name value=\"L\"/><BackColor value=\"255,96,96\"/><ForeColor value=\"Navy\"/><Font value=\"Arial;12pt;Bold\"/>" +
                "<ServerName value=\"CT\"/><ItemName value=\"A.B\"/><ItemType value=\"double\"/><AccessRights value=\"OPCReadWrite\"/><ScanRate value=\"250\"/></LvCtrlLabel>")["L"];
            List<LvTagBase> lTags;

            // GetTags returns the tag count, here 1, and the tag list through the out parameter.
            Assert.Equal(1u, ((ILvTagView)lLabel).GetTags(out lTags));
            // The lowercase "double" is parsed into the DOUBLE value type.
            Assert.Equal("CT/A.B/DOUBLE/OPCReadWrite/250", lTags[0].SrvName + "/" + lTags[0].TagName + "/" + lTags[0].TagType + "/" + lTags[0].AccessRights + "/" + lTags[0].ScanRate);
            // BackColor given as "255,96,96" is read as RGB, while ForeColor uses a colour name.
            AssertColor(Color.FromArgb(255, 96, 96), lLabel.BackColor);
            AssertColor(Color.Navy, lLabel.ForeColor);
            Assert.Equal(12f, lLabel.Font.SizeInPoints);
            Assert.True(lLabel.Font.Bold);
        }

        [Fact]
        public void FormattingUsesCompositeOrPlainFormatsAndRefusesBadValues()
        {
            LvTag lBad = Value(1.5, LvTagBase.LvValueType.DOUBLE);
            lBad.TagQuality = LvTag.Quality.Bad;

            // A format containing a placeholder is used as a composite format: 1.5 with "{0:F2} V"
            // gives "1.50 V".
            Assert.Equal("1.50 V", LvCtrlBase.GetFormattedString(Value(1.5, LvTagBase.LvValueType.DOUBLE), "{0:F2} V"));
            // Without braces the string is a plain numeric format for the value, so "F1" gives
            // "1.5" and "X" on 255 gives "FF".
            Assert.Equal("1.5", LvCtrlBase.GetFormattedString(Value(1.5, LvTagBase.LvValueType.DOUBLE), "F1"));
            Assert.Equal("FF", LvCtrlBase.GetFormattedString(Value(255, LvTagBase.LvValueType.LONG), "X"));
            // Bad quality or a null raw value throws InvalidOperationException, even with no
            // format given.
            Assert.Throws<InvalidOperationException>(() => LvCtrlBase.GetFormattedString(lBad, null));
            Assert.Throws<InvalidOperationException>(() => LvCtrlBase.GetFormattedString(Value(null, LvTagBase.LvValueType.DOUBLE), null));
        }

        [Fact]
        public void WriteConvertsToTheTagTypeAndRefusesBadTextLimitsAndReadOnlyTags()
        {
            // W accepts 0 to 300. R is read-only.
            Dictionary<string, LvCtrlBase> c = Open("P.xml",
                "<LvCtrlTextInOutField><Name value=\"W\"/>" + Bind("W", "LONG") + "<Limits><Minimum value=\"0\"/><Maximum value=\"300\"/></Limits></LvCtrlTextInOutField>" +
                "<LvCtrlTextInOutField><Name value=\"R\"/>" + Bind("R", "LONG", "OPCRead") + "</LvCtrlTextInOutField>");
            // Enters text into a field's TextBox, commits it with Return and returns any exception
            // instead of failing the test.
            Func<string, string, Exception> lEnter = (pName, pText) =>
            {
                TextBox lBox = (TextBox)c[pName].Controls[0];
                lBox.Text = pText;
                return Record.Exception(() => Raise(lBox, "OnKeyDown", new KeyEventArgs(Keys.Return)));
            };

            // "16#FF" is read as hex and written as 255.
            Assert.Null(lEnter("W", "16#FF"));
            // Non-numeric text, 301 above the 300 limit and any entry into the read-only field all
            // throw, and none of them is written.
            Assert.NotNull(lEnter("W", "abc"));
            Assert.NotNull(lEnter("W", "301"));
            Assert.NotNull(lEnter("R", "5"));
            // "2.9" is accepted and written to the LONG tag as 2, as the write list below shows.
            Assert.Null(lEnter("W", "2.9"));

            // Only the two accepted entries reach the server, in entry order.
            Assert.Equal(new[] { "W=255:Int32", "W=2:Int32" }, Written(2));
        }
    }
}
