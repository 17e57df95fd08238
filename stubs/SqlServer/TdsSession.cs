/*
 * Part of the SQL Server stand-in: one client connection speaking TDS 7.4 without encryption.
 * Pre-login, login, SQL batches and sp_executesql calls with nvarchar, varchar, int and datetime
 * parameters; results go back as column metadata, rows and done tokens, failures as error tokens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    internal class TdsSession
    {
        private const int PacketSize = 4096;
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
        // Latin1_General_CI_AS: LCID 0x0409, code page 1252
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime BaseDate = new DateTime(1900, 1, 1);

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly SqliteRunner runner;
        private byte messageType;

        internal TdsSession(TcpClient client, SqliteRunner runner)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.runner = runner;
        }

        internal void Run()
        {
            try
            {
                byte[] message;
                while ((message = ReadMessage()) != null)
                {
                    switch (messageType)
                    {
                        case 0x12: Send(PreLoginResponse()); break;
                        case 0x10: Send(LoginResponse()); break;
                        case 0x01: Send(Batch(message)); break;
                        case 0x03: Send(Rpc(message)); break;
                        default: Send(Done(0xFD, 0x20, 0)); break;
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                client.Close();
            }
        }

        #region packets
        private byte[] ReadMessage()
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            do
            {
                if (!ReadFully(header, 8))
                {
                    return null;
                }
                messageType = header[0];
                byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(data, data.Length))
                {
                    return null;
                }
                message.Write(data, 0, data.Length);
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private bool ReadFully(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private void Send(byte[] payload)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, payload.Length - offset);
                bool last = offset + length == payload.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(payload, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            }
            while (offset < payload.Length);
        }
        #endregion

        #region login
        private static byte[] PreLoginResponse()
        {
            // VERSION 6 bytes, ENCRYPTION = not supported, INSTOPT, THREADID (none), MARS off
            return new byte[] {
                0x00, 0x00, 0x1A, 0x00, 0x06,
                0x01, 0x00, 0x20, 0x00, 0x01,
                0x02, 0x00, 0x21, 0x00, 0x01,
                0x03, 0x00, 0x22, 0x00, 0x00,
                0x04, 0x00, 0x22, 0x00, 0x01,
                0xFF,
                0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00,
                0x02, 0x00, 0x00 };
        }

        /// <summary>
        /// Any login is accepted without checking the name or password, the reply always reports
        /// master, and the packet size is always 4096 whatever the client asked for. SQL Server
        /// checks the credentials and refuses a failed login with an error.
        /// </summary>
        private static byte[] LoginResponse()
        {
            BinaryWriter w = NewWriter();
            EnvChange(w, 1, BVarChar("master"), BVarChar("master"));
            EnvChange(w, 7, Concat(new byte[] { 5 }, Collation), new byte[] { 0 });
            EnvChange(w, 4, BVarChar(PacketSize.ToString()), BVarChar(PacketSize.ToString()));
            byte[] name = BVarChar("SQL Server stand-in");
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + name.Length + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            w.Write(name);
            w.Write(new byte[] { 15, 0, 7, 0xD0 });
            w.Write(Done(0xFD, 0, 0));
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        private static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + newValue.Length + oldValue.Length));
            w.Write(type);
            w.Write(newValue);
            w.Write(oldValue);
        }
        #endregion

        #region requests
        private byte[] Batch(byte[] message)
        {
            int start = BitConverter.ToInt32(message, 0);
            string sql = Encoding.Unicode.GetString(message, start, message.Length - start);
            return Execute(sql, new List<SqliteParameter>(), false);
        }

        private byte[] Rpc(byte[] message)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            r.BaseStream.Position = r.ReadInt32();
            ushort nameLength = r.ReadUInt16();
            // Only calls by procedure number 10 (sp_executesql) are served here; procedures called
            // by name, which SQL Server runs, get an error.
            if (nameLength != 0xFFFF || r.ReadUInt16() != 10)
            {
                return Error("Only sp_executesql is supported", true);
            }
            r.ReadUInt16();
            string sql = null;
            List<SqliteParameter> parameters = new List<SqliteParameter>();
            for (int i = 0; r.BaseStream.Position < r.BaseStream.Length; i++)
            {
                string name = new string(r.ReadChars(r.ReadByte()));
                // The status byte is skipped, so output parameters are treated as input and no
                // values come back, unlike SQL Server.
                r.ReadByte();
                object value = ReadParameterValue(r);
                if (i == 0)
                {
                    sql = (string)value;
                }
                else if (i > 1)
                {
                    parameters.Add(new SqliteParameter(name, value));
                }
            }
            return Execute(sql, parameters, true);
        }

        private static object ReadParameterValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            switch (type)
            {
                case 0x26: // INTN
                case 0x6F: // DATETIMN
                    r.ReadByte();
                    byte length = r.ReadByte();
                    if (length == 0)
                    {
                        return DBNull.Value;
                    }
                    if (type == 0x6F)
                    {
                        int days = r.ReadInt32();
                        uint ticks = r.ReadUInt32();
                        return BaseDate.AddDays(days).AddMilliseconds(ticks * 10 / 3.0);
                    }
                    return length == 8 ? r.ReadInt64() : (object)r.ReadInt32();
                case 0xE7: // NVARCHAR
                case 0xA7: // VARCHAR
                    ushort maxLength = r.ReadUInt16();
                    r.ReadBytes(5);
                    byte[] data = maxLength == 0xFFFF ? ReadPlp(r) : ReadUShortBytes(r);
                    if (data == null)
                    {
                        return DBNull.Value;
                    }
                    return type == 0xE7 ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(1252).GetString(data);
                default:
                    // Types beyond these four, such as bit, decimal or varbinary, which SQL Server
                    // accepts, throw here.
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
        }

        private static byte[] ReadUShortBytes(BinaryReader r)
        {
            ushort length = r.ReadUInt16();
            return length == 0xFFFF ? null : r.ReadBytes(length);
        }

        private static byte[] ReadPlp(BinaryReader r)
        {
            if (r.ReadUInt64() == ulong.MaxValue)
            {
                return null;
            }
            MemoryStream data = new MemoryStream();
            for (uint chunk = r.ReadUInt32(); chunk != 0; chunk = r.ReadUInt32())
            {
                data.Write(r.ReadBytes((int)chunk), 0, (int)chunk);
            }
            return data.ToArray();
        }
        #endregion

        #region results
        private byte[] Execute(string sql, List<SqliteParameter> parameters, bool rpc)
        {
            BinaryWriter w = NewWriter();
            try
            {
                runner.Execute(sql, parameters, reader =>
                {
                    do
                    {
                        if (reader.FieldCount > 0)
                        {
                            WriteResultSet(w, reader, rpc);
                        }
                    }
                    while (reader.NextResult());
                    int affected = Math.Max(reader.RecordsAffected, 0);
                    if (rpc)
                    {
                        w.Write((byte)0x79);
                        w.Write(0);
                    }
                    w.Write(Done(rpc ? (byte)0xFE : (byte)0xFD, DoneCount, affected));
                });
            }
            catch (Exception ex)
            {
                return Error(ex.Message, rpc);
            }
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        private static void WriteResultSet(BinaryWriter w, IDataReader reader, bool rpc)
        {
            char[] kinds = new char[reader.FieldCount];
            w.Write((byte)0x81);
            w.Write((ushort)reader.FieldCount);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string declared = (reader.GetDataTypeName(i) ?? "").ToUpperInvariant();
                // Columns are typed only from SQLite's declared type name, so decimal, bit or real
                // columns come back as nvarchar text, not in the types SQL Server would send.
                kinds[i] = declared.Contains("INT") ? 'i' : declared.Contains("DATE") || declared.Contains("TIME") ? 'd' : 's';
                w.Write(0);
                w.Write((ushort)0x0001);
                switch (kinds[i])
                {
                    case 'i': w.Write(new byte[] { 0x26, 4 }); break;
                    case 'd': w.Write(new byte[] { 0x6F, 8 }); break;
                    default: w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); break;
                }
                w.Write(BVarChar(reader.GetName(i)));
            }
            long rows = 0;
            while (reader.Read())
            {
                rows++;
                w.Write((byte)0xD1);
                for (int i = 0; i < kinds.Length; i++)
                {
                    WriteValue(w, kinds[i], reader.IsDBNull(i) ? null : reader.GetValue(i));
                }
            }
            w.Write(Done(rpc ? (byte)0xFF : (byte)0xFD, DoneMore | DoneCount, rows));
        }

        private static void WriteValue(BinaryWriter w, char kind, object value)
        {
            if (value == null)
            {
                if (kind == 's')
                {
                    w.Write(ulong.MaxValue);
                }
                else
                {
                    w.Write((byte)0);
                }
                return;
            }
            switch (kind)
            {
                case 'i':
                    w.Write((byte)4);
                    w.Write(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                    break;
                case 'd':
                    DateTime time = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                    w.Write((byte)8);
                    w.Write((time.Date - BaseDate).Days);
                    w.Write((uint)Math.Round(time.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
                default:
                    byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    w.Write((ulong)text.Length);
                    if (text.Length > 0)
                    {
                        w.Write((uint)text.Length);
                        w.Write(text);
                    }
                    w.Write(0u);
                    break;
            }
        }

        private static byte[] Error(string message, bool rpc)
        {
            BinaryWriter w = NewWriter();
            byte[] server = BVarChar("standin");
            byte[] text = Encoding.Unicode.GetBytes(message);
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + 1 + 4));
            // Every failure is reported as error 50000, severity 16, with the SQLite exception's
            // message, not under SQL Server's own error numbers.
            w.Write(50000);
            w.Write((byte)1);
            w.Write((byte)16);
            w.Write((ushort)message.Length);
            w.Write(text);
            w.Write(server);
            w.Write((byte)0);
            w.Write(1);
            w.Write(Done(rpc ? (byte)0xFE : (byte)0xFD, DoneError, 0));
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        private static byte[] Done(byte token, ushort status, long rows)
        {
            BinaryWriter w = NewWriter();
            w.Write(token);
            w.Write(status);
            w.Write((ushort)0xC1);
            w.Write(rows);
            return ((MemoryStream)w.BaseStream).ToArray();
        }
        #endregion

        private static BinaryWriter NewWriter()
        {
            return new BinaryWriter(new MemoryStream());
        }

        private static byte[] BVarChar(string s)
        {
            return Concat(new byte[] { (byte)s.Length }, Encoding.Unicode.GetBytes(s));
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            byte[] c = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, c, 0, a.Length);
            Buffer.BlockCopy(b, 0, c, a.Length, b.Length);
            return c;
        }
    }
}
