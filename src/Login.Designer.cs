namespace DatabaseConfigTool
{
    partial class Login
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox t_Server;
        private System.Windows.Forms.TextBox t_Login;
        private System.Windows.Forms.TextBox t_Password;
        private System.Windows.Forms.Button b_Connect;
        private System.Windows.Forms.Button b_Cancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.t_Server = new System.Windows.Forms.TextBox();
            this.t_Login = new System.Windows.Forms.TextBox();
            this.t_Password = new System.Windows.Forms.TextBox();
            this.b_Connect = new System.Windows.Forms.Button();
            this.b_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 18);
            this.label1.Name = "label1";
            this.label1.Text = "Server:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 48);
            this.label2.Name = "label2";
            this.label2.Text = "Login:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 78);
            this.label3.Name = "label3";
            this.label3.Text = "Password:";
            // 
            // t_Server
            // 
            this.t_Server.Location = new System.Drawing.Point(90, 15);
            this.t_Server.Name = "t_Server";
            this.t_Server.Size = new System.Drawing.Size(190, 20);
            this.t_Server.TabIndex = 0;
            this.t_Server.Text = "127.0.0.1";
            // 
            // t_Login
            // 
            this.t_Login.Location = new System.Drawing.Point(90, 45);
            this.t_Login.Name = "t_Login";
            this.t_Login.Size = new System.Drawing.Size(190, 20);
            this.t_Login.TabIndex = 1;
            this.t_Login.Text = "sa";
            // 
            // t_Password
            // 
            this.t_Password.Location = new System.Drawing.Point(90, 75);
            this.t_Password.Name = "t_Password";
            this.t_Password.PasswordChar = '*';
            this.t_Password.Size = new System.Drawing.Size(190, 20);
            this.t_Password.TabIndex = 2;
            // 
            // b_Connect
            // 
            this.b_Connect.Location = new System.Drawing.Point(110, 110);
            this.b_Connect.Name = "b_Connect";
            this.b_Connect.Size = new System.Drawing.Size(80, 25);
            this.b_Connect.TabIndex = 3;
            this.b_Connect.Text = "Connect";
            this.b_Connect.Click += new System.EventHandler(this.b_Connect_Click);
            // 
            // b_Cancel
            // 
            this.b_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.b_Cancel.Location = new System.Drawing.Point(200, 110);
            this.b_Cancel.Name = "b_Cancel";
            this.b_Cancel.Size = new System.Drawing.Size(80, 25);
            this.b_Cancel.TabIndex = 4;
            this.b_Cancel.Text = "Cancel";
            // 
            // Login
            // 
            this.AcceptButton = this.b_Connect;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.b_Cancel;
            this.ClientSize = new System.Drawing.Size(300, 150);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.label1, this.label2, this.label3, this.t_Server, this.t_Login, this.t_Password,
                this.b_Connect, this.b_Cancel});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Login";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Open Database";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
