/*
 * Stores transfer request headers in TransferRequest and answers whether a store is used by any
 * request, through SqlHelper with an optional shared connection and transaction. Insert writes
 * FinancialYear and GCreatedBy, and Update leaves them out, so a request's year and creator stay
 * as first stored. ReleaseFromTransfer writes only the status. The two Top queries read different
 * tables: a source store sits on each item row in TransferRequestItems, while the destination
 * store sits on the header.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>Transfer requests (TransferRequest); their goods, each with its source store, are in TransferRequestItems.</summary>
    public static class TransferRequestDAL
    {
        public static Guid Insert(TransferRequestModel TransferRequest, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A key the caller has already set is kept as is; only an empty key is replaced, and
            // the returned key is the one written.
            if (TransferRequest.GTransferRequestID == Guid.Empty)
                TransferRequest.GTransferRequestID = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [TransferRequest] (GTransferRequestID, GCompanyID, TransferRequestNo, FinancialYear, GToInvID, Description, FinalStatusCode, GCreatedBy, GSaleRequestID, CenterProjectId1, CenterProjectId2, MasrafUnitId)"
                + " VALUES (@GTransferRequestID, @GCompanyID, @TransferRequestNo, @FinancialYear, @GToInvID, @Description, @FinalStatusCode, @GCreatedBy, @GSaleRequestID, @CenterProjectId1, @CenterProjectId2, @MasrafUnitId)",
                TransferRequest, SqlCon, SqlTran, DatabaseName);
            return TransferRequest.GTransferRequestID;
        }

        /// <summary>Writes the request's header, its approval (FinalStatusCode) with it.</summary>
        public static void Update(TransferRequestModel TransferRequest, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Every listed field is overwritten from the model, so the model must carry the
            // current values of all of them, not only the changed ones. GCompanyID, FinancialYear
            // and GCreatedBy are not touched.
            SqlHelper.Execute("UPDATE [TransferRequest] SET TransferRequestNo = @TransferRequestNo, GToInvID = @GToInvID, Description = @Description, FinalStatusCode = @FinalStatusCode,"
                + " GSaleRequestID = @GSaleRequestID, CenterProjectId1 = @CenterProjectId1, CenterProjectId2 = @CenterProjectId2, MasrafUnitId = @MasrafUnitId WHERE GTransferRequestID = @GTransferRequestID",
                TransferRequest, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GTransferRequestID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Deletes only the header row. The item rows in TransferRequestItems are left to
            // TransferRequestItemsDAL.DeleteByGTransferRequestID, and passing the same connection
            // and transaction to both keeps the two deletes in one unit.
            SqlHelper.Execute("DELETE FROM [TransferRequest] WHERE GTransferRequestID = @GTransferRequestID", new { GTransferRequestID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>When a transfer made from the request is deleted, the request returns to approved, to be transferred again.</summary>
        public static void ReleaseFromTransfer(Guid GTransferRequestID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Only the status column changes, so the rest of the header stays as it was when the
            // transfer was made. The enum is cast to byte, the same type FinalStatusModel.Code
            // holds.
            SqlHelper.Execute("UPDATE [TransferRequest] SET FinalStatusCode = @FinalStatusCode WHERE GTransferRequestID = @GTransferRequestID",
                new { GTransferRequestID, FinalStatusCode = (byte)FinalStatus.RecordApproval }, SqlCon, SqlTran, DatabaseName);
        }

        public static TransferRequestModel Select(Guid GTransferRequestID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<TransferRequestModel>("SELECT * FROM [TransferRequest] WHERE GTransferRequestID = @GTransferRequestID", new { GTransferRequestID }, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>The requests of the year made by the user GuCode.</summary>
        public static List<TransferRequestModel> SelectAll(int FinancialYear, Guid GuCode, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<TransferRequestModel>("SELECT * FROM [TransferRequest] WHERE FinancialYear = @FinancialYear AND GCreatedBy = @GuCode ORDER BY TransferRequestNo",
                new { FinancialYear, GuCode }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGFromInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Despite the method's name, this reads the items table, where each item names its own
            // source store in GInvId.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [TransferRequestItems] WHERE GInvId = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }

        public static object SelectByGToInvIDTop(Guid GInvID, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // This checks the header's destination store. The result only tells that some request
            // uses the store; it gives no count.
            return SqlHelper.Scalar("SELECT TOP 1 1 FROM [TransferRequest] WHERE GToInvID = @GInvID", new { GInvID }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
