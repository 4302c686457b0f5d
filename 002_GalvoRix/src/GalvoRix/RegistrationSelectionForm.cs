/*
 * Modal dialog that asks whether to register online or offline and whether an unregistration code
 * will be entered. The constructor preselects a radio button from isOnlineReg and passes every
 * text through LangTranslator; after ShowDialog returns OK, the caller reads IsOnlineReg and
 * IsNeedUnregCode.
 */
using System.Windows.Forms;

namespace GalvoRix
{
    /// <summary>
    /// 选择在线或离线注册, 以及是否要输入反注册码(重新注册)
    /// </summary>
    public class RegistrationSelectionForm : Form
    {
        public RegistrationSelectionForm(OnlineSoftRegCtrl onlineSoftRegCtrl, LicenseManager.LicenseType licenseType, bool isOnlineReg)
        {
            InitializeComponent();

            // Both are set so that exactly one option starts checked, whichever value is passed.
            this.radioButton_online.Checked = isOnlineReg;
            this.radioButton_offline.Checked = !isOnlineReg;

            // 
            // for multi language support
            // 
            this.Text = LangTranslator.Translate(this.Text);
            // Runs after InitializeComponent, when the designer texts exist; nested controls are
            // handled recursively.
            LangTranslator.TranslateAllControls(this.Controls);
        }

        public bool IsOnlineReg
        {
            // Read after the dialog closes; a form shown with ShowDialog is not disposed on
            // closing, so the checked states stay readable.
            get { return this.radioButton_online.Checked; }
        }

        public bool IsNeedUnregCode
        {
            get { return this.checkBox_unregCode.Checked; }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RadioButton radioButton_online;
        private System.Windows.Forms.RadioButton radioButton_offline;
        private System.Windows.Forms.CheckBox checkBox_unregCode;
        /// <summary>
        /// Its DialogResult OK, and its role as AcceptButton, close the dialog on a click or on
        /// Enter; Cancel and Esc give DialogResult.Cancel.
        /// </summary>
        private System.Windows.Forms.Button button_next;
        private System.Windows.Forms.Button button_Cancel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.radioButton_online = new System.Windows.Forms.RadioButton();
            this.radioButton_offline = new System.Windows.Forms.RadioButton();
            this.checkBox_unregCode = new System.Windows.Forms.CheckBox();
            this.button_next = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // radioButton_online
            // 
            this.radioButton_online.AutoSize = true;
            this.radioButton_online.Location = new System.Drawing.Point(40, 30);
            this.radioButton_online.Name = "radioButton_online";
            this.radioButton_online.Size = new System.Drawing.Size(135, 19);
            this.radioButton_online.TabIndex = 0;
            this.radioButton_online.TabStop = true;
            this.radioButton_online.Text = "Online registration";
            this.radioButton_online.UseVisualStyleBackColor = true;
            // 
            // radioButton_offline
            // 
            this.radioButton_offline.AutoSize = true;
            this.radioButton_offline.Location = new System.Drawing.Point(40, 65);
            this.radioButton_offline.Name = "radioButton_offline";
            this.radioButton_offline.Size = new System.Drawing.Size(135, 19);
            this.radioButton_offline.TabIndex = 1;
            this.radioButton_offline.TabStop = true;
            this.radioButton_offline.Text = "Offline registration";
            this.radioButton_offline.UseVisualStyleBackColor = true;
            // 
            // checkBox_unregCode
            // 
            this.checkBox_unregCode.AutoSize = true;
            this.checkBox_unregCode.Location = new System.Drawing.Point(40, 110);
            this.checkBox_unregCode.Name = "checkBox_unregCode";
            this.checkBox_unregCode.Size = new System.Drawing.Size(330, 19);
            this.checkBox_unregCode.TabIndex = 2;
            this.checkBox_unregCode.Text = "I have an unregistration code (re-registration)";
            this.checkBox_unregCode.UseVisualStyleBackColor = true;
            // 
            // button_next
            // 
            this.button_next.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_next.Location = new System.Drawing.Point(250, 160);
            this.button_next.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button_next.Name = "button_next";
            this.button_next.Size = new System.Drawing.Size(91, 30);
            this.button_next.TabIndex = 3;
            this.button_next.Text = "Next";
            this.button_next.UseVisualStyleBackColor = true;
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(348, 160);
            this.button_Cancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(91, 30);
            this.button_Cancel.TabIndex = 4;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // RegistrationSelectionForm
            // 
            this.AcceptButton = this.button_next;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(464, 207);
            this.Controls.Add(this.radioButton_online);
            this.Controls.Add(this.radioButton_offline);
            this.Controls.Add(this.checkBox_unregCode);
            this.Controls.Add(this.button_next);
            this.Controls.Add(this.button_Cancel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegistrationSelectionForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Registration";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
