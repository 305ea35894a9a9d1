/*
 * Hosts a page viewer as a Windows Forms user control: a tree of pages on one side and a panel
 * showing the selected page on the other, with pages, control mappings and server mappings read
 * from XML files. Construction picks how messages are reported, optionally starts logging from
 * environment variables, sets a default base path, connects to the shared data manager and builds
 * the child controls. LoadProject then reads the server mapping beside the project, the optional
 * reference-folder mapping and the project file, fills the tree and opens the initial page.
 * Selecting a tree node or calling OpenPage leads to ShowPage, which swaps the panel content and
 * moves tag-view registration from the old page to the new one. Control components are created by
 * reflection through assembly and type caches kept for the life of the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;
using vellaro.logiVis.Comm;
using vellaro.logiVis.Model;
using vellaro.logiVis.Common;
using vellaro.LcCommon.LcTools;

namespace vellaro.logiVis.View
{
    /// <summary>
    /// Because the GetType overload below takes a string, the parameterless this.GetType() calls
    /// used for log sources still resolve to Object.GetType and give the runtime type name.
    /// </summary>
    public class LvView : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Only German changes the resource culture; English and Other both select "en" in
        /// SetProjLanguage.
        /// </summary>
        public enum LvLanguage
        {
            English,
            German,
            Other
        }

        /// <summary>
        /// Chooses the ILvMessaging implementation in InitializeView: MessageBox maps to verbose
        /// messaging, Console to non-verbose, Exceptions to exception messaging.
        /// </summary>
        public enum LvMessagingType
        {
            MessageBox,
            Console,
            Exceptions
        }

        /// <summary>
        /// Defaults to message boxes for reporting errors and information.
        /// </summary>
        public LvView()
        {
            InitializeView(LvMessagingType.MessageBox);
        }

        public LvView(LvMessagingType pMsgType)
        {
            InitializeView(pMsgType);
        }

        /// <summary>
        /// Uses the data manager's shared instance, so all views in the process talk to the same
        /// manager; ConnectView is paired with DisconnectView in Dispose.
        /// </summary>
        private void InitDataMgr()
        {
            mDataManager = LvDataManager.Instance();
            this.DataManager.ConnectView();
        }

        public ILogging Logger
        {
            get { return mLogger; }
        }

        /// <summary>
        /// Returns the live list, so pages added by callers take part in GetPage lookups and are
        /// disposed with the view.
        /// </summary>
        public List<LvPage> Pages
        {
            get { return mPages; }
        }

        /// <summary>
        /// Directory part of the loaded project address, ending in a separator; relative page and
        /// HTML addresses are appended to it.
        /// </summary>
        public string ProjURLBase
        {
            get
            {
                return mProjURLBase;
            }
            set
            {
                mProjURLBase = value;
            }
        }

        public LvDataManager DataManager
        {
            get
            {
                return mDataManager;
            }
        }

        public LvLanguage ProjLanguage
        {
            get { return mProjLanguage; }
        }

        /// <summary>
        /// Directory used to resolve relative project, mapping and component paths; set from the
        /// executing assembly's location at startup or by SetBasePath, and expected to end in a
        /// separator because it is concatenated directly.
        /// </summary>
        public string BasePath
        {
            get;
            private set;
        }

        public string ProjectURL
        {
            get;
            private set;
        }

        internal LvCtrlReader CtrlReader
        {
            get
            {
                return mCtrlReader;
            }
        }

        /// <summary>
        /// Searches only assemblies already loaded through CreateObject; a type from any other
        /// assembly gives null, and every call rescans all types of each cached assembly.
        /// </summary>
        internal Type GetType(string pFullTypename)
        {
            foreach (KeyValuePair<string, Assembly> assem in mAssemblyCache)
            {
                Type[] types = assem.Value.GetTypes();
                for (int i = 0; i < types.GetLength(0); i++)
                {
                    if (types[i].FullName == pFullTypename)
                        return types[i];
                }
            }
            return null;
        }

        public void ShowErrorMessage(string pMessage)
        {
            mIMessaging.ErrorMessage(pMessage, Properties.Resources.MsgBoxErrorCaption);
        }

        public void ShowInfoMessage(string pMessage)
        {
            mIMessaging.InfoMessage(pMessage, Properties.Resources.MsgBoxInfoCaption);
        }

        public void SetToolTip(Control pControl, string pText)
        {
            if (mToolTip != null)
                mToolTip.SetToolTip(pControl, pText);
        }

        /// <summary>
        /// Matching ignores case and treats backslashes as slashes, so "Pages\Main.XML" finds a
        /// page whose URL is "pages/main.xml"; null or empty input gives null.
        /// </summary>
        public LvPage GetPage(string pPageFile)
        {
            if (String.IsNullOrEmpty(pPageFile))
                return null;

            foreach (LvPage page in Pages)
            {
                if (page.PageURL != null)
                {
                    string url = page.PageURL.ToLower(CultureInfo.InvariantCulture);
                    url = url.Replace('\\', '/');
                    string pf = pPageFile.ToLower(CultureInfo.InvariantCulture);
                    pf = pf.Replace('\\', '/');
                    if (url == pf)
                        return page;
                }
            }

            // Not an existing page, add new 
            LvPage pg = new LvPage(this, ProjURLBase, mLogger);
            pg.PageURL = pPageFile;
            pg.PopupDlg = true;
            this.AddPage(pg);
            return pg;
        }

        public void AddPage(LvPage pPage)
        {
            Pages.Add(pPage);
        }

        public void HideTreeView()
        {
            if (mTreeView != null && mSplitter != null)
            {
                mTreeView.Visible = false;
                mSplitter.Visible = false;
            }
        }

        public void ShowTreeView()
        {
            if (mTreeView != null && mSplitter != null)
            {
                mTreeView.Visible = true;
                mSplitter.Visible = true;
            }
        }

        /// <summary>
        /// The parameter string is parsed by the logging library, which also returns the type,
        /// level, server and port it read so they can be logged as the first entry.
        /// </summary>
        public void StartLogging(string pLoggingParams)
        {
            if (!String.IsNullOrEmpty(pLoggingParams))
            {
                string type;
                string level;
                string server;
                string port;
                mLogger = LcLogging.GetLogger(pLoggingParams, out type, out level, out server, out port);
                if (mLogger != null)
                {
                    mLogger.Log(this.ToString(), "INF", "Started logging (" + "Type={0}, Level={1}, Server={2}, Port={3})", type, level, server, port);
                }
            }
            else
            {
                // With empty parameters mLogger keeps its previous value, which is null unless
                // logging was already started.
                Trace.WriteLine(this.ToString() + ": Empty logging parameters passed, do not start logging!");
            }
        }

        /// <summary>
        /// Unrecognised colour names fall back to white; the panel gets the same colour so the page
        /// area matches the control.
        /// </summary>
        public void SetBackColor(string pColorname)
        {
            this.BackColor = LvConverter.ConvertToColor(pColorname, System.Drawing.Color.White);
            mPanel.BackColor = this.BackColor;
        }

        /// <summary>
        /// Loads the controls assembly from pBasePath, which must end in a separator because the
        /// file name is appended directly, and adds a label control to the panel; the tree is
        /// hidden first.
        /// </summary>
        public string DoComplianceChecks(string pBasePath)
        {
            HideTreeView();

            // Any failure, including a missing file, a missing type or a cast failure when the
            // label is not an LvCtrlBase, is returned as the exception message instead of "OK".
            try
            {
                Assembly assem = Assembly.LoadFrom(pBasePath + "logiVis.Controls.dll");
                // the label does always exist
                Type typeOfObject = assem.GetType("vellaro.logiVis.Controls.LvCtrlLabel");
                if (typeOfObject != null)
                {
                    object newObj = Activator.CreateInstance(typeOfObject);

                    if (newObj != null)
                    {
                        LvCtrlBase ctrl = (LvCtrlBase)newObj;
                        if (ctrl != null)
                        {
                            ctrl.MyLvView(this);
                            mPanel.Controls.Add(ctrl);
                        }
                    }
                }
            }
            catch (Exception except)
            {
                return except.Message;
            }

            return "OK";
        }

        /// <summary>
        /// Adds a trailing "/" when the path ends in neither separator, so "C:\lv" becomes "C:\lv/"
        /// and "C:\lv\" stays unchanged.
        /// </summary>
        public void SetBasePath(string pBasePath)
        {
            if (!pBasePath.EndsWith(@"/", StringComparison.Ordinal) &&
                !pBasePath.EndsWith(@"\", StringComparison.Ordinal))
            {
                BasePath = pBasePath + "/";
            }
            else
            {
                BasePath = pBasePath;
            }
        }

        /// <summary>
        /// The override is stored before loading so that RegisterTagViews replaces the server name
        /// of every tag on pages opened from this project.
        /// </summary>
        public void LoadProject(string pProjectFile, string pSrvNameOverride)
        {
            mSrvNameOverride = pSrvNameOverride;
            LoadProject(pProjectFile);
        }

        /// <summary>
        /// The server mapping is loaded before the project file; errors from LoadProjectFile are
        /// reported through the messaging object instead of propagating.
        /// </summary>
        public void LoadProject(string pProjectFile)
        {
            if (mLogger != null)
            {
                mLogger.Log(this.GetType().ToString(), "INF", "Load project from URI " + pProjectFile);
            }

            try
            {
                if (mLogger != null)
                    mLogger.Log(this.GetType().ToString(), "INF", "Trying to read server mapping file from project directory...");
                // Failures here are swallowed inside LoadProjectSrvMappingFile, so a project
                // without a server mapping file still loads.
                LoadProjectSrvMappingFile(pProjectFile);

                if (mLogger != null)
                {
                    mLogger.Log(this.GetType().ToString(), "INF", "Load project file " + pProjectFile + " ...");
                }

                LoadProjectFile(pProjectFile);
            }
            catch (Exception except)
            {
                mIMessaging.ErrorMessage(except.Message, Properties.Resources.MsgBoxErrorCaption);
            }
        }

        /// <summary>
        /// Only one project can be loaded per view: if the tree already holds nodes the call
        /// reports this and returns false.
        /// </summary>
        public bool LoadProjectFile(string pProjectFile)
        {
            if (mTreeView.Nodes.Count > 0)
            {
                mIMessaging.InfoMessage(Properties.Resources.ProjectAlreadyLoaded, Properties.Resources.MsgBoxInfoCaption);
                return false;
            }

            // The reference mapping file is optional; any failure, including a malformed file or a
            // duplicate key, is only logged and leaves the folder mappings empty or partly filled.
            try
            {
                LoadRefMappingsFile(pProjectFile);
            }
            catch
            {
                if (mLogger != null)
                    mLogger.Log(this.GetType().ToString(), "INF", "No reference mapping file was found for project " + pProjectFile);
            }

            ProjectURL = pProjectFile;

            // Relative project paths are resolved against BasePath; the Uri constructor throws for
            // relative strings, which is caught, logged as a warning and leaves this prefixed
            // address in place.
            string fileAddress = BasePath + ProjectURL;
            try
            {
                try
                {
                    Uri uri = new Uri(ProjectURL);
                    if (uri.IsAbsoluteUri)
                        fileAddress = ProjectURL;
                }
                catch
                {
                    if (mLogger != null)
                        mLogger.Log(this.GetType().ToString(), "WARN", "The project path " + pProjectFile + " is no valid URI");
                }

                XmlDocument xmlDoc = LvStream.GetXmlDocument(fileAddress);

                // assumption here is that project urls are always based in '/', so remove the project name from the path
                string projectFile = Path.GetFileName(fileAddress);
                ProjURLBase = fileAddress.Remove(fileAddress.Length - projectFile.Length, projectFile.Length);

                // Reset so that a project without an InitialPage element does not open a page left
                // over from earlier state.
                mProjInitialPage = null;
                XmlElement xmlProject = xmlDoc.DocumentElement;

                if (xmlProject.HasChildNodes)
                {
                    XmlNodeList projectProperties = xmlProject.ChildNodes;

                    foreach (XmlNode projProp in projectProperties)
                    {
                        XmlElement projPropElem = projProp as XmlElement;
                        if (projPropElem == null)
                            continue;

                        // Only element children named InitialPage and Language are read here; the
                        // whole root element is also handed to the root page below.
                        switch (projProp.Name)
                        {
                            case "InitialPage":
                                mProjInitialPage = projPropElem.GetAttribute("value");
                                break;
                            case "Language":
                                LvLanguage lang;
                                try
                                {
                                    // Parsing ignores case, so "german" selects German; an unknown
                                    // value throws ArgumentException and falls back to English.
                                    lang = (LvLanguage)Enum.Parse(typeof(LvLanguage), projPropElem.GetAttribute("value"), true);
                                }
                                catch (ArgumentException)
                                {
                                    lang = LvLanguage.English;
                                }
                                SetProjLanguage(lang);
                                break;
                        }
                    }
                }

                // Create TreeView root node
                LvPage rootPage = new LvPage(this, ProjURLBase, mLogger);
                mTreeView.SuspendLayout();
                mTreeView.Nodes.Add(rootPage);
                AddPage(rootPage);
                rootPage.LoadPageProperties(xmlProject);
                mTreeView.ResumeLayout();

                if (!String.IsNullOrEmpty(mProjInitialPage))
                {
                    if (mLogger != null)
                        mLogger.Log(this.GetType().ToString(), "INF", @"Trying to load initial page " + mProjInitialPage + " ...");

                    // OpenPage reports its own errors and returns false, so a failing initial page
                    // does not make the project load fail.
                    this.OpenPage(mProjInitialPage);

                    if (mLogger != null)
                        mLogger.Log(this.GetType().ToString(), "INF", @"Initial page " + mProjInitialPage + " loaded.");
                }

                return true;
            }
            catch (Exception exc)
            {
                if (mLogger != null)
                    mLogger.Log(this.GetType().ToString(), "ERR", "Error on loading project: " + exc.Message);

                // Any failure is logged with its original message and rethrown as
                // ArgumentException naming the address tried; the original exception is not
                // attached.
                throw new ArgumentException(Properties.Resources.ProjectFileLoadError + " [" + fileAddress + "]");
            }
        }

        /// <summary>
        /// Wraps LoadCtrlMappingFile so that failures are logged and shown instead of thrown.
        /// </summary>
        public void LoadCtrlMapping(string pMappingFile)
        {
            try
            {
                LoadCtrlMappingFile(pMappingFile);
            }
            catch (Exception exc)
            {
                if (mLogger != null)
                    mLogger.Log(this.GetType().ToString(), "ERR", exc.Message);

                mIMessaging.ErrorMessage(exc.Message, Properties.Resources.MsgBoxErrorCaption);
            }
        }

        /// <summary>
        /// Relative names are prefixed with BasePath; an absolute URI is used as given, and a Uri
        /// parse failure just keeps the prefixed address.
        /// </summary>
        public void LoadCtrlMappingFile(string pMappingFile)
        {
            string fileAddress = BasePath + pMappingFile;
            try
            {
                try
                {
                    Uri uri = new Uri(pMappingFile);
                    if (uri.IsAbsoluteUri)
                        fileAddress = pMappingFile;
                }
                catch { }

                XmlDocument xmlDoc = LvStream.GetXmlDocument(fileAddress);
                XmlElement xmlData = xmlDoc.DocumentElement;

                LoadCtrlMappingFromXml(xmlData);

            }
            catch
            {
                throw new ArgumentException(Properties.Resources.CtrlMappingFileLoadError + " [" + fileAddress + "]");
            }
        }

        /// <summary>
        /// Load server mapping by passing it as string.
        /// </summary>
        public void LoadSrvMappingString(string pXmlString)
        {
            try
            {
                LoadSrvMappingFromString(pXmlString);
            }
            catch (Exception exc)
            {
                if (mLogger != null)
                    mLogger.Log(this.GetType().ToString(), "ERR", exc.Message);

                mIMessaging.ErrorMessage(exc.Message, Properties.Resources.MsgBoxErrorCaption);
            }
        }

        /// <summary>
        /// The base path is passed along so the data manager can resolve relative entries in the
        /// mapping.
        /// </summary>
        private void LoadSrvMappingFromString(string pXmlString)
        {
            try
            {
                if (this.DataManager == null)
                    throw new InvalidOperationException(Properties.Resources.DataMgrNotInitialized);

                DataManager.LoadSrvMappingString(BasePath, pXmlString);
            }
            catch (Exception exc)
            {
                string commErrStr = Properties.Resources.UnknownError;
                LvException lvExc = exc as LvException;
                if (lvExc != null && lvExc.DataDict.ContainsKey("LvCommError"))
                {
                    commErrStr = DataManager.GetMsgText(
                        (LvCommError)lvExc.DataDict["LvCommError"],
                        Properties.Resources.Culture
                        );
                }

                // The original message is appended in brackets, giving for example "<comm error
                // text> [<exception message>]" on the line after the load-error heading.
                if (exc.Message.Length > 0)
                    commErrStr = commErrStr + " [" + exc.Message + "]";

                throw new InvalidOperationException((Properties.Resources.SrvMappingFileLoadError + Environment.NewLine + commErrStr));
            }
        }

        /// <summary>
        /// Errors are shown through the messaging object and not logged, unlike
        /// LoadSrvMappingString.
        /// </summary>
        public void LoadSrvMapping(string pMappingFile)
        {
            try
            {
                LoadSrvMappingFile(pMappingFile);
            }
            catch (Exception exc)
            {
                mIMessaging.ErrorMessage(exc.Message, Properties.Resources.MsgBoxErrorCaption);
            }
        }

        /// <summary>
        /// Builds its error text the same way as LoadSrvMappingFromString; any failure, including a
        /// data manager that was never set, ends as InvalidOperationException.
        /// </summary>
        public void LoadSrvMappingFile(string pMappingFile)
        {
            try
            {
                if (this.DataManager == null)
                    throw new InvalidOperationException(Properties.Resources.DataMgrNotInitialized);

                DataManager.LoadSrvMapping(BasePath, pMappingFile);
            }
            catch (Exception exc)
            {
                string commErrStr = Properties.Resources.UnknownError;
                LvException lvExc = exc as LvException;
                if (lvExc != null && lvExc.DataDict.ContainsKey("LvCommError"))
                {
                    commErrStr = DataManager.GetMsgText(
                        (LvCommError)lvExc.DataDict["LvCommError"],
                        Properties.Resources.Culture
                        );
                }

                if (exc.Message.Length > 0)
                    commErrStr = commErrStr + " [" + exc.Message + "]";

                throw new InvalidOperationException((Properties.Resources.SrvMappingFileLoadError + Environment.NewLine + commErrStr));
            }
        }

        /// <summary>
        /// Returns the first mapping whose designer name matches exactly (case-sensitive); on no
        /// match both out values are empty strings and the result is false.
        /// </summary>
        public bool GetMappedType(string pXhmiDesignerName, out string pLogiVisName, out string pCompLocation)
        {
            pLogiVisName = "";
            pCompLocation = "";

            foreach (LvCtrlMapping ctrlMap in mCtrlMappings)
            {
                if (ctrlMap.XhmiDesignerName == pXhmiDesignerName)
                {
                    pLogiVisName = ctrlMap.LogiVisName;
                    pCompLocation = ctrlMap.CompLocation;
                    return true;
                }
            }

            return false;
        }

        public bool OpenPage(string pPage)
        {
            try
            {
                if (pPage.ToLower(CultureInfo.InvariantCulture).EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                    return OpenPageFile(pPage, true);

                string page = pPage;
                if (pPage.ToLower(CultureInfo.InvariantCulture).EndsWith(".html", StringComparison.OrdinalIgnoreCase) ||
                    pPage.ToLower(CultureInfo.InvariantCulture).EndsWith(".htm", StringComparison.OrdinalIgnoreCase)
                    )
                {
                    if (!pPage.ToLower(CultureInfo.InvariantCulture).StartsWith(@"http://", StringComparison.OrdinalIgnoreCase) &&
                        !pPage.ToLower(CultureInfo.InvariantCulture).StartsWith(@"https://", StringComparison.OrdinalIgnoreCase))
                    {
                        page = ProjURLBase + pPage;
                    }
                }
                else
                    throw new ArgumentException(Properties.Resources.InvalidPageURL);

                Process.Start(page);
                return true;
            }
            catch (Exception exc)
            {
                mIMessaging.ErrorMessage(exc.Message, Properties.Resources.MsgBoxErrorCaption);
                return false;
            }
        }

        /// <summary>
        /// Open and load given page.
        /// If the page is no dialog and parameter pNotifyTreeView = true,
        /// the treeview will change focus such that a pagechange will be triggered.
        /// </summary>
        public bool OpenPageFile(string pPage, bool pNotifyTreeView)
        {
            try
            {
                LvPage discoveredPage = GetPage(pPage);

                if (discoveredPage == null)
                    return false;

                // Popups, pages outside the tree and callers that ask for no tree notification are
                // loaded directly; other pages are opened by selecting their tree node, which
                // fires AfterSelect.
                if (discoveredPage.PopupDlg || (discoveredPage.TreeView == null) || (!pNotifyTreeView))
                {
                    // popup dialogs will be exclusively loaded, i.e. no TreeView Event, they do not belong to normal page history
                    discoveredPage.LoadPage(true);
                }
                else
                {
                    // enforce change in current selected page
                    if (mTreeView.SelectedNode == discoveredPage)
                        mTreeView.SelectedNode = null;

                    mTreeView.SelectedNode = discoveredPage;
                }
                return true;
            }
            catch (Exception exc)
            {
                string load_error_str =
                    String.Format(CultureInfo.CurrentCulture, Properties.Resources.PageLoadError, pPage);
                throw new InvalidOperationException(load_error_str + "\n" + exc.Message);
            }
        }

        /// <summary>
        /// Every call adds to the history before the page is shown, popups included; the history is
        /// never trimmed in this class.
        /// </summary>
        public void ShowPage(LvPage pPage)
        {
            // check if we can load the page
            if (mMaxPageSwitches > 0 && mPageHistory.Count > mMaxPageSwitches)
            {
                this.ShowErrorMessage(Properties.Resources.PageSwitchLimitError);
                return;
            }

            // if another page needs to be displayed, add to history
            mPageHistory.Add(pPage);

            // Popups open as a modal dialog and return before the panel is touched, so the page
            // behind them stays registered and visible.
            if (pPage.PopupDlg)
            {
                pPage.Container.Visible = true;
                LvPopupDlg pdlg = new LvPopupDlg(pPage);
                pdlg.ShowDialog();
                return;
            }

            mPanel.Focus();
            mPanel.Controls.Clear();

            // unregister old page from data manager
            LvPage oldPage = mPanel.Tag as LvPage;
            if (oldPage != null)
            {
                UnRegisterTagViews(oldPage.TagViewList);
                oldPage.ControlContainer.Visible = false;
            }

            pPage.Container.Visible = true;
            pPage.RegisterTagViews();
            // ctrl must be at 0,0 to fit perfect 
            pPage.Container.Location = new Point(0, 0);

            // add control container to treeview panel
            mPanel.Controls.Add(pPage.Container);
            mPanel.Tag = pPage;
        }

        /// <summary>
        /// Counts distinct readable tags as "server.tag" keys after applying any server override;
        /// once the count passes mMaxDataTags, the tag being checked and every later one in this
        /// call are disabled, readable or not.
        /// </summary>
        public void RegisterTagViews(List<ILvTagView> pTagViews)
        {
            List<string> tags = new List<string>();

            List<LvTagBase> tagList;
            foreach (ILvTagView tagView in pTagViews)
            {
                if (tagView.GetTags(out tagList) > 0)
                {
                    foreach (LvTagBase tag in tagList)
                    {
                        // The override is applied before the key is built, so all tags count and
                        // register under the override server.
                        if (!string.IsNullOrEmpty(mSrvNameOverride))
                            tag.SrvName = mSrvNameOverride;
                        if (tag.AccessRights == LvTagBase.LvAccessRights.OPCRead ||
                            tag.AccessRights == LvTagBase.LvAccessRights.OPCReadWrite)
                        {
                            if (!tags.Contains(tag.SrvName + @"." + tag.TagName))
                                tags.Add(tag.SrvName + @"." + tag.TagName);
                        }
                        // The count starts at zero on each call, so with a limit of 2 the third
                        // distinct readable tag in this list makes the count 3 and is disabled; a
                        // limit of zero or less disables nothing.
                        if (mMaxDataTags > 0 && tags.Count > mMaxDataTags)
                            tag.SetDisabled(true);
                    }
                }
            }

            // All views are recorded and passed to the data manager, including those holding
            // disabled tags.
            mRegisteredTagViews.AddRange(pTagViews);
            DataManager.RegisterTagViews(pTagViews);
        }

        /// <summary>
        /// Looks up the reference folder and expands its leading placeholder: "%LVROOT%/img"
        /// removes the placeholder plus the one following character and combines "img" with
        /// BasePath; %PROJECTROOT% uses ProjURLBase; %PAGEROOT% is replaced in place with
        /// pPageFolder.
        /// </summary>
        public string GetDestFolder(string pPageFolder, string pRefFolderName)
        {
            string folder;
            if (mRefFolderMappings.TryGetValue(pRefFolderName, out folder))
            {
                if (folder.StartsWith("%LVROOT%", StringComparison.OrdinalIgnoreCase))
                {
                    return Path.Combine(this.BasePath, folder.Remove(0, "%LVROOT%".Length + 1));
                }
                else if (folder.StartsWith("%PROJECTROOT%", StringComparison.OrdinalIgnoreCase))
                {
                    return Path.Combine(this.ProjURLBase, folder.Remove(0, "%PROJECTROOT%".Length + 1));
                }
                else if (folder.StartsWith("%PAGEROOT%", StringComparison.OrdinalIgnoreCase))
                {
                    return folder.Replace("%PAGEROOT%", pPageFolder);
                }
            }
            // Unknown reference names, and mapped folders without one of the three placeholders,
            // give null.
            return null;
        }

        /// <summary>
        /// Limit checked in ShowPage; zero or less leaves page switching unlimited.
        /// </summary>
        public void MaxPageSwitches(int pMaxPageSwitches)
        {
            mMaxPageSwitches = pMaxPageSwitches;
        }

        /// <summary>
        /// Limit checked in RegisterTagViews for each list of tag views registered at once; zero or
        /// less means no limit.
        /// </summary>
        public void MaxDataTags(int pMaxDataTags)
        {
            mMaxDataTags = pMaxDataTags;
        }

        /// <summary>
        /// Looks for "SrvMapping.xml" in the same directory as the project; a relative project path
        /// makes the Uri constructor throw, so no mapping is loaded in that case, and every error
        /// is swallowed.
        /// </summary>
        private void LoadProjectSrvMappingFile(string pProjectURL)
        {
            try
            {
                Uri uri = new Uri(pProjectURL);
                int pos = uri.AbsoluteUri.LastIndexOf('/');
                if (pos > 0)
                {
                    string mapfile = uri.AbsoluteUri.Substring(0, pos) + @"/" + "SrvMapping.xml";
                    // do not load to this instance Singleton if it not exists
                    LoadSrvMappingFile(mapfile);
                }
            }
            catch { }
        }

        /// <summary>
        /// Used from Dispose to release every tag view this control registered before the view
        /// disconnects from the data manager.
        /// </summary>
        private void UnRegisterAllTagViews()
        {
            if (DataManager != null)
                DataManager.UnRegisterTagViews(mRegisteredTagViews);

            if (mRegisteredTagViews != null)
                mRegisteredTagViews.Clear();
        }

        /// <summary>
        /// The data manager is told first, then each view has its error state cleared and is
        /// removed from this control's record.
        /// </summary>
        public void UnRegisterTagViews(List<ILvTagView> pTagViews)
        {
            DataManager.UnRegisterTagViews(pTagViews);

            foreach (ILvTagView tagView in pTagViews)
            {
                tagView.ClearError();
                if (mRegisteredTagViews.Contains(tagView))
                    mRegisteredTagViews.Remove(tagView);
            }
        }

        /// <summary>
        /// Collects only the direct children of the collection that implement ILvTagView; controls
        /// nested inside containers are not searched.
        /// </summary>
        private static List<ILvTagView> GetAllTagViews(Control.ControlCollection pControls)
        {
            List<ILvTagView> tagViewControls = new List<ILvTagView>();
            foreach (Control ctrl in pControls)
            {
                ILvTagView tagView = ctrl as ILvTagView;
                if (tagView != null)
                    tagViewControls.Add(tagView);
            }
            return tagViewControls;
        }

        /// <summary>
        /// Failures are shown to the user with the tag name, server name and value, and reported as
        /// false instead of being thrown.
        /// </summary>
        internal bool SetTagValue(LvTagBase pTag, object pValue)
        {
            try
            {
                return DataManager.SetTagValue(pTag, pValue);
            }
            catch (Exception exc)
            {
                string commErrStr = Properties.Resources.UnknownError;
                LvException lvExc = exc as LvException;
                if (lvExc != null && lvExc.DataDict.ContainsKey("LvCommError"))
                {
                    commErrStr = DataManager.GetMsgText(
                        (LvCommError)lvExc.DataDict["LvCommError"],
                        Properties.Resources.Culture
                        );
                }

                if (exc.Message.Length > 0)
                    commErrStr = commErrStr + " [" + exc.Message + "]";

                string error_str = String.Format(
                    CultureInfo.CurrentCulture,
                    Properties.Resources.SetTagValueError,
                    pTag.TagName, pTag.SrvName, pValue);

                ShowErrorMessage(error_str + "\n" + commErrStr);
                return false;
            }
        }

        /// <summary>
        /// Logging starts before anything else so the later startup steps can be logged; then the
        /// messaging type is chosen and the view is built.
        /// </summary>
        private void InitializeView(LvMessagingType pMsgType)
        {
            string loggingParams = null;
            string loggingParamsEnvName = null;

            // Try to get logging parameters from environment
            Assembly processExe = Assembly.GetEntryAssembly();
            if (processExe != null)
            {
                // For an entry assembly named "My.App" the variable read is "MY_APP_LOGGING";
                // without an entry assembly or a value there, a fixed shared variable name is
                // tried next.
                AssemblyName name = new AssemblyName(processExe.FullName);
                if (name != null && !String.IsNullOrEmpty(name.Name))
                {
                    loggingParamsEnvName = (name.Name.ToUpper().Replace('.', '_') + @"_LOGGING");
                    loggingParams = Environment.GetEnvironmentVariable(loggingParamsEnvName);
                }
            }

            if (String.IsNullOrEmpty(loggingParams))
            {
                loggingParamsEnvName = "VELLARO_LOGGING";
                loggingParams = Environment.GetEnvironmentVariable(loggingParamsEnvName);
            }

            if (!String.IsNullOrEmpty(loggingParams))
            {
                Console.WriteLine(this.ToString() + @": Got logging parameters from environment (" + loggingParamsEnvName + @"): " + loggingParams);
                // Backslashes and double quotes are trimmed from both ends so quoted values from
                // the environment reach the logger unquoted.
                loggingParams = loggingParams.TrimStart(new char[] { '\\', '\"' });
                loggingParams = loggingParams.TrimEnd(new char[] { '\\', '\"' });
                this.StartLogging(loggingParams);
            }

            Application.EnableVisualStyles();

            switch (pMsgType)
            {
                case LvMessagingType.MessageBox:
                    mIMessaging = new LvVerboseMessaging();
                    break;
                case LvMessagingType.Console:
                    mIMessaging = new LvNonVerboseMessaging();
                    break;
                case LvMessagingType.Exceptions:
                    mIMessaging = new LvExceptionMessaging();
                    break;
            }

            // Order matters: the base path must exist before the data manager and control reader
            // are used, and if one step throws the later steps are skipped and only an error is
            // shown.
            try
            {
                SetDefaultBasePath();
                this.InitDataMgr();
                this.InitializeComponent();
                mCtrlReader = new LvCtrlReader(this);
            }
            catch (Exception exc)
            {
                mIMessaging.ErrorMessage(Properties.Resources.InitDataMgrFailed + "\n" + exc.Message,
                    Properties.Resources.MsgBoxErrorCaption);
            }
        }

        private void SetDefaultBasePath()
        {
            AssemblyName an = Assembly.GetExecutingAssembly().GetName();
            string sCodeBase = an.CodeBase; // URL (file:///...)
            if (sCodeBase == null)
                return;

            int pos = sCodeBase.LastIndexOf('/');
            if (pos > 0)
            {
                string path = sCodeBase.Substring(0, pos) + '/';
                Uri dllUri = new Uri(path);
                if (dllUri.IsFile)
                {
                    path = dllUri.LocalPath;
                }
                BasePath = path;

                // The logger may already be running here because InitializeView starts logging
                // before calling this method.
                if (mLogger != null)
                    mLogger.Log(this.GetType().ToString(), "INF", "Setting default base path to '" + BasePath + "'");
            }
        }

        /// <summary>
        /// Immutable triple read from the control mapping file; the component location already
        /// includes BasePath.
        /// </summary>
        private struct LvCtrlMapping
        {
            private string sLogiVisName;
            private string sXhmiDesignerName;
            private string sCompLocation;

            public string LogiVisName
            {
                get { return sLogiVisName; }
            }

            public string XhmiDesignerName
            {
                get { return sXhmiDesignerName; }
            }

            public string CompLocation
            {
                get { return sCompLocation; }
            }

            public LvCtrlMapping(string pLogiVisName, string pXhmiDesignerName, string pCompLocation)
            {
                sLogiVisName = pLogiVisName;
                sXhmiDesignerName = pXhmiDesignerName;
                sCompLocation = pCompLocation;
            }
        };

        /// <summary>
        /// Every page passed to ShowPage, checked against mMaxPageSwitches.
        /// </summary>
        private List<LvPage> mPageHistory = new List<LvPage>();

        private ILogging mLogger;
        private List<LvCtrlMapping> mCtrlMappings = new List<LvCtrlMapping>();
        private List<LvPage> mPages = new List<LvPage>();

        private List<ILvTagView> mRegisteredTagViews = new List<ILvTagView>();

        // Monoscope
        private string mSrvNameOverride;

        // Maximum page switches
        private int mMaxPageSwitches;

        // Maximum number of data tags that can be used by a page
        private int mMaxDataTags;

        // Type/Assembly cache
        private Dictionary<string, Type> mTypeCache = new Dictionary<string, Type>();
        /// <summary>
        /// Keyed by the component path exactly as passed to CreateObject, so differently written
        /// paths to one file are loaded and cached separately.
        /// </summary>
        private Dictionary<string, Assembly> mAssemblyCache = new Dictionary<string, Assembly>();
        /// <summary>
        /// Reference folder name to destination folder pattern, read from the project's reference
        /// mapping file and expanded by GetDestFolder.
        /// </summary>
        private Dictionary<string, string> mRefFolderMappings = new Dictionary<string, string>();

        // Handler for control file reading
        private LvCtrlReader mCtrlReader;
        private ILvMessaging mIMessaging;

        // Background Image
        private Image mBackgroundImagePage;

        // Language informations to be read from project file
        private LvLanguage mProjLanguage;
        private string mProjInitialPage;

        private LvDataManager mDataManager;

        private string mProjURLBase;

        /// <summary>
        /// Set by the login dialog and cleared by logout; LoadFile uses it to retry protected
        /// files.
        /// </summary>
        private string mAuthenticationString;
        private string mCurrentLoggedUser;

        private LvPage mLastLvPage;

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private TreeView mTreeView;
        private Splitter mSplitter;
        private Panel mPanel;
        private ToolTip mToolTip;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.UnRegisterAllTagViews();

                if (this.DataManager != null)
                    this.DataManager.DisconnectView();

                if (components != null)
                    components.Dispose();

                foreach (LvPage page in mPages)
                {
                    page.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( LvView ) );
            this.mTreeView = new TreeView();
            this.mToolTip = new System.Windows.Forms.ToolTip( this.components );
            this.mSplitter = new Splitter();
            this.mPanel = new Panel();
            this.SuspendLayout();
            // 
            // mTreeView
            // 
            resources.ApplyResources( this.mTreeView, "mTreeView" );
            this.mTreeView.Name = "mTreeView";
            this.mTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler( this.mTreeView_AfterSelect );
            // 
            // mSplitter
            // 
            resources.ApplyResources( this.mSplitter, "mSplitter" );
            this.mSplitter.Name = "mSplitter";
            this.mSplitter.TabStop = false;
            // 
            // mPanel
            // 
            resources.ApplyResources( this.mPanel, "mPanel" );
            this.mPanel.Name = "mPanel";
            this.mPanel.MouseUp += new System.Windows.Forms.MouseEventHandler( this.Panel2MouseUp );
            // 
            // mToolTip
            // 
            this.mToolTip.UseAnimation = false;
            this.mToolTip.UseFading = false;
            // 
            // LvView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add( this.mPanel );
            this.Controls.Add( this.mSplitter );
            this.Controls.Add( this.mTreeView );
            this.Name = "LvView";
            resources.ApplyResources( this, "$this" );
            this.ResumeLayout( false );
        }

        /// <summary>
        /// Selecting the root node, which has no parent, opens the project's initial page instead
        /// of loading the root itself.
        /// </summary>
        private void mTreeView_AfterSelect(object pSender, TreeViewEventArgs pEventArgs)
        {
            if (pEventArgs.Node.Parent == null)
            {
                if (!String.IsNullOrEmpty(mProjInitialPage))
                {
                    OpenPage(mProjInitialPage);
                }
                return;
            }
            LvPage page = (LvPage)pEventArgs.Node;
            mLastLvPage = page;

            if (page != null)
            {
                OpenPageFromTreeView(page);
            }
        }

        /// <summary>
        /// Load errors are shown instead of thrown, naming the page by PageName, else its node
        /// text, else its URL.
        /// </summary>
        private void OpenPageFromTreeView(LvPage pPage)
        {
            try
            {
                // remember background
                mBackgroundImagePage = pPage.BackgroundImage;

                if (mLogger != null)
                {
                    mLogger.Log(this.GetType().ToString(), "INF", "Trying to load page ..." + pPage.PageName);
                }
                pPage.LoadPage(true);
                if (mLogger != null)
                {
                    mLogger.Log(this.GetType().ToString(), "INF", "Page " + pPage.PageName + " loaded successfully!");
                }
            }
            catch (Exception exc)
            {
                string pageName = pPage.PageURL;
                if (!String.IsNullOrEmpty(pPage.PageName))
                    pageName = pPage.PageName;
                else if (!String.IsNullOrEmpty(pPage.Text))
                    pageName = pPage.Text;

                string load_error_str = String.Format(
                    CultureInfo.CurrentCulture,
                    Properties.Resources.PageLoadError2,
                    pageName);

                mIMessaging.ErrorMessage(
                    load_error_str + Environment.NewLine + exc.Message,
                    Properties.Resources.MsgBoxErrorCaption);
            }

            // fix that dialogs are not highlighted
            if (pPage.PopupDlg)
                mTreeView.SelectedNode = null;
        }

        private void displayFaultStoreToolStripMenuItem_Click(object pSender, EventArgs pEventArgs)
        {
            if (this.DataManager != null)
            {
                this.DataManager.ShowFaultStoreDialog();
            }
        }

        private void LoginMenuItem_Click(object pSender, EventArgs pEventArgs)
        {
            LoginDialog loginDlg = new LoginDialog();
            if (loginDlg.ShowDialog() == DialogResult.OK)
            {
                mCurrentLoggedUser = loginDlg.GetAccountName();
                mAuthenticationString = loginDlg.GetAuthString();
            }
        }

        private void LogoutMenuItem_Click(object pSender, EventArgs pEventArgs)
        {
            mCurrentLoggedUser = null;
            mAuthenticationString = null;
        }

        /// <summary>
        /// A right click in the page panel opens the context menu at the click position.
        /// </summary>
        private void Panel2MouseUp(object pSender, MouseEventArgs pEventArgs)
        {
            if (pEventArgs.Button == MouseButtons.Right)
            {
                this.Panel2ShowPopupMenu(mPanel, pEventArgs.Location);
            }
        }

        /// <summary>
        /// The menu appears only while a tree node is selected; the logout item is added only when
        /// a user is logged in and shows that user's name.
        /// </summary>
        public void Panel2ShowPopupMenu(Control pParent, Point pLocation)
        {
            if (mTreeView.SelectedNode != null)
            {
                ContextMenu menu = new ContextMenu();
                menu.MenuItems.Add(Properties.Resources.MenuOpenFaultRecorder, new EventHandler(displayFaultStoreToolStripMenuItem_Click));
                menu.MenuItems.Add(Properties.Resources.MenuLogin, new EventHandler(LoginMenuItem_Click));
                if (mCurrentLoggedUser != null)
                {
                    menu.MenuItems.Add(
                        String.Format(CultureInfo.CurrentCulture, Properties.Resources.MenuLogout, mCurrentLoggedUser),
                        new EventHandler(LogoutMenuItem_Click)
                        );
                }
                menu.Show(pParent, pLocation);
            }
        }

        #endregion
        #region SecureConnect Support

        #region File access

        /// <summary>
        /// The file is first read without credentials; on a web error it is read again with the
        /// stored authentication string if one exists, otherwise the error is rethrown, and other
        /// exception types always propagate.
        /// </summary>
        internal XmlDocument LoadFile(string pFileUrl, out
                                          string pAuthenticationString)
        {
            bool loginRequired = false;
            pAuthenticationString = null;
            XmlDocument result = null;

            try
            {
                result = LvStream.GetXmlDocument(pFileUrl);
            }
            catch (System.Net.WebException)
            {
                if (mAuthenticationString != null)
                {
                    loginRequired = true;
                }
                else
                {
                    throw;
                }
            }

            if (loginRequired)
            {
                result = LvStream.GetXmlDocument(pFileUrl,
                                                     mAuthenticationString);
                // Tells the caller which authentication string the file needed, so it can later be
                // checked with CheckAuthentication.
                pAuthenticationString = mAuthenticationString;
            }

            return result;
        }

        /// <summary>
        /// A file read without credentials (null) is always accepted; otherwise the string must
        /// equal the one currently logged in, so logging out or in as another user fails the check.
        /// </summary>
        internal bool CheckAuthentication(string pAuthenticationString)
        {
            if (pAuthenticationString == null ||
                pAuthenticationString == mAuthenticationString)
            {
                return true;
            }
            return false;
        }

        #endregion

        #endregion

        /// <summary>
        /// Resolves the type through both caches, loading the assembly from the component path on
        /// first use, and creates it with its parameterless constructor.
        /// </summary>
        internal object CreateObject(string pComponent, string pTypeName)
        {
            Type type = null;

            string assemblyTypeName = pComponent + @"#" + pTypeName;

            if (!mTypeCache.TryGetValue(assemblyTypeName, out type))
            {
                Assembly assem = null;

                // Load assembly, if not already in cache
                if (!mAssemblyCache.TryGetValue(pComponent, out assem))
                {
                    string file = pComponent;
                    try
                    {
                        if (mLogger != null)
                        {
                            mLogger.Log(this.GetType().ToString(), "INF", "Trying to load assembly " + file);
                        }

                        // The component path is used exactly as given; control mappings already
                        // prefix it with BasePath.
                        assem = Assembly.LoadFrom(file);

                        if (mLogger != null)
                        {
                            mLogger.Log(this.GetType().ToString(), "INF", "Assembly " + file + " loaded successfully!");
                        }

                    }
                    catch (Exception exception)
                    {
                        if (mLogger != null)
                        {
                            mLogger.Log(this.GetType().ToString(), "ERR", "Error on loading assembly " + file + "(" + exception.Message + ")");
                        }
                        // The load error is rethrown with the resource text, the path and the
                        // original message.
                        throw new InvalidOperationException(Properties.Resources.ComponentLoadError + file + "\n" + exception.Message);
                    }

                    if (assem != null)
                        mAssemblyCache.Add(pComponent, assem);
                }

                if (assem != null)
                {
                    // A type missing from a loaded assembly is not cached, so each later request
                    // looks it up again.
                    type = assem.GetType(pTypeName);
                    if (type != null)
                        mTypeCache.Add(assemblyTypeName, type);
                }
            }

            if (type != null)
            {
                if (mLogger != null)
                {
                    mLogger.Log(this.GetType().ToString(), "DEB", "Creating component '" + type.FullName + "' ...");
                }
                object value = null;
                try
                {
                    value = Activator.CreateInstance(type);
                }
                catch (Exception except)
                {
                    if (mLogger != null)
                    {
                        mLogger.Log(this.GetType().ToString(), "ERR", "Failed to create component '" + type.FullName + "': " + except.Message);
                    }
                    // Construction errors are logged and rethrown unchanged.
                    throw;
                }
                return value;
            }
            else
            {
                if (mLogger != null)
                {
                    mLogger.Log(this.GetType().ToString(), "ERR", "The type '" + pTypeName + "' (component='" + pComponent + "') cannot be found. " +
                    "Creation of the requested object failed!");
                }
                // A missing type is logged and gives null instead of an exception, so callers must
                // check the result.
                return null;
            }
        }

        #region Methods for reading the Project- and Source-Mapping-Files

        /// <summary>
        /// Sets both the resource culture and the UI culture of the calling thread only; other
        /// threads keep their culture.
        /// </summary>
        private void SetProjLanguage(LvLanguage pProjLanguage)
        {
            mProjLanguage = pProjLanguage;

            switch (mProjLanguage)
            {
                case LvLanguage.German:
                    Properties.Resources.Culture = new CultureInfo("de");
                    break;
                default:
                    Properties.Resources.Culture = new CultureInfo("en");
                    break;
            }

            Thread.CurrentThread.CurrentUICulture = Properties.Resources.Culture;
        }

        /// <summary>
        /// Derives the file name from the project path: "proj/main.xml" becomes
        /// "proj/main.RefMappings.xml"; a path without extension gets the suffix appended directly.
        /// </summary>
        private void LoadRefMappingsFile(string pProjectURL)
        {
            mRefFolderMappings.Clear();

            // try to get ref mapping file URL via project url
            string ext = Path.GetExtension(pProjectURL);
            string file = pProjectURL;
            if (ext != null)
            {
                file = pProjectURL.Remove(pProjectURL.Length - ext.Length, ext.Length);
            }

            file += ".RefMappings.xml";

            // Relative paths are resolved against BasePath; absolute URIs are used as given.
            string fileAddress = BasePath + file;
            try
            {
                Uri uri = new Uri(file);
                if (uri.IsAbsoluteUri)
                    fileAddress = file;
            }
            catch { }

            // load ref mapping file
            XmlDocument xmlDoc = LvStream.GetXmlDocument(fileAddress);
            XmlElement xmlRefMappings = xmlDoc.DocumentElement;

            if (xmlRefMappings.HasChildNodes)
            {
                XmlNodeList mappings = xmlRefMappings.ChildNodes;

                foreach (XmlNode mapping in mappings)
                {
                    string str = mapping.InnerText;
                    //beware: might be "normal" node, since children are available; but no value present in it
                    string[] split = str.Split('\t');
                    if (split.Length == 2)
                    {
                        // arr[0] = tag source folder ref
                        // arr[1] = destination folder
                        mRefFolderMappings.Add(split[0], split[1]);
                    }
                }
            }
        }

        /// <summary>
        /// Reads "logiVis.CtrlMapping" elements; a mapping is kept only when both the logiVis name
        /// and the designer name are present, the component path being prefixed with BasePath.
        /// </summary>
        private void LoadCtrlMappingFromXml(XmlElement pXmlElem)
        {
            if (pXmlElem.HasChildNodes)
            {
                string ctrlName, xhmiDName, compAdd;
                XmlNodeList ctrlMaps = pXmlElem.ChildNodes;

                foreach (XmlNode ctrlMap in ctrlMaps)
                {
                    XmlElement xmlElem = ctrlMap as XmlElement;
                    if (xmlElem != null && xmlElem.Name == "logiVis.CtrlMapping")
                    {
                        // Reset for each mapping so values from the previous one do not carry over
                        // when an element is missing.
                        ctrlName = "";
                        xhmiDName = "";
                        compAdd = "";

                        foreach (XmlNode ctrlTyp in ctrlMap.ChildNodes)
                        {
                            xmlElem = ctrlTyp as XmlElement;
                            if (xmlElem == null)
                                continue;
                            if (xmlElem.Name == "logiVisName")
                                ctrlName = xmlElem.GetAttribute("value");

                            if (xmlElem.Name == "xhmiDesignerName")
                                xhmiDName = xmlElem.GetAttribute("value");

                            if (xmlElem.Name == "Component")
                                compAdd = xmlElem.GetAttribute("value");
                        }
                        if (!String.IsNullOrEmpty(ctrlName) && !String.IsNullOrEmpty(xhmiDName))
                        {
                            LvCtrlMapping newCtrlMapping =
                                new LvCtrlMapping(ctrlName, xhmiDName, this.BasePath + compAdd);

                            // Mappings are appended and never cleared here, so loading several
                            // files adds to the list and GetMappedType returns the earliest match.
                            mCtrlMappings.Add(newCtrlMapping);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
