// Stands in for Microsoft SQL Server: a small TDS listener over SQLite, only what the project uses.
// This is not the real server.
//
// TdsSession serves one client connection: PRELOGIN (no encryption), LOGIN7, SQL batches, RPC sp_executesql
// with typed parameters, transaction-manager begin/commit/rollback, attention, and the reset-connection bit
// that a pooled connection sets when it is reused.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    internal sealed class TdsSession
    {
        private const byte SqlBatch = 1, Rpc = 3, Attention = 6, TransactionManager = 14, Login7 = 16, PreLogin = 18;
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly Func<string, string> databasePath;
        private readonly int processId;
        private int packetSize = 4096;
        private SqliteDatabase database;
        private long transactionId;
        private bool resetAcknowledgement;

        public TdsSession(TcpClient client, Func<string, string> databasePath, int processId)
        {
            this.client = client;
            this.databasePath = databasePath;
            this.processId = processId;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                while (ReadMessage(out byte type, out byte status, out byte[] payload))
                {
                    if ((status & 0x08) != 0) ResetConnection();
                    switch (type)
                    {
                        case PreLogin: SendPreLogin(); break;
                        case Login7: Login(payload); break;
                        case SqlBatch: Batch(payload); break;
                        case Rpc: RemoteCall(payload); break;
                        case TransactionManager: Transaction(payload); break;
                        case Attention: Attend(); break;
                        default: return;
                    }
                }
            }
            catch (Exception)
            {
                // The client went away, or sent what the stand-in cannot read: the connection closes.
            }
            finally
            {
                try { database?.Dispose(); } catch (StatementError) { }
                client.Dispose();
            }
        }

        // ---- Packets ----

        /// <summary>One message: the packets up to the one with the end-of-message bit, headers removed.</summary>
        private bool ReadMessage(out byte type, out byte status, out byte[] payload)
        {
            MemoryStream body = new MemoryStream();
            byte[] header = new byte[8];
            type = status = 0;
            payload = null;
            do
            {
                if (stream.ReadAtLeast(header, 8, false) < 8) return false;
                if (body.Length == 0) { type = header[0]; status = header[1]; }
                byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
                stream.ReadExactly(data, 0, data.Length);
                body.Write(data, 0, data.Length);
            }
            while ((header[1] & 0x01) == 0);
            payload = body.ToArray();
            return true;
        }

        /// <summary>Sends a response as tabular-result packets of the negotiated size, the last one marked end-of-message.</summary>
        private void Send(TdsWriter response)
        {
            byte[] body = response.ToArray();
            byte packetId = 1;
            int offset = 0;
            do
            {
                int length = Math.Min(packetSize - 8, body.Length - offset);
                int status = offset + length == body.Length ? 1 : 0;
                byte[] header = { 4, (byte)status, (byte)((length + 8) >> 8), (byte)(length + 8), (byte)(processId >> 8), (byte)processId, packetId++, 0 };
                stream.Write(header, 0, 8);
                stream.Write(body, offset, length);
                offset += length;
            }
            while (offset < body.Length);
        }

        /// <summary>A new response, opened with the reset acknowledgement when the client asked for a reset.</summary>
        private TdsWriter Response()
        {
            TdsWriter response = new TdsWriter();
            if (resetAcknowledgement)
            {
                response.EnvChangeBinary(18, new byte[0], new byte[0]);
                resetAcknowledgement = false;
            }
            return response;
        }

        private void ResetConnection()
        {
            // The reset only rolls back an open transaction and clears the descriptor; SQL
            // Server's reset also restores session settings and drops temporary tables.
            try { if (database != null && database.InTransaction) database.Exec("ROLLBACK"); } catch (StatementError) { }
            transactionId = 0;
            resetAcknowledgement = true;
        }

        // ---- Login ----

        private void SendPreLogin()
        {
            // Options VERSION, ENCRYPTION, INSTOPT, THREADID, MARS: token, offset, length; then 0xFF and the data.
            byte[] response =
            {
                0x00, 0x00, 0x1A, 0x00, 0x06,
                0x01, 0x00, 0x20, 0x00, 0x01,
                0x02, 0x00, 0x21, 0x00, 0x01,
                0x03, 0x00, 0x22, 0x00, 0x00,
                0x04, 0x00, 0x22, 0x00, 0x01,
                0xFF,
                15, 0, 0x07, 0xD0, 0, 0,   // version 15.0.2000
                0x02,                      // ENCRYPT_NOT_SUP
                0x00,                      // instance name accepted
                0x00                       // MARS off
            };
            // The reply always says encryption is not supported, unlike SQL Server, which can
            // negotiate TLS during PRELOGIN.
            TdsWriter writer = new TdsWriter();
            writer.Bytes(response);
            Send(writer);
        }

        private void Login(byte[] payload)
        {
            // The login name and password are never read, so any login succeeds, unlike SQL
            // Server, which checks them and refuses a failed login with error 18456.
            int requested = BitConverter.ToInt32(payload, 8);
            packetSize = requested >= 512 && requested <= 32767 ? requested : 4096;
            bool extensions = (payload[27] & 0x10) != 0;
            int offset = BitConverter.ToUInt16(payload, 68);
            int length = BitConverter.ToUInt16(payload, 70);
            string name = Encoding.Unicode.GetString(payload, offset, length * 2);
            if (name.Length == 0) name = "master";

            try
            {
                database = new SqliteDatabase(databasePath(name));
            }
            catch (Exception e)
            {
                SendError(4060, "Cannot open database \"" + name + "\" requested by the login. " + e.Message, TdsWriter.DoneToken);
                return;
            }
            TdsWriter response = new TdsWriter();
            response.EnvChange(1, name, "master");
            response.EnvChangeBinary(7, TdsWriter.Collation, new byte[0]);
            response.LoginAck();
            response.EnvChange(4, packetSize.ToString(CultureInfo.InvariantCulture), "4096");
            if (extensions)
            {
                response.Byte(0xAE); // FEATUREEXTACK with no features acknowledged
                response.Byte(0xFF);
            }
            response.Done(TdsWriter.DoneToken, 0, 0, 0);
            Send(response);
        }

        // ---- Requests ----

        /// <summary>Where the request starts, after ALL_HEADERS (its first four bytes are its total length).</summary>
        private static int SkipHeaders(byte[] payload) => payload.Length >= 4 ? BitConverter.ToInt32(payload, 0) : 0;

        private void Batch(byte[] payload)
        {
            int start = SkipHeaders(payload);
            string sql = Encoding.Unicode.GetString(payload, start, payload.Length - start);
            Execute(sql, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), false);
        }

        private void RemoteCall(byte[] payload)
        {
            PayloadReader reader = new PayloadReader(payload, SkipHeaders(payload));
            int nameLength = reader.UShort();
            string procedure = nameLength == 0xFFFF ? (reader.UShort() == 10 ? "sp_executesql" : "") : reader.Text(nameLength);
            reader.UShort(); // option flags
            // Only sp_executesql is run, whether named or given by its procedure id; SQL Server
            // also runs other system procedures such as sp_prepexec and user procedures, which
            // here get error 2812.
            if (!procedure.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                SendError(2812, "Could not find stored procedure '" + procedure + "'.", TdsWriter.DoneProcToken);
                return;
            }

            string sql = null;
            Dictionary<string, object> parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            try
            {
                for (int index = 0; !reader.AtEnd && reader.Peek() != 0x80 && reader.Peek() != 0xFF; index++)
                {
                    string name = reader.Text(reader.Byte());
                    // The status flags are ignored, so output parameters never come back, unlike
                    // SQL Server, which returns their values in RETURNVALUE tokens.
                    reader.Byte(); // status flags
                    object value = ReadValue(reader);
                    if (index == 0) sql = (string)value;
                    else if (index > 1) parameters[name] = value;
                }
            }
            catch (Exception e)
            {
                SendError(8016, "The stand-in could not read a parameter: " + e.Message, TdsWriter.DoneProcToken);
                return;
            }
            Execute(sql ?? "", parameters, true);
        }

        /// <summary>Runs each statement; a result set, or a DONE with its count, per statement; stops at the first error.</summary>
        private void Execute(string sql, Dictionary<string, object> parameters, bool procedure)
        {
            TdsWriter response = Response();
            byte done = procedure ? TdsWriter.DoneInProcToken : TdsWriter.DoneToken;
            List<string> statements = SqlRewriter.Rewrite(sql);
            bool failed = false;
            for (int i = 0; i < statements.Count; i++)
            {
                StatementResult result;
                try
                {
                    result = database.Run(statements[i], parameters);
                }
                catch (Exception e)
                {
                    response.Error(e is StatementError ? ((StatementError)e).Number : 50000, e.Message);
                    failed = true;
                    // Every error ends the rest of the batch here, unlike SQL Server, where many
                    // statement-level errors let the following statements still run.
                    break;
                }
                if (result.Columns != null)
                {
                    response.ColumnMetadata(result.Columns);
                    foreach (object[] row in result.Rows) response.Row(result.Columns, row);
                }
                bool more = procedure || i < statements.Count - 1;
                int status = (more ? TdsWriter.DoneMore : 0) | (result.HasCount ? TdsWriter.DoneCount : 0);
                response.Done(done, status, result.Command, result.Count);
            }
            if (procedure)
            {
                if (!failed) response.ReturnStatus(0);
                response.Done(TdsWriter.DoneProcToken, failed ? TdsWriter.DoneError : 0, 0xE0, 0);
            }
            else if (failed || statements.Count == 0)
            {
                response.Done(TdsWriter.DoneToken, failed ? TdsWriter.DoneError : 0, 0, 0);
            }
            Send(response);
        }

        /// <summary>Begin (5), commit (7), rollback (8); the 8-byte descriptor goes back in ENVCHANGE.</summary>
        private void Transaction(byte[] payload)
        {
            PayloadReader reader = new PayloadReader(payload, SkipHeaders(payload));
            int request = reader.UShort();
            byte[] descriptor = BitConverter.GetBytes(transactionId);
            TdsWriter response = Response();
            try
            {
                if (request == 5)
                {
                    // A begin inside an open transaction starts no nested level and the isolation
                    // level in the request is ignored, unlike SQL Server, which counts nested
                    // begins in @@TRANCOUNT and applies the requested isolation level.
                    if (!database.InTransaction) database.Exec("BEGIN");
                    response.EnvChangeBinary(8, BitConverter.GetBytes(++transactionId), new byte[0]);
                }
                else if (request == 7 || request == 8)
                {
                    if (database.InTransaction) database.Exec(request == 7 ? "COMMIT" : "ROLLBACK");
                    response.EnvChangeBinary(request == 7 ? 9 : 10, new byte[0], descriptor);
                }
                else
                {
                    SendError(50000, "The stand-in does not support transaction request " + request + ".", TdsWriter.DoneToken);
                    return;
                }
            }
            catch (StatementError e)
            {
                SendError(e.Number, e.Message, TdsWriter.DoneToken);
                return;
            }
            response.Done(TdsWriter.DoneToken, 0, 0, 0);
            Send(response);
        }

        private void Attend()
        {
            TdsWriter response = Response();
            // Requests run to their end before the next message is read, so an attention only gets
            // its acknowledgement; on SQL Server it cancels the request that is still running.
            response.Done(TdsWriter.DoneToken, TdsWriter.DoneAttention, 0, 0);
            Send(response);
        }

        private void SendError(int number, string message, byte doneToken)
        {
            TdsWriter response = Response();
            response.Error(number, message);
            response.Done(doneToken, TdsWriter.DoneError, 0, 0);
            Send(response);
        }

        // ---- Parameter values ----

        /// <summary>A parameter's TYPE_INFO and value, as what SQLite stores: null, long, double, string or byte[].</summary>
        private static object ReadValue(PayloadReader reader)
        {
            byte type = reader.Byte();
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x24: case 0x6F:
                    reader.Byte(); // largest length
                    int length = reader.Byte();
                    return length == 0 ? null : FixedValue(type, length, reader);
                case 0x6A: case 0x6C: // decimal, numeric
                    reader.Byte();
                    reader.Byte(); // precision
                    int scale = reader.Byte();
                    length = reader.Byte();
                    if (length == 0) return null;
                    bool positive = reader.Byte() == 1;
                    // The decimal is turned into a double, unlike SQL Server, which keeps the
                    // exact decimal value.
                    double magnitude = (double)new BigInteger(reader.Bytes(length - 1), true, false) / Math.Pow(10, scale);
                    return positive ? magnitude : -magnitude;
                case 0x28: // date
                    return reader.Byte() == 0 ? null : DateText(Day(reader));
                case 0x2A: // datetime2: time in units of 10^-scale seconds, then the day
                    int fraction = reader.Byte();
                    length = reader.Byte();
                    if (length == 0) return null;
                    long time = (long)new BigInteger(reader.Bytes(length - 3), true, false) * (long)Math.Pow(10, 7 - fraction);
                    return DateText(Day(reader).AddTicks(time));
                case 0xE7: case 0xEF: // nvarchar, nchar
                case 0xA7: case 0xAF: // varchar, char
                case 0xA5: case 0xAD: // varbinary, binary
                    int maxLength = reader.UShort();
                    if (type != 0xA5 && type != 0xAD) reader.Bytes(5); // collation
                    return Decode(type, maxLength == 0xFFFF ? reader.Plp() : reader.ShortData());
                case 0x63: case 0x23: case 0x22: // ntext, text, image
                    reader.Int();
                    if (type != 0x22) reader.Bytes(5);
                    length = reader.Int();
                    return Decode(type, length == -1 ? null : reader.Bytes(length));
                default:
                    throw new InvalidDataException("TDS type 0x" + type.ToString("X2") + " is not supported.");
            }
        }

        private static object FixedValue(byte type, int length, PayloadReader reader)
        {
            switch (type)
            {
                case 0x26: // int, bigint, smallint, tinyint
                    return length == 1 ? reader.Byte() : length == 2 ? (short)reader.UShort() : length == 4 ? reader.Int() : reader.Long();
                case 0x68: // bit
                    return reader.Byte() != 0 ? 1L : 0L;
                case 0x6D: // float, real
                    return length == 4 ? BitConverter.Int32BitsToSingle(reader.Int()) : BitConverter.Int64BitsToDouble(reader.Long());
                case 0x6E: // money: ten-thousandths, high half first
                    return (length == 4 ? reader.Int() : ((long)reader.Int() << 32) | (uint)reader.Int()) / 10000.0;
                case 0x24: // uniqueidentifier, stored as upper-case text
                    return new Guid(reader.Bytes(16)).ToString("D").ToUpperInvariant();
                default: // datetime: days since 1900 and 1/300 seconds; smalldatetime: days and minutes
                    DateTime epoch = new DateTime(1900, 1, 1);
                    if (length == 4) return DateText(epoch.AddDays(reader.UShort()).AddMinutes(reader.UShort()));
                    int days = reader.Int();
                    return DateText(epoch.AddDays(days).AddMilliseconds(Math.Round((uint)reader.Int() * 10 / 3.0)));
            }
        }

        private static string DateText(DateTime value) => value.ToString(DateFormat, CultureInfo.InvariantCulture);

        private static DateTime Day(PayloadReader reader)
        {
            byte[] day = reader.Bytes(3);
            return new DateTime(1, 1, 1).AddDays(day[0] | (day[1] << 8) | (day[2] << 16));
        }

        private static object Decode(byte type, byte[] data)
        {
            if (data == null) return null;
            if (type == 0xE7 || type == 0xEF || type == 0x63) return Encoding.Unicode.GetString(data);
            if (type == 0xA7 || type == 0xAF || type == 0x23) return Encoding.Latin1.GetString(data);
            return data;
        }

        private sealed class PayloadReader
        {
            private readonly byte[] data;
            private int position;

            public PayloadReader(byte[] data, int position) { this.data = data; this.position = position; }

            public bool AtEnd => position >= data.Length;
            public byte Peek() => data[position];
            public byte Byte() => data[position++];
            public int UShort() { position += 2; return BitConverter.ToUInt16(data, position - 2); }
            public int Int() { position += 4; return BitConverter.ToInt32(data, position - 4); }
            public long Long() { position += 8; return BitConverter.ToInt64(data, position - 8); }
            public byte[] Bytes(int count) { position += count; return data.AsSpan(position - count, count).ToArray(); }
            public string Text(int characters) => Encoding.Unicode.GetString(Bytes(characters * 2));

            /// <summary>A value with a two-byte length; 0xFFFF is NULL.</summary>
            public byte[] ShortData()
            {
                int length = UShort();
                return length == 0xFFFF ? null : Bytes(length);
            }

            /// <summary>A PLP value: total length (all ones for NULL), chunks with a four-byte length, a zero chunk.</summary>
            public byte[] Plp()
            {
                if (Long() == -1) return null;
                MemoryStream value = new MemoryStream();
                for (int chunk = Int(); chunk != 0; chunk = Int()) value.Write(Bytes(chunk), 0, chunk);
                return value.ToArray();
            }
        }
    }
}
