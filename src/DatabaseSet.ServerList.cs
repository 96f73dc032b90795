/*
 * This partial part of the DatabaseSet form edits the server list kept in the Statistics database,
 * and it also fills the database-merge pickers and colours the script-history grid. Picking a tree
 * node copies that server set's rows from dataGridView1 into fourteen address boxes, and the add
 * and modify buttons write those boxes back as seven LServerList rows, types 1 to 7, inside one
 * SqlTransaction. The methods share the form's command, reader, tran, adapter and tServerList
 * fields, so each one reassigns what it needs before use. Writes run only after the connection is
 * open, CheckText passes and CheckDuplicate agrees. ChangeDatabase("Statistics") is called before
 * the transaction begins.
 */
using System;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
namespace DatabaseConfigTool
{
    public partial class DatabaseSet : Form
    {
        /// <summary>
        /// Refills both merge combo boxes with the same database names and empties the merge grid,
        /// so no earlier choice or merge row survives a reload. It reuses the shared command field
        /// on whatever connection and database that command is already bound to.
        /// </summary>
        private void InitializeMergeDB()
        {
            // In LIKE each underscore matches exactly one character, so only names of "Game" plus
            // two characters qualify, e.g. Game01 or Game12. A null source_database_id excludes
            // database snapshots.
            command.CommandText = "select name from sys.databases where name like 'Game__' and source_database_id is null";
            comboBox_fromDB.Items.Clear();
            comboBox_fromDB.Text = "";
            comboBox_toDB.Items.Clear();
            comboBox_toDB.Text = "";
            dataGridView_Merge.Rows.Clear();

            try
            {
                //查找Game开头的数据库
                reader = command.ExecuteReader();
                // A blank first entry lets the user pick "no database" in either box.
                comboBox_fromDB.Items.Add("");
                comboBox_toDB.Items.Add("");
                while (reader.Read())
                {
                    comboBox_fromDB.Items.Add(reader.GetString(0));
                    comboBox_toDB.Items.Add(reader.GetString(0));
                }
            }
            catch (Exception ex)
            {
                // A failed query is written to the log and shown as a warning, so both combo boxes
                // keep just what was added before the error.
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // The reader is closed in finally because an open SqlDataReader holds its
                // connection, and the shared command cannot run anything else until it is closed.
                reader.Close();
            }
        }

