/*
 * Runs the license registration dialog, which works in two modes chosen by the constructor used.
 * In manual mode the user applies a serial number, `SetSerialNoHandle` gets an authorization code
 * from `LicenseManager` and unlocks the registration group, and `registerBtn_Click` registers
 * locally with the entered registration code. In online mode the serial and authorization code go
 * to `OnlineSoftRegCtrl`, and the form stays disabled until a completion event arrives. On success
 * that event fills in the registration code and reuses `registerBtn_Click`, so both modes end in
 * the same local `Register` call. The completion handlers are attached in the online constructor
 * and detached again in `LicenseForm_FormClosing`.
 */
using System;
using System.Windows.Forms;
using MelveTix;

namespace GalvoRix
{
    /// <summary>
    /// 序号注册部份的调用，该界面提供分别调用注册与反注册动作功能。
    /// 该模块中调用LicenseManager类的注册处理接口,
    /// 与反注册处理接口来实现注册功能.
    /// @file	LicenseForm.cs
    /// @brief	LicenseForm 序列号注册界面
    /// </summary>	
    public partial class LicenseForm : System.Windows.Forms.Form
    {
        /// <summary>
		/// 证书管理类
		/// </summary>
		private LicenseManager m_licenseManager = new LicenseManager(Application.StartupPath);
        /// <summary>
        /// License type that every `LicenseManager` call on this form is checked against; it is
        /// replaced by the constructor argument.
        /// </summary>
        private LicenseManager.LicenseType m_licenseType = LicenseManager.LicenseType.Software;
        /// <summary>
        /// Copied from the online constructor's flag; the interface layout itself is set by
        /// `InitializeInterfaceSettingForOnlineReg`.
        /// </summary>
        private bool m_isOnlineReg = false;
        /// <summary>
        /// Stays null when the manual constructor is used; `LicenseForm_FormClosing` checks for
        /// that before detaching handlers.
        /// </summary>
        private OnlineSoftRegCtrl m_onlineSoftRegClass = null;
        
        /// <summary>   
        /// 构造函数，对无在线功能的界面的初始化    
        /// </summary> 
        /// <param name="licenseType"> 注册的license类型</param>  
        public LicenseForm(LicenseManager.LicenseType licenseType)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // The manager is told the type right away, before the user can apply a serial number.
            m_licenseType = licenseType;
            m_licenseManager.SetLicenseType(m_licenseType);

            // 
            // for multi language support
            // 
            this.Text = LangTranslator.Translate(this.Text);
            // Runs after `InitializeComponent`, because translation works on the designer texts
            // already placed on the controls.
            LangTranslator.TranslateAllControls(this.Controls);
            // Only the tooltip title is set here, so it is translated explicitly.
            this.mainToolTip.ToolTipTitle = LangTranslator.Translate("Help");
		}

        /// <summary>   
        /// 构造函数，对有在线功能的界面的初始化    
        /// </summary> 
        /// <param name="licenseType"> 注册的license类型</param>  
        /// <param name="onlineSoftRegClass"> 在线处理功能类</param>
        /// <param name="isOnlineReg"> 是否打开在线</param>
        public LicenseForm(LicenseManager.LicenseType licenseType, OnlineSoftRegCtrl onlineSoftRegClass, bool isOnlineReg)
        {
            // Required for Windows Form Designer support
            // 
            InitializeComponent();

            // Same setup as the manual constructor, except that debug output is turned on for the
            // manager.
            m_licenseType = licenseType;
            m_licenseManager.SetShowDebug(true);
            m_licenseManager.SetLicenseType(m_licenseType);
            m_isOnlineReg = isOnlineReg;
            m_onlineSoftRegClass = onlineSoftRegClass;
            // Hides the manual auth-code path and shows the online controls before the first
            // display, so the user never sees the manual layout.
            InitializeInterfaceSettingForOnlineReg(isOnlineReg);


            // regist event
            m_onlineSoftRegClass.OnRegisterSoftwareCompletedEvent += new OnlineSoftRegCtrl.RegisterSoftwareCompletedEvent(m_onlineSoftRegClass_OnRegisterSoftwareCompletedEvent);
            // Both handlers must be detached in `LicenseForm_FormClosing`; otherwise the
            // longer-lived controller would keep calling into a closed form.
            m_onlineSoftRegClass.OnReRegisterSoftwareCompletedEvent += new OnlineSoftRegCtrl.ReRegisterSoftwareCompletedEvent(m_onlineSoftRegClass_OnReRegisterSoftwareCompletedEvent);

            // 
            // for multi language support
            // 
            this.Text = LangTranslator.Translate(this.Text);
            // Translation runs after the online layout is applied, so label texts are translated
            // whether or not they are visible.
            LangTranslator.TranslateAllControls(this.Controls);
            this.mainToolTip.ToolTipTitle = LangTranslator.Translate("Help");
        }



