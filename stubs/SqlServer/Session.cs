// Stand-in for Microsoft SQL Server, for running DatabaseConfigTool here: one client session, its T-SQL run on its own PostgreSQL session.
using System.Globalization;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    /// <summary>An error that goes back to the client as SQL Server's error number and message.</summary>
    sealed class TsqlException : Exception
    {
        public readonly int Number; public readonly byte Class;
        public TsqlException(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
    }

    sealed class Var { public NpgsqlDbType T; public string Cast; public object V; public string Table; }

    sealed class Scope { public Dictionary<string, Var> Vars = new(); public List<string> Tables = new(); }

    public sealed partial class Session : IDisposable
    {
        NpgsqlConnection pg;
        string initialDb, sch;
        IOutput output;
        bool nocount, xactAbort, fmtOnly;
        int trancount, tableNo;
        long rowcount;
        List<object[]> capture;
        readonly Dictionary<string, string> written = new();                 // identifiers as the client wrote them, by lower case
        readonly Dictionary<(uint, short), (string typ, int mod, string att, string name)> attrs = new();
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public string Database { get; private set; }

        public static void Bootstrap(string pg)
        {
            var b = new NpgsqlConnectionStringBuilder(pg);
            string name = b.Database;
            b.Database = "postgres";
            using (var c = new NpgsqlConnection(b.ConnectionString))
            {
                c.Open();
                using var q = new NpgsqlCommand("select 1 from pg_database where datname = $1", c) { Parameters = { new() { Value = name } } };
                if (q.ExecuteScalar() == null) new NpgsqlCommand("create database " + Q(name) + " template template0 encoding 'UTF8' lc_collate 'C' lc_ctype 'C'", c).ExecuteNonQuery();
            }
            using var s = new StreamReader(typeof(Session).Assembly.GetManifestResourceStream("catalog.sql"));
            using var d = new NpgsqlConnection(pg);
            d.Open();
            new NpgsqlCommand(s.ReadToEnd(), d).ExecuteNonQuery();
        }

        public static Session Open(string pg, string login, string password, string database)
        {
            var b = new NpgsqlConnectionStringBuilder(pg) { Username = login, Password = password, IncludeErrorDetail = true };
            var s = new Session { pg = new NpgsqlConnection(b.ConnectionString) };
            try { s.pg.Open(); }
            catch (PostgresException e) when (e.SqlState.StartsWith("28")) { throw new LoginFailedException(login); }
            s.Sql("set search_path = ss, public");
            var d = s.Db(string.IsNullOrEmpty(database) ? "master" : database) ?? throw new Exception("Cannot open database \"" + database + "\" requested by the login. The login failed.");
            s.SetDb(d);
            s.initialDb = d.name;
            return s;
        }

        public void Execute(string sql, IList<Param> parameters, IOutput output)
        {
            this.output = output;
            var scope = new Scope();
            foreach (var p in parameters)
            {
                var (t, cast) = TypeOf(p.Type);
                object v = p.Value is bool b ? (short)(b ? 1 : 0) : p.Value is byte by ? (short)by : p.Value;
                scope.Vars[VarName(p.Name)] = new Var { T = t, Cast = cast, V = v };
            }
            try { Map(() => { Batch(sql, scope); return 0; }); }
            catch (TsqlException e) { output.Error(e.Number, e.Class, e.Message); }
            catch (Exception e) when (e is NpgsqlException or InvalidCastException or FormatException or OverflowException) { output.Error(50000, 16, e.Message); }
            foreach (var p in parameters)
                if (p.Output) output.ReturnValue(p.Name, Out(scope.Vars[VarName(p.Name)].V, p.Type), p.Type);
        }

        static string VarName(string n) => n.TrimStart('@').ToLowerInvariant();

        public void BeginTransaction() { if (trancount++ == 0) Sql("begin"); }
        public void Commit() { if (trancount > 0 && --trancount == 0) Sql("commit"); }
        public void Rollback()
        {
            if (trancount == 0) return;
            trancount = 0;
            Sql("rollback");
            Sql("select set_config('ss.db', $1, false)", sch);
        }

        public void Reset()
        {
            Rollback();
            Sql("discard temp");
            nocount = xactAbort = fmtOnly = false;
            SetDb(Db(initialDb));
        }

        public void Dispose() => pg.Dispose();

        // ---- PostgreSQL ----

        object Sql(string text, params object[] args)
        {
            using var c = new NpgsqlCommand(text, pg);
            foreach (var a in args) c.Parameters.Add(new NpgsqlParameter { Value = a ?? DBNull.Value });
            var r = c.ExecuteScalar();
            return r is DBNull ? null : r;
        }

        NpgsqlCommand Cmd(string text, List<NpgsqlParameter> ps)
        {
            var c = new NpgsqlCommand(text, pg);
            if (ps != null) foreach (var p in ps) c.Parameters.Add(p);
            return c;
        }

        /// <summary>Runs one statement; inside a transaction a failure undoes only that statement (all of it with XACT_ABORT).</summary>
        T Guard<T>(Func<T> f)
        {
            if (trancount == 0) return Map(f);
            Sql("savepoint ss_s");
            try { var r = Map(f); Sql("release savepoint ss_s"); return r; }
            catch
            {
                if (xactAbort) Rollback();
                else { Sql("rollback to savepoint ss_s"); Sql("release savepoint ss_s"); Sql("select set_config('ss.db', $1, false)", sch); }
                throw;
            }
        }

        T Map<T>(Func<T> f)
        {
            try { return f(); }
            catch (PostgresException e)
            {
                string Name(string n) => n == null ? "" : written.TryGetValue(n, out var w) ? w : trancount == 0 && Sql("select name from ss.names where lname = $1 limit 1", n) is string o ? o : n;
                string dbo = "dbo." + Name(e.TableName);
                // SQL Server reports a violated UNIQUE constraint as a UNIQUE KEY violation and a
                // foreign-key conflict as a FOREIGN KEY constraint under 547. It also names the
                // target type in 8115. This stub calls every duplicate key a PRIMARY KEY violation
                // and every foreign-key conflict a CHECK constraint, and it leaves the type out of
                // 8115.
                throw e.SqlState switch
                {
                    "42P01" => new TsqlException(208, "Invalid object name '" + Name(Between(e.MessageText, "\"", "\"").Split('.')[^1]) + "'."),
                    "42703" => new TsqlException(207, "Invalid column name '" + Name(Between(e.MessageText, "\"", "\"")) + "'."),
                    "23505" => new TsqlException(2627, "Violation of PRIMARY KEY constraint '" + Name(e.ConstraintName) + "'. Cannot insert duplicate key in object '" + dbo + "'. The duplicate key value is " + Between(e.Detail, "=", " already") + "."),
                    "23514" or "23503" => new TsqlException(547, "The statement conflicted with the CHECK constraint \"" + Name(e.ConstraintName) + "\". The conflict occurred in database \"" + Database + "\", table \"" + dbo + "\"."),
                    "23502" => new TsqlException(515, "Cannot insert the value NULL into column '" + Name(e.ColumnName) + "', table '" + Database + "." + dbo + "'; column does not allow nulls. INSERT fails."),
                    "42P07" or "42710" => new TsqlException(2714, "There is already an object named '" + Name(Between(e.MessageText, "\"", "\"")) + "' in the database."),
                    "22003" => new TsqlException(8115, "Arithmetic overflow error converting expression to data type."),
                    "22P02" => new TsqlException(245, "Conversion failed: " + e.MessageText),
                    "42883" => new TsqlException(195, "'" + Between(e.MessageText, " ", "(") + "' is not a recognized built-in function name."),
                    _ => new TsqlException(50000, e.MessageText)
                };
            }
        }

        static string Between(string s, string a, string b)
        {
            int i = s?.IndexOf(a) ?? -1, j = i < 0 ? -1 : s.IndexOf(b, i + a.Length);
            return j < 0 ? s : s.Substring(i + a.Length, j - i - a.Length).Trim();
        }

        // ---- databases ----

        (string name, string sch, int id)? DbRow(string name)
        {
            using var c = Cmd("select name::text, sch, database_id from ss.dbs where name = $1::citext", new() { new() { Value = name } });
            using var r = c.ExecuteReader();
            return r.Read() ? (r.GetString(0), r.GetString(1), r.GetInt32(2)) : null;
        }

        (string name, string sch, int id)? Db(string name) => name == null ? null : DbRow(name);

        string Sch(string db) => db == null ? sch : Db(db)?.sch ?? throw new TsqlException(911, "Database '" + db + "' does not exist. Make sure that the name is entered correctly.");

        void SetDb((string name, string sch, int id)? d)
        {
            sch = d.Value.sch;
            Database = d.Value.name;
            Sql("select set_config('ss.db', $1, false)", sch);
        }

        void Use(string name)
        {
            var d = Db(name) ?? throw new TsqlException(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
            string old = Database;
            SetDb(d);
            output.DatabaseChanged(old, Database);
            output.Info(5701, 0, "Changed database context to '" + Database + "'.");
        }

        // ---- results ----

        static (NpgsqlDbType, string) TypeOf(SqlType t) => t switch
        {
            SqlType.Bit or SqlType.TinyInt or SqlType.SmallInt => (NpgsqlDbType.Smallint, "smallint"),
            SqlType.Int => (NpgsqlDbType.Integer, "integer"),
            SqlType.BigInt => (NpgsqlDbType.Bigint, "bigint"),
            SqlType.Decimal => (NpgsqlDbType.Numeric, "numeric"),
            SqlType.Float => (NpgsqlDbType.Double, "float8"),
            SqlType.DateTime => (NpgsqlDbType.Timestamp, "timestamp(3)"),
            SqlType.VarBinary => (NpgsqlDbType.Bytea, "bytea"),
            _ => (NpgsqlDbType.Text, "text")
        };

        static object Out(object v, SqlType t)
        {
            if (v == null || v is DBNull) return null;
            return t switch
            {
                SqlType.Bit => v is bool b ? b : Convert.ToInt64(v) != 0,
                SqlType.TinyInt => Convert.ToByte(v),
                SqlType.SmallInt => Convert.ToInt16(v),
                SqlType.Int => Convert.ToInt32(v),
                SqlType.BigInt => Convert.ToInt64(v),
                SqlType.Decimal => Convert.ToDecimal(v),
                SqlType.Float => Convert.ToDouble(v),
                SqlType.DateTime => v is DateTime d ? d : Convert.ToDateTime(v, Inv),
                SqlType.VarBinary => v as byte[] ?? Encoding.UTF8.GetBytes(v.ToString()),
                _ => v as string ?? Convert.ToString(v, Inv)
            };
        }

        static SqlType TypeOf(string pgType) => pgType switch
        {
            "tinyint" => SqlType.TinyInt, "bit" or "bool" or "boolean" => SqlType.Bit, "int2" or "smallint" => SqlType.SmallInt,
            "int4" or "integer" or "oid" => SqlType.Int, "int8" or "bigint" => SqlType.BigInt, "numeric" => SqlType.Decimal,
            "float8" or "float4" or "double precision" or "real" => SqlType.Float,
            "datetime" or "timestamp" or "date" or "timestamptz" or "timestamp without time zone" or "timestamp with time zone" => SqlType.DateTime,
            "bytea" => SqlType.VarBinary, _ => SqlType.NVarChar
        };

        /// <summary>Runs a query and sends (or captures) each of its result sets with SQL Server's types and the names as created.</summary>
        void Query(string text, List<NpgsqlParameter> ps)
        {
            var sets = new List<(List<(string name, string typ, uint table, short att)> cols, List<object[]> rows)>();
            Guard(() =>
            {
                using var c = Cmd(text, ps);
                using var r = c.ExecuteReader(fmtOnly ? System.Data.CommandBehavior.SchemaOnly : System.Data.CommandBehavior.Default);
                do
                {
                    var schema = r.GetColumnSchema();
                    var cols = schema.Select(s => (s.ColumnName, r.GetDataTypeName(s.ColumnOrdinal.Value), s.TableOID, (short)(s.ColumnAttributeNumber ?? 0))).ToList();
                    var rows = new List<object[]>();
                    while (!fmtOnly && r.Read()) { var v = new object[r.FieldCount]; r.GetValues(v); rows.Add(v); }
                    sets.Add((cols, rows));
                } while (r.NextResult());
                return 0;
            });
            foreach (var (cols, rows) in sets)
            {
                var need = cols.Where(x => x.table != 0 && !attrs.ContainsKey((x.table, x.att))).ToList();
                if (need.Count > 0)
                {
                    using var c = Cmd(@"select a.attrelid, a.attnum, t.typname, a.atttypmod, a.attname::text, coalesce(n.name, case when s.nspname = 'ss' then a.attname::text end)
                        from pg_attribute a join pg_type t on t.oid = a.atttypid join pg_class c on c.oid = a.attrelid join pg_namespace s on s.oid = c.relnamespace
                        left join ss.names n on n.sch = s.nspname and n.tbl = c.relname and n.lname = a.attname
                        where (a.attrelid, a.attnum) in (select * from unnest($1::oid[], $2::int2[]))",
                        new() { new() { Value = need.Select(x => x.table).ToArray(), NpgsqlDbType = NpgsqlDbType.Array | NpgsqlDbType.Oid }, new() { Value = need.Select(x => x.att).ToArray() } });
                    using var r = c.ExecuteReader();
                    while (r.Read()) attrs[(r.GetFieldValue<uint>(0), r.GetInt16(1))] = (r.GetString(2), r.GetInt32(3), r.GetString(4), r.IsDBNull(5) ? null : r.GetString(5));
                }
                var rc = new List<ResultColumn>();
                for (int i = 0; i < cols.Count; i++)
                {
                    var (name, typ, table, att) = cols[i];
                    int mod = -1;
                    bool named = false;
                    if (table != 0 && attrs.TryGetValue((table, att), out var a)) { typ = a.typ; mod = a.mod; if (named = a.att == name && a.name != null) name = a.name; }
                    if (!named && written.TryGetValue(name, out var w)) name = w;
                    var col = new ResultColumn { Name = name == "?column?" ? "" : name, Type = TypeOf(typ) };
                    if (col.Type == SqlType.Decimal)
                    {
                        col.Precision = (byte)(mod > 4 ? (mod - 4) >> 16 : 38);
                        col.Scale = (byte)(mod > 4 ? (mod - 4) & 0xFFFF : rows.Select(v => v[i] is decimal d ? d.Scale : 0).DefaultIfEmpty(0).Max());
                    }
                    rc.Add(col);
                }
                foreach (var v in rows) for (int i = 0; i < v.Length; i++) v[i] = Out(v[i], rc[i].Type);
                Result(rc, rows);
            }
        }

        void Result(IList<ResultColumn> cols, List<object[]> rows)
        {
            rowcount = rows.Count;
            if (capture != null) { capture.AddRange(rows); return; }
            output.BeginResult(cols);
            foreach (var r in rows) output.Row(r);
            output.EndResult(rows.Count);
        }

        static ResultColumn Col(string name, SqlType t) => new ResultColumn { Name = name, Type = t };

        public void BulkInsert(string table, IList<string> columns, IList<object[]> rows, IOutput output)
        {
            this.output = output;
            try
            {
                var n = new Microsoft.SqlServer.TransactSql.ScriptDom.TSql160Parser(true).ParseSchemaObjectName(new StringReader(table), out var errs);
                if (errs.Count > 0) throw new TsqlException(208, "Invalid object name '" + table + "'.");
                string t = Q(Sch(n.DatabaseIdentifier?.Value)) + "." + Q(n.BaseIdentifier.Value.ToLowerInvariant());
                string head = "insert into " + t + " (" + string.Join(", ", columns.Select(c => Q(c.ToLowerInvariant()))) + ") values ";
                // Rows go in 200 at a time, each chunk as its own statement. Outside a
                // transaction, a failing chunk leaves the earlier chunks stored. SQL Server
                // instead loads an insert bulk with no batch size as one batch, which is undone
                // whole on failure.
                for (int i = 0; i < rows.Count; i += 200)
                    Guard(() => new NpgsqlCommand(head + string.Join(", ", rows.Skip(i).Take(200).Select(r => "(" + string.Join(", ", r.Select(Lit)) + ")")), pg).ExecuteNonQuery());
                // Identity values sent by the client are stored as given, and the sequence then
                // moves past them. SQL Server keeps such values only when the load asks for
                // KEEP_IDENTITY and otherwise assigns new ones.
                FixIdentity(t);
                output.Done(rows.Count);
            }
            catch (TsqlException e) { output.Error(e.Number, e.Class, e.Message); }
        }

        (string col, string seq)? Identity(string t)
        {
            using var c = Cmd("select a.attname, pg_get_serial_sequence($1, a.attname) from pg_attribute a where a.attrelid = $1::regclass and a.attidentity <> ''", new() { new() { Value = t } });
            using var r = c.ExecuteReader();
            return r.Read() ? (r.GetString(0), r.GetString(1)) : null;
        }

        /// <summary>After rows with their own identity values: the identity goes on past the highest, as SQL Server's does.</summary>
        void FixIdentity(string t)
        {
            var id = Identity(t);
            if (id == null) return;
            var (col, seq) = id.Value;
            var max = Sql("select max(" + Q(col) + ")::bigint from " + t);
            using var c = Cmd("select last_value, is_called from " + seq, null);
            long last; bool called;
            using (var r = c.ExecuteReader()) { r.Read(); last = r.GetInt64(0); called = r.GetBoolean(1); }
            if (max is long m && (m > last || m == last && !called)) Sql("select setval($1::regclass, $2)", seq, m);
        }

        static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        static string Lit(object v) => v switch
        {
            null or DBNull => "NULL",
            bool b => b ? "1" : "0",
            string s => "'" + s.Replace("'", "''") + "'",
            DateTime d => "'" + d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv) + "'",
            byte[] a => "'\\x" + Convert.ToHexString(a) + "'",
            IFormattable f => "'" + f.ToString(null, Inv) + "'",
            _ => "'" + v.ToString().Replace("'", "''") + "'"
        };
    }
}
