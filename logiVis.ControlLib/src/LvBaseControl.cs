using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;
using System.Collections;
using System.Reflection;
using vellaro.logiVis.Designer.Common;
using System.ComponentModel;

namespace vellaro.logiVis.ControlLib
{
    /// <summary>
    /// Classe per la definizione dei controlli di tipo bit-bit
    /// </summary>
    [Designer(typeof(LvBaseControlDesigner))]
    public class LvBaseControl : UserControl
    {
        /// <summary>
        /// Dynamic Properties Collection Reference [Not Visible]
        /// </summary>
        private DynamicPropertiesCollection mDynamicPropertiesCollection;

        /// <summary>
        /// Dynamic Properties that can be viewed using drag & drop service
        /// </summary>
        private List<string> mSupportedDynProps;

        /// <summary>
        /// source to target parameters
        /// </summary>
        private DragConnectionData mDragConnectionData;

        /// <summary>
        /// Default scan rate
        /// </summary>
        private uint mScanRate = 500;

        /// <summary>
        /// Default access rights
        /// </summary>
        private xhmiAccessRights mAccessRights;

        // servername relativo al server da cui legga
        private string mServerName = string.Empty;

        // tagname relativo all'elemento da cui leggere
        private string mItemName = string.Empty;

        /// <summary>
        /// Lista usata per mantenere i tags di comunicazione dinamici
        /// </summary>
        public ArrayList collectionArrayList = new ArrayList();

        // The tags built from collectionArrayList by the first GetDynCollectionTags call.
        private List<LvTagBase> mDynTags;

        /// <summary>
        /// Costruttore del controllo
        /// </summary>
        public LvBaseControl()
        {
            Init();
            this.BackColor = SystemColors.Control;

            // Each tick swaps the border between None and FixedSingle, so at 250 ms one full blink
            // takes 500 ms.
            mFlashTimer = new System.Windows.Forms.Timer();
            mFlashTimer.Enabled = false;
            mFlashTimer.Interval = 250;
            mFlashTimer.Tick += new System.EventHandler(mFlashTimer_Tick);

            this.LocationChanged += new EventHandler(LvBaseControl_LocationChanged);
            this.SizeChanged += new EventHandler(LvBaseControl_SizeChanged);

        }

        private void LvBaseControl_SizeChanged(object sender, EventArgs e)
        {
        }

