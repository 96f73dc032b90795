/*
 * Handles the form's database maintenance over one shared SQL Server connection, Connect, and most
 * handlers reuse the shared command field and report exceptions through SetLog plus a warning box.
 * Server-set deletion and license-address saving first confirm the Statistics database and the
 * target table through StatisticsValid, which leaves the connection switched to Statistics. A
 * script chosen in dataGridView_Script is split on GO separators and run against each database in
 * dataGridView_dbVer whose name and history fit. In each database where every batch succeeded, a
 * version-marker type is then created. Database creation checks the target folder with
 * xp_fileexist, then runs a CREATE DATABASE template for each ticked checkbox while stepping a
 * progress bar. The folder tree is filled lazily through xp_dirtree using a placeholder child
 * node.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Data;

namespace DatabaseConfigTool
{
    public partial class DatabaseSet : Form
    {
        //共通--验证工作部分

        /// <summary>
        /// 检查ServerName和SetID的唯一性
        /// </summary>
        private bool CheckDuplicate(bool all)
        {
            //inUse
            string inUse = "";
            // With no selected node, inUse stays empty, so when all is false only a row whose
            // ServerSetID text is empty is skipped.
            if (treeView1.SelectedNode != null)
                inUse = treeView1.SelectedNode.Name;

            //检查唯一性
            foreach (DataGridViewRow dr in dataGridView1.Rows)
            {
                if (!all && dr.Cells["ServerSetID"].Value.ToString() == inUse)//所检查对象
                    continue;
                // Name is tested before ServerSetID, so a row that clashes on both reports only
                // the name.
                if (t_ServerName.Text == dr.Cells["Name"].Value.ToString())
                {
                    ShowStatus(DuplicateServerNameStatus);
                    t_ServerName.Focus();
                    return false;
                }
                if (t_SetID.Text == dr.Cells["ServerSetID"].Value.ToString())
                {
                    ShowStatus(DuplicateServerSetID);
                    t_SetID.Focus();
                    return false;
                }
            }   //检查唯一性
            return true;
        }



        /// <summary>
        /// Passes each per-server address box, and t_CenterIPO, to ShareText with the changed box
        /// as sender. If ShareText changes t_CenterIPO's text, that box's own TextChanged handler
        /// below runs in turn and reaches the ...IPO boxes.
        /// </summary>
        private void t_CenterIP_TextChanged(object sender, EventArgs e)
        {
            ShareText(t_LoginIP, sender);
            ShareText(t_GameIP, sender);
            ShareText(t_VillageIP, sender);
            ShareText(t_ChatIP, sender);
            ShareText(t_AgentIP, sender);
            ShareText(t_VerifyIP, sender);
            ShareText(t_CenterIPO, sender);
        }
        /// <summary>
        /// Does the same for the second address set: each ...IPO box is passed to ShareText with
        /// t_CenterIPO as sender.
        /// </summary>
        private void t_CenterIPO_TextChanged(object sender, EventArgs e)
        {
            ShareText(t_LoginIPO, sender);
            ShareText(t_GameIPO, sender);
            ShareText(t_VillageIPO, sender);
            ShareText(t_ChatIPO, sender);
            ShareText(t_AgentIPO, sender);
            ShareText(t_VerifyIPO, sender);
        }

        /// <summary>
        /// Deletes the server set whose numeric ID is in t_SetID from Statistics.LServerList. It
        /// then rebuilds both proxy tables from the remaining rows and removes LSquareTable rows
        /// for the current game address. If any guard fails (no open connection, blank or
        /// non-numeric ID, missing Statistics table), the method returns before any statement runs.
        /// </summary>
        private void b_del_Click(object sender, EventArgs e)
        {
            if (Connect == null || Connect.State != ConnectionState.Open) return;

            if (t_SetID.Text.Trim().Length == 0) return;

            if (!IsNumeric(t_SetID))
                return;

            if (!StatisticsValid("LServerList")) 
                return;

            try
            {
                Connect.ChangeDatabase("Statistics");
                command = new SqlCommand(
                    "delete from LServerList where ServerSetID = @ServerSetID"
                    ,Connect
                    );
                command.Parameters.Add("ServerSetID", SqlDbType.Int);
                command.Parameters["ServerSetID"].Value = int.Parse(t_SetID.Text);
                command.Prepare();
                command.ExecuteNonQuery();
                // Both proxy tables are emptied and refilled from the updated LServerList. Every
                // ServerType 1 row gets an LCenterProxy entry and every ServerType 2 row an
                // LLoginProxy entry, each with ProxyID 0. This has to run after the delete above,
                // or the removed servers would be copied back in.
                command.CommandText = "delete from LCenterProxy;\r\n"
                                    + "delete from LLoginProxy;\r\n"
                                    + "INSERT INTO LCenterProxy(ServerSetID,ServerUID,ProxyID)\r\n"
                                    + "select ServerSetID,UID,0 \r\n"
                                    + "from LServerList where ServerType = 1;\r\n"
                                    + "INSERT INTO LLoginProxy(ServerSetID,ServerUID,ProxyID)\r\n"
                                    + "select ServerSetID,UID,0\r\n"
                                    + "from dbo.LServerList where ServerType = 2;";
                command.ExecuteNonQuery();
                // Rows are matched on the exact text of t_GameIP, not on the set ID.
                command.CommandText = "DELETE FROM LSquareTable WHERE IP = @IP";
                command.Parameters.AddWithValue("@IP", t_GameIP.Text);
                command.ExecuteNonQuery();
                // The status and refresh happen only if all three statements succeeded. Earlier
                // statements stay applied when a later one throws, because no transaction wraps
                // them.
                ShowStatus(DelSuccessedStatus);
                RefreshData();
            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
            }
        }

        #region 数据Script脚本页面事件处理
        /// <summary>
        /// Shows the script text from the current row's fifth column (index 4, chosen by position)
        /// in the preview box. The box is cleared first, so a row with a null or DBNull script
        /// leaves the preview empty. Bare "\n" line ends are widened to "\r\n" because a multiline
        /// TextBox breaks lines only on CRLF.
        /// </summary>
        private void dataGridView_Script_CurrentCellChanged(object sender, EventArgs e)
        {
            t_script_preview.Text = "";
            if (dataGridView_Script.CurrentRow != null
                && dataGridView_Script.CurrentRow.Cells[4] != null
                && dataGridView_Script.CurrentRow.Cells[4].Value != null
                )
            {
                object obj = dataGridView_Script.CurrentRow.Cells[4].Value;
                if(obj.GetType() != typeof(DBNull))
                {
                    t_script_preview.Text = ((string)obj).Replace("\n", "\r\n");
                }
            }
        }

        private void b_scriptRefresh_Click(object sender, EventArgs e)
        {
            // Both loaders are called before SetScriptListState.
            InitializeDatabaseVer();
            InitializeScriptFiles();
            SetScriptListState();
        }

        /// <summary>
        /// Runs the script in the current dataGridView_Script row against every matching database
        /// row in dataGridView_dbVer, and does nothing for a row whose IsValid cell is "0". For
        /// each database, the script is split into batches and run in order; if none failed, a
        /// "Ver:&lt;Ver&gt;" marker type is created there. InitializeDatabaseVer is called at the
        /// end even when nothing ran.
        /// </summary>
        private void b_Execute_Click(object sender, EventArgs e)
        {
            if (Connect == null || Connect.State != ConnectionState.Open) return;
            if (dataGridView_Script.RowCount > 0 && dataGridView_Script.CurrentRow != null)
            {
                if (dataGridView_Script.CurrentRow.Cells["IsValid"].Value.ToString() == "0")
                {
                    return;
                }
                string dbName, afterVer, beforeVer = "";
                dbName = (string)dataGridView_Script.CurrentRow.Cells["DBName"].Value;
                afterVer = (string)dataGridView_Script.CurrentRow.Cells["Ver"].Value;
                // BeforeVer may be DBNull; beforeVer then stays empty and no prerequisite version
                // is required.
                if (dataGridView_Script.CurrentRow.Cells["BeforeVer"].Value.GetType() != typeof(DBNull))
                    beforeVer = (string)dataGridView_Script.CurrentRow.Cells["BeforeVer"].Value;
                string sqlScripts = (string)dataGridView_Script.CurrentRow.Cells["sqlScript"].Value;
                // Appending "\r\nGO" ends the last batch with a separator, so text after the
                // script's final GO also runs. For example, "A\nGO\nB" becomes
                // "A\r\nGO\r\nB\r\nGO", which runs "A\r\n" and then "\r\nB\r\n".
                sqlScripts = sqlScripts.Replace("\n", "\r\n") + "\r\nGO";

                string currDatabaseName,currDatabaseVer,currDatabaseHistory;
                int pos_a,pos_b;
                bool hasError = false;

                foreach (DataGridViewRow dr in dataGridView_dbVer.Rows)
                {
                    HideStatus();
                    currDatabaseName = (string)dr.Cells["DatabaseName"].Value;
                    currDatabaseVer = (string)dr.Cells["Version"].Value;
                    currDatabaseHistory = (string)dr.Cells["History"].Value;
                    // A database matches when its full name, or its first four characters, equal
                    // DBName, ignoring case. A script for "Game" matches Game01 and Game02, while
                    // a script for "Game01" matches only Game01.
                    if (  //数据库名必须相同
                        currDatabaseName.ToUpper() != dbName.ToUpper()
                        && currDatabaseName.Substring(0, 4).ToUpper() != dbName.ToUpper()
                        ) continue;
                    // A database whose History already contains "VER:<afterVer>;" (ignoring case)
                    // is skipped as already done. With afterVer "1.0" the search text is
                    // "VER:1.0;", so the trailing semicolon stops a history holding only
                    // "VER:1.05;" from counting.
                    if (currDatabaseHistory.ToUpper().IndexOf
                            ("VER:" + afterVer.ToUpper() + ";") != -1)
                    {
                        SetLog("Executed! Skip Database " + currDatabaseName + " !");
                        continue;
                    }
                    // When the script names a BeforeVer, the database must already list that
                    // version in History or it is skipped.
                    if (beforeVer.Trim().Length != 0)
                    {
                        if (currDatabaseHistory.ToUpper().IndexOf
                            ("VER:" + beforeVer.ToUpper() + ";") == -1)
                        {
                            SetLog("Must beforeVer, Skip Database " + currDatabaseName + " !");
                            continue;
                        }
                    }
                    
                  #region  Step1:执行脚本
                    pos_a = 0;
                    pos_b = 0;
                    hasError = false;
                    // The message handler is attached only while this database's batches run.
                    // Removing it with a new delegate instance works because delegates with the
                    // same target and method compare equal.
                    Connect.InfoMessage += new SqlInfoMessageEventHandler(OnSQLExecuteMessage);
                    pos_b = 0;
                    // Searches for each "GO" that stands alone. Text from pos_a up to an accepted
                    // GO forms one batch.
                    while (sqlScripts.IndexOf("GO", pos_b, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        pos_b = sqlScripts.IndexOf("GO", pos_b, StringComparison.OrdinalIgnoreCase);
                        // A match is rejected when the character after it (if there is one) or the
                        // character before it (if pos_b > 0) is not a space, tab, CR or LF. The
                        // search then resumes two characters later. In "GOTO" the following 'T'
                        // rejects it, and in "LOGO" the preceding 'O' does; in "\r\nGO\r\n" both
                        // neighbours are line breaks, so it is accepted.
                        if (
                          (pos_b + 2 < sqlScripts.Length &&
                          sqlScripts.Substring(pos_b + 2, 1) != " " &&
                          sqlScripts.Substring(pos_b + 2, 1) != "\r" &&
                          sqlScripts.Substring(pos_b + 2, 1) != "\t" &&
                          sqlScripts.Substring(pos_b + 2, 1) != "\n") ||
                          (pos_b > 0 &&
                          sqlScripts.Substring(pos_b -1, 1) != " " &&
                          sqlScripts.Substring(pos_b -1, 1) != "\r" &&
                          sqlScripts.Substring(pos_b -1, 1) != "\t" &&
                          sqlScripts.Substring(pos_b -1, 1) != "\n")
                            )
                        {
                            pos_b += 2;
                            continue;
                        }

                        // The GO itself is excluded from the batch, and pos_a moves past it below,
                        // so each separator starts the next batch.
                        string cmdText = sqlScripts.Substring(pos_a, pos_b - pos_a);
                        try
                        {
                            // The database is switched only when the name differs: the first batch
                            // for each database moves the connection there and later batches stay.
                            if (Connect.Database.ToUpper() != currDatabaseName.ToUpper())
                                Connect.ChangeDatabase(currDatabaseName);
                            command = new SqlCommand(cmdText, Connect);
                            command.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            // A failed batch is reported but later batches still run. It sets
                            // hasError, so no version marker is written for this database.
                            SetLog(ex.Message.ToString());
                            MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            hasError = true;
                        }
                        finally
                        {
                        }
                        pos_b += 2;
                        pos_a = pos_b;
                        // DoEvents lets the form repaint and handle pending messages between
                        // batches, since the whole run happens on the UI thread.
                        Application.DoEvents();
                    }
                    Connect.InfoMessage -= new SqlInfoMessageEventHandler(OnSQLExecuteMessage);
                  #endregion

                    #region 更新版本信息
                    // The version is recorded by creating a user-defined type named
                    // "Ver:<afterVer>" (guarded by an existence check) and tagging it with a
                    // CreateDate extended property that holds the local time. The name has the
                    // same "Ver:" form that the history check above searches for.
                    if (!hasError)
                    {
                        try
                        {
                            if (Connect.Database.ToUpper() != currDatabaseName.ToUpper())
                                Connect.ChangeDatabase(currDatabaseName);
                            command = new SqlCommand( 
                                "if not exists (select * from sys.types where name = 'Ver:"
                                 + afterVer + "') CREATE TYPE [dbo].[Ver:"
                                 + afterVer + "] FROM [int] NULL"
                                 ,Connect);
                            command.ExecuteNonQuery();
                            command = new SqlCommand(
                        "EXEC sys.sp_addextendedproperty @name=N'CreateDate', @value=N'"
                             +DateTime.Now.ToString()+"' "
                             +", @level0type=N'SCHEMA', @level0name=N'dbo', @level1type=N'TYPE', @level1name=N'Ver:"
                             +afterVer+  "'"
                            , Connect);
                            command.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            SetLog(ex.Message.ToString());
                            MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        finally
                        {
                        }
                        ShowStatus(ExecuteSuccessedStatus);
                    }
                    // hasError is cleared here and again before each database's batches, so one
                    // database's failure never blocks another's marker.
                    hasError = false;

                    #endregion
                }
            }
            // Runs whenever the connection guard passes, whether or not any script row was
            // executed.
            InitializeDatabaseVer();
        }

        /// <summary>
        /// Runs every script row in grid order by making each one current and calling
        /// b_Execute_Click, which reads CurrentRow. Each call ends with InitializeDatabaseVer
        /// before the next row is selected, so a later row's BeforeVer check runs after that step.
        /// For a prerequisite to be met, a script must come after the one that applies it.
        /// </summary>
        private void b_ExecuteAll_Click(object sender, EventArgs e)
        {
            foreach(DataGridViewRow dr in dataGridView_Script.Rows)
            {
                dr.Selected = true;
                // Setting CurrentCell is what moves CurrentRow; marking the row Selected alone
                // would not change which row b_Execute_Click runs.
                dataGridView_Script.CurrentCell = dr.Cells[0];
                b_Execute_Click(sender, e);
                Application.DoEvents();
            }
        }


        private void dataGridView_Script_VisibleChanged(object sender, EventArgs e)
        {
            // Recomputes the script list state whenever the grid is shown or hidden.
            SetScriptListState();
        }

        #endregion


        #region  许可证服务器地址事件
        /// <summary>
        /// Replaces the whole LLicenseServerInfo table with two rows, one for each address and port
        /// pair, both written into the IP1 and Port1 columns. All four inputs are validated before
        /// the delete, so a bad address or port leaves the table untouched.
        /// </summary>
        private void b_ModifyLicense_Click(object sender, EventArgs e)
        {
            if (Connect == null || Connect.State != ConnectionState.Open) return;
            if (!StatisticsValid("LLicenseServerInfo")) 
                return;
            if (!IsIP(t_LicenseIP1)) return;
            if (!IsNumeric(t_LicensePort1, true)) return;
            if (!IsIP(t_LicenseIP2)) return;
            if (!IsNumeric(t_LicensePort2, true)) return;
            // Ports are parsed from trimmed text after IsNumeric accepted them; the address text
            // is stored as typed.
            string ip1 = t_LicenseIP1.Text;
            int port1 = int.Parse(t_LicensePort1.Text.Trim());
            string ip2 = t_LicenseIP2.Text;
            int port2 = int.Parse(t_LicensePort2.Text.Trim());

            try
            {
                Connect.ChangeDatabase("Statistics");
                // The delete and the two inserts are separate statements with no transaction, so a
                // failure after the delete leaves the table empty or holding only the first row.
                command = new SqlCommand("DELETE FROM LLicenseServerInfo"
                                                , Connect);
                command.ExecuteNonQuery();
                command = new SqlCommand("INSERT INTO LLicenseServerInfo(IP1,Port1) VALUES(@IP1,@Port1)"
                                                , Connect);
                command.Parameters.Add("@IP1", SqlDbType.NVarChar, 15);
                command.Parameters.Add("@Port1", SqlDbType.Int);
                command.Parameters["@IP1"].Value = ip1;
                command.Parameters["@Port1"].Value = port1;
                command.Prepare();
                command.ExecuteNonQuery();

                // A fresh command is built for the second row, with the same column names as the
                // first.
                command = new SqlCommand("INSERT INTO LLicenseServerInfo(IP1,Port1) VALUES(@IP1,@Port1)"
                                                , Connect);
                command.Parameters.Add("@IP1", SqlDbType.NVarChar, 15);
                command.Parameters.Add("@Port1", SqlDbType.Int);
                command.Parameters["@IP1"].Value = ip2;
                command.Parameters["@Port1"].Value = port2;
                command.Prepare();
                command.ExecuteNonQuery();

                // InitializeLicense runs only after both inserts succeed.
                InitializeLicense();
            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
            }
        }


        #endregion

        #region LimitTextNumeric

        /// <summary>
        /// Shared by the port boxes. A numeric value above 65535, the largest TCP/UDP port number,
        /// is replaced with the fixed text "30018". Setting Text raises this handler again, but
        /// that value passes the check, so it does not repeat. Empty text is not changed by this
        /// handler.
        /// </summary>
        private void t_LicensePort_TextChanged(object sender, EventArgs e)
        {
            TextBox currText = (TextBox)sender;
            if (currText.Text.Trim().Length > 0)
            {
                if (IsNumeric(currText, true))
                {
                    if (int.Parse(currText.Text.Trim()) > 65535)
                    {
                        currText.Text = "30018";
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Filters the script grid's BindingSource to rows whose DBName equals the chosen text, or
        /// clears the filter when the text is blank, then recalculates the list state. Single
        /// quotes are doubled for the filter expression syntax, so a'b becomes 'a''b'. The cast
        /// requires DataSource to be a BindingSource.
        /// </summary>
        private void comboBox_ScriptDBFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selectedItem = ((ComboBox)sender).Text;
            if (selectedItem.Trim() == "")
            {
                if (dataGridView_Script.DataSource != null)
                {
                    ((BindingSource)dataGridView_Script.DataSource).Filter = "";
                }
            }
            else
            {
                if (dataGridView_Script.DataSource != null)
                {
                    ((BindingSource)dataGridView_Script.DataSource).Filter = "DBName = '" + selectedItem.Replace("'", "''") + "'";
                }
            }
            SetScriptListState();
        }

        #region 验证数据库是否存在
        /// <summary>
        /// Returns true only if the Statistics database exists and object_id finds tableName in it;
        /// any exception is logged, shown and turned into false. The connection is left on
        /// Statistics whenever the database exists, even when the table is then not found.
        /// </summary>
        private bool StatisticsValid(string tableName)
        {
            try
            {
                command = new SqlCommand("select db_id(N'Statistics')", Connect);
                object rd = command.ExecuteScalar();
                // db_id returns NULL for a missing database, which ExecuteScalar hands back as
                // DBNull; null is tested as well.
                if (rd == null || rd.GetType() == typeof(DBNull)) return false;

                Connect.ChangeDatabase("Statistics");

                // object_id resolves the name in the current database, which is why the switch to
                // Statistics comes first. A null tableName is sent as "", which yields NULL and so
                // false.
                command = new SqlCommand("select object_id(@tableName)", Connect);
                command.Parameters.AddWithValue("@tableName", tableName ?? "");
                rd = command.ExecuteScalar();
                if (rd == null || rd.GetType() == typeof(DBNull)) return false;

            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
            }
            return true;
        }
        /// <summary>
        /// Checks existence through catalog queries without switching databases. "select 1" yields
        /// no row when the Account database or the named object is missing, and ExecuteScalar then
        /// returns null. A null or empty tableName checks only the database. The object lookup
        /// matches a name in Account.sys.objects in any schema and of any object type.
        /// </summary>
        private bool AccountValid(string tableName)
        {
            try
            {
                command = new SqlCommand("select 1 from sys.databases where name = N'Account'", Connect);
                object rd = command.ExecuteScalar();
                if (rd == null) return false;
                if (tableName != null && tableName != "")
                {
                    command = new SqlCommand("select 1 from Account.sys.objects where name = @tableName", Connect);
                    command.Parameters.AddWithValue("@tableName", tableName);
                    rd = command.ExecuteScalar();
                    if (rd == null) return false;
                }
            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
            }
            return true;
        }
        /// <summary>
        /// Uses the same pattern as AccountValid for a database named by the caller. The name is a
        /// parameter in the sys.databases lookup. For the object lookup it has to be embedded in a
        /// three-part name, so it is bracket-quoted with each ']' doubled: "a]b" becomes [a]]b].
        /// </summary>
        private bool GameValid(string dbName, string tableName)
        {
            try
            {
                command = new SqlCommand("select 1 from sys.databases where name = @dbName", Connect);
                command.Parameters.AddWithValue("@dbName", dbName ?? "");
                object rd = command.ExecuteScalar();
                if (rd == null) return false;
                if (tableName != null && tableName != "")
                {
                    command = new SqlCommand("select 1 from [" + dbName.Replace("]", "]]") + "].sys.objects where name = @tableName", Connect);
                    command.Parameters.AddWithValue("@tableName", tableName);
                    rd = command.ExecuteScalar();
                    if (rd == null) return false;
                }
             }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
            }
            return true;
        }
        /// <summary>
        /// Uses the same pattern as AccountValid against the Shop database.
        /// </summary>
        private bool ShopValid(string tableName)
        {
            try
            {
                command = new SqlCommand("select 1 from sys.databases where name = N'Shop'", Connect);
                object rd = command.ExecuteScalar();
                if (rd == null) return false;
                if (tableName != null && tableName != "")
                {
                    command = new SqlCommand("select 1 from Shop.sys.objects where name = @tableName", Connect);
                    command.Parameters.AddWithValue("@tableName", tableName);
                    rd = command.ExecuteScalar();
                    if (rd == null) return false;
                }
            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
            }
            return true;
        }


        #endregion

     #region 数据库管理标签页事件

        /// <summary>
        /// Loads a folder node's subfolders from the SQL Server host when the node is first
        /// expanded. An unloaded node carries one placeholder child named "NoExpand!", which makes
        /// the tree show an expand marker. The placeholder is replaced by the real subfolders once;
        /// later expansions find real children and do nothing. Without an open connection the
        /// expansion is cancelled.
        /// </summary>
        private void dbPath_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (Connect == null || Connect.State != ConnectionState.Open)
            {
                e.Cancel = true;
                return;
            }
            TreeNode currNode = e.Node;
            // FullPath joins node texts from the root with the tree's PathSeparator. With the
            // default "\" separator, a root "D:" and a child "Data" give "D:\Data".
            string parentPath = currNode.FullPath;
            if (currNode.FirstNode != null
                && currNode.FirstNode.Name == "NoExpand!")
            {
                // The placeholder is removed before the query, so if the query fails the node is
                // left with no children.
                currNode.Nodes.Clear();
                try
                {
                    // xp_dirtree with depth 1 and the file flag 1 lists the folder's immediate
                    // entries as subdirectory, depth and file columns. A file value of 0 marks a
                    // folder, so files are kept out of the tree.
                    command = new SqlCommand("EXEC master.dbo.xp_dirtree @path, 1, 1 ", Connect);
                    command.Parameters.AddWithValue("@path", parentPath);
                    reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        if (reader.GetInt32(2) == 0)
                        {
                            string newPath = reader.GetString(0);
                            TreeNode newNodeEx = currNode.Nodes.Add(newPath, newPath);
                            // Each new folder gets its own placeholder so it can be expanded
                            // later.
                            newNodeEx.Nodes.Add("NoExpand!", "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    SetLog(ex.Message.ToString());
                    MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                finally
                {
                    // reader is a shared field. Closing it here frees the connection for the next
                    // command, since only one reader can be open on it.
                    reader.Close();
                }
            }
        }

        private void dbPath_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode currNode = e.Node;
            // The selected folder's full path goes into t_path, which b_createDB_Click reads as
            // the creation target.
            t_path.Text = currNode.FullPath;
        }

        private void b_pathRefresh_Click(object sender, EventArgs e)
        {
            // Refreshes the folder tree, the existing-database list and the game list together.
            InitializeDbPath();
            InitializeExistDB();
            InitializeGameList();
        }
        private void numericGameBegin_ValueChanged(object sender, EventArgs e)
        {
            // Keeps begin ≤ end: moving begin past end pulls end up to match. That change raises
            // end's handler, which finds the pair ordered and does nothing.
            if (numericGameBegin.Value > numericGameEnd.Value)
            {
                numericGameEnd.Value = numericGameBegin.Value;
            }
        }
        private void numericGameEnd_ValueChanged(object sender, EventArgs e)
        {
            // The mirror rule: moving end below begin pulls begin down to it.
            if (numericGameBegin.Value > numericGameEnd.Value)
            {
                numericGameBegin.Value = numericGameEnd.Value;
            }
        }
        /// <summary>
        /// Creates each ticked database in t_path's folder, in the fixed order Account, the Game
        /// range, Shop, Statistics, renbezo, renbezo_Analysis, Limit. Each one is built from a
        /// template and set to simple recovery, the progress bar steps once for each database, and
        /// its checkbox is cleared once that step succeeds. The finally block re-enables the
        /// controls and calls InitializeExistDB whatever happens.
        /// </summary>
        private void b_createDB_Click(object sender, EventArgs e)
        {
            int totalProgress = 0;
            string path = "";

            if (Connect == null || Connect.State != ConnectionState.Open) return;
            if (c_CreateAccount.Checked) totalProgress++;
            // The game count is inclusive. With begin 1, end 3, and Account and Shop ticked, the
            // total is 1 + 3 + 1 = 5 steps.
            if (c_CreateGame.Checked) totalProgress += (int)(numericGameEnd.Value - numericGameBegin.Value)+1;
            if (c_CreateShop.Checked) totalProgress++;
            if (c_CreateStatistics.Checked) totalProgress++;
            if (c_CreateRenbezo.Checked) totalProgress++;
            if (c_CreateRenbezoAnalysis.Checked) totalProgress++;
            if (c_CreateLimit.Checked) totalProgress++;
            progressCreate.Maximum = totalProgress;
            progressCreate.Minimum = 0;
            progressCreate.Value = 0;

            // With nothing ticked, the method stops here after resetting the bar to zero.
            if(!(totalProgress >0)) return;            

            path = t_path.Text.Trim();
            try
            {
                Connect.ChangeDatabase("Master");
                // xp_fileexist returns one row of flags (file exists, is a directory, parent
                // exists). Column 1 is the directory flag, so the path must name an existing
                // folder on the server, not a file. Getting no row at all is treated the same as a
                // missing folder.
                command = new SqlCommand("exec master.dbo.xp_fileexist @path ", Connect);
                command.Parameters.AddWithValue("@path", path);
                reader = command.ExecuteReader();
                if (reader.Read())
                {
                    if (reader.GetByte(1) == 0)
                    {
                        ShowStatus(InvalidFolderStatus);
                        return;
                    }
                }
                else
                {
                    ShowStatus(InvalidFolderStatus);
                    return;
                }
            }
            catch (Exception ex)
            {
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            finally
            {
                // The returns inside the try still pass through here, so the reader is closed
                // before leaving.
                reader.Close();
            }              

            // Quotes are doubled because the path is spliced into N'...' file-name literals below,
            // so E:\a'b becomes E:\a''b.
            path = path.Replace("'", "''");

            //执行创建操作
            try
            {
                progressCreate.Visible = true;
                AllEnabled(false);
                b_createDB.Enabled = false;  
                Connect.ChangeDatabase("Master");

                string createSQL;
                if (c_CreateAccount.Checked)
                {
                    SetLog("Create Account Database!");
                    createSQL =
@"
CREATE DATABASE [Account] ON  PRIMARY 
( NAME = N'Main'        , FILENAME = N'D:\Account_cn.mdf'       , SIZE = 10240KB )
 LOG ON 
( NAME = N'Main_log'    , FILENAME = N'D:\Account_cn_log.ldf'   , SIZE = 10240KB )";
                    // In this template "D:" appears only in the file names, so each one is swapped
                    // for the folder: with path "E:\Data", D:\Account_cn.mdf becomes
                    // E:\Data\Account_cn.mdf.
                    createSQL = createSQL.Replace("D:", path);

                    command = new SqlCommand(createSQL, Connect);
                    command.ExecuteNonQuery();
                    command.CommandText =
                        "ALTER DATABASE [Account] SET RECOVERY SIMPLE WITH NO_WAIT";
                    command.ExecuteNonQuery();
                    
                    progressCreate.PerformStep();

                    c_CreateAccount.Checked = false;
                }
                // The short sleep and DoEvents let the log and progress bar repaint between
                // databases, since everything runs on the UI thread.
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();

                if (c_CreateGame.Checked)
                {
                    for (int i = (int)numericGameBegin.Value; i <= (int)numericGameEnd.Value; i++)
                    {                        
                        // Prefixing "0" and keeping the last two characters pads to two digits: 3
                        // gives "03" and Game03, 12 gives "012" and then "12", and 123 gives
                        // "0123" and then "23".
                        string DBName = "0" + i.ToString();
                        DBName = DBName.Substring(DBName.Length - 2, 2);
                        DBName = "Game" + DBName;
                        
                        SetLog("Create " + DBName + " Database!");
                        createSQL =
@"
CREATE DATABASE [Game01] ON  PRIMARY 
( NAME = N'Game01_cn'       , FILENAME = N'D:\Game01_cn.mdf'        , SIZE = 10240KB ),
 FILEGROUP [PBackup] 
( NAME = N'Game01_Backup'   , FILENAME = N'D:\Game01_cn_Backup.ndf'    , SIZE = 10240KB ),
 FILEGROUP [PItem]
( NAME = N'Game01_Item'     , FILENAME = N'D:\Game01_cn_Item.ndf'      , SIZE = 10240KB ),
 FILEGROUP [PMail] 
( NAME = N'Game01_Mail'     , FILENAME = N'D:\Game01_cn_Mail.ndf'      , SIZE = 10240KB ),
 FILEGROUP [PUnit] 
( NAME = N'Game01_Unit'     , FILENAME = N'D:\Game01_cn_Unit.ndf'      , SIZE = 10240KB ) 
 LOG ON 
( NAME = N'Game01_cn_log'   , FILENAME = N'D:\Game01_cn_log.ldf'    , SIZE = 10240KB ) ";
                        createSQL = createSQL.Replace("D:", path);
                        // Replacing "Game01" renames the database together with its logical and
                        // physical file names: with i = 5 this gives Game05_Item and
                        // Game05_cn_Item.ndf.
                        createSQL = createSQL.Replace("Game01", DBName);

                        command = new SqlCommand(createSQL, Connect);
                        command.ExecuteNonQuery();
                        command.CommandText =
                            "ALTER DATABASE [" + DBName + "] SET RECOVERY SIMPLE WITH NO_WAIT";
                        command.ExecuteNonQuery();

                        progressCreate.PerformStep();
                        
                        // The loop bound comes from the numeric controls, not from this checkbox,
                        // so clearing it on the first pass does not stop the remaining games.
                        c_CreateGame.Checked = false;
                        System.Threading.Thread.Sleep(100);
                        Application.DoEvents();
                    }
                }

                if (c_CreateShop.Checked)
                {
                    SetLog("Create Shop Database!");
                    createSQL =
@"
CREATE DATABASE [Shop] ON  PRIMARY 
( NAME = N'Shop'        , FILENAME = N'D:\Shop_cn.mdf'         , SIZE = 10240KB ),
 FILEGROUP [PBackup] 
( NAME = N'Shop_Backup' , FILENAME = N'D:\Shop_cn_Backup.ndf'  , SIZE = 10240KB ),
 FILEGROUP [PSale] 
( NAME = N'Shop_Sale'   , FILENAME = N'D:\Shop_cn_Sale.ndf'    , SIZE = 10240KB )
 LOG ON 
( NAME = N'Shop_log'    , FILENAME = N'D:\Shop_cn_log.ldf'     , SIZE = 10240KB )
";
                    // The Shop template has its own primary file plus PBackup and PSale
                    // filegroups; only the folder is substituted.
                    createSQL = createSQL.Replace("D:", path);
                     command = new SqlCommand(createSQL, Connect);
                    command.ExecuteNonQuery();
                    command.CommandText =
                        "ALTER DATABASE [Shop] SET RECOVERY SIMPLE WITH NO_WAIT";
                    command.ExecuteNonQuery();

                    progressCreate.PerformStep();
                    
                    c_CreateShop.Checked = false;
                }
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();

                if (c_CreateStatistics.Checked)
                {
                    SetLog("Create Statistics Database!");
                    createSQL =
@"
CREATE DATABASE [Statistics] ON  PRIMARY 
( NAME = N'Statistics'          , FILENAME = N'D:\Statistics_cn.mdf'        , SIZE = 10240KB ),
 FILEGROUP [PBackup] 
( NAME = N'Statistics_Backup'   , FILENAME = N'D:\Statistics_cn_Backup.ndf'    , SIZE = 10240KB ),
 FILEGROUP [PConnect] 
( NAME = N'Statistics_Connect'  , FILENAME = N'D:\Statistics_cn_Connect.ndf'   , SIZE = 10240KB ),
 FILEGROUP [PStats] 
( NAME = N'Statistics_Stats'    , FILENAME = N'D:\Statistics_cn_Stats.ndf'   , SIZE = 10240KB ) 
 LOG ON 
( NAME = N'Statistics_log'      , FILENAME = N'D:\Statistics_cn_log.ldf'    , SIZE = 10240KB ) 
";
                    // The Statistics template adds PBackup, PConnect and PStats filegroups; only
                    // the folder is substituted.
                    createSQL = createSQL.Replace("D:", path);
                    command = new SqlCommand(createSQL, Connect);
                    command.ExecuteNonQuery();
                    command.CommandText =
                        "ALTER DATABASE [Statistics] SET RECOVERY SIMPLE WITH NO_WAIT";
                    command.ExecuteNonQuery();

                    progressCreate.PerformStep();

                    c_CreateStatistics.Checked = false;
                }
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();

                if (c_CreateRenbezo.Checked)
                {
                    SetLog("Create renbezo Database!");
                    createSQL =
@"
CREATE DATABASE [renbezo] ON  PRIMARY 
( NAME = N'Interface'      , FILENAME = N'D:\Interface_cn.mdf'       , SIZE = 10240KB )
 LOG ON 
( NAME = N'Interface_log'  , FILENAME = N'D:\Interface_cn_log.ldf'   , SIZE = 10240KB )
";
                    // The database is named renbezo, while its logical and physical files keep the
                    // template's Interface prefix.
                    createSQL = createSQL.Replace("D:", path);
                    command = new SqlCommand(createSQL, Connect);
                    command.ExecuteNonQuery();
                    command.CommandText =
                        "ALTER DATABASE [renbezo] SET RECOVERY SIMPLE WITH NO_WAIT";
                    command.ExecuteNonQuery();
                    
                    progressCreate.PerformStep();

                    c_CreateRenbezo.Checked = false;
                }
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
  
                if (c_CreateRenbezoAnalysis.Checked)
                {
                    SetLog("Create renbezo_Analysis Database!");
                    createSQL =
@"
CREATE DATABASE [renbezo_Analysis] ON  PRIMARY 
( NAME = N'Interface_Analysis'    , FILENAME = N'D:\Interface_Analysis_cn.mdf'     , SIZE = 10240KB )
 LOG ON 
( NAME = N'Interface_Analysis_log', FILENAME = N'D:\Interface_Analysis_cn_log.ldf' , SIZE = 10240KB )
";
                    // The database is named renbezo_Analysis, while its files use the
                    // Interface_Analysis prefix.
                    createSQL = createSQL.Replace("D:", path);
                    command = new SqlCommand(createSQL, Connect);
                    command.ExecuteNonQuery();
                    command.CommandText =
                        "ALTER DATABASE [renbezo_Analysis] SET RECOVERY SIMPLE WITH NO_WAIT";
                    command.ExecuteNonQuery();

                    progressCreate.PerformStep();
                    
                    c_CreateRenbezoAnalysis.Checked = false;
                }
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();

                if (c_CreateLimit.Checked)
                {
                    SetLog("Create Limit Database!");
                    createSQL =
@"
CREATE DATABASE [Limit] ON  PRIMARY 
( NAME = N'Limit'       , FILENAME = N'D:\Limit_cn.mdf'        , SIZE = 10240KB )
 LOG ON 
( NAME = N'Limit_log'   , FILENAME = N'D:\Limit_cn_log.ldf'    , SIZE = 10240KB )
";
                    // Limit is created last, with a single data file and a log file.
                    createSQL = createSQL.Replace("D:", path);

                    command = new SqlCommand(createSQL, Connect);
                    command.ExecuteNonQuery();
                    command.CommandText =
                        "ALTER DATABASE [Limit] SET RECOVERY SIMPLE WITH NO_WAIT";
                    command.ExecuteNonQuery();

                    progressCreate.PerformStep();
                    
                    c_CreateLimit.Checked = false;
                }
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                // The first failing CREATE or ALTER stops every later database. Databases created
                // before it keep their cleared checkboxes, and the failed one stays ticked.
                SetLog(ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString(), InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Controls come back and the existing-database list is reloaded whatever happened;
                // the progress bar stays visible at its last value.
                b_createDB.Enabled = true;
                AllEnabled(true);
                InitializeExistDB();
            }
        }

        /// <summary>
        /// Enables or disables all seven database checkboxes together, so the selection cannot
        /// change while creation runs. b_createDB is toggled separately by the caller.
        /// </summary>
        private void AllEnabled(bool show)
        {
            c_CreateAccount.Enabled = show;
            c_CreateGame.Enabled = show;
            c_CreateShop.Enabled = show;
            c_CreateStatistics.Enabled = show;
            c_CreateRenbezo.Enabled = show;
            c_CreateRenbezoAnalysis.Enabled = show;
            c_CreateLimit.Enabled = show;
        }
        #endregion
    }
}
