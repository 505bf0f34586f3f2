/*
 * Stores the other costs of a stock receipt in OtherCostStock. Insert writes one cost, with a new
 * GUID when its id is empty. DeleteByGRecieptStockId removes all of a receipt's costs, and
 * SelectByGRecieptStockId_OtherCostTypeCode reads the costs of one receipt with one type code.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class OtherCostStockDAL
    {
        public static Guid Insert(OtherCostStockModel OtherCostStock, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The id is written back to the model, so it matches the value returned.
            if (OtherCostStock.GOtherCostStockId == Guid.Empty)
                OtherCostStock.GOtherCostStockId = Guid.NewGuid();
            // ReceiptStockDAL.SaveSanad credits costs that have SupplierPayment set to
            // GCreditAccID and the other costs to GOtherCostAccID.
            SqlHelper.Execute("INSERT INTO [OtherCostStock] (GOtherCostStockId, GCompanyID, GRecieptStockId, OtherCostTypeCode, SupplierPayment, Price)"
                + " VALUES (@GOtherCostStockId, @GCompanyID, @GRecieptStockId, @OtherCostTypeCode, @SupplierPayment, @Price)", OtherCostStock, SqlCon, SqlTran, DatabaseName);
            return OtherCostStock.GOtherCostStockId;
        }

        public static void DeleteByGRecieptStockId(Guid GRecieptStockId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [OtherCostStock] WHERE GRecieptStockId = @GRecieptStockId", new { GRecieptStockId }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<OtherCostStockModel> SelectByGRecieptStockId_OtherCostTypeCode(Guid GRecieptStockId, byte OtherCostTypeCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<OtherCostStockModel>("SELECT * FROM [OtherCostStock] WHERE GRecieptStockId = @GRecieptStockId AND OtherCostTypeCode = @OtherCostTypeCode",
                new { GRecieptStockId, OtherCostTypeCode }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
