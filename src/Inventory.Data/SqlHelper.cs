/*
 * Every public method funnels into Run, which supplies the connection, builds the SqlCommand,
 * binds parameters and hands the command to a delegate that executes, reads or fills. Reading
 * happens entirely inside that delegate because a connection Run fetched itself is closed as soon
 * as the delegate returns. AddParameters binds by scanning the SQL text and Map fills one new T
 * per row, both matching member names while ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Inventory.Data
{
    /// <summary>
    /// Runs one parameterised command on the caller's connection and transaction, or on a connection of its own,
    /// and maps the rows onto models by column name. The @names of the SQL are taken from the members of Parameters.
    /// </summary>
    public static class SqlHelper
    {
        public static int Execute(string Sql, object Parameters, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            return Run(Sql, Parameters, SqlCon, SqlTran, DatabaseName, Cmd => Cmd.ExecuteNonQuery());
        }

        public static object Scalar(string Sql, object Parameters, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            return Run(Sql, Parameters, SqlCon, SqlTran, DatabaseName, Cmd =>
            {
                object Value = Cmd.ExecuteScalar();
                // ExecuteScalar gives null for no row and DBNull for a NULL first column; both
                // come back as null, so a TOP 1 1 check yields 1 or null.
                return Value == DBNull.Value ? null : Value;
            });
        }

        public static List<T> SelectList<T>(string Sql, object Parameters, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName) where T : new()
        {
            return Run(Sql, Parameters, SqlCon, SqlTran, DatabaseName, Cmd =>
            {
                List<T> Result = new List<T>();
                // All rows are read into the list here, because the reader is useless once Run
                // closes a connection of its own.
                using (SqlDataReader Reader = Cmd.ExecuteReader())
                    while (Reader.Read())
                        Result.Add(Map<T>(Reader));
                return Result;
            });
        }

        public static T SelectOne<T>(string Sql, object Parameters, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName) where T : new()
        {
            List<T> Result = SelectList<T>(Sql, Parameters, SqlCon, SqlTran, DatabaseName);
            // No row gives default(T), which is null for class models; rows after the first are
            // read but ignored.
            return Result.Count > 0 ? Result[0] : default(T);
        }

        public static DataSet SelectDataSet(string Sql, object Parameters, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            return Run(Sql, Parameters, SqlCon, SqlTran, DatabaseName, Cmd =>
            {
                DataSet Result = new DataSet();
                using (SqlDataAdapter Adapter = new SqlDataAdapter(Cmd))
                    Adapter.Fill(Result);
                return Result;
            });
        }

        private static TResult Run<TResult>(string Sql, object Parameters, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName, Func<SqlCommand, TResult> Work)
        {
            // A null SqlCon means the helper owns the connection: it is fetched by DatabaseName
            // here and released in finally even when the command throws, while a caller's
            // connection is left open.
            bool OwnConnection = SqlCon == null;
            if (OwnConnection)
                SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            try
            {
                using (SqlCommand Cmd = new SqlCommand(Sql, SqlCon, SqlTran))
                {
                    AddParameters(Cmd, Sql, Parameters);
                    return Work(Cmd);
                }
            }
            finally
            {
                if (OwnConnection)
                    DorsanexConnectionManager.CloseConnection(SqlCon, null);
            }
        }

        private static void AddParameters(SqlCommand Cmd, string Sql, object Parameters)
        {
            if (Parameters == null)
                return;
            // Case-insensitive, so a name written twice in the SQL, such as one used in an INSERT
            // and again in its WHERE NOT EXISTS, is bound only once.
            HashSet<string> Added = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match Name in Regex.Matches(Sql, @"@(\w+)"))
            {
                string Key = Name.Groups[1].Value;
                PropertyInfo Property = Parameters.GetType().GetProperty(Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                // Names with no matching public property are not bound, so an @ word that is not a
                // parameter is ignored here.
                if (Property == null || !Added.Add(Key))
                    continue;
                object Value = Property.GetValue(Parameters);
                if (Value is Enum)
                    Value = Convert.ToInt32(Value);
                // Enums go over as their Int32 value and null as DBNull, so the column receives
                // SQL NULL; the name keeps its casing from the SQL.
                Cmd.Parameters.AddWithValue("@" + Key, Value ?? DBNull.Value);
            }
        }

        private static T Map<T>(SqlDataReader Reader) where T : new()
        {
            T Item = new T();
            for (int i = 0; i < Reader.FieldCount; i++)
            {
                PropertyInfo Property = typeof(T).GetProperty(Reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                // Columns with no writable property of that name, or holding NULL, are skipped, so
                // the property keeps the value new T() gave it.
                if (Property == null || !Property.CanWrite || Reader.IsDBNull(i))
                    continue;
                Type Target = Nullable.GetUnderlyingType(Property.PropertyType) ?? Property.PropertyType;
                object Value = Reader.GetValue(i);
                // A Nullable<X> property is filled as X; Guids arriving as strings are parsed,
                // enums are built from the integer, and other mismatches go through
                // Convert.ChangeType, e.g. a tinyint read as byte into an int property.
                if (Target == typeof(Guid))
                    Value = Value is Guid ? Value : new Guid(Value.ToString());
                else if (Target.IsEnum)
                    Value = Enum.ToObject(Target, Convert.ToInt32(Value));
                else if (Target != Value.GetType())
                    Value = Convert.ChangeType(Value, Target);
                Property.SetValue(Item, Value);
            }
            return Item;
        }

        /// <summary>Runs a command whose parameters are @p0, @p1, … standing for the values in that order (a null value as NULL).</summary>
        public static int ExecuteValues(string Sql, object[] Values, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            // Parameters are null so AddParameters binds nothing, leaving only the positional
            // names added below.
            return Run(Sql, null, SqlCon, SqlTran, DatabaseName, Cmd =>
            {
                for (int i = 0; i < Values.Length; i++)
                    Cmd.Parameters.AddWithValue("@p" + i, Values[i] ?? DBNull.Value);
                return Cmd.ExecuteNonQuery();
            });
        }
    }
}
