/*
 * Collects a login ID and password and passes them to the shared OnlineSoftRegCtrl, which reports
 * the outcome through its login-completed event. When the form is shown, and again after a
 * successful registration, it reads stored credentials from disk and starts a login by itself.
 * While a request is pending the form is disabled, and the completion handler enables it again.
 * Only logins started by the Login button save credentials on success. Success closes the form
 * with OK and failure shows the red error label. Back returns No and Cancel returns Cancel, so the
 * caller can tell the three exits apart.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using GalvoRix._Source_CustomerJoin;
using MelveTix;

namespace GalvoRix
{
    public partial class CustomerLoginForm : Form
    {
        /// <summary>
        /// Shared registration controller; each LoginRemoteServer call made here finishes in
        /// m_onlineSoftRegClass_OnLoginRemoteServerCompletedEvent.
        /// </summary>
        private OnlineSoftRegCtrl m_onlineSoftRegClass;

        private LicenseManager.LicenseType m_licenceType;

        /// <summary>
        /// Set only by the Login button, so that hand-typed credentials are written to disk on
        /// success while automatic logins from stored or just-registered credentials do not write
        /// them again.
        /// </summary>
        private bool m_isSavePassword = false;
        public CustomerLoginForm(OnlineSoftRegCtrl onlineSoftRegClass, LicenseManager.LicenseType licenseType)
        {
            InitializeComponent();

            m_onlineSoftRegClass = onlineSoftRegClass;
            m_licenceType = licenseType;

            // Subscribed here in the constructor because the Shown handler may start a login as
            // soon as the form appears.
            m_onlineSoftRegClass.OnLoginRemoteServerCompletedEvent += new OnlineSoftRegCtrl.LoginRemoteServerCompletedEvent(m_onlineSoftRegClass_OnLoginRemoteServerCompletedEvent);
        }

        private void m_onlineSoftRegClass_OnLoginRemoteServerCompletedEvent(object sender, bool isOkey, OnlineSoftRegCtrl.LoginError error)
        {
            // Undoes the disable done when the request started, on success and on failure alike,
            // so the user can correct the input and retry.
            this.Enabled = true;

            if (isOkey)
            {
                AsyncLogWriter.logMessage(this, "Online registration, Login - OK");

                if (m_isSavePassword)
                {
                    m_onlineSoftRegClass.StoreLoginInfoToHDD(textBox_loginID.Text.Trim(), textBox_password.Text.Trim());

                    m_isSavePassword = false;
                }

                // Setting DialogResult on a modal form closes it and returns OK from ShowDialog.
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                AsyncLogWriter.logMessage(this, "Online registration, Login -  Fail");
                // The label is hidden at design time and is shown only here.
                label_err_login.Visible = true;
            }
        }

        private void linkLabel_register_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (CustomerLocalRegForm form = new CustomerLocalRegForm(m_onlineSoftRegClass))
            {
                // After the registration dialog returns OK, the credentials are read back from
                // disk and used for an immediate login, the same way as in the Shown handler.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    string sMail = string.Empty;
                    string sPswd = string.Empty;

                    if (m_onlineSoftRegClass.ReadLoginInfoFromHDD(ref sMail, ref sPswd))
                    {
                        textBox_loginID.Text = sMail;
                        textBox_password.Text = sPswd;

                        m_onlineSoftRegClass.LoginRemoteServer(sMail, sPswd);

                        // Disabled after the call; the completion handler enables the form again.
                        this.Enabled = false;
                    }
                }
            }
        }

        private void button_login_Click(object sender, EventArgs e)
        {
            bool bChkOk = true;

            bChkOk = CheckLoginID();
            // Uses &= rather than && so both checks always run; for an empty ID and a 3-character
            // password, both fields get an error icon at once.
            bChkOk &= CheckPassword();

            if (bChkOk)
            {
                m_isSavePassword = true;

                this.Enabled = false;

                m_onlineSoftRegClass.LoginRemoteServer(textBox_loginID.Text, textBox_password.Text);
            }
        }

        /// <summary>
        /// Fails on an empty or whitespace-only ID and sets the error icon; otherwise clears the
        /// icon.
        /// </summary>
        private bool CheckLoginID()
        {
            if (this.textBox_loginID.Text.Trim().Length == 0)
            {
                this.errorProvider.SetError(textBox_loginID, "Please enter your login ID!");
                return false;
            }

            this.errorProvider.SetError(textBox_loginID, "");
            return true;
        }

        private bool CheckPassword()
        {
            if (textBox_password.Text.Trim().Length == 0)
            {
                this.errorProvider.SetError(textBox_password, "Please enter your password!");
                return false;
            }

            // Length is measured after trimming, so "  abcde  " counts as 5 and is rejected.
            if (textBox_password.Text.Trim().Length < 6)
            {
                this.errorProvider.SetError(textBox_password, "The length of password must be at least 6 characters!");
                return false;
            }

            this.errorProvider.SetError(textBox_password, "");
            return true;
        }

        private void button_perv_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.No;
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Tries an automatic login with stored credentials each time the form is shown.
        /// </summary>
        private void CustomerLoginForm_Shown(object sender, EventArgs e)
        {
            string sMail = string.Empty;
            string sPswd = string.Empty;
            if (m_onlineSoftRegClass.ReadLoginInfoFromHDD(ref sMail, ref sPswd))
            {
                textBox_loginID.Text = sMail;
                textBox_password.Text = sPswd;

                m_onlineSoftRegClass.LoginRemoteServer(sMail, sPswd);

                this.Enabled = false;
            }

            button_login.Focus();   //因為點選Register時無法轉回到login輸入欄位。
        }

        private void textBox_password_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the password box acts the same as clicking Login.
            if (e.KeyChar == '\r')
            {
                this.button_login_Click(this, e);
            }
        }
    }
}
