namespace GalvoRix
{
    partial class FormMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelVideo = new GalvoRix.DBTableLayoutPanel(this.components);
            this.videoPanel1 = new GalvoRix.VideoPanel();
            this.videoPanel2 = new GalvoRix.VideoPanel();
            this.videoPanel3 = new GalvoRix.VideoPanel();
            this.panelTop = new System.Windows.Forms.Panel();
            this.btnLicenseManagement = new System.Windows.Forms.Button();
            this.btnLicense = new System.Windows.Forms.Button();
            this.btnSetting = new System.Windows.Forms.Button();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanelEventInfo = new System.Windows.Forms.TableLayoutPanel();
            this.listViewEventInfo = new System.Windows.Forms.ListView();
            this.columnHeaderCamIdx = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderEventDateTime = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCurrentTemp = new System.Windows.Forms.ColumnHeader();
            this.panelAlarmHistoryTitle = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanelMain.SuspendLayout();
            this.tableLayoutPanelVideo.SuspendLayout();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.tableLayoutPanelEventInfo.SuspendLayout();
            this.panelAlarmHistoryTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.ColumnCount = 2;
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 220F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelVideo, 1, 1);
            this.tableLayoutPanelMain.Controls.Add(this.panelTop, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelEventInfo, 0, 1);
            this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            this.tableLayoutPanelMain.RowCount = 2;
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelMain.Size = new System.Drawing.Size(1264, 730);
            this.tableLayoutPanelMain.TabIndex = 11;
            // 
            // tableLayoutPanelVideo
            // 
            this.tableLayoutPanelVideo.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanelVideo.ColumnCount = 3;
            this.tableLayoutPanelVideo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelVideo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 0F));
            this.tableLayoutPanelVideo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 0F));
            this.tableLayoutPanelVideo.Controls.Add(this.videoPanel1, 0, 0);
            this.tableLayoutPanelVideo.Controls.Add(this.videoPanel2, 1, 0);
            this.tableLayoutPanelVideo.Controls.Add(this.videoPanel3, 2, 0);
            this.tableLayoutPanelVideo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelVideo.Location = new System.Drawing.Point(220, 50);
            this.tableLayoutPanelVideo.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelVideo.Name = "tableLayoutPanelVideo";
            this.tableLayoutPanelVideo.RowCount = 1;
            this.tableLayoutPanelVideo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelVideo.Size = new System.Drawing.Size(1044, 680);
            this.tableLayoutPanelVideo.TabIndex = 9;
            // 
            // videoPanel1
            // 
            this.videoPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.videoPanel1.Location = new System.Drawing.Point(1, 1);
            this.videoPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.videoPanel1.Name = "videoPanel1";
            this.videoPanel1.Size = new System.Drawing.Size(1040, 678);
            this.videoPanel1.TabIndex = 0;
            // 
            // videoPanel2
            // 
            this.videoPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.videoPanel2.Location = new System.Drawing.Point(1042, 1);
            this.videoPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.videoPanel2.Name = "videoPanel2";
            this.videoPanel2.Size = new System.Drawing.Size(1, 678);
            this.videoPanel2.TabIndex = 1;
            // 
            // videoPanel3
            // 
            this.videoPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.videoPanel3.Location = new System.Drawing.Point(1043, 1);
            this.videoPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.videoPanel3.Name = "videoPanel3";
            this.videoPanel3.Size = new System.Drawing.Size(1, 678);
            this.videoPanel3.TabIndex = 2;
            // 
            // panelTop
            // 
            this.panelTop.BackgroundImage = global::GalvoRix.Properties.Resources.gradient_blue2;
            this.panelTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tableLayoutPanelMain.SetColumnSpan(this.panelTop, 2);
            this.panelTop.Controls.Add(this.btnLicenseManagement);
            this.panelTop.Controls.Add(this.btnLicense);
            this.panelTop.Controls.Add(this.btnSetting);
            this.panelTop.Controls.Add(this.pictureBoxLogo);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Margin = new System.Windows.Forms.Padding(0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(1264, 50);
            this.panelTop.TabIndex = 10;
            // 
            // btnLicenseManagement
            // 
            this.btnLicenseManagement.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnLicenseManagement.Location = new System.Drawing.Point(916, 0);
            this.btnLicenseManagement.Name = "btnLicenseManagement";
            this.btnLicenseManagement.Size = new System.Drawing.Size(125, 48);
            this.btnLicenseManagement.TabIndex = 3;
            this.btnLicenseManagement.Text = "Purchase license...";
            this.btnLicenseManagement.UseVisualStyleBackColor = true;
            this.btnLicenseManagement.Click += new System.EventHandler(this.btnLicenseManagement_Click);
            // 
            // btnLicense
            // 
            this.btnLicense.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnLicense.Location = new System.Drawing.Point(1041, 0);
            this.btnLicense.Name = "btnLicense";
            this.btnLicense.Size = new System.Drawing.Size(125, 48);
            this.btnLicense.TabIndex = 2;
            this.btnLicense.Text = "Register license...";
            this.btnLicense.UseVisualStyleBackColor = true;
            this.btnLicense.Click += new System.EventHandler(this.btnLicense_Click);
            // 
            // btnSetting
            // 
            this.btnSetting.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSetting.Location = new System.Drawing.Point(1166, 0);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(96, 48);
            this.btnSetting.TabIndex = 1;
            this.btnSetting.Text = "Alarm setting...";
            this.btnSetting.UseVisualStyleBackColor = true;
            this.btnSetting.Visible = false;
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLogo.BackgroundImage = global::GalvoRix.Properties.Resources.GarraRexLogo85;
            this.pictureBoxLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBoxLogo.Location = new System.Drawing.Point(3, 3);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new System.Drawing.Size(95, 43);
            this.pictureBoxLogo.TabIndex = 0;
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxLogo_MouseDoubleClick);
            // 
            // tableLayoutPanelEventInfo
            // 
            this.tableLayoutPanelEventInfo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.tableLayoutPanelEventInfo.ColumnCount = 1;
            this.tableLayoutPanelEventInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelEventInfo.Controls.Add(this.listViewEventInfo, 0, 1);
            this.tableLayoutPanelEventInfo.Controls.Add(this.panelAlarmHistoryTitle, 0, 0);
            this.tableLayoutPanelEventInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelEventInfo.Location = new System.Drawing.Point(0, 50);
            this.tableLayoutPanelEventInfo.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelEventInfo.Name = "tableLayoutPanelEventInfo";
            this.tableLayoutPanelEventInfo.RowCount = 2;
            this.tableLayoutPanelEventInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanelEventInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelEventInfo.Size = new System.Drawing.Size(220, 680);
            this.tableLayoutPanelEventInfo.TabIndex = 11;
            // 
            // listViewEventInfo
            // 
            this.listViewEventInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCamIdx,
            this.columnHeaderEventDateTime,
            this.columnHeaderCurrentTemp});
            this.listViewEventInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewEventInfo.FullRowSelect = true;
            this.listViewEventInfo.HideSelection = false;
            this.listViewEventInfo.Location = new System.Drawing.Point(0, 33);
            this.listViewEventInfo.Margin = new System.Windows.Forms.Padding(0);
            this.listViewEventInfo.MultiSelect = false;
            this.listViewEventInfo.Name = "listViewEventInfo";
            this.listViewEventInfo.Size = new System.Drawing.Size(220, 647);
            this.listViewEventInfo.TabIndex = 0;
            this.listViewEventInfo.UseCompatibleStateImageBehavior = false;
            this.listViewEventInfo.View = System.Windows.Forms.View.Details;
            this.listViewEventInfo.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listViewEventInfo_MouseDoubleClick);
            // 
            // columnHeaderCamIdx
            // 
            this.columnHeaderCamIdx.Text = "Cam";
            this.columnHeaderCamIdx.Width = 35;
            // 
            // columnHeaderEventDateTime
            // 
            this.columnHeaderEventDateTime.Text = "Date Time";
            this.columnHeaderEventDateTime.Width = 120;
            // 
            // columnHeaderCurrentTemp
            // 
            this.columnHeaderCurrentTemp.Text = "Temp.";
            this.columnHeaderCurrentTemp.Width = 80;
            // 
            // panelAlarmHistoryTitle
            // 
            this.panelAlarmHistoryTitle.BackgroundImage = global::GalvoRix.Properties.Resources.gradient_blue2;
            this.panelAlarmHistoryTitle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelAlarmHistoryTitle.Controls.Add(this.label1);
            this.panelAlarmHistoryTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAlarmHistoryTitle.Location = new System.Drawing.Point(0, 0);
            this.panelAlarmHistoryTitle.Margin = new System.Windows.Forms.Padding(0);
            this.panelAlarmHistoryTitle.Name = "panelAlarmHistoryTitle";
            this.panelAlarmHistoryTitle.Size = new System.Drawing.Size(220, 33);
            this.panelAlarmHistoryTitle.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(220, 33);
            this.label1.TabIndex = 0;
            this.label1.Text = "Recent Alarm History";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1264, 730);
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1280, 768);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GarraRex MS1400T MViewer";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelVideo.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.tableLayoutPanelEventInfo.ResumeLayout(false);
            this.panelAlarmHistoryTitle.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private DBTableLayoutPanel tableLayoutPanelVideo;
        private VideoPanel videoPanel1;
        private VideoPanel videoPanel2;
        private VideoPanel videoPanel3;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.Button btnLicense;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelEventInfo;
        private System.Windows.Forms.ListView listViewEventInfo;
        private System.Windows.Forms.ColumnHeader columnHeaderCamIdx;
        private System.Windows.Forms.ColumnHeader columnHeaderEventDateTime;
        private System.Windows.Forms.Panel panelAlarmHistoryTitle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ColumnHeader columnHeaderCurrentTemp;
        private System.Windows.Forms.Button btnLicenseManagement;
    }
}
