// Part of the SQL Server stand-in (stubs/SqlServer): writes the TDS tokens of a server response
// (result sets, DONE, ERROR, ENVCHANGE, LOGINACK) and sends them as packets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    public sealed class Column
    {
        public string Name;
        public Type ClrType;
        public byte Scale;   // decimal columns
    }

    public sealed class Response
    {
        public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        readonly MemoryStream buffer = new MemoryStream();
        readonly BinaryWriter w;
        long lastDoneStatus = -1;   // position of the status of the last DONE token, for DONE_MORE
        bool errorInStatement;

        public bool InProc { get; set; }

        public Response() { w = new BinaryWriter(buffer, Encoding.Unicode); }

        void BeginToken(byte token)
        {
            if (lastDoneStatus >= 0)
            {
                long here = buffer.Position;
                buffer.Position = lastDoneStatus;
                int status = buffer.ReadByte() | 0x01;   // DONE_MORE
                buffer.Position = lastDoneStatus;
                buffer.WriteByte((byte)status);
                buffer.Position = here;
                lastDoneStatus = -1;
            }
            w.Write(token);
        }

        void BVarChar(string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        void UsVarChar(string s)
        {
            w.Write((ushort)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        public void Done(ushort command, long? rowCount, byte token = 0)
        {
            BeginToken(token != 0 ? token : InProc ? (byte)0xFF : (byte)0xFD);
            lastDoneStatus = buffer.Position;
            ushort status = (ushort)((rowCount.HasValue ? 0x10 : 0) | (errorInStatement ? 0x02 : 0));
            errorInStatement = false;
            w.Write(status);
            w.Write(command);
            w.Write(rowCount ?? 0L);
        }

        /// <summary>The closing DONE of the request (DONEPROC for an RPC); nothing follows it.</summary>
        public void Finish(bool rpc)
        {
            if (rpc) Done(0, null, 0xFE);
            else if (lastDoneStatus < 0 || errorInStatement) Done(0, null, 0xFD);
            lastDoneStatus = -1;
        }

        public void Error(int number, byte severity, string message, string proc = "", int line = 1)
        {
            BeginToken(0xAA);
            var body = new MemoryStream();
            var b = new BinaryWriter(body, Encoding.Unicode);
            b.Write(number);
            // The state is always 1. SQL Server sends the error's own state, such as the third
            // argument of RAISERROR.
            b.Write((byte)1);
            b.Write(severity);
            b.Write((ushort)message.Length);
            b.Write(Encoding.Unicode.GetBytes(message));
            b.Write((byte)"standin".Length);
            b.Write(Encoding.Unicode.GetBytes("standin"));
            b.Write((byte)proc.Length);
            b.Write(Encoding.Unicode.GetBytes(proc));
            // The line is 1 unless a caller passes one. SQL Server reports the line of the failing
            // statement.
            b.Write(line);
            w.Write((ushort)body.Length);
            w.Write(body.ToArray());
            if (severity > 10) errorInStatement = true;
        }

        void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            BeginToken(0xE3);
            w.Write((ushort)(1 + newValue.Length + oldValue.Length));
            w.Write(type);
            w.Write(newValue);
            w.Write(oldValue);
        }

        static byte[] BVarCharBytes(string s) =>
            new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();

        static byte[] BVarByte(byte[] value) => new[] { (byte)value.Length }.Concat(value).ToArray();

        public void LoginAck(string database)
        {
            EnvChange(1, BVarCharBytes(database), BVarCharBytes("master"));
            EnvChange(7, BVarByte(Collation), new byte[] { 0 });
            BeginToken(0xAD);
            string program = "Microsoft SQL Server";
            w.Write((ushort)(1 + 4 + 1 + program.Length * 2 + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(program);
            w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            Done(0, null);
        }

        public void BeginTransaction(byte[] descriptor) => EnvChange(8, BVarByte(descriptor), new byte[] { 0 });

        public void EndTransaction(bool commit, byte[] descriptor) =>
            EnvChange(commit ? (byte)9 : (byte)10, new byte[] { 0 }, BVarByte(descriptor));

        public void ResultSet(List<Column> columns, List<object[]> rows)
        {
            // Precision is always 38, and the scale is the largest scale among the values sent.
            // SQL Server reports the column's declared precision and scale.
            foreach (var c in columns.Where(c => c.ClrType == typeof(decimal)))
            {
                int i = columns.IndexOf(c);
                c.Scale = (byte)rows.Select(r => r[i] is decimal d ? (decimal.GetBits(d)[3] >> 16) & 0xFF : 0).DefaultIfEmpty(0).Max();
            }
            BeginToken(0x81);
            w.Write((ushort)columns.Count);
            foreach (var c in columns)
            {
                w.Write(0u);             // user type
                // Every column is marked nullable. SQL Server marks each column as its definition
                // says.
                w.Write((ushort)0x0001); // nullable
                WriteTypeInfo(c);
                BVarChar(c.Name.Length > 128 ? c.Name.Substring(0, 128) : c.Name);
            }
            foreach (var row in rows)
            {
                BeginToken(0xD1);
                for (int i = 0; i < columns.Count; i++) WriteValue(columns[i], row[i]);
            }
            Done(CmdSelect, rows.Count);
        }

        void WriteTypeInfo(Column c)
        {
            Type t = c.ClrType;
            if (t == typeof(int)) { w.Write((byte)0x26); w.Write((byte)4); }
            else if (t == typeof(long)) { w.Write((byte)0x26); w.Write((byte)8); }
            else if (t == typeof(short)) { w.Write((byte)0x26); w.Write((byte)2); }
            else if (t == typeof(byte)) { w.Write((byte)0x26); w.Write((byte)1); }
            else if (t == typeof(bool)) { w.Write((byte)0x68); w.Write((byte)1); }
            else if (t == typeof(double)) { w.Write((byte)0x6D); w.Write((byte)8); }
            else if (t == typeof(Guid)) { w.Write((byte)0x24); w.Write((byte)16); }
            else if (t == typeof(decimal)) { w.Write((byte)0x6A); w.Write((byte)17); w.Write((byte)38); w.Write(c.Scale); }
            else if (t == typeof(DateTime)) { w.Write((byte)0x2A); w.Write((byte)7); }
            else if (t == typeof(byte[])) { w.Write((byte)0xA5); w.Write((ushort)0xFFFF); }
            else { w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); }
        }

        void WriteValue(Column c, object v)
        {
            Type t = c.ClrType;
            bool isNull = v == null || v is DBNull;
            if (t == typeof(byte[]) || !(t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte) ||
                t == typeof(bool) || t == typeof(double) || t == typeof(Guid) || t == typeof(decimal) || t == typeof(DateTime)))
            {
                if (isNull) { w.Write(ulong.MaxValue); return; }
                byte[] data = v as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                w.Write((ulong)data.Length);
                if (data.Length > 0) { w.Write((uint)data.Length); w.Write(data); }
                w.Write(0u);
                return;
            }
            if (isNull) { w.Write((byte)0); return; }
            switch (v)
            {
                case int i: w.Write((byte)4); w.Write(i); break;
                case long l: w.Write((byte)8); w.Write(l); break;
                case short s: w.Write((byte)2); w.Write(s); break;
                case byte b: w.Write((byte)1); w.Write(b); break;
                case bool b: w.Write((byte)1); w.Write(b ? (byte)1 : (byte)0); break;
                case double d: w.Write((byte)8); w.Write(d); break;
                case float f: w.Write((byte)8); w.Write((double)f); break;
                case Guid g: w.Write((byte)16); w.Write(g.ToByteArray()); break;
                case decimal d:
                    w.Write((byte)17);
                    w.Write(d < 0 ? (byte)0 : (byte)1);
                    var unscaled = BigInteger.Parse(Math.Abs(Math.Round(d, c.Scale)).ToString("F" + c.Scale, System.Globalization.CultureInfo.InvariantCulture).Replace(".", ""));
                    var mag = new byte[16];
                    var bytes = unscaled.ToByteArray();
                    Array.Copy(bytes, mag, Math.Min(bytes.Length, 16));
                    w.Write(mag);
                    break;
                case DateTime dt:
                    w.Write((byte)8);
                    long ticks = dt.TimeOfDay.Ticks;
                    for (int k = 0; k < 5; k++) w.Write((byte)(ticks >> (8 * k)));
                    int days = (int)(dt.Date - DateTime.MinValue).TotalDays;
                    for (int k = 0; k < 3; k++) w.Write((byte)(days >> (8 * k)));
                    break;
                default:
                    throw new InvalidOperationException("Unexpected value type " + v.GetType());
            }
        }

        /// <summary>The packets of this response (type 0x04), split at the packet size.</summary>
        public void Send(Stream stream, int packetSize = 4096)
        {
            byte[] data = buffer.ToArray();
            int max = packetSize - 8, offset = 0;
            byte id = 1;
            do
            {
                int len = Math.Min(max, data.Length - offset);
                bool last = offset + len >= data.Length;
                var header = new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((len + 8) >> 8), (byte)(len + 8), 0, 0, id++, 0 };
                stream.Write(header, 0, 8);
                stream.Write(data, offset, len);
                offset += len;
            } while (offset < data.Length);
            stream.Flush();
        }

        /// <summary>A raw (non-token) payload such as the PRELOGIN answer.</summary>
        public void Raw(byte[] payload) => w.Write(payload);
    }
}
