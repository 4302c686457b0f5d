/*
 * Shows a fixed-size message dialog centered over a given owner rectangle. The dialog closes
 * itself when a Windows Forms timer fires after the given number of seconds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalvoRix
{
    /// <summary>
    /// A message shown over the owner's area that closes itself after some seconds.
    /// </summary>
    public class AutoHideMessageBox : Form
    {
        public AutoHideMessageBox(Point ownerLocation, Size ownerSize, string title, string message, int seconds, bool topMost)
        {
            InitializeComponent();
            // Centers the box on the owner: a box 400 wide over an owner at X 100 that is 800 wide
            // gets X 100 + 200 = 300. The designer's Manual start position keeps this Location.
            this.Location = new Point(ownerLocation.X + (ownerSize.Width - this.Width) / 2, ownerLocation.Y + (ownerSize.Height - this.Height) / 2);
            this.Text = title;
            this.TopMost = topMost;
            lblMessage.Text = message;
            // seconds must be at least 1, since a timer interval of 0 is rejected.
            timerHide.Interval = seconds * 1000;
            timerHide.Start();
        }

        private void timerHide_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so it cannot tick again while the form closes.
            timerHide.Stop();
            this.Close();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Timer timerHide;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // This also disposes timerHide, which InitializeComponent created inside this
                // container.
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
            this.components = new System.ComponentModel.Container();
            this.lblMessage = new System.Windows.Forms.Label();
            this.timerHide = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.Location = new System.Drawing.Point(0, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Padding = new System.Windows.Forms.Padding(10);
            this.lblMessage.Size = new System.Drawing.Size(360, 110);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timerHide
            // 
            this.timerHide.Tick += new System.EventHandler(this.timerHide_Tick);
            // 
            // AutoHideMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 110);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoHideMessageBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
