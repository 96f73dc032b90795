/*
 * Drives the server-merge tab of the configuration form. The merge click lists a fixed set of game
 * tables in the source and destination databases and compares their column layouts in
 * dataGridView_Merge. It also shows their row counts there. Only when every row matches does it
 * run one T-SQL batch that merges check constraints, removes overlapping user rows, renumbers
 * families, rebuilds unit counts and records a marker type. It then starts one BulkCopyThread per
 * grid row, kept in threadTable so the stop button can cancel them. The remaining helpers validate
 * input through ShowStatus, track text-box edits in Tag, auto-hide status labels and append log
 * lines to t_log.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace DatabaseConfigTool
{
    public partial class DatabaseSet : Form
    {
        #region 合服事件

        /// <summary>
        /// Runs the merge as a series of gates: blank or identical database names, any schema
        /// difference, or an existing marker type each end the method before data is copied. The
        /// first two gates come before anything is written. Any exception is logged and shown in a
        /// message box, and both connections are closed in finally. The copy threads open their own
        /// connections from the connection string.
        /// </summary>
        private void b_MergeStart_Click(object sender, EventArgs e)
        {
            // Rows from a previous run are removed so the comparison starts from an empty grid.
            dataGridView_Merge.Rows.Clear();
            string fromDB, toDB;
            bool IsNotDif = true;
            fromDB = comboBox_fromDB.Text.Trim();
            toDB = comboBox_toDB.Text.Trim();

            // A blank selection or the same database on both sides does nothing and shows no
            // message.
            if (fromDB == toDB || toDB == "" || fromDB == "")
            {
                return;
            }

            // Both connections use the same connection string but are switched to different
            // databases below, so each catalog query sees only its own database.
            SqlConnection fcn = new SqlConnection(Connect.ConnectionString);
            SqlConnection tcn = new SqlConnection(Connect.ConnectionString);

            try
            {
                fcn.Open();
                fcn.ChangeDatabase(fromDB);
                tcn.Open();
                tcn.ChangeDatabase(toDB);

                // Lists which of the named tables exist as user tables (Xtype 'U') in the source
                // database. The same list is queried in the destination on the next line, so only
                // these tables are compared and copied.
                SqlCommand fcmd = new SqlCommand("select name from sysobjects where Xtype = 'U' and name in ('FamilyInfo','FamilyMember','GBlacklist','GDeletedNickNameHistory','GDenyOption','GDepositPoint','GDepositPointLog','GDungeonClear','GFriendList','GItem','GItemEnchant','GItemEndurance','GItemPeriod','GItemQuantity','GItemSocket','GQuests','GQuests_Complete','GQuests_Repeat','GResurrectionStone','GSkill','GSkillSlot','GSpirit','GTrainingCenter','GUnit','GUnitExt','GUnitItemSet','GUnitMarriage','GUnitNickName','GUnitUnmarry','GUser','GUserMail','GUserStorageSet','Trumpet','GUnitPet','GUnitPetSet','GUnitCount')", fcn);
                SqlCommand tcmd = new SqlCommand("select name from sysobjects where Xtype = 'U' and name in ('FamilyInfo','FamilyMember','GBlacklist','GDeletedNickNameHistory','GDenyOption','GDepositPoint','GDepositPointLog','GDungeonClear','GFriendList','GItem','GItemEnchant','GItemEndurance','GItemPeriod','GItemQuantity','GItemSocket','GQuests','GQuests_Complete','GQuests_Repeat','GResurrectionStone','GSkill','GSkillSlot','GSpirit','GTrainingCenter','GUnit','GUnitExt','GUnitItemSet','GUnitMarriage','GUnitNickName','GUnitUnmarry','GUser','GUserMail','GUserStorageSet','Trumpet','GUnitPet','GUnitPetSet','GUnitCount')", tcn);

                // Each reader runs on its own connection, which is why both can stay open while
                // the grid is filled.
                SqlDataReader fdr = fcmd.ExecuteReader();
                SqlDataReader tdr = tcmd.ExecuteReader();

                //填充源表
                while (fdr.Read())
                {
                    // One grid row per source table; its DestinationTable cell stays null until
                    // the destination loop matches it.
                    dataGridView_Merge.Rows.Add(1);
                    dataGridView_Merge.Rows[dataGridView_Merge.RowCount - 1].Cells["SourceTable"].Value = fdr.GetString(0);
                }
                //填充目的表
                while (tdr.Read())
                {
                    // A destination table joins the row with the same source name, or gets a new
                    // row with no source. Example: source {GUser, GItem}, destination {GUser,
                    // Trumpet} gives rows GUser/GUser, GItem/null and null/Trumpet.
                    bool isFind = false;
                    foreach (DataGridViewRow row in dataGridView_Merge.Rows)
                    {
                        if ((string)row.Cells["SourceTable"].Value == tdr.GetString(0))
                        {
                            row.Cells["DestinationTable"].Value = tdr.GetString(0);
                            isFind = true;
                            break;
                        }
                    }
                    if (!isFind)
                    {
                        dataGridView_Merge.Rows.Add(1);
                        dataGridView_Merge.Rows[dataGridView_Merge.RowCount - 1].Cells["DestinationTable"].Value = tdr.GetString(0);
                    }
                }
                fdr.Close();
                tdr.Close();

                //对比表一致性
                foreach (DataGridViewRow row in dataGridView_Merge.Rows)
                {
                    // A row filled on only one side compares a name with null, so it falls to the
                    // else branch and counts as a difference.
                    if ((string)row.Cells["SourceTable"].Value == (string)row.Cells["DestinationTable"].Value)
                    {
                        string tableName = (string)row.Cells["SourceTable"].Value;
                        // Columns are read in colid order so both tables are compared position by
                        // position on name, type byte and length.
                        fcmd = new SqlCommand("select name,xtype,length from syscolumns where id = object_id(@tableName) order by colid", fcn);
                        fcmd.Parameters.AddWithValue("@tableName", tableName);
                        tcmd = new SqlCommand("select name,xtype,length from syscolumns where id = object_id(@tableName) order by colid", tcn);
                        tcmd.Parameters.AddWithValue("@tableName", tableName);
                        fdr = fcmd.ExecuteReader();
                        tdr = tcmd.ExecuteReader();
                        bool isDif = false;
                        // The two readers advance in lockstep. The first mismatch, or a
                        // destination that runs out of columns first, marks the row and stops
                        // reading.
                        while (fdr.Read())
                        {
                            if (tdr.Read())
                            {
                                if (fdr.GetString(0) != tdr.GetString(0) || fdr.GetByte(1) != tdr.GetByte(1) || fdr.GetInt16(2) != tdr.GetInt16(2))
                                {
                                    row.Cells["CheckColumn"].Value = "Difference!";
                                    row.Cells["CheckColumn"].Style.ForeColor = Color.FromArgb(192, 0, 0);
                                    // IsNotDif only records that some row differed; the loop keeps
                                    // going so every row gets its own OK or Difference mark.
                                    IsNotDif = false;
                                    isDif = true;
                                    break;
                                }
                            }
                            else
                            {
                                row.Cells["CheckColumn"].Value = "Difference!";
                                row.Cells["CheckColumn"].Style.ForeColor = Color.FromArgb(192, 0, 0);
                                IsNotDif = false;
                                isDif = true;
                                break;
                            }
                        }
                        // When the source ran out without a mismatch, one more destination column
                        // still means a difference. Example: 3 source columns against 4
                        // destination columns, where the fourth tdr.Read returns true.
                        if (!isDif)
                        {
                            if (tdr.Read())
                            {
                                row.Cells["CheckColumn"].Value = "Difference!";
                                row.Cells["CheckColumn"].Style.ForeColor = Color.FromArgb(192, 0, 0);
                                IsNotDif = false;
                            }
                            else
                            {
                                row.Cells["CheckColumn"].Value = "OK!";
                                row.Cells["CheckColumn"].Style.ForeColor = Color.FromArgb(0, 192, 0);
                            }
                        }
                        fdr.Close();
                        tdr.Close();
                    }
                    else
                    {
                        // A table that exists in only one database is always a difference.
                        row.Cells["CheckColumn"].Value = "Difference!";
                        row.Cells["CheckColumn"].Style.ForeColor = Color.FromArgb(192, 0, 0);
                        IsNotDif = false;
                    }
                }

                //填充行数 源表
                foreach (DataGridViewRow row in dataGridView_Merge.Rows)
                {
                    // Rows with no source table keep an empty SourceRows cell.
                    string tableName = "";
                    if (row.Cells["SourceTable"].Value != null)
                    {
                        tableName = (string)row.Cells["SourceTable"].Value;
                        // The row count comes from the partition of the heap or clustered index
                        // (index_id below 2). The result is cast to long because
                        // sys.partitions.rows is bigint. fcmd is reused with its parameters
                        // cleared.
                        fcmd.CommandText = "select rows from sys.partitions where index_id < 2 and object_id = object_id(@tableName)";
                        fcmd.Parameters.Clear();
                        fcmd.Parameters.AddWithValue("@tableName", tableName);
                        row.Cells["SourceRows"].Value = (long)fcmd.ExecuteScalar();
                    }
                }

                //填充行数 目的表
                foreach (DataGridViewRow row in dataGridView_Merge.Rows)
                {
                    // Same count for the destination side, run on the destination connection.
                    string tableName = "";
                    if (row.Cells["DestinationTable"].Value != null)
                    {
                        tableName = (string)row.Cells["DestinationTable"].Value;
                        tcmd.CommandText = "select rows from sys.partitions where index_id < 2 and object_id = object_id(@tableName)";
                        tcmd.Parameters.Clear();
                        tcmd.Parameters.AddWithValue("@tableName", tableName);
                        row.Cells["DestinationRows"].Value = (long)tcmd.ExecuteScalar();
                    }
                }

                // Counts are filled before this check, so the user still sees them when the merge
                // is refused.
                if (!IsNotDif)
                {
                    SetLog("Difference!");
                    MessageBox.Show("Difference!", InvalidDataStatus.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The batch ends by creating a type named "<from>_to_<to>" in the destination as a
                // record of a finished merge. Example: from S1 to S2 looks for S1_to_S2, and if it
                // exists the method returns silently instead of merging the same pair again.
                tcmd.CommandText = "select 1 from sys.types where name = @typeName";
                tcmd.Parameters.Clear();
                tcmd.Parameters.AddWithValue("@typeName", fromDB + "_to_" + toDB);
                Object obj = tcmd.ExecuteScalar();
                // ExecuteScalar returns null when no row matches, so only a found type stops the
                // merge.
                if (obj != null && obj.GetType() != typeof(DBNull))
                {
                    return;
                }
                // Lets the grid repaint before the long-running batch blocks the UI thread.
                Application.DoEvents();
                // The batch reports progress with severity-10 RAISERROR messages, which arrive as
                // InfoMessage events and are logged by OnMergeMessage. The handler is detached
                // after the batch.
                fcn.InfoMessage += new SqlInfoMessageEventHandler(OnMergeMessage);
                // The batch runs under one transaction with xact_abort on, so a runtime error
                // rolls back every step. For eight table/constraint pairs it reads the check
                // definition from both databases and ORs them together, or keeps whichever one
                // exists. It then drops and recreates the constraint in the destination so rows
                // from both sides satisfy it.
                string commandText = @"
declare @formDB     varchar(128)
       ,@toDB       varchar(128)
declare @fromCheck  varchar(max)
       ,@toCheck    varchar(max)
       ,@newCheck   varchar(max)
declare @table      varchar(256)
       ,@check      varchar(256)
declare @sqlStr     nvarchar(max)
declare @Message    nvarchar(100)
declare @tmpTable   table (id int identity(1,1),tables varchar(255),checks varchar(255))
declare @tableCount int
       ,@i          int
       ,@exists     int

set @formDB     = @fromDBName              --来源库名参数
set @toDB       = @toDBName              --目的库名参数
set @fromCheck  = ''
set @i          = 0
set @tableCount = 0
set @Message     = ''

set nocount on 
set xact_abort on


insert into @tmpTable(tables,checks)
select 'FamilyInfo'             ,'CK_FamilyInfo'                union all
select 'GDeletedNickNameHistory','CK_GDeletedNickNameHistory'   union all
select 'GQuests_Repeat'         ,'CK_GQuests_Repeat'            union all
select 'GQuests_Complete'       ,'CK_GQuests_Complete'          union all
select 'GSkill'                 ,'CK_GSkill'                    union all
select 'GSpirit'                ,'CK_GSpirit'                   union all
select 'GUnit'                  ,'CK_GUnit_UnitUID'             union all
select 'GUnitNickName'          ,'CK_GUnitNickName'             

    select @tableCount = count(1) from @tmpTable
    begin tran
    while @i < @tableCount
    begin
        set @i = @i + 1
        select @table = tables , @check = checks from @tmpTable where id = @i
        select @fromCheck = null , @toCheck = null
        --得到来源库的check
        set @sqlStr = N'select @Check = definition from ' + @formDB + '.sys.check_constraints where parent_object_id = object_id(''' + @formDB + '.dbo.' + @table + ''') and name = ''' + @check + ''''
        exec sp_executesql @sqlStr , N'@Check varchar(max) OUTPUT' , @Check = @fromCheck OUTPUT
        --得到目的库的check
        set @sqlStr = N'select @Check = definition from ' + @toDB + '.sys.check_constraints where parent_object_id = object_id(''' + @toDB + '.dbo.' + @table + ''') and name = ''' + @check + ''''
        exec sp_executesql @sqlStr , N'@Check varchar(max) OUTPUT' , @Check = @toCheck OUTPUT
        --合并check
        set @newCheck = isnull(@fromCheck,'') + case when @fromCheck is null or @toCheck is null then '' else ' OR ' end + isnull(@toCheck,'')
        --替换目的库check
        set @sqlStr = 'if exists(select * from ' + @toDB + '.dbo.sysobjects where name = ''' + @check + ''') '
                    + 'ALTER TABLE ' + @toDB + '.dbo.' + @table + ' DROP CONSTRAINT ' + @check + ';'
                    + 'ALTER TABLE ' + @toDB + '.dbo.' + @table + ' ADD CONSTRAINT ' + @check + ' CHECK (' +  @newCheck + ');'
        exec sp_executesql @sqlStr
        set @Message = left(@table + replicate(' ',20),25) + 'OK!'
        RAISERROR (@Message,10,1);
    end
    
    --删除重复数据
    set nocount off 
    set @sqlStr = 'delete FROM ' + @formDB + '.dbo.GUser where UserUID in (SELECT UserUID FROM ' + @toDB + '.dbo.GUser)'
    exec sp_executesql @sqlStr
    set @Message = 'Delete ' + cast(@@rowcount as varchar(10)) + ' rows!'
    RAISERROR (@Message,10,1);
    --删除重复数据
    set @sqlStr = 'delete a FROM ' + @formDB + '.dbo.GUserStorageSet a where exists (select * from ' + @toDB + '.dbo.GUserStorageSet b where a.UserUID = b.UserUID and a.StorageLevel <= b.StorageLevel)'
    exec sp_executesql @sqlStr
    set @Message = 'Delete ' + cast(@@rowcount as varchar(10)) + ' rows!'
    RAISERROR (@Message,10,1);
    --删除重复数据
    set @sqlStr = 'delete a FROM ' + @toDB + '.dbo.GUserStorageSet a where exists (select * from ' + @formDB + '.dbo.GUserStorageSet b where a.UserUID = b.UserUID and a.StorageLevel <= b.StorageLevel)'
    exec sp_executesql @sqlStr
    set @Message = 'Delete ' + cast(@@rowcount as varchar(10)) + ' rows!'
    RAISERROR (@Message,10,1);
    set nocount on 
    
    --更改源DB家族名符合目的DB序号。
    set @sqlStr = 'update FamilyInfo set FamilyName = left(FamilyName,4) + cast(cast(substring(FamilyName,5,10) as int) + (select top 1 CurrentNo from ' + @toDB + '.dbo.FamilySet) as varchar(10)) FROM ' + @formDB + '.dbo.FamilyInfo where FamilyType = 1'
    exec (@sqlStr)
    --更新目的DB的当前新手家族No
    set @sqlStr = 'update FamilySet set CurrentNo = CurrentNo + (select top 1 CurrentNo from ' + @formDB + '.dbo.FamilySet) from ' + @toDB + '.dbo.FamilySet'
    exec (@sqlStr)
    
    --更新角色人数begin
      DELETE
        FROM Account.dbo.MUserUnitCount
       WHERE DBName = @formDB

      DELETE
        FROM Account.dbo.MUserUnitCount
       WHERE DBName = @toDB

    set @sqlStr = '
with a as (
  select UserUID,deleted from ' + @formDB + '.dbo.GUnit
   union all
  select UserUID,deleted from ' + @toDB + '.dbo.GUnit
)
  INSERT
    INTO Account.dbo.MUserUnitCount
        (DBName
        ,UserUID
        ,UnitCount)
  SELECT ''' + @toDB + ''',UserUID
        ,count(1)
    FROM a
   where deleted = 0
group by UserUID'
    exec (@sqlStr)
    --更新角色人数end
    
    --记录
    set @sqlStr = 'use ' + @toDB + ';if not exists (select * from ' + @toDB + '.sys.types where name = ''' + @formDB + '_to_' + @toDB + ''') '
                + 'CREATE TYPE [' + @formDB + '_to_' + @toDB + '] FROM [int]'
    exec sp_executesql @sqlStr
    commit tran
            ";

                // After the constraints, the batch deletes source GUser rows whose UserUID already
                // exists in the destination. It also trims GUserStorageSet on both sides. Example:
                // user 7 at level 2 in source and 3 in destination loses the source row. At equal
                // levels the source row goes first, so the destination row survives.
                fcmd.CommandText = commandText;
                fcmd.Parameters.Clear();
                // These values become @formDB and @toDB and are spliced into the dynamic SQL as
                // database prefixes. Example: with a destination CurrentNo of 100, family "ABCD12"
                // becomes "ABCD112", and the destination CurrentNo then grows by the source
                // CurrentNo.
                fcmd.Parameters.AddWithValue("@fromDBName", fromDB);
                fcmd.Parameters.AddWithValue("@toDBName", toDB);
                // Blank log lines bracket the batch output. The batch also rebuilds
                // Account.dbo.MUserUnitCount for both names, counting non-deleted GUnit rows from
                // both databases under the destination name.
                SetLog("");
                fcmd.ExecuteNonQuery();
                SetLog("");

                fcn.InfoMessage -= new SqlInfoMessageEventHandler(OnMergeMessage);

                // Maps each source user table's name (first sysobjects column) to its integer
                // object id (second column). The same Hashtable is handed to every copy thread.
                Hashtable table_tableInfo = new Hashtable(); //缓存表信息
                fcmd.CommandText = "select * from sysobjects where xtype = 'U'"; //缓存表信息
                fcmd.Parameters.Clear();
                fdr = fcmd.ExecuteReader();
                while (fdr.Read())
                {
                    table_tableInfo.Add(fdr.GetString(0), fdr.GetInt32(1));
                }
                fdr.Close();

                // A fresh table per run, keyed by grid row index, so Stop cancels only the threads
                // of the latest merge.
                threadTable = new Hashtable();
                foreach (DataGridViewRow row in dataGridView_Merge.Rows)
                {
                    // Each grid row gets its own worker carrying the row, both database names, the
                    // shared table cache and the TabLock choice.
                    BulkCopyThread thread = new BulkCopyThread();
                    BulkCopyThreadInfo info = new BulkCopyThreadInfo();
                    info.Row = row;
                    info.CnStr = Connect.ConnectionString;
                    info.Table_tableInfo = table_tableInfo;
                    info.SourceDB = fromDB;
                    info.DestinationDB = toDB;
                    info.DataGridView_Merge = dataGridView_Merge;
                    info.DatabaseSet = this;
                    info.TabLock = c_TabLock.Checked;
                    thread.info = info;
                    Thread t = new System.Threading.Thread(new ThreadStart(thread.Action));
                    t.Start();
                    threadTable.Add(row.Index, thread);
                    Application.DoEvents();
                    // Without multithreading, the loop waits for each copy to finish while pumping
                    // messages every 20 ms, so tables copy one after another and the form stays
                    // responsive. With multithreading all threads start at once.
                    while (!(c_Multithreading.Checked) && t.IsAlive)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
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
                // Closing depends only on state, so it is done whether the method returned early,
                // threw or finished.
                if (fcn.State != ConnectionState.Closed) fcn.Close();
                if (tcn.State != ConnectionState.Closed) tcn.Close();
            }
        }
        /// <summary>
        /// Asks every worker of the latest run to cancel; does nothing if no merge has started.
        /// </summary>
        private void b_MergeStop_Click(object sender, EventArgs e)
        {
            if (threadTable != null)
            {
                foreach (DictionaryEntry thread in threadTable)
                {
                    ((BulkCopyThread)thread.Value).Cancel();
                }
            }
        }

        #endregion

        /// <summary>
        /// Empties the log text box.
        /// </summary>
        private void clearLogToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            t_log.Text = "";
        }
        /// <summary>
        /// Validates without the positive-value requirement.
        /// </summary>
        public bool IsNumeric(string str)
        {
            return IsNumeric(str, false);
        }
        /// <summary>
        /// Trims, then requires every character to pass Char.IsNumber. With zero set, the value
        /// must also parse above 0. Example: " 42 " passes; "0" fails only when zero is true. Each
        /// failure shows InvalidDataStatus.
        /// </summary>
        public bool IsNumeric(string str, bool zero)
        {
            str = str.Trim();
            if (str.Length == 0)
            {
                ShowStatus(InvalidDataStatus);
                return false;
            }
            char[] chars = str.ToCharArray();
            foreach (char c in chars)
            {
                if (!Char.IsNumber(c))
                {
                    ShowStatus(InvalidDataStatus);
                    return false;
                }
            }
            if (zero && Int64.Parse(str) <= 0)
            {
                ShowStatus(InvalidDataStatus);
                return false;
            }
            return true;
        }
        public bool IsNumeric(TextBox textBox)
        {
            return IsNumeric(textBox, false);
        }
        /// <summary>
        /// Writes the trimmed text back and, on failure, selects and focuses the box so the user
        /// can retype. The inner check already made the status visible, so ShowStatus does not open
        /// a second message box.
        /// </summary>
        public bool IsNumeric(TextBox textBox, bool zero)
        {
            textBox.Text = textBox.Text.Trim();
            if (textBox.Text.Length == 0 || !IsNumeric(textBox.Text, zero))
            {
                textBox.SelectAll();
                textBox.Focus();
                ShowStatus(InvalidDataStatus);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Masked boxes are checked without the positive-value option.
        /// </summary>
        public bool IsNumeric(MaskedTextBox textBox)
        {
            textBox.Text = textBox.Text.Trim();
            if (textBox.Text.Length == 0 || !IsNumeric(textBox.Text))
            {
                textBox.SelectAll();
                textBox.Focus();
                ShowStatus(InvalidDataStatus);
                return false;
            }
            return true;
        }
        public bool IsIP(string IP)
        {
            IP = IP.Trim();
            if (IP.Split('.').Length != 4)
            {
                ShowStatus(InvalidDataStatus);
                return false;
            }
            foreach (string s in IP.Split('.'))
            {
                // Length and digit checks run before int.Parse, so only short numeric parts are
                // parsed.
                if (s.Length == 0 || s.Length > 3 || !IsNumeric(s) || int.Parse(s) > 255)
                {
                    ShowStatus(InvalidDataStatus);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Same trim, select and focus handling as the TextBox form of IsNumeric.
        /// </summary>
        public bool IsIP(TextBox textBox)
        {
            textBox.Text = textBox.Text.Trim();
            if (textBox.Text.Length == 0 || !IsIP(textBox.Text))
            {
                textBox.SelectAll();
                textBox.Focus();
                ShowStatus(InvalidDataStatus);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Marks the box as edited only when the change happens while it has focus, so text copied
        /// in by ShareText leaves unfocused boxes unmarked. Emptying the box clears the mark and
        /// lets it mirror again.
        /// </summary>
        public void SetChanged(TextBox textBox)
        {
            if (textBox.Focused) textBox.Tag = "Edit=1;";
            if (textBox.Text.Length == 0) textBox.Tag = "";
        }
        /// <summary>
        /// Tag must not be null here; setTextChangedEvent initialises it to an empty string.
        /// </summary>
        public bool IsChanged(TextBox textBox)
        {
            if (textBox.Tag.ToString().IndexOf("Edit=1;") >= 0)
                return true;
            return false;
        }
        /// <summary>
        /// The Tag is reset and the box cleared, so it counts as unedited again.
        /// </summary>
        public void Reset(TextBox textBox)
        {
            textBox.Tag = "";
            textBox.Clear();
        }
        /// <summary>
        /// Walks the whole control tree recursively. The exact-type comparison means only plain
        /// TextBox instances get the handler and an empty Tag.
        /// </summary>
        public void setTextChangedEvent(Control control)
        {
            foreach (Control c in control.Controls)
            {
                if (c.GetType() == typeof(TextBox))
                {
                    ((TextBox)c).TextChanged += new EventHandler(Public_TextChanged);
                    ((TextBox)c).Tag = "";
                }
                setTextChangedEvent(c);
            }
        }
        public void Public_TextChanged(object sender, EventArgs e)
        {
            SetChanged((TextBox)sender);
        }
        /// <summary>
        /// When a status label becomes available, its Tag holds an expiry time ShowTimes seconds
        /// ahead, as a string that AutoHideStatus parses back, and the text is logged. Hiding
        /// clears the Tag.
        /// </summary>
        public void Public_ToolStripStatusLabelVisibleChanged(object sender, EventArgs e)
        {
            ToolStripStatusLabel lable = (ToolStripStatusLabel)sender;
            if (lable.Available)
            {
                lable.Tag = DateTime.Now.AddSeconds(ShowTimes).ToString();
                SetLog(lable.Text);
            }
            else
            {
                lable.Tag = "";
            }
        }
        /// <summary>
        /// Logs every message carried by a SQL info event.
        /// </summary>
        protected void OnSQLExecuteMessage(object sender, System.Data.SqlClient.SqlInfoMessageEventArgs args)
        {
            foreach (System.Data.SqlClient.SqlError err in args.Errors)
            {
                SetLog(err.Message.ToString());
            }
        }
        /// <summary>
        /// Copies the sender's text only while mirroring is on (c_mirror checked and ismirror set)
        /// and the target has not been edited by the user.
        /// </summary>
        public void ShareText(TextBox textBox, Object sender)
        {
            if (!IsChanged(textBox) && c_mirror.Checked && ismirror)
                textBox.Text = ((TextBox)sender).Text;
        }
        /// <summary>
        /// Each tick hides any of these status labels whose display time has run out.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            AutoHideStatus(InvalidDataStatus);
            AutoHideStatus(AddSuccessedStatus);
            AutoHideStatus(DuplicateServerNameStatus);
            AutoHideStatus(DuplicateServerSetID);
            AutoHideStatus(DelSuccessedStatus);
            AutoHideStatus(ModifySuccessedStatus);
            AutoHideStatus(InvalidFolderStatus);
            AutoHideStatus(ExecuteSuccessedStatus);
        }
        /// <summary>
        /// A visible label hides once the current time passes the expiry stored in its Tag, or at
        /// once when no expiry is stored.
        /// </summary>
        private void AutoHideStatus(ToolStripStatusLabel status)
        {
            if (status.Visible)
            {
                string s = (string)status.Tag;
                if (s != null && s != "")
                {
                    if (DateTime.Compare(DateTime.Now, DateTime.Parse(s)) > 0)
                    {
                        status.Visible = false;
                    }
                }
                else
                {
                    status.Visible = false;
                }
            }
        }

        /// <summary>
        /// Each line starts with the current local time and ends with CRLF.
        /// </summary>
        public void SetLog(string text)
        {
            t_log.AppendText(DateTime.Now.ToString() + ":  " + text + "\r\n");
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Hides every status label on the strip.
        /// </summary>
        private void HideStatus()
        {
            InvalidDataStatus.Visible = false;
            AddSuccessedStatus.Visible = false;
            DuplicateServerNameStatus.Visible = false;
            DuplicateServerSetID.Visible = false;
            DelSuccessedStatus.Visible = false;
            DelSuccessedStatus.Visible = false;
            ModifySuccessedStatus.Visible = false;
            InvalidFolderStatus.Visible = false;
            ExecuteSuccessedStatus.Visible = false;
        }

        /// <summary>
        /// Pops a message box only when this label was not already showing and Program.IsAuto is
        /// false, then leaves it as the only visible status label.
        /// </summary>
        private void ShowStatus(ToolStripStatusLabel lable)
        {
            if (!lable.Visible && !Program.IsAuto)
            {
                MessageBox.Show(lable.Text.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            InvalidDataStatus.Visible = false;
            AddSuccessedStatus.Visible = false;
            DuplicateServerNameStatus.Visible = false;
            DuplicateServerSetID.Visible = false;
            DelSuccessedStatus.Visible = false;
            DelSuccessedStatus.Visible = false;
            ModifySuccessedStatus.Visible = false;
            InvalidFolderStatus.Visible = false;
            ExecuteSuccessedStatus.Visible = false;

            lable.Visible = true;
        }

        /// <summary>
        /// Appends each message, except those mentioning DBCC, to the Info cell of
        /// messageGridView's current row and logs the text gathered so far. Nothing happens while
        /// no message grid is set.
        /// </summary>
        protected void OnInfoMessage(Object sender, SqlInfoMessageEventArgs args)
        {
            if (messageGridView != null)
            {
                foreach (SqlError err in args.Errors)
                {
                    if (err.Message.ToString().IndexOf("DBCC") >= 0)
                    {
                        continue;
                    }

                    DataGridViewRow dgrow = messageGridView.CurrentRow;
                    DataGridViewCell dgcell = dgrow.Cells["Info"];
                    dgcell.Value = dgcell.Value + err.Message.ToString();

                    SetLog(dgrow.Cells["Info"].Value.ToString());
                }
            }
        }
        /// <summary>
        /// Writes each progress message from the merge batch to the log.
        /// </summary>
        protected void OnMergeMessage(Object sender, SqlInfoMessageEventArgs args)
        {
            foreach (SqlError err in args.Errors)
            {
                SetLog(err.Message.ToString());
            }
        }

        /// <summary>
        /// Updates at most once every 300 ms. The cell shows the row count padded to 14 characters
        /// followed by a truncated percentage of AllRow. Example: 5000 of 20000 rows gives "5000"
        /// plus padding and "25%".
        /// </summary>
        private void OnSqlRowsCopied(object sender, SqlRowsCopiedEventArgs e)
        {
            if (DateTime.Now > bcpNotifyTime)
            {
                bcpNotifyTime = DateTime.Now.AddMilliseconds(300);
                Application.DoEvents();
                currentCopyCell.Value = (e.RowsCopied + "               ").Substring(0, 14) + ((int)((float)e.RowsCopied / AllRow * 100)).ToString() + "%";
            }
        }
        /// <summary>
        /// Called from copy threads. When off the UI thread it re-invokes itself through Invoke,
        /// which waits until the cell is set.
        /// </summary>
        public void SetMergeLog(DataGridViewCell cell, string message)
        {
            if (this.dataGridView_Merge.InvokeRequired)
            {
                SetMergeLogCallback d = new SetMergeLogCallback(SetMergeLog);
                this.Invoke(d, new object[] { cell, message });
            }
            else
            {
                cell.Value = message;
            }
        }

        /// <summary>
        /// Releases the designer components container before the base Form disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
