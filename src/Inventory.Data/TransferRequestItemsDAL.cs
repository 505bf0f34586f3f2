/*
 * Writes and reads the goods of transfer requests in TransferRequestItems through SqlHelper, and
 * each call can join a caller's connection and transaction. Each item carries its own source store
 * (GInvId) and approved amount; the destination store is on the request header. Reading sorts the
 * items by source store so they can be split per store. The Top query tells whether any request
 * names a good.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>The goods of a transfer request (TransferRequestItems).</summary>
    public static class TransferRequestItemsDAL
    {
        public static Guid Insert(TransferRequestItemsModel TransferRequestItem, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A key set by the caller is kept; an empty one gets a new Guid, which is then
            // returned.
            if (TransferRequestItem.GTransferRequestItemID == Guid.Empty)
                TransferRequestItem.GTransferRequestItemID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [TransferRequestItems] (GTransferRequestItemID, GTransferRequestID, GCompanyID, GInvId, GKalaID, ApproveAmount, QuantityDesc, QualityCode, SefareshNo, RadyabiNo,"
                + " TransferItemsDesc, GSaleRequestID, CenterProjectId1, CenterProjectId2, MasrafUnitId) VALUES (@GTransferRequestItemID, @GTransferRequestID, @GCompanyID, @GInvId, @GKalaID, @ApproveAmount,"
                + " @QuantityDesc, @QualityCode, @SefareshNo, @RadyabiNo, @TransferItemsDesc, @GSaleRequestID, @CenterProjectId1, @CenterProjectId2, @MasrafUnitId)", TransferRequestItem, SqlCon, SqlTran, DatabaseName);
            return TransferRequestItem.GTransferRequestItemID;
        }

        /// <summary>The request's goods, those of one source store together (a transfer is made per source store).</summary>
        public static List<TransferRequestItemsModel> SelectByGTransferRequestID(Guid GTransferRequestID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // ORDER BY GInvId puts the items of one source store next to each other, so one pass
            // can close a group whenever the store changes. For example, items from stores A, B, A
            // come back as A, A, B.
            return SqlHelper.SelectList<TransferRequestItemsModel>("SELECT * FROM [TransferRequestItems] WHERE GTransferRequestID = @GTransferRequestID ORDER BY GInvId",
                new { GTransferRequestID }, SqlCon, SqlTran, DatabaseName);
        }

        public static void DeleteByGTransferRequestID(Guid GTransferRequestID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("DELETE FROM [TransferRequestItems] WHERE GTransferRequestID = @GTransferRequestID", new { GTransferRequestID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGKalaIDTop(Guid GKalaID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [TransferRequestItems] WHERE GKalaID = @GKalaID", new { GKalaID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
