/*
 * Keeps the other costs of a stock bill in BillStockOtherCost, each with a price, a cost type and
 * several account keys (GMoinId, GTafzilId, GTafzil5Id, GTafzil6Id). The column names are written
 * once in Columns, and Insert and Update build their SQL from it, so both statements list the same
 * columns in the same order. Insert makes the GUID key and returns it; Update, Select and Delete
 * use that key.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class BillStockOtherCostDAL
    {
        /// <summary>
        /// Names must be separated by exactly comma-space, since Insert replaces on that string and
        /// Update splits on it. Each name must also be a property of the anonymous parameter
        /// objects.
        /// </summary>
        private const string Columns = "Description, Price, BillStockOtherCostTypeCode, GCompanyID, GBillStockOtherCostTypeCode, GBillStockId, GMoinId, GTafzilId, GTafzil5Id, GTafzil6Id";

        public static Guid Insert(string Description, decimal Price, int BillStockOtherCostTypeCode, Guid GCompanyID, Guid GBillStockOtherCostTypeCode, Guid GBillStockId, Guid GMoinId, Guid GTafzilId, Guid GTafzil5Id, Guid GTafzil6Id,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            Guid GBillStockOtherCostId = Guid.NewGuid();
            // Replace turns "Description, Price, …" into "Description, @Price, …", and the leading
            // @ completes the first name, giving "@Description, @Price, …" to match the column
            // list.
            SqlHelper.Execute("INSERT INTO [BillStockOtherCost] (GBillStockOtherCostId, " + Columns + ") VALUES (@GBillStockOtherCostId, @" + Columns.Replace(", ", ", @") + ")",
                new { Description, Price, BillStockOtherCostTypeCode, GBillStockOtherCostId, GCompanyID, GBillStockOtherCostTypeCode, GBillStockId, GMoinId, GTafzilId, GTafzil5Id, GTafzil6Id }, SqlCon, SqlTran, DatabaseName);
            return GBillStockOtherCostId;
        }

        public static void Update(string Description, decimal Price, int BillStockOtherCostTypeCode, Guid GBillStockOtherCostId, Guid GCompanyID, Guid GBillStockOtherCostTypeCode, Guid GBillStockId, Guid GMoinId, Guid GTafzilId, Guid GTafzil5Id, Guid GTafzil6Id,
            SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Each name becomes "Name = @Name", for example "Price = @Price", joined by commas;
            // the key is not in Columns, so only the WHERE uses it.
            SqlHelper.Execute("UPDATE [BillStockOtherCost] SET " + string.Join(", ", Columns.Split(", ").Select(c => c + " = @" + c)) + " WHERE GBillStockOtherCostId = @GBillStockOtherCostId",
                new { Description, Price, BillStockOtherCostTypeCode, GBillStockOtherCostId, GCompanyID, GBillStockOtherCostTypeCode, GBillStockId, GMoinId, GTafzilId, GTafzil5Id, GTafzil6Id }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GBillStockOtherCostId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [BillStockOtherCost] WHERE GBillStockOtherCostId = @GBillStockOtherCostId", new { GBillStockOtherCostId }, SqlCon, SqlTran, DatabaseName);
        }

        public static BillStockOtherCostModel Select(Guid GBillStockOtherCostId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<BillStockOtherCostModel>("SELECT * FROM [BillStockOtherCost] WHERE GBillStockOtherCostId = @GBillStockOtherCostId", new { GBillStockOtherCostId }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<BillStockOtherCostModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<BillStockOtherCostModel>("SELECT * FROM [BillStockOtherCost]", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
