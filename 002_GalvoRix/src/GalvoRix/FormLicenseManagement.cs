/*
 * A dialog for buying a license. It translates its title and controls through LangTranslator,
 * opens the vendor website from a link, and opens LicenseForm for offline registration. It closes
 * itself with OK only when LicenseForm returns OK, while Close or Escape end it with Cancel.
 */
using System;
using System.Windows.Forms;
using MelveTix;

namespace GalvoRix
{
    /// <summary>
    /// 购买license: 链接到厂商网站, 并可打开离线注册界面
    /// </summary>
    public class FormLicenseManagement : Form
    {
        public FormLicenseManagement()
        {
            InitializeComponent();

            // 
            // for multi language support
            // 
            this.Text = LangTranslator.Translate(this.Text);
            // This must follow InitializeComponent, since it walks the controls that method
            // creates.
            LangTranslator.TranslateAllControls(this.Controls);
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
                // Opens the address through the shell, usually in the default browser. If that
                // fails, the exception is only logged.
                System.Diagnostics.Process.Start("http://www.vendor-site.example");
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(this, ex);
            }
        }

        /// <summary>
        /// 打开离线注册界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_register_Click(object sender, EventArgs e)
        {
            // LicenseForm is disposed when the using block ends, whatever it returns.
            using (LicenseForm form = new LicenseForm(LicenseManager.LicenseType.Viewer))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Setting DialogResult on a modal form closes it, so OK reaches this form's
                    // caller only after a registration that returned OK.
                    this.DialogResult = DialogResult.OK;
                }
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label_info;
        private System.Windows.Forms.LinkLabel companyLinkLabel;
        private System.Windows.Forms.Button button_register;
        /// <summary>
        /// Its DialogResult of Cancel, together with the form's CancelButton, makes both the button
        /// and Escape close the form with Cancel.
        /// </summary>
        private System.Windows.Forms.Button button_Close;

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
            this.label_info = new System.Windows.Forms.Label();
            this.companyLinkLabel = new System.Windows.Forms.LinkLabel();
            this.button_register = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_info
            // 
            this.label_info.Location = new System.Drawing.Point(30, 25);
            this.label_info.Name = "label_info";
            this.label_info.Size = new System.Drawing.Size(410, 40);
            this.label_info.TabIndex = 0;
            this.label_info.Text = "To purchase a license, please visit our website. Then register the license with its serial number.";
            // 
            // companyLinkLabel
            // 
            this.companyLinkLabel.AutoSize = true;
            this.companyLinkLabel.Location = new System.Drawing.Point(30, 75);
            this.companyLinkLabel.Name = "companyLinkLabel";
            this.companyLinkLabel.Size = new System.Drawing.Size(168, 15);
            this.companyLinkLabel.TabIndex = 1;
            this.companyLinkLabel.TabStop = true;
            this.companyLinkLabel.Text = "http://www.vendor-site.example";
            this.companyLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.companyLinkLabel_LinkClicked);
            // 
            // button_register
            // 
            this.button_register.Location = new System.Drawing.Point(210, 125);
            this.button_register.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button_register.Name = "button_register";
            this.button_register.Size = new System.Drawing.Size(131, 30);
            this.button_register.TabIndex = 2;
            this.button_register.Text = "Register license...";
            this.button_register.UseVisualStyleBackColor = true;
            this.button_register.Click += new System.EventHandler(this.button_register_Click);
            // 
            // button_Close
            // 
            this.button_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Close.Location = new System.Drawing.Point(348, 125);
            this.button_Close.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(91, 30);
            this.button_Close.TabIndex = 3;
            this.button_Close.Text = "Close";
            this.button_Close.UseVisualStyleBackColor = true;
            // 
            // FormLicenseManagement
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Close;
            this.ClientSize = new System.Drawing.Size(464, 172);
            this.Controls.Add(this.label_info);
            this.Controls.Add(this.companyLinkLabel);
            this.Controls.Add(this.button_register);
            this.Controls.Add(this.button_Close);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLicenseManagement";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Purchase license";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