        /// <summary>
        /// 设置脚本执行记录界面的颜色、脚本文件同名的字体删除。
        /// </summary>
        private void SetScriptListState()
        {
            // Every row goes back to black first, so colours from an earlier pass do not carry
            // over.
            foreach (DataGridViewRow row in this.dataGridView_Script.Rows)
            {
                row.DefaultCellStyle.ForeColor = Color.FromArgb(0, 0, 0);
            }
            // For each script row the colour comes from the database-version grid. Green means the
            // exact database's History contains the row's Ver. For "GAME" rows the colour combines
            // the results of all GameNN databases.
            foreach (DataGridViewRow row in this.dataGridView_Script.Rows)
            {
                //数据库ver相同的文字标绿
                foreach (DataGridViewRow dbVer in this.dataGridView_dbVer.Rows)
                {
                    // IndexOf does a substring test, so the Ver text only needs to appear
                    // somewhere inside History. It does not have to be a whole entry.
                    if (dbVer.Cells["DatabaseName"].Value.ToString() == row.Cells["DBName"].Value.ToString() &&
                                dbVer.Cells["History"].Value.ToString().IndexOf(row.Cells["Ver"].Value.ToString()) >= 0)
                    {
                        row.DefaultCellStyle.ForeColor = Color.FromArgb(0, 128, 0);
                    }
                    // Rows whose DBName is "GAME" in any case stand for every numbered game
                    // database at once.
                    if (row.Cells["DBName"].Value.ToString().ToUpper() == "GAME")
                    {
                        // With DBName "Game" the pattern is Game[0-9][0-9], case-insensitive and
                        // unanchored, so it matches GAME01 or game07 anywhere in the database
                        // name.
                        Regex r = new Regex(row.Cells["DBName"].Value.ToString() + @"[0-9][0-9]",
                            RegexOptions.IgnoreCase);
                        Match m = r.Match(dbVer.Cells["DatabaseName"].Value.ToString());
                        if (m.Success)
                        {
                            if (dbVer.Cells["History"].Value.ToString().IndexOf(row.Cells["Ver"].Value.ToString()) >= 0)
                            {
                                // Each matching database that has run the script sets the green
                                // channel to 128 and keeps red. Each one that has not sets red to
                                // 255 and keeps green. With Game01 done and Game02 not: (0,0,0)
                                // becomes (0,128,0) and then (255,128,0). With both done the row
                                // stays (0,128,0). With neither it ends at (255,0,0).
                                row.DefaultCellStyle.ForeColor = Color.FromArgb(row.DefaultCellStyle.ForeColor.R, 128, 0);
                            }
                            else
                            {
                                row.DefaultCellStyle.ForeColor = Color.FromArgb(255, row.DefaultCellStyle.ForeColor.G, 0);
                            }
                        }
                    }
                }
                //没有曾经执行过的脚本文件黑灰
                if (row.DefaultCellStyle.ForeColor == Color.FromArgb(255, 0, 0))
                {
                    // Pure red means no matching game database has run the script, and such rows
                    // are shown in plain black like scripts that were never run.
                    row.DefaultCellStyle.ForeColor = Color.FromArgb(0, 0, 0);
                }
                // Compares every pair of script rows. A row is struck out when another row names
                // the same non-empty DBObject with a Ver that String.CompareTo orders after it.
                // For example, with Ver "2" and "3" for one object, only the "2" row is struck.
                foreach (DataGridViewRow row2 in this.dataGridView_Script.Rows)
                {
                    foreach (DataGridViewRow row3 in this.dataGridView_Script.Rows)
                    {
                        //脚本文件同名的只执行不同版本的
                        if (row2.Cells["DBObject"].Value.ToString() != ""
                            && row2.Cells["DBObject"].Value.ToString() == row3.Cells["DBObject"].Value.ToString()
                            && row2.Cells["Ver"].Value.ToString().CompareTo(row3.Cells["Ver"].Value.ToString()) < 0)
                        {
                            Font font = new Font(this.dataGridView_Script.Font, FontStyle.Strikeout);
                            row2.DefaultCellStyle.Font = font;
                            // IsValid "0" marks the row as skipped. The break stops the search
                            // once one newer version has been found for row2.
                            row2.Cells["IsValid"].Value = "0";
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs a SELECT on the connect connection and returns the filled table. The adapter and
        /// tServerList fields are replaced on each call, so a table returned earlier is no longer
        /// the one those fields refer to.
        /// </summary>
        private DataTable GetData(string sqlCommand)
        {
            SqlCommand cmd = new SqlCommand(sqlCommand, connect);
            adapter = new SqlDataAdapter();
            adapter.SelectCommand = cmd;
            tServerList = new System.Data.DataTable();
            // The invariant culture keeps sorting and comparisons in the DataTable independent of
            // the machine's regional settings.
            tServerList.Locale = System.Globalization.CultureInfo.InvariantCulture;
            adapter.Fill(tServerList);
            return tServerList;
        }

        /// <summary>
        /// The node name doubles as the ServerSetID. Any node other than the one named "connect"
        /// loads that set into the input boxes, and the "connect" node clears them for a new entry.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Name != "connect")
            {
                string serverSetID = e.Node.Name;
                this.t_SetID.Text = serverSetID;
                // ismirror is false while the boxes are being cleared and refilled. It is set back
                // to true only after they reflect the selected set.
                ismirror = false;
                // Clearing all fourteen boxes first keeps a type the set lacks from showing the
                // previous set's address.
                Reset(this.t_CenterIP);
                Reset(this.t_CenterIPO);
                Reset(this.t_LoginIP);
                Reset(this.t_LoginIPO);
                Reset(this.t_GameIP);
                Reset(this.t_GameIPO);
                Reset(this.t_VillageIP);
                Reset(this.t_VillageIPO);
                Reset(this.t_ChatIP);
                Reset(this.t_ChatIPO);
                Reset(this.t_AgentIP);
                Reset(this.t_AgentIPO);
                Reset(this.t_VerifyIP);
                Reset(this.t_VerifyIPO);
                // Rows whose ServerSetID cell is null are skipped. If a set has two rows of the
                // same type, the later row's values stay in the boxes.
                foreach (DataGridViewRow row in this.dataGridView1.Rows)
                {
                    if (row.Cells["ServerSetID"].Value != null && row.Cells["ServerSetID"].Value.ToString() == serverSetID)
                    {
                        // ServerType 1 to 7 maps to the Center, Login, Game, Village, Chat, Agent
                        // and Verify box pairs. IP fills the first box and OutIP the box ending in
                        // O.
                        if (row.Cells["ServerType"].Value.ToString() == "1")
                        {
                            this.t_CenterIP.Text = row.Cells["IP"].Value.ToString();
                            this.t_CenterIPO.Text = row.Cells["OutIP"].Value.ToString();
                        }
                        if (row.Cells["ServerType"].Value.ToString() == "2")
                        {
                            this.t_LoginIP.Text = row.Cells["IP"].Value.ToString();
                            this.t_LoginIPO.Text = row.Cells["OutIP"].Value.ToString();
                        }
                        if (row.Cells["ServerType"].Value.ToString() == "3")
                        {
                            // Only the type-3 row supplies the set's name and user limit, and it
                            // becomes the single selected grid row.
                            this.t_ServerName.Text = row.Cells["Name"].Value.ToString();
                            this.t_GameIP.Text = row.Cells["IP"].Value.ToString();
                            this.t_GameIPO.Text = row.Cells["OutIP"].Value.ToString();
                            this.t_MaxUser.Text = row.Cells["MaxConcurrentUser"].Value.ToString();
                            dataGridView1.ClearSelection();
                            row.Selected = true;
                        }
                        if (row.Cells["ServerType"].Value.ToString() == "4")
                        {
                            this.t_VillageIP.Text = row.Cells["IP"].Value.ToString();
                            this.t_VillageIPO.Text = row.Cells["OutIP"].Value.ToString();
                        }
                        if (row.Cells["ServerType"].Value.ToString() == "5")
                        {
                            this.t_ChatIP.Text = row.Cells["IP"].Value.ToString();
                            this.t_ChatIPO.Text = row.Cells["OutIP"].Value.ToString();
                        }
                        if (row.Cells["ServerType"].Value.ToString() == "6")
                        {
                            this.t_AgentIP.Text = row.Cells["IP"].Value.ToString();
                            this.t_AgentIPO.Text = row.Cells["OutIP"].Value.ToString();
                        }
                        if (row.Cells["ServerType"].Value.ToString() == "7")
                        {
                            this.t_VerifyIP.Text = row.Cells["IP"].Value.ToString();
                            this.t_VerifyIPO.Text = row.Cells["OutIP"].Value.ToString();
                        }
                    }
                }
                ismirror = true;
            }
            else
            {
                // Selecting the "connect" node switches the form to entering a new set.
                NewRows();
            }
        }

        /// <summary>
        /// 输入界面复位为建立新行
        /// </summary>
        private void NewRows()
        {
            // Every address box plus the set-id and user-limit boxes are emptied. The server-name
            // box is left as it was.
            Reset(t_CenterIP);
            Reset(t_CenterIPO);
            Reset(t_LoginIP);
            Reset(t_LoginIPO);
            Reset(t_GameIP);
            Reset(t_GameIPO);
            Reset(t_VillageIP);
            Reset(t_VillageIPO);
            Reset(t_ChatIP);
            Reset(t_ChatIPO);
            Reset(t_AgentIP);
            Reset(t_AgentIPO);
            Reset(t_VerifyIP);
            Reset(t_VerifyIPO);
            Reset(t_SetID);
            Reset(t_MaxUser);
            Reset(t_SetID);
            // Setting SelectedNode raises AfterSelect for the parent, so the handler runs again
            // for that node. A node without a parent is left selected.
            if (treeView1.SelectedNode != null && treeView1.SelectedNode.Parent != null)
                treeView1.SelectedNode = treeView1.SelectedNode.Parent;
            dataGridView1.ClearSelection();
        }

        /// <summary>
        /// Starts a blank set and fills in 3000 as the default maximum concurrent users.
        /// </summary>
        private void b_new_Click(object sender, EventArgs e)
        {
            NewRows();
            t_MaxUser.Text = "3000";
        }


        /// <summary>
        /// 一次性添加七个服务器
        /// </summary>
        private void b_add_Click(object sender, EventArgs e)
        {
            // Nothing is written without an open connection. StatisticsValid must also accept
            // LServerList before any insert.
            if (Connect == null || Connect.State != System.Data.ConnectionState.Open)
                return;
            if (!StatisticsValid("LServerList"))
                return;
            // CheckText checks the numeric and address boxes. On failure the invalid-data status
            // is shown and nothing is inserted.
            if (!CheckText())
            {
                ShowStatus(InvalidDataStatus);
                return;
            }
            // CheckDuplicate with true is the add-mode check. When it refuses, it returns without
            // a status change here.
            if (!CheckDuplicate(true))
            {
                return;
            }
            if (Connect != null && Connect.State == System.Data.ConnectionState.Open)
            {
                // One parameterised INSERT is prepared and run seven times, once per server type,
                // with only the parameter values changed between runs.
                command = new SqlCommand("INSERT INTO LServerList(Name,ServerSetID,ServerType,IP,Port1,Port2,MaxConcurrentUser,ConcurrentUser,Enable,DBName,OutIP)\r\n"
                            + "VALUES(@Name,@ServerSetID,@ServerType,@IP,@Port1,@Port2,@MaxConcurrentUser,@ConcurrentUser,@Enable,@DBName,@OutIP)", Connect);
                command.Parameters.Add("@Name", SqlDbType.NVarChar, 20);
                command.Parameters.Add("@ServerSetID", SqlDbType.Int);
                command.Parameters.Add("@ServerType", SqlDbType.Int);
                command.Parameters.Add("@IP", SqlDbType.NVarChar, 15);
                command.Parameters.Add("@Port1", SqlDbType.Int);
                command.Parameters.Add("@Port2", SqlDbType.Int);
                command.Parameters.Add("@MaxConcurrentUser", SqlDbType.Int);
                command.Parameters.Add("@ConcurrentUser", SqlDbType.Int);
                command.Parameters.Add("@Enable", SqlDbType.Bit);
                command.Parameters.Add("@DBName", SqlDbType.NVarChar, 20);
                command.Parameters.Add("@OutIP", SqlDbType.NVarChar, 15);
                try
                {
                    // The database is switched before BeginTransaction so the whole transaction
                    // runs in Statistics.
                    Connect.ChangeDatabase("Statistics");
                    // All seven inserts and the proxy and square-table statements share this
                    // transaction, so an exception anywhere rolls them all back together.
                    tran = Connect.BeginTransaction();
                    command.Transaction = tran;

                    // Type 1 is named with the _Center suffix. The type-3 row uses the bare server
                    // name.
                    command.Parameters["@Name"].Value = t_ServerName.Text + "_Center";
                    // int.Parse can rely on CheckText having passed IsNumeric for t_SetID and
                    // t_MaxUser.
                    command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text);
                    command.Parameters["@ServerType"].Value = (byte)1;
                    command.Parameters["@IP"].Value = t_CenterIP.Text;
                    // Ports follow 20000 + type × 100 and the next number. Type 1 gets
                    // 20100/20101, and type 7 gets 20700/20701.
                    command.Parameters["@Port1"].Value = 20100;
                    command.Parameters["@Port2"].Value = 20101;
                    command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                    command.Parameters["@ConcurrentUser"].Value = 0;
                    // New servers start disabled with zero current users and an empty DBName.
                    command.Parameters["@Enable"].Value = false;
                    command.Parameters["@DBName"].Value = "";
                    command.Parameters["@OutIP"].Value = t_CenterIPO.Text;
                    // Prepare is called again before each run. The parameter types and sizes stay
                    // the same, and only the values change.
                    command.Prepare();
                    command.ExecuteNonQuery();

                    command.Parameters["@Name"].Value = t_ServerName.Text + "_Login";
                    command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text);
                    command.Parameters["@ServerType"].Value = (byte)2;
                    command.Parameters["@IP"].Value = t_LoginIP.Text;
                    command.Parameters["@Port1"].Value = 20200;
                    command.Parameters["@Port2"].Value = 20201;
                    command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                    command.Parameters["@ConcurrentUser"].Value = 0;
                    command.Parameters["@Enable"].Value = false;
                    command.Parameters["@DBName"].Value = "";
                    command.Parameters["@OutIP"].Value = t_LoginIPO.Text;
                    command.Prepare();
                    command.ExecuteNonQuery();

                    command.Parameters["@Name"].Value = t_ServerName.Text;
                    command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text);
                    command.Parameters["@ServerType"].Value = (byte)3;
                    command.Parameters["@IP"].Value = t_GameIP.Text;
                    command.Parameters["@Port1"].Value = 20300;
                    command.Parameters["@Port2"].Value = 20301;
                    command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                    command.Parameters["@ConcurrentUser"].Value = 0;
                    command.Parameters["@Enable"].Value = false;
                    command.Parameters["@DBName"].Value = "";
                    command.Parameters["@OutIP"].Value = t_GameIPO.Text;
                    command.Prepare();
                    command.ExecuteNonQuery();


                    command.Parameters["@Name"].Value = t_ServerName.Text + "_Village";
                    command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text);
                    command.Parameters["@ServerType"].Value = (byte)4;
                    command.Parameters["@IP"].Value = t_VillageIP.Text;
                    command.Parameters["@Port1"].Value = 20400;
                    command.Parameters["@Port2"].Value = 20401;
                    command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                    command.Parameters["@ConcurrentUser"].Value = 0;
                    command.Parameters["@Enable"].Value = false;
                    command.Parameters["@DBName"].Value = "";
                    command.Parameters["@OutIP"].Value = t_VillageIPO.Text;
                    command.Prepare();
                    command.ExecuteNonQuery();

                    command.Parameters["@Name"].Value = t_ServerName.Text + "_Chat";
                    command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text);
                    command.Parameters["@ServerType"].Value = (byte)5;
                    command.Parameters["@IP"].Value = t_ChatIP.Text;
                    command.Parameters["@Port1"].Value = 20500;
                    command.Parameters["@Port2"].Value = 20501;
                    command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                    command.Parameters["@ConcurrentUser"].Value = 0;
                    command.Parameters["@Enable"].Value = false;
                    command.Parameters["@DBName"].Value = "";
                    command.Parameters["@OutIP"].Value = t_ChatIPO.Text;
                    command.Prepare();
                    command.ExecuteNonQuery();

                    command.Parameters["@Name"].Value = t_ServerName.Text + "_DBAgent";
                    command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text);
                    command.Parameters["@ServerType"].Value = (byte)6;
                    command.Parameters["@IP"].Value = t_AgentIP.Text;
                    command.Parameters["@Port1"].Value = 20600;
                    command.Parameters["@Port2"].Value = 20601;
                    command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                    command.Parameters["@ConcurrentUser"].Value = 0;
                    command.Parameters["@Enable"].Value = false;
                    command.Parameters["@DBName"].Value = "";
                    command.Parameters["@OutIP"].Value = t_AgentIPO.Text;
                    command.Prepare();
                    command.ExecuteNonQuery();

                    command.Parameters["@Name"].Value = t_ServerName.Text + "_Verify";
                    command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text);
                    command.Parameters["@ServerType"].Value = (byte)7;
                    command.Parameters["@IP"].Value = t_VerifyIP.Text;
                    command.Parameters["@Port1"].Value = 20700;
                    command.Parameters["@Port2"].Value = 20701;
                    command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                    command.Parameters["@ConcurrentUser"].Value = 0;
                    command.Parameters["@Enable"].Value = false;
                    command.Parameters["@DBName"].Value = "";
                    command.Parameters["@OutIP"].Value = t_VerifyIPO.Text;
                    command.Prepare();
                    command.ExecuteNonQuery();

