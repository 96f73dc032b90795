// Stand-in for Microsoft SQL Server, for running DatabaseConfigTool here: one TDS 7.4 connection (packets, login, requests).
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    sealed class TdsConnection
    {
        sealed record Msg(byte Type, byte Status, byte[] Data);
        readonly TcpClient client;
        readonly Stream net;
        readonly string pg;
        readonly BlockingCollection<Msg> inbox = new();
        readonly Dictionary<int, string[]> prepared = new();
        internal volatile bool Attention;
        internal int PacketSize = 4096;
        byte packetId;
        Session session;
        string bulkTable;
        List<string> bulkColumns;
        int nextHandle;
        long tranId;

        public TdsConnection(TcpClient c, string pg) { client = c; c.NoDelay = true; net = c.GetStream(); this.pg = pg; }

        public void Run()
        {
            new Thread(ReadLoop) { IsBackground = true }.Start();
            try { foreach (var m in inbox.GetConsumingEnumerable()) if (!Handle(m)) break; }
            catch (Exception e) { Console.Error.WriteLine("connection: " + e.Message); }
            finally { try { session?.Dispose(); } catch { } client.Close(); }
        }

        // Reads packets into messages; an attention drops a half-read message (a cancelled bulk load).
        void ReadLoop()
        {
            var buf = new MemoryStream();
            var h = new byte[8];
            byte type = 0, status = 0;
            bool open = false;
            try
            {
                while (Fill(h, 8))
                {
                    var body = new byte[(h[2] << 8 | h[3]) - 8];
                    if (!Fill(body, body.Length)) break;
                    if (h[0] == 6) { buf.SetLength(0); open = false; Attention = true; inbox.Add(new Msg(6, h[1], null)); continue; }
                    if (!open) { type = h[0]; status = h[1]; open = true; }
                    buf.Write(body);
                    if ((h[1] & 1) != 0) { inbox.Add(new Msg(type, status, buf.ToArray())); buf.SetLength(0); open = false; }
                }
            }
            catch (Exception) { }
            inbox.CompleteAdding();
        }

        bool Fill(byte[] b, int n)
        {
            for (int o = 0, r; o < n; o += r) if ((r = net.Read(b, o, n - o)) <= 0) return false;
            return true;
        }

        internal void WritePacket(byte[] data, int off, int len, bool last)
        {
            var p = new byte[len + 8];
            p[0] = 4; p[1] = (byte)(last ? 1 : 0); p[2] = (byte)((len + 8) >> 8); p[3] = (byte)(len + 8); p[6] = ++packetId;
            Buffer.BlockCopy(data, off, p, 8, len);
            net.Write(p, 0, p.Length);
        }

        bool Handle(Msg m)
        {
            var o = new TdsOutput(this, m.Type == 3);
            if (m.Type == 6) { Attention = false; bulkTable = null; o.Finish(0x20); return true; }
            if (m.Type == 0x12) { PreLogin(); return true; }
            if (m.Type == 0x10) return Login(m.Data, o);
            if (session == null) return false;
            var r = new TdsReader(m.Data, m.Type == 7 ? 0 : BitConverter.ToInt32(m.Data, 0));
            try
            {
                if ((m.Status & 8) != 0) session.Reset();
                if (m.Type == 1) Batch(r.Str((m.Data.Length - r.Pos) / 2), o);
                else if (m.Type == 3) Rpc(r, o);
                else if (m.Type == 14) Transaction(r, o);
                else if (m.Type == 7) Bulk(r, o);
            }
            catch (Exception e) { o.Error(50000, 16, e.Message); }
            o.Finish(0);
            return true;
        }

        void PreLogin()
        {
            // VERSION 15.0.2000, ENCRYPTION = not supported, INSTOPT ok, MARS off
            byte[] d = { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 15, 0, 7, 0xD0, 0, 0, 2, 0, 0 };
            WritePacket(d, 0, d.Length, true);
        }

        bool Login(byte[] d, TdsOutput o)
        {
            string S(int at) => Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, at), BitConverter.ToUInt16(d, at + 2) * 2);
            string user = S(40), db = S(68);
            int po = BitConverter.ToUInt16(d, 44), pl = BitConverter.ToUInt16(d, 46) * 2;
            var pw = new byte[pl];
            for (int i = 0; i < pl; i++) { int b = d[po + i] ^ 0xA5; pw[i] = (byte)(b << 4 | b >> 4); }
            int size = Math.Clamp(BitConverter.ToInt32(d, 8), 512, 32767);
            try { session = Session.Open(pg, user, Encoding.Unicode.GetString(pw), db == "" ? "master" : db); }
            catch (LoginFailedException e) { o.Error(18456, 14, e.Message); o.Finish(0); return false; }
            catch (Exception e)
            {
                o.Error(4060, 11, e.Message);
                o.Error(18456, 14, "Login failed for user '" + user + "'.");
                o.Finish(0);
                return false;
            }
            o.EnvChange(1, session.Database, "master");
            o.Info(5701, 0, "Changed database context to '" + session.Database + "'.");
            o.EnvChange(7, TdsOutput.Collation, new byte[0]);
            o.EnvChange(2, "us_english", "");
            o.Info(5703, 0, "Changed language setting to us_english.");
            o.LoginAck();
            o.EnvChange(4, size.ToString(), "4096");
            o.Finish(0);
            PacketSize = size;
            return true;
        }

        void Batch(string sql, TdsOutput o)
        {
            var t = sql.TrimStart();
            if (t.StartsWith("insert bulk", StringComparison.OrdinalIgnoreCase)) InsertBulk(t.Substring(11));
            else session.Execute(sql, Array.Empty<Param>(), o);
        }

        // insert bulk [T] ([c1] Int, [c2] NVarChar(50) COLLATE ..., ...) with (...)
        void InsertBulk(string s)
        {
            int i = 0;
            string Ident()
            {
                var sb = new StringBuilder();
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != '(' && s[i] != ',' && s[i] != ')')
                {
                    if (s[i] != '[') { sb.Append(s[i++]); continue; }
                    int j = i + 1;
                    while (j < s.Length && (s[j] != ']' || j + 1 < s.Length && s[j + 1] == ']')) j += s[j] == ']' ? 2 : 1;
                    sb.Append(s, i, Math.Min(j + 1, s.Length) - i);
                    i = j + 1;
                }
                return sb.ToString();
            }
            bulkTable = Ident();
            bulkColumns = new List<string>();
            while (i < s.Length && s[i] != '(') i++;
            while (i < s.Length && s[i] != ')')
            {
                i++;
                string n = Ident();
                bulkColumns.Add(n.StartsWith("[") ? n.Substring(1, n.Length - 2).Replace("]]", "]") : n);
                // Column types, collations and the WITH options are skipped here. So hints such as
                // CHECK_CONSTRAINTS, FIRE_TRIGGERS or KEEP_IDENTITY change nothing in this stub,
                // whereas SQL Server acts on them.
                for (int d = 0; i < s.Length && (d > 0 || s[i] != ',' && s[i] != ')'); i++) d += s[i] == '(' ? 1 : s[i] == ')' ? -1 : 0;
            }
        }

        void Bulk(TdsReader r, TdsOutput o)
        {
            if (bulkTable == null) throw new InvalidOperationException("Bulk load data was expected after insert bulk.");
            r.Bulk = true;
            var types = new List<TdsType>();
            var names = new List<string>();
            var rows = new List<object[]>();
            while (r.More)
            {
                byte tok = r.U8();
                if (tok == 0x81)
                {
                    int n = r.U16();
                    for (int k = 0; k < n && n != 0xFFFF; k++) { r.Pos += 6; types.Add(r.Type()); names.Add(r.BVar()); }
                }
                else if (tok == 0xD1)
                {
                    var row = new object[types.Count];
                    for (int k = 0; k < row.Length; k++) row[k] = r.Value(types[k]);
                    rows.Add(row);
                }
                else break;
            }
            string table = bulkTable;
            bulkTable = null;
            if (!Attention) session.BulkInsert(table, bulkColumns.Count == names.Count ? bulkColumns : names, rows, o);
        }

        void Transaction(TdsReader r, TdsOutput o)
        {
            int type = r.U16();
            // The isolation level and transaction name that SQL Server reads from a begin request
            // are not read here.
            if (type == 5) { session.BeginTransaction(); o.EnvTran(8, ++tranId, 0); return; }
            // Only begin, commit and rollback requests act, and any other transaction manager
            // request is acknowledged with nothing done. The name read next is ignored, so a
            // rollback naming a savepoint undoes the whole transaction here, unlike SQL Server.
            if (type != 7 && type != 8) return;
            r.BVar();
            bool again = r.More && r.U8() != 0;
            if (type == 7) { session.Commit(); o.EnvTran(9, 0, tranId); }
            else
            {
                try { session.Rollback(); }
                finally { o.EnvTran(10, 0, tranId); }
            }
            if (again) { session.BeginTransaction(); o.EnvTran(8, ++tranId, 0); }
        }

        void Rpc(TdsReader r, TdsOutput o)
        {
            int nl = r.U16(), id = nl == 0xFFFF ? r.U16() : 0;
            string name = id == 0 ? r.Str(nl) : null;
            // The option flags are read and dropped, so a request such as no metadata gets no
            // different handling here, unlike SQL Server.
            r.U16();
            var ps = new List<Param>();
            while (r.More && r.Peek < 0x80)
            {
                string n = r.BVar();
                byte status = r.U8();
                var t = r.Type();
                ps.Add(new Param { Name = n == "" ? null : n, Output = (status & 1) != 0, Type = t.SqlType, Value = r.Value(t) });
            }
            o.Params = ps;
            if (id == 0)
            {
                string n = name.Substring(name.LastIndexOf('.') + 1).Trim('[', ']').ToLowerInvariant();
                id = n switch { "sp_executesql" => 10, "sp_prepare" => 11, "sp_execute" => 12, "sp_prepexec" => 13, "sp_unprepare" => 15, "sp_reset_connection" => -1, _ => 0 };
            }
            string Text(int i) => i < ps.Count ? ps[i].Value as string ?? "" : "";
            int handle;
            // A procedure sent by a number other than 10 to 13 or 15, such as the cursor
            // procedures, reaches the default branch with no name. SQL Server would run it.
            switch (id)
            {
                case -1: session.Reset(); break;
                case 10: Exec(Text(0), Text(1), ps.Skip(2).ToList(), o); break;
                case 11:
                case 13:
                    prepared[handle = ++nextHandle] = new[] { Text(2), Text(1) };
                    o.ReturnValue(ps[0].Name ?? "", handle, SqlType.Int);
                    if (id == 13) Exec(Text(2), Text(1), ps.Skip(3).ToList(), o);
                    break;
                case 12:
                    handle = Convert.ToInt32(ps[0].Value);
                    if (prepared.TryGetValue(handle, out var st)) Exec(st[0], st[1], ps.Skip(1).ToList(), o);
                    else o.Error(8179, 16, "Could not find prepared statement with handle " + handle + ".");
                    break;
                case 15: prepared.Remove(Convert.ToInt32(ps[0].Value)); break;
                default:
                    for (int i = 0; i < ps.Count; i++) ps[i].Name = "@" + (ps[i].Name ?? "P" + i).TrimStart('@');
                    session.Execute("exec " + name + " " + string.Join(", ", ps.Select(p => p.Name + " = " + p.Name + (p.Output ? " output" : ""))), ps, o);
                    break;
            }
        }

        // a statement with its parameter definition list; unnamed values take their names from the list
        void Exec(string sql, string defs, List<Param> values, TdsOutput o)
        {
            var names = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= defs.Length; i++)
            {
                if (i < defs.Length && defs[i] == '(') depth++;
                else if (i < defs.Length && defs[i] == ')') depth--;
                else if (i == defs.Length || defs[i] == ',' && depth == 0)
                {
                    var d = defs.Substring(start, i - start).Trim();
                    if (d != "") names.Add(d.Split(' ', '\t', '\r', '\n')[0]);
                    start = i + 1;
                }
            }
            for (int i = 0; i < values.Count && i < names.Count; i++) values[i].Name ??= names[i];
            session.Execute(sql, values, o);
        }
    }
}
