// Part of the SQL Server stand-in (stubs/SqlServer): one client connection speaking TDS 7.4 —
// PRELOGIN, LOGIN7, SQL batch, RPC (sp_executesql and stored procedures) and transaction
// manager requests — handed to a Session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    public sealed class TdsConnection
    {
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly Func<string, Session> openSession;
        readonly string databaseName;
        Session session;
        long transactionId;

        public TdsConnection(TcpClient client, Func<string, Session> openSession, string databaseName)
        {
            this.client = client;
            stream = client.GetStream();
            this.openSession = openSession;
            this.databaseName = databaseName;
        }

        public void Run()
        {
            try
            {
                while (ReadMessage(out byte type, out bool reset, out byte[] payload))
                {
                    if (reset && session != null) session.Reset();
                    var response = new Response();
                    switch (type)
                    {
                        case 0x12: Prelogin(response); break;
                        case 0x10: if (!Login(payload, response)) { response.Send(stream); return; } break;
                        case 0x01: Batch(payload, response); break;
                        case 0x03: Rpc(payload, response); break;
                        case 0x0E: TransactionRequest(payload, response); break;
                        case 0x06: response.Done(0, null, 0xFD); break;
                        default: response.Error(4002, 16, "The stand-in does not handle TDS packet type " + type + "."); response.Finish(false); break;
                    }
                    response.Send(stream);
                }
            }
            catch (IOException) { }
            catch (Exception e) { Console.Error.WriteLine("stand-in: " + e); }
            finally
            {
                session?.Dispose();
                client.Close();
            }
        }

        bool ReadMessage(out byte type, out bool reset, out byte[] payload)
        {
            type = 0;
            reset = false;
            var data = new MemoryStream();
            var header = new byte[8];
            bool first = true;
            while (true)
            {
                if (!ReadExact(header, 8)) { payload = null; return false; }
                if (first) { type = header[0]; reset = (header[1] & 0x08) != 0; first = false; }
                int length = (header[2] << 8) | header[3];
                var body = new byte[length - 8];
                if (!ReadExact(body, body.Length)) { payload = null; return false; }
                data.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) break;
            }
            payload = data.ToArray();
            return true;
        }

        bool ReadExact(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }

        static void Prelogin(Response r)
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator.
            var options = new (byte Token, byte[] Data)[]
            {
                (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }),
                (1, new byte[] { 2 }),
                (2, new byte[] { 0 }),
                (3, new byte[] { 0, 0, 0, 0 }),
                (4, new byte[] { 0 })
            };
            var ms = new MemoryStream();
            int offset = options.Length * 5 + 1;
            foreach (var o in options)
            {
                ms.WriteByte(o.Token);
                ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
                ms.WriteByte((byte)(o.Data.Length >> 8)); ms.WriteByte((byte)o.Data.Length);
                offset += o.Data.Length;
            }
            ms.WriteByte(0xFF);
            foreach (var o in options) ms.Write(o.Data, 0, o.Data.Length);
            r.Raw(ms.ToArray());
        }

        bool Login(byte[] p, Response r)
        {
            // The login's user name and password are never read, so any credentials are accepted,
            // while SQL Server authenticates them and refuses a failed login with error 18456.
            int dbOffset = BitConverter.ToUInt16(p, 68), dbLength = BitConverter.ToUInt16(p, 70);
            string database = Encoding.Unicode.GetString(p, dbOffset, dbLength * 2);
            if (database.Length > 0 && !database.Equals(databaseName, StringComparison.OrdinalIgnoreCase))
            {
                r.Error(4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
                r.Finish(false);
                return false;
            }
            session = openSession(databaseName);
            r.LoginAck(databaseName);
            return true;
        }

        static int SkipAllHeaders(byte[] p) => BitConverter.ToInt32(p, 0);

        void Batch(byte[] p, Response r)
        {
            int start = SkipAllHeaders(p);
            session.RunBatch(Encoding.Unicode.GetString(p, start, p.Length - start), r);
        }

        void Rpc(byte[] p, Response r)
        {
            var reader = new BinaryReader(new MemoryStream(p), Encoding.Unicode);
            reader.BaseStream.Position = SkipAllHeaders(p);
            int nameLength = reader.ReadUInt16();
            string name;
            // Only procedure id 10 (sp_executesql) is recognised; other well-known ids such as
            // sp_prepare or sp_execute get an empty name and end in 'Could not find stored
            // procedure', while SQL Server runs them.
            if (nameLength == 0xFFFF) name = reader.ReadUInt16() == 10 ? "sp_executesql" : "";
            else name = Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2));
            reader.ReadUInt16();   // option flags
            var args = new List<RpcParam>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                string paramName = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
                byte status = reader.ReadByte();
                object value = ReadValue(reader);
                // fDefaultValue (a parameter whose value is null on the client): not supplied.
                if ((status & 0x02) == 0) args.Add(new RpcParam { Name = paramName, Value = value });
            }
            name = name.Split('.').Last().Trim('[', ']');
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                session.RunExecuteSql((string)args[0].Value, args.Count > 1 ? args[1].Value as string : null, args.Skip(2).ToList(), r);
            else
                session.RunProcedure(name, args, r);
        }

        /// <summary>TYPE_INFO and value of one RPC parameter.</summary>
        static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24: case 0x6E:
                    {
                        r.ReadByte();
                        int len = r.ReadByte();
                        if (len == 0) return DBNull.Value;
                        byte[] b = r.ReadBytes(len);
                        switch (type)
                        {
                            case 0x26: return len == 1 ? b[0] : len == 2 ? BitConverter.ToInt16(b, 0) : len == 4 ? BitConverter.ToInt32(b, 0) : (object)BitConverter.ToInt64(b, 0);
                            case 0x68: return b[0] != 0;
                            case 0x6D: return len == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                            case 0x24: return new Guid(b);
                            case 0x6E: return len == 4 ? BitConverter.ToInt32(b, 0) / 10000m : ((long)BitConverter.ToInt32(b, 0) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m;
                            default:
                                // datetime: days since 1900-01-01 and 1/300 s since midnight.
                                if (len == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                                return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(b, 4) * (10_000_000m / 300m)));
                        }
                    }
                case 0x6A: case 0x6C:
                    {
                        r.ReadByte();
                        r.ReadByte();
                        byte scale = r.ReadByte();
                        int len = r.ReadByte();
                        if (len == 0) return DBNull.Value;
                        bool positive = r.ReadByte() == 1;
                        var magnitude = new BigInteger(r.ReadBytes(len - 1).Concat(new byte[] { 0 }).ToArray());
                        decimal value = (decimal)magnitude / (decimal)BigInteger.Pow(10, scale);
                        return positive ? value : -value;
                    }
                case 0x28: case 0x29: case 0x2A:
                    {
                        byte scale = type == 0x28 ? (byte)0 : r.ReadByte();
                        int len = r.ReadByte();
                        if (len == 0) return DBNull.Value;
                        byte[] b = r.ReadBytes(len);
                        long time = 0;
                        int timeLength = type == 0x28 ? 0 : len - (type == 0x2A ? 3 : 0);
                        for (int i = timeLength - 1; i >= 0; i--) time = (time << 8) | b[i];
                        long ticks = time * (long)Math.Pow(10, 7 - scale);
                        if (type == 0x29) return new DateTime(ticks);
                        int days = b[timeLength] | b[timeLength + 1] << 8 | b[timeLength + 2] << 16;
                        return DateTime.MinValue.AddDays(days).AddTicks(ticks);
                    }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    {
                        int max = r.ReadUInt16();
                        bool text = type != 0xA5 && type != 0xAD;
                        bool unicode = type == 0xE7 || type == 0xEF;
                        if (text) r.ReadBytes(5);   // collation
                        byte[] data;
                        if (max == 0xFFFF)
                        {
                            ulong total = r.ReadUInt64();
                            if (total == ulong.MaxValue) return DBNull.Value;
                            var ms = new MemoryStream();
                            for (uint chunk = r.ReadUInt32(); chunk != 0; chunk = r.ReadUInt32())
                                ms.Write(r.ReadBytes((int)chunk));
                            data = ms.ToArray();
                        }
                        else
                        {
                            int len = r.ReadUInt16();
                            if (len == 0xFFFF) return DBNull.Value;
                            data = r.ReadBytes(len);
                        }
                        if (!text) return data;
                        return unicode ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
                    }
                case 0x1F: return DBNull.Value;
                case 0x30: return r.ReadByte();
                case 0x34: return r.ReadInt16();
                case 0x38: return r.ReadInt32();
                case 0x7F: return r.ReadInt64();
                case 0x32: return r.ReadByte() != 0;
            }
            throw new SqlError(8016, "The stand-in does not handle parameter type 0x" + type.ToString("X2") + ".");
        }

        void TransactionRequest(byte[] p, Response r)
        {
            int request = BitConverter.ToUInt16(p, SkipAllHeaders(p));
            var descriptor = BitConverter.GetBytes(transactionId);
            try
            {
                // Only begin, commit and rollback are handled: the isolation level and name sent
                // with a begin request, and the flag asking commit or rollback to start a new
                // transaction, are not read, and savepoint requests get error 4002, whereas SQL
                // Server honours all of these.
                switch (request)
                {
                    case 5:
                        session.Begin();
                        descriptor = BitConverter.GetBytes(++transactionId);
                        r.BeginTransaction(descriptor);
                        break;
                    case 7:
                        session.Commit();
                        r.EndTransaction(true, descriptor);
                        break;
                    case 8:
                        session.Rollback();
                        r.EndTransaction(false, descriptor);
                        break;
                    default:
                        r.Error(4002, 16, "The stand-in does not handle transaction request " + request + ".");
                        break;
                }
            }
            catch (Npgsql.PostgresException e)
            {
                r.Error(3902, 16, e.MessageText);
            }
            r.Finish(false);
        }
    }
}
