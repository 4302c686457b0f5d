/*
 * Shows stored events in a paged list and, for a chosen event, cycles its images in a large
 * picture box with clickable thumbnails below. UpdateEventInfo pulls one page of rows from the
 * database manager and fills the list, marshalling to the UI thread when needed. Clicking a row
 * passes it to SetEventTableRow, which fetches that event's images from the pre/post event
 * manager, starts a one-second timer that advances the displayed image, and rebuilds the
 * thumbnails. The form disposes the loaded images when the selection changes. Closing only hides
 * the form, so the same instance is shown again later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalvoRix.Database;

namespace GalvoRix {
    public class FormEventViewer : Form {
        /// <summary>
        /// Rows requested per page; the same value also drives the range label text.
        /// </summary>
        public static int MAX_HISTORY_PER_PAGE = 100;

        public delegate void AddEventInfoToUIDelegate(EventTableRow row);

        private IContainer components;
        /// <summary>
        /// Zero-based page index. The previous button clamps it at 0, and the next button steps
        /// back if the new page is empty.
        /// </summary>
        private int m_currentPageIdx;

        /// <summary>
        /// Row count of the last loaded page, which the next button reads to detect that it has run
        /// past the end.
        /// </summary>
        private int m_currentDisplayedRecord;

        public delegate void UpdateEventInfoDelegate();

        private PrePostEventManager m_prePostEventManager;

        private EventTableRow m_eventTableRow;

        /// <summary>
        /// Images of the selected event, owned by this form and disposed when a new event is
        /// selected.
        /// </summary>
        private List<PrePostEventManager.EventImageInfo> m_infoList;

        /// <summary>
        /// Position of the next image the timer will show. It is wrapped on the tick rather than
        /// reset when the list changes.
        /// </summary>
        private int loopIdx;

        private Timer m_loopTimer = new Timer();
        private TableLayoutPanel tableLayoutPanel2;
        private PictureBox pictureBoxLoop;
        private Panel panelInfo;
        private ColumnHeader columnHeaderCamIdx;
        private Label label1;
        private Label lblCurrentTemp;
        private Label label2;
        private Label lblMaxTemp;
        private TableLayoutPanel tableLayoutPanelEventInfo;
        private ListView listViewEventInfo;
        private ColumnHeader columnHeaderEventDateTime;
        private Panel panelSelectRange;
        private Label lblHistoryRange;
        private Button btnNextHistory;
        private Button btnPreviousHistory;
        private Label label3;
        private Label lblEventDateTime;
        private FlowLayoutPanel flowLayoutPanelThumbnail;


        private GalvoRix.Database.DatabaseManager m_databaseManager;

        private ColumnHeader columnHeaderCurrentTemp;

        public FormEventViewer(PrePostEventManager prePostEventManager, DatabaseManager databaseManager) {
            InitializeComponent();
            m_databaseManager = databaseManager;
            m_prePostEventManager = prePostEventManager;
            // Advances the loop view by one image per second.
            m_loopTimer.Interval = 1000;
            m_loopTimer.Tick += m_loopTimer_Tick;
            
        }

        void m_loopTimer_Tick(object sender, EventArgs e) {
            if (m_infoList != null && m_infoList.Count > 0) {
                // Wraps back to the start, so with 3 images the display cycles 0, 1, 2, 0. This
                // also catches an index left over from a longer previous list.
                if (loopIdx >= m_infoList.Count) {
                    loopIdx = 0;
                }
                pictureBoxLoop.BackgroundImage = m_infoList[loopIdx].m_img;
                loopIdx++;
            }
        }

        

        public void UpdateEventInfo() {
            if (InvokeRequired) {
                BeginInvoke(new UpdateEventInfoDelegate(UpdateEventInfo));
                return;
            }
            listViewEventInfo.BeginUpdate();
            // The list is rebuilt from scratch on every call, so paging or showing the form
            // discards the previous items.
            listViewEventInfo.Items.Clear();
            
            List<EventTableRow> row = m_databaseManager.GetEventTableRow(m_currentPageIdx, MAX_HISTORY_PER_PAGE, false);
            m_currentDisplayedRecord = row.Count;
            for (int i = 0; i < row.Count; i++) {
                AddEventInfoToUI(row[i]);
            }

            listViewEventInfo.EndUpdate();

            // Shows the nominal range of the page, so page index 2 gives "201 - 300" even when
            // fewer rows came back.
            lblHistoryRange.Text = (m_currentPageIdx * MAX_HISTORY_PER_PAGE + 1) + " - " + ((m_currentPageIdx + 1) * MAX_HISTORY_PER_PAGE);
        }

        public void AddEventInfoToUI(EventTableRow row) {
            if (InvokeRequired) {
                BeginInvoke(new AddEventInfoToUIDelegate(AddEventInfoToUI), row);
                return;
            }

            ListViewItem item = new ListViewItem((row.m_camIdx + 1).ToString());
            item.Tag = row;
            item.SubItems.Add(row.m_eventDateTime.ToString("yyyy/MM/dd HH:mm:ss"));
            item.SubItems.Add(row.m_detectedTemp + EnvironmentManager.GetUnitString(row.m_useTempCUnit));
            // Each row is inserted at the top, so the list shows rows in reverse of the order
            // GetEventTableRow returned them.
            listViewEventInfo.Items.Insert(0, item);

            
        }

        

        /// <summary>
        /// Cancelling the close and hiding keeps the form and its images for reuse. Hiding also
        /// raises VisibleChanged, which reloads the list.
        /// </summary>
        private void FormEventViewer_FormClosing(object sender, FormClosingEventArgs e) {
            m_loopTimer.Stop();
            Visible = false;
            e.Cancel = true;
        }

        internal void SetEventTableRow(EventTableRow row, bool needToHighlineSelection) {
            // The picture box is cleared before the old images are disposed so that it never
            // paints a disposed image.
            pictureBoxLoop.BackgroundImage = null;
            m_eventTableRow = row;
            if (m_infoList != null) {
                m_infoList.ForEach(info => info.m_img.Dispose());
            }
            m_infoList = m_prePostEventManager.GetImageInfo(m_eventTableRow);
            // Restarting the timer here resumes a loop that a thumbnail click may have stopped.
            m_loopTimer.Start();
            lblEventDateTime.Text = row.m_eventDateTime.ToString("yyyy/MM/dd HH:mm:ss");
            lblCurrentTemp.Text = row.m_detectedTemp + EnvironmentManager.GetUnitString(row.m_useTempCUnit);
            lblMaxTemp.Text = row.m_triggerRangeMin +  EnvironmentManager.GetUnitString(row.m_useTempCUnit) + " - " + row.m_triggerRangeHigh + EnvironmentManager.GetUnitString(row.m_useTempCUnit);
            // Disposing a control removes it from its parent, so this loop empties the panel while
            // freeing each thumbnail.
            while (flowLayoutPanelThumbnail.Controls.Count > 0) {
                flowLayoutPanelThumbnail.Controls[0].Dispose();
            }
            for (int i = 0; i < m_infoList.Count; i++) {
                PrePostEventManager.EventImageInfo info = m_infoList[i];
                ImageViewerUI ui = new ImageViewerUI();
                ui.OnImageClickedEvent += ui_OnImageClickedEvent;
                // Each thumbnail gets its list position, which comes back as idx in
                // ui_OnImageClickedEvent.
                ui.SetData(i, info);
                flowLayoutPanelThumbnail.Controls.Add(ui);
            }
            // Selects the item with the same id, which only succeeds if that event is on the
            // currently loaded page.
            if (needToHighlineSelection) {
                for (int i = 0; i < listViewEventInfo.Items.Count; i++) {
                    EventTableRow r = (EventTableRow)listViewEventInfo.Items[i].Tag;
                    if (r.m_id == row.m_id) {
                        listViewEventInfo.Items[i].Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Freezes the view on the clicked image until the next SetEventTableRow restarts the
        /// timer.
        /// </summary>
        void ui_OnImageClickedEvent(object sender, int idx) {
            m_loopTimer.Stop();
            pictureBoxLoop.BackgroundImage = m_infoList[idx].m_img;
        }

        private void FormEventViewer_Load(object sender, EventArgs e) {
         
        }

        private void listViewEventInfo_MouseClick(object sender, MouseEventArgs e) {
            if (listViewEventInfo.SelectedItems.Count > 0) {
                EventTableRow row = (EventTableRow) listViewEventInfo.SelectedItems[0].Tag;
                if (row != null) {
                    SetEventTableRow(row, false);
                }
            }
        }

        private void FormEventViewer_VisibleChanged(object sender, EventArgs e) {
            UpdateEventInfo();
        }

        private void btnPreviousHistory_Click(object sender, EventArgs e) {
            if (m_currentPageIdx <= 0) {
                m_currentPageIdx = 0;
            } else {
                m_currentPageIdx--;
            }
            UpdateEventInfo();
        }

        private void btnNextHistory_Click(object sender, EventArgs e) {
      
            // The click runs on the UI thread, so UpdateEventInfo runs synchronously and
            // m_currentDisplayedRecord reflects the new page before it is checked.
            m_currentPageIdx++;
            UpdateEventInfo();
            // An empty page means the end was passed, so the index steps back and the previous
            // page is reloaded. For example, if page index 3 returns no rows, the view stays on
            // "201 - 300".
            if (m_currentDisplayedRecord == 0) {
                m_currentPageIdx--;
                UpdateEventInfo();
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEventViewer));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelEventInfo = new System.Windows.Forms.TableLayoutPanel();
            this.listViewEventInfo = new System.Windows.Forms.ListView();
            this.columnHeaderCamIdx = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderEventDateTime = new System.Windows.Forms.ColumnHeader();
            this.panelSelectRange = new System.Windows.Forms.Panel();
            this.lblHistoryRange = new System.Windows.Forms.Label();
            this.btnNextHistory = new System.Windows.Forms.Button();
            this.btnPreviousHistory = new System.Windows.Forms.Button();
            this.pictureBoxLoop = new System.Windows.Forms.PictureBox();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.lblEventDateTime = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblMaxTemp = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblCurrentTemp = new System.Windows.Forms.Label();
            this.flowLayoutPanelThumbnail = new System.Windows.Forms.FlowLayoutPanel();
            this.columnHeaderCurrentTemp = new System.Windows.Forms.ColumnHeader();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanelEventInfo.SuspendLayout();
            this.panelSelectRange.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoop)).BeginInit();
            this.panelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 220F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanelEventInfo, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.pictureBoxLoop, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.panelInfo, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanelThumbnail, 1, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 250F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(1384, 762);
            this.tableLayoutPanel2.TabIndex = 1;
            this.tableLayoutPanelEventInfo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.tableLayoutPanelEventInfo.ColumnCount = 1;
            this.tableLayoutPanelEventInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelEventInfo.Controls.Add(this.listViewEventInfo, 0, 1);
            this.tableLayoutPanelEventInfo.Controls.Add(this.panelSelectRange, 0, 0);
            this.tableLayoutPanelEventInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelEventInfo.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelEventInfo.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelEventInfo.Name = "tableLayoutPanelEventInfo";
            this.tableLayoutPanelEventInfo.RowCount = 2;
            this.tableLayoutPanel2.SetRowSpan(this.tableLayoutPanelEventInfo, 3);
            this.tableLayoutPanelEventInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanelEventInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelEventInfo.Size = new System.Drawing.Size(220, 762);
            this.tableLayoutPanelEventInfo.TabIndex = 12;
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
            this.listViewEventInfo.Location = new System.Drawing.Point(0, 50);
            this.listViewEventInfo.Margin = new System.Windows.Forms.Padding(0);
            this.listViewEventInfo.MultiSelect = false;
            this.listViewEventInfo.Name = "listViewEventInfo";
            this.listViewEventInfo.Size = new System.Drawing.Size(220, 712);
            this.listViewEventInfo.TabIndex = 0;
            this.listViewEventInfo.UseCompatibleStateImageBehavior = false;
            this.listViewEventInfo.View = System.Windows.Forms.View.Details;
            this.listViewEventInfo.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listViewEventInfo_MouseClick);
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
            // panelSelectRange
            // 
            this.panelSelectRange.Controls.Add(this.lblHistoryRange);
            this.panelSelectRange.Controls.Add(this.btnNextHistory);
            this.panelSelectRange.Controls.Add(this.btnPreviousHistory);
            this.panelSelectRange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSelectRange.Location = new System.Drawing.Point(0, 0);
            this.panelSelectRange.Margin = new System.Windows.Forms.Padding(0);
            this.panelSelectRange.Name = "panelSelectRange";
            this.panelSelectRange.Size = new System.Drawing.Size(220, 50);
            this.panelSelectRange.TabIndex = 1;
            // 
            // lblHistoryRange
            // 
            this.lblHistoryRange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblHistoryRange.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHistoryRange.Location = new System.Drawing.Point(41, 0);
            this.lblHistoryRange.Margin = new System.Windows.Forms.Padding(3);
            this.lblHistoryRange.Name = "lblHistoryRange";
            this.lblHistoryRange.Size = new System.Drawing.Size(138, 50);
            this.lblHistoryRange.TabIndex = 2;
            this.lblHistoryRange.Text = "1 - 100";
            this.lblHistoryRange.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnNextHistory
            // 
            this.btnNextHistory.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNextHistory.Location = new System.Drawing.Point(179, 0);
            this.btnNextHistory.Name = "btnNextHistory";
            this.btnNextHistory.Size = new System.Drawing.Size(41, 50);
            this.btnNextHistory.TabIndex = 1;
            this.btnNextHistory.Text = ">";
            this.btnNextHistory.UseVisualStyleBackColor = true;
            this.btnNextHistory.Click += new System.EventHandler(this.btnNextHistory_Click);
            // 
            // btnPreviousHistory
            // 
            this.btnPreviousHistory.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnPreviousHistory.Location = new System.Drawing.Point(0, 0);
            this.btnPreviousHistory.Name = "btnPreviousHistory";
            this.btnPreviousHistory.Size = new System.Drawing.Size(41, 50);
            this.btnPreviousHistory.TabIndex = 0;
            this.btnPreviousHistory.Text = "<";
            this.btnPreviousHistory.UseVisualStyleBackColor = true;
            this.btnPreviousHistory.Click += new System.EventHandler(this.btnPreviousHistory_Click);
            // 
            // pictureBoxLoop
            // 
            this.pictureBoxLoop.BackColor = System.Drawing.Color.Black;
            this.pictureBoxLoop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBoxLoop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxLoop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxLoop.Location = new System.Drawing.Point(220, 50);
            this.pictureBoxLoop.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBoxLoop.Name = "pictureBoxLoop";
            this.pictureBoxLoop.Size = new System.Drawing.Size(1164, 462);
            this.pictureBoxLoop.TabIndex = 1;
            this.pictureBoxLoop.TabStop = false;
            // 
            // panelInfo
            // 
            this.panelInfo.BackgroundImage = global::GalvoRix.Properties.Resources.gradient_blue2;
            this.panelInfo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelInfo.Controls.Add(this.label3);
            this.panelInfo.Controls.Add(this.lblEventDateTime);
            this.panelInfo.Controls.Add(this.label2);
            this.panelInfo.Controls.Add(this.lblMaxTemp);
            this.panelInfo.Controls.Add(this.label1);
            this.panelInfo.Controls.Add(this.lblCurrentTemp);
            this.panelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelInfo.Location = new System.Drawing.Point(220, 0);
            this.panelInfo.Margin = new System.Windows.Forms.Padding(0);
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Size = new System.Drawing.Size(1164, 50);
            this.panelInfo.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(23, 18);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(108, 16);
            this.label3.TabIndex = 11;
            this.label3.Text = "Event DateTime:";
            // 
            // lblEventDateTime
            // 
            this.lblEventDateTime.AutoSize = true;
            this.lblEventDateTime.BackColor = System.Drawing.Color.Transparent;
            this.lblEventDateTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEventDateTime.Location = new System.Drawing.Point(152, 18);
            this.lblEventDateTime.Name = "lblEventDateTime";
            this.lblEventDateTime.Size = new System.Drawing.Size(12, 16);
            this.lblEventDateTime.TabIndex = 10;
            this.lblEventDateTime.Text = "-";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(575, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(121, 16);
            this.label2.TabIndex = 9;
            this.label2.Text = "Fever alarm range:";
            // 
            // lblMaxTemp
            // 
            this.lblMaxTemp.AutoSize = true;
            this.lblMaxTemp.BackColor = System.Drawing.Color.Transparent;
            this.lblMaxTemp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMaxTemp.Location = new System.Drawing.Point(722, 18);
            this.lblMaxTemp.Name = "lblMaxTemp";
            this.lblMaxTemp.Size = new System.Drawing.Size(12, 16);
            this.lblMaxTemp.TabIndex = 8;
            this.lblMaxTemp.Text = "-";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(331, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(114, 16);
            this.label1.TabIndex = 7;
            this.label1.Text = "Max. temperature:";
            // 
            // lblCurrentTemp
            // 
            this.lblCurrentTemp.AutoSize = true;
            this.lblCurrentTemp.BackColor = System.Drawing.Color.Transparent;
            this.lblCurrentTemp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrentTemp.Location = new System.Drawing.Point(460, 18);
            this.lblCurrentTemp.Name = "lblCurrentTemp";
            this.lblCurrentTemp.Size = new System.Drawing.Size(12, 16);
            this.lblCurrentTemp.TabIndex = 6;
            this.lblCurrentTemp.Text = "-";
            // 
            // flowLayoutPanelThumbnail
            // 
            this.flowLayoutPanelThumbnail.AutoScroll = true;
            this.flowLayoutPanelThumbnail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelThumbnail.Location = new System.Drawing.Point(220, 512);
            this.flowLayoutPanelThumbnail.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanelThumbnail.Name = "flowLayoutPanelThumbnail";
            this.flowLayoutPanelThumbnail.Size = new System.Drawing.Size(1164, 250);
            this.flowLayoutPanelThumbnail.TabIndex = 13;
            // 
            // columnHeaderCurrentTemp
            // 
            this.columnHeaderCurrentTemp.Text = "Temp.";
            this.columnHeaderCurrentTemp.Width = 80;
            // 
            // FormEventViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1384, 762);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "FormEventViewer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Event image viewer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormEventViewer_FormClosing);
            this.Load += new System.EventHandler(this.FormEventViewer_Load);
            this.VisibleChanged += new System.EventHandler(this.FormEventViewer_VisibleChanged);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanelEventInfo.ResumeLayout(false);
            this.panelSelectRange.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoop)).EndInit();
            this.panelInfo.ResumeLayout(false);
            this.panelInfo.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
