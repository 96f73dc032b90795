/*
 * Sets the identity numbering of the game's Account, Shop, Statistics and per-group game databases
 * from a group number typed into the form, and reports what is currently in place. Account
 * numbering works in four steps: compute a seed, reseed a fixed set of tables with DBCC CHECKIDENT
 * RESEED, store the group number in a GroupNo() function, then read everything back with NORESEED
 * while OnInfoMessage is attached to the connection. The Account and Game regions share the form's
 * open Connect, the reusable command field and messageGridView. They switch databases with
 * ChangeDatabase before each batch of statements. b_Autodeploy_Click chains the form's other
 * button handlers in a fixed order, so a full setup runs in one pass.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

namespace DatabaseConfigTool
{
    public partial class DatabaseSet : Form
    {
 
        #region Auto Click




        /// <summary>
        /// Runs the whole deployment without user input by calling the other click handlers in
        /// sequence: create databases, refresh scripts, execute the first eight scripts, commit
        /// account numbering with group 1, commit every game group, execute all scripts, then
        /// refresh and rebuild on the Rebuild page. Every step runs synchronously on the UI thread,
        /// so each handler finishes before the next one starts.
        /// </summary>
        private void b_Autodeploy_Click(object sender, EventArgs e)
        {
            //避免誤觸，暫時鎖住手動
            Enabled = false;

            // Program.IsAuto stays true from here until one of the two exit paths below sets it
            // back to false, so every handler called in between runs while it is set.
            Program.IsAuto = true;

            //1.先開啟自動檢查
            b_createDB_Click(sender, e);

            //2.自動排序腳本
            b_scriptRefresh_Click(sender, e);


            // b_createDB_Click and b_scriptRefresh_Click have already run; if the database list is
            // still empty the sequence stops here, restoring the flag and the form without
            // touching any other tab.
            if (listView_AllDB.Items.Count == 0)
            {
                Program.IsAuto = false;
                Enabled = true;
            }
            else
            {
                // The form is disabled, so user clicks cannot get in, while DoEvents lets pending
                // paint messages through; each tab switch and grid change is therefore drawn
                // between long-running steps.
                Application.DoEvents();

                // Tab indexes are positional: tabControl1 page 1 is used for scripts and page 4
                // for rebuild, and tabControl2 page 0 for accounts and page 1 for game groups, so
                // reordering pages changes which page each step acts on.
                tabControl1.SelectTab(1);
 
                Application.DoEvents();

                //6.開啟頁籤Script，腳本建立+執行 ---- 8次
                dataGridView_Script.Sort(dataGridView_Script.Columns["Ver"], ListSortDirection.Ascending);
                // Sorting by Ver first makes rows 0 to 7 the eight lowest versions; the loop
                // indexes Rows directly, so a grid with fewer than eight rows makes Rows[i] throw
                // ArgumentOutOfRangeException.
                for (int i = 0; i < 8; i++)//腳本共有8個
                {
                    // Row i is made both selected and current before b_Execute_Click runs, so that
                    // handler finds this script as the grid's current row.
                    dataGridView_Script.Rows[i].Selected = true;
                    dataGridView_Script.CurrentCell = dataGridView_Script.Rows[i].Cells[0];

                    //建立+執行
                    b_Execute_Click(sender, e);

                    //顯示畫面
                    Application.DoEvents();
                }

                tabControl1.SelectTab(2);
                tabControl2.SelectTab(0);

                // Group number 1 is written before committing; b_AccountCommit_Click reads this
                // text, giving LServerList a reseed value of (1 - 1) * 10000 + 1 = 1 and a
                // GroupNo() that returns 1, and it also requires t_AccountSeed to hold a number.
                m_AccountNo.Text = "1";

                b_AccountCommit_Click(sender, e);

                refreshToolStripMenuItem_Click(sender, e);  //Refresh all databases.

                //顯示畫面
                Application.DoEvents();

                tabControl2.SelectTab(1);

                //跳至區組，全選所有區組按確認
                for (int i = 0; i < Gamelist.Items.Count; i++)
                {
                    // Each group is selected and committed in turn, one b_GameCommit_Click call
                    // per item, rather than a single commit after selecting them all.
                    Gamelist.SetSelected(i, true);
                    b_GameCommit_Click(sender, e);

                    //顯示畫面
                    Application.DoEvents();
                }
 
                // Back on the Script page, b_ExecuteAll_Click runs the full script set after
                // account and game numbering have been committed.
                tabControl1.SelectTab(1);
                Application.DoEvents();

                //7.開啟頁籤Script，執行所有腳本 ---- 16次
                b_ExecuteAll_Click(sender, e);

                tabControl1.SelectTab(4);

                //顯示畫面
                Application.DoEvents();

                //8.開啟頁籤Rebuild，開啟第1次檢查報告所有缺失內容
                b_Refresh_Click(sender, e);

                //顯示畫面
                Application.DoEvents();

                //9.Game DB系列全選
                for (int i = 0; i < GameCheckList.Items.Count;i++)
                {
                    // Unlike the Gamelist loop, nothing is committed per item here; all
                    // GameCheckList items are selected first and b_Rebuild_Click runs only once
                    // afterwards.
                    GameCheckList.SetSelected(i, true);

                    //顯示畫面
                    Application.DoEvents();
                }


                //顯示畫面
                Application.DoEvents();

                //10.開啟第2次檢查報告，所有Game DB自動修復
                b_Rebuild_Click(sender, e);

                //顯示畫面
                Application.DoEvents();

                //恢復手動
                Program.IsAuto = false;

                //恢復手動
                Enabled = true;
            }

        }
        #endregion
    
        #region Account
        /// <summary>
        /// Derives the account identity seed from the group number in m_AccountNo. With auto
        /// numbering on, group N starts at (N - 1) * 10^15 + 1, e.g. 3 gives 2000000000000001 and 1
        /// gives 1, so each group owns a block of 10^15 ids. With it off, a valid number leaves
        /// t_AccountSeed as the user typed it, while empty or non-numeric input still clears it.
        /// </summary>
        private void m_AccountNo_TextChanged(object sender, EventArgs e)
        {
            string No = ((MaskedTextBox)sender).Text.Trim();

            if (No.Length > 0 && IsNumeric(No, true))
            {
                // long is needed because the product exceeds the int range for any group above 1.
                long Seed = long.Parse(No);

                if (c_AccountAutoNumeric.Checked == true)
                {
                    //公式 ,計算開始流水號
                    //“流水號指定”( Star_PlaceID - 1 ) * 1000000000000000 ( 15個零 ) + 1
                    Seed = (Seed - 1) * 1000000000000000 + 1;
                    t_AccountSeed.Text = Seed.ToString();
                }
            }
            else t_AccountSeed.Text = "";
        }

        /// <summary>
        /// Locks manual entry while auto numbering is on and recomputes the seed at once by calling
        /// m_AccountNo_TextChanged with m_AccountNo as sender, since that handler casts its sender
        /// to MaskedTextBox.
        /// </summary>
        private void c_AccountAutoNumeric_CheckedChanged(object sender, EventArgs e)
        {
            //false時，可輸入
            //true時，不可輸入
            if (((CheckBox)sender).Checked == true) t_AccountSeed.Enabled = false;
            else t_AccountSeed.Enabled = true;

            //觸發 m_AccountNo_TextChanged
            m_AccountNo_TextChanged(m_AccountNo, e);
        }

        private void b_AccountRefresh_Click(object sender,EventArgs e) 
        {
            RefreshAccount();
        }

        /// <summary>
        /// Applies the numbering to the live databases: MUser and the nine Shop tables get the
        /// value from t_AccountSeed, LServerList gets a smaller block start derived from the group
        /// number, and dbo.GroupNo() in Account is recreated to return the group number so
        /// RefreshAccount can read it back. Nothing runs unless the connection is open and both
        /// m_AccountNo and t_AccountSeed are numeric.
        /// </summary>
        private void b_AccountCommit_Click(object sender, EventArgs e)
        {
            if (Connect == null || Connect.State != ConnectionState.Open) return;
            if (!IsNumeric(m_AccountNo)) return;

            // LServerList uses blocks of 10000 per group: group 3 gives (3 - 1) * 10000 + 1 =
            // 20001.
            string No = ((int.Parse(m_AccountNo.Text) - 1) * 10000 + 1).ToString();
            string Seed;

            if (IsNumeric(t_AccountSeed, true))
            {
                Seed = t_AccountSeed.Text.Trim();

                // The statements run one after another with no transaction, so an exception keeps
                // the reseeds already done and skips the rest, including the GroupNo() rewrite.
                try
                {
                    /////////
                    //Account
                    /////////
                   
                    Connect.ChangeDatabase("Account");

                    // The seed is concatenated into the statement text; RESEED sets the current
                    // identity value of MUser to it.
                    command = new SqlCommand("DBCC CHECKIDENT (N'MUser',RESEED," + Seed + ")", Connect);
                    command.ExecuteNonQuery();

                    /////////
                    //Shop
                    /////////
                    Connect.ChangeDatabase("Shop");

                    // Each Shop table gets the same seed as MUser, so all ten of these tables
                    // share one numbering block per group.
                    command = new SqlCommand("DBCC CHECKIDENT ('ShopItem',            RESEED," + Seed + ")", Connect);
                    command.ExecuteNonQuery();

                    command = new SqlCommand("DBCC CHECKIDENT ('ActivityItem',        RESEED," + Seed + ")", Connect);
                    command.ExecuteNonQuery();

                    command = new SqlCommand("DBCC CHECKIDENT ('UserShopPointIn',     RESEED," + Seed + ")", Connect);
                    command.ExecuteNonQuery();

                    command = new SqlCommand("DBCC CHECKIDENT ('UserShopPointOut',    RESEED," + Seed + ")", Connect);
                    command.ExecuteNonQuery();

                    command = new SqlCommand("DBCC CHECKIDENT ('ItemPocket',          RESEED," + Seed + ")", Connect);
                    command.ExecuteNonQuery();

                    command = new SqlCommand("DBCC CHECKIDENT ('BillCodeExchangeLog', RESEED," + Seed + ")", Connect);
                    command.ExecuteNonQuery();

                    command = new SqlCommand("DBCC CHECKIDENT ('UserAmount',          RESEED," + Seed + ")", Connect);
                    command.ExecuteNonQuery();

                    command = new SqlCommand("DBCC CHECKIDENT ('BillMoneyOutLog',     RESEED," + Seed + ")", Connect);
                    command.ExecuteNonQuery();

                    command = new SqlCommand("DBCC CHECKIDENT ('ItemSaleList',        RESEED," + Seed + ")", Connect);
                    command.ExecuteNonQuery();

                    /////////////
                    //Statistics
                    /////////////

                    Connect.ChangeDatabase("Statistics");

                    // LServerList is the only table reseeded with No instead of Seed.
                    command = new SqlCommand("DBCC CHECKIDENT ('LServerList',         RESEED," + No + ")", Connect);
                    command.ExecuteNonQuery();

                    /////////////
                    //寫入GetNo()
                    /////////////
                    Connect.ChangeDatabase("Account");

                    // Reuses the command object left from the LServerList step and only swaps its
                    // text, after the connection is switched back to Account. The function is
                    // dropped first because CREATE FUNCTION fails when GroupNo already exists.
                    command.CommandText = "IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[GroupNo]') AND type in (N'FN', N'IF', N'TF', N'FS', N'FT'))\r\n" +
                                          "DROP FUNCTION [dbo].[GroupNo]";
                    command.ExecuteNonQuery();

                    // The body returns the trimmed m_AccountNo text as an int literal, e.g. RETURN
                    // 3; RefreshAccount calls dbo.GroupNo() to put the group number back into the
                    // form.
                    command.CommandText = "CREATE FUNCTION GroupNo()\r\n" +
                                              "RETURNS int\r\n" +
                                              "AS\r\n" +
                                              "BEGIN\r\n" +
                                                   "\tRETURN " + m_AccountNo.Text.Trim() +
                                              "\r\nEND\r\n";
                    command.ExecuteNonQuery();
                    
                }
                catch (Exception ex)
                {
                    // The error is logged and shown with InvalidDataStatus.Text as the caption;
                    // execution then falls through to RefreshAccount.
                    SetLog(ex.Message.ToString());
                    MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                finally
                {
                }

                // Runs after both success and failure, so the grid reflects the identity values
                // actually in place.
                RefreshAccount();
            }
        }

        /// <summary>
        /// Reports the current identity of the eleven numbered tables. All eleven must pass their
        /// Valid check first; the first failing one short-circuits the chain and only the red
        /// invalid status is shown. Otherwise the grid is rebuilt with one row per table, and each
        /// DBCC CHECKIDENT NORESEED runs while OnInfoMessage is attached and the grid's current row
        /// is that table's row.
        /// </summary>
        private void RefreshAccount()
        {
            if (Connect == null || Connect.State != ConnectionState.Open) return;

            if (!AccountValid("MUser")            ||
                !ShopValid("ShopItem")            || 
                !ShopValid("ActivityItem")        || 
                !ShopValid("UserShopPointIn")     || 
                !ShopValid("UserShopPointOut")    || 
                !ShopValid("ItemPocket")          ||
                !ShopValid("BillCodeExchangeLog") || 
                !ShopValid("UserAmount")          || 
                !ShopValid("BillMoneyOutLog")     || 
                !ShopValid("ItemSaleList")        || 
                !StatisticsValid("LServerList"))
            {
                l_PublicStatus.Text = l_publicDBInvalid.Text;
                l_PublicStatus.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            }
            else
            {
                l_PublicStatus.Text = l_publicDBOK.Text;
                l_PublicStatus.ForeColor = System.Drawing.Color.FromArgb(0, 192, 0);

                DataTable table = new DataTable();

                DataRow row;
                BindingSource bs = new BindingSource();

                table.Columns.Add("DBName", typeof(string));
                table.Columns.Add("TableName", typeof(string));
                table.Columns.Add("Info", typeof(string));

                // Rows.Add(1) puts 1 into the first column and the assignments overwrite it. The
                // CurrentCell indexes 0 to 10 below assume exactly this row order, so adding or
                // moving a table means changing both places.
                row = table.Rows.Add(1); row["DBName"] = "Account"; row["TableName"] = "MUser";
                row = table.Rows.Add(1); row["DBName"] = "Shop" ; row["TableName"] = "ShopItem";
                row = table.Rows.Add(1); row["DBName"] = "Shop"; row["TableName"] = "ActivityItem";
                row = table.Rows.Add(1); row["DBName"] = "Shop"; row["TableName"] = "UserShopPointIn";
                row = table.Rows.Add(1); row["DBName"] = "Shop"; row["TableName"] = "UserShopPointOut";
                row = table.Rows.Add(1); row["DBName"] = "Shop"; row["TableName"] = "ItemPocket";
                row = table.Rows.Add(1); row["DBName"] = "Shop"; row["TableName"] = "BillCodeExchangeLog";
                row = table.Rows.Add(1); row["DBName"] = "Shop"; row["TableName"] = "UserAmount";
                row = table.Rows.Add(1); row["DBName"] = "Shop"; row["TableName"] = "BillMoneyOutLog";
                row = table.Rows.Add(1); row["DBName"] = "Shop"; row["TableName"] = "ItemSaleList";
                row = table.Rows.Add(1); row["DBName"] = "Statistics"; row["TableName"] = "LServerList";
                
                bs.DataSource = table;

                dataGridView_Account.DataSource = bs;
                dataGridView_Account.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
                
                // messageGridView points at this grid while the queries run and is cleared at the
                // end.
                messageGridView = this.dataGridView_Account;

                Connect.ChangeDatabase("Account");

                // The handler is attached per database and detached before switching; -= with a
                // new delegate for the same method on the same instance removes the earlier one,
                // because delegates compare by target and method.
                Connect.InfoMessage += new SqlInfoMessageEventHandler(OnInfoMessage);

                command = new SqlCommand("DBCC CHECKIDENT ('MUser',NORESEED)", Connect);
                // The current cell moves before ExecuteNonQuery, so the MUser row is current while
                // its command runs.
                dataGridView_Account.CurrentCell = dataGridView_Account.Rows[0].Cells[0];
                command.ExecuteNonQuery();

                Connect.InfoMessage -= new SqlInfoMessageEventHandler(OnInfoMessage);

                Connect.ChangeDatabase("Shop");

                Connect.InfoMessage += new SqlInfoMessageEventHandler(OnInfoMessage);

                command = new SqlCommand("DBCC CHECKIDENT ('ShopItem',            NORESEED)", Connect);
                dataGridView_Account.CurrentCell = dataGridView_Account.Rows[1].Cells[0];
                command.ExecuteNonQuery();

                command = new SqlCommand("DBCC CHECKIDENT ('ActivityItem',        NORESEED)", Connect);
                dataGridView_Account.CurrentCell = dataGridView_Account.Rows[2].Cells[0];
                command.ExecuteNonQuery();

                command = new SqlCommand("DBCC CHECKIDENT ('UserShopPointIn',     NORESEED)", Connect);
                dataGridView_Account.CurrentCell = dataGridView_Account.Rows[3].Cells[0];
                command.ExecuteNonQuery();

                command = new SqlCommand("DBCC CHECKIDENT ('UserShopPointOut',    NORESEED)", Connect);
                dataGridView_Account.CurrentCell = dataGridView_Account.Rows[4].Cells[0];
                command.ExecuteNonQuery();

                command = new SqlCommand("DBCC CHECKIDENT ('ItemPocket',          NORESEED)", Connect);
                dataGridView_Account.CurrentCell = dataGridView_Account.Rows[5].Cells[0];
                command.ExecuteNonQuery();

                command = new SqlCommand("DBCC CHECKIDENT ('BillCodeExchangeLog', NORESEED)", Connect);
                dataGridView_Account.CurrentCell = dataGridView_Account.Rows[6].Cells[0];
                command.ExecuteNonQuery();

                command = new SqlCommand("DBCC CHECKIDENT ('UserAmount',          NORESEED)", Connect);
                dataGridView_Account.CurrentCell = dataGridView_Account.Rows[7].Cells[0];
                command.ExecuteNonQuery();

                command = new SqlCommand("DBCC CHECKIDENT ('BillMoneyOutLog',     NORESEED)", Connect);
                dataGridView_Account.CurrentCell = dataGridView_Account.Rows[8].Cells[0];
                command.ExecuteNonQuery();

                command = new SqlCommand("DBCC CHECKIDENT ('ItemSaleList',        NORESEED)", Connect);
                dataGridView_Account.CurrentCell = dataGridView_Account.Rows[9].Cells[0];
                command.ExecuteNonQuery();

                Connect.InfoMessage -= new SqlInfoMessageEventHandler(OnInfoMessage);

                Connect.ChangeDatabase("Statistics");

                Connect.InfoMessage += new SqlInfoMessageEventHandler(OnInfoMessage);

                command = new SqlCommand("DBCC CHECKIDENT ('LServerList',        NORESEED)", Connect);
                dataGridView_Account.CurrentCell = dataGridView_Account.Rows[10].Cells[0];
                command.ExecuteNonQuery();

                // The handler attached for Statistics stays attached across this switch and is
                // removed only after the GroupNo() query.
                Connect.ChangeDatabase("Account");

                // When GroupNo does not exist the IF yields no result set and ExecuteScalar
                // returns null, leaving m_AccountNo unchanged; otherwise the function's int is
                // unboxed and written back.
                command.CommandText = "\r\nIF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[GroupNo]') AND type in (N'FN', N'IF', N'TF', N'FS', N'FT'))\r\n" +
                                      "select dbo.GroupNo()";

                Object GroupNo = command.ExecuteScalar();

                if (GroupNo != null) m_AccountNo.Text = ((int)GroupNo).ToString();

                Connect.InfoMessage -= new SqlInfoMessageEventHandler(OnInfoMessage);

                messageGridView = null;
            }
        }
        #endregion

        #region Game

        /// <summary>
        /// Takes the group number from characters 4 and 5 of the selected database name, e.g. a
        /// value with 07 at those positions gives 7 after int.Parse. Values that are not strings,
        /// or are not numeric there, are ignored; a string shorter than six characters makes
        /// Substring throw ArgumentOutOfRangeException. A new valid selection also clears the
        /// status label and the result grid, so results from the previous database are not shown
        /// for it.
        /// </summary>
        private void Gamelist_SelectedValueChanged(object sender, EventArgs e)
        {
            if (Gamelist.SelectedValue != null && Gamelist.SelectedValue.GetType() == typeof(string))
            {
                string No = Gamelist.SelectedValue.ToString().Substring(4, 2);
                if (IsNumeric(No))
                {
                    m_GameNo.Text = int.Parse(No).ToString();

                    l_GameStatus.Text = "";

                    dataGridView_Game.DataSource = null;
                }
            }
        }

        /// <summary>
        /// Same pattern as the account checkbox: auto numbering locks t_GameSeed and recomputes it
        /// immediately through m_GameNo_TextChanged.
        /// </summary>
        private void c_GameAutoNumeric_CheckedChanged(object sender, EventArgs e)
        {
            //false時，可輸入
            //true時，不可輸入
            if (((CheckBox)sender).Checked == true) t_GameSeed.Enabled = false;
            else t_GameSeed.Enabled = true;

            //觸發 m_GameNo_TextChanged
            m_GameNo_TextChanged(m_GameNo, e);
        }

        /// <summary>
        /// Game seeds use blocks of 10^12 per group: group 3 gives (3 - 1) * 10^12 + 1 =
        /// 2000000000001, and group 1 gives 1. Manual mode keeps the typed seed for valid input;
        /// empty or non-numeric input clears it in both modes.
        /// </summary>
        private void m_GameNo_TextChanged(object sender, EventArgs e)
        {
            string No = ((MaskedTextBox)sender).Text.Trim();

            if (No.Length > 0 && IsNumeric(No, true))
            {
                long Seed = long.Parse(No);

                if (c_GameAutoNumeric.Checked == true)
                {
                    //公式 ,計算開始流水號
                    //“流水號指定”( Star_PlaceID - 1 ) * 1000000000000 ( 12個零 ) + 1
                    Seed = (Seed - 1) * 1000000000000 + 1;
                    t_GameSeed.Text = Seed.ToString();
                }
            }
            else t_GameSeed.Text = "";
        }

        private void b_GameRefresh_Click(object sender, EventArgs e)
        {
            RefreshGame();
        }

       

        /// <summary>
        /// Checks the game database selected in Gamelist. It validates its eleven tables, then
        /// reports identity values through DBCC CHECKIDENT NORESEED for five of them and writes the
        /// definition of a named check constraint into the Check column for eight. GUserMail, GItem
        /// and GUnitPet get only the identity query, FamilyInfo and GUnit get both, and the rest
        /// get only the constraint query.
        /// </summary>
        private void RefreshGame()
        {
            if (Connect == null || Connect.State != ConnectionState.Open) return;

            if (Gamelist.SelectedValue == null || Gamelist.SelectedValue.ToString() == "") return;

            string DBName = Gamelist.SelectedValue.ToString();
            string Value;

            DataTable table = new DataTable();
            DataRow row;
            BindingSource bs = new BindingSource();
            table.Columns.Add("TableName", typeof(string));
            table.Columns.Add("Check", typeof(string));
            table.Columns.Add("Info", typeof(string));

            // Row indexes 0 to 10 below follow this order: GUnitNickName is row 9 and GUnitPet is
            // row 10, while the validity chain checks them the other way round, which has no
            // effect there.
            row = table.Rows.Add(1); row["TableName"] = "FamilyInfo";
            row = table.Rows.Add(1); row["TableName"] = "GUserMail";
            row = table.Rows.Add(1); row["TableName"] = "GUnit";
            row = table.Rows.Add(1); row["TableName"] = "GItem";
            row = table.Rows.Add(1); row["TableName"] = "GDeletedNickNameHistory";
            row = table.Rows.Add(1); row["TableName"] = "GQuests_Repeat";
            row = table.Rows.Add(1); row["TableName"] = "GQuests_Complete";
            row = table.Rows.Add(1); row["TableName"] = "GSkill";
            row = table.Rows.Add(1); row["TableName"] = "GSpirit";
            row = table.Rows.Add(1); row["TableName"] = "GUnitNickName";
            row = table.Rows.Add(1); row["TableName"] = "GUnitPet";
            bs.DataSource = table;
            dataGridView_Game.DataSource = bs;
            dataGridView_Game.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
                
            // messageGridView is set before the validity checks, so it already points at this grid
            // even when validation fails and the method returns early.
            messageGridView = this.dataGridView_Game;

            //資料庫是否完全正確
            if (!GameValid(DBName, "FamilyInfo") ||
                !GameValid(DBName, "GUserMail") ||
                !GameValid(DBName, "GUnit") ||
                !GameValid(DBName, "GItem") ||
                !GameValid(DBName, "GDeletedNickNameHistory") ||
                !GameValid(DBName, "GQuests_Repeat") ||
                !GameValid(DBName, "GQuests_Complete") ||
                !GameValid(DBName, "GSkill") ||
                !GameValid(DBName, "GSpirit") ||
                !GameValid(DBName, "GUnitPet") ||
                !GameValid(DBName, "GUnitNickName"))
            {
                // On failure the grid keeps the table names with empty Check and Info cells, and
                // no query runs.
                l_GameStatus.Text = l_gameDBInvalid.Text;
                l_GameStatus.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);

                return;
            }
            else 
            {
                l_GameStatus.Text = l_gameDBOK.Text;
                l_GameStatus.ForeColor = System.Drawing.Color.FromArgb(0, 192, 0);
            }

            try
            {
                // Everything from here runs against the selected game database; the connection is
                // not switched back afterwards.
                Connect.ChangeDatabase(DBName);

                //FamilyInfo
                ////////////////////////////////////////////////////////////////////////////
                Connect.InfoMessage += new SqlInfoMessageEventHandler(OnInfoMessage);

                SetLog("FamilyInfo");

                command = new SqlCommand("DBCC CHECKIDENT (N'FamilyInfo',NORESEED)", Connect);
                // 600 seconds gives DBCC CHECKIDENT time on large tables; the constraint lookups
                // keep SqlCommand's default timeout of 30 seconds.
                command.CommandTimeout = 600;

                dataGridView_Game.CurrentCell = dataGridView_Game.Rows[0].Cells[0];
                command.ExecuteNonQuery();

                command = new SqlCommand("select definition from sys.check_constraints where parent_object_id = object_id('[dbo].[FamilyInfo]') and name = 'CK_FamilyInfo'", Connect);
                // ExecuteScalar returns null when no constraint with that name exists, and the
                // string cast then leaves the Check cell empty instead of throwing.
                Value = (string)command.ExecuteScalar();
                dataGridView_Game.Rows[0].Cells[1].Value = Value;
                SetLog(Value);

                //GUserMail
                ////////////////////////////////////////////////////////////////////////////
                SetLog("GUserMail");

                command = new SqlCommand("DBCC CHECKIDENT (N'GUserMail',NORESEED)", Connect);
                command.CommandTimeout = 600;

                dataGridView_Game.CurrentCell = dataGridView_Game.Rows[1].Cells[0];
                command.ExecuteNonQuery();

                //GUnit
                ////////////////////////////////////////////////////////////////////////////
                SetLog("GUnit");

                command = new SqlCommand("DBCC CHECKIDENT (N'GUnit',NORESEED)", Connect);
                command.CommandTimeout = 600;

                dataGridView_Game.CurrentCell = dataGridView_Game.Rows[2].Cells[0];
                command.ExecuteNonQuery();

                // Constraint queries fill Cells[1], the Check column, and do not move the current
                // cell.
                command = new SqlCommand("select definition from sys.check_constraints where parent_object_id = object_id('[dbo].[GUnit]') and name = 'CK_GUnit_UnitUID'", Connect);
                Value = (string)command.ExecuteScalar();
                dataGridView_Game.Rows[2].Cells[1].Value = Value;
                SetLog(Value);

                //GItem
                ////////////////////////////////////////////////////////////////////////////
                SetLog("GItem");

                command = new SqlCommand("DBCC CHECKIDENT (N'GItem',NORESEED)", Connect);
                command.CommandTimeout = 600;

                dataGridView_Game.CurrentCell = dataGridView_Game.Rows[3].Cells[0];
                command.ExecuteNonQuery();

                //GDeletedNickNameHistory
                ////////////////////////////////////////////////////////////////////////////
                SetLog("GDeletedNickNameHistory");

                // GDeletedNickNameHistory has no identity check, and its definition is only shown
                // in the grid, not logged.
                command = new SqlCommand("select definition from sys.check_constraints where parent_object_id = object_id('[dbo].[GDeletedNickNameHistory]') and name = 'CK_GDeletedNickNameHistory'", Connect);
                Value = (string)command.ExecuteScalar();
                dataGridView_Game.Rows[4].Cells[1].Value = Value;

                //GQuests_Repeat
                ////////////////////////////////////////////////////////////////////////////
                SetLog("GQuests_Repeat");

                command = new SqlCommand("select definition from sys.check_constraints where parent_object_id = object_id('[dbo].[GQuests_Repeat]') and name = 'CK_GQuests_Repeat'", Connect);
                Value = (string)command.ExecuteScalar();
                dataGridView_Game.Rows[5].Cells[1].Value = Value;
                SetLog(Value);

                //GQuests_Complete
                ////////////////////////////////////////////////////////////////////////////
                SetLog("GQuests_Complete");

                command = new SqlCommand("select definition from sys.check_constraints where parent_object_id = object_id('[dbo].[GQuests_Complete]') and name = 'CK_GQuests_Complete'", Connect);
                Value = (string)command.ExecuteScalar();
                dataGridView_Game.Rows[6].Cells[1].Value = Value;
                SetLog(Value);

                //GSkill
                ////////////////////////////////////////////////////////////////////////////
                SetLog("GSkill");

                command = new SqlCommand("select definition from sys.check_constraints where parent_object_id = object_id('[dbo].[GSkill]') and name = 'CK_GSkill'", Connect);
                Value = (string)command.ExecuteScalar();
                dataGridView_Game.Rows[7].Cells[1].Value = Value;
                SetLog(Value);
                
                //GSpirit
                ////////////////////////////////////////////////////////////////////////////
                SetLog("GSpirit");

                command = new SqlCommand("select definition from sys.check_constraints where parent_object_id = object_id('[dbo].[GSpirit]') and name = 'CK_GSpirit'", Connect);
                Value = (string)command.ExecuteScalar();
                dataGridView_Game.Rows[8].Cells[1].Value = Value;
                SetLog(Value);
                //GUnitNickName
                ////////////////////////////////////////////////////////////////////////////
                SetLog("GUnitNickName");

                command = new SqlCommand("select definition from sys.check_constraints where parent_object_id = object_id('[dbo].[GUnitNickName]') and name = 'CK_GUnitNickName'", Connect);
                Value = (string)command.ExecuteScalar();
                dataGridView_Game.Rows[9].Cells[1].Value = Value;
                SetLog(Value);

                //GUnitPet
                ////////////////////////////////////////////////////////////////////////////
                SetLog("GUnitPet");

                command = new SqlCommand("DBCC CHECKIDENT (N'GUnitPet',NORESEED)", Connect);
                command.CommandTimeout = 600;

                dataGridView_Game.CurrentCell = dataGridView_Game.Rows[10].Cells[0];
                command.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                // Any failure stops the remaining tables and leaves their cells blank; the message
                // is logged and shown.
                SetLog(e.Message.ToString());
                System.Windows.Forms.MessageBox.Show(e.Message.ToString(), this.InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally 
            {
                // Runs on both success and failure; if the exception came before the handler was
                // attached, the removal has no effect.
                Connect.InfoMessage -= new SqlInfoMessageEventHandler(OnInfoMessage); 
            }
        }
        #endregion
        
    }
}