                    // Both proxy tables are emptied and rebuilt from every Center (type 1) and
                    // Login (type 2) row in LServerList, across all sets, each with ProxyID 0.
                    command.CommandText = "delete from LCenterProxy;\r\n"
                                        + "delete from LLoginProxy;\r\n"
                                        + "INSERT INTO LCenterProxy(ServerSetID,ServerUID,ProxyID)\r\n"
                                        + "select ServerSetID,UID,0 \r\n"
                                        + "from LServerList where ServerType = 1;\r\n"
                                        + "INSERT INTO LLoginProxy(ServerSetID,ServerUID,ProxyID)\r\n"
                                        + "select ServerSetID,UID,0\r\n"
                                        + "from dbo.LServerList where ServerType = 2;";
                    command.ExecuteNonQuery();

                    // The plaza names follow the Game Server tab's caption: English names when it
                    // reads "Game Server", Chinese names otherwise.
                    if (this.tab_GameServer.Text == "Game Server")
                    {
                        // Existing square rows for the game IP are deleted first, so the five
                        // plazas are replaced rather than duplicated.
                        command.CommandText =
                            "\r\ndelete from LSquareTable where IP = @IP" +
                            "\r\nINSERT INTO LSquareTable VALUES (@IP,3,N'Plaza 1')" +
                            "\r\nINSERT INTO LSquareTable VALUES (@IP,3,N'Plaza 2')" +
                            "\r\nINSERT INTO LSquareTable VALUES (@IP,3,N'Plaza 3')" +
                            "\r\nINSERT INTO LSquareTable VALUES (@IP,3,N'Plaza 4')" +
                            "\r\nINSERT INTO LSquareTable VALUES (@IP,3,N'Plaza 5')\r\n";
                    }
                    else
                    {
                        command.CommandText =
                            "\r\ndelete from LSquareTable where IP = @IP" +
                            "\r\nINSERT INTO LSquareTable VALUES (@IP,3,N'广场1')" +
                            "\r\nINSERT INTO LSquareTable VALUES (@IP,3,N'广场2')" +
                            "\r\nINSERT INTO LSquareTable VALUES (@IP,3,N'广场3')" +
                            "\r\nINSERT INTO LSquareTable VALUES (@IP,3,N'广场4')" +
                            "\r\nINSERT INTO LSquareTable VALUES (@IP,3,N'广场5')\r\n";
                    }
                    // The command still holds all eleven parameters. Only @IP appears in this
                    // batch, and it now carries the game server's inner IP.
                    command.Parameters["@IP"].Value = t_GameIP.Text;
                    command.ExecuteNonQuery();


