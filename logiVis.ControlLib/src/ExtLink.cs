/*
 * A button that launches the program or file named by Command when clicked, and shows ButtonName
 * as its caption. A failed start is logged through the control host if one is set. As an
 * ILvTagView it returns tags gathered by GetDynCollectionTags and forwards each changed tag value
 * to SetValue as a string; its error and control methods do nothing. Initialize passes the
 * control's colors and font on to the inner button, which fills the control.
 */
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace vellaro.logiVis.ControlLib
{
   [ToolboxBitmap(typeof(System.Windows.Forms.LinkLabel))]
   [Designer(typeof(ExtLinkDesigner))]
   public partial class ExtLink : LvBaseControl, ILvTagView
   {
      private string mApplicationPath;
      private string mApplicationName;

      List<LvTagBase> mTags = new List<LvTagBase>();

      public ExtLink()
      {
         Init();
         // Init must run first because it creates mButtonLink; the starting caption is the
         // button's designer text.
         mApplicationName = mButtonLink.Text;
      }

      [DefaultValue(0)]
      [Category("Application")]
      public string ButtonName
      {
         get
         {
            return mApplicationName;
         }
         set
         {
            mApplicationName = value;
            UpdateApplicationName();
         }
      }

      [Editor(typeof(FilenameEditorExe), typeof(UITypeEditor))]
      [DefaultValue(0)]
      [Category("Application")]
      public string Command
      {
         get
         {
            return mApplicationPath;
         }
         set
         {
            mApplicationPath = value;
         }
      }


      void ILvTagView.ClearError()
      {

      }

      object ILvTagView.GetControl()
      {
         return null;
      }

      uint ILvTagView.GetTags(out List<LvTagBase> pTags)
      {
          // The same mTags list object is handed out on every call, so callers share it with this
          // control.
          GetDynCollectionTags(ref mTags);
         pTags = mTags;
         return (uint)mTags.Count;
      }


      void ILvTagView.ShowError(string pErrorTxt)
      {
      }

      void ILvTagView.ValueChanged(LvTag pDataTag)
      {
         SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());
      }

      public event LvDataExchange.DataChangedEventHandler DataChanged;

      void mButtonLink_Click(object sender, EventArgs e)
      {
         StartApplication();
      }

      void StartApplication()
      {
         try
         {
            // Exceptions are not rethrown. The message is logged under the control's Name with the
            // level "ERR", or dropped when no host is set.
            Process.Start(Command);
         }
         catch (Exception eE)
         {
            if (ControlHost != null)
            {
               ControlHost.LogMessage(Name, "ERR", eE.Message);
            }
         }
      }

      void UpdateApplicationName()
      {
         if (mButtonLink != null)
         {
            mButtonLink.Text = mApplicationName;
         }
      }


      public override void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled)
      {
         base.Initialize(pProjectURLBase, pControlHost, pLoggingEnabled);
         // This runs after the base Initialize, so the button takes on the colors and font as they
         // stand at that point; later changes are not copied.
         if (mButtonLink != null)
         {
            mButtonLink.ForeColor = ForeColor;
            mButtonLink.BackColor = BackColor;
            mButtonLink.Font = Font;
         }
      }
   }
}
