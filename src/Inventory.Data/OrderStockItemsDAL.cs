/*
 * Stores and reads the lines of issue orders in OrderStockItems, each tied to its order by
 * GOrderStockID. It also checks that all of a month's lines are priced before the month's voucher
 * is made.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The lines of issue orders (OrderStockItems).</summary>
    public static class OrderStockItemsDAL
    {
        public static Guid Insert(OrderStockItemsModel Item, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // An empty key gets a new Guid, written back into the caller's item.
            if (Item.GOrderStockItemsID == Guid.Empty)
                Item.GOrderStockItemsID = Guid.NewGuid();
            // Every listed column is read from a same-named property on the item, so the model
            // must carry all of them.
            SqlHelper.Execute("INSERT INTO [OrderStockItems] (GOrderStockItemsID, GOrderStockID, GKalaID, GInvId, GroupID, Quantityv1, UnitPrice, TotalPrice, VATPrice, DiscountPrice,"
                + " GAccID, GSubDetailID, GSubDetailID5, GSubDetailID6, GSaleRequestMasterId, GKalaSecUnitID, SecUnitQuantity, SefareshNo, RadyabiNo, IsAward, KalaDescript)"
                + " VALUES (@GOrderStockItemsID, @GOrderStockID, @GKalaID, @GInvId, @GroupID, @Quantityv1, @UnitPrice, @TotalPrice, @VATPrice, @DiscountPrice,"
                + " @GAccID, @GSubDetailID, @GSubDetailID5, @GSubDetailID6, @GSaleRequestMasterId, @GKalaSecUnitID, @SecUnitQuantity, @SefareshNo, @RadyabiNo, @IsAward, @KalaDescript)",
                Item, SqlCon, SqlTran, DatabaseName);
            return Item.GOrderStockItemsID;
        }

        public static List<OrderStockItemsModel> SelectByGOrderStockID(Guid GOrderStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // There is no ORDER BY, so lines come in whatever order the server gives.
            return SqlHelper.SelectList<OrderStockItemsModel>("SELECT * FROM [OrderStockItems] WHERE GOrderStockID = @GOrderStockID", new { GOrderStockID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GOrderStockItemsID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [OrderStockItems] WHERE GOrderStockItemsID = @GOrderStockItemsID", new { GOrderStockItemsID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Removes every line of the order; the order row itself is removed by
        /// OrderStockDAL.Delete.
        /// </summary>
        public static void DeleteByGOrderStockID(Guid GOrderStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [OrderStockItems] WHERE GOrderStockID = @GOrderStockID", new { GOrderStockID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Gives 1 when any line uses the goods and null when none does.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [OrderStockItems] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>True when every goods line (GroupID not 0) of the orders of the month has its price, so that the month's voucher can be made.</summary>
        public static bool CanSaveSanad(int FinancialYear, int Month, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Looks for one unpriced goods line (UnitPrice 0 or NULL, GroupID not 0) among the
            // month's orders, e.g. 'Y/07/%' for month 7. Finding none yields null and so true, so
            // a month with no orders passes too.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [OrderStockItems] i JOIN [OrderStock] o ON o.GOrderStockID = i.GOrderStockID"
                + " WHERE o.FinancialYear = @FinancialYear AND o.OrderStockDate LIKE @MonthDates AND i.GroupID <> 0 AND ISNULL(i.UnitPrice, 0) = 0",
                new { FinancialYear, MonthDates = FinancialYear + "/" + Month.ToString("00") + "/%" }, SqlCon, SqlTran, DatabaseName) == null;
        }
    }
}
