/*
 * Stores and reads the item rows of a stock bill in table BillStockItem, keyed by their bill's
 * GBillStockID. Every method hands its optional connection, transaction and database name straight
 * to SqlHelper, so a caller can run several of these calls in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class BillStockItemDAL
    {
        public static Guid Insert(BillStockItemModel BillStockItem, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // An empty ID is replaced before the insert, so the ID returned is always the one
            // written.
            if (BillStockItem.GBillStockItemID == Guid.Empty)
                BillStockItem.GBillStockItemID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [BillStockItem] (GBillStockItemID, GBillStockID, Descript) VALUES (@GBillStockItemID, @GBillStockID, @Descript)", BillStockItem, SqlCon, SqlTran, DatabaseName);
            return BillStockItem.GBillStockItemID;
        }

        public static List<BillStockItemModel> SelectByGBillStockID(Guid GBillStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<BillStockItemModel>("SELECT * FROM [BillStockItem] WHERE GBillStockID = @GBillStockID", new { GBillStockID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGBillStockID(Guid GBillStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Removes all of the bill's items in one statement, not one item.
            SqlHelper.Execute("DELETE FROM [BillStockItem] WHERE GBillStockID = @GBillStockID", new { GBillStockID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
