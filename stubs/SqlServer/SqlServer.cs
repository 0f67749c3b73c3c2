// Stand-in for Microsoft SQL Server, which can't be had here: it lets VyrobniProcesy run and be tested.
// SqlServer.exe <port> <sql file>... listens on 127.0.0.1:<port>, runs the files (batches split by GO lines)
// into an in-memory SQLite database and hands every statement to SQLite. It speaks only the TDS 7.4 that
// SqlHelper's calls need: PRELOGIN without encryption, LOGIN7 (any login), SQL batches, sp_executesql and
// named procedures (which run their @cmd, as the schema's PROC_Update and PROC_Insert do).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    public class TdsServer
    {
        private const byte INTN = 0x26, FLTN = 0x6D, NVARCHAR = 0xE7;
        private const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;

        // The T-SQL that SQLite lacks and the project uses, and what SQLite says instead.
        private static readonly string[][] REWRITES =
        {
            new[] { @"\bISNULL\s*\(", "IFNULL(" },
            new[] { @"\bconvert\s*\(\s*varchar\s*\(\s*10\s*\)\s*,\s*getdate\s*\(\s*\)\s*,\s*8\s*\)", "time('now','localtime')" },
            new[] { @"\bGETDATE\s*\(\s*\)", "datetime('now','localtime')" },
            new[] { @"\bINT\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER" },
        };

        private readonly SqliteConnection _db = new SqliteConnection("Data Source=:memory:");
        private readonly TcpListener _listener;

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Port 0 takes a free port. Procedures are skipped: a named procedure runs its @cmd.
        /// </summary>
        public TdsServer(int port, params string[] sqlFiles)
        {
            _db.Open();
            foreach (string file in sqlFiles)
            {
                foreach (string batch in Regex.Split(File.ReadAllText(file), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (batch.Trim().Length > 0 && !Regex.IsMatch(batch, @"\bCREATE\s+PROCEDURE\b", RegexOptions.IgnoreCase))
                    {
                        using (SqliteCommand cmd = new SqliteCommand(Rewrite(batch), _db))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            TdsServer server = new TdsServer(int.Parse(args[0]), args.Skip(1).ToArray());
            Console.WriteLine("SQL Server stand-in on 127.0.0.1," + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        private static string Rewrite(string sql)
        {
            foreach (string[] rewrite in REWRITES)
            {
                sql = Regex.Replace(sql, rewrite[0], rewrite[1], RegexOptions.IgnoreCase);
            }
            return sql;
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client = _listener.AcceptTcpClient();
                new Thread(() => Serve(client.GetStream())) { IsBackground = true }.Start();
            }
        }

        private void Serve(NetworkStream stream)
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(stream, out type)) != null)
                {
                    TdsWriter reply = new TdsWriter();
                    switch (type)
                    {
                        case 0x12:
                            // PRELOGIN: version 11.0, encryption not supported, so no TLS follows.
                            reply.Bytes(0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 11, 0, 0, 0, 0, 0, 2);
                            break;
                        case 0x10:
                            // Any LOGIN7 is accepted without checking the user or password, and
                            // the database is always reported as VyrobniProcesy. SQL Server
                            // instead checks the login and sets the database that was asked for.
                            Login(reply);
                            break;
                        case 0x01:
                            // SQL batch: the headers, then the statement.
                            Execute(Encoding.Unicode.GetString(message, Headers(message), message.Length - Headers(message)),
                                new List<KeyValuePair<string, object>>(), reply, DONE);
                            break;
                        case 0x03:
                            Rpc(message, reply);
                            break;
                        case 0x06:
                            // Attention: the client gave up on the request.
                            reply.Done(DONE, 0x20, 0);
                            break;
                    }
                    reply.Send(stream);
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                stream.Close();
            }
        }

        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(stream, header))
                {
                    return null;
                }
                type = header[0];
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(stream, body))
                {
                    return null;
                }
                message.Write(body, 0, body.Length);
            }
            while ((header[1] & 1) == 0);
            return message.ToArray();
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        private static int Headers(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        private static void Login(TdsWriter reply)
        {
            reply.EnvChange(1, "VyrobniProcesy");
            // The collation that SqlClient writes with its string parameters.
            int at = reply.Begin(0xE3);
            reply.Bytes(7, 5, 0x05, 0x04, 0xD0, 0x00, 0x00, 0);
            reply.End(at);
            at = reply.Begin(0xAD);
            reply.Bytes(1, 0x74, 0, 0, 4);
            reply.BVarChar("SqlServer stand-in");
            reply.Bytes(11, 0, 0, 0);
            reply.End(at);
            reply.EnvChange(4, TdsWriter.PACKET_SIZE.ToString());
            reply.Done(DONE, 0, 0);
        }

        /// <summary>
        /// sp_executesql runs its first parameter with the parameters after the second (their declaration);
        /// any other procedure runs its @cmd.
        /// </summary>
        private void Rpc(byte[] message, TdsWriter reply)
        {
            int pos = Headers(message);
            int nameLength = BitConverter.ToUInt16(message, pos);
            // sp_executesql comes as its number, 10, after a length of 0xFFFF.
            bool executeSql = nameLength == 0xFFFF || Encoding.Unicode.GetString(message, pos + 2, 2 * nameLength) == "sp_executesql";
            pos += 2 + (nameLength == 0xFFFF ? 2 : 2 * nameLength) + 2;
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            while (pos < message.Length)
            {
                string name = Encoding.Unicode.GetString(message, pos + 1, 2 * message[pos]);
                pos += 2 + 2 * message[pos];
                parameters.Add(new KeyValuePair<string, object>(name, ReadValue(message, ref pos)));
            }
            // For a named procedure, the text run is whatever parameter comes first, whatever its
            // name. SQL Server runs the body stored for that procedure.
            Execute((string)parameters[0].Value, parameters.Skip(executeSql ? 2 : 1).ToList(), reply, DONEINPROC);
            reply.Done(DONEPROC, 0, 0);
        }

        private static object ReadValue(byte[] message, ref int pos)
        {
            byte type = message[pos];
            if (type == INTN)
            {
                int length = message[pos + 2];
                pos += 3 + length;
                return length == 0 ? (object)DBNull.Value : length == 8 ? BitConverter.ToInt64(message, pos - 8) : BitConverter.ToInt32(message, pos - 4);
            }
            if (type != NVARCHAR)
            {
                // Only int and nvarchar parameters are read here; SQL Server accepts every
                // parameter type of the protocol.
                throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
            bool plp = BitConverter.ToUInt16(message, pos + 1) == 0xFFFF;
            pos += 8;
            if (!plp)
            {
                int length = BitConverter.ToUInt16(message, pos);
                pos += 2 + (length == 0xFFFF ? 0 : length);
                return length == 0xFFFF ? (object)DBNull.Value : Encoding.Unicode.GetString(message, pos - length, length);
            }
            // NVARCHAR(MAX): a total length, then chunks until one of length 0.
            pos += 8;
            if (BitConverter.ToInt64(message, pos - 8) == -1)
            {
                return DBNull.Value;
            }
            StringBuilder text = new StringBuilder();
            for (int chunk; (chunk = BitConverter.ToInt32(message, pos)) != 0; pos += chunk)
            {
                pos += 4;
                text.Append(Encoding.Unicode.GetString(message, pos, chunk));
            }
            pos += 4;
            return text.ToString();
        }

        private void Execute(string sql, List<KeyValuePair<string, object>> parameters, TdsWriter reply, byte doneToken)
        {
            lock (_db)
            {
                try
                {
                    using (SqliteCommand cmd = new SqliteCommand(Rewrite(sql), _db))
                    {
                        foreach (KeyValuePair<string, object> parameter in parameters)
                        {
                            cmd.Parameters.AddWithValue(parameter.Key, parameter.Value);
                        }
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            do
                            {
                                if (reader.FieldCount > 0)
                                {
                                    Result(reader, reply, doneToken);
                                }
                            }
                            while (reader.NextResult());
                            reply.Done(doneToken, 0x10, Math.Max(0, reader.RecordsAffected));
                        }
                    }
                }
                catch (SqliteException x)
                {
                    // Class 16: SqlClient throws a SqlException with the message.
                    int at = reply.Begin(0xAA);
                    reply.Bytes(0x50, 0xC3, 0, 0, 1, 16);
                    reply.UsVarChar(x.Message);
                    reply.BVarChar("SqlServer");
                    reply.BVarChar("");
                    reply.Bytes(1, 0, 0, 0);
                    reply.End(at);
                    reply.Done(doneToken, 0x02, 0);
                }
            }
        }

        /// <summary>
        /// A column is sent as int, float or nvarchar, by the values it holds: the type codes rise in
        /// that order, so the highest code of its values wins; a column of NULLs only is nvarchar.
        /// </summary>
        private static void Result(SqliteDataReader reader, TdsWriter reply, byte doneToken)
        {
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            byte[] types = new byte[reader.FieldCount];
            reply.Bytes(0x81);
            reply.Short(reader.FieldCount);
            for (int i = 0; i < types.Length; i++)
            {
                // Column types come from the values in the rows. SQL Server sends the declared
                // column types, even for an empty result.
                types[i] = rows.Where(row => !(row[i] is DBNull)).Select(row => TypeOf(row[i])).DefaultIfEmpty(NVARCHAR).Max();
                reply.Bytes(0, 0, 0, 0, 1, 0, types[i]);
                if (types[i] == NVARCHAR)
                {
                    reply.Bytes(0x40, 0x1F, 0x05, 0x04, 0xD0, 0x00, 0x00);
                }
                else
                {
                    reply.Bytes(types[i] == INTN ? (byte)4 : (byte)8);
                }
                string name = reader.GetName(i);
                reply.BVarChar(name.Length > 128 ? name.Substring(0, 128) : name);
            }
            foreach (object[] row in rows)
            {
                reply.Bytes(0xD1);
                for (int i = 0; i < types.Length; i++)
                {
                    // Integer columns go out as 4-byte int, so a reader gets Int32 where SQL
                    // Server would give Int64 for a bigint column.
                    reply.Value(types[i], row[i]);
                }
            }
            reply.Done(doneToken, 0x11, rows.Count);
        }

        private static byte TypeOf(object value)
        {
            TypeCode code = Type.GetTypeCode(value.GetType());
            return code >= TypeCode.SByte && code <= TypeCode.UInt64 ? INTN : code >= TypeCode.Single && code <= TypeCode.Decimal ? FLTN : NVARCHAR;
        }

        /// <summary>
        /// A reply: tokens in little-endian order, sent as packets of the size that the login announced.
        /// </summary>
        private class TdsWriter
        {
            public const int PACKET_SIZE = 4096;

            private readonly MemoryStream _buffer = new MemoryStream();

            public void Bytes(params byte[] bytes)
            {
                _buffer.Write(bytes, 0, bytes.Length);
            }

            public void Short(int value)
            {
                Bytes(BitConverter.GetBytes((ushort)value));
            }

            public void BVarChar(string text)
            {
                Bytes((byte)text.Length);
                Bytes(Encoding.Unicode.GetBytes(text));
            }

            public void UsVarChar(string text)
            {
                Short(text.Length);
                Bytes(Encoding.Unicode.GetBytes(text));
            }

            /// <summary>
            /// Starts a token whose length follows it; End fills the length in.
            /// </summary>
            public int Begin(byte token)
            {
                Bytes(token, 0, 0);
                return (int)_buffer.Length;
            }

            public void End(int at)
            {
                byte[] length = BitConverter.GetBytes((ushort)(_buffer.Length - at));
                _buffer.GetBuffer()[at - 2] = length[0];
                _buffer.GetBuffer()[at - 1] = length[1];
            }

            public void EnvChange(byte type, string value)
            {
                int at = Begin(0xE3);
                Bytes(type);
                BVarChar(value);
                BVarChar("");
                End(at);
            }

            public void Done(byte token, int status, long count)
            {
                Bytes(token);
                Short(status);
                Short(0);
                Bytes(BitConverter.GetBytes(count));
            }

            public void Value(byte type, object value)
            {
                if (type == NVARCHAR)
                {
                    // Dates go out as text in yyyy-MM-dd HH:mm:ss. SQL Server sends a datetime
                    // column as a datetime value.
                    string text = value is DBNull ? null : value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss")
                        : Convert.ToString(value, CultureInfo.InvariantCulture);
                    if (text == null)
                    {
                        Short(0xFFFF);
                        return;
                    }
                    // Text is cut to 4000 characters, where SQL Server sends an nvarchar(max)
                    // value whole.
                    text = text.Length > 4000 ? text.Substring(0, 4000) : text;
                    Short(2 * text.Length);
                    Bytes(Encoding.Unicode.GetBytes(text));
                }
                else if (value is DBNull)
                {
                    Bytes(0);
                }
                else if (type == INTN)
                {
                    Bytes(4);
                    Bytes(BitConverter.GetBytes(Convert.ToInt32(value)));
                }
                else
                {
                    Bytes(8);
                    Bytes(BitConverter.GetBytes(Convert.ToDouble(value)));
                }
            }

            public void Send(Stream stream)
            {
                byte[] data = _buffer.ToArray();
                int offset = 0;
                for (int id = 1; offset < data.Length || id == 1; id++)
                {
                    int length = Math.Min(PACKET_SIZE - 8, data.Length - offset);
                    bool last = offset + length == data.Length;
                    stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, (byte)id, 0 }, 0, 8);
                    stream.Write(data, offset, length);
                    offset += length;
                }
            }
        }
    }
}
