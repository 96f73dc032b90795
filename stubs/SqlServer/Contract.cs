// Stand-in for Microsoft SQL Server, for running DatabaseConfigTool here.
// The contract between the TDS layer (Tds*.cs) and the T-SQL engine (Session and the files beside it).
namespace SqlServerStandIn
{
    /// <summary>SQL Server types as they go back to the client.</summary>
    public enum SqlType { Bit, TinyInt, SmallInt, Int, BigInt, Decimal, Float, NVarChar, DateTime, VarBinary }

    public sealed class ResultColumn
    {
        public string Name;
        public SqlType Type;
        public byte Precision = 38, Scale;      // Decimal only
        public bool Nullable = true;
    }

    /// <summary>Parameter of an RPC call (sp_executesql, sp_execute ...). Name keeps its '@' when the client sent one.</summary>
    public sealed class Param
    {
        public string Name;
        public object Value;                    // null for NULL; bool, byte, short, int, long, decimal, double, string, DateTime, byte[]
        public SqlType Type;
        public bool Output;
    }

    /// <summary>What the engine sends back; the TDS layer turns each call into tokens.</summary>
    public interface IOutput
    {
        void BeginResult(IList<ResultColumn> columns);   // COLMETADATA
        void Row(object[] values);                       // ROW, values as in Param.Value
        void EndResult(long rowCount);                   // DONEINPROC with count
        void Done(long? rowCount);                       // a statement without a result set (count when nocount is off)
        void Info(int number, byte severity, string message);    // INFO token
        void Error(int number, byte severity, string message);   // ERROR token
        void ReturnValue(string name, object value, SqlType type); // RETURNVALUE of an OUTPUT parameter
        void DatabaseChanged(string oldDb, string newDb);          // ENVCHANGE type 1
    }

    // The engine (Session.cs) offers, for the TDS layer (pg = the Npgsql connection string of the settings):
    //   static void Session.Bootstrap(string pg)   // at start: creates the PostgreSQL database if missing, and the catalog (master, tempdb, model, msdb, sys.*)
    //   static Session Session.Open(string pg, string login, string password, string database)   // own PostgreSQL session with that login; throws LoginFailedException
    //   string Database { get; }
    //   void Execute(string sql, IList<Param> parameters, IOutput output)  // a batch, or the text of sp_executesql
    //   void BeginTransaction(); void Commit(); void Rollback();           // transaction manager requests
    //   void Reset();                                                      // sp_reset_connection
    //   void BulkInsert(string table, IList<string> columns, IList<object[]> rows, IOutput output) // after "insert bulk"
    //   void Dispose();
    public sealed class LoginFailedException : Exception
    {
        public LoginFailedException(string login) : base("Login failed for user '" + login + "'.") { }
    }
}
