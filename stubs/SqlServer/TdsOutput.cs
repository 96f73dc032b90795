// Stand-in for Microsoft SQL Server, for running DatabaseConfigTool here: turns the engine's output into TDS tokens and packets.
using System.Globalization;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    sealed class TdsOutput : IOutput
    {
        internal static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
        static readonly string ServerName = Environment.MachineName;
        readonly TdsConnection c;
        readonly bool rpc;
        readonly MemoryStream ms = new();
        readonly BinaryWriter w;
        readonly List<(string Name, object Value, SqlType Type)> returns = new();
        IList<ResultColumn> cols;
        List<object[]> rows;
        bool pending, error, anyError;
        int pStatus, pCmd;
        long pCount;
        internal List<Param> Params;

        public TdsOutput(TdsConnection c, bool rpc) { this.c = c; this.rpc = rpc; w = new BinaryWriter(ms, Encoding.Unicode); }

        public void BeginResult(IList<ResultColumn> columns) { Flush(); cols = columns; rows = new List<object[]>(); }

        public void Row(object[] values) { if (!c.Attention) rows?.Add((object[])values.Clone()); }

        public void EndResult(long rowCount)
        {
            if (cols != null && cols.Count > 0)
            {
                var max = new bool[cols.Count];
                for (int i = 0; i < cols.Count; i++)
                    max[i] = rows.Any(r => cols[i].Type == SqlType.NVarChar ? Str(r[i])?.Length > 4000 : cols[i].Type == SqlType.VarBinary && Bin(r[i])?.Length > 8000);
                w.Write((byte)0x81);
                w.Write((ushort)cols.Count);
                for (int i = 0; i < cols.Count; i++)
                {
                    w.Write(0);
                    w.Write((ushort)(cols[i].Nullable ? 9 : 8));
                    TypeInfo(cols[i].Type, max[i], cols[i].Precision, cols[i].Scale);
                    BVar(cols[i].Name ?? "");
                }
                foreach (var r in rows)
                {
                    w.Write((byte)0xD1);
                    for (int i = 0; i < cols.Count; i++) Value(cols[i].Type, max[i], cols[i].Precision, cols[i].Scale, i < r.Length ? r[i] : null);
                    if (ms.Length > 4 * c.PacketSize) Send(false);
                }
            }
            cols = null;
            rows = null;
            SetDone(0x10, 0xC1, rowCount);
        }

        public void Done(long? rowCount) => SetDone(rowCount.HasValue ? 0x10 : 0, 0, rowCount ?? 0);

        public void Info(int number, byte severity, string message) => Message(0xAB, number, severity, message);

        public void Error(int number, byte severity, string message) { Message(0xAA, number, severity, message); error = anyError = true; }

        public void ReturnValue(string name, object value, SqlType type) => returns.Add((name, value, type));

        public void DatabaseChanged(string oldDb, string newDb) => EnvChange(1, newDb, oldDb);

        void Message(byte token, int number, byte severity, string message)
        {
            Flush();
            message ??= "";
            w.Write(token);
            w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + ServerName.Length * 2 + 1 + 4));
            w.Write(number);
            // The state byte is always 1, the procedure name is always empty and the line number
            // is always 1. SQL Server sends the real state, procedure and line of the statement
            // that raised the message.
            w.Write((byte)1);
            w.Write(severity);
            w.Write((ushort)message.Length);
            w.Write(message.ToCharArray());
            BVar(ServerName);
            BVar("");
            w.Write(1);
        }

        internal void EnvChange(byte type, string newValue, string oldValue)
        {
            Flush();
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + 2 * (newValue.Length + oldValue.Length)));
            w.Write(type);
            BVar(newValue);
            BVar(oldValue);
        }

        internal void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            Flush();
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + newValue.Length + oldValue.Length));
            w.Write(type);
            w.Write((byte)newValue.Length);
            w.Write(newValue);
            w.Write((byte)oldValue.Length);
            w.Write(oldValue);
        }

        internal void EnvTran(byte type, long newId, long oldId) =>
            EnvChange(type, newId == 0 ? new byte[0] : BitConverter.GetBytes(newId), oldId == 0 ? new byte[0] : BitConverter.GetBytes(oldId));

        internal void LoginAck()
        {
            const string prog = "Microsoft SQL Server";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + prog.Length * 2 + 4));
            // The TDS version and server version sent here are fixed bytes, whatever the client
            // asked for. SQL Server answers with the version it negotiates and its own build.
            w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
            BVar(prog);
            w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        }

        void SetDone(int status, int cmd, long count)
        {
            Flush();
            if (error) { status |= 2; error = false; }
            pending = true; pStatus = status; pCmd = cmd; pCount = count;
        }

        // writes the statement's DONE held back, now that more follows
        void Flush()
        {
            if (!pending) return;
            pending = false;
            DoneToken(rpc ? 0xFF : 0xFD, pStatus | 1, pCmd, pCount);
        }

        void DoneToken(int token, int status, int cmd, long count)
        {
            w.Write((byte)token);
            w.Write((ushort)status);
            w.Write((ushort)cmd);
            w.Write(count);
        }

        /// <summary>Ends the response: the last DONE (DONEPROC after RETURNVALUEs for an RPC), without MORE.</summary>
        internal void Finish(int status)
        {
            if (rpc)
            {
                Flush();
                for (int i = 0; i < returns.Count; i++)
                {
                    var (name, value, type) = returns[i];
                    string bare = name.TrimStart('@');
                    int ord = Params?.FindIndex(p => string.Equals(p.Name?.TrimStart('@'), bare, StringComparison.OrdinalIgnoreCase)) ?? -1;
                    if (ord >= 0 && Params[ord].Name != null) bare = Params[ord].Name.TrimStart('@');
                    bool max = type == SqlType.NVarChar ? Str(value)?.Length > 4000 : type == SqlType.VarBinary && Bin(value)?.Length > 8000;
                    w.Write((byte)0xAC);
                    w.Write((ushort)Math.Max(ord, 0));
                    BVar(bare == "" ? "" : "@" + bare);
                    w.Write((byte)1);
                    w.Write(0);
                    w.Write((ushort)9);
                    // A decimal return value always reports precision 38, with the scale taken
                    // from the value itself, where SQL Server reports the parameter's declared
                    // precision and scale.
                    var (prec, scale) = type == SqlType.Decimal ? ((byte)38, (byte)(decimal.GetBits(System.Convert.ToDecimal(value ?? 0m))[3] >> 16 & 0xFF)) : ((byte)0, (byte)0);
                    TypeInfo(type, max, prec, scale);
                    Value(type, max, prec, scale, value);
                }
                DoneToken(0xFE, status | (anyError ? 2 : 0), 0, 0);
            }
            else if (pending && status == 0) DoneToken(0xFD, pStatus | (error ? 2 : 0), pCmd, pCount);
            else DoneToken(0xFD, status | (error ? 2 : 0), 0, 0);
            Send(true);
        }

        void Send(bool final)
        {
            var b = ms.GetBuffer();
            int n = (int)ms.Length, off = 0, max = c.PacketSize - 8;
            while (final ? off < n : n - off > max)
            {
                int k = Math.Min(max, n - off);
                c.WritePacket(b, off, k, final && off + k == n);
                off += k;
            }
            Buffer.BlockCopy(b, off, b, 0, n - off);
            ms.SetLength(n - off);
        }

        void BVar(string s)
        {
            w.Write((byte)s.Length);
            w.Write(s.ToCharArray());
        }

        static int DecimalLength(byte prec) => prec <= 9 ? 5 : prec <= 19 ? 9 : prec <= 28 ? 13 : 17;

        void TypeInfo(SqlType t, bool max, byte prec, byte scale)
        {
            switch (t)
            {
                // Integer types are all sent as the nullable variable-length integer type, even
                // for NOT NULL columns, where SQL Server uses the fixed-length type.
                case SqlType.Bit: w.Write(new byte[] { 0x68, 1 }); break;
                case SqlType.TinyInt: w.Write(new byte[] { 0x26, 1 }); break;
                case SqlType.SmallInt: w.Write(new byte[] { 0x26, 2 }); break;
                case SqlType.Int: w.Write(new byte[] { 0x26, 4 }); break;
                case SqlType.BigInt: w.Write(new byte[] { 0x26, 8 }); break;
                case SqlType.Decimal: w.Write(new byte[] { 0x6A, 17, prec, scale }); break;
                case SqlType.Float: w.Write(new byte[] { 0x6D, 8 }); break;
                case SqlType.DateTime: w.Write(new byte[] { 0x6F, 8 }); break;
                // NVarChar always reports 8000 bytes or max, chosen from the longest value
                // actually present, and always the same collation. SQL Server reports each
                // column's declared length and collation.
                case SqlType.NVarChar: w.Write((byte)0xE7); w.Write((ushort)(max ? 0xFFFF : 8000)); w.Write(Collation); break;
                case SqlType.VarBinary: w.Write((byte)0xA5); w.Write((ushort)(max ? 0xFFFF : 8000)); break;
            }
        }

        static string Str(object v) => v == null || v is DBNull ? null : v as string ?? System.Convert.ToString(v, CultureInfo.InvariantCulture);
        static byte[] Bin(object v) => v == null || v is DBNull ? null : v as byte[] ?? Encoding.Unicode.GetBytes(Str(v));

        void Value(SqlType t, bool max, byte prec, byte scale, object v)
        {
            var ic = CultureInfo.InvariantCulture;
            if (v is DBNull) v = null;
            if (t == SqlType.NVarChar || t == SqlType.VarBinary)
            {
                var b = t == SqlType.NVarChar ? (Str(v) is string s ? Encoding.Unicode.GetBytes(s) : null) : Bin(v);
                if (!max) { w.Write((ushort)(b == null ? 0xFFFF : b.Length)); if (b != null) w.Write(b); return; }
                if (b == null) { w.Write(-1L); return; }
                w.Write((long)b.Length);
                if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                w.Write(0);
                return;
            }
            if (v == null) { w.Write((byte)0); return; }
            switch (t)
            {
                case SqlType.Bit: w.Write((byte)1); w.Write(System.Convert.ToBoolean(v, ic)); break;
                case SqlType.TinyInt: w.Write((byte)1); w.Write(System.Convert.ToByte(v, ic)); break;
                case SqlType.SmallInt: w.Write((byte)2); w.Write(System.Convert.ToInt16(v, ic)); break;
                case SqlType.Int: w.Write((byte)4); w.Write(System.Convert.ToInt32(v, ic)); break;
                case SqlType.BigInt: w.Write((byte)8); w.Write(System.Convert.ToInt64(v, ic)); break;
                case SqlType.Float: w.Write((byte)8); w.Write(System.Convert.ToDouble(v, ic)); break;
                case SqlType.DateTime:
                    {
                        var d = System.Convert.ToDateTime(v, ic);
                        int days = (d.Date - new DateTime(1900, 1, 1)).Days;
                        long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                        if (ticks >= 25920000) { days++; ticks = 0; }
                        w.Write((byte)8); w.Write(days); w.Write((uint)ticks);
                        break;
                    }
                case SqlType.Decimal:
                    {
                        var dv = System.Convert.ToDecimal(v, ic);
                        var bits = decimal.GetBits(dv);
                        int s = bits[3] >> 16 & 0xFF;
                        var m = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
                        if (s < scale) m *= BigInteger.Pow(10, scale - s);
                        else if (s > scale) { var p = BigInteger.Pow(10, s - scale); m = (m + p / 2) / p; }
                        int len = DecimalLength(prec);
                        var mb = new byte[len - 1];
                        var raw = m.ToByteArray(true);
                        Buffer.BlockCopy(raw, 0, mb, 0, Math.Min(raw.Length, mb.Length));
                        w.Write((byte)len);
                        w.Write((byte)(dv < 0 ? 0 : 1));
                        w.Write(mb);
                        break;
                    }
            }
        }
    }
}
