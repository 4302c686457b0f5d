namespace GalvoRix
{
    partial class CustomerLoginForm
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
            this.label_password = new System.Windows.Forms.Label();
            this.textBox_password = new System.Windows.Forms.TextBox();
            this.label_loginID = new System.Windows.Forms.Label();
            this.textBox_loginID = new System.Windows.Forms.TextBox();
            this.button_login = new System.Windows.Forms.Button();
            this.linkLabel_register = new System.Windows.Forms.LinkLabel();
            this.label_err_login = new System.Windows.Forms.Label();
            this.button_perv = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label_password
            // 
            this.label_password.AutoSize = true;
            this.label_password.Location = new System.Drawing.Point(78, 90);
            this.label_password.Name = "label_password";
            this.label_password.Size = new System.Drawing.Size(67, 15);
            this.label_password.TabIndex = 35;
            this.label_password.Text = "Password :";
            // 
            // textBox_password
            // 
            this.textBox_password.Location = new System.Drawing.Point(162, 90);
            this.textBox_password.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox_password.Name = "textBox_password";
            this.textBox_password.Size = new System.Drawing.Size(252, 21);
            this.textBox_password.TabIndex = 34;
            this.textBox_password.UseSystemPasswordChar = true;
            this.textBox_password.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_password_KeyPress);
            // 
            // label_loginID
            // 
            this.label_loginID.AutoSize = true;
            this.label_loginID.Location = new System.Drawing.Point(78, 55);
            this.label_loginID.Name = "label_loginID";
            this.label_loginID.Size = new System.Drawing.Size(59, 15);
            this.label_loginID.TabIndex = 33;
            this.label_loginID.Text = "Login ID :";
            // 
            // textBox_loginID
            // 
            this.textBox_loginID.Location = new System.Drawing.Point(162, 51);
            this.textBox_loginID.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox_loginID.Name = "textBox_loginID";
            this.textBox_loginID.Size = new System.Drawing.Size(252, 21);
            this.textBox_loginID.TabIndex = 32;
            // 
            // button_login
            // 
            this.button_login.Location = new System.Drawing.Point(325, 115);
            this.button_login.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button_login.Name = "button_login";
            this.button_login.Size = new System.Drawing.Size(89, 30);
            this.button_login.TabIndex = 36;
            this.button_login.Text = "Login";
            this.button_login.UseVisualStyleBackColor = true;
            this.button_login.Click += new System.EventHandler(this.button_login_Click);
            // 
            // linkLabel_register
            // 
            this.linkLabel_register.AutoSize = true;
            this.linkLabel_register.Location = new System.Drawing.Point(406, 9);
            this.linkLabel_register.Name = "linkLabel_register";
            this.linkLabel_register.Size = new System.Drawing.Size(131, 15);
            this.linkLabel_register.TabIndex = 38;
            this.linkLabel_register.TabStop = true;
            this.linkLabel_register.Text = "Sign up a new account";
            this.linkLabel_register.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_register_LinkClicked);
            // 
            // label_err_login
            // 
            this.label_err_login.AutoSize = true;
            this.label_err_login.ForeColor = System.Drawing.Color.Red;
            this.label_err_login.Location = new System.Drawing.Point(78, 167);
            this.label_err_login.Name = "label_err_login";
            this.label_err_login.Size = new System.Drawing.Size(311, 15);
            this.label_err_login.TabIndex = 40;
            this.label_err_login.Text = "Login ID or password is not existed. Please log in again.";
            this.label_err_login.Visible = false;
            // 
            // button_perv
            // 
            this.button_perv.Location = new System.Drawing.Point(348, 235);
            this.button_perv.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button_perv.Name = "button_perv";
            this.button_perv.Size = new System.Drawing.Size(91, 30);
            this.button_perv.TabIndex = 41;
            this.button_perv.Text = "Back";
            this.button_perv.UseVisualStyleBackColor = true;
            this.button_perv.Click += new System.EventHandler(this.button_perv_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(446, 235);
            this.button_Cancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(91, 30);
            this.button_Cancel.TabIndex = 44;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // CustomerLoginForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 277);
            this.Controls.Add(this.button_perv);
            this.Controls.Add(this.label_err_login);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.linkLabel_register);
            this.Controls.Add(this.button_login);
            this.Controls.Add(this.label_password);
            this.Controls.Add(this.textBox_password);
            this.Controls.Add(this.label_loginID);
            this.Controls.Add(this.textBox_loginID);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CustomerLoginForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Customer Login";
            this.Shown += new System.EventHandler(this.CustomerLoginForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_password;
        private System.Windows.Forms.TextBox textBox_password;
        private System.Windows.Forms.Label label_loginID;
        private System.Windows.Forms.TextBox textBox_loginID;
        private System.Windows.Forms.Button button_login;
        private System.Windows.Forms.LinkLabel linkLabel_register;
        private System.Windows.Forms.Label label_err_login;
        private System.Windows.Forms.Button button_perv;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
