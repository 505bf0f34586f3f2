/*
 * Reads and writes the goods lines of transfers in the TransferItems table through SqlHelper. Each
 * method takes an optional open connection and transaction, so a caller can run several of them as
 * one unit. Insert fills in a new key when the model has none and returns it. SelectAllByStatement
 * joins each line to its transfer header to work out the source store's stock of that good. The
 * Top query selects 1 from the first matching row, so an empty result means no transfer line names
 * the good.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The goods of a transfer (TransferItems).</summary>
    public static class TransferItemsDAL
    {
        private const string Columns = "GTransferItemID, GCompanyID, GTransferID, GKalaID, Quantityv1, QuantityDesc, GKalaSecUnitID, SecUnitQuantity, UnitPrice, SefareshNo, RadyabiNo,"
            + " QualityCode, TransferItemsDesc, GRequestKalaDetailID, GSaleRequestID, CenterProjectId1, CenterProjectId2, MasrafUnitId";

        public static Guid Insert(TransferItemsModel TransferItem, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            if (TransferItem.GTransferItemID == Guid.Empty)
                TransferItem.GTransferItemID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [TransferItems] (" + Columns + ") VALUES (@" + Columns.Replace(", ", ", @") + ")", TransferItem, SqlCon, SqlTran, DatabaseName);
            return TransferItem.GTransferItemID;
        }

        public static List<TransferItemsModel> SelectByGTransferID(Guid GTransferID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<TransferItemsModel>("SELECT * FROM [TransferItems] WHERE GTransferID = @GTransferID", new { GTransferID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The items with KalaMojodi, the stock of each good in the source store up to TransferDate, leaving out the transfer itself.</summary>
        public static List<TransferItemsModel> SelectAllByStatement(Guid GTransferID, string TransferDate, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // KalaMojodi sums Varede minus Sadere in SanadKala, matching the transfer's source
            // store, the good, the transfer's financial year and dates up to TransferDate. Rows
            // whose GOperID is this transfer are skipped, so the transfer's own movement is not
            // counted against it. ISNULL turns "no rows" into 0. For example, rows of 10 in and 3
            // out give 7.
            return SqlHelper.SelectList<TransferItemsModel>("SELECT i.*, (SELECT ISNULL(SUM(s.Varede - s.Sadere), 0) FROM [SanadKala] s WHERE s.GInvID = t.GFromInvID AND s.GKalaID = i.GKalaID"
                + " AND s.FinancialYear = t.FinancialYear AND s.OperDate <= @TransferDate AND s.GOperID <> i.GTransferID) AS KalaMojodi"
                + " FROM [TransferItems] i JOIN [Transfer] t ON t.GTransferID = i.GTransferID WHERE i.GTransferID = @GTransferID", new { GTransferID, TransferDate }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGTransferID(Guid GTransferID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [TransferItems] WHERE GTransferID = @GTransferID", new { GTransferID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [TransferItems] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
