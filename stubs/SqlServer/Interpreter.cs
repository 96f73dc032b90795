// Stand-in for Microsoft SQL Server, for running DatabaseConfigTool here: runs a batch statement by statement; the procedural ones here.
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public sealed partial class Session
    {
        sealed class LoopSignal : Exception { public readonly bool Break; public LoopSignal(bool b) => Break = b; }
        sealed class ReturnSignal : Exception { }

        void Batch(string sql, Scope sc)
        {
            var script = (TSqlScript)new TSql160Parser(true).Parse(new StringReader(sql), out var errors);
            if (errors.Count > 0) throw new TsqlException(102, errors[0].Message, 15);
            foreach (var t in script.ScriptTokenStream)
                if (t.TokenType is TSqlTokenType.Identifier or TSqlTokenType.QuotedIdentifier) { var w = Unquote(t.Text); written[w.ToLowerInvariant()] = w; }
            var outer = scope;
            scope = sc;
            try { foreach (var b in script.Batches) foreach (var st in b.Statements) Exec(st); }
            catch (ReturnSignal) { }
            finally
            {
                foreach (var t in sc.Tables) try { Sql("drop table if exists pg_temp." + Q(t)); } catch (NpgsqlException) { }
                scope = outer;
            }
        }

        /// <summary>Dynamic SQL (EXEC (...), sp_executesql): its own variables; a USE inside lasts only as long as it.</summary>
        void Dynamic(string sql, Scope sc)
        {
            var db = Db(Database);
            bool nc = nocount;
            try { Batch(sql, sc); }
            finally
            {
                nocount = nc;
                if (db.Value.sch != sch) { string old = Database; SetDb(db); output.DatabaseChanged(old, Database); }
            }
        }

        void Exec(TSqlStatement st)
        {
            switch (st)
            {
                case BeginEndBlockStatement b: foreach (var x in b.StatementList.Statements) Exec(x); return;
                case IfStatement f: if (Cond(f.Predicate)) Exec(f.ThenStatement); else if (f.ElseStatement != null) Exec(f.ElseStatement); return;
                case WhileStatement w:
                    while (Cond(w.Predicate)) try { Exec(w.Statement); } catch (LoopSignal l) { if (l.Break) break; }
                    return;
                case BreakStatement: throw new LoopSignal(true);
                case ContinueStatement: throw new LoopSignal(false);
                case ReturnStatement: throw new ReturnSignal();
                case BeginTransactionStatement: BeginTransaction(); return;
                case CommitTransactionStatement: Commit(); return;
                case RollbackTransactionStatement: Rollback(); return;
                case ExecuteStatement e: ExecProc(e.ExecuteSpecification); return;
                case UseStatement u: Use(u.DatabaseName.Value); return;
                case PredicateSetStatement p:
                    if ((p.Options & SetOptions.NoCount) != 0) nocount = p.IsOn;
                    if ((p.Options & SetOptions.XactAbort) != 0) xactAbort = p.IsOn;
                    if ((p.Options & SetOptions.FmtOnly) != 0) fmtOnly = p.IsOn;
                    return;
                case SetVariableStatement sv:
                    { var v = GetVar(sv.Variable.Name); v.V = Eval(sv.Expression, v.Cast); rowcount = 1; return; }
                case DeclareVariableStatement d:
                    foreach (var el in d.Declarations)
                    {
                        var (t, cast) = VarType(MapType(el.DataType));
                        var v = scope.Vars[VarName(el.VariableName.Value)] = new Var { T = t, Cast = cast };
                        if (el.Value != null) v.V = Eval(el.Value, cast);
                    }
                    return;
                case DeclareTableVariableStatement dt:
                    {
                        string name = "tv" + ++tableNo + "_" + VarName(dt.Body.VariableName.Value);
                        Begin(dt.Body.Definition);
                        Guard(() => Cmd("create temp table " + Q(name) + " (" + Emit(dt.Body.Definition) + ")", prm).ExecuteNonQuery());
                        scope.Vars[VarName(dt.Body.VariableName.Value)] = new Var { Table = name };
                        scope.Tables.Add(name);
                        return;
                    }
                case PrintStatement p: output.Info(0, 0, Str(Eval(p.Expression))); return;
                case RaiseErrorStatement r:
                    {
                        // The first argument is always taken as message text, so a numeric message
                        // id prints as the number itself, unlike SQL Server, which looks the id up
                        // in sys.messages; the state argument is ignored.
                        string msg = Str(Eval(r.FirstParameter));
                        var args = new Queue<object>(r.OptionalParameters.Select(x => Eval(x)));
                        // Each format specifier is replaced by the next argument as plain text,
                        // with width, precision and flags ignored, unlike SQL Server, which
                        // applies them.
                        msg = System.Text.RegularExpressions.Regex.Replace(msg, "%[-+ 0#]*[0-9]*[sdiuxX]", m => args.Count > 0 ? Str(args.Dequeue()) : m.Value);
                        int sev = Convert.ToInt32(Eval(r.SecondParameter));
                        if (sev <= 10) output.Info(50000, (byte)sev, msg); else output.Error(50000, (byte)Math.Min(sev, 25), msg);
                        return;
                    }
                // These SET statements are accepted and have no effect, unlike SQL Server, where
                // for example SET ROWCOUNT limits the rows that later statements touch.
                case SetOnOffStatement or SetTransactionIsolationLevelStatement or SetRowCountStatement or SetCommandStatement or SetErrorLevelStatement: return;
            }
            Guard(() => { Leaf(st); return 0; });
        }

        bool Cond(BooleanExpression p)
        {
            Begin(p);
            int a = p is ExistsPredicate ? Prev(p.FirstTokenIndex) : p.FirstTokenIndex;
            return Convert.ToInt32(Guard(() => Cmd("select case when " + Emit(a, p.LastTokenIndex) + " then 1 else 0 end", prm).ExecuteScalar())) == 1;
        }

        object Eval(ScalarExpression e, string cast = null)
        {
            if (cast == null)
                switch (e)
                {
                    case StringLiteral s: return s.Value;
                    case IntegerLiteral i: return int.TryParse(i.Value, out int n) ? n : long.Parse(i.Value);
                    case NullLiteral: return null;
                    case VariableReference v: return GetVar(v.Name).V;
                }
            Begin(e);
            var r = Guard(() => Cmd("select " + (cast == null ? Emit(e) : "cast((" + Emit(e) + ") as " + cast + ")"), prm).ExecuteScalar());
            return r is DBNull ? null : r;
        }

        static string Str(object v) => v == null ? null : v is bool b ? (b ? "1" : "0") : Convert.ToString(v, Inv);

        static object Coerce(object v, NpgsqlDbType t) => v == null || v is DBNull ? null : t switch
        {
            NpgsqlDbType.Integer => Convert.ToInt32(v), NpgsqlDbType.Bigint => Convert.ToInt64(v), NpgsqlDbType.Smallint => Convert.ToInt16(v),
            NpgsqlDbType.Numeric => Convert.ToDecimal(v), NpgsqlDbType.Double => Convert.ToDouble(v), NpgsqlDbType.Text => Str(v), _ => v
        };

        // ---- statements that PostgreSQL runs ----

        void Leaf(TSqlStatement st)
        {
            switch (st)
            {
                case SelectStatement sel:
                    Begin(sel);
                    if (sel.QueryExpression is QuerySpecification q && q.SelectElements.Any(x => x is SelectSetVariable)) Assign(q);
                    else Query(Emit(sel), prm);
                    return;
                case InsertStatement ins when ins.InsertSpecification.InsertSource is ExecuteInsertSource src: InsertExec(ins.InsertSpecification, src); return;
                case DbccStatement d: Dbcc(d); return;
                case CreateDatabaseStatement cd: CreateDatabase(cd); return;
                // ALTER DATABASE only resolves the database name and none of its options take
                // effect, unlike SQL Server, which applies them.
                case AlterDatabaseStatement ad: Sch(ad.DatabaseName?.Value); return;
                case CreateTypeUddtStatement ct: CreateType(ct); return;
                case CreateFunctionStatement cf: CreateFunction(cf); return;
                case InsertBulkStatement: return;
            }
            Begin(st);
            string text = st switch
            {
                UpdateStatement { UpdateSpecification: { FromClause: not null } u } => FromTarget(u.FromClause, u.Target) is NamedTableReference t
                    ? "update " + Emit(t) + " set " + Emit(u.SetClauses[0].FirstTokenIndex, u.SetClauses[^1].LastTokenIndex) + (u.WhereClause == null ? "" : " " + Emit(u.WhereClause))
                    : Emit(st),
                DeleteStatement { DeleteSpecification: { FromClause: not null } d } => FromTarget(d.FromClause, d.Target) is NamedTableReference t
                    ? "delete from " + Emit(t) + (d.WhereClause == null ? "" : " " + Emit(d.WhereClause))
                    : Emit(st),
                _ => Emit(st)
            };
            if (st is InsertStatement { InsertSpecification.InsertOption: InsertOption.None } i)
            {
                int k = i.InsertSpecification.FirstTokenIndex;
                while (toks[k].TokenType != TSqlTokenType.Insert) k++;
                After(k, () => " into");
                text = Emit(st);
            }
            long n = Cmd(text, prm).ExecuteNonQuery();
            Record(st);
            if (st is InsertStatement or UpdateStatement or DeleteStatement) { rowcount = n; output.Done(nocount ? null : n); }
            else output.Done(null);
        }

        static TableReference FromTarget(FromClause from, TableReference target)
        {
            if (from.TableReferences.Count != 1 || from.TableReferences[0] is not NamedTableReference f || target is not NamedTableReference t) return null;
            string n = t.SchemaObject.BaseIdentifier.Value;
            return n.Equals(f.Alias?.Value ?? f.SchemaObject.BaseIdentifier.Value, StringComparison.OrdinalIgnoreCase) ? f : null;
        }

        /// <summary>Keeps the names as created, a view's text and a check's expression, for the catalog.</summary>
        void Record(TSqlStatement st)
        {
            var objs = new List<(string, string)>();
            SchemaObjectName on = null;
            TableDefinition def = null;
            switch (st)
            {
                case CreateTableStatement ct: on = ct.SchemaObjectName; def = ct.Definition; objs.Add((on.BaseIdentifier.Value, null)); break;
                case AlterTableAddTableElementStatement at: on = at.SchemaObjectName; def = at.Definition; break;
                case CreateViewStatement cv:
                    {
                        string vs = Sch(cv.SchemaObjectName.DatabaseIdentifier?.Value), vn = cv.SchemaObjectName.BaseIdentifier.Value;
                        Names(vs, "", new() { (vn, Orig(cv)) });
                        var ids = Enumerable.Range(cv.FirstTokenIndex, cv.LastTokenIndex - cv.FirstTokenIndex + 1).Select(i => toks[i])
                            .Where(t => t.TokenType is TSqlTokenType.Identifier or TSqlTokenType.QuotedIdentifier).Select(t => Unquote(t.Text)).ToArray();
                        Cmd(@"insert into ss.names select $1, $2, a.attname, coalesce((select w from unnest($3::text[]) w where lower(w) = a.attname limit 1),
                              (select x.name from ss.names x where x.tbl <> '' and x.lname = a.attname limit 1), a.attname)
                              from pg_attribute a where a.attrelid = $4::regclass and a.attnum > 0 on conflict (sch, tbl, lname) do update set name = excluded.name",
                            new() { new() { Value = vs }, new() { Value = vn.ToLowerInvariant() }, new() { Value = ids }, new() { Value = Table(cv.SchemaObjectName) } }).ExecuteNonQuery();
                        return;
                    }
                default: return;
            }
            var cons = def.TableConstraints.Concat(def.ColumnDefinitions.SelectMany(c => c.Constraints)).Where(c => c.ConstraintIdentifier != null);
            objs.AddRange(cons.Select(c => (c.ConstraintIdentifier.Value, c is CheckConstraintDefinition k ? "(" + Orig(k.CheckCondition) + ")" : null)));
            string s = Sch(on.DatabaseIdentifier?.Value);
            Names(s, "", objs);
            Names(s, on.BaseIdentifier.Value.ToLowerInvariant(), def.ColumnDefinitions.Select(c => (c.ColumnIdentifier.Value, (string)null)).ToList());
        }

        void Names(string s, string tbl, List<(string name, string def)> list)
        {
            if (list.Count == 0) return;
            Cmd(@"insert into ss.names select $1, $2, lower(x), x, d from unnest($3::text[], $4::text[]) u(x, d)
                  on conflict (sch, tbl, lname) do update set name = excluded.name, def = excluded.def", new()
            {
                new() { Value = s }, new() { Value = tbl },
                new() { Value = list.Select(x => x.name).ToArray() }, new() { Value = list.Select(x => x.def).ToArray(), NpgsqlDbType = NpgsqlDbType.Array | NpgsqlDbType.Text }
            }).ExecuteNonQuery();
        }

        /// <summary>SELECT @a = x, @b = y FROM …: the last row's values; `@v = @v + …` adds up every row.</summary>
        void Assign(QuerySpecification q)
        {
            var els = q.SelectElements.Cast<SelectSetVariable>().ToList();
            var fold = new bool[els.Count];
            var parts = new List<string>();
            for (int i = 0; i < els.Count; i++)
            {
                ScalarExpression x = els[i].Expression, leaf = x;
                while (leaf is BinaryExpression { BinaryExpressionType: BinaryExpressionType.Add } b) leaf = b.FirstExpression;
                fold[i] = leaf != x && leaf is VariableReference v && VarName(v.Name) == VarName(els[i].Variable.Name);
                parts.Add(fold[i] ? Emit(Next(leaf.LastTokenIndex) + 1, x.LastTokenIndex) : Emit(x));
            }
            string text = "select " + string.Join(", ", parts) + " " + Emit(els[^1].LastTokenIndex + 1, q.LastTokenIndex);
            var rows = new List<object[]>();
            using (var c = Cmd(text, prm))
            using (var r = c.ExecuteReader())
                while (r.Read()) { var v = new object[r.FieldCount]; r.GetValues(v); rows.Add(v); }
            foreach (var row in rows)
                for (int i = 0; i < els.Count; i++)
                {
                    var v = GetVar(els[i].Variable.Name);
                    object x = row[i] is DBNull ? null : row[i];
                    v.V = Coerce(!fold[i] ? x : v.V == null || x == null ? null : v.V is string || x is string ? Str(v.V) + Str(x) : Convert.ToDecimal(v.V) + Convert.ToDecimal(x), v.T);
                }
            rowcount = rows.Count;
        }

        void InsertExec(InsertSpecification ins, ExecuteInsertSource src)
        {
            var old = capture;
            var rows = capture = new List<object[]>();
            try { ExecProc(src.Execute); } finally { capture = old; }
            Begin(ins);
            string head = "insert into " + Emit(ins.Target) + (ins.Columns.Count == 0 ? "" : " (" + string.Join(", ", ins.Columns.Select(c => Emit(c))) + ")") + " values ";
            foreach (var r in rows) Cmd(head + "(" + string.Join(", ", r.Select(Lit)) + ")", prm).ExecuteNonQuery();
            rowcount = rows.Count;
            output.Done(nocount ? null : rows.Count);
        }
    }
}
