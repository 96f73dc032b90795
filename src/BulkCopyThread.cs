/*
 * Copies one table's rows from a source database to a destination database on the same server, for
 * the grid row that names the table. Action reads the table name and expected row count from that
 * row. It opens two connections from one connection string, one switched to each database, loads
 * the whole source table into memory and bulk-writes it. Progress goes into the row's
 * CompletedRows cell through SetMergeLog. Cancel sets a flag that the progress callback hands to
 * SqlBulkCopy as Abort.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

//合服复制线程：把一个表从源库复制到目的库
public class BulkCopyThread
{
    public BulkCopyThreadInfo info;
    private bool isCancel = false;

    public void Action()
    {
        string tableName = (string)info.Row.Cells["SourceTable"].Value;
        DataGridViewCell completedCell = info.Row.Cells["CompletedRows"];
        // A row with no table name, or with one missing from Table_tableInfo, is skipped and left
        // unchanged.
        if (tableName == null || !info.Table_tableInfo.ContainsKey(tableName)) return;
        long allRow = info.Row.Cells["SourceRows"].Value == null ? 0 : (long)info.Row.Cells["SourceRows"].Value;
        SqlConnection fcn = new SqlConnection(info.CnStr);
        SqlConnection tcn = new SqlConnection(info.CnStr);
        try
        {
            fcn.Open();
            fcn.ChangeDatabase(info.SourceDB);
            tcn.Open();
            tcn.ChangeDatabase(info.DestinationDB);
            DataTable table = new DataTable();
            SqlDataAdapter adapter = new SqlDataAdapter("select * from [" + tableName + "]", fcn);
            adapter.Fill(table);
            SqlBulkCopyOptions options = SqlBulkCopyOptions.KeepIdentity | SqlBulkCopyOptions.KeepNulls;
            if (info.TabLock) options |= SqlBulkCopyOptions.TableLock;
            SqlBulkCopy bulkCopy = new SqlBulkCopy(tcn, options, null);
            bulkCopy.DestinationTableName = "[" + tableName + "]";
            bulkCopy.BulkCopyTimeout = 0;
            bulkCopy.BatchSize = 1000;
            bulkCopy.NotifyAfter = 100;
            bulkCopy.SqlRowsCopied += delegate(object sender, SqlRowsCopiedEventArgs e)
            {
                e.Abort = isCancel;
                // This runs every 100 rows: the count is padded and cut to 14 characters before
                // the percentage, so 300 of 1200 rows gives "300", eleven spaces and "25%"; an
                // unknown total of 0 shows 100%.
                info.DatabaseSet.SetMergeLog(completedCell, (e.RowsCopied + "               ").Substring(0, 14) + (allRow == 0 ? 100 : (int)((float)e.RowsCopied / allRow * 100)).ToString() + "%");
            };
            bulkCopy.WriteToServer(table);
            bulkCopy.Close();
            // Setting Abort makes WriteToServer throw, so a cancelled copy ends in the catch block
            // with its message in ErrMessage.
            info.DatabaseSet.SetMergeLog(completedCell, table.Rows.Count.ToString());
        }
        catch (Exception ex)
        {
            info.DatabaseSet.SetMergeLog(info.Row.Cells["ErrMessage"], ex.Message.ToString());
        }
        finally
        {
            if (fcn.State != ConnectionState.Closed) fcn.Close();
            if (tcn.State != ConnectionState.Closed) tcn.Close();
        }
    }

    public void Cancel()
    {
        isCancel = true;
    }
}