        private void LvBaseControl_LocationChanged(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// LoggingEnabled [Read/Write]
        /// </summary>
        [Browsable(false)]
        public bool LoggingEnabled { get; set; }

        /// <summary>
        /// ControlHost [Read/Write]
        /// </summary>
        [Browsable(false)]
        public ILvControlHost ControlHost { get; set; }

        /// <summary>
        /// Dynamic Property Collection [Not Visible]
        /// </summary>
        [LCategory("PropCatDynamicProperties")]
        public DynamicPropertiesCollection DynProp_Collection
        {
            get
            {
                if (mDynamicPropertiesCollection == null)
                {
                    // Created on first read and bound to this control.
                    mDynamicPropertiesCollection = new DynamicPropertiesCollection(this);
                }

                return mDynamicPropertiesCollection;
            }
        }

        /// <summary>
        /// Scan Rate for Writing Dynamic Properties
        /// </summary>
        [LCategory("PropCatDynamicProperties")]
        [DefaultValue(typeof(uint), "500")]
        [Browsable(false)]
        public uint DynProp_ScanRate
        {
            get { return mScanRate; }
            set
            {
                if (value >= 0)
                {
                    mScanRate = value;
                    // A new scan rate also replaces the scan rate of every entry already in
                    // collectionArrayList.
                    ChangeCollectionScanRate();
                }
            }
        }

        /// <summary>
        /// AccessRights
        /// </summary>
        [LCategory("PropCatDynamicProperties")]
        [DefaultValue(xhmiAccessRights.OPCRead)]
        [Browsable(false)]
        public xhmiAccessRights DynProp_AccessRights
        {
            get
            {
                return mAccessRights;
            }
            set
            {
                mAccessRights = value;
                // Replaces the access rights of every existing entry.
                ChangeCollectionAccessRights();
            }
        }


        /// <summary>
        /// Server Name
        /// </summary>
        [Browsable(false)]
        [DefaultValue("")]
        [LCategory("PropCatDynamicProperties")]
        public string DynProp_ServerName
        {
            get
            {
                return mServerName;
            }
            set
            {
                mServerName = value;
                // Replaces the server name of every existing entry.
                ChangeCollectionServerName();
            }
        }

        /// <summary>
        /// Item Name
        /// </summary>
        [Browsable(false)]
        [DefaultValue("")]
        [LCategory("PropCatDynamicProperties")]
        public string DynProp_ItemName
        {
            get
            {
                return mItemName;
            }
            set
            {
                mItemName = value;
                // Replaces the item name of every existing entry, so every binding then reads the
                // same item.
                ChangeCollectionItemName();
            }
        }

        private xhmiItemType mItemType;

        /// <summary>
        /// Item type
        /// </summary>
        [Browsable(false)]
        [DefaultValue(xhmiItemType.LONG)]
        [LCategory("PropCatDynamicProperties")]
        public xhmiItemType DynProp_ItemType
        {
            get
            {
                return mItemType;
            }
            set
            {
                mItemType = value;
                // Replaces the item type of every existing entry.
                ChangeCollectionItemType();
            }
        }

        /// <summary>
        /// Con questo metodo viene mostrato il ContextMenu 
        /// da dove si potranno selezionare tutti le proprietà
        /// dinamiche da legare 
        /// </summary>
        public void ShowContextMenu()
        {
            // The list is built once per control and cached, so an override's result is fixed
            // after the first menu.
            if (mSupportedDynProps == null)
                mSupportedDynProps = GetSupportedDynProperties();
            // Nothing is shown if no supported property exists on this type.
            if (mSupportedDynProps != null && mSupportedDynProps.Count > 0)
            {
                try
                {
                    ShowContextMenu(mSupportedDynProps);
                }
                catch (Exception ex)
                {
                    if (ControlHost != null)
                        ControlHost.LogMessage(Name, "ERR", ex.Message);
                }
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="pProjectBase">progetto base</param>
        /// <param name="pControlHost">visualizzatore padre</param>
        public virtual void Initialize(string pProjectBase, ILvControlHost pControlHost, bool pLoggingEnabled)
        {
            LoggingEnabled = pLoggingEnabled;
            ControlHost = pControlHost;
        }

        /// <summary>
        /// Passaggio parametri di drag&drop
        /// </summary>
        public void SetDragConnectionData(DragConnectionData pDragConnectionData)
        {
            mDragConnectionData = pDragConnectionData;
        }

        /// <summary>
        /// Mette in una lista tutti i tag relativi alle proprietà dinamiche
        /// che dovranno connettersi
        /// </summary>
        /// <param name="pTags">tag list</param>
        public void GetDynCollectionTags(ref List<LvTagBase> pTags)
        {

            // Tags are appended to pTags and the list is not cleared first. A null list throws. They
            // are built on the first call; later calls (every registration of the page) add the same
            // tags again, and only those pTags does not hold yet, so each is registered once.
            if (mDynTags != null)
            {
                foreach (LvTagBase lDynTag in mDynTags)
                {
                    if (!pTags.Contains(lDynTag))
                        pTags.Add(lDynTag);
                }
                return;
            }
            mDynTags = new List<LvTagBase>();
            for (int i = 0; i < collectionArrayList.Count; i++)
            {
                LvTagBase lLvTag = new LvTagBase();
                CollDynProperties lCollDynProperties = (CollDynProperties)this.collectionArrayList[i];
                // The enum is converted by name, so LvAccessRights needs a member named like each
                // xhmiAccessRights value; otherwise Enum.Parse throws.
                lLvTag.AccessRights = (LvTagBase.LvAccessRights)Enum.Parse(typeof(LvTagBase.LvAccessRights), lCollDynProperties.AccessRights.ToString());
                lLvTag.TagName = lCollDynProperties.ItemName;
                lLvTag.ScanRate = lCollDynProperties.ScanRate;
                lLvTag.SrvName = lCollDynProperties.ServerName;
                // Converted by name in the same way, so every xhmiItemType name must exist in
                // LvValueType.
                lLvTag.TagType = (LvTagBase.LvValueType)Enum.Parse(typeof(LvTagBase.LvValueType), lCollDynProperties.ItemType.ToString());
                pTags.Add(lLvTag);
                mDynTags.Add(lLvTag);
            }
        }

        /// <summary>
        /// Torna tutte le proprietà che potranno essere supportate dinamicamente
        /// E' da ribaltare per ciascuna classe specifiche per gestire proprietà non presenti
        /// in maniera specifica nella classe base (esempio per LvBitBtnControl proprietà OnBit,OffBit e BlinkBit)
        /// </summary>
        /// <returns>lista delle proprietà supportate dinamicamente</returns>
        protected virtual List<string> GetSupportedDynProperties()
        {
            // Each entry has the form "category@name@type". The order added here is the order of
            // the uncategorised menu items. Names not found on the runtime type are left out.
            List<string> lSupportedDynProps = new List<string>();

            string sProp = GetPropertyInfo(GetType(), "Width");
            if (sProp != null)
            {
                lSupportedDynProps.Add(sProp);
            }
            sProp = GetPropertyInfo(GetType(), "Height");
            if (sProp != null)
            {
                lSupportedDynProps.Add(sProp);
            }
            sProp = GetPropertyInfo(GetType(), "Top");
            if (sProp != null)
            {
                lSupportedDynProps.Add(sProp);
            }
            sProp = GetPropertyInfo(GetType(), "Left");
            if (sProp != null)
            {
                lSupportedDynProps.Add(sProp);
            }
            sProp = GetPropertyInfo(GetType(), "Right");
            if (sProp != null)
            {
                lSupportedDynProps.Add(sProp);
            }
            sProp = GetPropertyInfo(GetType(), "Bottom");
            if (sProp != null)
            {
                lSupportedDynProps.Add(sProp);
            }
            sProp = GetPropertyInfo(GetType(), "Visible");
            if (sProp != null)
            {
                lSupportedDynProps.Add(sProp);
            }
            sProp = GetPropertyInfo(GetType(), "Enabled");
            if (sProp != null)
            {
                lSupportedDynProps.Add(sProp);
            }
            return lSupportedDynProps;
        }

        /// <summary>
        /// Torna le stringa relativa all'elemento property
        /// ossia categoria@nomepropriertà@tipo
        /// </summary>
        /// <param name="pType">tipo</param>
        /// <param name="pPropertyName">nome della proprietà</param>
        /// <returns></returns>
        public static string GetPropertyInfo(Type pType, string pPropertyName)
        {
            try
            {
                // Looked up on the runtime type, so a property that a derived class hides can
                // throw AmbiguousMatchException. That exception is passed on to the caller.
                PropertyInfo oPropertyInfo = pType.GetProperty(pPropertyName);
                if (oPropertyInfo != null)
                {
                    String lCategory = string.Empty;
                    object[] lObject = oPropertyInfo.GetCustomAttributes(typeof(CategoryAttribute), true);
                    if (lObject != null && lObject.Length > 0)
                    {
                        CategoryAttribute attribute = lObject[0] as CategoryAttribute;
                        if (attribute != null)
                            lCategory = attribute.Category;
                    }
                    return lCategory + "@" + oPropertyInfo.Name + "@" + oPropertyInfo.PropertyType;
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Null means the type has no public property with that name.
            return null;
        }

        /// <summary>
        /// Mostra la context menu passandogli la lista delle proprietà che possono essere dinamiche
        /// </summary>
        /// <param name="pSupportedDynProps">lista proprietà supportate</param>
        private void ShowContextMenu(List<string> pSupportedDynProps)
        {
            // Without drag data no menu is shown, because a click could not build a binding.
            if (mDragConnectionData != null)
            {
                // The previous menu is released before a new one takes its place.
                if (mContextMenuStrip1 != null)
                    mContextMenuStrip1.Dispose();
                mContextMenuStrip1 = new ContextMenuStrip();
                mContextMenuStrip1.Enabled = true;
                
                ArrayList lArrayList = new ArrayList();

                string lStringItem;
                foreach (string oAvailableDynProp in pSupportedDynProps)
                {
                    bool lFind = false;
                    string[] lAvailableDynProp;
                    try
                    {
                        lAvailableDynProp = oAvailableDynProp.Split('@');
                    }
                    catch (Exception ex)
                    {
                        if (ControlHost != null)
                            ControlHost.LogMessage(Name, "ERR", ex.Message);
                        lAvailableDynProp = new string[1];
                    }

                    // An entry that does not split into exactly three parts ends the loop, so no
                    // later entry is listed.
                    if (lAvailableDynProp.Length != 3)
                        break;
                    // The menu text is "Name (Type)", for example "Width (System.Int32)". The
                    // click handler takes everything before the first space as the property name,
                    // so property names must not contain spaces.
                    lStringItem = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} ({1})", lAvailableDynProp[1], lAvailableDynProp[2]);
                    if (string.IsNullOrEmpty(lAvailableDynProp[0]))
                    {
                        // assenza di categorie
                        mContextMenuStrip1.Items.Add(lStringItem, null, new EventHandler(lToolStripMenuItem_Click));
                    }
                    else
                    {
                        // Categories are matched by their menu text, so all properties of one
                        // category go under one submenu.
                        for (int j = 0; j < lArrayList.Count; j++)
                        {
                            ToolStripMenuItem lToolStripMenuItemCate = (ToolStripMenuItem)lArrayList[j];
                            if (lToolStripMenuItemCate.Text == lAvailableDynProp[0])
                            {
                                // aggiunta di elemento
                                ToolStripMenuItem lToolStripMenuItemItem = (ToolStripMenuItem)lArrayList[j];
                                lToolStripMenuItemItem.DropDownItems.Add(lStringItem, null, new EventHandler(lToolStripMenuItem_Click));
                                lArrayList[j] = lToolStripMenuItemItem;
                                lFind = true;
                                break;
                            }
                        }
                        if (!lFind)
                        {
                            // aggiunta di elemento+categoria
                            ToolStripMenuItem lToolStripMenuItem = new ToolStripMenuItem(lAvailableDynProp[0]);
                            lToolStripMenuItem.DropDownItems.Add(lStringItem, null, new EventHandler(lToolStripMenuItem_Click));
                            lArrayList.Add(lToolStripMenuItem);
                        }
                    }

                }
                // Category submenus are placed before the uncategorised items already in the menu,
                // in the order each category first appeared.
                for (int i = 0; i < lArrayList.Count; i++)
                {
                    mContextMenuStrip1.Items.Insert(i, (ToolStripMenuItem)lArrayList[i]);
                }
                // Opens at the control's top-left corner, converted to screen coordinates.
                mContextMenuStrip1.Show(this.PointToScreen(new Point(0, 0)));
            }
        }

        /// <summary>
        /// Implementa l'evento di click del context menu
        /// </summary>
        private void lToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem lToolStripMenuItem = (ToolStripMenuItem)sender;
                CollDynProperties lCollDynProperties = null;
                if (mDragConnectionData != null)
                {
                    // The scan rate is fixed at 500 here; DynProp_ScanRate does not set it. All
                    // other values come from the dropped item.
                    lCollDynProperties = new CollDynProperties(lToolStripMenuItem.Text.Split(' ')[0], mDragConnectionData.ItemName, mDragConnectionData.AccessRights, mDragConnectionData.ItemType, 500, mDragConnectionData.ServerName);
                }
                else
                    throw new InvalidOperationException("Drag Connection Data is null!");
                // Nothing stops a duplicate: choosing the same property twice adds two entries.
                DynProp_Collection.InnerArray.Add(lCollDynProperties);
            }
            catch (Exception ex)
            {
                if (ControlHost != null)
                    ControlHost.LogMessage(Name, "ERR", ex.Message);
            }
        }

        /// <summary>
        /// Implementa l'evento Tick per la gestione del flashing del controllo
        /// </summary>
        private void mFlashTimer_Tick(object sender, EventArgs e)
        {
            // Any other style is lost on the first tick; the designer puts back the style it
            // saved.
            if (BorderStyle == BorderStyle.None)
                BorderStyle = BorderStyle.FixedSingle;
            else
                BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Esegue il cambio di ScanRate ad ogni item presente nella collection
        /// </summary>
        private void ChangeCollectionScanRate()
        {
            for (int i = 0; i < collectionArrayList.Count; i++)
            {
                CollDynProperties lCollDynProperties = (CollDynProperties)this.collectionArrayList[i];
                lCollDynProperties.ScanRate = mScanRate;
            }
        }

        /// <summary>
        /// Esegue il cambio di AccessRights ad ogni item presente nella collection
        /// </summary>
        private void ChangeCollectionAccessRights()
        {
            for (int i = 0; i < collectionArrayList.Count; i++)
            {
                CollDynProperties lCollDynProperties = (CollDynProperties)this.collectionArrayList[i];
                lCollDynProperties.AccessRights = mAccessRights;
            }
        }

        /// <summary>
        /// Esegue il cambio di ServerName ad ogni item presente nella collection
        /// </summary>
        private void ChangeCollectionServerName()
        {
            for (int i = 0; i < collectionArrayList.Count; i++)
            {
                CollDynProperties lCollDynProperties = (CollDynProperties)this.collectionArrayList[i];
                lCollDynProperties.ServerName = mServerName;
            }
        }

        /// <summary>
        /// Esegue il cambio di ItemName ad ogni item presente nella collection
        /// </summary>
        private void ChangeCollectionItemName()
        {
            for (int i = 0; i < collectionArrayList.Count; i++)
            {
                CollDynProperties lCollDynProperties = (CollDynProperties)this.collectionArrayList[i];
                lCollDynProperties.ItemName = mItemName;
            }
        }

        /// <summary>
        /// Esegue il cambio di ItemType ad ogni item presente nella collection
        /// </summary>
        private void ChangeCollectionItemType()
        {
            for (int i = 0; i < collectionArrayList.Count; i++)
            {
                CollDynProperties lCollDynProperties = (CollDynProperties)this.collectionArrayList[i];
                lCollDynProperties.ItemType = mItemType;
            }
        }

        /// <summary>
        /// Modifica una proprieta dinamicamente,
        /// usato dal DynamicPropertiesCollection
        /// </summary>
        /// <param name="pObject">oggetto da modificare</param>
        /// <param name="pTagName">nome del tag letto</param>
        /// <param name="pTagValue">valore del tag</param>
        public void SetValue(object pObject, string pTagName, object pTagValue)
        {
            // Every entry whose ItemName matches is applied, so one tag can drive several
            // properties.
            for(int i = 0; i < collectionArrayList.Count;i++)
            {
                CollDynProperties lCollDynProperties = (CollDynProperties)this.collectionArrayList[i];
                if (lCollDynProperties.ItemName == pTagName)
                {
                    PropertyInfo lPropertyInfo = pObject.GetType().GetProperty(lCollDynProperties.PropertyName);
                    bool change = false;
                    // Entries naming a missing or read-only property are skipped without a fault.
                    if (lPropertyInfo != null && lPropertyInfo.CanWrite)
                    {
                        try
                        {
                            // The tag value is converted to the property's own type before it is
                            // set. A failed conversion is reported as a fault, and only when a
                            // host is set.
                            object lObj = LvTagBase.ConvertValue(pTagValue, lPropertyInfo.PropertyType);
                            object lObjActual = lPropertyInfo.GetValue(pObject, null);
                            if (lObjActual != lObj)
                            {
                                lPropertyInfo.SetValue(pObject, lObj, null);
                                change = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (ControlHost != null)
                            {
                                string message = String.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.ErrorSetPropertyValue, pTagValue, lPropertyInfo.Name) + "(" + ex.Message + ")";
                                ControlHost.AddFault(this, message);
                                ControlHost.LogMessage(Name, "ERR", message);
                            }
                        }
                    }
                    // Repaints only when a property was actually written.
                    if (change)
                    {
                        this.Invalidate();
                    }
                }
            }
        }



        /// <summary>
        /// Attiva il flashing del controllo.
        /// </summary>
        public void StartFlashTimer()
        {
            mFlashTimer.Enabled = true;
            mFlashTimer.Start();
        }

        /// <summary>
        /// Disattiva il flashing del controllo.
        /// </summary>
        public void StopFlashTimer()
        {
            mFlashTimer.Enabled = false;
            mFlashTimer.Stop();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip mContextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mToolStripMenuItem1;
        private Timer mFlashTimer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mFlashTimer = new System.Windows.Forms.Timer(this.components);
            this.mContextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mContextMenuStrip1
            // 
            this.mContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mToolStripMenuItem1});
            this.mContextMenuStrip1.Name = "contextMenuStrip1";
            this.mContextMenuStrip1.Size = new System.Drawing.Size(116, 26);
            // 
            // mToolStripMenuItem1
            // 
            this.mToolStripMenuItem1.Name = "mToolStripMenuItem1";
            this.mToolStripMenuItem1.Size = new System.Drawing.Size(115, 22);
            this.mToolStripMenuItem1.Text = "dsfsdf";
            // 
            // mFlashTimer
            // 
            this.mFlashTimer.Interval = 250;
            // 
            // LvBaseControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "LvBaseControl";
            this.mContextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void Init()
        {
            InitializeComponent();

            // Clears the name that InitializeComponent assigns.
            if (this.Name != null)
                this.Name = null;
        }
    }
}
