/*
 * Stores the item lines of a stock receipt in ReceiptStockItem. Insert writes one line, with a new
 * GUID when its id is empty. DeleteByGReceiptStockID and SelectByGReceiptStockID delete or read
 * all lines of one receipt, and SelectByGKalaIDTop tells whether any line uses a given good.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class ReceiptStockItemDAL
    {
        public static Guid Insert(ReceiptStockItemModel ReceiptStockItem, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (ReceiptStockItem.GReceiptStockItemID == Guid.Empty)
                ReceiptStockItem.GReceiptStockItemID = Guid.NewGuid();
            // In ReceiptStockDAL.SaveSanad, each line's goods value is round(UnitPrice ×
            // Quantityv1) + OtherCost + RowCostPrice − DiscountPrice. For example, 3 × 10.4 = 31.2
            // rounds to 31, and adding 5 of cost and taking off 2 of discount gives 34.
            SqlHelper.Execute("INSERT INTO [ReceiptStockItem] (GReceiptStockItemID, GReceiptStockID, GInvId, GKalaID, GKalaSecUnitID, GFOPayKalaID, GroupID, InvKalaTypeID, Quantityv1, SecUnitQuantity,"
                + " UnitPrice, DiscountPrice, OtherCost, RowCostPrice, IsAward, RadyabiNo, SefareshNo, Descript)"
                + " VALUES (@GReceiptStockItemID, @GReceiptStockID, @GInvId, @GKalaID, @GKalaSecUnitID, @GFOPayKalaID, @GroupID, @InvKalaTypeID, @Quantityv1, @SecUnitQuantity,"
                + " @UnitPrice, @DiscountPrice, @OtherCost, @RowCostPrice, @IsAward, @RadyabiNo, @SefareshNo, @Descript)", ReceiptStockItem, SqlCon, SqlTran, DatabaseName);
            return ReceiptStockItem.GReceiptStockItemID;
        }

        public static void DeleteByGReceiptStockID(Guid GReceiptStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [ReceiptStockItem] WHERE GReceiptStockID = @GReceiptStockID", new { GReceiptStockID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<ReceiptStockItemModel> SelectByGReceiptStockID(Guid GReceiptStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<ReceiptStockItemModel>("SELECT * FROM [ReceiptStockItem] WHERE GReceiptStockID = @GReceiptStockID", new { GReceiptStockID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The query yields 1 as soon as one line uses the good; it does not count the lines.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [ReceiptStockItem] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
