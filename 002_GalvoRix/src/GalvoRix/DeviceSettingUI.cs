/*
 * Edits one camera's settings in a WinForms user control. SetGarraRexDeviceSetting stores the
 * settings and fills the controls through UpdateUI, and UpdateSetting later copies the control
 * values back, returning false when they are rejected. Fever range values are stored in Celsius
 * and shown in Fahrenheit when UseCUnit is false, so they are converted on the way in and on the
 * way out. The recording group lets the user pick a root folder, creates a fixed subfolder under
 * it and opens that subfolder in Explorer.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MelveTix;

namespace GalvoRix
{
    public class DeviceSettingUI : UserControl
    {
        /// <summary>
        /// Lets UpdateUI queue itself onto the control's UI thread through BeginInvoke.
        /// </summary>
        public delegate void UpdateUIDelegate();

        #region Windows Form Designer generated code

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCamName = new System.Windows.Forms.Label();
            this.checkBoxEnableAlarmSound = new System.Windows.Forms.CheckBox();
            this.checkBoxUseDeviceMax = new System.Windows.Forms.CheckBox();
            this.numericUpDownFStart = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.numericUpDownFEnd = new System.Windows.Forms.NumericUpDown();
            this.lblEndTempUnit = new System.Windows.Forms.Label();
            this.lblStartTempUnit = new System.Windows.Forms.Label();
            this.groupBoxRecordingSetting = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.numericUpDownDaysToKeepRecord = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxOutputVideoFile = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxEnableRecording = new System.Windows.Forms.CheckBox();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblRecordingFullPath = new System.Windows.Forms.Label();
            this.btnOpen = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFEnd)).BeginInit();
            this.groupBoxRecordingSetting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDaysToKeepRecord)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCamName
            // 
            this.lblCamName.AutoSize = true;
            this.lblCamName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCamName.Location = new System.Drawing.Point(14, 16);
            this.lblCamName.Name = "lblCamName";
            this.lblCamName.Size = new System.Drawing.Size(44, 13);
            this.lblCamName.TabIndex = 0;
            this.lblCamName.Text = "CAM 1";
            // 
            // checkBoxEnableAlarmSound
            // 
            this.checkBoxEnableAlarmSound.AutoSize = true;
            this.checkBoxEnableAlarmSound.Checked = true;
            this.checkBoxEnableAlarmSound.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxEnableAlarmSound.Location = new System.Drawing.Point(24, 29);
            this.checkBoxEnableAlarmSound.Name = "checkBoxEnableAlarmSound";
            this.checkBoxEnableAlarmSound.Size = new System.Drawing.Size(119, 17);
            this.checkBoxEnableAlarmSound.TabIndex = 3;
            this.checkBoxEnableAlarmSound.Text = "Enable alarm sound";
            this.checkBoxEnableAlarmSound.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseDeviceMax
            // 
            this.checkBoxUseDeviceMax.AutoSize = true;
            this.checkBoxUseDeviceMax.Location = new System.Drawing.Point(24, 60);
            this.checkBoxUseDeviceMax.Name = "checkBoxUseDeviceMax";
            this.checkBoxUseDeviceMax.Size = new System.Drawing.Size(229, 17);
            this.checkBoxUseDeviceMax.TabIndex = 4;
            this.checkBoxUseDeviceMax.Text = "Use device Max. as fever start range value";
            this.checkBoxUseDeviceMax.UseVisualStyleBackColor = true;
            this.checkBoxUseDeviceMax.Click += new System.EventHandler(this.checkBoxUseDeviceMax_Click);
            // 
            // numericUpDownFStart
            // 
            this.numericUpDownFStart.DecimalPlaces = 2;
            this.numericUpDownFStart.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDownFStart.Location = new System.Drawing.Point(94, 89);
            this.numericUpDownFStart.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDownFStart.Name = "numericUpDownFStart";
            this.numericUpDownFStart.Size = new System.Drawing.Size(62, 20);
            this.numericUpDownFStart.TabIndex = 5;
            this.numericUpDownFStart.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(21, 91);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Fever range:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(186, 91);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(16, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "to";
            // 
            // numericUpDownFEnd
            // 
            this.numericUpDownFEnd.DecimalPlaces = 2;
            this.numericUpDownFEnd.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDownFEnd.Location = new System.Drawing.Point(208, 89);
            this.numericUpDownFEnd.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDownFEnd.Name = "numericUpDownFEnd";
            this.numericUpDownFEnd.Size = new System.Drawing.Size(62, 20);
            this.numericUpDownFEnd.TabIndex = 8;
            this.numericUpDownFEnd.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // lblEndTempUnit
            // 
            this.lblEndTempUnit.AutoSize = true;
            this.lblEndTempUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEndTempUnit.Location = new System.Drawing.Point(276, 91);
            this.lblEndTempUnit.Name = "lblEndTempUnit";
            this.lblEndTempUnit.Size = new System.Drawing.Size(18, 13);
            this.lblEndTempUnit.TabIndex = 9;
            this.lblEndTempUnit.Text = "°C";
            // 
            // lblStartTempUnit
            // 
            this.lblStartTempUnit.AutoSize = true;
            this.lblStartTempUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStartTempUnit.Location = new System.Drawing.Point(162, 91);
            this.lblStartTempUnit.Name = "lblStartTempUnit";
            this.lblStartTempUnit.Size = new System.Drawing.Size(18, 13);
            this.lblStartTempUnit.TabIndex = 10;
            this.lblStartTempUnit.Text = "°C";
            // 
            // groupBoxRecordingSetting
            // 
            this.groupBoxRecordingSetting.Controls.Add(this.btnOpen);
            this.groupBoxRecordingSetting.Controls.Add(this.lblRecordingFullPath);
            this.groupBoxRecordingSetting.Controls.Add(this.label6);
            this.groupBoxRecordingSetting.Controls.Add(this.label5);
            this.groupBoxRecordingSetting.Controls.Add(this.btnBrowse);
            this.groupBoxRecordingSetting.Controls.Add(this.numericUpDownDaysToKeepRecord);
            this.groupBoxRecordingSetting.Controls.Add(this.label4);
            this.groupBoxRecordingSetting.Controls.Add(this.textBoxOutputVideoFile);
            this.groupBoxRecordingSetting.Controls.Add(this.label1);
            this.groupBoxRecordingSetting.Controls.Add(this.checkBoxEnableRecording);
            this.groupBoxRecordingSetting.Location = new System.Drawing.Point(17, 182);
            this.groupBoxRecordingSetting.Name = "groupBoxRecordingSetting";
            this.groupBoxRecordingSetting.Size = new System.Drawing.Size(621, 237);
            this.groupBoxRecordingSetting.TabIndex = 11;
            this.groupBoxRecordingSetting.TabStop = false;
            this.groupBoxRecordingSetting.Text = "Recording";
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label6.Location = new System.Drawing.Point(128, 127);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(270, 17);
            this.label6.TabIndex = 0;
            this.label6.Text = "*Change recording path will apply to all cameras";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label5.Location = new System.Drawing.Point(180, 165);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(38, 13);
            this.label5.TabIndex = 27;
            this.label5.Text = "day(s).";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(555, 63);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(60, 25);
            this.btnBrowse.TabIndex = 26;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // numericUpDownDaysToKeepRecord
            // 
            this.numericUpDownDaysToKeepRecord.Location = new System.Drawing.Point(128, 164);
            this.numericUpDownDaysToKeepRecord.Maximum = new decimal(new int[] {
            365,
            0,
            0,
            0});
            this.numericUpDownDaysToKeepRecord.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownDaysToKeepRecord.Name = "numericUpDownDaysToKeepRecord";
            this.numericUpDownDaysToKeepRecord.Size = new System.Drawing.Size(46, 20);
            this.numericUpDownDaysToKeepRecord.TabIndex = 25;
            this.numericUpDownDaysToKeepRecord.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label4.Location = new System.Drawing.Point(24, 165);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(94, 13);
            this.label4.TabIndex = 24;
            this.label4.Text = "Keep recording for";
            // 
            // textBoxOutputVideoFile
            // 
            this.textBoxOutputVideoFile.Location = new System.Drawing.Point(131, 63);
            this.textBoxOutputVideoFile.Multiline = true;
            this.textBoxOutputVideoFile.Name = "textBoxOutputVideoFile";
            this.textBoxOutputVideoFile.ReadOnly = true;
            this.textBoxOutputVideoFile.Size = new System.Drawing.Size(418, 25);
            this.textBoxOutputVideoFile.TabIndex = 23;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label1.Location = new System.Drawing.Point(21, 66);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(104, 13);
            this.label1.TabIndex = 22;
            this.label1.Text = "Recording root path:";
            // 
            // checkBoxEnableRecording
            // 
            this.checkBoxEnableRecording.AutoSize = true;
            this.checkBoxEnableRecording.Checked = true;
            this.checkBoxEnableRecording.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxEnableRecording.Location = new System.Drawing.Point(24, 34);
            this.checkBoxEnableRecording.Name = "checkBoxEnableRecording";
            this.checkBoxEnableRecording.Size = new System.Drawing.Size(106, 17);
            this.checkBoxEnableRecording.TabIndex = 21;
            this.checkBoxEnableRecording.Text = "Enable recording";
            this.checkBoxEnableRecording.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxEnableAlarmSound);
            this.groupBox1.Controls.Add(this.checkBoxUseDeviceMax);
            this.groupBox1.Controls.Add(this.lblStartTempUnit);
            this.groupBox1.Controls.Add(this.numericUpDownFStart);
            this.groupBox1.Controls.Add(this.lblEndTempUnit);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.numericUpDownFEnd);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Location = new System.Drawing.Point(17, 46);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(621, 122);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Event";
            // 
            // lblRecordingFullPath
            // 
            this.lblRecordingFullPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblRecordingFullPath.Location = new System.Drawing.Point(128, 100);
            this.lblRecordingFullPath.Name = "lblRecordingFullPath";
            this.lblRecordingFullPath.Size = new System.Drawing.Size(421, 17);
            this.lblRecordingFullPath.TabIndex = 28;
            this.lblRecordingFullPath.Text = "-";
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(555, 94);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(60, 25);
            this.btnOpen.TabIndex = 29;
            this.btnOpen.Text = "Open...";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // DeviceSettingUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxRecordingSetting);
            this.Controls.Add(this.lblCamName);
            this.Name = "DeviceSettingUI";
            this.Size = new System.Drawing.Size(660, 443);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFEnd)).EndInit();
            this.groupBoxRecordingSetting.ResumeLayout(false);
            this.groupBoxRecordingSetting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDaysToKeepRecord)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        #endregion

        private Label lblCamName;
        private CheckBox checkBoxEnableAlarmSound;
        private CheckBox checkBoxUseDeviceMax;
        private NumericUpDown numericUpDownFStart;
        private Label label2;
        private Label label3;
        private NumericUpDown numericUpDownFEnd;
        private Label lblEndTempUnit;
        private Label lblStartTempUnit;
        private GroupBox groupBoxRecordingSetting;
        private Button btnBrowse;
        private NumericUpDown numericUpDownDaysToKeepRecord;
        private Label label4;
        private TextBox textBoxOutputVideoFile;
        private Label label1;
        private CheckBox checkBoxEnableRecording;
        private FolderBrowserDialog folderBrowserDialog;
        private Label label5;
        private GroupBox groupBox1;
        private Label label6;
        private Button btnOpen;
        private Label lblRecordingFullPath;

        /// <summary>
        /// Must be set by SetGarraRexDeviceSetting before UpdateUI or UpdateSetting runs, because
        /// both read it directly.
        /// </summary>
        GarraRexDeviceSetting m_setting;
        public DeviceSettingUI()
        {
            InitializeComponent();
        }

        public void SetGarraRexDeviceSetting(GarraRexDeviceSetting setting)
        {
            m_setting = setting;
            UpdateUI();
        }

        public void SetIsAllowRecording(bool allowed)
        {
            // Turning the group box off also turns off every control inside it, including the
            // browse and open buttons.
            this.groupBoxRecordingSetting.Enabled = allowed;
        }

        private void UpdateUI()
        {
            // When called from another thread, the call is queued to the UI thread and this call
            // returns at once, so the controls are filled after the caller has moved on.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateUIDelegate(UpdateUI), null);
                return;
            }

            // Idx counts from zero, so Idx 0 is shown as "CAM 1".
            lblCamName.Text = "CAM " + (m_setting.Idx + 1);

            checkBoxEnableAlarmSound.Checked = m_setting.EnableAlertSound;
            checkBoxUseDeviceMax.Checked = m_setting.UseDeviceMaxValue;

            //feverSetting
            if (m_setting.UseCUnit)
            {
                numericUpDownFStart.Value = (decimal)m_setting.FeverRangeMin;
                numericUpDownFEnd.Value = (decimal)m_setting.FeverRangeHigh;
            }
            else
            {
                // For a Fahrenheit display, each stored Celsius bound is converted from C to F
                // first.
                numericUpDownFStart.Value = (decimal)(EnvironmentManager.ConvertTemperatureUnitFromCtoF(m_setting.FeverRangeMin));
                numericUpDownFEnd.Value = (decimal)(EnvironmentManager.ConvertTemperatureUnitFromCtoF(m_setting.FeverRangeHigh));
            }

            string unitString = EnvironmentManager.GetUnitString(m_setting.UseCUnit);
            lblStartTempUnit.Text = unitString;
            lblEndTempUnit.Text = unitString;
            // The start box is disabled while the device maximum supplies the fever start value.
            numericUpDownFStart.Enabled = !checkBoxUseDeviceMax.Checked;


            checkBoxEnableRecording.Checked = m_setting.EnableRecording;
            textBoxOutputVideoFile.Text = m_setting.RecordingPath;
            folderBrowserDialog.SelectedPath = m_setting.RecordingPath;
            numericUpDownDaysToKeepRecord.Value = m_setting.DaysToKeepRecord;
            // The path is built by plain concatenation, so RecordingPath must already end in a
            // separator: "D:\Rec\" gives "D:\Rec\GarraRexMSMViewer\Recording\".
            lblRecordingFullPath.Text = m_setting.RecordingPath + "GarraRexMSMViewer" + Path.DirectorySeparatorChar+ @"Recording" + Path.DirectorySeparatorChar;
        }

        public bool UpdateSetting()
        {
            // These two values are stored before any check, so they are kept even when the method
            // later returns false.
            m_setting.EnableAlertSound = checkBoxEnableAlarmSound.Checked;
            m_setting.UseDeviceMaxValue = checkBoxUseDeviceMax.Checked;

            // With a start value entered by hand, an end that is not above the start is rejected
            // and the stored range stays unchanged.
            if (!m_setting.UseDeviceMaxValue)  
            {
                if (numericUpDownFEnd.Value  <= numericUpDownFStart.Value)
                {
                    return false;
                }
            }
            // End <= start can only reach this check when the device maximum is used; the disabled
            // start box is then set 5 below the end, so an end of 30.00 gives a start of 25.00.
            if (numericUpDownFEnd.Value <= numericUpDownFStart.Value)
            {
                numericUpDownFStart.Value  = numericUpDownFEnd.Value - 5;
            }

            if (m_setting.UseCUnit)
            {
                m_setting.FeverRangeMin = (float)numericUpDownFStart.Value;
                m_setting.FeverRangeHigh = (float)numericUpDownFEnd.Value;
            }
            else
            {
                // In Fahrenheit mode the boxes hold Fahrenheit values, so each bound is converted
                // back to Celsius before it is stored.
                m_setting.FeverRangeMin = EnvironmentManager.ConvertTemperatureUnitFromFtoC((float)numericUpDownFStart.Value);
                m_setting.FeverRangeHigh = EnvironmentManager.ConvertTemperatureUnitFromFtoC((float)numericUpDownFEnd.Value);
            }


            // An empty path fails after the fever range has already been stored, which leaves only
            // the recording fields unchanged.
            if(String.IsNullOrEmpty(textBoxOutputVideoFile.Text))
            {
               return false;
            }


            m_setting.EnableRecording = checkBoxEnableRecording.Checked;
            m_setting.RecordingPath = textBoxOutputVideoFile.Text;
            m_setting.DaysToKeepRecord = (int)numericUpDownDaysToKeepRecord.Value;

            return true;
        }

        private void radioButtonTempUnitC_Click(object sender, EventArgs e)
        {
            UpdateSetting();
            UpdateUI();
        }

        private void radioButtonTempUnitF_Click(object sender, EventArgs e)
        {
            UpdateSetting();
            UpdateUI();
        }

        private void checkBoxUseDeviceMax_Click(object sender, EventArgs e)
        {
            numericUpDownFStart.Enabled = !checkBoxUseDeviceMax.Checked;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                textBoxOutputVideoFile.Text = folderBrowserDialog.SelectedPath;

                // The trailing separator lets the concatenations here and in UpdateUI form a valid
                // path.
                if (!textBoxOutputVideoFile.Text.EndsWith(@"\"))
                {
                    textBoxOutputVideoFile.Text += Path.DirectorySeparatorChar;
                }

                lblRecordingFullPath.Text = textBoxOutputVideoFile.Text + "GarraRexMSMViewer" + Path.DirectorySeparatorChar + @"Recording" + Path.DirectorySeparatorChar;

                try
                {
                    // A failure to create the folder is logged, and the chosen root path still
                    // stays in the text box.
                    Directory.CreateDirectory(lblRecordingFullPath.Text);
                }
                catch (Exception ex)
                {
                    AsyncLogWriter.logCatch(this, ex);
                }
            }
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the folder shown in the label; if Explorer fails to start, the error is
                // logged and not thrown.
                System.Diagnostics.Process.Start("explorer.exe", lblRecordingFullPath.Text);
            }
            catch (Exception ex)
            {
                AsyncLogWriter.logCatch(this, ex);
            }
        }
    }
}
