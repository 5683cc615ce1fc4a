// Stands in for Microsoft SQL Server, the program's default (Sql) database: a small server speaking the part of
// TDS that Mono's System.Data.SqlClient uses (no encryption), running what Mono's LINQ to SQL sends on a SQLite file.
// Start it with: mono SqlServer.exe PORT DBFILE   (listens on 127.0.0.1:PORT, keeps the data in DBFILE)
// Connection string: Data Source=127.0.0.1,PORT;Initial Catalog=ReefStatus;User ID=reef;Password=reef
// DBFILE holds one catalog, made by CREATE DATABASE (DataContext.CreateDatabase); until then a login naming it
// fails with error 4060, as on SQL Server. Every request is printed; what it cannot run is answered with an error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string connectionString = "Data Source=" + args[1] + ";Version=3";

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:{0}, data in {1}", port, args[1]);
            while (true)
            {
                Session session = new Session(listener.AcceptTcpClient(), connectionString);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }

    public class Session
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime BaseDate = new DateTime(1900, 1, 1);

        private readonly TcpClient client;
        private readonly Stream stream;
        private readonly SqliteConnection db;
        private readonly MemoryStream reply = new MemoryStream();
        private readonly BinaryWriter output;
        private long transaction;

        public Session(TcpClient client, string connectionString)
        {
            this.client = client;
            stream = client.GetStream();
            db = new SqliteConnection(connectionString);
            output = new BinaryWriter(reply, Encoding.Unicode);
        }

        public void Run()
        {
            try
            {
                db.Open();
                byte type;
                byte[] message;
                while (ReadMessage(out type, out message))
                {
                    try
                    {
                        Handle(type, message);
                    }
                    catch (Exception ex) when (!(ex is IOException))
                    {
                        reply.SetLength(0);
                        Console.WriteLine("Not handled: message type 0x{0:X2}", type);
                        Error(50000, 16, ex.Message);
                    }
                    Send(0x04);
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                db.Dispose();
                client.Close();
            }
        }

        private void Handle(byte type, byte[] message)
        {
            BinaryReader input = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            if (type == 0x01 || type == 0x03 || type == 0x0E)
            {
                // skip ALL_HEADERS (transaction descriptor)
                input.BaseStream.Position = input.ReadInt32();
            }
            switch (type)
            {
                case 0x12:
                    // PRELOGIN: VERSION at 11 (6 bytes), ENCRYPTION at 17 (1 byte: 2 = not available), terminator
                    output.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 14, 0, 0, 0, 0, 0, 2 });
                    break;
                case 0x10:
                    Login(message);
                    break;
                case 0x01:
                    Execute(new string(input.ReadChars((message.Length - (int)input.BaseStream.Position) / 2)), new Dictionary<string, object>());
                    break;
                case 0x03:
                    Rpc(input);
                    break;
                case 0x0E:
                    TransactionRequest(input.ReadUInt16());
                    break;
                case 0x06:
                    // attention: acknowledged
                    Done(0x20, 0, 0);
                    break;
                default:
                    throw new NotSupportedException("Message type 0x" + type.ToString("X2") + " not handled");
            }
        }

        private bool ReadMessage(out byte type, out byte[] message)
        {
            MemoryStream data = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            message = null;
            do
            {
                if (!ReadFully(header))
                {
                    return false;
                }
                type = header[0];
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(body))
                {
                    return false;
                }
                data.Write(body, 0, body.Length);
            }
            while ((header[1] & 1) == 0);
            message = data.ToArray();
            return true;
        }

        private bool ReadFully(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int count = stream.Read(buffer, read, buffer.Length - read);
                if (count == 0)
                {
                    return false;
                }
                read += count;
            }
            return true;
        }

        private void Send(byte type)
        {
            byte[] data = reply.ToArray();
            reply.SetLength(0);
            int offset = 0;
            byte packet = 1;
            do
            {
                int length = Math.Min(4088, data.Length - offset);
                bool last = offset + length == data.Length;
                byte[] buffer = new byte[length + 8];
                buffer[0] = type;
                buffer[1] = (byte)(last ? 1 : 0);
                buffer[2] = (byte)((length + 8) >> 8);
                buffer[3] = (byte)(length + 8);
                buffer[6] = packet++;
                Array.Copy(data, offset, buffer, 8, length);
                stream.Write(buffer, 0, buffer.Length);
                offset += length;
            }
            while (offset < data.Length);
        }

        private void Login(byte[] message)
        {
            // Only the database name is read from the login message. The user name and password
            // are never checked, unlike SQL Server, which refuses a login whose credentials it
            // does not accept.
            string database = Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, 68), BitConverter.ToUInt16(message, 70) * 2);
            Console.WriteLine("Login, database '{0}'", database);
            if (!CatalogExists(database))
            {
                Error(4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
                return;
            }
            byte[] name = Encoding.Unicode.GetBytes("Microsoft SQL Server");
            output.Write((byte)0xAD);
            output.Write((ushort)(10 + name.Length));
            output.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)(name.Length / 2) });
            output.Write(name);
            output.Write(new byte[] { 14, 0, 0, 0 });
            output.Write((byte)0xE3);
            output.Write((ushort)8);
            output.Write((byte)7);
            output.Write((byte)5);
            output.Write(Collation);
            output.Write((byte)0);
            Done(0, 0, 0);
        }

        private bool CatalogExists(string name)
        {
            // The file holds one catalog, there once CREATE DATABASE has run (kept as SQLite's user_version)
            using (SqliteCommand command = new SqliteCommand("PRAGMA user_version", db))
            {
                // Any name counts as existing once the file's one catalog has been made, not only
                // the name given to CREATE DATABASE. So a login or USE with a different name
                // succeeds, and CREATE DATABASE with a second name fails with 1801. SQL Server
                // keeps a separate database per name and answers an unknown one with 4060 or 911.
                // An empty name and master always exist here.
                return name.Length == 0 || name.Equals("master", StringComparison.OrdinalIgnoreCase) || Convert.ToInt32(command.ExecuteScalar()) != 0;
            }
        }

        private void Done(ushort status, ushort command, long count)
        {
            output.Write((byte)0xFD);
            output.Write(status);
            output.Write(command);
            output.Write(count);
        }

        private void Error(int number, byte level, string text)
        {
            Console.WriteLine("Error {0}: {1}", number, text);
            output.Write((byte)0xAA);
            output.Write((ushort)(4 + 1 + 1 + 2 + text.Length * 2 + 1 + 1 + 4));
            output.Write(number);
            output.Write((byte)1);
            output.Write(level);
            output.Write((ushort)text.Length);
            output.Write(text.ToCharArray());
            output.Write((byte)0);
            output.Write((byte)0);
            output.Write(0);
            Done(2, 0, 0);
        }

        private void TransactionRequest(ushort request)
        {
            // 5 begin, 7 commit, 8 rollback; answered with the ENVCHANGE of the transaction's descriptor
            string statement = request == 5 ? "BEGIN IMMEDIATE" : request == 7 ? "COMMIT" : request == 8 ? "ROLLBACK" : null;
            Console.WriteLine("Transaction request {0}: {1}", request, statement);
            if (statement == null)
            {
                throw new NotSupportedException("Transaction request " + request + " not handled");
            }
            using (SqliteCommand command = new SqliteCommand(statement, db))
            {
                command.ExecuteNonQuery();
            }
            if (request == 5)
            {
                transaction++;
            }
            output.Write((byte)0xE3);
            output.Write((ushort)11);
            output.Write((byte)(request == 5 ? 8 : request == 7 ? 9 : 10));
            if (request != 5)
            {
                output.Write((byte)0);
            }
            output.Write((byte)8);
            output.Write(transaction);
            if (request == 5)
            {
                output.Write((byte)0);
            }
            Done(0, 0, 0);
        }

        private void Rpc(BinaryReader input)
        {
            ushort nameLength = input.ReadUInt16();
            string procedure = nameLength == 0xFFFF ? "#" + input.ReadUInt16() : new string(input.ReadChars(nameLength));
            input.ReadUInt16();
            List<object> values = new List<object>();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            while (input.BaseStream.Position < input.BaseStream.Length)
            {
                string name = new string(input.ReadChars(input.ReadByte()));
                input.ReadByte();
                object value = ReadValue(input);
                values.Add(value);
                if (name.Length > 0)
                {
                    parameters[name] = value;
                }
            }
            if (procedure != "#10" && procedure != "sp_executesql")
            {
                throw new NotSupportedException("Procedure " + procedure + " not handled");
            }
            Execute((string)values[0], parameters);
        }

        private static object ReadValue(BinaryReader input)
        {
            byte type = input.ReadByte();
            switch (type)
            {
                case 0x26: // INTN, BITN, FLTN, DATETIMN
                case 0x68:
                case 0x6D:
                case 0x6F:
                    input.ReadByte();
                    byte length = input.ReadByte();
                    return length == 0 ? null : ReadFixed(input, type, length);
                case 0xE7: // NVARCHAR, NCHAR
                case 0xEF:
                    ushort size = input.ReadUInt16();
                    input.ReadBytes(5);
                    if (size != 0xFFFF)
                    {
                        ushort bytes = input.ReadUInt16();
                        return bytes == 0xFFFF ? null : Encoding.Unicode.GetString(input.ReadBytes(bytes));
                    }
                    if (input.ReadUInt64() == ulong.MaxValue)
                    {
                        return null;
                    }
                    StringBuilder text = new StringBuilder();
                    for (int chunk = input.ReadInt32(); chunk != 0; chunk = input.ReadInt32())
                    {
                        text.Append(Encoding.Unicode.GetString(input.ReadBytes(chunk)));
                    }
                    return text.ToString();
                default:
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " not handled");
            }
        }

        private static object ReadFixed(BinaryReader input, byte type, int length)
        {
            if (type == 0x6F)
            {
                int days = input.ReadInt32();
                uint ticks = input.ReadUInt32();
                return BaseDate.AddDays(days).AddTicks((long)Math.Round(ticks * (TimeSpan.TicksPerSecond / 300.0)));
            }
            if (type == 0x6D)
            {
                return length == 4 ? input.ReadSingle() : input.ReadDouble();
            }
            switch (length)
            {
                case 1:
                    return (long)input.ReadByte();
                case 2:
                    return (long)input.ReadInt16();
                case 4:
                    return (long)input.ReadInt32();
                default:
                    return input.ReadInt64();
            }
        }

        private void Execute(string sql, Dictionary<string, object> parameters)
        {
            Console.WriteLine(sql);
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                Console.WriteLine("  {0} = {1}", parameter.Key, parameter.Value is double ? ((double)parameter.Value).ToString("R") : Bind(parameter.Value));
            }
            // T-SQL batches need no separators: a statement starts with its keyword at the start of a line
            foreach (string statement in Regex.Split(sql, @"(?m)^(?=(?:INSERT|SELECT|UPDATE|DELETE|CREATE|ALTER|USE)\b|SET \w+ O(?:N|FF)\b)", RegexOptions.IgnoreCase))
            {
                if (statement.Trim().Length == 0)
                {
                    continue;
                }
                long start = reply.Length;
                try
                {
                    Run(statement.Trim(), parameters);
                }
                catch (Exception ex)
                {
                    reply.SetLength(start);
                    Console.WriteLine("Not handled: " + statement.Trim());
                    // Every failure except the two ServerException cases comes back as error 50000
                    // with SQLite's own message. SQL Server would report its own error number, so
                    // a caller that tests for a particular number sees none of them.
                    Error(ex is ServerException ? ((ServerException)ex).Number : 50000, 16, ex.Message);
                    return;
                }
            }
            Done(0, 0, 0);
        }

        private void Run(string statement, Dictionary<string, object> parameters)
        {
            Match use = Regex.Match(statement, @"^USE \[?(\w+)\]?$", RegexOptions.IgnoreCase);
            Match create = Regex.Match(statement, @"^CREATE DATABASE \[?(\w+)\]?$", RegexOptions.IgnoreCase);
            if (use.Success)
            {
                string name = use.Groups[1].Value;
                if (!CatalogExists(name))
                {
                    throw new ServerException(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
                }
                output.Write((byte)0xE3);
                output.Write((ushort)(3 + name.Length * 2));
                output.Write((byte)1);
                output.Write((byte)name.Length);
                output.Write(name.ToCharArray());
                output.Write((byte)0);
            }
            else if (create.Success)
            {
                if (CatalogExists(create.Groups[1].Value))
                {
                    throw new ServerException(1801, "Database '" + create.Groups[1].Value + "' already exists. Choose a different database name.");
                }
                using (SqliteCommand command = new SqliteCommand("PRAGMA user_version = 1", db))
                {
                    command.ExecuteNonQuery();
                }
            }
            else if (!Regex.IsMatch(statement, @"^SET \w+ (ON|OFF)$", RegexOptions.IgnoreCase)
                && !Regex.IsMatch(statement, @"^ALTER TABLE \S+\s+ADD CONSTRAINT \S+ FOREIGN KEY", RegexOptions.IgnoreCase))
            {
                using (SqliteCommand command = new SqliteCommand(Rewrite(statement), db))
                {
                    foreach (KeyValuePair<string, object> parameter in parameters)
                    {
                        command.Parameters.Add(new SqliteParameter(parameter.Key, Bind(parameter.Value) ?? DBNull.Value));
                    }
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.FieldCount > 0)
                        {
                            WriteResults(reader);
                            return;
                        }
                        Done(0x11, 0, reader.RecordsAffected);
                        return;
                    }
                }
            }
            Done(1, 0, 0);
        }

        private static object Bind(object value)
        {
            // datetimes are kept as text that sorts and compares as the times do
            return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) : value;
        }

        private static string Rewrite(string sql)
        {
            sql = Regex.Replace(sql, @"\[?dbo\]?\.", "");
            // Only a CREATE TABLE with an IDENTITY column followed by a comma is changed into an
            // SQLite autoincrement key. Other T-SQL column types and clauses are passed to SQLite
            // as written, so they run only where SQLite accepts them.
            if (Regex.IsMatch(sql, @"^CREATE TABLE .* IDENTITY,", RegexOptions.Singleline))
            {
                sql = Regex.Replace(sql, @"\w+ NOT NULL IDENTITY", "INTEGER PRIMARY KEY AUTOINCREMENT");
                sql = Regex.Replace(sql, @",\s*CONSTRAINT \S+ PRIMARY KEY \(\S+\)", "");
            }
            sql = Regex.Replace(sql, @"SCOPE_IDENTITY\(\)|@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
            for (int at = sql.IndexOf("CONVERT(", StringComparison.OrdinalIgnoreCase); at >= 0; at = sql.IndexOf("CONVERT(", StringComparison.OrdinalIgnoreCase))
            {
                // CONVERT(type,expression) -> CAST(expression AS type)
                int comma = sql.IndexOf(',', at);
                int end = comma;
                for (int depth = 1; depth > 0; )
                {
                    end++;
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                }
                sql = sql.Substring(0, at) + "CAST(" + sql.Substring(comma + 1, end - comma - 1) + " AS " + sql.Substring(at + 8, comma - at - 8) + ")" + sql.Substring(end + 1);
            }
            Match top = Regex.Match(sql, @"^SELECT TOP \((\d+)\)");
            if (top.Success)
            {
                sql = "SELECT" + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            }
            return sql;
        }

        private void WriteResults(SqliteDataReader reader)
        {
            bool any = reader.Read();
            int columns = reader.FieldCount;
            char[] kinds = new char[columns];
            output.Write((byte)0x81);
            output.Write((ushort)columns);
            for (int i = 0; i < columns; i++)
            {
                Type type = reader.GetFieldType(i);
                kinds[i] = type == typeof(short) ? 's' : type == typeof(int) || type == typeof(long) ? 'i'
                    : type == typeof(DateTime) ? 'd' : type == typeof(string) ? 't' : 'f';
                output.Write(0);
                // Each column is flagged as nullable, whereas SQL Server reports NOT NULL columns
                // as such.
                output.Write((ushort)1);
                switch (kinds[i])
                {
                    case 's':
                        output.Write(new byte[] { 0x26, 2 });
                        break;
                    case 'i':
                        output.Write(new byte[] { 0x26, 4 });
                        break;
                    case 'd':
                        output.Write(new byte[] { 0x6F, 8 });
                        break;
                    case 'f':
                        output.Write(new byte[] { 0x6D, 8 });
                        break;
                    default:
                        // Every text column is described as NVARCHAR of 8000 bytes with the fixed
                        // collation, whatever its declared length. SQL Server describes each
                        // column with its own declared type and length.
                        output.Write((byte)0xE7);
                        output.Write((ushort)8000);
                        output.Write(Collation);
                        break;
                }
                string name = reader.GetName(i);
                output.Write((byte)name.Length);
                output.Write(name.ToCharArray());
            }
            long rows = 0;
            for (; any; any = reader.Read())
            {
                rows++;
                output.Write((byte)0xD1);
                for (int i = 0; i < columns; i++)
                {
                    object value = reader.GetValue(i);
                    if (value is DBNull)
                    {
                        if (kinds[i] == 't')
                        {
                            output.Write((ushort)0xFFFF);
                        }
                        else
                        {
                            output.Write((byte)0);
                        }
                        continue;
                    }
                    switch (kinds[i])
                    {
                        case 's':
                            output.Write((byte)2);
                            output.Write(Convert.ToInt16(value));
                            break;
                        case 'i':
                            output.Write((byte)4);
                            output.Write(Convert.ToInt32(value));
                            break;
                        case 'd':
                            DateTime time = value is DateTime ? (DateTime)value : DateTime.Parse((string)value, CultureInfo.InvariantCulture);
                            long ticks = (long)Math.Round(time.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                            output.Write((byte)8);
                            output.Write((int)(time.Date - BaseDate).TotalDays + (int)(ticks / 25920000));
                            output.Write((int)(ticks % 25920000));
                            break;
                        case 'f':
                            output.Write((byte)8);
                            output.Write(Convert.ToDouble(value));
                            break;
                        default:
                            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
                            output.Write((ushort)(text.Length * 2));
                            output.Write(text.ToCharArray());
                            break;
                    }
                }
            }
            Done(0x11, 0xC1, rows);
        }
    }

    public class ServerException : Exception
    {
        public ServerException(int number, string message) : base(message)
        {
            Number = number;
        }

        public int Number { get; private set; }
    }
}
