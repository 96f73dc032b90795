/*
 * Provides a Windows Forms window for configuring game-server databases over one shared
 * SqlConnection. When that connection opens, the StateChange handler rebuilds the tree root and
 * RefreshData fills each tab: the server list grid, a tree of ServerType 3 servers, the Game
 * databases, the drive list, the license settings, the existing databases and the per-database
 * versions. All queries run through the connect field and reuse the command and reader fields, and
 * several switch the connection's current database with ChangeDatabase, so later queries run in
 * whatever database was last selected unless they switch again or use three-part names. The
 * constructor loads .bls script packages from a bls folder under the working directory into the
 * script grid, then shows a modal Login dialog that is handed this form. Query errors are passed
 * to SetLog and shown in a message box titled with the InvalidDataStatus text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;


namespace DatabaseConfigTool
{
    public partial class DatabaseSet : Form
    {
        #region 变量
        private SqlConnection connect;
        /// <summary>
        /// Setting a non-null connection subscribes OnStateChange to its StateChange event, so
        /// opening that connection is what triggers the whole UI refresh; assigning null only
        /// clears the field.
        /// </summary>
        public SqlConnection Connect
        {
            get { return connect; }
            set
            {
                connect = value;
                if (connect != null)
                {
                    connect.StateChange += new StateChangeEventHandler(OnStateChange);
                }
            }
        }
        /// <summary>
        /// Shared by the query methods below; each one assigns a new SqlCommand here before
        /// executing, so no method relies on the command left by another.
        /// </summary>
        private SqlCommand command;
        private BindingSource source;
        /// <summary>
        /// Root node of treeView1, labelled with the connection's DataSource; it is created in
        /// RefreshConnectInfo and must exist before InitializeTreeView adds server nodes under it.
        /// </summary>
        private TreeNode cnNodes;
        private DataTable tServerList;
        private SqlDataAdapter adapter;
        private SqlTransaction tran;                                    //事务
        private DataGridView messageGridView;
        /// <summary>
        /// Shared reader field; each method that opens a reader closes it in its finally block
        /// before the next query reuses the field.
        /// </summary>
        private SqlDataReader reader;
        /// <summary>
        /// Working directory captured in the constructor; the bls folder and the ~temp.xml scratch
        /// file are both resolved against it.
        /// </summary>
        private string filePath;
        /// <summary>
        /// Set to the current time only after the modal login dialog in the constructor has closed.
        /// </summary>
        private DateTime bcpNotifyTime;

       private  DataGridViewCell currentCopyCell = null;

       private bool ismirror = true;

       private long AllRow = 0;//本DB要merge的总行数

       private int ShowTimes = 15;//现实TIMES次进度条后更新一次显示

#endregion licVar
        public Hashtable threadTable;

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tab_GameServer;
        private System.Windows.Forms.TabPage tab_log;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel DisconnectStatus;
        private System.Windows.Forms.ToolStripStatusLabel ConnectStatus;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.Button b_refreshServerList;
        private System.Windows.Forms.Button b_del;
        private System.Windows.Forms.Button b_add;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button b_Modify;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox t_MaxUser;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox t_CenterIP;
        private System.Windows.Forms.TextBox t_ChatIPO;
        private System.Windows.Forms.TextBox t_ChatIP;
        private System.Windows.Forms.TextBox t_VillageIPO;
        private System.Windows.Forms.TextBox t_VillageIP;
        private System.Windows.Forms.TextBox t_GameIPO;
        private System.Windows.Forms.TextBox t_GameIP;
        private System.Windows.Forms.TextBox t_LoginIPO;
        private System.Windows.Forms.TextBox t_LoginIP;
        private System.Windows.Forms.TextBox t_CenterIPO;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button b_new;
        private System.Windows.Forms.TextBox t_SetID;
        private System.Windows.Forms.ToolStripStatusLabel InvalidDataStatus;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox t_ServerName;
        private System.Windows.Forms.ToolStripStatusLabel AddSuccessedStatus;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TextBox t_log;
        private System.Windows.Forms.ToolStripStatusLabel DuplicateServerNameStatus;
        private System.Windows.Forms.ToolStripStatusLabel DuplicateServerSetID;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel DelSuccessedStatus;
        private System.Windows.Forms.ToolStripMenuItem clearLogToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel ModifySuccessedStatus;
        private System.Windows.Forms.TabPage tab_GSDB;
        private System.Windows.Forms.TabPage tab_View;
        private System.Windows.Forms.TabPage tab_License;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tab_Account;
        private System.Windows.Forms.TabPage tab_Game;
        private System.Windows.Forms.TextBox t_AccountSeed;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.CheckBox c_AccountAutoNumeric;
        private System.Windows.Forms.MaskedTextBox m_AccountNo;
        private System.Windows.Forms.DataGridView dataGridView_Account;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button b_AccountRefresh;
        private System.Windows.Forms.Button b_AccountCommit;
        private System.Windows.Forms.DataGridView dataGridView_Game;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button b_GameCommit;
        private System.Windows.Forms.Button b_GameRefresh;
        private System.Windows.Forms.TextBox t_GameSeed;
        private System.Windows.Forms.MaskedTextBox m_GameNo;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.CheckBox c_GameAutoNumeric;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.ListBox Gamelist;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button b_Refresh;
        private System.Windows.Forms.Button b_RefreshView;
        private System.Windows.Forms.Button b_Rebuild;
        private System.Windows.Forms.ListBox GameCheckList;
        private System.Windows.Forms.Button b_selectAll;
        private System.Windows.Forms.TabPage tab_create;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox t_path;
        private System.Windows.Forms.TreeView dbPath;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.CheckBox c_CreateAccount;
        private System.Windows.Forms.CheckBox c_CreateGame;
        private System.Windows.Forms.CheckBox c_CreateShop;
        private System.Windows.Forms.CheckBox c_CreateStatistics;
        private System.Windows.Forms.CheckBox c_CreateRenbezo;
        private System.Windows.Forms.CheckBox c_CreateRenbezoAnalysis;
        private System.Windows.Forms.CheckBox c_CreateLimit;
        private System.Windows.Forms.NumericUpDown numericGameBegin;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.Button b_createDB;
        private System.Windows.Forms.NumericUpDown numericGameEnd;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Button b_pathRefresh;
        private System.Windows.Forms.ProgressBar progressCreate;
        private System.Windows.Forms.ToolStripStatusLabel InvalidFolderStatus;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox t_LicensePort1;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.TextBox t_LicenseIP1;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.Button b_ModifyLicense;
        private System.Windows.Forms.DataGridView dataGridView_License;
        private System.Windows.Forms.GroupBox groupBox12;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.ListView listView_AllDB;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label l_gameDBInvalid;
        private System.Windows.Forms.Label l_gameDBOK;
        private System.Windows.Forms.Label l_GameStatus;
        private System.Windows.Forms.Label l_PublicStatus;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label l_publicDBOK;
        private System.Windows.Forms.Label l_publicDBInvalid;
        //增加Script标签
        private System.Windows.Forms.TabPage tab_Script;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.DataGridView dataGridView_dbVer;
        private System.Windows.Forms.GroupBox groupBox13;
        private System.Windows.Forms.DataGridView dataGridView_Script;
        private System.Windows.Forms.Button b_Execute;
        private System.Windows.Forms.Button b_scriptRefresh;
        private System.Windows.Forms.TextBox t_script_preview;
        private System.Windows.Forms.GroupBox groupBox14;
        private System.Windows.Forms.ToolStripStatusLabel ExecuteSuccessedStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn DatabaseName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Version;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExecuteDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn History;
        private System.Windows.Forms.CheckBox c_mirror;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.ComboBox comboBox_ScriptDBFilter;
        private System.Windows.Forms.SplitContainer splitContainer4;
        private System.Windows.Forms.SplitContainer splitContainer5;
        private System.Windows.Forms.ContextMenuStrip M_refreshDBList;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.TabPage tab_tableInfo;
        private System.Windows.Forms.GroupBox groupBox15;
        private System.Windows.Forms.ListView listView_DBList;
        private System.Windows.Forms.SplitContainer splitContainer6;
        private System.Windows.Forms.GroupBox groupBox16;
        private System.Windows.Forms.TabPage tab_Merge;
        private System.Windows.Forms.DataGridView dataGridView_tableInfo;
        private System.Windows.Forms.GroupBox groupBox17;
        private System.Windows.Forms.ComboBox comboBox_toDB;
        private System.Windows.Forms.ComboBox comboBox_fromDB;
        private System.Windows.Forms.DataGridView dataGridView_Merge;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Button b_MergeStart;
        private System.Windows.Forms.DataGridViewTextBoxColumn SourceTable;
        private System.Windows.Forms.DataGridViewTextBoxColumn DestinationTable;
        private System.Windows.Forms.DataGridViewTextBoxColumn CheckColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn SourceRows;
        private System.Windows.Forms.DataGridViewTextBoxColumn DestinationRows;
        private System.Windows.Forms.DataGridViewTextBoxColumn CompletedRows;
        private System.Windows.Forms.DataGridViewTextBoxColumn ErrMessage;
        private System.Windows.Forms.Button b_ExecuteAll;
        private System.Windows.Forms.Button b_MergeStop;
        private System.Windows.Forms.CheckBox c_Multithreading;
        private System.Windows.Forms.CheckBox c_TabLock;
        private System.Windows.Forms.TextBox t_LicensePort2;
        private System.Windows.Forms.TextBox t_LicenseIP2;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Button b_Autodeploy;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.TextBox t_AgentIP;
        private System.Windows.Forms.TextBox t_AgentIPO;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.TextBox t_VerifyIP;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.TextBox t_VerifyIPO;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.Label label39;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The order of steps matters: controls must exist before setTextChangedEvent walks them
        /// and before InitializeScriptFiles binds the script grid, and filePath must be set before
        /// the scripts are read; because ShowDialog is modal, the constructor does not return until
        /// the login dialog closes.
        /// </summary>
        public DatabaseSet()
        {
            InitializeComponent();

            setTextChangedEvent(this);

            Login login = new Login();
            // The dialog gets a reference to this form through f_set.
            login.f_set = this;
            filePath = Directory.GetCurrentDirectory();
            InitializeScriptFiles();        //载入SQL脚本文件并创建表
            login.ShowDialog(this);
            bcpNotifyTime = DateTime.Now;
        }

        #region 菜单栏
        /// <summary>
        /// Opens another login dialog; Form.ActiveForm is null when the application is not the
        /// active one, and in that case f_set receives null, because casting null succeeds.
        /// </summary>
        private void openDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Login login = new Login();
            login.f_set = (DatabaseSet)Form.ActiveForm;
            login.ShowDialog(this);
        }
        #endregion
        #region 状态改变
        /// <summary>
        /// Reads the state from the connect field rather than from e; any state other than Open,
        /// including Connecting or Broken, counts as disconnected, and exactly one of the two
        /// status labels is left visible.
        /// </summary>
        protected void OnStateChange(object sender, StateChangeEventArgs e)
        {
            if (connect.State == ConnectionState.Open)
            {
                DisconnectStatus.Visible = false;
                ConnectStatus.Visible = true;
                RefreshConnectInfo(true);
            }
            else
            {
                DisconnectStatus.Visible = true;
                ConnectStatus.Visible = false;
                RefreshConnectInfo(false);
            }
        }
        /// <summary>
        /// 当连接成功变成TURE，否则FALSE
        /// </summary>
        protected void RefreshConnectInfo(bool stat)
        {
            if (stat)
            {
                treeView1.BeginUpdate();
                treeView1.Nodes.Clear();
                // The root is keyed "connect" and must be added before RefreshData, because
                // InitializeTreeView adds the ServerType 3 servers as its children.
                cnNodes = treeView1.Nodes.Add("connect", connect.DataSource.ToString());
                treeView1.EndUpdate();
                RefreshData();
                SetScriptListState();
            }
            else
            {
            }
        }
        #endregion 状态改变
        #region server list区域按钮功能
        /// <summary>
        /// 刷新serverlist
        /// </summary>
        private void b_refreshServerList_Click(object sender, EventArgs e)
        {
            // Reloads only the server grid; the tree of ServerType 3 servers is not rebuilt here.
            if (StatisticsValid("LServerList"))
            {
                InitializeDataGridView();
            }
        }

        #endregion server 按钮功能
        /// <summary>
        /// 大范围的刷新
        /// </summary>
        private void RefreshData()
        {
            if (connect != null && connect.State == ConnectionState.Open)
            {
                InitializeDataGridView();
                InitializeTreeView();
                InitializeGameList();
                InitializeGameCheckList();
                InitializeDbPath();
                InitializeLicense();
                InitializeExistDB();
                InitializeDatabaseVer();
                InitializeMergeDB();
            }
        }
        #region server 配置
        /// <summary>
        /// 服务器列表，树添加节点
        /// </summary>
        private void InitializeTreeView()
        {
            treeView1.BeginUpdate();
            cnNodes.Nodes.Clear();
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (row.Cells["ServerType"].Value != null && (byte)row.Cells["ServerType"].Value == 3)
                {
                    cnNodes.Nodes.Add(row.Cells["ServerSetID"].Value.ToString(), row.Cells["Name"].Value.ToString());
                    cnNodes.Expand();
                }
            }
            treeView1.EndUpdate();
        }

        /// <summary>
        /// 加载服务器列表
        /// </summary>
        private void InitializeDataGridView()
        {
            if (Connect == null || Connect.State != ConnectionState.Open) return;
            if (!StatisticsValid("LServerList"))
            {
                dataGridView1.DataSource = null;
                b_new.Enabled = false;
                b_add.Enabled = false;
                b_del.Enabled = false;
                b_Modify.Enabled = false;
            }
            else
            {
                b_new.Enabled = true;
                b_add.Enabled = true;
                b_del.Enabled = true;
                b_Modify.Enabled = true;
                // Only SqlException is caught here; any other exception propagates to the caller.
                try
                {
                    source = new BindingSource();
                    // The three-part name reaches the Statistics database whatever the
                    // connection's current database is; rows are sorted by ServerSetID, then
                    // ServerType.
                    source.DataSource = GetData("Select * From [Statistics].dbo.LServerList order by ServerSetID,ServerType");
                    dataGridView1.DataSource = source;
                    dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
                }
                catch (SqlException sqlException)
                {
                    SetLog(sqlException.Message.ToString());
                    MessageBox.Show(sqlException.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void InitializeGameList()
        {
            //游戏服(Game)
            if (Connect == null || Connect.State != ConnectionState.Open) return;
            BindingSource bindingsource = new BindingSource();
            Gamelist.DataSource = bindingsource;
            // The connection stays on master after this method, which is where
            // InitializeGameCheckList's first query runs when RefreshData calls it next.
            Connect.ChangeDatabase("master");
            command = new SqlCommand("select name from sys.databases where name like 'Game__' and source_database_id is null", Connect);
            try
            {
                reader = command.ExecuteReader();
                DataTable table = new DataTable();
                table.Load(reader);
                bindingsource.DataSource = table;
                if (table.Rows.Count > 0)
                {
                    Gamelist.ValueMember = "name";
                    Gamelist.DisplayMember = "name";
                    Gamelist_SelectedValueChanged(Gamelist, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                reader.Close();
            }
        }


        /// <summary>
        /// Lists the same Game databases as InitializeGameList, without switching database, since
        /// sys.databases is server-wide; then, when AccountValid returns true for v_GUnit_all, it
        /// preselects the entries named in that view's definition.
        /// </summary>
        private void InitializeGameCheckList()
        {
            BindingSource bindingsource = new BindingSource();
            if (Connect == null || Connect.State != ConnectionState.Open) return;
            GameCheckList.DataSource = bindingsource;
            command = new SqlCommand("select name from sys.databases where name like 'Game__' and source_database_id is null", Connect);
            try
            {
                reader = command.ExecuteReader();
                DataTable table = new DataTable();
                table.Load(reader);
                bindingsource.DataSource = table;
                if (table.Rows.Count > 0)
                {
                    GameCheckList.ValueMember = "name";
                    GameCheckList.DisplayMember = "name";
                }
            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                reader.Close();
            }
            if (AccountValid("v_GUnit_all"))
            {
                Connect.ChangeDatabase("Account");
                // Reads the stored definition text of the view from sys.syscomments in the Account
                // database, which stays the current database afterwards.
                command = new SqlCommand("select text from sys.syscomments where id = object_id('dbo.v_GUnit_all')", Connect);
                // ExecuteScalar returns null when no row matches; in that case the list is left
                // with nothing selected after ClearSelected.
                String gameNames = (String)command.ExecuteScalar();
                GameCheckList.ClearSelected();
                if (gameNames != null)
                {
                    if (GameCheckList.Items != null && GameCheckList.Items.Count > 0)
                    {
                        for (int i = 0; i < GameCheckList.Items.Count; i++)
                        {
                            // A plain substring test against the definition text: if the text
                            // mentions Game01 and Game03, exactly those two entries are selected.
                            if (gameNames.IndexOf(GameCheckList.GetItemText(GameCheckList.Items[i])) >= 0)
                            {
                                GameCheckList.SetSelected(i, true);
                            }
                        }
                    }
                }
           }

        }

        /// <summary>
        /// 获取各个硬盘盘符清单
        /// </summary>
        private void InitializeDbPath()
        {
            if (Connect == null || Connect.State != ConnectionState.Open) return;
            try
            {
                dbPath.Nodes.Clear();
                command = new SqlCommand("EXEC master.dbo.xp_fixeddrives ", Connect);
                reader = command.ExecuteReader();                                               //SQLreader
                while (reader.Read())
                {
                    string dbpath = reader.GetString(0).ToString();
                    TreeNode treeNode = dbPath.Nodes.Add(dbpath + ":", dbpath + ":");
                    // The blank child keyed NoExpand! makes the node show an expand box before any
                    // of its folders have been loaded.
                    treeNode.Nodes.Add("NoExpand!", "");
                }
            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                reader.Close();
            }
        }
        /// <summary>
        /// 加载license
        /// </summary>
        private void InitializeLicense()
        {
            dataGridView_License.DataSource = null;
            t_LicensePort1.Text = "";
            t_LicenseIP1.Text = "";
            if (Connect == null || Connect.State != ConnectionState.Open) return;
            if(!StatisticsValid("LLicenseServerInfo"))    return;
            // The unqualified table names below depend on Statistics being the current database.
            Connect.ChangeDatabase("Statistics");
            try
            {
                command = new SqlCommand("SELECT * FROM LLicenseServerInfo", Connect);
                reader = command.ExecuteReader();
                // The first row fills the first IP and port boxes; the casts require IP1 to be a
                // string and Port1 an int, and a DBNull value throws and lands in the catch.
                if (reader.Read())
                {
                    t_LicenseIP1.Text = (string)reader["IP1"];
                    t_LicensePort1.Text = ((int)reader["Port1"]).ToString();
                }
                // A second row, if present, fills the second pair of boxes from the same IP1 and
                // Port1 columns; any further rows are ignored.
                if (reader.Read())
                {
                    t_LicenseIP2.Text = (string)reader["IP1"];
                    t_LicensePort2.Text = ((int)reader["Port1"]).ToString();
                }
            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                reader.Close();
            }
            if (!StatisticsValid("LServerList"))
            {
                return;
            }
            try
            {
                Connect.ChangeDatabase("Statistics");
                BindingSource bindingsource = new BindingSource();
                // The license grid shows only ServerType 3 servers, with Port1 renamed to Port.
                command = new SqlCommand("SELECT UID,Name,ServerType,OutIP,Port1 as Port FROM LServerList WHERE ServerType = 3", Connect);
                reader = command.ExecuteReader();
                DataTable table = new DataTable();
                table.Load(reader);
                bindingsource.DataSource = table;
                dataGridView_License.DataSource = bindingsource;
            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                reader.Close();
            }

        }


        /// <summary>
        /// 初始化已有的数据库
        /// </summary>
        private void InitializeExistDB()
        {
            if (Connect == null || Connect.State != ConnectionState.Open) return;
            listView_AllDB.Clear();
            listView_DBList.Clear();
            c_CreateAccount.Enabled = true;         c_CreateAccount.Checked = true;
            c_CreateShop.Enabled = true;            c_CreateShop.Checked = true;
            c_CreateRenbezo.Enabled = true;          c_CreateRenbezo.Checked = true;
            c_CreateRenbezoAnalysis.Enabled = true;  c_CreateRenbezoAnalysis.Checked = true;
            c_CreateStatistics.Enabled = true;      c_CreateStatistics.Checked = true;
            try
            {
                // Excludes the four system databases and any snapshots; unlike
                // InitializeDatabaseVer, msdb is left out here.
                command = new SqlCommand("select name from sys.databases\r\n                    where name not in ('master','tempdb','model','msdb') and source_database_id is null ", Connect);
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    string DBname = (String)reader["name"];
                    listView_AllDB.Items.Add(DBname, 0);
                    listView_DBList.Items.Add(DBname, 0);
                    // The == comparison is case-sensitive, so a database named "account" would
                    // leave the Account checkbox enabled.
                    if (DBname == "Account")
                    {
                        c_CreateAccount.Enabled = false;
                        c_CreateAccount.Checked = false;
                    }
                    if (DBname == "Shop")
                    {
                        c_CreateShop.Enabled = false;
                        c_CreateShop.Checked = false;
                    }
                    if (DBname == "renbezo")
                    {
                        c_CreateRenbezo.Enabled = false;
                        c_CreateRenbezo.Checked = false;
                    }
                    if (DBname == "renbezo_Analysis")
                    {
                        c_CreateRenbezoAnalysis.Enabled = false;
                        c_CreateRenbezoAnalysis.Checked = false;
                    }
                    if (DBname == "Statistics")
                    {
                        c_CreateStatistics.Enabled = false;
                        c_CreateStatistics.Checked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                reader.Close();
            }
        }

        #endregion server 配置
        #region database脚本相关
        /// <summary>
        /// 初始化脚本执行情况
        /// </summary>
        private void InitializeScriptFiles()
        {
            SQLScripts SQLScript;
            BindingSource bdSource = new BindingSource();
            DataTable scriptTable = new DataTable();
            scriptTable.Columns.Add("FileName");
            scriptTable.Columns.Add("Ver");
            scriptTable.Columns.Add("BeforeVer");
            scriptTable.Columns.Add("DBName");
            scriptTable.Columns.Add("sqlScript");
            scriptTable.Columns.Add("DBObject");
            scriptTable.Columns.Add("BLSFile");
            // Every loaded row is marked "1" here.
            scriptTable.Columns.Add("IsValid");             //脚本是否有效，自动退出用
            bdSource.DataSource = scriptTable;
            dataGridView_Script.DataSource = bdSource;
            dataGridView_Script.Columns["sqlScript"].Visible = false;   //隐藏内置的脚本
            dataGridView_Script.Columns["IsValid"].Visible = false;     //隐藏是否有效列
            dataGridView_Script.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

            // With no bls folder the method returns before the filter combo is rebuilt, leaving
            // the grid bound to an empty table.
            if (!Directory.Exists(filePath + @"\bls\")) return;
            foreach (string blsFile in Directory.GetFiles(filePath + @"\bls\", "*.bls"))
            {
                // An empty .bls file skips decoding, and the freshly constructed SQLScripts is
                // what gets iterated for it.
                SQLScript = new SQLScripts();
                string base64String = File.ReadAllText(blsFile);

                if (base64String != null && base64String.Length > 0)
                {

                    // FromBase64String throws FormatException on text that is not valid Base64;
                    // nothing here catches it, so it would leave the constructor.
                    byte[] bytes = Convert.FromBase64String(base64String);
                    UnicodeEncoding encoding = new UnicodeEncoding();
                    string xmlText = encoding.GetString(bytes);
                    if (File.Exists(filePath + @"\~temp.xml"))
                    {
                        File.Delete(filePath + @"\~temp.xml");
                    }
                    // The one scratch file is rewritten for each package, and it is deleted once
                    // all packages have been read.
                    File.WriteAllText(filePath + @"\~temp.xml", xmlText, Encoding.UTF8);


                    XmlSerializer deserializer = new XmlSerializer(typeof(SQLScripts));
                    FileStream myfile = new FileStream(filePath + @"\~temp.xml", FileMode.Open);
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // With DTDs prohibited and no resolver, a DOCTYPE in the decoded XML raises
                    // XmlException instead of being processed.
                    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                    readerSettings.XmlResolver = null;
                    XmlReader xmlReader = XmlReader.Create(myfile, readerSettings);
                    SQLScript = (SQLScripts)deserializer.Deserialize(xmlReader);
                    SQLScript.blsFile = blsFile;
                    myfile.Close();
                }
                foreach (SQLScript sqlScript in SQLScript)
                {
                    // Rows.Add(1) creates a row whose first column briefly holds 1, which row[0]
                    // overwrites immediately.
                    DataRow row = scriptTable.Rows.Add(1);
                    row[0] = sqlScript.fileName;
                    row[1] = sqlScript.ver;
                    row[2] = sqlScript.beforeVer;
                    row[3] = sqlScript.dbName;
                    row[4] = sqlScript.sqlStr;
                    row[5] = sqlScript.dbObject;
                    // Every row taken from the same package records that package's path.
                    row[6] = SQLScript.blsFile;
                    row["IsValid"] = "1";
                }
            }
            // Called directly with placeholder arguments so the preview reflects the grid's
            // current cell after loading.
            dataGridView_Script_CurrentCellChanged(new object(), new EventArgs());  //手动刷新一次，初始化
            //获取所有需要执行的db名称列表
            comboBox_ScriptDBFilter.Items.Clear();
            // The first entry is an empty string; after it, each distinct DBName is added in grid
            // order, so rows Account, Game, Account give the items "", Account, Game.
            comboBox_ScriptDBFilter.Text = "";
            comboBox_ScriptDBFilter.Items.Add("");
            bool existsFlag;
            foreach (DataGridViewRow row in dataGridView_Script.Rows)
            {
                existsFlag = false;
                foreach (String s in comboBox_ScriptDBFilter.Items)
                {
                    if (s == (String)row.Cells["DBName"].Value)
                    {
                        existsFlag = true;
                        break;
                    }
                }
                if (!existsFlag)
                    comboBox_ScriptDBFilter.Items.Add((String)row.Cells["DBName"].Value);
            }
            // File.Delete does not throw when the file is absent, so this call also completes when
            // no package was decoded.
            File.Delete(filePath + @"\~temp.xml");
        }
        /// <summary>
        /// 加载数据库中各db的版本号
        /// </summary>
        private void InitializeDatabaseVer()
        {
            // The rows are cleared before the connection check, so the grid is emptied even when
            // disconnected.
            dataGridView_dbVer.Rows.Clear();
            if (Connect == null || Connect.State != ConnectionState.Open) return;
            try
            {
                // Unlike InitializeExistDB, msdb is included here; only master, tempdb, model and
                // snapshots are excluded.
                command = new SqlCommand("select name from sys.databases where name not in ('master','tempdb','model') and source_database_id is null ", Connect);
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    string dbName = (string)reader["name"];
                    // Rows.Add(1) appends one empty row, and the database name is then written
                    // into that last row.
                    dataGridView_dbVer.Rows.Add(1);
                    dataGridView_dbVer.Rows[dataGridView_dbVer.RowCount - 1].Cells["DatabaseName"].Value = dbName;
                }
            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                reader.Close();
            }

            foreach (DataGridViewRow row in dataGridView_dbVer.Rows)
            {
                try
                {
                    string dbName = (string)row.Cells["DatabaseName"].Value;
                    string ver = "";
                    string historys = "";
                    // Switching into a database that cannot be opened throws; the error is logged
                    // and that row keeps empty Version and History cells.
                    Connect.ChangeDatabase(dbName);
                    // Types are read in user_type_id order, so the last name read becomes Version;
                    // for example, Ver:1.0 followed by Ver:1.1 gives Version "Ver:1.1" and History
                    // "Ver:1.0; Ver:1.1; ".
                    command = new SqlCommand(@"select Name from sys.types where is_user_defined = 1 and Name like 'Ver:%' order by user_type_id", Connect);
                    reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        ver = (string)reader["Name"];
                        historys += (string)reader["Name"] + "; ";
                    }
                    row.Cells["Version"].Value = ver;
                    row.Cells["History"].Value = historys;
                }
                catch (Exception ex)
                {
                    SetLog(ex.Message.ToString());
                    MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                finally
                {
                    reader.Close();
                }
            }

            foreach (DataGridViewRow row in dataGridView_dbVer.Rows)
            {
                try
                {
                    string dbName = (string)row.Cells["DatabaseName"].Value;
                    string ver = (string)row.Cells["Version"].Value;
                    string verTime = "";
                    Connect.ChangeDatabase(dbName);
                    // Looks up the CreateDate extended property on the dbo type whose name equals
                    // the row's Version, cast to nvarchar(60); when there is no such property or
                    // type, ExecuteScalar returns null and ExecuteDate is left null.
                    command = new SqlCommand(@"SELECT
CAST(p.value AS nvarchar(60)) AS [Value]
FROM
sys.types AS st
INNER JOIN sys.schemas AS sst ON sst.schema_id = st.schema_id
INNER JOIN sys.extended_properties AS p ON p.major_id=st.user_type_id AND p.minor_id=0 AND p.class=6
WHERE
(p.name=N'CreateDate')and((st.schema_id!=4 and st.system_type_id!=240 and st.user_type_id != st.system_type_id)and(st.name=@Ver and sst.name=N'dbo'))
", Connect);
                    // Prepare requires an explicit size for variable-length parameters, hence the
                    // 128 given for the NVarChar.
                    command.Parameters.Add("@Ver", System.Data.SqlDbType.NVarChar, 128);
                    command.Parameters["@Ver"].Value = ver;
                    // An empty Version string matches no type name, so databases without Ver:
                    // types get no date.
                    command.Prepare();
                    verTime = (String)command.ExecuteScalar();
                    row.Cells["ExecuteDate"].Value = verTime;
                }
                catch (Exception ex)
                {
                    SetLog(ex.Message.ToString());
                    MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                finally
                {
                }
            }

        }
        #endregion
    }
}
