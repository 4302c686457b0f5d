using System;
using System.Windows.Forms;
using MelveTix;

namespace GalvoRix
{
    /// <summary>
    /// The log window: runs MelveTix's log writer thread and shows the lines it writes.
    /// </summary>
    public class AsyncLogWriterForm : Form
    {
        /// <summary>
        /// When the box passes this many characters, only the newest half is kept.
        /// </summary>
        private const int MAX_TEXT_LENGTH = 100000;

        private delegate void AddLogDelegate(string message);

        private AsyncLogWriterThread m_asyncLogWriterThread = new AsyncLogWriterThread();

        public AsyncLogWriterForm()
        {
            InitializeComponent();
            CreateHandle(); // lines come through BeginInvoke even while the form was never shown
            m_asyncLogWriterThread.OnUpdateAsyncLogWriterForm += new AsyncLogWriterThread.UpdateAsyncLogWriterForm(m_asyncLogWriterThread_OnUpdateAsyncLogWriterForm);
        }

        public void SetLogPath(string path)
        {
            m_asyncLogWriterThread.SetLogPath(path);
        }

        public void StartLogWriter()
        {
            m_asyncLogWriterThread.Run();
        }

        public void StopLogWriter()
        {
            m_asyncLogWriterThread.Stop();
        }

        // called on the log writer thread, also while StopLogWriter waits for it on the UI thread
        private void m_asyncLogWriterThread_OnUpdateAsyncLogWriterForm(object sender, string message)
        {
            // BeginInvoke is used because Invoke would block the writer thread while the UI thread
            // waits in StopLogWriter, and neither could go on.
            BeginInvoke(new AddLogDelegate(AddLog), message);
        }

        private void AddLog(string message)
        {
            textBoxLog.AppendText(message);
            if (textBoxLog.TextLength > MAX_TEXT_LENGTH)
            {
                // The text is cut to its last MAX_TEXT_LENGTH / 2 characters. For example, 100001
                // characters become the last 50000.
                textBoxLog.Text = textBoxLog.Text.Substring(textBoxLog.TextLength - MAX_TEXT_LENGTH / 2);
                textBoxLog.SelectionStart = textBoxLog.TextLength;
                textBoxLog.ScrollToCaret();
            }
        }

        private void AsyncLogWriterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close by the user only hides the window and the writer keeps running. Other close
            // reasons, such as application exit, go ahead.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Visible = false;
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox textBoxLog;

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
            this.textBoxLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBoxLog
            // 
            this.textBoxLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxLog.Location = new System.Drawing.Point(0, 0);
            this.textBoxLog.MaxLength = 0;
            this.textBoxLog.Multiline = true;
            this.textBoxLog.Name = "textBoxLog";
            this.textBoxLog.ReadOnly = true;
            this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxLog.Size = new System.Drawing.Size(784, 461);
            this.textBoxLog.TabIndex = 0;
            this.textBoxLog.WordWrap = false;
            // 
            // AsyncLogWriterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 461);
            this.Controls.Add(this.textBoxLog);
            this.Name = "AsyncLogWriterForm";
            this.Text = "Log";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AsyncLogWriterForm_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
