using System;
using vellaro.logiVis.Common;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using vellaro.logiVis.Designer.Common;
using vellaro.logiVis.ControlHost;

namespace vellaro.logiVis.ControlLib
{
    /// <summary>
    /// Classe per la definizione di comportamenti custom
    /// utilizzabili in fase di design
    /// </summary>
    class LvBaseControlDesigner : DefaultControlDesigner
    {
        // mouse button utilizzato per aprire la finestra delle proprietà comportamentali del controllo
        private MouseButtons mMouseButton;

        /// <summary>
        /// BaseControl associata a questo designer
        /// </summary>
        private LvBaseControl mBaseControl;

        /// <summary>
        /// Contains the BorderStyle of the control before Flashing.
        /// </summary>
        private BorderStyle mOriginalBorderStyle;

        /// <summary>
        /// Flashing is enabled.
        /// </summary>
        private bool mFlashEnabled;

        /// <summary>
        /// Costruttore del controllo
        /// </summary>
        public LvBaseControlDesigner()
            : base()
        {
            // The designer receives its component only after construction, so this may still be
            // null; the drag handlers read it again before use.
            mBaseControl = this.Component as LvBaseControl;
        }

        /// <summary>
        /// Mouse Button [Read Only]
        /// Contains the last used mouse button
        /// </summary>
        public MouseButtons MouseButton
        {
            // Set on every DragOver, so after a drop it holds the button seen on the last
            // DragOver.
            get { return mMouseButton; }
        }

        /// <summary>
        /// Called when a drag operation leaves the control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDragLeave(EventArgs e)
        {
            // Runs only while flashing, so the border style saved on the first DragOver is put
            // back exactly once per drag.
            base.OnDragLeave(e);
            if (mFlashEnabled)
            {
                mBaseControl.StopFlashTimer();
                mBaseControl.BorderStyle = mOriginalBorderStyle;
                mFlashEnabled = false;
            }
        }

        /// <summary>
        /// Implementa le azioni da effettuare quando viene effettuato il mouse over sul controllo
        /// </summary>
        protected override void OnDragOver(DragEventArgs de)
        {
            // The guard makes the border style be saved once per drag. It is saved before the
            // timer starts so that a value already toggled by a tick is never saved.
            if (!mFlashEnabled)
            {
                mBaseControl = this.Component as LvBaseControl;
                mFlashEnabled = true;
                mOriginalBorderStyle = mBaseControl.BorderStyle;
                mBaseControl.StartFlashTimer();
            }

            base.OnDragOver(de);
            // KeyState is a bit mask (1 left, 2 right, 4 Shift, 8 Ctrl), and the test needs an
            // exact match. Right button with Shift gives 6, which records None.
            if (de.KeyState == 2) // Right mouse button
                mMouseButton = MouseButtons.Right;
            else if (de.KeyState == 1) // Left mouse button
                mMouseButton = MouseButtons.Left;
            else
                mMouseButton = MouseButtons.None;
        }

        /// <summary>
        /// Implementa le azioni da effettuare quando viene rilasciato un drag
        /// </summary>
        protected override void OnDragDrop(DragEventArgs de)
        {
            try
            {
                mBaseControl = this.Component as LvBaseControl;
                DragConnectionData lDropData = de.Data.GetData(typeof(DragConnectionData)) as DragConnectionData;
                // Only the right button opens the binding menu; any other drop, including a drop
                // with a modifier key held, goes to the default handling.
                switch (mMouseButton)
                {
                    case MouseButtons.Right:
                        // viene mostrato il context menu per la definizione delle proprietà da trattare dinamicamente
                        mBaseControl.SetDragConnectionData(lDropData);
                        mBaseControl.ShowContextMenu();
                        break;
                    default:
                        base.OnDragDrop(de);
                        break;
                }
            }
            catch (Exception ex)
            {
                if (mBaseControl.ControlHost != null)
                    mBaseControl.ControlHost.LogMessage(this.ToString(), "ERR", ex.Message);
            }
            finally
            {
                // Also runs after a logged error, so the border never keeps blinking after a drop.
                EndFlashing();
            }
        }

        /// <summary>
        /// Resets flashing to normal.
        /// </summary>
        internal void EndFlashing()
        {
            // Safe to call more than once; it does nothing unless a flash is running.
            if (mFlashEnabled)
            {
                mBaseControl.StopFlashTimer();
                mBaseControl.BorderStyle = mOriginalBorderStyle;
                mFlashEnabled = false;
            }
        }
    }
}