        /// <summary>
        /// 在线程序的重新注册后的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="isOkey"></param>
        /// <param name="regCode"></param>
        /// <param name="error"></param>
        void m_onlineSoftRegClass_OnReRegisterSoftwareCompletedEvent(object sender, bool isOkey, string regCode, OnlineSoftRegCtrl.SoftwareReRegError error)
        {
            // Undoes the `this.Enabled = false` set in `onlineRegBtn_Click`, so the form responds
            // again after either outcome.
            this.Enabled = true;
            if (isOkey)
            {
                // The returned code is placed in the same box the manual path uses, because
                // `registerBtn_Click` reads it from there.
                registrationCodeMaskedTextBox.Text = regCode;
                this.label_onlineRegDesc.Text = LangTranslator.Translate("Enter serial number and unregistration code to register.");
                // Reuses the local registration step; on success it sets `DialogResult` to OK,
                // which ends a dialog shown with `ShowDialog`.
                this.registerBtn_Click(this, new System.EventArgs());

            }
            else
            {
                // Only two errors get their own message; every other re-registration error is
                // logged and shown with its enum name appended.
                if (error == OnlineSoftRegCtrl.SoftwareReRegError.InputParametersInvalid)
                {
                    MessageBox.Show(LangTranslator.Translate("Input parameters is invalid!"));
                }
                else if (error == OnlineSoftRegCtrl.SoftwareReRegError.UnregCodeError)
                {
                    MessageBox.Show(LangTranslator.Translate("The unregistration code is invalid!"));
                }
                else
                {
                    AsyncLogWriter.logMessage(this, "Online registration error -> " + error);
                    MessageBox.Show(LangTranslator.Translate("Online registration error -> " + error));
                }
            }
        }

