using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// The tables of a system transfer (SystemTransferItem), and the rows of those tables: read for a date range of their date column,
    /// deleted for it, and written from the lines of a transfer file.
    /// </summary>
    public static class SystemTransferItemDAL
    {
        /// <summary>
        /// Only Insert uses this list; Update names its columns itself, so a new column must be
        /// added in both places.
        /// </summary>
        private const string Columns = "GSystemTransferItemID, GSystemTransferID, TransferTablePriority, TransferTableName, PKFieldName, ParentTransferTableName, TableFileName, TableType, TableDateName, TableDateType";

        public static Guid Insert(Guid GSystemTransferItemID, Guid GSystemTransferID, int TransferTablePriority, string TransferTableName, string PKFieldName, string ParentTransferTableName,
            string TableFileName, int TableType, string TableDateName, int TableDateType, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (GSystemTransferItemID == Guid.Empty)
                GSystemTransferItemID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [SystemTransferItem] (" + Columns + ") VALUES (@" + Columns.Replace(", ", ", @") + ")",
                new { GSystemTransferItemID, GSystemTransferID, TransferTablePriority, TransferTableName, PKFieldName, ParentTransferTableName, TableFileName, TableType, TableDateName, TableDateType },
                SqlCon, SqlTran, DatabaseName);
            return GSystemTransferItemID;
        }

        public static void Update(Guid GSystemTransferItemID, Guid GSystemTransferID, int TransferTablePriority, string TransferTableName, string PKFieldName, string ParentTransferTableName,
            string TableFileName, int TableType, string TableDateName, int TableDateType, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [SystemTransferItem] SET GSystemTransferID = @GSystemTransferID, TransferTablePriority = @TransferTablePriority, TransferTableName = @TransferTableName,"
                + " PKFieldName = @PKFieldName, ParentTransferTableName = @ParentTransferTableName, TableFileName = @TableFileName, TableType = @TableType, TableDateName = @TableDateName,"
                + " TableDateType = @TableDateType WHERE GSystemTransferItemID = @GSystemTransferItemID",
                new { GSystemTransferItemID, GSystemTransferID, TransferTablePriority, TransferTableName, PKFieldName, ParentTransferTableName, TableFileName, TableType, TableDateName, TableDateType },
                SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GSystemTransferItemID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [SystemTransferItem] WHERE GSystemTransferItemID = @GSystemTransferItemID", new { GSystemTransferItemID }, SqlCon, SqlTran, DatabaseName);
        }

        public static SystemTransferItemModel Select(Guid GSystemTransferItemID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<SystemTransferItemModel>("SELECT * FROM [SystemTransferItem] WHERE GSystemTransferItemID = @GSystemTransferItemID", new { GSystemTransferItemID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<SystemTransferItemModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<SystemTransferItemModel>("SELECT * FROM [SystemTransferItem] ORDER BY GSystemTransferID, TransferTablePriority", null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The tables of the transfer in the order they are written: by priority.</summary>
        public static List<SystemTransferItemModel> SelectByGSystemTransferID(Guid GSystemTransferID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SelectByGSystemTransferID(GSystemTransferID, "", SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The tables of the transfer in the order their old rows are deleted: by priority, last first.</summary>
        public static List<SystemTransferItemModel> SelectByGSystemTransferID2(Guid GSystemTransferID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SelectByGSystemTransferID(GSystemTransferID, " DESC", SqlCon, SqlTran, DatabaseName);
        }

        private static List<SystemTransferItemModel> SelectByGSystemTransferID(Guid GSystemTransferID, string Direction, SqlConnection SqlCon, SqlTransaction SqlTran, string DatabaseName)
        {
            // Direction is pasted into the SQL as is. The two callers pass only "" or " DESC".
            return SqlHelper.SelectList<SystemTransferItemModel>("SELECT * FROM [SystemTransferItem] WHERE GSystemTransferID = @GSystemTransferID ORDER BY TransferTablePriority" + Direction,
                new { GSystemTransferID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGSystemTransferIDTop(Guid GSystemTransferID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [SystemTransferItem] WHERE GSystemTransferID = @GSystemTransferID", new { GSystemTransferID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The rows of the item's table whose date column falls from CreateFromDate to CreateToDate.</summary>
        public static DataSet GetTableInfo(SystemTransferItemModel Item, string CreateFromDate, string CreateToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only the table and column names come from Item, quoted by Name. The dates go in as
            // parameters.
            return SqlHelper.SelectDataSet("SELECT * FROM " + InDateRange(Item), new { CreateFromDate, CreateToDate }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>Deletes the rows of the item's table whose date column falls from CreateFromDate to CreateToDate.</summary>
        public static void DeleteOldData(SystemTransferItemModel Item, string CreateFromDate, string CreateToDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM " + InDateRange(Item), new { CreateFromDate, CreateToDate }, SqlCon, SqlTran, DatabaseName);
        }

        private static string InDateRange(SystemTransferItemModel Item)
        {
            // Both bounds are inclusive. The comparison follows the date column's own type, so for
            // a text column the dates must have the same format as the stored values.
            return Name(Item.TransferTableName) + " WHERE " + Name(Item.TableDateName) + " >= @CreateFromDate AND " + Name(Item.TableDateName) + " <= @CreateToDate";
        }

        /// <summary>A table or column name as T-SQL quotes it (QUOTENAME): in brackets, a closing bracket doubled, so that no name is read as SQL.</summary>
        private static string Name(string Value)
        {
            // Example: a]b becomes [a]]b]. A null name throws.
            return "[" + Value.Replace("]", "]]") + "]";
        }

        /// <summary>Writes one line of a transfer file into the item's table, its values under the column names of the file's header; the row with the same key is replaced.</summary>
        public static void InsertOfflineData(SystemTransferItemModel Item, string[] FieldNames, string[] FieldValues, string PKValue, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Empty values become null. FieldValues[i] stands for @pi, and PKValue stands for @pN
            // with N = FieldValues.Length: with three fields, the values are @p0 to @p2 and the
            // key is @p3. FieldNames must therefore be as long as FieldValues and in the same
            // order.
            object[] Values = FieldValues.Select(v => v == "" ? null : (object)v).Concat(new object[] { PKValue }).ToArray();
            // Delete and insert run in one batch, so a row with the same key is replaced and a new
            // key is simply inserted. An empty PKValue is not turned into null.
            SqlHelper.ExecuteValues("DELETE FROM " + Name(Item.TransferTableName) + " WHERE " + Name(Item.PKFieldName) + " = @p" + FieldValues.Length
                + "; INSERT INTO " + Name(Item.TransferTableName) + " (" + string.Join(", ", FieldNames.Select(Name)) + ") VALUES (" + string.Join(", ", FieldNames.Select((f, i) => "@p" + i)) + ")",
                Values, SqlCon, SqlTran, DatabaseName);
        }
    }
}
