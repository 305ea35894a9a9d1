/*
 * A navigation-tree node that represents one visualisation page and owns its LvControlContainer.
 * LoadPageProperties builds the tree from project XML, creating child pages recursively and
 * registering each one with the view. LoadPage later fetches the page's own XML once and applies
 * background and size settings to the container. It then creates the mapped controls into both the
 * tag-view list and the container, and optionally shows the page after an authentication check.
 * RegisterTagViews and UnregisterTagViews hand the control list to the view. As ILvRefResolver,
 * the page maps control file references to locations under the URL base or an aliased folder.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Xml;
using System.Globalization;
using vellaro.logiVis.Model;
using vellaro.logiVis.Common;
using vellaro.LcCommon.LcTools;
using System.Collections.Generic;
using vellaro.logiVis.Comm;
using System.IO;
using System.Drawing;
using vellaro.logiVis.ControlHost;

namespace vellaro.logiVis.View {
   [SerializableAttribute()]
   public class LvPage : TreeNode, ILvRefResolver, IDisposable {
      #region --- Declarations ---
      private ILogging mLogger;
      /// <summary>
      /// Single list behind both TagViewList and Controls. AddControl keeps it in step with the
      /// container's child controls.
      /// </summary>
      private List<ILvTagView> mControls = new List<ILvTagView>();
      /// <summary>
      /// Per-page bitmap cache, searched linearly by PicturePath in GetLvBitmap.
      /// </summary>
      private List<LvBitmap> mCachedBitmaps = new List<LvBitmap>();
      private bool mPopupDlg;
      /// <summary>
      /// Set only after a complete load. A failed load leaves it false, so the next LoadPage starts
      /// again from scratch.
      /// </summary>
      private bool mPageLoaded;
      private LvView mMyLvView;
      /// <summary>
      /// Prefix joined to mPageURL by plain concatenation in PageURLComplete; ResolveLocation also
      /// uses it as the fallback folder.
      /// </summary>
      private string mURLBase;
      private string mPageURL;
      private Size mSize;
      private string mName;
      /// <summary>
      /// Stored only when LoadFile reports a non-null value. It is read back through
      /// NeedsAuthentication() and passed to the view's CheckAuthentication before the page is
      /// shown.
      /// </summary>
      private string mAuthenticationString;
      private LvControlContainer mContainer;
      #endregion

      #region --- Constructors ---
      /// <summary>
      /// The view must already have its size, because the container is sized from it immediately.
      /// The "_N/A_" text and name remain until LoadPageProperties reads real values.
      /// </summary>
      public LvPage(LvView pMyLvView, String pURLBase, ILogging pLogger) {
         mMyLvView = pMyLvView;
         mURLBase = pURLBase;
         mLogger = pLogger;
         this.Text = "_N/A_";
         this.PageName = "_N/A_";

         // Used when the page XML has no BackgroundImageLayout element. The container's own layout
         // string stays empty, which means tiling, unless that element is read.
         BackgroundImageLayout = ImageLayout.Stretch;

         InitializeControlContainer();
      }

      /// <summary>
      /// The container starts at the view's size; PageSize resizes it later when the page XML gives
      /// a size.
      /// </summary>
      void InitializeControlContainer() {
         mContainer = new LvControlContainer(this, mLogger);
         mContainer.Width = mMyLvView.Width;
         mContainer.Height = mMyLvView.Height;
         // A right-click opens the view's popup menu at the click point, in container coordinates.
         mContainer.MouseUp += new MouseEventHandler(ContainerMouseUp);
      }
      void ContainerMouseUp(object pSender, MouseEventArgs pEventArgs) {
         if (pEventArgs.Button == MouseButtons.Right) {
            MyLvView.Panel2ShowPopupMenu(mContainer, new System.Drawing.Point(pEventArgs.X, pEventArgs.Y));
         }
      }
      #endregion

      #region --- Propeties ---

      public LvControlContainer Container {
         get { return mContainer; }
      }

      /// <summary>
      /// Returns the same list instance as Controls.
      /// </summary>
      public List<ILvTagView> TagViewList {
         get { return mControls; }
      }

      public Color PageBackColor {
         get;
         set;
      }

      public Image BackgroundImage {
         get;
         set;
      }
      public ImageLayout BackgroundImageLayout {
         get;
         set;
      }

      public LvView MyLvView {
         get { return mMyLvView; }
         set { mMyLvView = value; }
      }
      public bool PopupDlg {
         get { return mPopupDlg; }
         set { mPopupDlg = value; }
      }
      public bool PageLoaded {
         get { return mPageLoaded; }
         set { mPageLoaded = value; }
      }
      public List<ILvTagView> Controls {
         get { return mControls; }
      }

      public string PageURL {
         get { return mPageURL; }
         set { mPageURL = value; }
      }
      /// <summary>
      /// Plain concatenation; for example, base "proj/" and URL "pages/p1.xml" give
      /// "proj/pages/p1.xml".
      /// </summary>
      public string PageURLComplete {
         get { return mURLBase + mPageURL; }
      }

      public Size PageSize {
         get {
            return mSize;
         }
         // Resizing the container also rebuilds its background bitmap, so a colour or image set
         // earlier is redrawn at the new size.
         set {
            mSize = value;
            mContainer.Size = value;
            mContainer.BuildBackgroundImage();
         }
      }
      public string PageName {
         get { return mName; }
         set { mName = value; }
      }
      /// <summary>
      /// Settable alias of Container. A replacement container is not resized or wired to the
      /// right-click handler; InitializeControlContainer does that only for the original.
      /// </summary>
      public LvControlContainer ControlContainer {
         get { return mContainer; }
         set { mContainer = value; }
      }

      #endregion

      #region --- Get LvBitmap ---
      /// <summary>
      /// Searches by exact path string and, on a miss, creates and appends a new LvBitmap. Any
      /// exception, including one from the LvBitmap constructor, returns null and caches nothing,
      /// so the next call for that path tries again.
      /// </summary>
      public LvBitmap GetLvBitmap(string pPath) {
         try {
            // Only on LvPage basis.
            foreach (LvBitmap myLvBitMap in mCachedBitmaps) {
               if (myLvBitMap.PicturePath == pPath) {
                  return myLvBitMap;
               }
            }
            mCachedBitmaps.Add(new LvBitmap(pPath));
            return mCachedBitmaps[mCachedBitmaps.Count - 1];
         } catch {
            return null;
         }
      }
      #endregion

      #region --- Load Page ---
      /// <summary>
      /// Loads the page XML at most once; pass false for pShowPage to preload without showing.
      /// Throws when PageURL is null, wraps XML errors in an XmlException naming the URL, and wraps
      /// other load failures in InvalidOperationException. An unmapped control element also throws.
      /// The wait cursor is restored in every case.
      /// </summary>
      public void LoadPage(bool pShowPage) {
         try {
            Cursor.Current = Cursors.WaitCursor;

            if (this.PageURL == null) {
               throw new ArgumentException(vellaro.logiVis.View.Properties.Resources.InvalidPageURL);
            }

            #region --- Page Laden ---
            if (!this.PageLoaded) {
               // A load that failed before left the controls it had created; start without them.
               mControls.Clear();
               mContainer.Controls.Clear();
               XmlDocument myDoc = null;
               // Load File and ControlsMapping File
               try {
                  string myAuthenticationString = "";
                  // Returns the parsed document and reports the page's authentication requirement
                  // through the out parameter.
                  myDoc = mMyLvView.LoadFile(PageURLComplete, out myAuthenticationString);
                  if (myAuthenticationString != null) {
                     NeedsAuthentication(myAuthenticationString);
                  }

               } catch (XmlException ex) {
                  string myStringError = String.Format(System.Globalization.CultureInfo.CurrentCulture, vellaro.logiVis.View.Properties.Resources.XmlFileError, PageURLComplete);
                  throw new XmlException(myStringError + Environment.NewLine + ex.Message);
               } catch {
                  throw new System.InvalidOperationException(
                     String.Format(CultureInfo.CurrentCulture,
                     vellaro.logiVis.View.Properties.Resources.InvalidWebLocation, PageURLComplete, Environment.NewLine));
               }

               // Read Project File (root element)
               XmlElement myPage = myDoc.DocumentElement;

               // Read all Page Config Nodes
               if (myPage.HasChildNodes) {
                  XmlNodeList myChildNodes = myPage.ChildNodes;

                  // Elements are matched by name with independent checks. Names that are not
                  // listed are ignored, and later duplicates override earlier ones.
                  foreach (XmlNode myChild in myChildNodes) {
                     XmlElement myProperty = myChild as XmlElement;
                     if (myProperty != null) {
                        if (myProperty.Name == "BackColor") {
                           this.PageBackColor = LvConverter.ConvertToColor(myProperty.GetAttribute("value"), System.Drawing.Color.White);
                           // Setting the container colour rebuilds its background at once, at the
                           // container's current size.
                           mContainer.BackgroundColor = this.PageBackColor;
                        }

                        if (myProperty.Name == "ClientSize" || myProperty.Name == "Size") {
                           // Both element names set the same size, and the resize rebuilds the
                           // container background.
                           this.PageSize = LvCtrlBase.GetClientSizeFromString(myProperty.GetAttribute("value"));
                        }
                        if (myProperty.Name == "BackgroundImageFile") {
                           // The image path is relative to the folder of the page XML, and
                           // backslashes are turned into slashes. For example, page
                           // "proj/pages/p1.xml" with value "bg.png" gives "proj/pages/bg.png".
                           // This image does not go through the bitmap cache.
                           string myBgImagePath = PageURLPath() + Path.DirectorySeparatorChar + myProperty.GetAttribute("value");
                           mContainer.BackgroundImageLayout = ImageLayout.Stretch;
                           mContainer.BackgroundImagePage = new LvBitmap(myBgImagePath.Replace('\\', '/'));
                        }
                        if (myProperty.Name == "BackgroundImageLayout") {
                           // Enum.Parse is case-sensitive and throws on names that do not match.
                           // The enum name (None, Tile, Center, Stretch or Zoom) becomes the
                           // container's layout string, which its switch matches.
                           this.BackgroundImageLayout = (ImageLayout)Enum.Parse(typeof(ImageLayout), myProperty.GetAttribute("value"));
                           mContainer.BackgroundImagePageLayout = this.BackgroundImageLayout.ToString();
                        }
                        if (myProperty.Name == "Controls") {
                           foreach (XmlNode myChildNode in myChild.ChildNodes) {
                              string myTypeName;
                              string myComponent;
                              // Maps the XML element name to a component and a type name. An
                              // unmapped element aborts the load with InvalidOperationException
                              // and leaves PageLoaded false.
                              bool myResult = MyLvView.GetMappedType(myChildNode.Name, out myTypeName, out myComponent);
                              if (myResult) {

                                 if (mLogger != null) { mLogger.Log(this.GetType().ToString(), "DEB", "Creating new control (" + myComponent + ", " + myTypeName + ")"); }
                                 // A null result skips this element without error.
                                 Object myLvControl = MyLvView.CreateObject(myComponent, myTypeName);
                                 if (mLogger != null) { mLogger.Log(this.GetType().ToString(), "DEB", "Control (" + myComponent + ", " + myTypeName + ") created!"); }
                                 if (myLvControl != null) {
                                    // Controls that resolve file references are pointed at this
                                    // page's ResolveLocation.
                                    ILvRefLocator myLocator = myLvControl as ILvRefLocator;
                                    if (myLocator != null) {
                                       myLocator.SetRefResolver(this);
                                    }
                                    // IsSubclassOf holds only for strict subclasses of LvCtrlBase,
                                    // which read their own XML node. Any other object, including
                                    // an exact LvCtrlBase, is wrapped in LvCtrlWrapper and has its
                                    // properties read by the view's CtrlReader.
                                    if (myLvControl.GetType().IsSubclassOf(typeof(LvCtrlBase))) {
                                       LvCtrlBase myCtrlBase = (LvCtrlBase)myLvControl;

                                       if (myCtrlBase != null) {
                                          // The view is set before LoadControl reads the node into
                                          // the container, and Initialize runs last with the
                                          // project base URL.
                                          myCtrlBase.MyLvView(MyLvView);
                                          myCtrlBase.LoadControl(myChildNode, mContainer);
                                          myCtrlBase.Initialize(MyLvView.ProjURLBase, mContainer, (mLogger != null));

                                          AddControl(myCtrlBase);
                                       }
                                    } else {
                                       LvCtrlWrapper myWrapper = new LvCtrlWrapper();
                                       myWrapper.MyLvView(MyLvView);
                                       myWrapper.SetControl(myLvControl as UserControl);
                                       LvCtrlReader myCtrlReader = MyLvView.CtrlReader;
                                       myCtrlReader.ReadItem(myLvControl, myChildNode as XmlElement);
                                       myWrapper.Initialize(MyLvView.ProjURLBase, mContainer, (mLogger != null));

                                       AddControl(myWrapper);
                                    }
                                 }

                                 if (mLogger != null) { mLogger.Log(this.GetType().ToString(), "DEB", "Control (" + myComponent + ", " + myTypeName + ") initialized!"); }

                              } else {
                                 throw new System.InvalidOperationException(
                                    vellaro.logiVis.View.Properties.Resources.CtrlMappingError + myChildNode.Name);
                              }
                           }
                        }
                     }
                  }

               }
               // Reached only when every element was processed; any exception before this line
               // leaves the page unloaded.
               PageLoaded = true;
            }
            #endregion /PageLoaded

            if (pShowPage) {

               // Runs on every call, whether or not the page was just loaded, using the
               // authentication string kept from the load.
               if (MyLvView.CheckAuthentication(NeedsAuthentication())) {
                  MyLvView.ShowPage(this);
               } else {
                  MyLvView.ShowInfoMessage(vellaro.logiVis.View.Properties.Resources.PageNeedsAuthentication);
               }
            }
         } finally {
            Cursor.Current = Cursors.Default;
         }
      }
      #endregion
      /// <summary>
      /// Adds the tag view to the list and its control to the container, so both collections stay
      /// in step.
      /// </summary>
      void AddControl(ILvTagView pTagView) {
         // add it to the general list
         mControls.Add(pTagView);
         // add it to the page container's Controls list.
         mContainer.Controls.Add(pTagView.GetControl() as UserControl);
      }

      #region --- Load Page ---

      /// <summary>
      /// Returns the folder part of PageURLComplete, cut at the last slash or backslash. For
      /// example, "proj/pages/p1.xml" gives "proj/pages". Without a separator after the first
      /// character, the full URL is returned.
      /// </summary>
      private string PageURLPath() {
         string myPageURL = this.PageURLComplete.Replace('\\', '/');
         int myLastSlashPos = myPageURL.LastIndexOf('/');
         if (myLastSlashPos > 0) {
            return this.PageURLComplete.Substring(0, myLastSlashPos);
         } else {
            return this.PageURLComplete;
         }
      }

      /// <summary>
      /// Overloaded by parameter: this form stores the string, and the parameterless form below
      /// returns it.
      /// </summary>
      void NeedsAuthentication(string pAuthenticationString) {
         mAuthenticationString = pAuthenticationString;
      }
      internal string NeedsAuthentication() {
         return mAuthenticationString;
      }

      /// <summary>
      /// Load XmlDocument to read the Page Properties from
      /// </summary>
      /// <param name="pXmlElem">Xml-Document</param>
      public void LoadPageProperties(XmlNode pXmlElem) {
         // Reads the tree text, the page name, the URL, the expansion state and the popup flag.
         // Each element under Nodes becomes a child page. The child is added to the tree and to
         // the view before its own properties are read, so the whole subtree is built recursively.
         if (pXmlElem.HasChildNodes) {
            // Get all Subchilds
            XmlNodeList myChildNodes = pXmlElem.ChildNodes;

            foreach (XmlNode myChild in myChildNodes) {
               XmlElement myProperty = myChild as XmlElement;
               if (myProperty != null) {
                  if (myProperty.Name == "Text") {
                     this.Text = myProperty.GetAttribute("value");
                  }
                  if (myProperty.Name == "Name") {
                     this.PageName = myProperty.GetAttribute("value");
                  }
                  if (myProperty.Name == "URL") {
                     // Only the URL is stored here; the page XML itself is not fetched until
                     // LoadPage.
                     this.mPageURL = myProperty.GetAttribute("value");
                  }
                  // Expands only on a true value; a value that is not a boolean throws
                  // FormatException.
                  if (myProperty.Name == "IsExpanded" && Convert.ToBoolean(myProperty.GetAttribute("value"), CultureInfo.InvariantCulture)) {
                     this.Expand();
                  }
                  if (myProperty.Name == "PopupDialog") {
                     this.mPopupDlg = Convert.ToBoolean(myProperty.GetAttribute("value"), CultureInfo.InvariantCulture);
                  }

                  // Child Nodes
                  if (myProperty.Name == "Nodes") {
                     foreach (XmlNode myChildNode in myChild.ChildNodes) {
                        // Each child shares this page's view, URL base and logger.
                        LvPage myNewPage = new LvPage(mMyLvView, mURLBase, mLogger);
                        this.Nodes.Add(myNewPage);
                        MyLvView.AddPage(myNewPage);
                        myNewPage.LoadPageProperties(myChildNode);
                     }
                  }
               }
            }
         }
      }
      #endregion /Load Page

      #region --- Controls: RegisterTagViews, UnregisterTagViews ---
      /// <summary>
      /// Failures are not rethrown but shown as an error message. The message uses the DataManager
      /// text for an LvCommError stored in the exception data, or else a generic text, followed by
      /// any exception message in brackets.
      /// </summary>
      public void RegisterTagViews() {
         try {
            MyLvView.RegisterTagViews(Controls);
         } catch (Exception ex) {
            string myErrStr = vellaro.logiVis.View.Properties.Resources.UnknownError;

            LvException lvex = ex as LvException;
            if (lvex != null) {
               if (lvex.DataDict.ContainsKey("LvCommError")) {
                  myErrStr = MyLvView.DataManager.GetMsgText((LvCommError)lvex.DataDict["LvCommError"], vellaro.logiVis.View.Properties.Resources.Culture);
               }
            }
            if (ex.Message.Length > 0) {
               myErrStr = myErrStr + " [" + ex.Message + "]";
            }
            MyLvView.ShowErrorMessage(vellaro.logiVis.View.Properties.Resources.CtrlRegError + "\n" + myErrStr);
         }
      }

      /// <summary>
      /// Mirrors RegisterTagViews, with the unregister call and its own error caption.
      /// </summary>
      public void UnregisterTagViews() {
         try {
            MyLvView.UnRegisterTagViews(Controls);
         } catch (Exception ex) {
            string myErrStr = vellaro.logiVis.View.Properties.Resources.UnknownError;

            LvException lvex = ex as LvException;
            if (lvex != null) {
               if (lvex.DataDict.ContainsKey("LvCommError")) {
                  myErrStr = MyLvView.DataManager.GetMsgText((LvCommError)lvex.DataDict["LvCommError"], vellaro.logiVis.View.Properties.Resources.Culture);
               }
            }
            if (ex.Message.Length > 0) {
               myErrStr = myErrStr + " [" + ex.Message + "]";
            }
            MyLvView.ShowErrorMessage(vellaro.logiVis.View.Properties.Resources.CtrlUnRegError + "\n" + myErrStr);
         }
      }


      #endregion

      #region --- Helper and Resolvers ---

      #region ILvRefResolver Members
      /// <summary>
      /// Ignores the control and resolves by the reference alone.
      /// </summary>
      public string ResolveLocation(Control pControl, String pReference) {
         return ResolveLocation(pReference);
      }

      /// <summary>
      /// Null or empty input is returned unchanged. A rooted path keeps only its file name under
      /// mURLBase. "%alias%" plus one separator character and a file name resolves into the folder
      /// the view maps the alias to for this page's folder, or under mURLBase when unmapped. For
      /// example, "%img%\a.png" yields alias "img" and file "a.png". Anything else, including a
      /// malformed alias, keeps only the file name under mURLBase.
      /// </summary>
      public string ResolveLocation(string pReference) {
         if (String.IsNullOrEmpty(pReference)) {
            return pReference;
         }

         if (Path.IsPathRooted(pReference)) {
            return Path.Combine(mURLBase, Path.GetFileName(pReference));
         }

         if (pReference[0] == '%') {
            int myIndex = pReference.IndexOf('%', 2);
            if (myIndex > 0 && myIndex + 2 <= pReference.Length) {
               string myFilename = pReference.Remove(0, myIndex + 2);
               string myFolderAlias = pReference.Substring(1, myIndex - 1);
               string myDestFolder = MyLvView.GetDestFolder(PageURLPath(), myFolderAlias);
               if (myDestFolder == null) {
                  return Path.Combine(mURLBase, myFilename);
               } else {
                  return Path.Combine(myDestFolder, myFilename);
               }
            }
         }
         return Path.Combine(mURLBase, Path.GetFileName(pReference));
      }

      /// <summary>
      /// Returns the reference unchanged.
      /// </summary>
      public string UnresolveLocation(Control pControl, String pReference) {
         return pReference;
      }

      public string ResolveDestFilename(String pReference) {
         //Not implemented
         return null;
      }

      public string GetPageRefDestFolder(string pReference) {
         //Not implemented
         return null;
      }

      public List<string> GetRefFolderMappings() {
         //Not implemented
         return null;
      }
      #endregion ILvRefResolver Members


      #endregion /Helper and Resolvers

      #region --- IDisposable Membes ---
      /// <summary>
      /// Standard dispose pattern: releases the container and suppresses the finalizer.
      /// </summary>
      public void Dispose() {
         this.Dispose(true);
         GC.SuppressFinalize(this);
      }
      /// <summary>
      /// Cleanup happens only on the disposing path; the finalizer path releases nothing. Clearing
      /// the view reference detaches the page from its view.
      /// </summary>
      protected virtual void Dispose(Boolean disposing) {
         if (disposing) {
            if (mContainer != null) {
               mContainer.Dispose();
            }
            mMyLvView = null;
         }
      }

      /// <summary>
      /// Calls Dispose(false), which takes no action.
      /// </summary>
      ~LvPage() {
         this.Dispose(false);
      }

      #endregion
   }
}
