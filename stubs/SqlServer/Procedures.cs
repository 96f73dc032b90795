// Stand-in for Microsoft SQL Server, for running DatabaseConfigTool here: EXEC, the system procedures the program calls, DBCC and CREATE DATABASE/TYPE/FUNCTION.
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    public sealed partial class Session
    {
        void ExecProc(ExecuteSpecification spec)
        {
            if (spec.ExecutableEntity is ExecutableStringList sl) { Dynamic(string.Concat(sl.Strings.Select(x => Str(Eval(x)))), new Scope()); return; }
            var pe = (ExecutableProcedureReference)spec.ExecutableEntity;
            var name = pe.ProcedureReference.ProcedureReference.Name;
            string proc = name.BaseIdentifier.Value.ToLowerInvariant(), db = name.DatabaseIdentifier?.Value.Trim('.') is { Length: > 0 } d ? d : null;
            var ps = pe.Parameters;
            ExecuteParameter P(int i, string n) => ps.FirstOrDefault(x => x.Variable != null && VarName(x.Variable.Name) == n) ?? (i < ps.Count && ps[i].Variable == null ? ps[i] : null);
            object Arg(int i, string n) => P(i, n) is { } p ? Eval(p.ParameterValue) : null;
            if (proc == "sp_executesql") { ExecuteSql(ps, Str(Arg(0, "stmt")), Str(Arg(1, "params")) ?? ""); return; }
            Guard(() =>
            {
                switch (proc)
                {
                    case "xp_fixeddrives":
                        // Always reports one drive, C, with the free space of the host's root
                        // filesystem, unlike SQL Server, which lists each fixed drive.
                        Result(new[] { Col("drive", SqlType.NVarChar), Col("MB free", SqlType.Int) }, new() { new object[] { "C", (int)(new DriveInfo("/").AvailableFreeSpace >> 20) } });
                        break;
                    case "xp_dirtree":
                        {
                            string dir = HostPath(Str(Arg(0, "directory")));
                            bool files = Convert.ToInt32(Arg(2, "file") ?? 0) != 0;
                            var rows = new List<object[]>();
                            try
                            {
                                // The depth argument is ignored and only the top level is listed,
                                // each entry with depth 1, unlike SQL Server, which recurses to
                                // the given depth.
                                foreach (var e in new DirectoryInfo(dir).EnumerateFileSystemInfos().OrderBy(e => e.Name, StringComparer.Ordinal))
                                    if (e is DirectoryInfo || files) rows.Add(new object[] { e.Name, 1, e is FileInfo ? 1 : 0 });
                            }
                            catch (Exception e) when (e is IOException or UnauthorizedAccessException) { }
                            Result(new[] { Col("subdirectory", SqlType.NVarChar), Col("depth", SqlType.Int), Col("file", SqlType.Int) }, rows);
                            break;
                        }
                    case "xp_fileexist":
                        {
                            string f = HostPath(Str(Arg(0, "filename")));
                            string parent = f == "" ? "" : Path.GetDirectoryName(f.TrimEnd('/')) ?? "/";
                            byte B(bool b) => (byte)(b ? 1 : 0);
                            Result(new[] { Col("File Exists", SqlType.TinyInt), Col("File is a Directory", SqlType.TinyInt), Col("Parent Directory Exists", SqlType.TinyInt) },
                                new() { new object[] { B(File.Exists(f)), B(Directory.Exists(f)), B(Directory.Exists(parent)) } });
                            break;
                        }
                    case "sp_spaceused":
                        {
                            string t = Str(Arg(0, "objname"));
                            using var c = Cmd("select ss.nrows(c), pg_total_relation_size(c) / 1024, pg_relation_size(c) / 1024, pg_indexes_size(c) / 1024 from (select $1::regclass c) x", new() { new() { Value = TableOf(t) } });
                            using var r = c.ExecuteReader();
                            r.Read();
                            long res = r.GetInt64(1), data = r.GetInt64(2), idx = r.GetInt64(3);
                            var row = new object[] { t, r.GetInt64(0).ToString(Inv), res + " KB", data + " KB", idx + " KB", Math.Max(0, res - data - idx) + " KB" };
                            r.Close();
                            Result(new[] { "name", "rows", "reserved", "data", "index_size", "unused" }.Select(n => Col(n, SqlType.NVarChar)).ToList(), new() { row });
                            break;
                        }
                    case "sp_addextendedproperty":
                        {
                            // Only the level-1 type and name are read; the level-0 arguments are
                            // ignored and the messages always say dbo, unlike SQL Server, which
                            // uses the given schema.
                            string pn = Str(Arg(0, "name")), type = Str(Arg(4, "level1type")), on = Str(Arg(5, "level1name"));
                            bool isType = "TYPE".Equals(type, StringComparison.OrdinalIgnoreCase);
                            var major = isType ? Sql("select 256 + id from ss.utypes where sch = $1 and name = $2::citext", sch, on) : Sql("select ss.object_id($1)", on);
                            if (major is not int m) throw new TsqlException(15135, "Object is invalid. Extended properties are not permitted on 'dbo." + on + "', or the object does not exist.");
                            if (Sql("select 1 from ss.xprops where sch = $1 and class = $2 and major_id = $3 and name = $4::citext", sch, isType ? 6 : 1, m, pn) != null)
                                throw new TsqlException(15233, "Property cannot be added. Property '" + pn + "' already exists for 'dbo." + on + "'.");
                            Sql("insert into ss.xprops values ($1, $2, $3, 0, $4, $5)", sch, isType ? 6 : 1, m, pn, Str(Arg(1, "value")));
                            break;
                        }
                    case "sp_refreshview":
                        // Only checks that the object exists and refreshes nothing, unlike SQL
                        // Server, which updates the view's metadata.
                        if (Sql("select ss.object_id($1)", Str(Arg(0, "viewname"))) == null) throw new TsqlException(15165, "Could not find object '" + Str(Arg(0, "viewname")) + "' or you do not have permission.");
                        break;
                    case "sp_tablecollations_100":
                        {
                            string t = Str(Arg(0, "object"));
                            t = Unquote(t.Substring(t.LastIndexOf('.') + 1)).ToLowerInvariant();
                            using var c = Cmd("select attnum::int, coalesce(n.name, attname) from pg_attribute a join pg_class c on c.oid = a.attrelid left join ss.names n on n.sch = $2 and n.tbl = c.relname and n.lname = a.attname where attrelid = $1::regclass and attnum > 0 and not attisdropped order by attnum",
                                new() { new() { Value = Q(Sch(db)) + "." + Q(t) }, new() { Value = Sch(db) } });
                            var rows = new List<object[]>();
                            // Both collation columns are null for every column, unlike SQL Server,
                            // which fills them for character columns.
                            using (var r = c.ExecuteReader()) while (r.Read()) rows.Add(new object[] { r.GetInt32(0), r.GetString(1), null, null });
                            Result(new[] { Col("colid", SqlType.Int), Col("name", SqlType.NVarChar), Col("tds_collation", SqlType.VarBinary), Col("collation", SqlType.NVarChar) }, rows);
                            break;
                        }
                    // Any procedure not listed here gives error 2812, even one created in the
                    // database, unlike SQL Server, which runs every stored procedure that exists.
                    default: throw new TsqlException(2812, "Could not find stored procedure '" + name.BaseIdentifier.Value + "'.");
                }
                return 0;
            });
        }

        /// <summary>sp_executesql: the statement with the parameters its definition list declares; OUTPUT ones are copied back.</summary>
        void ExecuteSql(IList<ExecuteParameter> ps, string sql, string defs)
        {
            var sc = new Scope();
            var decls = new List<DeclareVariableElement>();
            if (defs.Trim() != "")
            {
                var s = new TSql160Parser(true).Parse(new StringReader("declare " + Regex.Replace(defs, @"\b(output|out)\b", "", RegexOptions.IgnoreCase)), out var errs) as TSqlScript;
                if (errs.Count > 0) throw new TsqlException(102, errs[0].Message, 15);
                decls.AddRange(((DeclareVariableStatement)s.Batches[0].Statements[0]).Declarations);
            }
            foreach (var d in decls) { var (t, cast) = VarType(MapType(d.DataType)); sc.Vars[VarName(d.VariableName.Value)] = new Var { T = t, Cast = cast }; }
            var outs = new List<(string inner, string outer)>();
            for (int i = 2; i < ps.Count; i++)
            {
                string n = ps[i].Variable != null ? VarName(ps[i].Variable.Name) : i - 2 < decls.Count ? VarName(decls[i - 2].VariableName.Value) : null;
                if (n == null || !sc.Vars.TryGetValue(n, out var v)) throw new TsqlException(8145, "@" + n + " is not a parameter for procedure sp_executesql.");
                v.V = Coerce(Eval(ps[i].ParameterValue), v.T);
                if (ps[i].IsOutput && ps[i].ParameterValue is VariableReference r) outs.Add((n, r.Name));
            }
            Dynamic(sql, sc);
            foreach (var (inner, outer) in outs) { var v = GetVar(outer); v.V = Coerce(sc.Vars[inner].V, v.T); }
        }

        /// <summary>C:\dir\file as SQL Server on Linux sees it: /dir/file.</summary>
        static string HostPath(string p)
        {
            if (string.IsNullOrEmpty(p)) return "";
            if (p.Length >= 2 && p[1] == ':' && char.IsLetter(p[0])) p = p.Substring(2);
            p = p.Replace('\\', '/');
            return p.StartsWith("/") ? p : "/" + p;
        }

        void Dbcc(DbccStatement d)
        {
            // Every DBCC command other than CHECKIDENT only prints the completion message and does
            // nothing, unlike SQL Server.
            if (d.Command != DbccCommand.CheckIdent) { output.Info(2528, 10, "DBCC execution completed. If DBCC printed error messages, contact your system administrator."); return; }
            string tn = Str(Eval(d.Literals[0].Value));
            string mode = d.Literals.Count > 1 && d.Literals[1].Value is IdentifierLiteral il ? il.Value.ToUpperInvariant() : "RESEED";
            string t = TableOf(tn);
            var (col, seq) = Identity(t) ?? throw new TsqlException(7997, "'" + tn + "' does not contain an identity column.");
            long start, last; bool called;
            using (var c = Cmd("select s.seqstart, q.last_value, q.is_called from pg_sequence s, " + seq + " q where s.seqrelid = $1::regclass", new() { new() { Value = seq } }))
            using (var r = c.ExecuteReader()) { r.Read(); start = r.GetInt64(0); last = r.GetInt64(1); called = r.GetBoolean(2); }
            var max = Sql("select max(" + Q(col) + ")::bigint from " + t);
            string cur = called || last != start ? last.ToString(Inv) : "NULL";
            output.Info(7998, 10, "Checking identity information: current identity value '" + cur + "', current column value '" + (max ?? "NULL") + "'.");
            if (mode == "RESEED")
            {
                long n = d.Literals.Count > 2 ? Convert.ToInt64(Eval(d.Literals[2].Value)) : max as long? ?? start;
                Sql("select setval($1::regclass, $2, $3)", seq, n, called);
            }
            output.Info(2528, 10, "DBCC execution completed. If DBCC printed error messages, contact your system administrator.");
        }

        void CreateDatabase(CreateDatabaseStatement c)
        {
            string name = c.DatabaseName.Value;
            if (Db(name) != null) throw new TsqlException(1801, "Database '" + name + "' already exists. Choose a different database name.");
            var files = c.FileGroups.SelectMany(g => g.FileDeclarations).Concat(c.LogOn).SelectMany(f => f.Options)
                .OfType<FileNameFileDeclarationOption>().Select(o => (o.OSFileName.Value, HostPath(o.OSFileName.Value))).ToList();
            foreach (var (orig, f) in files)
            {
                if (!Directory.Exists(Path.GetDirectoryName(f)))
                    throw new TsqlException(5133, "Directory lookup for the file \"" + orig + "\" failed with the operating system error 2(The system cannot find the file specified.).");
                if (File.Exists(f)) throw new TsqlException(5170, "Cannot create file '" + orig + "' because it already exists. Change the file path or the file name, and retry the operation.");
            }
            Sql("insert into ss.dbs(name, sch) values ($1, $1)", name);
            Sql("create schema if not exists " + Q(name));
            foreach (var (_, f) in files) File.WriteAllBytes(f, Array.Empty<byte>());
        }

        void CreateType(CreateTypeUddtStatement ct)
        {
            string name = ct.Name.BaseIdentifier.Value, s = Sch(ct.Name.DatabaseIdentifier?.Value);
            if (Sql("select 1 from ss.utypes where sch = $1 and name = $2::citext", s, name) != null)
                throw new TsqlException(219, "The type '" + name + "' already exists, or you do not have permission to create it.");
            string b = ct.DataType.Name.BaseIdentifier.Value.ToLowerInvariant();
            // Base types not in this list all get one fixed id, unlike SQL Server, which records
            // the real base type.
            int id = b switch { "bigint" => 127, "smallint" => 52, "tinyint" => 48, "bit" => 104, "varchar" => 167, "nvarchar" => 231, "datetime" => 61, _ => 56 };
            Sql("insert into ss.utypes(sch, name, base) values ($1, $2, $3)", s, name, id);
        }

        /// <summary>A scalar function whose body is RETURN expr (GroupNo).</summary>
        void CreateFunction(CreateFunctionStatement cf)
        {
            TSqlStatement st = cf.StatementList.Statements[0];
            while (st is BeginEndBlockStatement b) st = b.StatementList.Statements[0];
            if (st is not ReturnStatement ret || cf.ReturnType is not ScalarFunctionReturnType rt) throw new TsqlException(50000, "Only a scalar function that returns an expression is supported here.");
            Begin(cf);
            string type = MapType(rt.DataType);
            // The function is created with no parameters, whatever the declaration lists, unlike
            // SQL Server.
            Cmd("create function " + Table(cf.Name) + "() returns " + type + " language sql stable as $ss$ select cast((" + Emit(ret.Expression) + ") as " + type + ") $ss$", prm).ExecuteNonQuery();
            Names(Sch(cf.Name.DatabaseIdentifier?.Value), "", new() { (cf.Name.BaseIdentifier.Value, null) });
            output.Done(null);
        }
    }
}
