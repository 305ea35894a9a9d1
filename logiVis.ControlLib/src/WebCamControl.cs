/*
 * A pan-and-tilt pad for a network camera. Nine buttons in a 3×3 grid each send an HTTP GET
 * request. The URL is built from a fixed scheme, the URL host, CommandPath and the command string
 * for that button. Pressing a direction button sends its command at once, stores the direction and
 * starts mRepeatTimer; each tick resends the stored direction until the shared mouse-up handler
 * clears it and stops the timer. Home reacts to Click instead and sends once. Setting a Cmd
 * property to null or empty disables its button. UserName and Password feed one shared
 * NetworkCredential that is attached to every request.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using vellaro.logiVis.Model;
using vellaro.logiVis.ControlLib.Properties;
using System.Net;

namespace vellaro.logiVis.ControlLib
{
    [ToolboxBitmap("WebCamControl.bmp")]
    [Designer(typeof(WebCamControlDesigner))]
    public partial class WebCamControl : LvBaseControl, ILvTagView
    {
        // Private copies of control properties.

        private List<LvTagBase> mTags = new List<LvTagBase>();
        /// <summary>
        /// The credential object is only updated when the UserName or Password setter runs; these
        /// field initialisers do not copy anything into it.
        /// </summary>
        private string mPassword = "";
        private string mUserName = "";
        private string mURL = "";
        /// <summary>
        /// Each command string is appended verbatim after mCommandPath, so it ends up as the query
        /// value after "mv=".
        /// </summary>
        private string mCommandUp = "U,5";
        private string mCommandDown = "D,5";
        private string mCommandLeft = "L,5";
        private string mCommandRight = "R,5";
        private string mCommandUpLeft = "UL,5";
        private string mCommandUpRight = "UR,5";
        private string mCommandDownLeft = "DL,5";
        private string mCommandDownRight = "DR,5";
        private string mCommandHome = "H,5";
        /// <summary>
        /// The scheme is fixed here and has no property, so every request built by BuildURL uses
        /// it.
        /// </summary>
        private string mHTTP = "http://";
        private string mCommandPath = "/pt/ptctrl.cgi?mv=";
        /// <summary>
        /// The direction the repeat timer resends. The mouse-down handlers set it after their first
        /// MoveCam call, and mouse-up resets it to None, which makes a tick do nothing.
        /// </summary>
        private ControlDirection mControlDirection = ControlDirection.None;
        /// <summary>
        /// Replaced by a new request on each MoveCam call, so it only ever refers to the latest
        /// request.
        /// </summary>
        HttpWebRequest mHttpWReq;
        NetworkCredential mNetworkCredential = new NetworkCredential();

        /// <summary>
        /// The code here compares members only by name in switch statements, so their numeric
        /// values carry no meaning in this file.
        /// </summary>
        private enum ControlDirection
        {
            R=0,
            DR,
            D,
            DL,
            L,
            UL,
            UR,
            U,
            H,
            None
        }

        /// <summary>
        /// Init runs InitializeComponent and then sets Name to null. The button images are assigned
        /// afterwards because the designer sets none and the Cmd setters have not run for the
        /// default commands. ResizeControl then fits the grid to the current size.
        /// </summary>
        public WebCamControl() : base()
        {
            // This call is required by the Windows.Forms Designer.
            Init();
            // Btn images
            this.mButtonU.BackgroundImage = Resources.arrowU;
            this.mButtonUR.BackgroundImage = Resources.arrowUR;
            this.mButtonUL.BackgroundImage = Resources.arrowUL;
            this.mButtonR.BackgroundImage = Resources.arrowR;
            this.mButtonD.BackgroundImage = Resources.arrowD;
            this.mButtonDR.BackgroundImage = Resources.arrowDR;
            this.mButtonDL.BackgroundImage = Resources.arrowDL;
            this.mButtonL.BackgroundImage = Resources.arrowL;
            this.mButtonPositHome.BackgroundImage = Resources.PositHome;
            ResizeControl();
        }

        [DefaultValue(0)]
        [Category("WebCam")]
        public string URL
        {
            // Read on every request, so a change takes effect on the next button press or timer
            // tick.
            get { return mURL; }
            set { mURL = value; }
        }
        [DefaultValue(0)]
        [Category("WebCam")]
        public string UserName
        {
            get { return mUserName; }
            // Both fields are copied on each set, so the credential always holds the latest pair,
            // whichever setter ran last.
            set { mUserName = value;
                mNetworkCredential.Password = mPassword;
                mNetworkCredential.UserName = mUserName;
            }
        }
        [DefaultValue(0)]
        [Category("WebCam")]
        public string Password
        {
            get { return mPassword; }
            set
            {
                // Mirrors the UserName setter; the order in which the two properties are set does
                // not matter.
                mPassword = value;
                mNetworkCredential.Password = mPassword;
                mNetworkCredential.UserName = mUserName;
            }
        }
        [DefaultValue(0)]
        [Category("HTTP API")]
        public string CmdUp
        {
            get { return mCommandUp; }
            set
            {
                // The field is stored before the button is updated, so BuildURL sees the new value
                // even when it is empty. A null or empty value removes the image and disables the
                // button, and a non-empty one restores both. The other Cmd setters repeat this
                // pattern for their own buttons.
                mCommandUp = value;
                if (string.IsNullOrEmpty(value))
                {
                    mButtonU.BackgroundImage = null;
                    mButtonU.Enabled = false;
                }
                else
                {
                    mButtonU.BackgroundImage = Resources.arrowU;
                    mButtonU.Enabled = true;
                }
            }
        }
        [DefaultValue(0)]
        [Category("HTTP API")]
        public string CmdUpRight
        {
            get { return mCommandUpRight; }
            set
            {
                // A null or empty value disables the up-right button; anything else re-enables it
                // with its arrow image.
                mCommandUpRight = value;
                if (string.IsNullOrEmpty(value))
                {
                    mButtonUR.BackgroundImage = null;
                    mButtonUR.Enabled = false;
                }
                else
                {
                    mButtonUR.BackgroundImage = Resources.arrowUR;
                    mButtonUR.Enabled = true;
                }
            }
        }
        [DefaultValue(0)]
        [Category("HTTP API")]
        public string CmdUpLeft
        {
            get { return mCommandUpLeft; }
            set
            {
                // A null or empty value disables the up-left button; anything else re-enables it
                // with its arrow image.
                mCommandUpLeft = value;
                if (string.IsNullOrEmpty(value))
                {
                    mButtonUL.BackgroundImage = null;
                    mButtonUL.Enabled = false;
                }
                else
                {
                    mButtonUL.BackgroundImage = Resources.arrowUL;
                    mButtonUL.Enabled = true;
                }
            }
        }
        [DefaultValue(0)]
        [Category("HTTP API")]
        public string CmdRight
        {
            get { return mCommandRight; }
            // A null or empty value disables the right button; anything else re-enables it with
            // its arrow image.
            set { mCommandRight = value;
            if (string.IsNullOrEmpty(value))
            {
                mButtonR.BackgroundImage = null;
                mButtonR.Enabled = false;
            }
            else
            {
                mButtonR.BackgroundImage = Resources.arrowR;
                mButtonR.Enabled = true;
            }
            }
        }
        [DefaultValue(0)]
        [Category("HTTP API")]
        public string CmdDown
        {
            get { return mCommandDown; }
            // A null or empty value disables the down button; anything else re-enables it with its
            // arrow image.
            set { mCommandDown = value;
            if (string.IsNullOrEmpty(value))
            {
                mButtonD.BackgroundImage = null;
                mButtonD.Enabled = false;
            }
            else
            {
                mButtonD.BackgroundImage = Resources.arrowD;
                mButtonD.Enabled = true;
            }
            }
        }
        [DefaultValue(0)]
        [Category("HTTP API")]
        public string CmdDownRight
        {
            get { return mCommandDownRight; }
            // A null or empty value disables the down-right button; anything else re-enables it
            // with its arrow image.
            set { mCommandDownRight = value;
            if (string.IsNullOrEmpty(value))
            {
                mButtonDR.BackgroundImage = null;
                mButtonDR.Enabled = false;
            }
            else
            {
                mButtonDR.BackgroundImage = Resources.arrowDR;
                mButtonDR.Enabled = true;
            }
            }
        }
        [DefaultValue(0)]
        [Category("HTTP API")]
        public string CmdDownLeft
        {
            get { return mCommandDownLeft; }
            // A null or empty value disables the down-left button; anything else re-enables it
            // with its arrow image.
            set { mCommandDownLeft = value;
            if (string.IsNullOrEmpty(value))
            {
                mButtonDL.BackgroundImage = null;
                mButtonDL.Enabled = false;
            }
            else
            {
                mButtonDL.BackgroundImage = Resources.arrowDL;
                mButtonDL.Enabled = true;
            }
            }
        }
        [DefaultValue(0)]
        [Category("HTTP API")]
        public string CmdLeft
        {
            get { return mCommandLeft; }
            // A null or empty value disables the left button; anything else re-enables it with its
            // arrow image.
            set { mCommandLeft = value;
            if (string.IsNullOrEmpty(value))
            {
                mButtonL.BackgroundImage = null;
                mButtonL.Enabled = false;
            }
            else
            {
                mButtonL.BackgroundImage = Resources.arrowL;
                mButtonL.Enabled = true;
            }
            }
        }
        [DefaultValue(0)]
        [Category("HTTP API")]
        public string CmdHome
        {
            get { return mCommandHome; }
            // A null or empty value disables the centre Home button; anything else re-enables it
            // with its image.
            set { mCommandHome = value;
            if (string.IsNullOrEmpty(value))
            {
                mButtonPositHome.BackgroundImage = null;
                mButtonPositHome.Enabled = false;
            }
            else
            {
                mButtonPositHome.BackgroundImage = Resources.PositHome;
                mButtonPositHome.Enabled = true;
            }
            }
        }
        [DefaultValue(0)]
        [Category("HTTP API")]
        public string CommandPath
        {
            // Joined verbatim between the host and the command, with no check or separator, so it
            // should begin with "/" and end where the command value starts.
            get { return mCommandPath; }
            set { mCommandPath = value; }
        }
        private void mButtonL_MouseDown(object sender, MouseEventArgs e)
        {
            // One request goes out immediately. Enabling the timer makes the first repeat arrive
            // one Interval (1000 ms) later, and then one every second while the button is held.
            // All eight direction handlers follow this order.
            MoveCam(ControlDirection.L);
            mControlDirection = ControlDirection.L;
            mRepeatTimer.Enabled = true;
        }

        private void mButtonDR_MouseDown(object sender, MouseEventArgs e)
        {
            MoveCam(ControlDirection.DR);
            mControlDirection = ControlDirection.DR;
            mRepeatTimer.Enabled = true;
        }

        private void mButtonUR_MouseDown(object sender, MouseEventArgs e)
        {
            MoveCam(ControlDirection.UR);
            mControlDirection = ControlDirection.UR;
            mRepeatTimer.Enabled = true;
        }

        private void mButtonDL_MouseDown(object sender, MouseEventArgs e)
        {
            MoveCam(ControlDirection.DL);
            mControlDirection = ControlDirection.DL;
            mRepeatTimer.Enabled = true;
        }

        private void mButtonUL_MouseDown(object sender, MouseEventArgs e)
        {
            MoveCam(ControlDirection.UL);
            mControlDirection = ControlDirection.UL;
            mRepeatTimer.Enabled = true;
        }

        private void mButtonR_MouseDown(object sender, MouseEventArgs e)
        {
            MoveCam(ControlDirection.R);
            mControlDirection = ControlDirection.R;
            mRepeatTimer.Enabled = true;
        }

        private void mButtonD_MouseDown(object sender, MouseEventArgs e)
        {
            MoveCam(ControlDirection.D);
            mControlDirection = ControlDirection.D;
            mRepeatTimer.Enabled = true;
        }

        private void mButtonU_MouseDown(object sender, MouseEventArgs e)
        {
            MoveCam(ControlDirection.U);
            mControlDirection = ControlDirection.U;
            mRepeatTimer.Enabled = true;
        }

        private void mButtonPositHome_Click(object sender, EventArgs e)
        {
            // Bound to Click rather than MouseDown, and no mouse-up handler is wired to this
            // button, so Home sends exactly one request per click and never touches the timer.
            MoveCam(ControlDirection.H);
        }

        private void mButton_MouseUp(object sender, MouseEventArgs e)
        {
            // Shared by all eight direction buttons. The timer is stopped and the direction
            // cleared, so a tick that was already queued sees None and sends nothing.
            mRepeatTimer.Enabled = false;
            mControlDirection = ControlDirection.None;
        }

        private void WebCamControl_Resize(object sender, EventArgs e)
        {
            // Re-lays out the grid each time the control is resized.
            ResizeControl();
        }

        private void ResizeControl()
        {
            // Three equal columns and rows with a margin at each edge and a gap between cells.
            // Integer division drops any remainder, so leftover pixels stay at the right and
            // bottom.
            int lBtnGap = 6;
            int lBtnMargin = 3;
            // With the designer size of 138×137: width = (138 − 12 − 6) / 3 = 40 and height = (137
            // − 6 − 12) / 3 = 39. This gives columns at 3, 49 and 95 and rows at 3, 48 and 93.
            // Below 18 pixels in either dimension the result is zero or negative.
            int lBtnWidth = ((this.Width - 2 * lBtnGap - 2 * lBtnMargin) / 3);
            int lBtnHeight = ((this.Height - 2 * lBtnMargin - 2 * lBtnGap) / 3);
            int lCol2 = lBtnWidth + lBtnGap + lBtnMargin;
            int lCol3 = 2 * lBtnWidth + 2 * lBtnGap + lBtnMargin;
            int lRow2 = lBtnHeight + lBtnGap + lBtnMargin;
            int lRow3 = 2 * lBtnHeight + 2 * lBtnGap + lBtnMargin;

            // Only the up-left button's size is set here; its Location keeps the designer value
            // (3,3), which matches lBtnMargin. Changing the margin therefore needs this button
            // moved too.
            mButtonUL.Width = lBtnWidth;
            mButtonUL.Height = lBtnHeight;

            mButtonU.Width = lBtnWidth;
            mButtonU.Height = lBtnHeight;
            mButtonU.Location = new System.Drawing.Point(lCol2, lBtnMargin);

            mButtonUR.Width = lBtnWidth;
            mButtonUR.Height = lBtnHeight;
            mButtonUR.Location = new System.Drawing.Point(lCol3, lBtnMargin);

            mButtonR.Width = lBtnWidth;
            mButtonR.Height = lBtnHeight;
            mButtonR.Location = new System.Drawing.Point(lCol3, lRow2);

            mButtonL.Width = lBtnWidth;
            mButtonL.Height = lBtnHeight;
            mButtonL.Location = new System.Drawing.Point(lBtnMargin, lRow2);

            mButtonDL.Width = lBtnWidth;
            mButtonDL.Height = lBtnHeight;
            mButtonDL.Location = new System.Drawing.Point(lBtnMargin, lRow3);

            mButtonD.Width = lBtnWidth;
            mButtonD.Height = lBtnHeight;
            mButtonD.Location = new System.Drawing.Point(lCol2, lRow3);

            mButtonDR.Width = lBtnWidth;
            mButtonDR.Height = lBtnHeight;
            mButtonDR.Location = new System.Drawing.Point(lCol3, lRow3);

            mButtonPositHome.Width = lBtnWidth;
            mButtonPositHome.Height = lBtnHeight;
            mButtonPositHome.Location = new System.Drawing.Point(lCol2, lRow2);
        }

        private void mRepeatTimer_Tick(object sender, EventArgs e)
        {
                // Resends whatever direction mouse-down stored. None, the value after mouse-up,
                // sends nothing.
                switch (mControlDirection)
                {   
                    case ControlDirection.D:
                        MoveCam(ControlDirection.D);
                        break;

                    case ControlDirection.DL:
                        MoveCam(ControlDirection.DL);
                        break;

                    case ControlDirection.DR:
                        MoveCam(ControlDirection.DR);
                        break;

                    case ControlDirection.H:
                        MoveCam(ControlDirection.H);
                        break;

                    case ControlDirection.L:
                        MoveCam(ControlDirection.L);
                        break;

                    case ControlDirection.R:
                        MoveCam(ControlDirection.R);
                        break;

                    case ControlDirection.U:
                        MoveCam(ControlDirection.U);
                        break;

                    case ControlDirection.UL:
                        MoveCam(ControlDirection.UL);
                        break;

                    case ControlDirection.UR:
                        MoveCam(ControlDirection.UR);
                        break;
                    case ControlDirection.None:
                        break;
                }
        }

        /// <summary>
        /// Runs on the UI thread from button and timer events, and GetResponse blocks until the
        /// camera answers or the 5000 ms timeout elapses. Timer ticks cannot run during that wait.
        /// </summary>
        private void MoveCam(ControlDirection pControlDirection)
        {
            string lURL;
            try
            {
                // For ControlDirection.None BuildURL returns null, and WebRequest.Create then
                // throws. That exception is caught and logged like any network error.
                lURL = BuildURL(pControlDirection);
                mHttpWReq = (HttpWebRequest)WebRequest.Create(lURL);
                mHttpWReq.Credentials = mNetworkCredential;
                mHttpWReq.Timeout = 5000; //ms
                HttpWebResponse response = (HttpWebResponse)mHttpWReq.GetResponse();
                // The response is closed at once because only the request's success matters here,
                // not the body.
                response.Close();
            }
            catch (Exception ex)
            {
                // Any failure (bad URL, timeout, non-success status, authentication error) is
                // logged with this control's Name when a host is attached. Without a host the
                // failure is swallowed.
                if (ControlHost != null)
                    ControlHost.LogMessage(Name, "ERR", ex.Message);
            }
        }

        private string BuildURL(ControlDirection pControlDirection)
        {
            switch (pControlDirection)
            {
                case ControlDirection.D:
                    return mHTTP + mURL + mCommandPath + mCommandDown;
                case ControlDirection.DL:
                    return mHTTP + mURL + mCommandPath + mCommandDownLeft;
                case ControlDirection.DR:
                    return mHTTP + mURL + mCommandPath + mCommandDownRight;
                case ControlDirection.L:
                    return mHTTP + mURL + mCommandPath + mCommandLeft;
                case ControlDirection.R:
                    return mHTTP + mURL + mCommandPath + mCommandRight;
                case ControlDirection.UL:
                    return mHTTP + mURL + mCommandPath + mCommandUpLeft;
                case ControlDirection.UR:
                    return mHTTP + mURL + mCommandPath + mCommandUpRight;
                case ControlDirection.U:
                    return mHTTP + mURL + mCommandPath + mCommandUp;
                case ControlDirection.H:
                    return mHTTP + mURL + mCommandPath + mCommandHome;
                default:
                    return null;
            }
        }

        #region ILvTagView methods

        // Empty method unless control has single tag with error property feedback.
        void ILvTagView.ClearError()
        {
        }

        object ILvTagView.GetControl()
        {
            // This control exposes no underlying object through the tag view, so callers get null.
            return null;
        }

        // Append possible dynamic collection tags to list.
        uint ILvTagView.GetTags(out List<LvTagBase> pTags)
        {
            // The same mTags list is passed to GetDynCollectionTags on every call and then handed
            // out itself rather than a copy. The caller therefore shares this control's list, and
            // the returned count is its size after the update.
            GetDynCollectionTags(ref mTags);
            pTags = mTags;
            return (uint)mTags.Count;
        }

        // Empty method unless control has single tag with error property feedback.
        void ILvTagView.ShowError(string pErrorTxt)
        {
        }

        void ILvTagView.ValueChanged(LvTag pDataTag)
        {
            // Forwards the tag name and its raw value as a string to SetValue, with this control
            // as the target.
            SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());            
        }

        #endregion

        #region ILvDataExchange methods

        #pragma warning disable 67 // This event might not be raised by some controls.
        public event LvDataExchange.DataChangedEventHandler DataChanged;
        #pragma warning restore 67

        #endregion
    }

}
