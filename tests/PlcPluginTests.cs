/*
 * Runs the two PLC server plug-ins end to end through the data manager. Each test writes a
 * temporary server mapping, loads it, opens a view, registers TagView objects and reads what the
 * plug-in delivered back to them. ValueChanged and fault events may arrive on another thread, so
 * the tests wait by polling WaitShown or a local flag for about five seconds. Driver fetches the
 * driver object behind a server by reflection, which lets a test disconnect it or probe it after
 * closing. Every test ends by unregistering its views and calling DisconnectView.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using LCCommunication;
using LCITargetComm;
using vellaro.logiVis.Comm;
using vellaro.logiVis.Common;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;
using Xunit;

namespace vellaro.logiVis.Tests
{
    /// <summary>
    /// The PLC plug-ins (logiVis.LvSrvPlugin) as the data manager creates them from a server mapping file, over the
    /// in-memory stand-ins of their driver libraries. Each test opens and closes a view on the data
    /// manager, as LvView does.
    /// </summary>
    public class PlcPluginTests
    {
        /// <summary>
        /// Assembly-qualified type names, "type, assembly"; an InitString is one of these, a bar
        /// and the server name.
        /// </summary>
        private const string PlcDriver = "LCCommunication.LCICommDriver, LCCommunication";
        private const string TcDriver = "LCITargetComm.LCIResourceCommunication3, LCITargetComm";

        /// <summary>A bound control: shows "value/quality" of its one tag.</summary>
        private class TagView : ILvTagView
        {
            public readonly LvTagBase Tag;
            /// <summary>
            /// volatile so the polling in WaitShown sees a text written by the thread that calls
            /// ValueChanged.
            /// </summary>
            public volatile string Shown;

            public TagView(string pSrvName, string pTagName)
            {
                // Read-write access lets SetTagValue write the same tag that is later read back.
                Tag = new LvTagBase { SrvName = pSrvName, TagName = pTagName, ScanRate = 50, AccessRights = LvTagBase.LvAccessRights.OPCReadWrite };
            }

            /// <summary>
            /// Always one tag, returned with the count 1.
            /// </summary>
            public uint GetTags(out List<LvTagBase> pTags) { pTags = new List<LvTagBase> { Tag }; return 1; }
            /// <summary>
            /// Kept as value/quality text, e.g. 42/Good, or N/A/Bad for a tag never written.
            /// </summary>
            public void ValueChanged(LvTag pDataTag) { Shown = pDataTag.ValueRaw + "/" + pDataTag.TagQuality; }
            public void ShowError(string pErrorTxt) { }
            public void ClearError() { }
            public object GetControl() { return null; }
            public void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled) { }
            public event LvDataExchange.DataChangedEventHandler DataChanged;

            public string WaitShown(string pExpected)
            {
                // Up to 100 tries, 50 ms apart, about five seconds; the last text is returned even
                // without a match, so a failing assert shows it.
                for (int i = 0; i < 100 && Shown != pExpected; i++)
                    Thread.Sleep(50);
                return Shown;
            }
        }

        /// <summary>Loads a server mapping file of (name, plug-in, InitString) triples and opens a view.</summary>
        private static LvDataManager OpenView(params string[] pServers)
        {
            StringBuilder lXml = new StringBuilder("<logiVis.ServerMappings>");
            // Three strings per server: name, plug-in class name and InitString; a count not
            // divisible by three throws IndexOutOfRangeException.
            for (int i = 0; i < pServers.Length; i += 3)
                lXml.AppendFormat("<logiVis.ServerMapping><ServerName value=\"{0}\"/><ServerPlugin value=\"vellaro.logiVis.LvSrvPlugin.{1}\"/>" +
                                  "<Component value=\"logiVis.LvSrvPlugin.dll\"/><InitString value=\"{2}\"/></logiVis.ServerMapping>",
                                  pServers[i], pServers[i + 1], pServers[i + 2]);
            // A Guid in the name keeps each call's file separate; it is deleted once loaded.
            string lFile = Path.Combine(Path.GetTempPath(), "PlcSrvMapping" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(lFile, lXml + "</logiVis.ServerMappings>");
            LvDataManager lDm = LvDataManager.Instance();
            // The base directory gets exactly one trailing slash: both a trailing / and a trailing
            // \ are trimmed before "/" is added.
            lDm.LoadSrvMapping(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + "/", lFile);
            File.Delete(lFile);
            lDm.ConnectView();
            return lDm;
        }

        /// <summary>The driver object that the plug-in of server pSrv keeps in its field pField.</summary>
        private static object Driver(LvDataManager pDm, string pSrv, string pField)
        {
            // Find returns null for an unknown server, which makes the next line throw.
            var lConns = (List<LvSrvConnection>)typeof(LvDataManager).GetField("mSrvConnections", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pDm);
            LvSrvConnection lConn = lConns.Find(c => c.SrvName == pSrv);
            return lConn.GetType().GetField(pField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lConn);
        }

        [Theory]
        [InlineData("PlcVIEW", PlcDriver, "mPLCDriver")]
        [InlineData("LCITargetCommDriver", TcDriver, "mTargetCommDriver")]
        public void WrittenValueIsReadBackAndNeverWrittenTagIsBad(string pPlugin, string pDriver, string pDriverField)
        {
            string lSrv = "Rw" + pPlugin;
            LvDataManager lDm = OpenView(lSrv, pPlugin, pDriver + "|" + lSrv);
            // Two views on one tag check that a single write reaches both; Never is registered but
            // never written.
            TagView lSpeed = new TagView(lSrv, "Speed"), lSpeedLabel = new TagView(lSrv, "Speed"), lNever = new TagView(lSrv, "Never");
            try
            {
                lDm.RegisterTagViews(new List<ILvTagView> { lSpeed, lSpeedLabel, lNever });
                Assert.True(lDm.SetTagValue(lSpeed.Tag, 42));
                Assert.Equal("42/Good", lSpeed.WaitShown("42/Good"));
                Assert.Equal("42/Good", lSpeedLabel.WaitShown("42/Good"));
                Assert.Equal("N/A/Bad", lNever.WaitShown("N/A/Bad"));

                // The PLC connection drops: a write that fails is recorded in the fault store.
                object lDriver = Driver(lDm, lSrv, pDriverField);
                // Disconnect is invoked by name, so one test body serves both driver types.
                lDriver.GetType().GetMethod("Disconnect").Invoke(lDriver, null);
                string lWriteFault = null;
                // Matches the fault text of this write, with tag and value between tabs, and keeps
                // the plug-in ID of that fault.
                LvDataManager.FaultEventHandler lOnFault = (s, e) => { if (lDm.GetFault(null, e.TagFault).Contains("\tSpeed\t4711\t")) lWriteFault = e.TagFault.PluginID; };
                lDm.FaultEvent += lOnFault;
                // The call still returns true; the failed write appears only as a fault event.
                Assert.True(lDm.SetTagValue(lSpeed.Tag, 4711));
                for (int i = 0; i < 100 && lWriteFault == null; i++)
                    Thread.Sleep(50);
                lDm.FaultEvent -= lOnFault;
                Assert.Equal(lSrv, lWriteFault);
            }
            finally
            {
                lDm.UnRegisterTagViews(new List<ILvTagView> { lSpeed, lSpeedLabel, lNever });
                lDm.DisconnectView();
            }
        }

        [Theory]
        [InlineData("PlcVIEW", PlcDriver, LvCommError.PluginInitInitStringError)]
        [InlineData("LCITargetCommDriver", "NoSuch.Driver|T1", LvCommError.PluginInitComInstError)]
        public void WrongInitStringOrUnknownDriverGivesServerError(string pPlugin, string pInitString, LvCommError pExpected)
        {
            string lSrv = "Bad" + pPlugin;
            LvDataManager lDm = OpenView(lSrv, pPlugin, pInitString);
            try
            {
                // Loading and ConnectView pass; the error comes when views are registered, with
                // its code stored under "LvCommError" in DataDict.
                LvException lEx = Assert.Throws<LvException>(() => lDm.RegisterTagViews(new List<ILvTagView> { new TagView(lSrv, "X") }));
                Assert.Equal(pExpected, (LvCommError)lEx.DataDict["LvCommError"]);
                // The expected code must have a message text of its own, not the one for
                // UnknownError.
                Assert.NotEqual(lDm.GetMsgText(LvCommError.UnknownError, null), lDm.GetMsgText(pExpected, null));
            }
            finally
            {
                lDm.DisconnectView();
            }
        }

        [Fact]
        public void ClosingTheViewerDisconnectsBothDrivers()
        {
            // One mapping with two servers, one per plug-in, each with a tag A.
            LvDataManager lDm = OpenView("EndPlc", "PlcVIEW", PlcDriver + "|EndPlc", "EndTc", "LCITargetCommDriver", TcDriver + "|EndTc");
            List<ILvTagView> lViews = new List<ILvTagView> { new TagView("EndPlc", "A"), new TagView("EndTc", "A") };
            lDm.RegisterTagViews(lViews);
            LCICommDriver lPlc = (LCICommDriver)Driver(lDm, "EndPlc", "mPLCDriver");
            LCIResourceCommunication3 lTc = (LCIResourceCommunication3)Driver(lDm, "EndTc", "mTargetCommDriver");
            // A write before closing shows the TargetComm driver works; after closing, its read
            // must throw.
            lTc.SetValue("A", 1);

            lDm.UnRegisterTagViews(lViews);
            lDm.DisconnectView();

            Assert.Throws<InvalidOperationException>(() => lTc.GetValue("A"));
            // After closing, even a newly added group and item on the PLC driver must fail to
            // write.
            Assert.Throws<InvalidOperationException>(() => lPlc.ItemGroups.Add("G").Items.AddItem("A").WriteSync(1));
        }
    }
}
