// Stand-in for Microsoft SQL Server, for running DatabaseConfigTool here: reads TDS requests (TYPE_INFO and values of RPC parameters and bulk rows).
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    sealed class TdsType
    {
        public byte Id, Prec, Scale;
        public int Len;
        public bool Fixed, Plp;

        public SqlType SqlType => Id switch
        {
            0x26 or 0x30 or 0x34 or 0x38 or 0x7F => Len == 1 ? SqlType.TinyInt : Len == 2 ? SqlType.SmallInt : Len == 4 ? SqlType.Int : SqlType.BigInt,
            0x32 or 0x68 => SqlType.Bit,
            0x37 or 0x3F or 0x6A or 0x6C or 0x3C or 0x7A or 0x6E => SqlType.Decimal,
            0x3B or 0x3E or 0x6D => SqlType.Float,
            0x3A or 0x3D or 0x6F or 0x28 or 0x2A or 0x2B => SqlType.DateTime,
            0xA5 or 0xAD or 0x22 => SqlType.VarBinary,
            _ => SqlType.NVarChar,
        };
    }

    sealed class TdsReader
    {
        readonly byte[] d;
        public int Pos;
        public bool Bulk;

        public TdsReader(byte[] data, int pos) { d = data; Pos = pos; }
        public bool More => Pos < d.Length;
        public byte Peek => d[Pos];
        public byte U8() => d[Pos++];
        public int U16() { Pos += 2; return d[Pos - 2] | d[Pos - 1] << 8; }
        public int I32() { Pos += 4; return BitConverter.ToInt32(d, Pos - 4); }
        public byte[] Bytes(int n) { var b = new byte[n]; Buffer.BlockCopy(d, Pos, b, 0, n); Pos += n; return b; }
        public string Str(int chars) { var s = Encoding.Unicode.GetString(d, Pos, chars * 2); Pos += chars * 2; return s; }
        public string BVar() => Str(U8());

        public TdsType Type()
        {
            var t = new TdsType { Id = U8() };
            switch (t.Id)
            {
                case 0x1F: t.Fixed = true; break;
                case 0x30: case 0x32: t.Fixed = true; t.Len = 1; break;
                case 0x34: t.Fixed = true; t.Len = 2; break;
                case 0x38: case 0x3A: case 0x3B: case 0x7A: t.Fixed = true; t.Len = 4; break;
                case 0x3C: case 0x3D: case 0x3E: case 0x7F: t.Fixed = true; t.Len = 8; break;
                case 0x37: case 0x3F: case 0x6A: case 0x6C: t.Len = U8(); t.Prec = U8(); t.Scale = U8(); break;
                case 0x28: break;
                case 0x29: case 0x2A: case 0x2B: t.Scale = U8(); break;
                case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    t.Len = U16();
                    t.Plp = t.Len == 0xFFFF;
                    // The five collation bytes are skipped, so 0xA7 and 0xAF values are decoded as
                    // Latin-1 whatever code page the collation names. SQL Server decodes by that
                    // collation.
                    if (t.Id >= 0xA7 && t.Id != 0xAD) Pos += 5;
                    break;
                case 0x22: case 0x23: case 0x63:
                    t.Len = I32();
                    if (t.Id != 0x22) Pos += 5;
                    if (Bulk) Pos += U16() * 2;
                    break;
                case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: t.Len = U8(); break;
                default: throw new NotSupportedException("TDS type 0x" + t.Id.ToString("X2") + " is not supported.");
            }
            return t;
        }

        public object Value(TdsType t)
        {
            int n;
            if (t.Fixed) n = t.Len;
            else if (t.Plp)
            {
                Pos += 8;
                if (BitConverter.ToInt64(d, Pos - 8) == -1) return null;
                var ms = new MemoryStream();
                for (int k; (k = I32()) > 0;) ms.Write(Bytes(k));
                return Decode(t, ms.ToArray());
            }
            else if (t.Id == 0x22 || t.Id == 0x23 || t.Id == 0x63)
            {
                if (Bulk) { int p = U8(); if (p == 0) return null; Pos += p + 8; }
                if ((n = I32()) < 0) return null;
            }
            else if (t.Id >= 0xA5) { if ((n = U16()) == 0xFFFF) return null; }
            else if ((n = U8()) == 0) return null;
            return Decode(t, Bytes(n));
        }

        static object Decode(TdsType t, byte[] b)
        {
            switch (t.Id)
            {
                case 0x26: case 0x30: case 0x34: case 0x38: case 0x7F:
                    return b.Length == 1 ? (object)b[0] : b.Length == 2 ? (object)BitConverter.ToInt16(b) : b.Length == 4 ? (object)BitConverter.ToInt32(b) : BitConverter.ToInt64(b);
                case 0x32: case 0x68: return b[0] != 0;
                case 0x3B: case 0x3E: case 0x6D: return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                case 0x3C: case 0x7A: case 0x6E:
                    return (b.Length == 4 ? BitConverter.ToInt32(b) : (long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m;
                case 0x37: case 0x3F: case 0x6A: case 0x6C:
                    {
                        var m = new BigInteger(b.AsSpan(1), true);
                        decimal v = m < BigInteger.One << 96 && t.Scale <= 28
                            ? new decimal((int)(uint)(m & uint.MaxValue), (int)(uint)(m >> 32 & uint.MaxValue), (int)(uint)(m >> 64), false, t.Scale)
                            : (decimal)((double)m / Math.Pow(10, t.Scale));
                        return b[0] == 0 ? -v : v;
                    }
                case 0x3A: return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2));
                case 0x3D: case 0x6F:
                    return b.Length == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds((int)(BitConverter.ToUInt32(b, 4) * 10 / 3.0 + 0.5));
                case 0x28: return Date(b, 0);
                // time comes back as text, and uniqueidentifier as upper-case text, where SQL
                // Server keeps them as typed values.
                case 0x29: return Time(b, b.Length, t.Scale).ToString();
                case 0x2A: return Date(b, b.Length - 3).Add(Time(b, b.Length - 3, t.Scale));
                // The offset is added to the stored time and then dropped, where SQL Server keeps
                // a datetimeoffset together with its offset.
                case 0x2B: return Date(b, b.Length - 5).Add(Time(b, b.Length - 5, t.Scale)).AddMinutes(BitConverter.ToInt16(b, b.Length - 2));
                case 0x24: return new Guid(b).ToString().ToUpperInvariant();
                case 0xA5: case 0xAD: case 0x22: return b;
                case 0xA7: case 0xAF: case 0x23: return Encoding.Latin1.GetString(b);
                default: return Encoding.Unicode.GetString(b);
            }
        }

        static DateTime Date(byte[] b, int at) => new DateTime(1, 1, 1).AddDays(b[at] | b[at + 1] << 8 | b[at + 2] << 16);

        static TimeSpan Time(byte[] b, int len, int scale)
        {
            long v = 0;
            for (int i = len - 1; i >= 0; i--) v = v << 8 | b[i];
            for (; scale < 7; scale++) v *= 10;
            return new TimeSpan(v);
        }
    }
}
