/*
 * Stores the links between an OrderTransfers list and its issue orders in OrderTransfersDetail.
 * Insert writes one link row, giving it a new GUID when its id is empty. Delete removes every link
 * of one list, so a list's links can be rewritten by a Delete followed by one Insert per order.
 */
using System;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The issue orders of an OrderTransfers list (OrderTransfersDetail).</summary>
    public static class OrderTransfersDetailDAL
    {
        public static Guid Insert(OrderTransfersDetailModel OrderTransfersDetail, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // The id is written back into the caller's model, so the model and the returned value
            // agree; an id that is already set is kept.
            if (OrderTransfersDetail.GOrderTransfersDetailID == Guid.Empty)
                OrderTransfersDetail.GOrderTransfersDetailID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [OrderTransfersDetail] (GOrderTransfersDetailID, GOrderTransfersID, GOrderStockID) VALUES (@GOrderTransfersDetailID, @GOrderTransfersID, @GOrderStockID)",
                OrderTransfersDetail, SqlCon, SqlTran, DatabaseName);
            return OrderTransfersDetail.GOrderTransfersDetailID;
        }

        /// <summary>Deletes the detail rows of the OrderTransfers list.</summary>
        public static void Delete(Guid GOrderTransfersID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // This matches on the list id rather than the detail id, so every order of the list is
            // unlinked at once.
            SqlHelper.Execute("DELETE FROM [OrderTransfersDetail] WHERE GOrderTransfersID = @GOrderTransfersID", new { GOrderTransfersID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
