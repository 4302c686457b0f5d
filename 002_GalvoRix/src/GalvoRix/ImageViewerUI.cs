/*
 * Shows an event image and its type name as a clickable thumbnail that reports the index it was
 * given. SetData stores the index, sets the image as the picture box's background and writes the
 * type's ToString into the label. Clicks on the picture and on the label both go to one handler,
 * which raises OnImageClickedEvent with that index.
 */
using System;
using System.Windows.Forms;

namespace GalvoRix
{
    /// <summary>
    /// One thumbnail of an event image with its type (pre, trigger, post).
    /// </summary>
    public class ImageViewerUI : UserControl
    {
        public delegate void ImageClickedEvent(object sender, int idx);

        public event ImageClickedEvent OnImageClickedEvent;

        private int m_idx;

        public ImageViewerUI()
        {
            InitializeComponent();
        }

        public void SetData(int idx, PrePostEventManager.EventImageInfo info)
        {
            m_idx = idx;
            // As a BackgroundImage with the Zoom layout set in InitializeComponent, the image
            // keeps its aspect ratio inside the picture box.
            pictureBoxThumbnail.BackgroundImage = info.m_img;
            lblType.Text = info.m_type.ToString();
        }

        private void ImageViewerUI_Click(object sender, EventArgs e)
        {
            // With no handler attached the click is ignored; before SetData runs, the reported
            // index is 0.
            if (OnImageClickedEvent != null)
            {
                OnImageClickedEvent(this, m_idx);
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBoxThumbnail;
        private System.Windows.Forms.Label lblType;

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
            this.pictureBoxThumbnail = new System.Windows.Forms.PictureBox();
            this.lblType = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxThumbnail)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxThumbnail
            // 
            this.pictureBoxThumbnail.BackColor = System.Drawing.Color.Black;
            this.pictureBoxThumbnail.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBoxThumbnail.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxThumbnail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxThumbnail.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxThumbnail.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBoxThumbnail.Name = "pictureBoxThumbnail";
            this.pictureBoxThumbnail.Size = new System.Drawing.Size(160, 120);
            this.pictureBoxThumbnail.TabIndex = 0;
            this.pictureBoxThumbnail.TabStop = false;
            this.pictureBoxThumbnail.Click += new System.EventHandler(this.ImageViewerUI_Click);
            // 
            // lblType
            // 
            this.lblType.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblType.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblType.Location = new System.Drawing.Point(0, 120);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(160, 20);
            this.lblType.TabIndex = 1;
            this.lblType.Text = "-";
            this.lblType.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblType.Click += new System.EventHandler(this.ImageViewerUI_Click);
            // 
            // ImageViewerUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBoxThumbnail);
            this.Controls.Add(this.lblType);
            this.Name = "ImageViewerUI";
            this.Size = new System.Drawing.Size(160, 140);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxThumbnail)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
