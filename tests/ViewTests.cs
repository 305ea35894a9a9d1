/*
 * Starts the viewer on the example project as the viewer program does and checks the page tree,
 * the shown pages, error messages and view options. It then tests project parsing, tag value
 * conversion and the logging setup on their own. Start calls LoadCtrlMapping before LoadProject
 * and applies options between the two. Tree and PagePanel find the view's only TreeView and Panel,
 * and Select switches pages by selecting a tree node. Each test has its own form and temporary
 * directory, both removed in Dispose.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using vellaro.LcCommon.LcTools;
using vellaro.logiVis.Model;
using vellaro.logiVis.View;
using Xunit;

namespace vellaro.logiVis.Tests
{
    /// <summary>
    /// The viewer joined as Viewer/Program.cs does (form, docked LvView, control mapping,
    /// options, project as a full path) on the example; then project loading, tag conversion and
    /// logging parameters.
    /// </summary>
    public class ViewTests : IDisposable
    {
        private readonly Form mForm = new Form { Size = new Size(1024, 768) };
        /// <summary>
        /// Created only by the test that writes its own project; Dispose deletes it if present.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "ViewTests" + Guid.NewGuid().ToString("N"));
        private LvView mView;

        public void Dispose()
        {
            mForm.Dispose();
            if (Directory.Exists(mDir))
                Directory.Delete(mDir, true);
        }

        private static string Example(string pFile)
        {
            return WebServerTests.InRepository(Path.Combine("example", pFile));
        }

        private LvView Start(string pProject, Action<LvView> pOptions = null)
        {
            // Exceptions messaging turns view errors into exceptions, which the tests catch with
            // Assert.Throws.
            mView = new LvView(LvView.LvMessagingType.Exceptions) { Dock = DockStyle.Fill };
            mForm.Controls.Add(mView);
            mForm.Show();
            mView.LoadCtrlMapping("CtrlMapping.xml");
            if (pOptions != null)
                pOptions(mView);
            mView.LoadProject(pProject);
            return mView;
        }

        private TreeView Tree { get { return mView.Controls.OfType<TreeView>().Single(); } }

        private Panel PagePanel { get { return mView.Controls.OfType<Panel>().Single(); } }

        private void Select(string pText)
        {
            // Single throws unless exactly one page has this text; selecting its node is what
            // opens the page.
            Tree.SelectedNode = mView.Pages.Single(p => p.Text == pText);
        }

        [Fact]
        public void Job2_StartShowsThePageTreeLeftAndTheInitialPageRight()
        {
            Start(Example("Project.xml"));

            TreeNode lRoot = Tree.Nodes.Cast<TreeNode>().Single();
            Assert.Equal("Example", lRoot.Text);
            Assert.Equal(new[] { "Main", "ControlLib", "PLC (PlcVIEW)", "PLC (LCITargetComm)", "Missing page", "Secure" }, lRoot.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Contains("Popup", lRoot.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            // The initial page's container is the only control in the page panel.
            Assert.Same(mView.GetPage("Main.xml").Container, PagePanel.Controls.Cast<Control>().Single());
            Assert.True(Tree.Visible && Tree.Right <= PagePanel.Left);
            // OpenPage with a name that has no .xml is refused as an invalid URL.
            Assert.Contains("The page URL is invalid.", Assert.Throws<InvalidOperationException>(() => mView.OpenPage("Main")).Message);
        }

        [Fact]
        public void Job3_SelectedPagesShowPictureAndBackColour_MissingPageErrsAndViewGoesOn()
        {
            Start(Example("Project.xml"));

            Select("Shapes and text");
            LvControlContainer lShapes = mView.GetPage("Shapes.xml").Container;
            Assert.Same(lShapes, PagePanel.Controls[0]);
            using (Bitmap lPicture = new Bitmap(Example("img/bg/background.png")))
            {
                // Compares the picture's bottom middle with a point just above the page's bottom
                // middle; the summed channel difference must stay under 12, allowing for scaling.
                Color lExpected = lPicture.GetPixel(lPicture.Width / 2, lPicture.Height - 1), lShown = lShapes.ContainerBackground.GetPixel(lShapes.Width / 2, lShapes.Height - 10);
                Assert.True(Math.Abs(lExpected.R - lShown.R) + Math.Abs(lExpected.G - lShown.G) + Math.Abs(lExpected.B - lShown.B) < 12, lShown.ToString());
            }

            // Selecting a missing page throws, yet the view goes on, as the next selection shows.
            InvalidOperationException lError = Assert.Throws<InvalidOperationException>(() => Select("Missing page"));
            Assert.Contains("Page 'Missing' could not be loaded.", lError.Message);

            Select("Values");
            LvControlContainer lValues = mView.GetPage("Values.xml").Container;
            Assert.Same(lValues, PagePanel.Controls[0]);
            // The Values page's bottom-right pixel must be plain white.
            Assert.Equal(Color.White.ToArgb(), lValues.ContainerBackground.GetPixel(lValues.Width - 1, lValues.Height - 1).ToArgb());
        }

        /// <summary>
        /// Runs in a domain of its own, with its own data manager: once shown, the fault store dialog
        /// keeps its window, so the faults of later tests would be invoked onto this test's thread,
        /// which pumps no messages after it.
        /// </summary>
        private static void OpenFaultStoreFromTheMenu()
        {
            using (LvView lView = new LvView(LvView.LvMessagingType.Exceptions))
            {
                string lShown = null;
                // The timer ticks through the modal dialog's message loop, records the first modal
                // form's type and title, then closes it so Invoke returns.
                Timer lCloser = new Timer { Interval = 100 };
                lCloser.Tick += delegate
                {
                    Form lDialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (lDialog == null)
                        return;
                    lCloser.Stop();
                    lShown = lDialog.GetType().Name + ":" + lDialog.Text;
                    lDialog.Close();
                };
                lCloser.Start();
                // Calls the private menu handler by name, as a click on the menu item would.
                typeof(LvView).GetMethod("displayFaultStoreToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lView, new object[] { null, EventArgs.Empty });
                lCloser.Dispose();
                // The result goes back to the calling domain as a string through the domain's data
                // slot.
                AppDomain.CurrentDomain.SetData("shown", lShown);
            }
        }

        [Fact]
        public void Job4_OpenFaultstackShowsTheFaultStoreDialog()
        {
            // The new domain copies the current setup, so it resolves the same assemblies.
            AppDomain lDomain = AppDomain.CreateDomain("faultstack", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                lDomain.DoCallBack(OpenFaultStoreFromTheMenu);
                Assert.Equal("LvFaultStoreDlg:Fault Store", lDomain.GetData("shown"));
            }
            finally
            {
                AppDomain.Unload(lDomain);
            }
        }

        private static string Traced(Action pAction)
        {
            // Captures only the trace output of pAction; the listener is removed even if pAction
            // throws.
            StringWriter lTrace = new StringWriter();
            TextWriterTraceListener lListener = new TextWriterTraceListener(lTrace);
            Trace.Listeners.Add(lListener);
            try
            {
                pAction();
            }
            finally
            {
                Trace.Listeners.Remove(lListener);
            }
            return lTrace.ToString();
        }

        /// <summary>Creates a view with VELLARO_LOGGING set, as the viewer starts.</summary>
        private static void StartLogging(string pLogging)
        {
            // A process-wide variable, reset in finally so later views start without this logging.
            Environment.SetEnvironmentVariable("VELLARO_LOGGING", pLogging);
            try
            {
                // Constructing the view is enough to start the logger; the view is disposed at
                // once.
                new LvView(LvView.LvMessagingType.Exceptions).Dispose();
            }
            finally
            {
                Environment.SetEnvironmentVariable("VELLARO_LOGGING", null);
            }
        }

        [Fact]
        public void Job5_ViewLogsToTheTcpListenerAndToTrace()
        {
            // Port 0 lets the system choose a free port, read back from LocalEndpoint.
            TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
            lListener.Start();
            int lPort = ((IPEndPoint)lListener.LocalEndpoint).Port;
            try
            {
                StartLogging("TYPE=TCP;LEVEL=All;SERVER=127.0.0.1;PORT=" + lPort);
                // Blocks until the view's logger connects; its first line must be the start entry.
                TcpClient lClient = lListener.AcceptTcpClient();
                // A 5000 ms read timeout makes a missing line fail the test rather than hang it.
                lClient.ReceiveTimeout = 5000;
                string lLine = new StreamReader(lClient.GetStream()).ReadLine();
                // Closing the client is the dropped connection that the next part relies on.
                lClient.Close();
                Assert.EndsWith("INFO   ] vellaro.logiVis.View.LvView :: Started logging (Type=TCP, Level=All, Server=127.0.0.1, Port=" + lPort + ")", lLine);

                // The listener dropped the connection: a later entry connects again, also after Dispose.
                LcTcpLogger lLogger = LcTcpLogger.Instance(0xFF, "127.0.0.1", lPort);
                // Logs every 100 ms, up to 50 times, until a new connection is waiting at the
                // listener.
                for (int i = 0; i < 50 && !lListener.Pending(); i++)
                {
                    lLogger.Log("S", "Info", "again");
                    System.Threading.Thread.Sleep(100);
                }
                Assert.True(lListener.Pending(), "no new connection after the server closed the old one");
                lListener.AcceptTcpClient().Close();
                lLogger.Dispose();
                // After Dispose, Instance must hand out a logger that connects again on its first
                // entry.
                LcTcpLogger.Instance(0xFF, "127.0.0.1", lPort).Log("S", "Info", "after Dispose");
                Assert.True(lListener.Pending(), "no new connection after Dispose");
            }
            finally
            {
                lListener.Stop();
            }

            // A Trace-type logger writes its start entry to Trace, which Traced captures.
            Assert.Contains("INFO   ] vellaro.logiVis.View.LvView :: Started logging (Type=Trace", Traced(() => StartLogging("TYPE=Trace;LEVEL=Info")));
        }

        [Fact]
        public void Job6_BackColourHiddenTreeAndPageSwitchLimit()
        {
            // Limit 1: the first switch after the initial page is allowed, the second throws.
            Start(Example("Project.xml"), v => { v.SetBackColor("LightSteelBlue"); v.HideTreeView(); v.MaxPageSwitches(1); });

            Assert.Equal(Color.LightSteelBlue.ToArgb(), PagePanel.BackColor.ToArgb());
            // With the tree hidden, the page panel starts at the left edge.
            Assert.Equal(0, PagePanel.Left);
            Assert.True(mView.OpenPage("Values.xml"));
            InvalidOperationException lLimit = Assert.Throws<InvalidOperationException>(() => mView.OpenPage("Bits.xml"));
            Assert.Contains("The maximum number of page switches is reached.", lLimit.Message);
            // The refused switch leaves Values on show.
            Assert.Same(mView.GetPage("Values.xml").Container, PagePanel.Controls[0]);
        }

        [Fact]
        public void ProjectLoading_RefMappingAliasesResolveFromTheirRoots_ZoomCentresATallPicture_UnmappedControlFailsThePage()
        {
            Directory.CreateDirectory(mDir);
            // P.xml names a control that the control mapping does not know.
            File.WriteAllText(Path.Combine(mDir, "P.xml"), "<Page><Controls><NoSuchControl/></Controls></Page>");
            // Z.xml is a 20 by 20 page whose 20 by 40 picture is laid out with Zoom.
            File.WriteAllText(Path.Combine(mDir, "Z.xml"), "<Page><ClientSize value=\"20, 20\"/><BackgroundImageFile value=\"tall.png\"/><BackgroundImageLayout value=\"Zoom\"/></Page>");
            using (Bitmap lTall = new Bitmap(20, 40))
            {
                using (Graphics lGraphics = Graphics.FromImage(lTall))
                {
                    lGraphics.Clear(Color.Red);
                    // Top half red, bottom half blue.
                    lGraphics.FillRectangle(Brushes.Blue, 0, 20, 20, 20);
                }
                lTall.Save(Path.Combine(mDir, "tall.png"));
            }
            File.WriteAllText(Path.Combine(mDir, "Project.xml"), "<Project><Nodes><Page><URL value=\"P.xml\"/></Page><Page><URL value=\"Z.xml\"/></Page></Nodes></Project>");
            // Each mapping is alias, tab, target; the asserts show %PROJECTROOT% as the project
            // folder and %LVROOT% as the view's BasePath.
            File.WriteAllText(Path.Combine(mDir, "Project.RefMappings.xml"), "<RefMappings><Mapping>pics\t%PROJECTROOT%/img</Mapping><Mapping>lib\t%LVROOT%/shared</Mapping></RefMappings>");
            Start(Path.Combine(mDir, "Project.xml"));
            LvPage lPage = mView.GetPage("P.xml");
            string lBase = mDir + "/";

            Assert.Equal(lBase + "img/a.png", lPage.ResolveLocation("%pics%/a.png"));
            Assert.Equal(mView.BasePath + "shared/b.png", lPage.ResolveLocation("%lib%/b.png"));
            // An unknown alias or an absolute path falls back to the file name in the project
            // folder, e.g. /elsewhere/d.png gives the project folder plus d.png.
            Assert.Equal(lBase + "c.png", lPage.ResolveLocation("%none%/c.png"));
            Assert.Equal(lBase + "d.png", lPage.ResolveLocation("/elsewhere/d.png"));
            Assert.Contains("NoSuchControl", Assert.Throws<InvalidOperationException>(() => lPage.LoadPage(false)).Message);
            // A page that failed to load stays marked as not loaded.
            Assert.False(lPage.PageLoaded);

            mView.GetPage("Z.xml").LoadPage(false);
            Bitmap lZoomed = mView.GetPage("Z.xml").Container.ContainerBackground;
            // Zoom scales 20x40 by 0.5 to 10x20, centred at columns 5 to 14; rows 0 to 9 are red
            // and rows 10 to 19 blue, so (10, 2) is red and (10, 17) blue.
            Assert.Equal(Color.Red.ToArgb(), lZoomed.GetPixel(10, 2).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), lZoomed.GetPixel(10, 17).ToArgb());
        }

        [Fact]
        public void ConvertValueReadsBasePrefixesTruncatesTextRoundsNumbersAndGivesNullOnOverflow()
        {
            // The base#digits form: 16#FF is 255, and 2#101.9 keeps the binary digits before the
            // point, 5.
            Assert.Equal((byte)255, LvTagBase.ConvertValue("16#FF", LvTagBase.LvValueType.BYTE));
            Assert.Equal((short)5, LvTagBase.ConvertValue("2#101.9", LvTagBase.LvValueType.SHORT));
            // Text is truncated (3.7 gives 3) while a number is rounded (3.7 gives 4).
            Assert.Equal(3, LvTagBase.ConvertValue("3.7", LvTagBase.LvValueType.LONG));
            Assert.Equal(4, LvTagBase.ConvertValue(3.7, LvTagBase.LvValueType.LONG));
            Assert.Equal(1.5, LvTagBase.ConvertValue("1.5", LvTagBase.LvValueType.DOUBLE));
            // TRUE gives 1 for LONG, while for VARIANT_BOOL "1" gives null.
            Assert.Equal(1, LvTagBase.ConvertValue("TRUE", LvTagBase.LvValueType.LONG));
            Assert.Equal(true, LvTagBase.ConvertValue("true", LvTagBase.LvValueType.VARIANT_BOOL));
            Assert.Null(LvTagBase.ConvertValue("1", LvTagBase.LvValueType.VARIANT_BOOL));
            // Values out of the type's range give null: 300 for BYTE, -1 for CY.
            Assert.Null(LvTagBase.ConvertValue(300, LvTagBase.LvValueType.BYTE));
            Assert.Null(LvTagBase.ConvertValue("-1", LvTagBase.LvValueType.CY));
        }

        [Fact]
        public void LoggingParametersChooseTheLoggerAndItsLevels_BadPortOrUnknownTypeGiveNone()
        {
            // GetLogger is non-public, so it is found by name in the view's assembly.
            MethodInfo lGetLogger = typeof(LvView).Assembly.GetType("vellaro.LcCommon.LcTools.LcLogging").GetMethod("GetLogger", BindingFlags.NonPublic | BindingFlags.Static);
            // The four out slots receive type, levels, server and port; junk and PORT=1=2 leave
            // server and port at their defaults, with port 4000.
            object[] lArgs = { "type=trace;Level=Error,Warning;junk;PORT=1=2", null, null, null, null };
            // Keys are read regardless of case, so both type= and Level= are taken.
            ILogging lLogger = (ILogging)lGetLogger.Invoke(null, lArgs);

            Assert.Equal(new object[] { "trace", "Error,Warning", "127.0.0.1", "4000" }, lArgs.Skip(1));
            // Levels Error,Warning drop the Info entry and keep the Warn one, written as WARNING.
            string lTrace = Traced(() => { lLogger.Log("S", "Info", "dropped"); lLogger.Log("S", "Warn", "kept"); });
            Assert.DoesNotContain("dropped", lTrace);
            Assert.Contains("WARNING] S :: kept", lTrace);
            // A port that is not a number, or an unknown type such as File, gives no logger.
            Assert.Null(lGetLogger.Invoke(null, new object[] { "TYPE=TCP;PORT=abc", null, null, null, null }));
            Assert.Null(lGetLogger.Invoke(null, new object[] { "TYPE=File", null, null, null, null }));
        }
    }
}
