using System.Drawing;
using System.Windows.Forms;

namespace DatabaseConfigTool
{
    partial class DatabaseSet
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.openDatabaseToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.toolToolStripMenuItem = new ToolStripMenuItem();
            this.clearLogToolStripMenuItem = new ToolStripMenuItem();
            this.statusStrip1 = new StatusStrip();
            this.DisconnectStatus = new ToolStripStatusLabel();
            this.ConnectStatus = new ToolStripStatusLabel();
            this.InvalidDataStatus = new ToolStripStatusLabel();
            this.AddSuccessedStatus = new ToolStripStatusLabel();
            this.DuplicateServerNameStatus = new ToolStripStatusLabel();
            this.DuplicateServerSetID = new ToolStripStatusLabel();
            this.DelSuccessedStatus = new ToolStripStatusLabel();
            this.ModifySuccessedStatus = new ToolStripStatusLabel();
            this.InvalidFolderStatus = new ToolStripStatusLabel();
            this.ExecuteSuccessedStatus = new ToolStripStatusLabel();
            this.timer1 = new Timer(this.components);
            this.imageList1 = new ImageList(this.components);
            this.imageList2 = new ImageList(this.components);
            this.M_refreshDBList = new ContextMenuStrip(this.components);
            this.refreshToolStripMenuItem = new ToolStripMenuItem();
            this.tabControl1 = new TabControl();
            this.tab_create = new TabPage();
            this.tab_Script = new TabPage();
            this.tab_GSDB = new TabPage();
            this.tab_GameServer = new TabPage();
            this.tab_View = new TabPage();
            this.tab_License = new TabPage();
            this.tab_tableInfo = new TabPage();
            this.tab_Merge = new TabPage();
            this.tab_log = new TabPage();
            this.splitContainer2 = new SplitContainer();
            this.groupBox7 = new GroupBox();
            this.dbPath = new TreeView();
            this.groupBox9 = new GroupBox();
            this.listView_AllDB = new ListView();
            this.groupBox8 = new GroupBox();
            this.label20 = new Label();
            this.t_path = new TextBox();
            this.b_pathRefresh = new Button();
            this.c_CreateAccount = new CheckBox();
            this.c_CreateGame = new CheckBox();
            this.label21 = new Label();
            this.numericGameBegin = new NumericUpDown();
            this.label22 = new Label();
            this.numericGameEnd = new NumericUpDown();
            this.c_CreateShop = new CheckBox();
            this.c_CreateStatistics = new CheckBox();
            this.c_CreateRenbezo = new CheckBox();
            this.c_CreateRenbezoAnalysis = new CheckBox();
            this.c_CreateLimit = new CheckBox();
            this.b_createDB = new Button();
            this.b_Autodeploy = new Button();
            this.progressCreate = new ProgressBar();
            this.splitContainer4 = new SplitContainer();
            this.splitContainer5 = new SplitContainer();
            this.groupBox13 = new GroupBox();
            this.dataGridView_Script = new DataGridView();
            this.groupBox14 = new GroupBox();
            this.label27 = new Label();
            this.comboBox_ScriptDBFilter = new ComboBox();
            this.b_scriptRefresh = new Button();
            this.b_Execute = new Button();
            this.b_ExecuteAll = new Button();
            this.t_script_preview = new TextBox();
            this.groupBox11 = new GroupBox();
            this.dataGridView_dbVer = new DataGridView();
            this.DatabaseName = new DataGridViewTextBoxColumn();
            this.Version = new DataGridViewTextBoxColumn();
            this.ExecuteDate = new DataGridViewTextBoxColumn();
            this.History = new DataGridViewTextBoxColumn();
            this.tabControl2 = new TabControl();
            this.tab_Account = new TabPage();
            this.tab_Game = new TabPage();
            this.dataGridView_Account = new DataGridView();
            this.groupBox4 = new GroupBox();
            this.label16 = new Label();
            this.m_AccountNo = new MaskedTextBox();
            this.c_AccountAutoNumeric = new CheckBox();
            this.label18 = new Label();
            this.t_AccountSeed = new TextBox();
            this.b_AccountCommit = new Button();
            this.b_AccountRefresh = new Button();
            this.label26 = new Label();
            this.l_PublicStatus = new Label();
            this.l_publicDBOK = new Label();
            this.l_publicDBInvalid = new Label();
            this.dataGridView_Game = new DataGridView();
            this.groupBox5 = new GroupBox();
            this.Gamelist = new ListBox();
            this.label17 = new Label();
            this.m_GameNo = new MaskedTextBox();
            this.c_GameAutoNumeric = new CheckBox();
            this.label19 = new Label();
            this.t_GameSeed = new TextBox();
            this.b_GameCommit = new Button();
            this.b_GameRefresh = new Button();
            this.label25 = new Label();
            this.l_GameStatus = new Label();
            this.l_gameDBOK = new Label();
            this.l_gameDBInvalid = new Label();
            this.splitContainer1 = new SplitContainer();
            this.groupBox1 = new GroupBox();
            this.treeView1 = new TreeView();
            this.dataGridView1 = new DataGridView();
            this.groupBox2 = new GroupBox();
            this.groupBox3 = new GroupBox();
            this.b_new = new Button();
            this.b_add = new Button();
            this.b_Modify = new Button();
            this.b_del = new Button();
            this.b_refreshServerList = new Button();
            this.label15 = new Label();
            this.t_ServerName = new TextBox();
            this.label11 = new Label();
            this.t_SetID = new TextBox();
            this.label13 = new Label();
            this.label1 = new Label();
            this.t_MaxUser = new TextBox();
            this.label14 = new Label();
            this.c_mirror = new CheckBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.label36 = new Label();
            this.label37 = new Label();
            this.label38 = new Label();
            this.label39 = new Label();
            this.label2 = new Label();
            this.t_CenterIP = new TextBox();
            this.t_CenterIPO = new TextBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.t_LoginIP = new TextBox();
            this.t_LoginIPO = new TextBox();
            this.label8 = new Label();
            this.label5 = new Label();
            this.t_GameIP = new TextBox();
            this.t_GameIPO = new TextBox();
            this.label9 = new Label();
            this.label6 = new Label();
            this.t_VillageIP = new TextBox();
            this.t_VillageIPO = new TextBox();
            this.label10 = new Label();
            this.label7 = new Label();
            this.t_ChatIP = new TextBox();
            this.t_ChatIPO = new TextBox();
            this.label12 = new Label();
            this.label32 = new Label();
            this.t_AgentIP = new TextBox();
            this.t_AgentIPO = new TextBox();
            this.label33 = new Label();
            this.label34 = new Label();
            this.t_VerifyIP = new TextBox();
            this.t_VerifyIPO = new TextBox();
            this.label35 = new Label();
            this.groupBox6 = new GroupBox();
            this.GameCheckList = new ListBox();
            this.b_Refresh = new Button();
            this.b_selectAll = new Button();
            this.b_Rebuild = new Button();
            this.b_RefreshView = new Button();
            this.splitContainer3 = new SplitContainer();
            this.groupBox10 = new GroupBox();
            this.label24 = new Label();
            this.t_LicenseIP1 = new TextBox();
            this.label23 = new Label();
            this.t_LicensePort1 = new TextBox();
            this.label30 = new Label();
            this.t_LicenseIP2 = new TextBox();
            this.label31 = new Label();
            this.t_LicensePort2 = new TextBox();
            this.b_ModifyLicense = new Button();
            this.groupBox12 = new GroupBox();
            this.dataGridView_License = new DataGridView();
            this.splitContainer6 = new SplitContainer();
            this.groupBox15 = new GroupBox();
            this.listView_DBList = new ListView();
            this.groupBox16 = new GroupBox();
            this.dataGridView_tableInfo = new DataGridView();
            this.dataGridView_Merge = new DataGridView();
            this.SourceTable = new DataGridViewTextBoxColumn();
            this.DestinationTable = new DataGridViewTextBoxColumn();
            this.CheckColumn = new DataGridViewTextBoxColumn();
            this.SourceRows = new DataGridViewTextBoxColumn();
            this.DestinationRows = new DataGridViewTextBoxColumn();
            this.CompletedRows = new DataGridViewTextBoxColumn();
            this.ErrMessage = new DataGridViewTextBoxColumn();
            this.groupBox17 = new GroupBox();
            this.label28 = new Label();
            this.comboBox_fromDB = new ComboBox();
            this.label29 = new Label();
            this.comboBox_toDB = new ComboBox();
            this.c_Multithreading = new CheckBox();
            this.c_TabLock = new CheckBox();
            this.b_MergeStart = new Button();
            this.b_MergeStop = new Button();
            this.t_log = new TextBox();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tab_create.SuspendLayout();
            this.tab_Script.SuspendLayout();
            this.tab_GSDB.SuspendLayout();
            this.tab_GameServer.SuspendLayout();
            this.tab_View.SuspendLayout();
            this.tab_License.SuspendLayout();
            this.tab_tableInfo.SuspendLayout();
            this.tab_Merge.SuspendLayout();
            this.tab_log.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.splitContainer4.SuspendLayout();
            this.splitContainer5.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tab_Account.SuspendLayout();
            this.tab_Game.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.splitContainer6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Script)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_dbVer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Account)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Game)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_License)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_tableInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Merge)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.openToolStripMenuItem, this.toolToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(1000, 24);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.openDatabaseToolStripMenuItem, this.exitToolStripMenuItem});
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Text = "&File";
            // 
            // openDatabaseToolStripMenuItem
            // 
            this.openDatabaseToolStripMenuItem.Name = "openDatabaseToolStripMenuItem";
            this.openDatabaseToolStripMenuItem.Text = "&Open Database";
            this.openDatabaseToolStripMenuItem.Click += new System.EventHandler(this.openDatabaseToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolToolStripMenuItem
            // 
            this.toolToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.clearLogToolStripMenuItem});
            this.toolToolStripMenuItem.Name = "toolToolStripMenuItem";
            this.toolToolStripMenuItem.Text = "&Tool";
            // 
            // clearLogToolStripMenuItem
            // 
            this.clearLogToolStripMenuItem.Name = "clearLogToolStripMenuItem";
            this.clearLogToolStripMenuItem.Text = "&Clear log";
            this.clearLogToolStripMenuItem.Click += new System.EventHandler(this.clearLogToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
                this.DisconnectStatus, this.ConnectStatus, this.InvalidDataStatus, this.AddSuccessedStatus,
                this.DuplicateServerNameStatus, this.DuplicateServerSetID, this.DelSuccessedStatus, this.ModifySuccessedStatus,
                this.InvalidFolderStatus, this.ExecuteSuccessedStatus});
            this.statusStrip1.Location = new Point(0, 678);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(1000, 22);
            // 
            // DisconnectStatus
            // 
            this.DisconnectStatus.Name = "DisconnectStatus";
            this.DisconnectStatus.Text = "Disconnected";
            this.DisconnectStatus.VisibleChanged += new System.EventHandler(this.Public_ToolStripStatusLabelVisibleChanged);
            // 
            // ConnectStatus
            // 
            this.ConnectStatus.Name = "ConnectStatus";
            this.ConnectStatus.Text = "Connected";
            this.ConnectStatus.Visible = false;
            this.ConnectStatus.VisibleChanged += new System.EventHandler(this.Public_ToolStripStatusLabelVisibleChanged);
            // 
            // InvalidDataStatus
            // 
            this.InvalidDataStatus.Name = "InvalidDataStatus";
            this.InvalidDataStatus.Text = "Invalid data";
            this.InvalidDataStatus.Visible = false;
            this.InvalidDataStatus.VisibleChanged += new System.EventHandler(this.Public_ToolStripStatusLabelVisibleChanged);
            // 
            // AddSuccessedStatus
            // 
            this.AddSuccessedStatus.Name = "AddSuccessedStatus";
            this.AddSuccessedStatus.Text = "Server set added.";
            this.AddSuccessedStatus.Visible = false;
            this.AddSuccessedStatus.VisibleChanged += new System.EventHandler(this.Public_ToolStripStatusLabelVisibleChanged);
            // 
            // DuplicateServerNameStatus
            // 
            this.DuplicateServerNameStatus.Name = "DuplicateServerNameStatus";
            this.DuplicateServerNameStatus.Text = "The server name is in use.";
            this.DuplicateServerNameStatus.Visible = false;
            this.DuplicateServerNameStatus.VisibleChanged += new System.EventHandler(this.Public_ToolStripStatusLabelVisibleChanged);
            // 
            // DuplicateServerSetID
            // 
            this.DuplicateServerSetID.Name = "DuplicateServerSetID";
            this.DuplicateServerSetID.Text = "The set ID is in use.";
            this.DuplicateServerSetID.Visible = false;
            this.DuplicateServerSetID.VisibleChanged += new System.EventHandler(this.Public_ToolStripStatusLabelVisibleChanged);
            // 
            // DelSuccessedStatus
            // 
            this.DelSuccessedStatus.Name = "DelSuccessedStatus";
            this.DelSuccessedStatus.Text = "Server set deleted.";
            this.DelSuccessedStatus.Visible = false;
            this.DelSuccessedStatus.VisibleChanged += new System.EventHandler(this.Public_ToolStripStatusLabelVisibleChanged);
            // 
            // ModifySuccessedStatus
            // 
            this.ModifySuccessedStatus.Name = "ModifySuccessedStatus";
            this.ModifySuccessedStatus.Text = "Server set modified.";
            this.ModifySuccessedStatus.Visible = false;
            this.ModifySuccessedStatus.VisibleChanged += new System.EventHandler(this.Public_ToolStripStatusLabelVisibleChanged);
            // 
            // InvalidFolderStatus
            // 
            this.InvalidFolderStatus.Name = "InvalidFolderStatus";
            this.InvalidFolderStatus.Text = "The folder does not exist.";
            this.InvalidFolderStatus.Visible = false;
            this.InvalidFolderStatus.VisibleChanged += new System.EventHandler(this.Public_ToolStripStatusLabelVisibleChanged);
            // 
            // ExecuteSuccessedStatus
            // 
            this.ExecuteSuccessedStatus.Name = "ExecuteSuccessedStatus";
            this.ExecuteSuccessedStatus.Text = "Script executed.";
            this.ExecuteSuccessedStatus.Visible = false;
            this.ExecuteSuccessedStatus.VisibleChanged += new System.EventHandler(this.Public_ToolStripStatusLabelVisibleChanged);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // imageList1
            // 
            this.imageList1.Images.Add(new Bitmap(16, 16));
            // 
            // imageList2
            // 
            this.imageList2.Images.Add(new Bitmap(16, 16));
            // 
            // M_refreshDBList
            // 
            this.M_refreshDBList.Items.AddRange(new ToolStripItem[] {
                this.refreshToolStripMenuItem});
            this.M_refreshDBList.Name = "M_refreshDBList";
            this.M_refreshDBList.Size = new Size(114, 26);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.Text = "&Refresh";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.AddRange(new Control[] {
                this.tab_create, this.tab_Script, this.tab_GSDB, this.tab_GameServer, this.tab_View, this.tab_License,
                this.tab_tableInfo, this.tab_Merge, this.tab_log});
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.TabIndex = 2;
            // 
            // tab_create
            // 
            this.tab_create.Controls.AddRange(new Control[] {
                this.splitContainer2});
            this.tab_create.Name = "tab_create";
            this.tab_create.TabIndex = 0;
            this.tab_create.Text = "Create";
            this.tab_create.UseVisualStyleBackColor = true;
            // 
            // tab_Script
            // 
            this.tab_Script.Controls.AddRange(new Control[] {
                this.splitContainer4});
            this.tab_Script.Name = "tab_Script";
            this.tab_Script.TabIndex = 1;
            this.tab_Script.Text = "Script";
            this.tab_Script.UseVisualStyleBackColor = true;
            // 
            // tab_GSDB
            // 
            this.tab_GSDB.Controls.AddRange(new Control[] {
                this.tabControl2});
            this.tab_GSDB.Name = "tab_GSDB";
            this.tab_GSDB.TabIndex = 2;
            this.tab_GSDB.Text = "GSDB";
            this.tab_GSDB.UseVisualStyleBackColor = true;
            // 
            // tab_GameServer
            // 
            this.tab_GameServer.Controls.AddRange(new Control[] {
                this.splitContainer1});
            this.tab_GameServer.Name = "tab_GameServer";
            this.tab_GameServer.TabIndex = 3;
            this.tab_GameServer.Text = "Game Server";
            this.tab_GameServer.UseVisualStyleBackColor = true;
            // 
            // tab_View
            // 
            this.tab_View.Controls.AddRange(new Control[] {
                this.groupBox6});
            this.tab_View.Name = "tab_View";
            this.tab_View.TabIndex = 4;
            this.tab_View.Text = "View";
            this.tab_View.UseVisualStyleBackColor = true;
            // 
            // tab_License
            // 
            this.tab_License.Controls.AddRange(new Control[] {
                this.splitContainer3});
            this.tab_License.Name = "tab_License";
            this.tab_License.TabIndex = 5;
            this.tab_License.Text = "License";
            this.tab_License.UseVisualStyleBackColor = true;
            // 
            // tab_tableInfo
            // 
            this.tab_tableInfo.Controls.AddRange(new Control[] {
                this.splitContainer6});
            this.tab_tableInfo.Name = "tab_tableInfo";
            this.tab_tableInfo.TabIndex = 6;
            this.tab_tableInfo.Text = "Table info";
            this.tab_tableInfo.UseVisualStyleBackColor = true;
            // 
            // tab_Merge
            // 
            this.tab_Merge.Controls.AddRange(new Control[] {
                this.dataGridView_Merge, this.groupBox17});
            this.tab_Merge.Name = "tab_Merge";
            this.tab_Merge.TabIndex = 7;
            this.tab_Merge.Text = "Merge";
            this.tab_Merge.UseVisualStyleBackColor = true;
            // 
            // tab_log
            // 
            this.tab_log.Controls.AddRange(new Control[] {
                this.t_log});
            this.tab_log.Name = "tab_log";
            this.tab_log.TabIndex = 8;
            this.tab_log.Text = "Log";
            this.tab_log.UseVisualStyleBackColor = true;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Panel1.Controls.AddRange(new Control[] {
                this.groupBox7});
            this.splitContainer2.Panel2.Controls.AddRange(new Control[] {
                this.groupBox9, this.groupBox8});
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Size = new Size(992, 628);
            this.splitContainer2.SplitterDistance = 320;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.AddRange(new Control[] {
                this.dbPath});
            this.groupBox7.Dock = DockStyle.Fill;
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Text = "Folders on the server";
            // 
            // dbPath
            // 
            this.dbPath.Dock = DockStyle.Fill;
            this.dbPath.HideSelection = false;
            this.dbPath.ImageIndex = 0;
            this.dbPath.Name = "dbPath";
            this.dbPath.SelectedImageIndex = 0;
            this.dbPath.TabIndex = 0;
            this.dbPath.ImageList = this.imageList1;
            this.dbPath.BeforeExpand += new TreeViewCancelEventHandler(this.dbPath_BeforeExpand);
            this.dbPath.AfterSelect += new TreeViewEventHandler(this.dbPath_AfterSelect);
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.AddRange(new Control[] {
                this.listView_AllDB});
            this.groupBox9.Dock = DockStyle.Fill;
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Text = "Databases on the server";
            // 
            // listView_AllDB
            // 
            this.listView_AllDB.Dock = DockStyle.Fill;
            this.listView_AllDB.Name = "listView_AllDB";
            this.listView_AllDB.TabIndex = 0;
            this.listView_AllDB.View = View.List;
            this.listView_AllDB.SmallImageList = this.imageList2;
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.AddRange(new Control[] {
                this.label20, this.t_path, this.b_pathRefresh, this.c_CreateAccount, this.c_CreateGame, this.label21,
                this.numericGameBegin, this.label22, this.numericGameEnd, this.c_CreateShop, this.c_CreateStatistics,
                this.c_CreateRenbezo, this.c_CreateRenbezoAnalysis, this.c_CreateLimit, this.b_createDB, this.b_Autodeploy,
                this.progressCreate});
            this.groupBox8.Dock = DockStyle.Top;
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new Size(660, 240);
            this.groupBox8.Text = "Create databases";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new Point(12, 27);
            this.label20.Name = "label20";
            this.label20.Text = "Folder:";
            // 
            // t_path
            // 
            this.t_path.Location = new Point(65, 24);
            this.t_path.Name = "t_path";
            this.t_path.Size = new Size(420, 20);
            this.t_path.TabIndex = 1;
            // 
            // b_pathRefresh
            // 
            this.b_pathRefresh.Location = new Point(495, 22);
            this.b_pathRefresh.Name = "b_pathRefresh";
            this.b_pathRefresh.Size = new Size(90, 25);
            this.b_pathRefresh.TabIndex = 2;
            this.b_pathRefresh.Text = "Refresh";
            this.b_pathRefresh.Click += new System.EventHandler(this.b_pathRefresh_Click);
            // 
            // c_CreateAccount
            // 
            this.c_CreateAccount.AutoSize = true;
            this.c_CreateAccount.Checked = true;
            this.c_CreateAccount.Location = new Point(15, 60);
            this.c_CreateAccount.Name = "c_CreateAccount";
            this.c_CreateAccount.TabIndex = 3;
            this.c_CreateAccount.Text = "Account";
            // 
            // c_CreateGame
            // 
            this.c_CreateGame.AutoSize = true;
            this.c_CreateGame.Checked = true;
            this.c_CreateGame.Location = new Point(15, 88);
            this.c_CreateGame.Name = "c_CreateGame";
            this.c_CreateGame.TabIndex = 4;
            this.c_CreateGame.Text = "Game";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new Point(100, 90);
            this.label21.Name = "label21";
            this.label21.Text = "from";
            // 
            // numericGameBegin
            // 
            this.numericGameBegin.Location = new Point(140, 87);
            this.numericGameBegin.Maximum = new decimal(new int[] { 99, 0, 0, 0});
            this.numericGameBegin.Minimum = new decimal(new int[] { 1, 0, 0, 0});
            this.numericGameBegin.Name = "numericGameBegin";
            this.numericGameBegin.Size = new Size(50, 20);
            this.numericGameBegin.TabIndex = 6;
            this.numericGameBegin.Value = new decimal(new int[] { 1, 0, 0, 0});
            this.numericGameBegin.ValueChanged += new System.EventHandler(this.numericGameBegin_ValueChanged);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new Point(200, 90);
            this.label22.Name = "label22";
            this.label22.Text = "to";
            // 
            // numericGameEnd
            // 
            this.numericGameEnd.Location = new Point(225, 87);
            this.numericGameEnd.Maximum = new decimal(new int[] { 99, 0, 0, 0});
            this.numericGameEnd.Minimum = new decimal(new int[] { 1, 0, 0, 0});
            this.numericGameEnd.Name = "numericGameEnd";
            this.numericGameEnd.Size = new Size(50, 20);
            this.numericGameEnd.TabIndex = 8;
            this.numericGameEnd.Value = new decimal(new int[] { 1, 0, 0, 0});
            this.numericGameEnd.ValueChanged += new System.EventHandler(this.numericGameEnd_ValueChanged);
            // 
            // c_CreateShop
            // 
            this.c_CreateShop.AutoSize = true;
            this.c_CreateShop.Checked = true;
            this.c_CreateShop.Location = new Point(15, 116);
            this.c_CreateShop.Name = "c_CreateShop";
            this.c_CreateShop.TabIndex = 9;
            this.c_CreateShop.Text = "Shop";
            // 
            // c_CreateStatistics
            // 
            this.c_CreateStatistics.AutoSize = true;
            this.c_CreateStatistics.Checked = true;
            this.c_CreateStatistics.Location = new Point(15, 144);
            this.c_CreateStatistics.Name = "c_CreateStatistics";
            this.c_CreateStatistics.TabIndex = 10;
            this.c_CreateStatistics.Text = "Statistics";
            // 
            // c_CreateRenbezo
            // 
            this.c_CreateRenbezo.AutoSize = true;
            this.c_CreateRenbezo.Checked = true;
            this.c_CreateRenbezo.Location = new Point(320, 60);
            this.c_CreateRenbezo.Name = "c_CreateRenbezo";
            this.c_CreateRenbezo.TabIndex = 11;
            this.c_CreateRenbezo.Text = "renbezo";
            // 
            // c_CreateRenbezoAnalysis
            // 
            this.c_CreateRenbezoAnalysis.AutoSize = true;
            this.c_CreateRenbezoAnalysis.Checked = true;
            this.c_CreateRenbezoAnalysis.Location = new Point(320, 88);
            this.c_CreateRenbezoAnalysis.Name = "c_CreateRenbezoAnalysis";
            this.c_CreateRenbezoAnalysis.TabIndex = 12;
            this.c_CreateRenbezoAnalysis.Text = "renbezo_Analysis";
            // 
            // c_CreateLimit
            // 
            this.c_CreateLimit.AutoSize = true;
            this.c_CreateLimit.Checked = true;
            this.c_CreateLimit.Location = new Point(320, 116);
            this.c_CreateLimit.Name = "c_CreateLimit";
            this.c_CreateLimit.TabIndex = 13;
            this.c_CreateLimit.Text = "Limit";
            // 
            // b_createDB
            // 
            this.b_createDB.Location = new Point(15, 176);
            this.b_createDB.Name = "b_createDB";
            this.b_createDB.Size = new Size(120, 28);
            this.b_createDB.TabIndex = 14;
            this.b_createDB.Text = "Create";
            this.b_createDB.Click += new System.EventHandler(this.b_createDB_Click);
            // 
            // b_Autodeploy
            // 
            this.b_Autodeploy.Location = new Point(145, 176);
            this.b_Autodeploy.Name = "b_Autodeploy";
            this.b_Autodeploy.Size = new Size(120, 28);
            this.b_Autodeploy.TabIndex = 15;
            this.b_Autodeploy.Text = "Auto deploy";
            this.b_Autodeploy.Click += new System.EventHandler(this.b_Autodeploy_Click);
            // 
            // progressCreate
            // 
            this.progressCreate.Location = new Point(15, 212);
            this.progressCreate.Name = "progressCreate";
            this.progressCreate.Size = new Size(570, 18);
            this.progressCreate.Step = 1;
            this.progressCreate.TabIndex = 16;
            this.progressCreate.Visible = false;
            // 
            // splitContainer4
            // 
            this.splitContainer4.Panel1.Controls.AddRange(new Control[] {
                this.splitContainer5});
            this.splitContainer4.Panel2.Controls.AddRange(new Control[] {
                this.groupBox11});
            this.splitContainer4.Dock = DockStyle.Fill;
            this.splitContainer4.Name = "splitContainer4";
            this.splitContainer4.Orientation = Orientation.Horizontal;
            this.splitContainer4.Size = new Size(992, 628);
            this.splitContainer4.SplitterDistance = 330;
            // 
            // splitContainer5
            // 
            this.splitContainer5.Panel1.Controls.AddRange(new Control[] {
                this.groupBox13, this.groupBox14});
            this.splitContainer5.Panel2.Controls.AddRange(new Control[] {
                this.t_script_preview});
            this.splitContainer5.Dock = DockStyle.Fill;
            this.splitContainer5.Name = "splitContainer5";
            this.splitContainer5.Size = new Size(992, 330);
            this.splitContainer5.SplitterDistance = 620;
            // 
            // groupBox13
            // 
            this.groupBox13.Controls.AddRange(new Control[] {
                this.dataGridView_Script});
            this.groupBox13.Dock = DockStyle.Fill;
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Text = "Scripts (bls)";
            // 
            // dataGridView_Script
            // 
            this.dataGridView_Script.AllowUserToAddRows = false;
            this.dataGridView_Script.AllowUserToDeleteRows = false;
            this.dataGridView_Script.Dock = DockStyle.Fill;
            this.dataGridView_Script.MultiSelect = false;
            this.dataGridView_Script.Name = "dataGridView_Script";
            this.dataGridView_Script.ReadOnly = true;
            this.dataGridView_Script.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_Script.TabIndex = 0;
            this.dataGridView_Script.CurrentCellChanged += new System.EventHandler(this.dataGridView_Script_CurrentCellChanged);
            this.dataGridView_Script.VisibleChanged += new System.EventHandler(this.dataGridView_Script_VisibleChanged);
            // 
            // groupBox14
            // 
            this.groupBox14.Controls.AddRange(new Control[] {
                this.label27, this.comboBox_ScriptDBFilter, this.b_scriptRefresh, this.b_Execute, this.b_ExecuteAll});
            this.groupBox14.Dock = DockStyle.Top;
            this.groupBox14.Name = "groupBox14";
            this.groupBox14.Size = new Size(620, 52);
            this.groupBox14.Text = "Execute";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new Point(8, 25);
            this.label27.Name = "label27";
            this.label27.Text = "Database:";
            // 
            // comboBox_ScriptDBFilter
            // 
            this.comboBox_ScriptDBFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_ScriptDBFilter.Location = new Point(75, 21);
            this.comboBox_ScriptDBFilter.Name = "comboBox_ScriptDBFilter";
            this.comboBox_ScriptDBFilter.Size = new Size(140, 21);
            this.comboBox_ScriptDBFilter.TabIndex = 1;
            this.comboBox_ScriptDBFilter.SelectedIndexChanged += new System.EventHandler(this.comboBox_ScriptDBFilter_SelectedIndexChanged);
            // 
            // b_scriptRefresh
            // 
            this.b_scriptRefresh.Location = new Point(225, 19);
            this.b_scriptRefresh.Name = "b_scriptRefresh";
            this.b_scriptRefresh.Size = new Size(80, 25);
            this.b_scriptRefresh.TabIndex = 2;
            this.b_scriptRefresh.Text = "Refresh";
            this.b_scriptRefresh.Click += new System.EventHandler(this.b_scriptRefresh_Click);
            // 
            // b_Execute
            // 
            this.b_Execute.Location = new Point(310, 19);
            this.b_Execute.Name = "b_Execute";
            this.b_Execute.Size = new Size(80, 25);
            this.b_Execute.TabIndex = 3;
            this.b_Execute.Text = "Execute";
            this.b_Execute.Click += new System.EventHandler(this.b_Execute_Click);
            // 
            // b_ExecuteAll
            // 
            this.b_ExecuteAll.Location = new Point(395, 19);
            this.b_ExecuteAll.Name = "b_ExecuteAll";
            this.b_ExecuteAll.Size = new Size(90, 25);
            this.b_ExecuteAll.TabIndex = 4;
            this.b_ExecuteAll.Text = "Execute all";
            this.b_ExecuteAll.Click += new System.EventHandler(this.b_ExecuteAll_Click);
            // 
            // t_script_preview
            // 
            this.t_script_preview.Multiline = true;
            this.t_script_preview.BackColor = SystemColors.Window;
            this.t_script_preview.Dock = DockStyle.Fill;
            this.t_script_preview.Name = "t_script_preview";
            this.t_script_preview.ReadOnly = true;
            this.t_script_preview.ScrollBars = ScrollBars.Both;
            this.t_script_preview.TabIndex = 0;
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.AddRange(new Control[] {
                this.dataGridView_dbVer});
            this.groupBox11.Dock = DockStyle.Fill;
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Text = "Database versions";
            // 
            // dataGridView_dbVer
            // 
            this.dataGridView_dbVer.Columns.AddRange(new DataGridViewColumn[] {
                this.DatabaseName, this.Version, this.ExecuteDate, this.History});
            this.dataGridView_dbVer.AllowUserToAddRows = false;
            this.dataGridView_dbVer.AllowUserToDeleteRows = false;
            this.dataGridView_dbVer.Dock = DockStyle.Fill;
            this.dataGridView_dbVer.Name = "dataGridView_dbVer";
            this.dataGridView_dbVer.ReadOnly = true;
            this.dataGridView_dbVer.TabIndex = 0;
            // 
            // DatabaseName
            // 
            this.DatabaseName.HeaderText = "Database";
            this.DatabaseName.Name = "DatabaseName";
            // 
            // Version
            // 
            this.Version.HeaderText = "Version";
            this.Version.Name = "Version";
            // 
            // ExecuteDate
            // 
            this.ExecuteDate.HeaderText = "Executed";
            this.ExecuteDate.Name = "ExecuteDate";
            // 
            // History
            // 
            this.History.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.History.HeaderText = "History";
            this.History.Name = "History";
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.AddRange(new Control[] {
                this.tab_Account, this.tab_Game});
            this.tabControl2.Dock = DockStyle.Fill;
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.TabIndex = 0;
            // 
            // tab_Account
            // 
            this.tab_Account.Controls.AddRange(new Control[] {
                this.dataGridView_Account, this.groupBox4});
            this.tab_Account.Name = "tab_Account";
            this.tab_Account.TabIndex = 0;
            this.tab_Account.Text = "Account";
            this.tab_Account.UseVisualStyleBackColor = true;
            // 
            // tab_Game
            // 
            this.tab_Game.Controls.AddRange(new Control[] {
                this.dataGridView_Game, this.groupBox5, this.Gamelist});
            this.tab_Game.Name = "tab_Game";
            this.tab_Game.TabIndex = 1;
            this.tab_Game.Text = "Game";
            this.tab_Game.UseVisualStyleBackColor = true;
            // 
            // dataGridView_Account
            // 
            this.dataGridView_Account.AllowUserToAddRows = false;
            this.dataGridView_Account.AllowUserToDeleteRows = false;
            this.dataGridView_Account.Dock = DockStyle.Fill;
            this.dataGridView_Account.Name = "dataGridView_Account";
            this.dataGridView_Account.ReadOnly = true;
            this.dataGridView_Account.TabIndex = 0;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.AddRange(new Control[] {
                this.label16, this.m_AccountNo, this.c_AccountAutoNumeric, this.label18, this.t_AccountSeed,
                this.b_AccountCommit, this.b_AccountRefresh, this.label26, this.l_PublicStatus, this.l_publicDBOK,
                this.l_publicDBInvalid});
            this.groupBox4.Dock = DockStyle.Top;
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(970, 100);
            this.groupBox4.Text = "Account numbering";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new Point(12, 27);
            this.label16.Name = "label16";
            this.label16.Text = "Group No:";
            // 
            // m_AccountNo
            // 
            this.m_AccountNo.Location = new Point(85, 24);
            this.m_AccountNo.Name = "m_AccountNo";
            this.m_AccountNo.Size = new Size(50, 20);
            this.m_AccountNo.TabIndex = 1;
            this.m_AccountNo.TextChanged += new System.EventHandler(this.m_AccountNo_TextChanged);
            // 
            // c_AccountAutoNumeric
            // 
            this.c_AccountAutoNumeric.AutoSize = true;
            this.c_AccountAutoNumeric.Checked = true;
            this.c_AccountAutoNumeric.Location = new Point(150, 26);
            this.c_AccountAutoNumeric.Name = "c_AccountAutoNumeric";
            this.c_AccountAutoNumeric.TabIndex = 2;
            this.c_AccountAutoNumeric.Text = "Seed from group";
            this.c_AccountAutoNumeric.CheckedChanged += new System.EventHandler(this.c_AccountAutoNumeric_CheckedChanged);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new Point(290, 27);
            this.label18.Name = "label18";
            this.label18.Text = "Seed:";
            // 
            // t_AccountSeed
            // 
            this.t_AccountSeed.Enabled = false;
            this.t_AccountSeed.Location = new Point(335, 24);
            this.t_AccountSeed.Name = "t_AccountSeed";
            this.t_AccountSeed.Size = new Size(170, 20);
            this.t_AccountSeed.TabIndex = 4;
            // 
            // b_AccountCommit
            // 
            this.b_AccountCommit.Location = new Point(520, 22);
            this.b_AccountCommit.Name = "b_AccountCommit";
            this.b_AccountCommit.Size = new Size(90, 25);
            this.b_AccountCommit.TabIndex = 5;
            this.b_AccountCommit.Text = "Commit";
            this.b_AccountCommit.Click += new System.EventHandler(this.b_AccountCommit_Click);
            // 
            // b_AccountRefresh
            // 
            this.b_AccountRefresh.Location = new Point(615, 22);
            this.b_AccountRefresh.Name = "b_AccountRefresh";
            this.b_AccountRefresh.Size = new Size(90, 25);
            this.b_AccountRefresh.TabIndex = 6;
            this.b_AccountRefresh.Text = "Refresh";
            this.b_AccountRefresh.Click += new System.EventHandler(this.b_AccountRefresh_Click);
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new Point(12, 62);
            this.label26.Name = "label26";
            this.label26.Text = "Status:";
            // 
            // l_PublicStatus
            // 
            this.l_PublicStatus.AutoSize = true;
            this.l_PublicStatus.Location = new Point(85, 62);
            this.l_PublicStatus.Name = "l_PublicStatus";
            this.l_PublicStatus.Text = "";
            // 
            // l_publicDBOK
            // 
            this.l_publicDBOK.AutoSize = true;
            this.l_publicDBOK.Location = new Point(300, 62);
            this.l_publicDBOK.Name = "l_publicDBOK";
            this.l_publicDBOK.Text = "Account, Shop and Statistics are ready.";
            this.l_publicDBOK.Visible = false;
            // 
            // l_publicDBInvalid
            // 
            this.l_publicDBInvalid.AutoSize = true;
            this.l_publicDBInvalid.Location = new Point(300, 62);
            this.l_publicDBInvalid.Name = "l_publicDBInvalid";
            this.l_publicDBInvalid.Text = "Account, Shop or Statistics lacks tables: execute the scripts first.";
            this.l_publicDBInvalid.Visible = false;
            // 
            // dataGridView_Game
            // 
            this.dataGridView_Game.AllowUserToAddRows = false;
            this.dataGridView_Game.AllowUserToDeleteRows = false;
            this.dataGridView_Game.Dock = DockStyle.Fill;
            this.dataGridView_Game.Name = "dataGridView_Game";
            this.dataGridView_Game.ReadOnly = true;
            this.dataGridView_Game.TabIndex = 0;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.AddRange(new Control[] {
                this.label17, this.m_GameNo, this.c_GameAutoNumeric, this.label19, this.t_GameSeed, this.b_GameCommit,
                this.b_GameRefresh, this.label25, this.l_GameStatus, this.l_gameDBOK, this.l_gameDBInvalid});
            this.groupBox5.Dock = DockStyle.Top;
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new Size(820, 100);
            this.groupBox5.Text = "Game numbering";
            // 
            // Gamelist
            // 
            this.Gamelist.Dock = DockStyle.Left;
            this.Gamelist.IntegralHeight = false;
            this.Gamelist.Name = "Gamelist";
            this.Gamelist.Size = new Size(150, 500);
            this.Gamelist.TabIndex = 2;
            this.Gamelist.ContextMenuStrip = this.M_refreshDBList;
            this.Gamelist.SelectedValueChanged += new System.EventHandler(this.Gamelist_SelectedValueChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new Point(12, 27);
            this.label17.Name = "label17";
            this.label17.Text = "Game No:";
            // 
            // m_GameNo
            // 
            this.m_GameNo.Location = new Point(85, 24);
            this.m_GameNo.Name = "m_GameNo";
            this.m_GameNo.Size = new Size(50, 20);
            this.m_GameNo.TabIndex = 1;
            this.m_GameNo.TextChanged += new System.EventHandler(this.m_GameNo_TextChanged);
            // 
            // c_GameAutoNumeric
            // 
            this.c_GameAutoNumeric.AutoSize = true;
            this.c_GameAutoNumeric.Checked = true;
            this.c_GameAutoNumeric.Location = new Point(150, 26);
            this.c_GameAutoNumeric.Name = "c_GameAutoNumeric";
            this.c_GameAutoNumeric.TabIndex = 2;
            this.c_GameAutoNumeric.Text = "Seed from number";
            this.c_GameAutoNumeric.CheckedChanged += new System.EventHandler(this.c_GameAutoNumeric_CheckedChanged);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new Point(290, 27);
            this.label19.Name = "label19";
            this.label19.Text = "Seed:";
            // 
            // t_GameSeed
            // 
            this.t_GameSeed.Enabled = false;
            this.t_GameSeed.Location = new Point(335, 24);
            this.t_GameSeed.Name = "t_GameSeed";
            this.t_GameSeed.Size = new Size(170, 20);
            this.t_GameSeed.TabIndex = 4;
            // 
            // b_GameCommit
            // 
            this.b_GameCommit.Location = new Point(520, 22);
            this.b_GameCommit.Name = "b_GameCommit";
            this.b_GameCommit.Size = new Size(90, 25);
            this.b_GameCommit.TabIndex = 5;
            this.b_GameCommit.Text = "Commit";
            this.b_GameCommit.Click += new System.EventHandler(this.b_GameCommit_Click);
            // 
            // b_GameRefresh
            // 
            this.b_GameRefresh.Location = new Point(615, 22);
            this.b_GameRefresh.Name = "b_GameRefresh";
            this.b_GameRefresh.Size = new Size(90, 25);
            this.b_GameRefresh.TabIndex = 6;
            this.b_GameRefresh.Text = "Refresh";
            this.b_GameRefresh.Click += new System.EventHandler(this.b_GameRefresh_Click);
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new Point(12, 62);
            this.label25.Name = "label25";
            this.label25.Text = "Status:";
            // 
            // l_GameStatus
            // 
            this.l_GameStatus.AutoSize = true;
            this.l_GameStatus.Location = new Point(85, 62);
            this.l_GameStatus.Name = "l_GameStatus";
            this.l_GameStatus.Text = "";
            // 
            // l_gameDBOK
            // 
            this.l_gameDBOK.AutoSize = true;
            this.l_gameDBOK.Location = new Point(300, 62);
            this.l_gameDBOK.Name = "l_gameDBOK";
            this.l_gameDBOK.Text = "The Game database is ready.";
            this.l_gameDBOK.Visible = false;
            // 
            // l_gameDBInvalid
            // 
            this.l_gameDBInvalid.AutoSize = true;
            this.l_gameDBInvalid.Location = new Point(300, 62);
            this.l_gameDBInvalid.Name = "l_gameDBInvalid";
            this.l_gameDBInvalid.Text = "The Game database lacks tables: execute the scripts first.";
            this.l_gameDBInvalid.Visible = false;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Panel1.Controls.AddRange(new Control[] {
                this.groupBox1});
            this.splitContainer1.Panel2.Controls.AddRange(new Control[] {
                this.dataGridView1, this.groupBox2});
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Size = new Size(992, 628);
            this.splitContainer1.SplitterDistance = 200;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.AddRange(new Control[] {
                this.treeView1});
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Text = "Server sets";
            // 
            // treeView1
            // 
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.HideSelection = false;
            this.treeView1.Name = "treeView1";
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.AddRange(new Control[] {
                this.groupBox3, this.label15, this.t_ServerName, this.label11, this.t_SetID, this.label13,
                this.label1, this.t_MaxUser, this.label14, this.c_mirror, this.tableLayoutPanel1});
            this.groupBox2.Dock = DockStyle.Bottom;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(780, 300);
            this.groupBox2.Text = "Server set";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.AddRange(new Control[] {
                this.b_new, this.b_add, this.b_Modify, this.b_del, this.b_refreshServerList});
            this.groupBox3.Dock = DockStyle.Right;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(115, 280);
            this.groupBox3.Text = "";
            // 
            // b_new
            // 
            this.b_new.Location = new Point(12, 20);
            this.b_new.Name = "b_new";
            this.b_new.Size = new Size(90, 28);
            this.b_new.TabIndex = 0;
            this.b_new.Text = "New";
            this.b_new.Click += new System.EventHandler(this.b_new_Click);
            // 
            // b_add
            // 
            this.b_add.Location = new Point(12, 54);
            this.b_add.Name = "b_add";
            this.b_add.Size = new Size(90, 28);
            this.b_add.TabIndex = 1;
            this.b_add.Text = "Add";
            this.b_add.Click += new System.EventHandler(this.b_add_Click);
            // 
            // b_Modify
            // 
            this.b_Modify.Location = new Point(12, 88);
            this.b_Modify.Name = "b_Modify";
            this.b_Modify.Size = new Size(90, 28);
            this.b_Modify.TabIndex = 2;
            this.b_Modify.Text = "Modify";
            this.b_Modify.Click += new System.EventHandler(this.b_Modify_Click);
            // 
            // b_del
            // 
            this.b_del.Location = new Point(12, 122);
            this.b_del.Name = "b_del";
            this.b_del.Size = new Size(90, 28);
            this.b_del.TabIndex = 3;
            this.b_del.Text = "Delete";
            this.b_del.Click += new System.EventHandler(this.b_del_Click);
            // 
            // b_refreshServerList
            // 
            this.b_refreshServerList.Location = new Point(12, 156);
            this.b_refreshServerList.Name = "b_refreshServerList";
            this.b_refreshServerList.Size = new Size(90, 28);
            this.b_refreshServerList.TabIndex = 4;
            this.b_refreshServerList.Text = "Refresh";
            this.b_refreshServerList.Click += new System.EventHandler(this.b_refreshServerList_Click);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new Point(10, 25);
            this.label15.Name = "label15";
            this.label15.Text = "Server name:";
            // 
            // t_ServerName
            // 
            this.t_ServerName.Location = new Point(95, 22);
            this.t_ServerName.Name = "t_ServerName";
            this.t_ServerName.Size = new Size(150, 20);
            this.t_ServerName.TabIndex = 2;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(265, 25);
            this.label11.Name = "label11";
            this.label11.Text = "Set ID:";
            // 
            // t_SetID
            // 
            this.t_SetID.Location = new Point(315, 22);
            this.t_SetID.Name = "t_SetID";
            this.t_SetID.Size = new Size(50, 20);
            this.t_SetID.TabIndex = 4;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(370, 25);
            this.label13.Name = "label13";
            this.label13.Text = "(1 - 255)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 51);
            this.label1.Name = "label1";
            this.label1.Text = "Max user:";
            // 
            // t_MaxUser
            // 
            this.t_MaxUser.Location = new Point(95, 48);
            this.t_MaxUser.Name = "t_MaxUser";
            this.t_MaxUser.Size = new Size(80, 20);
            this.t_MaxUser.TabIndex = 7;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new Point(180, 51);
            this.label14.Name = "label14";
            this.label14.Text = "per server";
            // 
            // c_mirror
            // 
            this.c_mirror.AutoSize = true;
            this.c_mirror.Checked = true;
            this.c_mirror.Location = new Point(265, 50);
            this.c_mirror.Name = "c_mirror";
            this.c_mirror.TabIndex = 9;
            this.c_mirror.Text = "Copy the Center IPs to the other servers";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Controls.Add(this.label36, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label37, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label38, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label39, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.t_CenterIP, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.t_CenterIPO, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.label4, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.t_LoginIP, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.t_LoginIPO, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.label8, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.label5, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.t_GameIP, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.t_GameIPO, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.label9, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.t_VillageIP, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.t_VillageIPO, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.label10, 3, 4);
            this.tableLayoutPanel1.Controls.Add(this.label7, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.t_ChatIP, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.t_ChatIPO, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.label12, 3, 5);
            this.tableLayoutPanel1.Controls.Add(this.label32, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.t_AgentIP, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.t_AgentIPO, 2, 6);
            this.tableLayoutPanel1.Controls.Add(this.label33, 3, 6);
            this.tableLayoutPanel1.Controls.Add(this.label34, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.t_VerifyIP, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.t_VerifyIPO, 2, 7);
            this.tableLayoutPanel1.Controls.Add(this.label35, 3, 7);
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.Location = new Point(10, 76);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.Size = new Size(560, 212);
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Name = "label36";
            this.label36.Text = "Server";
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Name = "label37";
            this.label37.Text = "IP";
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Name = "label38";
            this.label38.Text = "Out IP";
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.Name = "label39";
            this.label39.Text = "Ports";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Name = "label2";
            this.label2.Text = "Center";
            // 
            // t_CenterIP
            // 
            this.t_CenterIP.Name = "t_CenterIP";
            this.t_CenterIP.Size = new Size(160, 20);
            this.t_CenterIP.TabIndex = 5;
            this.t_CenterIP.TextChanged += new System.EventHandler(this.t_CenterIP_TextChanged);
            // 
            // t_CenterIPO
            // 
            this.t_CenterIPO.Name = "t_CenterIPO";
            this.t_CenterIPO.Size = new Size(160, 20);
            this.t_CenterIPO.TabIndex = 6;
            this.t_CenterIPO.TextChanged += new System.EventHandler(this.t_CenterIPO_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Name = "label4";
            this.label4.Text = "20100, 20101";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Name = "label3";
            this.label3.Text = "Login";
            // 
            // t_LoginIP
            // 
            this.t_LoginIP.Name = "t_LoginIP";
            this.t_LoginIP.Size = new Size(160, 20);
            this.t_LoginIP.TabIndex = 9;
            // 
            // t_LoginIPO
            // 
            this.t_LoginIPO.Name = "t_LoginIPO";
            this.t_LoginIPO.Size = new Size(160, 20);
            this.t_LoginIPO.TabIndex = 10;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Name = "label8";
            this.label8.Text = "20200, 20201";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Name = "label5";
            this.label5.Text = "Game";
            // 
            // t_GameIP
            // 
            this.t_GameIP.Name = "t_GameIP";
            this.t_GameIP.Size = new Size(160, 20);
            this.t_GameIP.TabIndex = 13;
            // 
            // t_GameIPO
            // 
            this.t_GameIPO.Name = "t_GameIPO";
            this.t_GameIPO.Size = new Size(160, 20);
            this.t_GameIPO.TabIndex = 14;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Name = "label9";
            this.label9.Text = "20300, 20301";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Name = "label6";
            this.label6.Text = "Village";
            // 
            // t_VillageIP
            // 
            this.t_VillageIP.Name = "t_VillageIP";
            this.t_VillageIP.Size = new Size(160, 20);
            this.t_VillageIP.TabIndex = 17;
            // 
            // t_VillageIPO
            // 
            this.t_VillageIPO.Name = "t_VillageIPO";
            this.t_VillageIPO.Size = new Size(160, 20);
            this.t_VillageIPO.TabIndex = 18;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Name = "label10";
            this.label10.Text = "20400, 20401";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Name = "label7";
            this.label7.Text = "Chat";
            // 
            // t_ChatIP
            // 
            this.t_ChatIP.Name = "t_ChatIP";
            this.t_ChatIP.Size = new Size(160, 20);
            this.t_ChatIP.TabIndex = 21;
            // 
            // t_ChatIPO
            // 
            this.t_ChatIPO.Name = "t_ChatIPO";
            this.t_ChatIPO.Size = new Size(160, 20);
            this.t_ChatIPO.TabIndex = 22;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Name = "label12";
            this.label12.Text = "20500, 20501";
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Name = "label32";
            this.label32.Text = "DBAgent";
            // 
            // t_AgentIP
            // 
            this.t_AgentIP.Name = "t_AgentIP";
            this.t_AgentIP.Size = new Size(160, 20);
            this.t_AgentIP.TabIndex = 25;
            // 
            // t_AgentIPO
            // 
            this.t_AgentIPO.Name = "t_AgentIPO";
            this.t_AgentIPO.Size = new Size(160, 20);
            this.t_AgentIPO.TabIndex = 26;
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Name = "label33";
            this.label33.Text = "20600, 20601";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Name = "label34";
            this.label34.Text = "Verify";
            // 
            // t_VerifyIP
            // 
            this.t_VerifyIP.Name = "t_VerifyIP";
            this.t_VerifyIP.Size = new Size(160, 20);
            this.t_VerifyIP.TabIndex = 29;
            // 
            // t_VerifyIPO
            // 
            this.t_VerifyIPO.Name = "t_VerifyIPO";
            this.t_VerifyIPO.Size = new Size(160, 20);
            this.t_VerifyIPO.TabIndex = 30;
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Name = "label35";
            this.label35.Text = "20700, 20701";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.AddRange(new Control[] {
                this.GameCheckList, this.b_Refresh, this.b_selectAll, this.b_Rebuild, this.b_RefreshView});
            this.groupBox6.Dock = DockStyle.Fill;
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Padding = new Padding(3, 50, 3, 3);
            this.groupBox6.Text = "Game databases in the Account views";
            // 
            // GameCheckList
            // 
            this.GameCheckList.Dock = DockStyle.Fill;
            this.GameCheckList.IntegralHeight = false;
            this.GameCheckList.Name = "GameCheckList";
            this.GameCheckList.SelectionMode = SelectionMode.MultiSimple;
            this.GameCheckList.TabIndex = 0;
            // 
            // b_Refresh
            // 
            this.b_Refresh.Location = new Point(8, 19);
            this.b_Refresh.Name = "b_Refresh";
            this.b_Refresh.Size = new Size(90, 25);
            this.b_Refresh.TabIndex = 1;
            this.b_Refresh.Text = "Refresh";
            this.b_Refresh.Click += new System.EventHandler(this.b_Refresh_Click);
            // 
            // b_selectAll
            // 
            this.b_selectAll.Location = new Point(103, 19);
            this.b_selectAll.Name = "b_selectAll";
            this.b_selectAll.Size = new Size(90, 25);
            this.b_selectAll.TabIndex = 2;
            this.b_selectAll.Text = "Select all";
            this.b_selectAll.Click += new System.EventHandler(this.b_selectAll_Click);
            // 
            // b_Rebuild
            // 
            this.b_Rebuild.Location = new Point(198, 19);
            this.b_Rebuild.Name = "b_Rebuild";
            this.b_Rebuild.Size = new Size(110, 25);
            this.b_Rebuild.TabIndex = 3;
            this.b_Rebuild.Text = "Rebuild views";
            this.b_Rebuild.Click += new System.EventHandler(this.b_Rebuild_Click);
            // 
            // b_RefreshView
            // 
            this.b_RefreshView.Location = new Point(313, 19);
            this.b_RefreshView.Name = "b_RefreshView";
            this.b_RefreshView.Size = new Size(110, 25);
            this.b_RefreshView.TabIndex = 4;
            this.b_RefreshView.Text = "Refresh views";
            this.b_RefreshView.Click += new System.EventHandler(this.b_RefreshView_Click);
            // 
            // splitContainer3
            // 
            this.splitContainer3.Panel1.Controls.AddRange(new Control[] {
                this.groupBox10});
            this.splitContainer3.Panel2.Controls.AddRange(new Control[] {
                this.groupBox12});
            this.splitContainer3.Dock = DockStyle.Fill;
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Orientation = Orientation.Horizontal;
            this.splitContainer3.Size = new Size(992, 628);
            this.splitContainer3.SplitterDistance = 100;
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.AddRange(new Control[] {
                this.label24, this.t_LicenseIP1, this.label23, this.t_LicensePort1, this.label30, this.t_LicenseIP2,
                this.label31, this.t_LicensePort2, this.b_ModifyLicense});
            this.groupBox10.Dock = DockStyle.Fill;
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Text = "License servers";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new Point(12, 27);
            this.label24.Name = "label24";
            this.label24.Text = "IP 1:";
            // 
            // t_LicenseIP1
            // 
            this.t_LicenseIP1.Location = new Point(55, 24);
            this.t_LicenseIP1.Name = "t_LicenseIP1";
            this.t_LicenseIP1.Size = new Size(130, 20);
            this.t_LicenseIP1.TabIndex = 1;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new Point(200, 27);
            this.label23.Name = "label23";
            this.label23.Text = "Port 1:";
            // 
            // t_LicensePort1
            // 
            this.t_LicensePort1.Location = new Point(250, 24);
            this.t_LicensePort1.Name = "t_LicensePort1";
            this.t_LicensePort1.Size = new Size(70, 20);
            this.t_LicensePort1.TabIndex = 3;
            this.t_LicensePort1.TextChanged += new System.EventHandler(this.t_LicensePort_TextChanged);
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new Point(12, 57);
            this.label30.Name = "label30";
            this.label30.Text = "IP 2:";
            // 
            // t_LicenseIP2
            // 
            this.t_LicenseIP2.Location = new Point(55, 54);
            this.t_LicenseIP2.Name = "t_LicenseIP2";
            this.t_LicenseIP2.Size = new Size(130, 20);
            this.t_LicenseIP2.TabIndex = 5;
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new Point(200, 57);
            this.label31.Name = "label31";
            this.label31.Text = "Port 2:";
            // 
            // t_LicensePort2
            // 
            this.t_LicensePort2.Location = new Point(250, 54);
            this.t_LicensePort2.Name = "t_LicensePort2";
            this.t_LicensePort2.Size = new Size(70, 20);
            this.t_LicensePort2.TabIndex = 7;
            this.t_LicensePort2.TextChanged += new System.EventHandler(this.t_LicensePort_TextChanged);
            // 
            // b_ModifyLicense
            // 
            this.b_ModifyLicense.Location = new Point(340, 52);
            this.b_ModifyLicense.Name = "b_ModifyLicense";
            this.b_ModifyLicense.Size = new Size(90, 25);
            this.b_ModifyLicense.TabIndex = 8;
            this.b_ModifyLicense.Text = "Modify";
            this.b_ModifyLicense.Click += new System.EventHandler(this.b_ModifyLicense_Click);
            // 
            // groupBox12
            // 
            this.groupBox12.Controls.AddRange(new Control[] {
                this.dataGridView_License});
            this.groupBox12.Dock = DockStyle.Fill;
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.Text = "Game servers using them";
            // 
            // dataGridView_License
            // 
            this.dataGridView_License.AllowUserToAddRows = false;
            this.dataGridView_License.AllowUserToDeleteRows = false;
            this.dataGridView_License.Dock = DockStyle.Fill;
            this.dataGridView_License.Name = "dataGridView_License";
            this.dataGridView_License.ReadOnly = true;
            this.dataGridView_License.TabIndex = 0;
            // 
            // splitContainer6
            // 
            this.splitContainer6.Panel1.Controls.AddRange(new Control[] {
                this.groupBox15});
            this.splitContainer6.Panel2.Controls.AddRange(new Control[] {
                this.groupBox16});
            this.splitContainer6.Dock = DockStyle.Fill;
            this.splitContainer6.Name = "splitContainer6";
            this.splitContainer6.Size = new Size(992, 628);
            this.splitContainer6.SplitterDistance = 220;
            // 
            // groupBox15
            // 
            this.groupBox15.Controls.AddRange(new Control[] {
                this.listView_DBList});
            this.groupBox15.Dock = DockStyle.Fill;
            this.groupBox15.Name = "groupBox15";
            this.groupBox15.Text = "Databases";
            // 
            // listView_DBList
            // 
            this.listView_DBList.Dock = DockStyle.Fill;
            this.listView_DBList.HideSelection = false;
            this.listView_DBList.MultiSelect = false;
            this.listView_DBList.Name = "listView_DBList";
            this.listView_DBList.TabIndex = 0;
            this.listView_DBList.View = View.List;
            this.listView_DBList.SmallImageList = this.imageList2;
            this.listView_DBList.SelectedIndexChanged += new System.EventHandler(this.listView_DBList_SelectedIndexChanged);
            // 
            // groupBox16
            // 
            this.groupBox16.Controls.AddRange(new Control[] {
                this.dataGridView_tableInfo});
            this.groupBox16.Dock = DockStyle.Fill;
            this.groupBox16.Name = "groupBox16";
            this.groupBox16.Text = "Tables";
            // 
            // dataGridView_tableInfo
            // 
            this.dataGridView_tableInfo.AllowUserToAddRows = false;
            this.dataGridView_tableInfo.AllowUserToDeleteRows = false;
            this.dataGridView_tableInfo.Dock = DockStyle.Fill;
            this.dataGridView_tableInfo.Name = "dataGridView_tableInfo";
            this.dataGridView_tableInfo.ReadOnly = true;
            this.dataGridView_tableInfo.TabIndex = 0;
            // 
            // dataGridView_Merge
            // 
            this.dataGridView_Merge.Columns.AddRange(new DataGridViewColumn[] {
                this.SourceTable, this.DestinationTable, this.CheckColumn, this.SourceRows, this.DestinationRows,
                this.CompletedRows, this.ErrMessage});
            this.dataGridView_Merge.AllowUserToAddRows = false;
            this.dataGridView_Merge.AllowUserToDeleteRows = false;
            this.dataGridView_Merge.Dock = DockStyle.Fill;
            this.dataGridView_Merge.Name = "dataGridView_Merge";
            this.dataGridView_Merge.ReadOnly = true;
            this.dataGridView_Merge.TabIndex = 0;
            // 
            // SourceTable
            // 
            this.SourceTable.HeaderText = "Source table";
            this.SourceTable.Name = "SourceTable";
            // 
            // DestinationTable
            // 
            this.DestinationTable.HeaderText = "Destination table";
            this.DestinationTable.Name = "DestinationTable";
            // 
            // CheckColumn
            // 
            this.CheckColumn.HeaderText = "Columns";
            this.CheckColumn.Name = "CheckColumn";
            // 
            // SourceRows
            // 
            this.SourceRows.HeaderText = "Source rows";
            this.SourceRows.Name = "SourceRows";
            // 
            // DestinationRows
            // 
            this.DestinationRows.HeaderText = "Destination rows";
            this.DestinationRows.Name = "DestinationRows";
            // 
            // CompletedRows
            // 
            this.CompletedRows.HeaderText = "Completed";
            this.CompletedRows.Name = "CompletedRows";
            // 
            // ErrMessage
            // 
            this.ErrMessage.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ErrMessage.HeaderText = "Error";
            this.ErrMessage.Name = "ErrMessage";
            // 
            // groupBox17
            // 
            this.groupBox17.Controls.AddRange(new Control[] {
                this.label28, this.comboBox_fromDB, this.label29, this.comboBox_toDB, this.c_Multithreading,
                this.c_TabLock, this.b_MergeStart, this.b_MergeStop});
            this.groupBox17.Dock = DockStyle.Top;
            this.groupBox17.Name = "groupBox17";
            this.groupBox17.Size = new Size(970, 60);
            this.groupBox17.Text = "Merge a Game database into another";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new Point(12, 27);
            this.label28.Name = "label28";
            this.label28.Text = "From:";
            // 
            // comboBox_fromDB
            // 
            this.comboBox_fromDB.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_fromDB.Location = new Point(55, 23);
            this.comboBox_fromDB.Name = "comboBox_fromDB";
            this.comboBox_fromDB.Size = new Size(110, 21);
            this.comboBox_fromDB.TabIndex = 1;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new Point(180, 27);
            this.label29.Name = "label29";
            this.label29.Text = "Into:";
            // 
            // comboBox_toDB
            // 
            this.comboBox_toDB.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_toDB.Location = new Point(220, 23);
            this.comboBox_toDB.Name = "comboBox_toDB";
            this.comboBox_toDB.Size = new Size(110, 21);
            this.comboBox_toDB.TabIndex = 3;
            // 
            // c_Multithreading
            // 
            this.c_Multithreading.AutoSize = true;
            this.c_Multithreading.Location = new Point(350, 25);
            this.c_Multithreading.Name = "c_Multithreading";
            this.c_Multithreading.TabIndex = 4;
            this.c_Multithreading.Text = "One thread per table";
            // 
            // c_TabLock
            // 
            this.c_TabLock.AutoSize = true;
            this.c_TabLock.Location = new Point(520, 25);
            this.c_TabLock.Name = "c_TabLock";
            this.c_TabLock.TabIndex = 5;
            this.c_TabLock.Text = "Table lock";
            // 
            // b_MergeStart
            // 
            this.b_MergeStart.Location = new Point(630, 21);
            this.b_MergeStart.Name = "b_MergeStart";
            this.b_MergeStart.Size = new Size(90, 25);
            this.b_MergeStart.TabIndex = 6;
            this.b_MergeStart.Text = "Start";
            this.b_MergeStart.Click += new System.EventHandler(this.b_MergeStart_Click);
            // 
            // b_MergeStop
            // 
            this.b_MergeStop.Location = new Point(725, 21);
            this.b_MergeStop.Name = "b_MergeStop";
            this.b_MergeStop.Size = new Size(90, 25);
            this.b_MergeStop.TabIndex = 7;
            this.b_MergeStop.Text = "Stop";
            this.b_MergeStop.Click += new System.EventHandler(this.b_MergeStop_Click);
            // 
            // t_log
            // 
            this.t_log.Multiline = true;
            this.t_log.BackColor = SystemColors.Window;
            this.t_log.Dock = DockStyle.Fill;
            this.t_log.Name = "t_log";
            this.t_log.ReadOnly = true;
            this.t_log.ScrollBars = ScrollBars.Both;
            this.t_log.TabIndex = 0;
            // 
            // DatabaseSet
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1000, 700);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "DatabaseSet";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Database Config Tool";
            this.splitContainer6.ResumeLayout(false);
            this.splitContainer3.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tab_Game.ResumeLayout(false);
            this.tab_Account.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.splitContainer5.ResumeLayout(false);
            this.splitContainer4.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.tab_log.ResumeLayout(false);
            this.tab_Merge.ResumeLayout(false);
            this.tab_tableInfo.ResumeLayout(false);
            this.tab_License.ResumeLayout(false);
            this.tab_View.ResumeLayout(false);
            this.tab_GameServer.ResumeLayout(false);
            this.tab_GSDB.ResumeLayout(false);
            this.tab_Script.ResumeLayout(false);
            this.tab_create.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Merge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_tableInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_License)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Game)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Account)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_dbVer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Script)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
