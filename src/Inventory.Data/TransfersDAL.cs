/*
 * Keeps Transfers lists through SqlHelper with an optional shared connection and transaction; each
 * list is a header with a description, and its receipt rows live in TransfersDetail. Insert
 * assigns a key when the model has none and returns it for use by the detail rows. Update changes
 * only the description.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Lists of receipts carried over by transfer (Transfers); the receipts are in TransfersDetail.</summary>
    public static class TransfersDAL
    {
        public static Guid Insert(TransfersModel Transfers, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A caller-set key is kept; an empty one is replaced so that the detail rows have a
            // key to refer to.
            if (Transfers.GTransfersID == Guid.Empty)
                Transfers.GTransfersID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [Transfers] (GTransfersID, Description) VALUES (@GTransfersID, @Description)", Transfers, SqlCon, SqlTran, DatabaseName);
            return Transfers.GTransfersID;
        }

        public static void Update(TransfersModel Transfers, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [Transfers] SET Description = @Description WHERE GTransfersID = @GTransfersID", Transfers, SqlCon, SqlTran, DatabaseName);
        }

        public static TransfersModel Select(Guid GTransfersID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<TransfersModel>("SELECT * FROM [Transfers] WHERE GTransfersID = @GTransfersID", new { GTransfersID }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<TransfersModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // There is no filter and no ORDER BY, so every list comes back in whatever order the
            // server produces.
            return SqlHelper.SelectList<TransfersModel>("SELECT * FROM [Transfers]", null, SqlCon, SqlTran, DatabaseName);
        }
    }
}