        /// <summary>
        /// 在线程序的注册后的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="isOkey"></param>
        /// <param name="regCode"></param>
        /// <param name="regCodeUdp"></param>
        /// <param name="error"></param>
        void m_onlineSoftRegClass_OnRegisterSoftwareCompletedEvent(object sender, bool isOkey, string regCode, string regCodeUdp, OnlineSoftRegCtrl.SoftwareRegError error)
        {
            // Re-enables the form that `onlineRegBtn_Click` disabled while the request was
            // pending.
            this.Enabled = true;
            if (isOkey)
            {
                registrationCodeMaskedTextBox.Text = regCode;
                // The second code goes into a text box that is hidden by default and is not read
                // by `registerBtn_Click`.
                this.textBoxUdpRegCode.Text = regCodeUdp;
                // Finishes the registration locally, the same way a manual click on Register does.
                this.registerBtn_Click(this, new System.EventArgs());

            }
            else
            {
                // alreay registered
                if (error == OnlineSoftRegCtrl.SoftwareRegError.HasBeenRegistered)
                {
                    // Besides the message box, the error provider marks the fields that are
                    // involved, so the cause stays visible after the box is closed.
                    MessageBox.Show(LangTranslator.Translate("The serial number has been registered"), LangTranslator.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.errorProvider.SetError(this.serialNoMaskedTextBox, LangTranslator.Translate("The serial number has been registered"));
                    this.errorProvider.SetError(this.registrationCodeMaskedTextBox, LangTranslator.Translate("The serial number has been registered"));

                }
                else if (error == OnlineSoftRegCtrl.SoftwareRegError.InvalidAuthCode)
                { // authCode error
                    // For this error the marker goes on the authorization code box instead of the
                    // registration code box.
                    MessageBox.Show(LangTranslator.Translate("The authorization code is invalid"), LangTranslator.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.errorProvider.SetError(this.serialNoMaskedTextBox, LangTranslator.Translate("The authorization code is invalid"));
                    this.errorProvider.SetError(this.authCodeMaskedTextBox, LangTranslator.Translate("The authorization code is invalid"));

                }
                else if (error == OnlineSoftRegCtrl.SoftwareRegError.InvalidSerialNo)
                {
                    MessageBox.Show(LangTranslator.Translate("The serial number is invalid"), LangTranslator.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.errorProvider.SetError(this.serialNoMaskedTextBox, LangTranslator.Translate("The serial number is invalid"));
                    this.errorProvider.SetError(this.registrationCodeMaskedTextBox, LangTranslator.Translate("The serial number is invalid"));
                }
                else if (error == OnlineSoftRegCtrl.SoftwareRegError.DatabaseHasNoSerialNo)
                {
                    MessageBox.Show(LangTranslator.Translate("The serial number in the database is invalid"), LangTranslator.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.errorProvider.SetError(this.serialNoMaskedTextBox, LangTranslator.Translate("The serial number in the database is invalid"));
                    this.errorProvider.SetError(this.registrationCodeMaskedTextBox, LangTranslator.Translate("The serial number in the database is invalid"));
                }
                else if (error == OnlineSoftRegCtrl.SoftwareRegError.NotALoginedUser)
                {
                    MessageBox.Show(LangTranslator.Translate("User has not been logged in"), LangTranslator.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.errorProvider.SetError(this.serialNoMaskedTextBox, LangTranslator.Translate("User has not been logged in"));
                    this.errorProvider.SetError(this.registrationCodeMaskedTextBox, LangTranslator.Translate("User has not been logged in"));
                }
                else if (error == OnlineSoftRegCtrl.SoftwareRegError.InputParametersInvalid)
                {
                    // This error shows a message only; no field is marked.
                    MessageBox.Show(LangTranslator.Translate("Input parameters is invalid!"), LangTranslator.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (error == OnlineSoftRegCtrl.SoftwareRegError.UDPHardwareCodeNotMatch)
                {
                    // Only the serial number field is marked here, because the hardware code box
                    // is normally hidden.
                    MessageBox.Show(LangTranslator.Translate("Hardware code not match!"), LangTranslator.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.errorProvider.SetError(this.serialNoMaskedTextBox, LangTranslator.Translate("Hardware code not match!"));
                }
                else if (error == OnlineSoftRegCtrl.SoftwareRegError.CustomerAlreadyExist)
                {
                    // Treated the same as `HasBeenRegistered` and shows the same text.
                    MessageBox.Show(LangTranslator.Translate("The serial number has been registered"), LangTranslator.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.errorProvider.SetError(this.serialNoMaskedTextBox, LangTranslator.Translate("The serial number has been registered"));
                    this.errorProvider.SetError(this.registrationCodeMaskedTextBox, LangTranslator.Translate("The serial number has been registered"));
                }
                else if (error == OnlineSoftRegCtrl.SoftwareRegError.NeedReRegister)
                {
                    // Shows no message; it reveals the unregistration code field, and the next
                    // online click then takes the re-registration branch.
                    this.SetupReregistrationForm();
                }
                else
                {
                    // Any other error is logged but not shown; the user only sees the form become
                    // enabled again.
                    AsyncLogWriter.logMessage(this, "Online registration error -> " + error);
              
                }
            }
        }


       /// <summary>   
       /// 依据回否有在线界面做界面控件的初始   
        ///</summary>  
        ///<param name="isOnlineReg">是否要在在线下注册的功能</param>   
        private void InitializeInterfaceSettingForOnlineReg(bool isOnlineReg)
        {
            // Each manual-mode control gets the opposite visibility of its online counterpart.
            // `setSerialNoBtn` and `onlineRegBtn` both sit at (285, 94), so exactly one of them
            // appears there.
            this.copyAuthCodeBtn.Visible = !isOnlineReg;
            this.setSerialNoBtn.Visible = !isOnlineReg;
            this.regGroupBox.Visible = !isOnlineReg;
            this.infoLbl.Visible = !isOnlineReg;
            this.onlineRegBtn.Visible = isOnlineReg;
            this.authCodeMaskedTextBox.Visible = !isOnlineReg;
            this.label_authcode.Visible = !isOnlineReg;

            // `label_onlineRegDesc` and `label2` share the location (27, 43), so they are shown in
            // opposite modes to avoid overlapping.
            this.label_onlineRegDesc.Visible = isOnlineReg;
            this.label2.Visible = !isOnlineReg;
            this.label5.Visible = !isOnlineReg;
            this.companyLinkLabel.Visible = !isOnlineReg;

            // The hardware code controls are hidden in both modes; nothing shown here makes them
            // visible again.
            this.textBoxUdpHardwareCode.Visible = false;
            this.lblUdpHardwareCode.Visible = false;
            this.btnCopyUdpHardwareCode.Visible = false;

        }
        
        /// <summary>
        /// 拷贝序列号到剪贴版
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void copySerialNoBtn_Click(object sender, EventArgs e)
        {
            // The whole content is selected first, so `Copy` takes the full serial number and not
            // just a partial selection.
            this.serialNoMaskedTextBox.SelectAll();
            this.serialNoMaskedTextBox.Copy();
        }

        /// <summary>
        /// 拷贝授权码到剪贴版
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void copyAuthCodeBtn_Click(object sender, EventArgs e)
        {
            // The selection is made first for the same reason; the box is read-only, so copying is
            // the only way to get its text out.
            this.authCodeMaskedTextBox.SelectAll();
            this.authCodeMaskedTextBox.Copy();
        }

        /// <summary>
        /// 粘贴注册码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pasteRegcodeBtn_Click(object sender, EventArgs e)
        {
            // Selecting all first makes the pasted text replace the current content instead of
            // being inserted at the caret.
            this.registrationCodeMaskedTextBox.SelectAll();
            this.registrationCodeMaskedTextBox.Paste();
        }

        /// <summary>
        /// 输入序列号处理
        /// </summary>
        /// <returns></returns>
        public bool SetSerialNoHandle()
        {
            try
            {
                // Every serial comparison and every manager call uses the stripped form of the
                // text, never the raw masked text.
                string serialNo = LicenseManager.RemoveCharFromString(this.serialNoMaskedTextBox.Text);
                if (!m_licenseManager.IsSerialNumMatchTheLicenseType(m_licenseType, serialNo))
                {
                    // Stops early when the serial does not belong to the form's license type; no
                    // authorization code is requested.
                    MessageBox.Show(LangTranslator.Translate("This license code doesn't match the selected license type."), LangTranslator.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Sets the type again just before `SetSerialNumber`, so that call works with the
                // form's type.
                m_licenseManager.SetLicenseType(m_licenseType);
                string authCode = "";
                int registerStatus = 0;
                string error = "";
                // Only the authorization code output is used; the status and error outputs are
                // ignored. A `false` return falls through to the final `return false` without a
                // message.
                if (m_licenseManager.SetSerialNumber(serialNo, ref authCode, ref registerStatus, ref error))
                {
                    this.authCodeMaskedTextBox.Text = authCode;
                    // The registration group is disabled in the designer; a serial number applied
                    // here is what unlocks it.
                    this.regGroupBox.Enabled = true;
                    this.registrationCodeMaskedTextBox.Focus();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into a `false` result, so callers never see
                // it thrown.
                AsyncLogWriter.logCatch(this, ex);
            }

            return false;
        }

        /// <summary>
        /// 按钮点击处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setSerialNoBtn_Click(object sender, EventArgs e)
        {
            // The boolean result is discarded; in the manual path, success shows up only as the
            // enabled registration group.
            this.SetSerialNoHandle();
        }

        /// <summary>
        /// 按超链进入对应网站
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void companyLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Failures here, such as no handler for the address, are logged and not shown to
                // the user.
                System.Diagnostics.Process.Start("http://www.vendor-site.example");  
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(this, ex);
            }           
        }

        /// <summary>
        /// 注册处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void registerBtn_Click(object sender, EventArgs e)
        {
            // The code is uppercased before stripping. An untouched mask yields only spaces, which
            // the next check rejects.
            string regSerialNo = LicenseManager.RemoveCharFromString(registrationCodeMaskedTextBox.Text.ToUpper());
            if (regSerialNo.Trim(' ').Equals(string.Empty))
            {
                //title : translate("Error") , message : translate("Registration code is empty!") 
                MessageBox.Show(LangTranslator.Translate("Registration code is empty!"), LangTranslator.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The serial is taken from its own box again here, so a serial edited after
            // `SetSerialNoHandle` is the one sent to `Register`.
            if (m_licenseManager.Register(LicenseManager.RemoveCharFromString(this.serialNoMaskedTextBox.Text), regSerialNo))
            {
                // For other license types registration succeeds silently and the form just returns
                // OK.
                if (m_licenseType == LicenseManager.LicenseType.Software)
                    MessageBox.Show(LangTranslator.Translate("Congratulations! Software is registered"), LangTranslator.Translate("License"), MessageBoxButtons.OK, MessageBoxIcon.Information);

                this.DialogResult = DialogResult.OK;
                return;
            }
            // The dialog stays open, so the user can correct the code and try again.
            MessageBox.Show(LangTranslator.Translate("Registration code is incorrect."));
        }

        /// <summary>
        /// 输入字母直接转化为大写 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void serialNoMaskedTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {                        
            // Shared by the serial and registration boxes, so both always hold uppercase letters.
            if (e.KeyChar >= 'a' && e.KeyChar <= 'z')
            {
                const int tmp = 'a' - 'A';
                // The offset is 32: 'q' (113) becomes 'Q' (81). Digits and other keys pass through
                // unchanged.
                e.KeyChar = (char)(e.KeyChar - tmp);
            }
        }

        /// <summary>
        /// 界面显示处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LicenseForm_Shown(object sender, EventArgs e)
        {
            // Focus is set in `Shown` rather than the constructor, because the control can only
            // take focus once the form is visible.
            this.serialNoMaskedTextBox.Focus();
            // Only the software type gets this title; other types keep the designer title as
            // translated in the constructor.
            if (m_licenseType == LicenseManager.LicenseType.Software)
            {
                //title : translate("Register software")
                this.titleLbl.Text = LangTranslator.Translate("Register software");
            }
        }

        /// <summary>
        /// 反注册
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void unRegBtn_Click(object sender, EventArgs e)
        {  
           // The `true` argument is passed through unchanged; this button is hidden in the
           // designer, and no shown code makes it visible.
           m_licenseManager.UnregisterAllLicense(true);
        }

        /// <summary>
        /// 无用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            m_licenseManager.UnregisterAllLicense(true);
        }

        /// <summary>
        /// 在线注册按钮响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onlineRegBtn_Click(object sender, EventArgs e)
        {

            // Applies the serial first, so the authorization code box holds the value sent to the
            // server below.
            bool isWrongSN = this.SetSerialNoHandle();
            string authCode = this.authCodeMaskedTextBox.Text;
            if (isWrongSN && authCode.Equals("    -    -    -"))
            {
                MessageBox.Show(LangTranslator.Translate("The registration code is invalid."), LangTranslator.Translate("Wrong registration code"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // 如果是再版重新注册
            if (this.maskedTextBox_onlineUnreg.Visible)
            {
                // The unregistration field is visible only after a `NeedReRegister` reply, so its
                // visibility chooses between re-registration and first registration. Unlike the
                // local path, the raw masked text is sent, dashes included.
                m_onlineSoftRegClass.ReRegisterSoftware(this.serialNoMaskedTextBox.Text, this.authCodeMaskedTextBox.Text, this.maskedTextBox_onlineUnreg.Text);
             }
            else
            {
                // The hardware code box is read-only and hidden, and no shown code sets its text.
                m_onlineSoftRegClass.RegisterSoftware(this.serialNoMaskedTextBox.Text, this.authCodeMaskedTextBox.Text, this.textBoxUdpHardwareCode.Text);
            }
            // Disables the whole form until one of the completion handlers re-enables it, which
            // blocks repeated submissions.
            this.Enabled = false;
        }

        /// <summary>
        /// 设置重新注册的界面显示
        /// </summary>
        public void SetupReregistrationForm()
        {
            // Shows the field whose visibility `onlineRegBtn_Click` checks to pick
            // `ReRegisterSoftware`.
            this.label_onlineUnreg.Visible = true;
            this.maskedTextBox_onlineUnreg.Visible = true;
        }

        /// <summary>
        /// 窗体关闭触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LicenseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The manual constructor never subscribed, so there is nothing to detach.
            if (m_onlineSoftRegClass == null)
                return;
            // Detaching with a new delegate instance works, because delegates compare equal by
            // target and method.
            m_onlineSoftRegClass.OnRegisterSoftwareCompletedEvent -= new OnlineSoftRegCtrl.RegisterSoftwareCompletedEvent(m_onlineSoftRegClass_OnRegisterSoftwareCompletedEvent);
            m_onlineSoftRegClass.OnReRegisterSoftwareCompletedEvent -= new OnlineSoftRegCtrl.ReRegisterSoftwareCompletedEvent(m_onlineSoftRegClass_OnReRegisterSoftwareCompletedEvent);
        }

        /// <summary>
        /// 拷贝硬件序列号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopyUdpHardwareCode_Click(object sender, EventArgs e)
        {
            // Selecting all first ensures the full multiline hardware code is copied.
            this.textBoxUdpHardwareCode.SelectAll();
            this.textBoxUdpHardwareCode.Copy();
        }

        /// <summary>
        /// 粘贴UDP协议注册码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPasteUdpRegCode_Click(object sender, EventArgs e)
        {
            // Replaces the whole second registration code with the clipboard content rather than
            // inserting it.
            this.textBoxUdpRegCode.SelectAll();
            this.textBoxUdpRegCode.Paste();
        }

        /// <summary>
        /// Uses the same select-all-then-paste pattern as the other paste buttons; pasted
        /// characters still go through the `CCCC-CCCC-CCCC-CCCC` mask.
        /// </summary>
        private void btnPasteSerialNo_Click(object sender, EventArgs e)
        {
            this.serialNoMaskedTextBox.SelectAll();
            this.serialNoMaskedTextBox.Paste();
        }
    }
}
