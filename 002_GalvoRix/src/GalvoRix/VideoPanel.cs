/*
 * A user control for one camera tile: a black video area with an info strip of labels and two
 * buttons below it. Camera threads report status and readings through SetStatus and SetData, which
 * post the label updates to the UI thread with BeginInvoke and drop them while the control has no
 * handle. Init must run before readings arrive, because the UI updates read the setting and the
 * event manager it stores. Button clicks raise events carrying the tile index, and the fever range
 * label is derived from the setting, optionally starting at the latest Max reading.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalvoRix
{
    /// <summary>
    /// One camera tile: the panel the camera video is shown in, and the camera's readings below it.
    /// </summary>
    public class VideoPanel : UserControl
    {
        public enum Status
        {
            Waiting,
            Loaded
        }

        /// <summary>
        /// Handlers receive the tile index given to Init.
        /// </summary>
        public delegate void SettingClickedEvent(object sender, int idx);
        public delegate void SwitchDisplayClickedEvent(object sender, int idx);
        /// <summary>
        /// Matches UpdateDataUI so BeginInvoke can call it; the image is not passed on.
        /// </summary>
        private delegate void UpdateDataUIDelegate(double currentTemp, double maxTemp, double emissivity);
        private delegate void UpdateUIDelegate();

        public event SettingClickedEvent OnSettingClickedEvent;
        public event SwitchDisplayClickedEvent OnSwitchDisplayClickedEvent;

        /// <summary>
        /// Zero-based tile index, shown plus one, e.g. 0 shows "CAM 1", and used as the camera
        /// index when asking the event manager for Overheat.
        /// </summary>
        private int m_idx;
        private EventManager m_eventManager;
        private GarraRexDeviceSetting m_setting;
        /// <summary>
        /// Written on the camera thread by SetStatus and read on the UI thread by UpdateStatusUI.
        /// </summary>
        private Status m_status = Status.Waiting;
        /// <summary>
        /// Recording shows On only when this and the setting's EnableRecording are both true.
        /// </summary>
        private bool m_isAllowRecording;
        /// <summary>
        /// Starts at 0, so a range based on the device maximum shows 0.0 as its start until the
        /// first reading arrives.
        /// </summary>
        private double m_maxTemp; // the device's Max. reading: the fever range's start when the setting uses it

        public VideoPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must precede Start, SetData and UpdateSettingUI, since their UI updates dereference
        /// m_setting and m_eventManager.
        /// </summary>
        public void Init(int idx, EventManager eventManager, GarraRexDeviceSetting setting)
        {
            m_idx = idx;
            m_eventManager = eventManager;
            m_setting = setting;
            lblCamName.Text = "CAM " + (idx + 1);
        }

        public Panel GetVideoPanel()
        {
            return panelVideo;
        }

        /// <summary>
        /// Sets the label directly without BeginInvoke, so it must be called on the UI thread.
        /// </summary>
        public void Start()
        {
            m_status = Status.Waiting;
            UpdateStatusUI();
        }

        // called on the camera's thread
        public void SetStatus(Status status)
        {
            // Only a change is posted; before the handle exists, m_status is not updated either,
            // so a Loaded reported then leaves Waiting and a later Loaded still applies.
            if (m_status != status && IsHandleCreated)
            {
                m_status = status;
                // BeginInvoke queues the update without blocking the camera thread; the labels may
                // be changed only on the UI thread.
                BeginInvoke(new UpdateUIDelegate(UpdateStatusUI));
            }
        }

        // called on the camera's thread; the image is shown by the video renderer, not here
        public void SetData(double currentTemp, double maxTemp, double emissivity, Bitmap image)
        {
            if (IsHandleCreated)
            {
                // Each reading queues its own UI update with its values captured in the call.
                BeginInvoke(new UpdateDataUIDelegate(UpdateDataUI), currentTemp, maxTemp, emissivity);
            }
        }

        /// <summary>
        /// Sets labels directly, so it must be called on the UI thread after the setting changes.
        /// </summary>
        public void UpdateSettingUI()
        {
            UpdateFeverRangeUI();
            UpdateRecordingUI();
        }

        public void UpdateSwitchDisplayBtnUI(bool visible)
        {
            btnSwitchDisplay.Visible = visible;
        }

        public void SetIsAllowRecording(bool allowed)
        {
            m_isAllowRecording = allowed;
            UpdateRecordingUI();
        }

        private void UpdateStatusUI()
        {
            lblStatus.Text = (m_status == Status.Loaded) ? "Live" : "Waiting for camera...";
        }

        private void UpdateDataUI(double currentTemp, double maxTemp, double emissivity)
        {
            // Readings are printed as received with the setting's unit suffix; only the fever
            // range goes through ConvertUnit.
            string unitString = EnvironmentManager.GetUnitString(m_setting.UseCUnit);
            // "0.0" rounds to one decimal, e.g. 36.64 shows "Temp: 36.6" followed by the unit.
            lblCurrentTemp.Text = "Temp: " + currentTemp.ToString("0.0") + unitString;
            lblMaxTemp.Text = "Max: " + maxTemp.ToString("0.0") + unitString;
            lblEmissivity.Text = "Ems: " + emissivity.ToString("0.00");
            // Stored before UpdateFeverRangeUI, so a range based on the device maximum uses this
            // reading.
            m_maxTemp = maxTemp;
            UpdateFeverRangeUI(); // the unit may have changed with the readings

            // Re-evaluated on every reading, so the red strip returns to the normal color once
            // Overheat stops triggering.
            if (m_eventManager.GetEventTriggering(m_idx, EventInfo.EventType.Overheat))
            {
                flowLayoutPanelInfo.BackColor = Color.Red;
            }
            else
            {
                flowLayoutPanelInfo.BackColor = SystemColors.Control;
            }
        }

        private void UpdateFeverRangeUI()
        {
            string unitString = EnvironmentManager.GetUnitString(m_setting.UseCUnit);
            // E.g. with UseDeviceMaxValue set and the last Max reading 38.2, the range starts at
            // 38.2 unconverted; otherwise it starts at FeverRangeMin after unit conversion.
            double start = m_setting.UseDeviceMaxValue ? m_maxTemp : EnvironmentManager.ConvertUnit(m_setting.UseCUnit, m_setting.FeverRangeMin);
            lblFeverRange.Text = "Fever: " + start.ToString("0.0") + unitString
                + " - " + EnvironmentManager.ConvertUnit(m_setting.UseCUnit, m_setting.FeverRangeHigh).ToString("0.0") + unitString;
        }

        private void UpdateRecordingUI()
        {
            lblRecording.Text = (m_setting.EnableRecording && m_isAllowRecording) ? "Recording: On" : "Recording: Off";
        }

        private void btnSetting_Click(object sender, EventArgs e)
        {
            // With no subscriber the click does nothing.
            if (OnSettingClickedEvent != null)
            {
                OnSettingClickedEvent(this, m_idx);
            }
        }

        private void btnSwitchDisplay_Click(object sender, EventArgs e)
        {
            if (OnSwitchDisplayClickedEvent != null)
            {
                OnSwitchDisplayClickedEvent(this, m_idx);
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Docked Fill and added before panelInfo, so the bottom-docked info strip takes its 72
        /// pixels first and the video fills the rest.
        /// </summary>
        private System.Windows.Forms.Panel panelVideo;
        private System.Windows.Forms.Panel panelInfo;
        /// <summary>
        /// Labels flow and wrap within its width; its back color turns red during an overheat.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelInfo;
        private System.Windows.Forms.Label lblCamName;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblCurrentTemp;
        private System.Windows.Forms.Label lblMaxTemp;
        private System.Windows.Forms.Label lblEmissivity;
        private System.Windows.Forms.Label lblFeverRange;
        private System.Windows.Forms.Label lblRecording;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button btnSetting;
        /// <summary>
        /// Shown or hidden through UpdateSwitchDisplayBtnUI.
        /// </summary>
        private System.Windows.Forms.Button btnSwitchDisplay;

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
            this.panelVideo = new System.Windows.Forms.Panel();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.flowLayoutPanelInfo = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCamName = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblCurrentTemp = new System.Windows.Forms.Label();
            this.lblMaxTemp = new System.Windows.Forms.Label();
            this.lblEmissivity = new System.Windows.Forms.Label();
            this.lblFeverRange = new System.Windows.Forms.Label();
            this.lblRecording = new System.Windows.Forms.Label();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnSetting = new System.Windows.Forms.Button();
            this.btnSwitchDisplay = new System.Windows.Forms.Button();
            this.panelInfo.SuspendLayout();
            this.flowLayoutPanelInfo.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelVideo
            // 
            this.panelVideo.BackColor = System.Drawing.Color.Black;
            this.panelVideo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelVideo.Location = new System.Drawing.Point(0, 0);
            this.panelVideo.Margin = new System.Windows.Forms.Padding(0);
            this.panelVideo.Name = "panelVideo";
            this.panelVideo.Size = new System.Drawing.Size(480, 288);
            this.panelVideo.TabIndex = 0;
            // 
            // panelInfo
            // 
            this.panelInfo.Controls.Add(this.flowLayoutPanelInfo);
            this.panelInfo.Controls.Add(this.panelButtons);
            this.panelInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelInfo.Location = new System.Drawing.Point(0, 288);
            this.panelInfo.Margin = new System.Windows.Forms.Padding(0);
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Size = new System.Drawing.Size(480, 72);
            this.panelInfo.TabIndex = 1;
            // 
            // flowLayoutPanelInfo
            // 
            this.flowLayoutPanelInfo.Controls.Add(this.lblCamName);
            this.flowLayoutPanelInfo.Controls.Add(this.lblStatus);
            this.flowLayoutPanelInfo.Controls.Add(this.lblCurrentTemp);
            this.flowLayoutPanelInfo.Controls.Add(this.lblMaxTemp);
            this.flowLayoutPanelInfo.Controls.Add(this.lblEmissivity);
            this.flowLayoutPanelInfo.Controls.Add(this.lblFeverRange);
            this.flowLayoutPanelInfo.Controls.Add(this.lblRecording);
            this.flowLayoutPanelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelInfo.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanelInfo.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanelInfo.Name = "flowLayoutPanelInfo";
            this.flowLayoutPanelInfo.Padding = new System.Windows.Forms.Padding(2);
            this.flowLayoutPanelInfo.Size = new System.Drawing.Size(410, 72);
            this.flowLayoutPanelInfo.TabIndex = 0;
            // 
            // lblCamName
            // 
            this.lblCamName.AutoSize = true;
            this.lblCamName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCamName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lblCamName.Name = "lblCamName";
            this.lblCamName.TabIndex = 0;
            this.lblCamName.Text = "CAM 1";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "Waiting for camera...";
            // 
            // lblCurrentTemp
            // 
            this.lblCurrentTemp.AutoSize = true;
            this.lblCurrentTemp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lblCurrentTemp.Name = "lblCurrentTemp";
            this.lblCurrentTemp.TabIndex = 2;
            this.lblCurrentTemp.Text = "Temp: -";
            // 
            // lblMaxTemp
            // 
            this.lblMaxTemp.AutoSize = true;
            this.lblMaxTemp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lblMaxTemp.Name = "lblMaxTemp";
            this.lblMaxTemp.TabIndex = 3;
            this.lblMaxTemp.Text = "Max: -";
            // 
            // lblEmissivity
            // 
            this.lblEmissivity.AutoSize = true;
            this.lblEmissivity.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lblEmissivity.Name = "lblEmissivity";
            this.lblEmissivity.TabIndex = 4;
            this.lblEmissivity.Text = "Ems: -";
            // 
            // lblFeverRange
            // 
            this.lblFeverRange.AutoSize = true;
            this.lblFeverRange.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lblFeverRange.Name = "lblFeverRange";
            this.lblFeverRange.TabIndex = 5;
            this.lblFeverRange.Text = "Fever: -";
            // 
            // lblRecording
            // 
            this.lblRecording.AutoSize = true;
            this.lblRecording.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lblRecording.Name = "lblRecording";
            this.lblRecording.TabIndex = 6;
            this.lblRecording.Text = "Recording: -";
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnSwitchDisplay);
            this.panelButtons.Controls.Add(this.btnSetting);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelButtons.Location = new System.Drawing.Point(410, 0);
            this.panelButtons.Margin = new System.Windows.Forms.Padding(0);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(70, 72);
            this.panelButtons.TabIndex = 1;
            // 
            // btnSetting
            // 
            this.btnSetting.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSetting.Location = new System.Drawing.Point(0, 0);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(70, 36);
            this.btnSetting.TabIndex = 0;
            this.btnSetting.Text = "Setting...";
            this.btnSetting.UseVisualStyleBackColor = true;
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // btnSwitchDisplay
            // 
            this.btnSwitchDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSwitchDisplay.Location = new System.Drawing.Point(0, 36);
            this.btnSwitchDisplay.Name = "btnSwitchDisplay";
            this.btnSwitchDisplay.Size = new System.Drawing.Size(70, 36);
            this.btnSwitchDisplay.TabIndex = 1;
            this.btnSwitchDisplay.Text = "Switch";
            this.btnSwitchDisplay.UseVisualStyleBackColor = true;
            this.btnSwitchDisplay.Click += new System.EventHandler(this.btnSwitchDisplay_Click);
            // 
            // VideoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelVideo);
            this.Controls.Add(this.panelInfo);
            this.Name = "VideoPanel";
            this.Size = new System.Drawing.Size(480, 360);
            this.panelInfo.ResumeLayout(false);
            this.flowLayoutPanelInfo.ResumeLayout(false);
            this.flowLayoutPanelInfo.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
