/*
 * Drives ControlLib controls end to end. Each test writes page XML into a fresh temporary project
 * folder, loads it through an LvView mapped to a server name unique to the test instance, then
 * changes MemoryServer's values and polls with WebServerTests.WaitFor until the controls show
 * them, or clicks controls and checks the writes queued. Values and Writes are static and shared
 * by every instance, so all keys carry the instance's server name (CL1, CL2 and so on) to keep
 * tests apart. The constructor prepares view and folder and Dispose removes both.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using vellaro.logiVis.Comm;
using vellaro.logiVis.ControlLib;
using vellaro.logiVis.Model;
using vellaro.logiVis.View;
using Xunit;

namespace vellaro.logiVis.Tests
{
    /// <summary>
    /// The ControlLib controls on a page as the viewer runs them: LvPage reads the page XML,
    /// creates each control from the shipped control mapping, wraps it in an LvCtrlWrapper and sets
    /// its properties through LvCtrlReader; the tag views are registered as ShowPage does, against
    /// an in-memory server plug-in loaded from a server mapping.
    /// </summary>
    public class ControlLibTests : IDisposable
    {
        /// <summary>
        /// Server plug-in over a dictionary, shared with ControlsTests: a write stores the sent value and is
        /// recorded as "server/name=value:type"; a read is answered once every tag it asks for has a value.
        /// </summary>
        public class MemoryServer : LvSrvConnection
        {
            /// <summary>
            /// Keys are "server/tag". The fields are static so that tests reach the same data as
            /// the plug-in instance the view creates from the server mapping, without holding a
            /// reference to it.
            /// </summary>
            public static readonly ConcurrentDictionary<string, object> Values = new ConcurrentDictionary<string, object>();
            /// <summary>
            /// One entry per written tag, for example "CL1/Setpoint=2.5:String", where the suffix
            /// is the CLR type of the value actually sent.
            /// </summary>
            public static readonly ConcurrentQueue<string> Writes = new ConcurrentQueue<string>();

            /// <summary>
            /// There is no connection to open; the base class's Initialized flag is set and nothing
            /// else.
            /// </summary>
            public override void Initialize() { Initialized = true; }
            public override void Terminate() { }
            public override string GetErrorMsg(LvTagFault pFault, CultureInfo pCulture) { return null; }

            public override void HandleRequest(LvDataRequest pRequest)
            {
                // Writes are stored and logged but never passed to RequestHandled.
                if (pRequest.Direction == LvDataRequest.LvDirection.SEND)
                {
                    foreach (LvTag lTag in pRequest.Tags)
                    {
                        Values[SrvName + "/" + lTag.TagName] = lTag.ValueRaw;
                        // The invariant culture keeps a double 2.5 logged as "2.5" even while a
                        // test runs under de-DE.
                        Writes.Enqueue(SrvName + "/" + lTag.TagName + "=" + Convert.ToString(lTag.ValueRaw, CultureInfo.InvariantCulture) + ":" + lTag.ValueRaw.GetType().Name);
                    }
                }
                else if (pRequest.Tags.All(t => Values.ContainsKey(SrvName + "/" + t.TagName)))
                {
                    foreach (LvTag lTag in pRequest.Tags)
                    {
                        // The stored object is converted to the tag's declared type, so an int
                        // stored by Set can serve a FLOAT or VARIANT_BOOL tag.
                        lTag.ValueRaw = LvTagBase.ConvertValue(Values[SrvName + "/" + lTag.TagName], lTag.TagType);
                        lTag.TagQuality = LvTag.Quality.Good;
                    }
                    // A read is answered only when all its tags have values; a read naming any
                    // missing tag gets no values and no answer, so tests can call Set before or
                    // after Load.
                    RequestHandled(pRequest);
                }
            }
        }

        private static int sCount;
        /// <summary>
        /// Interlocked keeps server names distinct even when instances are created on different
        /// threads.
        /// </summary>
        private readonly string mSrv = "CL" + Interlocked.Increment(ref sCount);
        /// <summary>
        /// The trailing '/' is needed because files are addressed as mDir + name, and the same
        /// string is the project base for page and picture paths.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "cl" + Guid.NewGuid().ToString("N")) + "/";
        private readonly LvView mView = new LvView(LvView.LvMessagingType.Exceptions);

        public ControlLibTests()
        {
            Directory.CreateDirectory(mDir);
            // The control mapping is read by relative path, so it must sit in the test's working
            // directory.
            mView.LoadCtrlMapping("CtrlMapping.xml");
            // The server mapping names the plug-in by its assembly-qualified type, which lets the
            // view load MemoryServer from the test assembly.
            mView.LoadSrvMappingString("<SrvMappings><logiVis.ServerMapping><ServerName value=\"" + mSrv + "\"/><ServerPlugin value=\"" +
                typeof(MemoryServer).AssemblyQualifiedName + "\"/><Component value=\"\"/><InitString value=\"\"/></logiVis.ServerMapping></SrvMappings>");
            mView.ProjURLBase = mDir;
        }

        public void Dispose()
        {
            mView.Dispose();
            // The recursive delete also removes the pages, pictures and scripts the test wrote.
            Directory.Delete(mDir, true);
        }

        /// <summary>Binding elements of a control or a dynamic property.</summary>
        private string Bind(string pItem, string pType, string pRights = "OPCRead")
        {
            // AccessRights defaults to read only; the tests that expect writes pass OPCReadWrite.
            return "<ServerName value=\"" + mSrv + "\"/><ItemName value=\"" + pItem + "\"/><ItemType value=\"" + pType +
                   "\"/><AccessRights value=\"" + pRights + "\"/><ScanRate value=\"50\"/>";
        }

        private void Set(string pItem, object pValue)
        {
            MemoryServer.Values[mSrv + "/" + pItem] = pValue;
        }

        private string[] Written(string pItem)
        {
            // The '=' in the prefix keeps "Mode" from matching a tag such as "ModeX". Only the
            // text after the first '=' is returned, for example "2:String".
            return MemoryServer.Writes.Where(w => w.StartsWith(mSrv + "/" + pItem + "=")).Select(w => w.Substring(w.IndexOf('=') + 1)).ToArray();
        }

        /// <summary>Writes the page, loads it and registers its tag views as ShowPage does.</summary>
        private LvPage Load(string pControls, string pFile = "Page.xml")
        {
            // Load, then show, then register: the order ShowPage uses, which the tests rely on.
            File.WriteAllText(mDir + pFile, "<Page><ClientSize value=\"600, 400\"/><Controls>" + pControls + "</Controls></Page>");
            LvPage lPage = mView.GetPage(pFile);
            lPage.LoadPage(false);
            lPage.Container.Visible = true;
            mView.RegisterTagViews(lPage.TagViewList);
            return lPage;
        }

        private static T Ctrl<T>(LvPage pPage)
        {
            // Takes the first control of type T in tag-view order and throws if there is none.
            return pPage.TagViewList.Select(v => v.GetControl()).OfType<T>().First();
        }

        private static object Field(object pObject, string pName)
        {
            // Reads a private instance field by reflection; a misspelt name makes GetField return
            // null and the call throw.
            return pObject.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pObject);
        }

        private void Picture(string pFile, int pSize, Color pColor)
        {
            using (Bitmap lBitmap = new Bitmap(pSize, pSize))
            {
                using (Graphics g = Graphics.FromImage(lBitmap))
                    g.Clear(pColor);
                lBitmap.Save(mDir + pFile, ImageFormat.Png);
            }
        }

        /// <summary>Clicks the keypad's "..." button and, once the keypad is open, its keys.</summary>
        private static void Keypad(TagNumBlock pBlock, params string[] pKeys)
        {
            // The keypad is expected to run its own modal loop inside PerformClick. The Forms
            // timer ticks only on that loop and is disposed as soon as PerformClick returns, so
            // without a modal keypad the keys would never be clicked.
            using (System.Windows.Forms.Timer lTimer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                lTimer.Tick += delegate
                {
                    NumBlock lPad = Application.OpenForms.OfType<NumBlock>().FirstOrDefault();
                    if (lPad != null)
                    {
                        // Stopped before clicking, so that a later tick cannot press the keys a
                        // second time.
                        lTimer.Stop();
                        foreach (string lKey in pKeys)
                            lPad.Controls.OfType<Button>().First(b => b.Text == lKey).PerformClick();
                    }
                };
                lTimer.Start();
                // The first button of the block is taken to be its "..." button.
                pBlock.Controls.OfType<Button>().First().PerformClick();
            }
        }

        [Fact]
        public void TagNumBlockShowsValueAndKeypadOkWritesTypedValue()
        {
            CultureInfo lCulture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE the decimal key is ",", which checks that the typed text is read in the
            // current culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Set("Setpoint", 12.5);
                TagNumBlock lBlock = Ctrl<TagNumBlock>(Load("<TagNumBlock>" + Bind("Setpoint", "DOUBLE", "OPCReadWrite") + "</TagNumBlock>"));
                // The shown string uses '.' even under de-DE.
                Assert.True(WebServerTests.WaitFor(() => "12.5".Equals(Field(lBlock, "mValueString"))));

                // Typing 2 , 5 and OK sends 2,5.
                Keypad(lBlock, "2", ",", "5", "OK");
                // Reopened on the value just typed, before it is read back: OK sends it unchanged.
                Keypad(lBlock, "OK");
                Assert.True(WebServerTests.WaitFor(() => Written("Setpoint").Length == 2));
                // Both writes carry the text "2.5" as a String, not a double.
                Assert.Equal(new[] { "2.5:String", "2.5:String" }, Written("Setpoint"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = lCulture;
            }
        }

        [Fact]
        public void ComboBoxSelectsTheTagsEntryAndWritesOnlyTheUsersChoice()
        {
            // ItemValue is each item's index, so 1 selects "Auto".
            Set("Mode", 1);
            string lItems = string.Concat(new[] { "Manual", "Auto", "Service" }.Select((n, i) =>
                "<vellaro.logiVis.ControlLib.ComboBoxItem><ItemName value=\"" + n + "\"/><ItemValue value=\"" + i + "\"/></vellaro.logiVis.ControlLib.ComboBoxItem>"));
            LvCtrlComboBox lCombo = Ctrl<LvCtrlComboBox>(Load("<LvCtrlComboBox>" + Bind("Mode", "LONG", "OPCReadWrite") + "<Items>" + lItems + "</Items></LvCtrlComboBox>"));
            ComboBox lInner = lCombo.Controls.OfType<ComboBox>().First();
            Assert.True(WebServerTests.WaitFor(() => lInner.SelectedIndex == 1));

            // A change made by the user writes the new value 2, sent as a String.
            lInner.SelectedIndex = 2;
            Assert.True(WebServerTests.WaitFor(() => Written("Mode").Length == 1));
            // Server changes select an entry without writing back; 7 matches no ItemValue, which
            // leaves the selection at -1.
            Set("Mode", 0);
            Assert.True(WebServerTests.WaitFor(() => lInner.SelectedIndex == 0));
            Set("Mode", 7);
            Assert.True(WebServerTests.WaitFor(() => lInner.SelectedIndex == -1));
            Assert.Equal(new[] { "2:String" }, Written("Mode"));
        }

        [Fact]
        public void IndicatorsShowBitsTagsColourRangeRangePictureAndBar()
        {
            // Bits 10 is binary 1010, so bits 1 and 3 are set; 0xA000000A sets bits 1, 3, 29 and
            // 31; Level 85 falls in the red range 80 to 100; Pump 2 falls in the alarm.png range 2
            // to 9; Alarm 1 matches the bar's red range 1 to 1.
            Set("Bits", 10); Set("Level", 85); Set("Alarm", 1); Set("Pump", 2); Set("Counter", 42); Set("Word", 0xA000000Au);
            // The pictures differ in size, so the chosen one can be told by its width.
            Picture("off.png", 10, Color.Gray); Picture("alarm.png", 30, Color.Red); Picture("unknown.png", 40, Color.Blue);
            LvPage lPage = Load(
                "<LvBitCheckBox><BitChoice value=\"Bit_4\"/>" + Bind("Bits", "LONG") + "</LvBitCheckBox>" +
                "<LvBitCheckBox><BitChoice value=\"Byte_4\"/>" + Bind("Word", "ULONG") + "</LvBitCheckBox>" +
                "<TagListView>" + Bind("Counter", "LONG") + "</TagListView>" +
                "<LineControl><Size value=\"40, 20\"/><LineWidth value=\"10\"/>" + Bind("Level", "LONG") + "<DynamicColors>" +
                "<vellaro.logiVis.ControlLib.DynColorCollection><DynColor value=\"Green\"/><Max value=\"79\"/><Min value=\"0\"/></vellaro.logiVis.ControlLib.DynColorCollection>" +
                "<vellaro.logiVis.ControlLib.DynColorCollection><DynColor value=\"Red\"/><Max value=\"100\"/><Min value=\"80\"/></vellaro.logiVis.ControlLib.DynColorCollection></DynamicColors></LineControl>" +
                "<BitmapAnchor><DefaultPicture value=\"unknown.png\"/>" + Bind("Pump", "LONG") + "<Pictures>" +
                "<vellaro.logiVis.ControlLib.BitmapAnchorImage><Path value=\"off.png\"/><Min value=\"0\"/><Max value=\"0\"/></vellaro.logiVis.ControlLib.BitmapAnchorImage>" +
                "<vellaro.logiVis.ControlLib.BitmapAnchorImage><Path value=\"alarm.png\"/><Min value=\"2\"/><Max value=\"9\"/></vellaro.logiVis.ControlLib.BitmapAnchorImage></Pictures></BitmapAnchor>" +
                "<LvProgressBar><Size value=\"100, 10\"/><BackColor value=\"White\"/>" + Bind("Level", "LONG") +
                "<ColorServerName value=\"" + mSrv + "\"/><ColorItemName value=\"Alarm\"/><ColorItemType value=\"LONG\"/><ColorAccessRights value=\"OPCRead\"/><ColorScanRate value=\"50\"/><DynColorCollection>" +
                "<vellaro.logiVis.ControlLib.Collections.DynamicColor><Minimum value=\"1\"/><Maximum value=\"1\"/><Color value=\"Red\"/></vellaro.logiVis.ControlLib.Collections.DynamicColor></DynColorCollection></LvProgressBar>");
            LvBitCheckBox lBits = Ctrl<LvBitCheckBox>(lPage);
            LineControl lLine = Ctrl<LineControl>(lPage);
            BitmapAnchor lAnchor = Ctrl<BitmapAnchor>(lPage);
            LvProgressBar lBar = Ctrl<LvProgressBar>(lPage);

            // Bit_4 shows four bits, and 10 gives false, true, false, true for bits 0 to 3.
            Assert.True(WebServerTests.WaitFor(() => ((bool[])Field(lBits, "mCheckBoxes")).Take(4).SequenceEqual(new[] { false, true, false, true })));
            // An unsigned value with the top bit set: bits 1, 3, 29 and 31 of 32.
            bool[] lWord = (bool[])Field(lPage.TagViewList.Select(v => v.GetControl()).OfType<LvBitCheckBox>().Last(), "mCheckBoxes");
            // lWord is read once before waiting, so this passes only if the control fills the same
            // array in place.
            Assert.True(WebServerTests.WaitFor(() => Enumerable.Range(0, 32).Where(i => lWord[i]).SequenceEqual(new[] { 1, 3, 29, 31 })));
            ListViewItem lRow = Ctrl<TagListView>(lPage).Controls.OfType<ListView>().First().Items[0];
            Assert.True(WebServerTests.WaitFor(() => lRow.SubItems.Count == 3 && lRow.SubItems[1].Text == "42"));
            Assert.Equal("Counter", lRow.Text);
            // (20, 10) is the centre of the 40 by 20 line, inside its 10-pixel stroke.
            Assert.True(WebServerTests.WaitFor(() => ControlsTests.Pixel(lLine, 20, 10).ToArgb() == Color.Red.ToArgb()));
            Assert.True(WebServerTests.WaitFor(() => lAnchor.BitmapToDraw.Bitmap.Width == 30));
            // On the 100-pixel bar at Level 85, pixel 80 lies in the filled part, drawn red
            // because Alarm is 1, and pixel 90 lies in the white background.
            Assert.True(WebServerTests.WaitFor(() => ControlsTests.Pixel(lBar, 80, 5).ToArgb() == Color.Red.ToArgb() && ControlsTests.Pixel(lBar, 90, 5).ToArgb() == Color.White.ToArgb()));
            // The colour item alone changes: the bar is repainted in the default colour.
            bool lRepainted = false;
            // Reading Handle creates the window handle; without one Invalidate does nothing and
            // Invalidated is never raised.
            IntPtr lHandle = lBar.Handle;
            lBar.Invalidated += delegate { lRepainted = true; };
            Set("Alarm", 0);
            // With Alarm 0 no colour range matches, and the bar is expected in blue.
            Assert.True(WebServerTests.WaitFor(() => lRepainted && ControlsTests.Pixel(lBar, 80, 5).ToArgb() == Color.Blue.ToArgb()));
        }

        [Fact]
        public void DynamicPropertiesMoveResizeAndHideTheControl()
        {
            // X 150 drives Left, overriding the Location of 10, 10.
            Set("X", 150); Set("W", 60); Set("Show", true);
            Func<string, string, string> lDyn = (p, b) => "<vellaro.logiVis.ControlLib.CollDynProperties><PropertyName value=\"" + p + "\"/>" + b + "</vellaro.logiVis.ControlLib.CollDynProperties>";
            BitmapView lView = Ctrl<BitmapView>(Load("<BitmapView><Location value=\"10, 10\"/><DynProp_Collection>" +
                lDyn("Left", Bind("X", "LONG")) + lDyn("Width", Bind("W", "FLOAT")) + lDyn("Visible", Bind("Show", "VARIANT_BOOL")) + "</DynProp_Collection></BitmapView>"));
            Assert.True(WebServerTests.WaitFor(() => lView.Left == 150 && lView.Width == 60 && lView.Visible));

            // W 80.9 on a FLOAT tag is expected to give Width 80, so the fraction is truncated,
            // not rounded.
            Set("X", 20); Set("W", 80.9f); Set("Show", false);
            Assert.True(WebServerTests.WaitFor(() => lView.Left == 20 && lView.Width == 80 && !lView.Visible));
        }

        [Fact]
        public void ADynamicPropertyTagSetsItsPropertyButNotWhatTheControlShows()
        {
            Set("Bits", 10); Set("Level", 85); Set("Pump", 2); Set("Setpoint", 1.5); Set("Show", 1);
            Picture("alarm.png", 30, Color.Red); Picture("unknown.png", 40, Color.Blue);
            string lVisible = "<DynProp_Collection><vellaro.logiVis.ControlLib.CollDynProperties><PropertyName value=\"Visible\"/>" +
                Bind("Show", "LONG") + "</vellaro.logiVis.ControlLib.CollDynProperties></DynProp_Collection>";
            LvPage lPage = Load("<LvBitCheckBox><BitChoice value=\"Bit_4\"/>" + Bind("Bits", "LONG") + lVisible + "</LvBitCheckBox>" +
                "<LineControl>" + Bind("Level", "LONG") + "<DynamicColors><vellaro.logiVis.ControlLib.DynColorCollection><DynColor value=\"Red\"/><Max value=\"100\"/><Min value=\"80\"/>" +
                "</vellaro.logiVis.ControlLib.DynColorCollection></DynamicColors>" + lVisible + "</LineControl>" +
                "<BitmapAnchor><DefaultPicture value=\"unknown.png\"/>" + Bind("Pump", "LONG") + "<Pictures><vellaro.logiVis.ControlLib.BitmapAnchorImage><Path value=\"alarm.png\"/>" +
                "<Min value=\"2\"/><Max value=\"9\"/></vellaro.logiVis.ControlLib.BitmapAnchorImage></Pictures>" + lVisible + "</BitmapAnchor>" +
                "<TagNumBlock>" + Bind("Setpoint", "DOUBLE") + lVisible + "</TagNumBlock>");
            LvBitCheckBox lBits = Ctrl<LvBitCheckBox>(lPage);
            LineControl lLine = Ctrl<LineControl>(lPage);
            BitmapAnchor lAnchor = Ctrl<BitmapAnchor>(lPage);
            TagNumBlock lBlock = Ctrl<TagNumBlock>(lPage);
            // Each control's own display: bits from Bits, red from Level, the 30-pixel picture
            // from Pump and "1.5" from Setpoint.
            Func<bool> lShowOwnValues = () => ((bool[])Field(lBits, "mCheckBoxes")).Take(4).SequenceEqual(new[] { false, true, false, true }) &&
                (Color)Field(lLine, "mLineColor") == Color.Red && lAnchor.BitmapToDraw != null && lAnchor.BitmapToDraw.Bitmap.Width == 30 && "1.5".Equals(Field(lBlock, "mValueString"));
            Assert.True(WebServerTests.WaitFor(lShowOwnValues));

            Set("Show", 0);
            Assert.True(WebServerTests.WaitFor(() => !lBits.Visible && !lLine.Visible && !lAnchor.Visible && !lBlock.Visible));
            // Handing the Show tag, value 0, directly to every tag view checks that it is not
            // taken as the controls' main value; had it been, the bits, colour, picture and number
            // would all change.
            LvTag lShow = new LvTag(new LvTagBase { TagName = "Show" }) { ValueRaw = 0, TagQuality = LvTag.Quality.Good };
            foreach (ILvTagView lTagView in lPage.TagViewList)
                lTagView.ValueChanged(lShow);
            Assert.True(lShowOwnValues());
        }

        [Fact]
        public void DynamicPropertyTagIsRegisteredOnceHoweverOftenThePageIsShown()
        {
            LvPage lPage = Load("<BitmapView><DynProp_Collection><vellaro.logiVis.ControlLib.CollDynProperties><PropertyName value=\"Left\"/>" +
                Bind("X", "LONG") + "</vellaro.logiVis.ControlLib.CollDynProperties></DynProp_Collection></BitmapView>");
            // Unregistering and registering again stands for showing the page a second time.
            mView.UnRegisterTagViews(lPage.TagViewList);
            mView.RegisterTagViews(lPage.TagViewList);
            List<LvTagBase> lTags;
            // Still one tag for the view after the second registration.
            Assert.Equal(1u, lPage.TagViewList[0].GetTags(out lTags));
        }

        [Fact]
        public void NavigationButtonOpensItsPageAndExtLinkStartsItsCommand()
        {
            File.WriteAllText(mDir + "start.sh", "#!/bin/sh\ntouch '" + mDir + "started'\n");
            // The command is a shell script, so it is made executable and the test needs a system
            // with sh and chmod.
            Process.Start("chmod", "+x " + mDir + "start.sh").WaitForExit();
            File.WriteAllText(mDir + "Target.xml", "<Page><Controls/></Page>");
            LvPage lPage = Load("<NavigationButton><ButtonText value=\"Go\"/><Navigation value=\"Target.xml\"/></NavigationButton>" +
                                "<ExtLink><ButtonName value=\"Run\"/><Command value=\"" + mDir + "start.sh\"/></ExtLink>");
            LvPage lTarget = mView.GetPage("Target.xml");
            // With PopupDlg false the click is expected to load the target page and give its
            // container a parent, as checked below.
            lTarget.PopupDlg = false;

            Ctrl<NavigationButton>(lPage).Controls.OfType<Button>().First(b => b.Text == "Go").PerformClick();
            // Navigation happens during PerformClick itself, so the check does not wait.
            Assert.True(lTarget.PageLoaded);
            Assert.NotNull(lTarget.Container.Parent);
            Ctrl<ExtLink>(lPage).Controls.OfType<Button>().First(b => b.Text == "Run").PerformClick();
            // The command runs in its own process, so the test waits for the file it touches.
            Assert.True(WebServerTests.WaitFor(() => File.Exists(mDir + "started")));
        }

        [Fact]
        public void BitmapViewShowsItsPictureAndDynPictureViewReloadsIt()
        {
            Picture("tank.png", 40, Color.Blue);
            Picture("live.png", 20, Color.Red);
            LvPage lPage = Load("<BitmapView><PicturePath value=\"tank.png\"/></BitmapView>" +
                                "<DynPictureView><Size value=\"20, 20\"/><PicturePathCategory value=\"RelativeToProjectDirectory\"/><PicturePath value=\"live.png\"/><RefreshRate value=\"200\"/></DynPictureView>" +
                                "<Browser><Website value=\"" + mDir + "live.png\"/></Browser>");
            DynPictureView lLive = Ctrl<DynPictureView>(lPage);
            // The BitmapView picture is loaded with the page, so it is checked without waiting.
            Assert.Equal(40, Ctrl<BitmapView>(lPage).BitmapToDraw.Bitmap.Width);
            Assert.Equal(Color.Red.ToArgb(), ControlsTests.Pixel(lLive, 5, 5).ToArgb());

            // Overwriting live.png in lime lets the 200 RefreshRate reload show up in the pixel.
            Picture("live.png", 20, Color.Lime);
            Assert.True(WebServerTests.WaitFor(() => ControlsTests.Pixel(lLive, 5, 5).ToArgb() == Color.Lime.ToArgb()));
        }

        private static PictureBox Press(WebCamIndicator pIndicator, string pButton)
        {
            pIndicator.Controls.OfType<Button>().First(b => b.Text == pButton).PerformClick();
            return pIndicator.Controls.OfType<PictureBox>().First();
        }

        private static bool RedAt(PictureBox pBox, int pX, int pY)
        {
            Bitmap lFrame = (Bitmap)pBox.Image;
            // No frame counts as black, never as red.
            Color lColor = lFrame == null ? Color.Black : lFrame.GetPixel(pX, pY);
            // Loose thresholds allow for the colour shifts of JPEG frames from the stream.
            return lColor.R > 180 && lColor.G < 80 && lColor.B < 80;
        }

        [Fact]
        public void WebCamIndicatorShowsTheStreamAtItsRefreshRateUntilStopAndWebCamControlMovesTheCamera()
        {
            using (StandIn lCamera = new StandIn("NetCamStandIn.exe", ""))
            {
                LvPage lPage = Load("<WebCamIndicator><URL value=\"http://127.0.0.1:" + lCamera.Port + "/video.mjpg\"/><RefreshRate value=\"1500\"/></WebCamIndicator>" +
                                    "<WebCamControl><URL value=\"127.0.0.1:" + lCamera.Port + "\"/></WebCamControl>");
                WebCamIndicator lIndicator = Ctrl<WebCamIndicator>(lPage);
                IntPtr lHandle = lIndicator.Handle;
                PictureBox lBox = Press(lIndicator, "Start");
                // The red mark is expected at (160, 120) and not 10 pixels above it while the
                // camera is at home.
                Assert.True(WebServerTests.WaitFor(() => RedAt(lBox, 160, 120) && !RedAt(lBox, 160, 110)));
                // Started again with the connection warm, the first frame comes within the RefreshRate.
                // The camera sends 5 frames a second; at RefreshRate 1500 one in 1.5 s is shown.
                Press(lIndicator, "Stop");
                Press(lIndicator, "Start");
                int lShown = 0;
                Image lLast = lBox.Image;
                // Application.DoEvents pumps the UI thread, through which frames reach the picture
                // box.
                for (Stopwatch lWatch = Stopwatch.StartNew(); lWatch.ElapsedMilliseconds < 3000; Thread.Sleep(20))
                {
                    Application.DoEvents();
                    if (lBox.Image != lLast)
                    {
                        // The frame shown before is released.
                        Assert.Throws<ArgumentException>(() => lLast.Width);
                        lShown++;
                        lLast = lBox.Image;
                    }
                }
                // Three seconds at one frame per 1.5 s gives about two frames; the range 1 to 4
                // allows for timing.
                Assert.InRange(lShown, 1, 4);

                WebCamControl lControl = Ctrl<WebCamControl>(lPage);
                foreach (string lArrow in new[] { "mButtonU", "mButtonUR" })
                {
                    Button lButton = (Button)Field(lControl, lArrow);
                    // A mouse press reaches an enabled button only.
                    Assert.True(lButton.Enabled, lArrow);
                    // The protected mouse handlers are invoked because PerformClick raises only
                    // Click, not the press and release.
                    typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lButton, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                    typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lButton, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                }
                // After pan 5 tilt 10 the mark is expected at (168, 108).
                Assert.True(WebServerTests.WaitFor(() => RedAt(lBox, 168, 108)));
                ((Button)Field(lControl, "mButtonPositHome")).PerformClick();
                Assert.True(WebServerTests.WaitFor(() => lCamera.Mark() == 4));
                // Moves accumulate: U adds tilt 5, UR adds 5 to both pan and tilt, and H returns
                // to 0, 0.
                Assert.Equal(new[] { "mv=U,5 -> pan 0 tilt 5", "mv=UR,5 -> pan 5 tilt 10", "mv=H,5 -> pan 0 tilt 0" }, lCamera.LogSince(1));

                // Start pressed again while the stream runs: Stop ends every frame.
                lIndicator.RefreshRate = 0;
                Press(lIndicator, "Start");
                // Cleared so that any later frame can be seen.
                lBox.Image = null;
                // Frames reach the picture box through the UI thread only.
                Thread.Sleep(1000);
                // Nothing pumps messages during the sleep, so no frame may arrive.
                Assert.Null(lBox.Image);
                Press(lIndicator, "Stop");
                // Frames queued before Stop are pumped out first; clearing and then waiting 1.5 s
                // shows that none follow.
                Application.DoEvents();
                lBox.Image = null;
                Assert.False(WebServerTests.WaitFor(() => lBox.Image != null, 1500));

                // Disposed while streaming, the indicator leaves no connection to the camera open.
                Press(lIndicator, "Start");
                Assert.True(WebServerTests.WaitFor(() => lBox.Image != null));
                lIndicator.Dispose();
                // After Dispose no established TCP connection to the camera's port may remain.
                Assert.DoesNotContain(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections(),
                    c => c.RemoteEndPoint.Port == lCamera.Port && c.State == TcpState.Established);
            }
        }
    }
}
