/*
 * Holds plain data passed around a database tool: a bag of settings (form, connection string,
 * source and destination database names, grid row, difference grid, table map and a flag), a
 * script record with version and target fields, and an ordered collection of those records. The
 * form adds a delegate type taking a grid cell and a message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Resources;
using System.Security.Cryptography;
#region Costom

//多线程线程信息类
public class BulkCopyThreadInfo
{
    DatabaseConfigTool.DatabaseSet databaseSet;//当前对象

    public DatabaseConfigTool.DatabaseSet DatabaseSet
    {
        get { return databaseSet; }
        set { databaseSet = value; }
    }
    string cnStr;//数据库连接字符串

    public string CnStr
    {
        get { return cnStr; }
        set { cnStr = value; }
    }
    Hashtable table_tableInfo;//要复制的 源表和目标表集合，以及表数据

    public Hashtable Table_tableInfo
    {
        get { return table_tableInfo; }
        set { table_tableInfo = value; }
    }
    DataGridViewRow row;//行信息

    public DataGridViewRow Row
    {
        get { return row; }
        set { row = value; }
    }
    string sourceDB;//源数据库

    public string SourceDB
    {
        get { return sourceDB; }
        set { sourceDB = value; }
    }
    string destinationDB;//目标数据库

    public string DestinationDB
    {
        get { return destinationDB; }
        set { destinationDB = value; }
    }
    DataGridView dataGridView_Merge;//列表差异对象

    public DataGridView DataGridView_Merge
    {
        get { return dataGridView_Merge; }
        set { dataGridView_Merge = value; }
    }
    /// <summary>
    /// A plain bool; this class does nothing to synchronize reads or writes of it.
    /// </summary>
    bool tabLock;//要复制的表集合锁

    public bool TabLock
    {
        get { return tabLock; }
        set { tabLock = value; }
    }


}

//sql脚本类
public class SQLScript
{

    public string ver = "";
    public string beforeVer = "";
    public string dbName = "";
    public string sqlStr = "";
    public string fileName = "";
    public string dbObject = "";
}

//脚本集合类
public class SQLScripts : ICollection
{
    public string CollectionName = "未命名";
    public string blsFile = "";
    /// <summary>
    /// Items are stored as object, but Add only accepts SQLScript, so the indexer's cast holds.
    /// </summary>
    private ArrayList sqlArray = new ArrayList();

    public SQLScript this[int index]
    {
        get
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException from ArrayList.
            return ((SQLScript)sqlArray[index]);
        }
    }
    public void CopyTo(Array a, int index)
    {
        sqlArray.CopyTo(a, index);
    }
    public int Count
    {
        get { return sqlArray.Count; }
    }
    public Object SyncRoot
    {
        // Returns the collection itself; since IsSynchronized is false, callers sharing it across
        // threads must lock on this themselves.
        get { return this; }
    }
    public bool IsSynchronized
    {
        get { return false; }
    }
    // IEnumerable 
    public IEnumerator GetEnumerator()
    {
        // Calling Add while enumerating makes the next MoveNext throw InvalidOperationException.
        return sqlArray.GetEnumerator();
    }

    public void Add(SQLScript newSQLScript)
    {
        sqlArray.Add(newSQLScript);
    }
}
#endregion

namespace DatabaseConfigTool
{
    public partial class DatabaseSet : Form
    {
        /// <summary>
        /// This shape fits Control.Invoke, which runs a cell update on the UI thread.
        /// </summary>
        private delegate void SetMergeLogCallback(DataGridViewCell cell, string message);
    }
}
