/*
 * Edits one camera's GarraRexDeviceSetting in a modal dialog. SetSettings must run first: it keeps
 * the setting object, snapshots its recording path and recording flag, and hands the object to the
 * embedded DeviceSettingUI. OK closes the dialog with DialogResult.OK only when the UI's
 * UpdateSetting succeeds, while Cancel closes it through the form's CancelButton. Afterwards the
 * two Is...Change methods compare the object's current values with the snapshot.
 */
using System;
using System.Windows.Forms;

namespace GalvoRix
{
    /// <summary>
    /// The setting dialog of one camera: DeviceSettingUI with OK and Cancel.
    /// </summary>
    public class FormCamSetting : Form
    {
        private GarraRexDeviceSetting m_setting;
        /// <summary>
        /// These are the values as they were when SetSettings ran, kept to tell later whether the
        /// user changed them.
        /// </summary>
        private string m_openedRecordingPath;
        private bool m_openedEnableRecording;

        public FormCamSetting()
        {
            InitializeComponent();
        }

        public void SetSettings(GarraRexDeviceSetting setting)
        {
            m_setting = setting;
            m_openedRecordingPath = setting.RecordingPath;
            m_openedEnableRecording = setting.EnableRecording;
            deviceSettingUI.SetGarraRexDeviceSetting(setting);
        }

        public void SetIsAllowRecording(bool allowed)
        {
            deviceSettingUI.SetIsAllowRecording(allowed);
        }

        public bool IsRecordingPathChange()
        {
            // This throws NullReferenceException if SetSettings was never called. String != is
            // ordinal, so a path that differs only in letter case counts as a change.
            return m_setting.RecordingPath != m_openedRecordingPath;
        }

        public bool IsRecordingEnabledChange()
        {
            return m_setting.EnableRecording != m_openedEnableRecording;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // On failure the dialog stays open with DialogResult unset, so the user can correct
            // the values.
            if (!deviceSettingUI.UpdateSetting())
            {
                MessageBox.Show(this, "The setting is not valid: the fever range must end above its start and a recording path is needed.",
                    "Camera setting", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private DeviceSettingUI deviceSettingUI;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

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
            this.deviceSettingUI = new GalvoRix.DeviceSettingUI();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // deviceSettingUI
            // 
            this.deviceSettingUI.Location = new System.Drawing.Point(0, 0);
            this.deviceSettingUI.Name = "deviceSettingUI";
            this.deviceSettingUI.Size = new System.Drawing.Size(660, 443);
            this.deviceSettingUI.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(472, 446);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(558, 446);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FormCamSetting
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(660, 486);
            this.Controls.Add(this.deviceSettingUI);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCamSetting";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Camera setting";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
