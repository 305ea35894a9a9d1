/*
 * Modal form that asks for an account name and password and will not accept OK while the name is
 * blank. It exposes the account name, and the pair encoded as Base64 of "account:password".
 */
using System;
using System.Text;
using System.Windows.Forms;
using vellaro.logiVis.View.Properties;

namespace vellaro.logiVis.View
{
    public partial class LoginDialog : Form
    {
        public LoginDialog()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Example: account "ab" and password "c" give "ab:c", which encodes to "YWI6Yw==".
        /// Characters outside ASCII become '?' before encoding.
        /// </summary>
        internal string GetAuthString()
        {
            return Convert.ToBase64String(Encoding.ASCII.GetBytes( mAccountBox.Text + ":" + mPasswordBox.Text ) );
        }

        internal string GetAccountName()
        {
            return mAccountBox.Text;
        }

        private void mOKBtn_Click(object sender, EventArgs e)
        {
            // Check account name shortly and go ahead
            if (string.IsNullOrEmpty(mAccountBox.Text.Trim()))
            {
                MessageBox.Show(Resources.AccountNameMissing, Resources.MsgBoxErrorCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                // None keeps the modal dialog open so the name can be corrected, and OK closes it.
                DialogResult = DialogResult.None;   // discard result
                return;
            }
            DialogResult = DialogResult.OK;        // decent end
        }

        /// <summary>
        /// Closing a modal form this way makes ShowDialog return Cancel.
        /// </summary>
        private void mCancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
