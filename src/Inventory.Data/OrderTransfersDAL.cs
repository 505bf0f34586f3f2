/*
 * Stores and reads the transfer lists in OrderTransfers, which carry only a Guid key and a
 * Description. Each method runs one SqlHelper statement.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Lists of issue orders carried over by transfer (OrderTransfers); the orders are in OrderTransfersDetail.</summary>
    public static class OrderTransfersDAL
    {
        public static Guid Insert(OrderTransfersModel OrderTransfers, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // An empty key marks a new list: a Guid is made and written back into the caller's
            // object before the insert.
            if (OrderTransfers.GOrderTransfersID == Guid.Empty)
                OrderTransfers.GOrderTransfersID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [OrderTransfers] (GOrderTransfersID, Description) VALUES (@GOrderTransfersID, @Description)", OrderTransfers, SqlCon, SqlTran, DatabaseName);
            return OrderTransfers.GOrderTransfersID;
        }

        public static void Update(OrderTransfersModel OrderTransfers, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only the description changes; the key picks the row.
            SqlHelper.Execute("UPDATE [OrderTransfers] SET Description = @Description WHERE GOrderTransfersID = @GOrderTransfersID", OrderTransfers, SqlCon, SqlTran, DatabaseName);
        }

        public static OrderTransfersModel Select(Guid GOrderTransfersID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<OrderTransfersModel>("SELECT * FROM [OrderTransfers] WHERE GOrderTransfersID = @GOrderTransfersID", new { GOrderTransfersID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<OrderTransfersModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // There is no ORDER BY, so lists come back in whatever order the server gives, and
            // without their orders from OrderTransfersDetail.
            return SqlHelper.SelectList<OrderTransfersModel>("SELECT * FROM [OrderTransfers]", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
