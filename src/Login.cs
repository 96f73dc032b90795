/*
 * Login dialog: builds a SQL Server login from the server, login and password boxes and opens it
 * as the main form's shared connection; f_set must point to that form before Connect is clicked.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DatabaseConfigTool
{
    public partial class Login : Form
    {
        public DatabaseSet f_set;

        public Login()
        {
            InitializeComponent();
        }

        private void b_Connect_Click(object sender, EventArgs e)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = t_Server.Text.Trim();
            builder.UserID = t_Login.Text.Trim();
            builder.Password = t_Password.Text;
            builder.PersistSecurityInfo = true;         //合服时用ConnectionString另开连接
            try
            {
                if (f_set.Connect != null) f_set.Connect.Close();
                f_set.Connect = new SqlConnection(builder.ConnectionString);
                f_set.Connect.Open();                   //OnStateChange刷新各页
                // Only a successful open closes the dialog with OK; on failure the error is logged
                // and shown, and the dialog stays open.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                f_set.SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
