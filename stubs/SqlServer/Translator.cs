// Stand-in for Microsoft SQL Server, for running DatabaseConfigTool here: T-SQL text rewritten into PostgreSQL's, token by token.
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public sealed partial class Session
    {
        IList<TSqlParserToken> toks;
        Dictionary<int, (int end, Func<string> text)> rep;
        Dictionary<int, Func<string>> after;
        List<NpgsqlParameter> prm;
        Dictionary<string, int> pidx;
        Scope scope;

        static readonly HashSet<string> Catalog = new() { "objects", "sysobjects", "syscolumns", "types", "schemas", "extended_properties", "syscomments", "views", "tables", "check_constraints", "partitions", "databases" };
        static readonly Dictionary<string, string> Funcs = new()
        {
            ["isnull"] = "coalesce", ["len"] = "ss.len", ["replicate"] = "repeat", ["char"] = "chr", ["getdate"] = "ss.getdate",
            ["object_id"] = "ss.object_id", ["db_id"] = "ss.db_id", ["db_name"] = "ss.db_name"
        };

        /// <summary>Starts translating a fragment: marks what its syntax tree says must change.</summary>
        void Begin(TSqlFragment f)
        {
            toks = f.ScriptTokenStream; rep = new(); after = new(); prm = new(); pidx = new();
            f.Accept(new Prep(this));
        }

        void Put(int a, int b, Func<string> text) { if (!rep.TryGetValue(a, out var r) || r.end < b) rep[a] = (b, text); }
        void Put(TSqlFragment f, Func<string> text) => Put(f.FirstTokenIndex, f.LastTokenIndex, text);
        void Put(TSqlFragment f, string text) => Put(f.FirstTokenIndex, f.LastTokenIndex, () => text);
        void After(int i, Func<string> text) { var old = after.GetValueOrDefault(i); after[i] = old == null ? text : () => old() + text(); }

        string Emit(TSqlFragment f) => Emit(f.FirstTokenIndex, f.LastTokenIndex);

        string Emit(int a, int b)
        {
            var sb = new StringBuilder();
            for (int i = a; i <= b; i++)
            {
                int end = i;
                if (rep.TryGetValue(i, out var r)) { sb.Append(r.text()); end = r.end; }
                else sb.Append(toks[i].TokenType == TSqlTokenType.Identifier && Next(i) < toks.Count && toks[Next(i)].TokenType == TSqlTokenType.LeftParenthesis
                    ? toks[i].Text.ToLowerInvariant() : Tok(toks[i]));
                for (; i <= end; i++) if (after.TryGetValue(i, out var s)) sb.Append(s());
                i = end;
            }
            return sb.ToString();
        }

        string Tok(TSqlParserToken t) => t.TokenType switch
        {
            TSqlTokenType.Identifier or TSqlTokenType.QuotedIdentifier => Q(Unquote(t.Text).ToLowerInvariant()),
            TSqlTokenType.UnicodeStringLiteral => t.Text.Substring(1),
            TSqlTokenType.Variable => VarRef(t.Text),
            TSqlTokenType.SingleLineComment or TSqlTokenType.MultilineComment => " ",
            TSqlTokenType.Semicolon => "",
            _ => t.Text
        };

        static string Unquote(string s) =>
            s.Length > 1 && s[0] == '[' ? s.Substring(1, s.Length - 2).Replace("]]", "]") :
            s.Length > 1 && s[0] == '"' ? s.Substring(1, s.Length - 2).Replace("\"\"", "\"") : s;

        string Orig(TSqlFragment f) => string.Concat(Enumerable.Range(f.FirstTokenIndex, f.LastTokenIndex - f.FirstTokenIndex + 1).Select(i => f.ScriptTokenStream[i].Text));

        int Next(int i) { do i++; while (i < toks.Count && toks[i].TokenType is TSqlTokenType.WhiteSpace or TSqlTokenType.SingleLineComment or TSqlTokenType.MultilineComment); return i; }
        int Prev(int i) { do i--; while (i > 0 && toks[i].TokenType is TSqlTokenType.WhiteSpace or TSqlTokenType.SingleLineComment or TSqlTokenType.MultilineComment); return i; }

        string VarRef(string name)
        {
            string k = name.ToLowerInvariant();
            // @@error is always 0, @@spid always 51 and @@version a fixed text, whereas SQL Server
            // gives the last statement's error number, the session's own id and its build.
            if (k.StartsWith("@@"))
                return k switch
                {
                    "@@rowcount" => rowcount.ToString(Inv), "@@trancount" => trancount.ToString(Inv), "@@error" => "0", "@@spid" => "51",
                    "@@identity" => "lastval()", "@@servername" => "'" + Environment.MachineName + "'", "@@version" => "'Microsoft SQL Server (stand-in on PostgreSQL)'",
                    _ => throw new TsqlException(137, "Must declare the scalar variable \"" + name + "\".")
                };
            var v = GetVar(name);
            if (v.Table != null) return "pg_temp." + Q(v.Table);
            k = VarName(name);
            if (!pidx.TryGetValue(k, out int i)) { prm.Add(new NpgsqlParameter { Value = v.V ?? DBNull.Value, NpgsqlDbType = v.T }); pidx[k] = i = prm.Count; }
            return "$" + i;
        }

        Var GetVar(string name) => scope.Vars.TryGetValue(VarName(name), out var v) ? v : throw new TsqlException(137, "Must declare the scalar variable \"" + name + "\".");

        /// <summary>A table, view or catalog view by its one- to three-part name.</summary>
        string Table(SchemaObjectName n)
        {
            string b = n.BaseIdentifier.Value.ToLowerInvariant(), sc = n.SchemaIdentifier?.Value.ToLowerInvariant(), db = n.DatabaseIdentifier?.Value;
            if (b == "databases" && sc == "sys") return "ss.databases";
            if (Catalog.Contains(b) && (sc == "sys" || b.StartsWith("sys"))) return db == null ? "ss.v_" + b : "ss." + b + "('" + Sch(db).Replace("'", "''") + "')";
            return Q(Sch(db)) + "." + Q(b);
        }

        string TableOf(string name)
        {
            var n = new TSql160Parser(true).ParseSchemaObjectName(new StringReader(name), out var errs);
            if (errs.Count > 0 || n == null) throw new TsqlException(208, "Invalid object name '" + name + "'.");
            return Table(n);
        }

        static string MapType(DataTypeReference d)
        {
            string n = d.Name.BaseIdentifier.Value.ToLowerInvariant();
            var ps = (d as ParameterizedDataTypeReference)?.Parameters;
            string p0 = ps?.Count > 0 && ps[0] is not MaxLiteral ? ps[0].Value : null;
            // Any type name not listed becomes integer, where SQL Server rejects a type it cannot
            // find.
            return n switch
            {
                "int" => "integer", "bigint" => "bigint", "smallint" => "smallint", "tinyint" => "ss.tinyint", "bit" => "ss.bit",
                "datetime" or "datetime2" or "smalldatetime" => "ss.datetime", "date" => "date", "float" => "float8", "real" => "float4",
                "decimal" or "numeric" => "numeric" + (ps?.Count > 0 ? "(" + string.Join(",", ps.Select(x => x.Value)) + ")" : ""),
                "money" or "smallmoney" => "numeric(19,4)",
                "varchar" or "nvarchar" => p0 == null ? "text" : "varchar(" + p0 + ")",
                "char" or "nchar" => "char(" + (p0 ?? "1") + ")",
                "text" or "ntext" or "xml" or "sql_variant" => "text", "sysname" => "varchar(128)",
                "varbinary" or "binary" or "image" or "timestamp" or "rowversion" => "bytea", "uniqueidentifier" => "uuid",
                _ => "integer"
            };
        }

        static (NpgsqlDbType, string) VarType(string t) => (t switch
        {
            "integer" => NpgsqlDbType.Integer, "bigint" => NpgsqlDbType.Bigint, "smallint" or "ss.tinyint" or "ss.bit" => NpgsqlDbType.Smallint,
            "ss.datetime" or "date" => NpgsqlDbType.Timestamp, "float8" => NpgsqlDbType.Double, "float4" => NpgsqlDbType.Real,
            "bytea" => NpgsqlDbType.Bytea, "uuid" => NpgsqlDbType.Uuid, _ when t.StartsWith("numeric") => NpgsqlDbType.Numeric, _ => NpgsqlDbType.Text
        }, t);

        /// <summary>Marks the parts of a statement that PostgreSQL spells differently.</summary>
        sealed class Prep : TSqlFragmentVisitor
        {
            readonly Session s;
            public Prep(Session s) => this.s = s;
            readonly HashSet<string> ctes = new(StringComparer.OrdinalIgnoreCase);
            public override void Visit(CommonTableExpression c) => ctes.Add(c.ExpressionName.Value);
            public override void Visit(NamedTableReference n) => s.Put(n.SchemaObject, () => n.SchemaObject.Count == 1 && ctes.Contains(n.SchemaObject.BaseIdentifier.Value)
                ? Q(n.SchemaObject.BaseIdentifier.Value.ToLowerInvariant()) : s.Table(n.SchemaObject));
            public override void Visit(SqlDataTypeReference d) => s.Put(d, MapType(d));
            public override void Visit(UserDataTypeReference d) => s.Put(d, MapType(d));
            public override void Visit(ConvertCall c) => s.Put(c, () => "cast(" + s.Emit(c.Parameter) + " as " + MapType(c.DataType) + ")");
            public override void Visit(IdentityOptions o) => s.Put(o, () => "generated by default as identity" + (o.IdentitySeed == null ? "" :
                " (start with " + s.Emit(o.IdentitySeed) + " increment by " + s.Emit(o.IdentityIncrement) + " minvalue " + Math.Min(0, long.Parse(s.Emit(o.IdentitySeed).Replace(" ", ""))) + ")"));
            public override void Visit(QuerySpecification q)
            {
                if (q.TopRowFilter == null) return;
                s.Put(q.TopRowFilter, "");
                s.After(q.LastTokenIndex, () => " limit " + s.Emit(q.TopRowFilter.Expression));
            }
            public override void Visit(FunctionCall f)
            {
                string n = f.FunctionName.Value.ToLowerInvariant();
                if (f.CallTarget is MultiPartIdentifierCallTarget m)
                {
                    var ids = m.MultiPartIdentifier.Identifiers;
                    s.Put(m.FirstTokenIndex, f.FunctionName.LastTokenIndex, () => Q(s.Sch(ids.Count > 1 ? ids[ids.Count - 2].Value : null)) + "." + Q(n));
                }
                else if (n == "count") s.Put(f.FirstTokenIndex, f.LastTokenIndex, () => "cast(count" + s.Emit(s.Next(f.FunctionName.LastTokenIndex), f.LastTokenIndex) + " as integer)");
                else s.Put(f.FunctionName, Funcs.GetValueOrDefault(n, n));
            }
            public override void Visit(BinaryExpression b)
            {
                if (b.BinaryExpressionType == BinaryExpressionType.Add && b.FirstExpression is StringLiteral a && b.SecondExpression is StringLiteral)
                    s.Put(a, () => s.Tok(s.toks[a.FirstTokenIndex]) + "::text");
            }
            /// <summary>
            /// The COLLATE clause is dropped, so the column gets PostgreSQL's default collation
            /// instead of the one SQL Server would apply.
            /// </summary>
            public override void Visit(ColumnDefinition c) { if (c.Collation != null) s.Put(s.Prev(c.Collation.FirstTokenIndex), c.Collation.LastTokenIndex, () => ""); }
            public override void Visit(UniqueConstraintDefinition u)
            {
                // CLUSTERED, NONCLUSTERED, ASC and DESC are removed, so the index kind and key
                // order that SQL Server would keep are lost.
                for (int i = u.FirstTokenIndex; i <= u.LastTokenIndex; i++)
                    if (s.toks[i].TokenType is TSqlTokenType.Clustered or TSqlTokenType.NonClustered or TSqlTokenType.Asc or TSqlTokenType.Desc) s.Put(i, i, () => "");
                if (u.Columns.Count == 0) return;
                int k = s.Next(u.Columns[^1].LastTokenIndex);
                if (k < u.LastTokenIndex) s.Put(k + 1, u.LastTokenIndex, () => "");
            }
            public override void Visit(CreateTableStatement c)
            {
                s.Put(c.SchemaObjectName, s.Table(c.SchemaObjectName));
                int k = s.Next(c.Definition.LastTokenIndex);
                // Everything after the column list, such as a filegroup clause, is dropped and has
                // no effect here.
                if (k < c.LastTokenIndex) s.Put(k + 1, c.LastTokenIndex, () => "");
            }
            public override void Visit(AlterTableStatement a) => s.Put(a.SchemaObjectName, s.Table(a.SchemaObjectName));
            public override void Visit(AlterTableAddTableElementStatement a)
            {
                if (a.ExistingRowsCheckEnforcement == ConstraintEnforcement.NotSpecified) return;
                // WITH CHECK or WITH NOCHECK is removed, so PostgreSQL validates existing rows
                // even where SQL Server under NOCHECK would not.
                int k = s.Next(a.SchemaObjectName.LastTokenIndex);
                s.Put(k, s.Next(k), () => "");
            }
            public override void Visit(DropObjectsStatement d) { foreach (var o in d.Objects) s.Put(o, s.Table(o)); }
            public override void Visit(ViewStatementBody v) => s.Put(v.SchemaObjectName, s.Table(v.SchemaObjectName));
        }
    }
}
