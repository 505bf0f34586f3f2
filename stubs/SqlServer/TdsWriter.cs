// Stands in for Microsoft SQL Server: a small TDS listener over SQLite, only what the project uses.
// This is not the real server.
//
// TdsWriter builds the body of a TDS response: the tokens (LOGINACK, ENVCHANGE, COLMETADATA, ROW, DONE,
// ERROR, RETURNSTATUS) and the typed column values, all little-endian as TDS 7.4 has them.

using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>The SQL Server column types the stand-in sends.</summary>
    internal enum ColumnKind { TinyInt, SmallInt, Int, BigInt, Bit, Float, Decimal, Money, Guid, DateTime, Text, Binary }

    /// <summary>One result column. Values are already converted: long, double, decimal, Guid, DateTime, string, byte[] or null.</summary>
    internal sealed class ResultColumn
    {
        public string Name;
        public ColumnKind Kind;
        public byte Precision;
        public byte Scale;
        public bool Long;
    }

    internal sealed class TdsWriter
    {
        public const byte DoneToken = 0xFD;
        public const byte DoneProcToken = 0xFE;
        public const byte DoneInProcToken = 0xFF;
        public const int DoneMore = 0x01;
        public const int DoneError = 0x02;
        public const int DoneCount = 0x10;
        public const int DoneAttention = 0x20;

        // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, ignore case, width and kana; sort id 52.
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);
        private readonly MemoryStream buffer = new MemoryStream();

        public byte[] ToArray() => buffer.ToArray();
        public void Byte(int value) => buffer.WriteByte((byte)value);
        public void UShort(int value) { Byte(value); Byte(value >> 8); }
        public void Int(long value) { UShort((int)(value & 0xFFFF)); UShort((int)((value >> 16) & 0xFFFF)); }
        public void Long(long value) { Int(value & 0xFFFFFFFFL); Int(value >> 32); }
        public void Bytes(byte[] value) => buffer.Write(value, 0, value.Length);

        /// <summary>B_VARCHAR: a one-byte length in characters, then UTF-16.</summary>
        public void ShortText(string value) { Byte(value.Length); Bytes(Encoding.Unicode.GetBytes(value)); }

        /// <summary>US_VARCHAR: a two-byte length in characters, then UTF-16.</summary>
        public void UShortText(string value) { UShort(value.Length); Bytes(Encoding.Unicode.GetBytes(value)); }

        public void LoginAck()
        {
            const string program = "Microsoft SQL Server";
            Byte(0xAD);
            // LOGINACK always reports the fixed program name, TDS 7.4 and version 15.0.2000,
            // whatever the client sent; a real server reports its own build.
            UShort(1 + 4 + 1 + program.Length * 2 + 4);
            Byte(1);                                  // interface: T-SQL
            Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4, high byte first
            ShortText(program);
            Bytes(new byte[] { 15, 0, 0x07, 0xD0 });  // 15.0.2000
        }

        public void EnvChange(int type, string newValue, string oldValue)
        {
            Byte(0xE3);
            UShort(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2);
            Byte(type);
            ShortText(newValue);
            ShortText(oldValue);
        }

        public void EnvChangeBinary(int type, byte[] newValue, byte[] oldValue)
        {
            Byte(0xE3);
            UShort(1 + 1 + newValue.Length + 1 + oldValue.Length);
            Byte(type);
            Byte(newValue.Length);
            Bytes(newValue);
            Byte(oldValue.Length);
            Bytes(oldValue);
        }

        public void Done(byte token, int status, int command, long count)
        {
            Byte(token);
            UShort(status);
            UShort(command);
            Long(count);
        }

        public void Error(int number, string message)
        {
            const string server = "STANDIN";
            if (message.Length > 4000) message = message.Substring(0, 4000);
            Byte(0xAA);
            UShort(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4);
            Int(number);
            Byte(1);   // state
            Byte(16);  // class: a user error, so SqlClient throws SqlException
            UShortText(message);
            ShortText(server);
            ShortText("");
            Int(1);    // line number
        }

        public void ReturnStatus(int value) { Byte(0x79); Int(value); }

        public void ColumnMetadata(List<ResultColumn> columns)
        {
            Byte(0x81);
            UShort(columns.Count);
            foreach (ResultColumn column in columns)
            {
                // Every column is sent with user type 0 and the nullable flag set. A real server
                // sets these from each column's definition, so NOT NULL columns are reported as
                // nullable here.
                Int(0);        // user type
                UShort(0x0001); // flags: nullable
                switch (column.Kind)
                {
                    case ColumnKind.TinyInt: Byte(0x26); Byte(1); break;
                    case ColumnKind.SmallInt: Byte(0x26); Byte(2); break;
                    case ColumnKind.Int: Byte(0x26); Byte(4); break;
                    case ColumnKind.BigInt: Byte(0x26); Byte(8); break;
                    case ColumnKind.Bit: Byte(0x68); Byte(1); break;
                    case ColumnKind.Float: Byte(0x6D); Byte(8); break;
                    case ColumnKind.Money: Byte(0x6E); Byte(8); break;
                    case ColumnKind.Guid: Byte(0x24); Byte(16); break;
                    case ColumnKind.DateTime: Byte(0x6F); Byte(8); break;
                    case ColumnKind.Decimal:
                        Byte(0x6A);
                        Byte(DecimalLength(column.Precision));
                        Byte(column.Precision);
                        Byte(column.Scale);
                        break;
                    case ColumnKind.Text:
                        // Text is always sent as nvarchar, 8000 bytes or (max), with the one fixed
                        // collation. A real server sends the column's own type (varchar, nchar,
                        // ntext and so on), its declared length and its own collation.
                        Byte(0xE7);
                        UShort(column.Long ? 0xFFFF : 8000);
                        Bytes(Collation);
                        break;
                    case ColumnKind.Binary:
                        Byte(0xA5);
                        UShort(column.Long ? 0xFFFF : 8000);
                        break;
                }
                ShortText(column.Name.Length > 128 ? column.Name.Substring(0, 128) : column.Name);
            }
        }

        public void Row(List<ResultColumn> columns, object[] values)
        {
            Byte(0xD1);
            for (int i = 0; i < columns.Count; i++) Value(columns[i], values[i]);
        }

        private void Value(ResultColumn column, object value)
        {
            if (value == null)
            {
                bool variable = column.Kind == ColumnKind.Text || column.Kind == ColumnKind.Binary;
                if (!variable) Byte(0); else if (column.Long) Long(-1); else UShort(0xFFFF);
                return;
            }
            switch (column.Kind)
            {
                case ColumnKind.TinyInt: Byte(1); Byte((int)(long)value); break;
                case ColumnKind.SmallInt: Byte(2); UShort((int)(long)value); break;
                case ColumnKind.Int: Byte(4); Int((long)value); break;
                case ColumnKind.BigInt: Byte(8); Long((long)value); break;
                case ColumnKind.Bit: Byte(1); Byte((long)value != 0 ? 1 : 0); break;
                case ColumnKind.Float: Byte(8); Long(BitConverter.DoubleToInt64Bits((double)value)); break;
                case ColumnKind.Guid: Byte(16); Bytes(((Guid)value).ToByteArray()); break;
                case ColumnKind.Money:
                    long units = (long)Math.Round((decimal)value * 10000m);
                    Byte(8);
                    Int(units >> 32);
                    Int(units & 0xFFFFFFFFL);
                    break;
                case ColumnKind.DateTime:
                    SqlDateTime((DateTime)value, out int days, out long ticks);
                    Byte(8);
                    Int(days);
                    Int(ticks);
                    break;
                case ColumnKind.Decimal:
                    decimal number = (decimal)value;
                    int length = DecimalLength(column.Precision);
                    byte[] digits = Mantissa(number, column.Scale).ToByteArray(true, false);
                    Byte(length);
                    Byte(number < 0 ? 0 : 1);
                    Bytes(digits);
                    Bytes(new byte[length - 1 - digits.Length]);
                    break;
                case ColumnKind.Text: Variable(column, Encoding.Unicode.GetBytes((string)value)); break;
                case ColumnKind.Binary: Variable(column, (byte[])value); break;
            }
        }

        /// <summary>A variable-length value: a two-byte length, or for (max) columns PLP: total length, one chunk, terminator.</summary>
        private void Variable(ResultColumn column, byte[] data)
        {
            if (!column.Long)
            {
                UShort(data.Length);
                Bytes(data);
                return;
            }
            Long(data.Length);
            if (data.Length > 0)
            {
                Int(data.Length);
                Bytes(data);
            }
            Int(0);
        }

        public static int DecimalLength(int precision) => precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17;

        /// <summary>The unsigned integer that TDS sends for a decimal of the given scale (the value times 10^scale).</summary>
        public static BigInteger Mantissa(decimal value, int scale)
        {
            decimal rounded = Math.Round(value, Math.Min(scale, 28), MidpointRounding.AwayFromZero);
            int[] bits = decimal.GetBits(rounded);
            BigInteger mantissa = ((BigInteger)(uint)bits[2] << 64) | ((BigInteger)(uint)bits[1] << 32) | (uint)bits[0];
            int valueScale = (bits[3] >> 16) & 0xFF;
            return mantissa * BigInteger.Pow(10, scale - valueScale);
        }

        /// <summary>SQL Server datetime: days since 1900-01-01 and three-hundredths of a second since midnight.</summary>
        public static void SqlDateTime(DateTime value, out int days, out long ticks)
        {
            days = (int)(value.Date - SqlEpoch).TotalDays;
            ticks = (long)Math.Round(value.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
            if (ticks >= 300L * 86400)
            {
                days++;
                ticks = 0;
            }
        }
    }
}
