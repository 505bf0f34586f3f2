/*
 * Links receipts to a Transfers list in TransfersDetail, one row per receipt, through SqlHelper.
 * Rows are only inserted or deleted. Deleting by list clears all of that list's receipts; deleting
 * by receipt takes the receipt off whatever list holds it.
 */
using System;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The receipts of a Transfers list (TransfersDetail).</summary>
    public static class TransfersDetailDAL
    {
        public static Guid Insert(TransfersDetailModel TransfersDetail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (TransfersDetail.GTransfersDetailID == Guid.Empty)
                TransfersDetail.GTransfersDetailID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [TransfersDetail] (GTransfersDetailID, GTransfersID, GReceiptStockID) VALUES (@GTransfersDetailID, @GTransfersID, @GReceiptStockID)",
                TransfersDetail, SqlCon, SqlTran, DatabaseName);
            return TransfersDetail.GTransfersDetailID;
        }

        /// <summary>Deletes the detail rows of the Transfers list.</summary>
        public static void Delete(Guid GTransfersID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The parameter is the list's key, not a detail row's key, so every receipt of that
            // list is removed at once.
            SqlHelper.Execute("DELETE FROM [TransfersDetail] WHERE GTransfersID = @GTransfersID", new { GTransfersID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGReceiptStockID(Guid GReceiptStockID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [TransfersDetail] WHERE GReceiptStockID = @GReceiptStockID", new { GReceiptStockID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