                    // The commit comes before RefreshData so the reload reads the newly written
                    // rows.
                    tran.Commit();
                    ShowStatus(AddSuccessedStatus);
                    RefreshData();
                }
                catch (Exception ex)
                {
                    // Rollback undoes every insert and delete made in this transaction. The error
                    // is then logged and shown.
                    tran.Rollback();
                    SetLog(ex.Message.ToString());
                    MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// 一次性修改七个服务器
        /// </summary>
        private void b_Modify_Click(object sender, EventArgs e)
        {
            // Modifying needs an open connection, an accepted LServerList and a selected set node
            // that is not the "connect" node.
            if (Connect == null || Connect.State != System.Data.ConnectionState.Open)
                return;
            if (!StatisticsValid("LServerList"))
                return;
            if (treeView1.SelectedNode == null || treeView1.SelectedNode.Name == "connect")
                return;
            if (!CheckText())
            {
                ShowStatus(InvalidDataStatus);
                return;
            }
            // CheckDuplicate with false is the modify-mode check. When it refuses, the handler
            // returns.
            if (!CheckDuplicate(false))
            {
                return;
            }
            // Oldip takes the game server's IP as stored in the grid before any edits, so the
            // square-table rows can be moved from it to newip afterwards.
            string Oldip = "";
            string newip = t_GameIP.Text;
            if (treeView1.SelectedNode.Name != "connect")
            {
                string szID = treeView1.SelectedNode.Name;
                // t_SetID is overwritten with the selected node's name. The ServerSetID written
                // below and the missing-type check both use the selected set.
                this.t_SetID.Text = szID;
                foreach (DataGridViewRow row in this.dataGridView1.Rows)
                {
                    if (row.Cells["ServerSetID"].Value != null && row.Cells["ServerSetID"].Value.ToString() == szID)
                    {
                        if (row.Cells["ServerType"].Value.ToString() == "3")
                        {
                            Oldip = row.Cells["IP"].Value.ToString();
                        }
                    }
                }
            }

            // Each grid row becomes an upsert. The UPDATE matches by UID, and when @@rowcount is 0
            // the INSERT creates the row with the fixed ports, zero users, disabled state and
            // empty DBName.
            command = new SqlCommand("\r\n"
                        + "UPDATE LServerList\r\n"
                        + "   SET Name         = @Name\r\n"
                        + "      ,ServerSetID  = @ServerSetID\r\n"
                        + "      ,IP           = @IP\r\n"
                        + "      ,MaxConcurrentUser = @MaxConcurrentUser\r\n"
                        + "      ,OutIP        = @OutIP\r\n"
                        + " WHERE UID          = @UID\r\n"
                        + "if @@rowcount = 0 \r\n"
                        + "begin\r\n"
                        + "      INSERT \r\n"
                        + "        INTO LServerList\r\n"
                        + "            (Name\r\n"
                        + "            ,ServerSetID\r\n"
                        + "            ,ServerType\r\n"
                        + "            ,IP\r\n"
                        + "            ,Port1\r\n"
                        + "            ,Port2\r\n"
                        + "            ,MaxConcurrentUser\r\n"
                        + "            ,ConcurrentUser\r\n"
                        + "            ,Enable\r\n"
                        + "            ,DBName\r\n"
                        + "            ,OutIP)\r\n"
                        + "      VALUES\r\n"
                        + "            (@Name\r\n"
                        + "            ,@ServerSetID\r\n"
                        + "            ,@ServerType\r\n"
                        + "            ,@IP\r\n"
                        + "            ,@Port1\r\n"
                        + "            ,@Port2\r\n"
                        + "            ,@MaxConcurrentUser\r\n"
                        + "            ,0\r\n"
                        + "            ,0\r\n"
                        + "            ,''\r\n"
                        + "            ,@OutIP)\r\n"
                        + "end", Connect);
            // The UPDATE branch uses Name, ServerSetID, IP, MaxConcurrentUser, OutIP and UID. The
            // INSERT branch also needs ServerType and the two ports.
            command.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 20);
            command.Parameters.Add("@ServerSetID", System.Data.SqlDbType.Int);
            command.Parameters.Add("@IP", System.Data.SqlDbType.NVarChar, 15);
            command.Parameters.Add("@MaxConcurrentUser", System.Data.SqlDbType.Int);
            command.Parameters.Add("@OutIP", System.Data.SqlDbType.NVarChar, 15);
            command.Parameters.Add("UID", System.Data.SqlDbType.BigInt);

            command.Parameters.Add("@ServerType", System.Data.SqlDbType.TinyInt);
            // SmallInt holds up to 32767, which covers every port used here, 20100 to 20701.
            command.Parameters.Add("@Port1", System.Data.SqlDbType.SmallInt);
            command.Parameters.Add("@Port2", System.Data.SqlDbType.SmallInt);

            // The switch and BeginTransaction happen before the try. Everything inside the try
            // commits or rolls back as one unit.
            Connect.ChangeDatabase("Statistics");
            tran = Connect.BeginTransaction();
            command.Transaction = tran;
            try
            {

                //检查该Setid是否已缺少某个服务器
                string serverSetID = treeView1.SelectedNode.Name;

                // For each type 1 to 7 the grid is searched for a row of this set. A missing type
                // gets a new row added to the grid's bound DataTable.
                for (int serverType = 1; serverType <= 7; serverType++)
                {
                    bool findFlag = false;
                    foreach (DataGridViewRow row in this.dataGridView1.Rows)
                    {
                        if (row.Cells["ServerType"].Value.ToString() == serverType.ToString()
                            && row.Cells["ServerSetID"].Value.ToString() == t_SetID.Text)
                        {
                            findFlag = true;
                            break;
                        }
                    }
                    if (!findFlag)
                    {
                        // The row is added to the table behind the BindingSource, so it shows up
                        // in dataGridView1 and the loop below reaches it.
                        BindingSource bs = (BindingSource)dataGridView1.DataSource;
                        System.Data.DataTable dt = (System.Data.DataTable)bs.DataSource;
                        DataRow newRow = dt.Rows.Add(new object[] { });
                        // UID 0 goes into the upsert. When no LServerList row has that UID, the
                        // UPDATE changes nothing and the INSERT branch creates the missing server.
                        // For example, a set without type 6 gets a _DBAgent row on ports
                        // 20600/20601.
                        newRow["UID"] = 0;
                        newRow["ServerSetID"] = serverSetID;
                        newRow["ServerType"] = serverType;
                    }
                }

                // Only rows of the selected set are written, and each type's case fills its
                // parameters from the matching box pair.
                foreach (DataGridViewRow row in this.dataGridView1.Rows)
                {
                    if (row.Cells["ServerSetID"].Value.ToString() != serverSetID)
                        continue;
                    switch (row.Cells["ServerType"].Value.ToString())
                    {
                        case "1":
                            command.Parameters["@Name"].Value = t_ServerName.Text + "_Center";
                            command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text);
                            command.Parameters["@IP"].Value = t_CenterIP.Text;
                            command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                            command.Parameters["@OutIP"].Value = t_CenterIPO.Text;
                            // The grid's UID cell value is unboxed as int and sent as the BigInt
                            // UID parameter.
                            command.Parameters["UID"].Value = (int)row.Cells["UID"].Value;
                            command.Parameters["@ServerType"].Value = (byte)1;
                            command.Parameters["@Port1"].Value = 20100;
                            command.Parameters["@Port2"].Value = 20101;
                            command.Prepare();
                            command.ExecuteNonQuery();
                            break;
                        case "2":
                            command.Parameters["@Name"].Value = t_ServerName.Text + "_Login";
                            command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text); ;
                            command.Parameters["@IP"].Value = t_LoginIP.Text;
                            command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                            command.Parameters["@OutIP"].Value = t_LoginIPO.Text;
                            command.Parameters["UID"].Value = (int)row.Cells["UID"].Value;
                            command.Parameters["@ServerType"].Value = (byte)2;
                            command.Parameters["@Port1"].Value = 20200;
                            command.Parameters["@Port2"].Value = 20201;
                            command.Prepare();
                            command.ExecuteNonQuery();
                            break;
                        case "3":
                            command.Parameters["@Name"].Value = t_ServerName.Text;
                            command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text); ;
                            command.Parameters["@IP"].Value = t_GameIP.Text;
                            command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                            command.Parameters["@OutIP"].Value = t_GameIPO.Text;
                            command.Parameters["UID"].Value = (int)row.Cells["UID"].Value;
                            command.Parameters["@ServerType"].Value = (byte)3;
                            command.Parameters["@Port1"].Value = 20300;
                            command.Parameters["@Port2"].Value = 20301;
                            command.Prepare();
                            command.ExecuteNonQuery();
                            break;
                        case "4":
                            command.Parameters["@Name"].Value = t_ServerName.Text + "_Village";
                            command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text); ;
                            command.Parameters["@IP"].Value = t_VillageIP.Text;
                            command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                            command.Parameters["@OutIP"].Value = t_VillageIPO.Text;
                            command.Parameters["UID"].Value = (int)row.Cells["UID"].Value;
                            command.Parameters["@ServerType"].Value = (byte)4;
                            command.Parameters["@Port1"].Value = 20400;
                            command.Parameters["@Port2"].Value = 20401;
                            command.Prepare();
                            command.ExecuteNonQuery();
                            break;
                        case "5":
                            command.Parameters["@Name"].Value = t_ServerName.Text + "_Chat";
                            command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text); ;
                            command.Parameters["@IP"].Value = t_ChatIP.Text;
                            command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                            command.Parameters["@OutIP"].Value = t_ChatIPO.Text;
                            command.Parameters["UID"].Value = (int)row.Cells["UID"].Value;
                            command.Parameters["@ServerType"].Value = (byte)5;
                            command.Parameters["@Port1"].Value = 20500;
                            command.Parameters["@Port2"].Value = 20501;
                            command.Prepare();
                            command.ExecuteNonQuery();
                            break;
                        case "6":
                            command.Parameters["@Name"].Value = t_ServerName.Text + "_DBAgent";
                            command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text); ;
                            command.Parameters["@IP"].Value = t_AgentIP.Text;
                            command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                            command.Parameters["@OutIP"].Value = t_AgentIPO.Text;
                            command.Parameters["UID"].Value = (int)row.Cells["UID"].Value;
                            command.Parameters["@ServerType"].Value = (byte)6;
                            command.Parameters["@Port1"].Value = 20600;
                            command.Parameters["@Port2"].Value = 20601;
                            command.Prepare();
                            command.ExecuteNonQuery();
                            break;
                        case "7":
                            command.Parameters["@Name"].Value = t_ServerName.Text + "_Verify";
                            command.Parameters["@ServerSetID"].Value = int.Parse(t_SetID.Text); ;
                            command.Parameters["@IP"].Value = t_VerifyIP.Text;
                            command.Parameters["@MaxConcurrentUser"].Value = int.Parse(t_MaxUser.Text);
                            command.Parameters["@OutIP"].Value = t_VerifyIPO.Text;
                            command.Parameters["UID"].Value = (int)row.Cells["UID"].Value;
                            command.Parameters["@ServerType"].Value = (byte)7;
                            command.Parameters["@Port1"].Value = 20700;
                            command.Parameters["@Port2"].Value = 20701;
                            command.Prepare();
                            command.ExecuteNonQuery();
                            break;
                    }//switch 
                }//foreach   
                // The same command and transaction are reused. The game IP is moved in
                // LSquareTable, so the plazas follow a changed address.
                command.CommandText = "UPDATE LSquareTable SET IP = @IP WHERE IP = @OldIP";
                command.Parameters["@IP"].Value = newip;
                // @OldIP is added only now because the upsert batch does not use it. The earlier
                // parameters stay attached but unused.
                command.Parameters.Add("@OldIP", System.Data.SqlDbType.NVarChar, 15).Value = Oldip;
                command.ExecuteNonQuery();
                // Commit comes before the status and reload so the refreshed grid shows the stored
                // values.
                tran.Commit();
                ShowStatus(ModifySuccessedStatus);
                RefreshData();
            }
            catch (Exception ex)
            {
                // Any failure in the upserts or the square update rolls back the whole
                // modification. The grid may still hold the rows added for missing types until the
                // next refresh.
                tran.Rollback();
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Both buttons call this before writing. It returns false at the first bad box, so the
        /// order decides which check fails first.
        /// </summary>
        private bool CheckText()
        {
            // The set id and user limit must pass IsNumeric, and int.Parse in the add and modify
            // handlers depends on that.
            if (!IsNumeric(t_SetID)) return false;
            if (!IsNumeric(t_MaxUser)) return false;
            // All fourteen address boxes, the inner and outer address for each of the seven types,
            // must pass IsIP.
            if (!IsIP(t_CenterIP)) return false;
            if (!IsIP(t_CenterIPO)) return false;
            if (!IsIP(t_LoginIP)) return false;
            if (!IsIP(t_LoginIPO)) return false;
            if (!IsIP(t_GameIP)) return false;
            if (!IsIP(t_GameIPO)) return false;
            if (!IsIP(t_VillageIP)) return false;
            if (!IsIP(t_VillageIPO)) return false;
            if (!IsIP(t_ChatIP)) return false;
            if (!IsIP(t_ChatIPO)) return false;
            if (!IsIP(t_AgentIP)) return false;
            if (!IsIP(t_AgentIPO)) return false;
            if (!IsIP(t_VerifyIP)) return false;
            if (!IsIP(t_VerifyIPO)) return false;
            return true;
        }
    }
}
