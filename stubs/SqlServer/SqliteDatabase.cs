// Stands in for Microsoft SQL Server: a small TDS listener over SQLite, only what the project uses.
// This is not the real server.
//
// SqliteDatabase is one TDS connection's SQLite connection (Microsoft.Data.Sqlite, WAL, busy timeout):
// it runs one rewritten statement with its parameters and types the result columns as SQL Server would,
// from the declared column types, or from the values when a column has none (expressions).

using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn
{
    /// <summary>A statement that failed; Number is the SQL Server error number sent back.</summary>
    internal sealed class StatementError : Exception
    {
        public readonly int Number;

        public StatementError(int number, string message) : base(message) { Number = number; }
    }

    internal sealed class StatementResult
    {
        public List<ResultColumn> Columns;   // null when the statement returns no rows
        public List<object[]> Rows;
        public long Count;
        public bool HasCount;
        public int Command;                  // DONE CurCmd: 0xC1 SELECT, 0xC3 INSERT, 0xC4 DELETE, 0xC5 UPDATE
    }

    internal sealed class SqliteDatabase : IDisposable
    {
        private readonly SqliteConnection connection;
        private readonly sqlite3 handle;

        public SqliteDatabase(string path)
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false };
            connection = new SqliteConnection(builder.ToString());
            connection.Open();
            handle = connection.Handle;
            Exec("PRAGMA busy_timeout = 5000");
            Exec("PRAGMA journal_mode = WAL");
        }

        public bool InTransaction => raw.sqlite3_get_autocommit(handle) == 0;

        public void Exec(string sql) => Run(sql, new Dictionary<string, object>());

        public void Dispose()
        {
            try { if (InTransaction) Exec("ROLLBACK"); }
            finally { connection.Dispose(); }
        }

        public StatementResult Run(string sql, Dictionary<string, object> parameters)
        {
            // Only the first statement of the text is compiled and run; anything after it is
            // ignored, where SQL Server runs the whole batch.
            int rc = raw.sqlite3_prepare_v2(handle, sql, out sqlite3_stmt statement);
            if (rc != raw.SQLITE_OK) throw Failure(rc);
            using (statement)
            {
                Bind(statement, parameters);
                int columnCount = raw.sqlite3_column_count(statement);
                List<object[]> rows = new List<object[]>();
                while ((rc = raw.sqlite3_step(statement)) == raw.SQLITE_ROW)
                {
                    object[] row = new object[columnCount];
                    for (int i = 0; i < columnCount; i++) row[i] = ColumnValue(statement, i);
                    rows.Add(row);
                }
                if (rc != raw.SQLITE_DONE) throw Failure(rc);

                StatementResult result = new StatementResult();
                string verb = sql.TrimStart().Split(' ', '\t', '\r', '\n', '(')[0].ToUpperInvariant();
                if (columnCount > 0)
                {
                    result.Columns = TypeColumns(statement, rows);
                    result.Rows = rows;
                    result.Count = rows.Count;
                    result.HasCount = true;
                    result.Command = 0xC1;
                }
                else if (verb == "INSERT" || verb == "UPDATE" || verb == "DELETE" || verb == "REPLACE" || verb == "WITH")
                {
                    result.Count = raw.sqlite3_changes(handle);
                    result.HasCount = true;
                    // A WITH or REPLACE statement is reported as INSERT here, where SQL Server
                    // reports the command actually run.
                    result.Command = verb == "UPDATE" ? 0xC5 : verb == "DELETE" ? 0xC4 : 0xC3;
                }
                return result;
            }
        }

        private void Bind(sqlite3_stmt statement, Dictionary<string, object> parameters)
        {
            int count = raw.sqlite3_bind_parameter_count(statement);
            for (int i = 1; i <= count; i++)
            {
                string name = raw.sqlite3_bind_parameter_name(statement, i).utf8_to_string();
                if (name == null || !parameters.TryGetValue(name, out object value))
                {
                    throw new StatementError(137, "Must declare the scalar variable \"" + name + "\".");
                }
                if (value == null) raw.sqlite3_bind_null(statement, i);
                else if (value is long) raw.sqlite3_bind_int64(statement, i, (long)value);
                else if (value is double) raw.sqlite3_bind_double(statement, i, (double)value);
                else if (value is byte[]) raw.sqlite3_bind_blob(statement, i, (byte[])value);
                else raw.sqlite3_bind_text(statement, i, (string)value);
            }
        }

        private static object ColumnValue(sqlite3_stmt statement, int i)
        {
            switch (raw.sqlite3_column_type(statement, i))
            {
                case raw.SQLITE_INTEGER: return raw.sqlite3_column_int64(statement, i);
                case raw.SQLITE_FLOAT: return raw.sqlite3_column_double(statement, i);
                case raw.SQLITE_TEXT: return raw.sqlite3_column_text(statement, i).utf8_to_string();
                case raw.SQLITE_BLOB: return raw.sqlite3_column_blob(statement, i).ToArray();
                default: return null;
            }
        }

        private StatementError Failure(int rc)
        {
            int extended = raw.sqlite3_extended_errcode(handle);
            string message = raw.sqlite3_errmsg(handle).utf8_to_string();
            switch (extended)
            {
                case 1555: // SQLITE_CONSTRAINT_PRIMARYKEY
                case 2067: // SQLITE_CONSTRAINT_UNIQUE
                    // Unique and primary key violations both give 2627 here; SQL Server gives 2601
                    // for a duplicate in a unique index.
                    return new StatementError(2627, "Violation of PRIMARY KEY or UNIQUE KEY constraint. Cannot insert duplicate key. (" + message + ")");
                case 1299: // SQLITE_CONSTRAINT_NOTNULL
                    return new StatementError(515, "Cannot insert the value NULL into a column that does not allow nulls. (" + message + ")");
                case 787:  // SQLITE_CONSTRAINT_FOREIGNKEY
                case 275:  // SQLITE_CONSTRAINT_CHECK
                    return new StatementError(547, "The statement conflicted with a constraint. (" + message + ")");
                default:
                    return new StatementError(50000, message ?? ("SQLite error " + rc));
            }
        }

        // ---- Column types ----

        private static List<ResultColumn> TypeColumns(sqlite3_stmt statement, List<object[]> rows)
        {
            List<ResultColumn> columns = new List<ResultColumn>();
            for (int i = 0; i < raw.sqlite3_column_count(statement); i++)
            {
                ResultColumn column = Declared(raw.sqlite3_column_decltype(statement, i).utf8_to_string());
                if (column == null || !ConvertAll(column, rows, i))
                {
                    column = Inferred(rows, i);
                    ConvertAll(column, rows, i);
                }
                column.Name = raw.sqlite3_column_name(statement, i).utf8_to_string() ?? "";
                columns.Add(column);
            }
            return columns;
        }

        /// <summary>The SQL Server type of a declared column type such as "decimal REAL(18, 4)" (its first word); null when it is not one.</summary>
        private static ResultColumn Declared(string declared)
        {
            if (string.IsNullOrWhiteSpace(declared)) return null;
            string name = declared.Split('(')[0].Trim().Split(' ')[0].Trim('[', ']').ToLowerInvariant();
            ResultColumn column = new ResultColumn();
            switch (name)
            {
                case "uniqueidentifier": column.Kind = ColumnKind.Guid; break;
                case "nvarchar": case "nchar": case "varchar": case "char": case "text": case "ntext": case "sysname":
                    column.Kind = ColumnKind.Text; break;
                case "int": column.Kind = ColumnKind.Int; break;
                case "bigint": column.Kind = ColumnKind.BigInt; break;
                case "smallint": column.Kind = ColumnKind.SmallInt; break;
                case "tinyint": column.Kind = ColumnKind.TinyInt; break;
                case "bit": column.Kind = ColumnKind.Bit; break;
                // A real column comes back as an 8-byte float, where SQL Server's real is a 4-byte
                // float.
                case "float": case "real": column.Kind = ColumnKind.Float; break;
                case "money": case "smallmoney": column.Kind = ColumnKind.Money; break;
                case "datetime": case "datetime2": case "date": case "smalldatetime": column.Kind = ColumnKind.DateTime; break;
                case "varbinary": case "binary": case "image": column.Kind = ColumnKind.Binary; break;
                case "decimal": case "numeric":
                    column.Kind = ColumnKind.Decimal;
                    // A decimal or numeric declared without a size gets precision 38 and scale 10
                    // here; SQL Server's default is decimal(18, 0).
                    column.Precision = 38;
                    column.Scale = 10;
                    string[] size = declared.Contains('(') ? declared.Split('(')[1].TrimEnd(')', ' ').Split(',') : new string[0];
                    if (size.Length >= 1 && byte.TryParse(size[0].Trim(), out byte precision) && precision >= 1 && precision <= 38)
                    {
                        column.Precision = precision;
                        column.Scale = 0;
                        if (size.Length >= 2 && byte.TryParse(size[1].Trim(), out byte scale) && scale <= precision) column.Scale = scale;
                    }
                    break;
                default: return null;
            }
            return column;
        }

        /// <summary>The type of an expression column, from its values: integers, reals, text or blobs.</summary>
        private static ResultColumn Inferred(List<object[]> rows, int i)
        {
            bool integer = false, real = false, text = false, blob = false;
            foreach (object[] row in rows)
            {
                object value = row[i];
                if (value is long) integer = true;
                else if (value is double) real = true;
                else if (value is string) text = true;
                else if (value is byte[]) blob = true;
            }
            // A column typed from its values, or with no rows at all (which gives Text), is typed
            // at run time here, so the same expression can come back as different types; SQL
            // Server types it from the query.
            ResultColumn column = new ResultColumn { Kind = ColumnKind.Text };
            if (text || (blob && (integer || real))) column.Kind = ColumnKind.Text;
            else if (blob) column.Kind = ColumnKind.Binary;
            else if (real) column.Kind = ColumnKind.Float;
            else if (integer) column.Kind = ColumnKind.BigInt;
            return column;
        }

        /// <summary>Converts column i of every row to the column's type; false (rows untouched) when a value does not fit.</summary>
        private static bool ConvertAll(ResultColumn column, List<object[]> rows, int i)
        {
            object[] converted = new object[rows.Count];
            for (int r = 0; r < rows.Count; r++)
            {
                if (!TryConvert(column, rows[r][i], out converted[r])) return false;
            }
            for (int r = 0; r < rows.Count; r++)
            {
                rows[r][i] = converted[r];
                if (converted[r] is string && ((string)converted[r]).Length > 4000) column.Long = true;
                if (converted[r] is byte[] && ((byte[])converted[r]).Length > 8000) column.Long = true;
            }
            return true;
        }

        private static bool TryConvert(ResultColumn column, object value, out object result)
        {
            result = null;
            if (value == null) return true;
            CultureInfo invariant = CultureInfo.InvariantCulture;
            string text = value as string;
            switch (column.Kind)
            {
                case ColumnKind.TinyInt:
                case ColumnKind.SmallInt:
                case ColumnKind.Int:
                case ColumnKind.BigInt:
                    long whole;
                    if (value is long) whole = (long)value;
                    else if (value is double && Math.Floor((double)value) == (double)value && Math.Abs((double)value) < 9e18) whole = (long)(double)value;
                    else if (text == null || !long.TryParse(text.Trim(), NumberStyles.Integer, invariant, out whole)) return false;
                    long min = column.Kind == ColumnKind.TinyInt ? 0 : column.Kind == ColumnKind.SmallInt ? short.MinValue : column.Kind == ColumnKind.Int ? int.MinValue : long.MinValue;
                    long max = column.Kind == ColumnKind.TinyInt ? 255 : column.Kind == ColumnKind.SmallInt ? short.MaxValue : column.Kind == ColumnKind.Int ? int.MaxValue : long.MaxValue;
                    result = whole;
                    return whole >= min && whole <= max;
                case ColumnKind.Bit:
                    if (value is long || value is double) { result = Convert.ToDouble(value) != 0 ? 1L : 0L; return true; }
                    if (text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase)) { result = 1L; return true; }
                    if (text == "0" || string.Equals(text, "false", StringComparison.OrdinalIgnoreCase)) { result = 0L; return true; }
                    return false;
                case ColumnKind.Float:
                    if (value is long || value is double) { result = Convert.ToDouble(value); return true; }
                    if (text != null && double.TryParse(text.Trim(), NumberStyles.Float, invariant, out double real)) { result = real; return true; }
                    return false;
                case ColumnKind.Decimal:
                case ColumnKind.Money:
                    decimal number;
                    try
                    {
                        if (value is long || value is double) number = Convert.ToDecimal(value, invariant);
                        else if (text == null || !decimal.TryParse(text.Trim(), NumberStyles.Float, invariant, out number)) return false;
                    }
                    catch (OverflowException)
                    {
                        return false;
                    }
                    result = number;
                    // Money is limited here to below 922337203685477 in absolute value, a little
                    // short of SQL Server's money range, whose ends carry four decimal places.
                    if (column.Kind == ColumnKind.Money) return Math.Abs(number) < 922337203685477m;
                    return TdsWriter.Mantissa(number, column.Scale) < System.Numerics.BigInteger.Pow(10, column.Precision);
                case ColumnKind.Guid:
                    if (value is byte[] && ((byte[])value).Length == 16) { result = new Guid((byte[])value); return true; }
                    if (text != null && Guid.TryParse(text, out Guid guid)) { result = guid; return true; }
                    return false;
                case ColumnKind.DateTime:
                    if (text == null || !DateTime.TryParse(text, invariant, DateTimeStyles.None, out DateTime date)) return false;
                    result = date;
                    // The 1753 lower bound is applied to date, datetime2 and smalldatetime as
                    // well, which in SQL Server have other ranges (date and datetime2 start at
                    // year 1).
                    return date >= new DateTime(1753, 1, 1);
                case ColumnKind.Binary:
                    if (value is byte[]) { result = value; return true; }
                    if (text != null) { result = System.Text.Encoding.UTF8.GetBytes(text); return true; }
                    return false;
                default:
                    if (value is double) result = ((double)value).ToString("R", invariant);
                    else if (value is byte[]) result = Convert.ToBase64String((byte[])value);
                    else result = Convert.ToString(value, invariant);
                    return true;
            }
        }
    }
}
