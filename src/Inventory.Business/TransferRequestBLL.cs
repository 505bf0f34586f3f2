/*
 * Manages a transfer request header together with its TransferRequestItemsModel list. Insert,
 * Update and Delete open one connection and transaction, write the header and items with it, and
 * then commit, or roll back and rethrow, as a unit. Select builds the model from two separate
 * reads. The two internal checks report whether an inventory is used as a source or a destination,
 * true only when the DAL scalar reads as 1. UpdateForOK writes only the header.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using Inventory.Entity;
using Inventory.Data;

namespace Inventory.Business
{
    [DataObject]
    public class TransferRequestBLL
    {

        /// <summary>
        /// The header is inserted first because its returned id is stamped into each item's
        /// GTransferRequestID before that item is written. A null LstTransferRequestItem throws in
        /// the loop, which rolls back the header as well.
        /// </summary>
        public Guid Insert(TransferRequestModel TransferRequest, string DatabaseName = "")
        {
            Guid id = new Guid();
            SqlConnection SqlCon;
            SqlTransaction SqlTran;
            SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTran = SqlCon.BeginTransaction();
            try
            {
                id = TransferRequestDAL.Insert(TransferRequest, SqlCon, SqlTran, DatabaseName);

                foreach (TransferRequestItemsModel TransferRequestItem in TransferRequest.LstTransferRequestItem)
                {
                    TransferRequestItem.GTransferRequestID = id;
                    TransferRequestItemsDAL.Insert(TransferRequestItem, SqlCon, SqlTran, DatabaseName);
                }

                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);

            }
            catch
            {
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
            return id;
        }

        /// <summary>
        /// A null argument returns a new empty TransferRequestModel, not null. Otherwise the header
        /// and its items are read in two calls without a transaction.
        /// </summary>
        public TransferRequestModel Select(TransferRequestModel transferrequestModel, string DatabaseName = "")
        {
            TransferRequestModel Transfer = new TransferRequestModel();
            if (transferrequestModel != null)
            {
                Transfer = TransferRequestDAL.Select(transferrequestModel.GTransferRequestID, null, null, DatabaseName);

                Transfer.LstTransferRequestItem = TransferRequestItemsDAL.SelectByGTransferRequestID(transferrequestModel.GTransferRequestID, null, null, DatabaseName);

            }
            return Transfer;
        }

        public List<TransferRequestModel> SelectAll(int FinancialYear, Guid GuCode, string DatabaseName = "")
        {
            return TransferRequestDAL.SelectAll(FinancialYear, GuCode, null, null, DatabaseName);
        }

        /// <summary>
        /// Items are replaced rather than merged. After the header update, all existing items for
        /// the id are deleted, and then every item in the list is inserted with the header's id. An
        /// empty list leaves the request with no items.
        /// </summary>
        public void Update(TransferRequestModel TransferRequest, string DatabaseName = "")
        {
            SqlConnection SqlCon;
            SqlTransaction SqlTran;
            SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTran = SqlCon.BeginTransaction();

            try
            {
                TransferRequestDAL.Update(TransferRequest, SqlCon, SqlTran, DatabaseName);

                TransferRequestItemsDAL.DeleteByGTransferRequestID(TransferRequest.GTransferRequestID, SqlCon, SqlTran, DatabaseName);

                foreach (TransferRequestItemsModel TransferRequestItem in TransferRequest.LstTransferRequestItem)
                {
                    // Overwrites any id the item carried, so each inserted item belongs to this
                    // request.
                    TransferRequestItem.GTransferRequestID = TransferRequest.GTransferRequestID;
                    TransferRequestItemsDAL.Insert(TransferRequestItem, SqlCon, SqlTran, DatabaseName);
                }

                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);

            }
            catch
            {
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
        }

        /// <summary>
        /// Items are deleted before the header, in the same transaction, so a failure in either
        /// step rolls back both.
        /// </summary>
        public void Delete(TransferRequestModel transferrequestModel, string DatabaseName = "")
        {
            SqlConnection SqlCon;
            SqlTransaction SqlTran;
            SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTran = SqlCon.BeginTransaction();
            try
            {
                TransferRequestItemsDAL.DeleteByGTransferRequestID(transferrequestModel.GTransferRequestID, SqlCon, SqlTran, DatabaseName);
                TransferRequestDAL.Delete(transferrequestModel.GTransferRequestID, SqlCon, SqlTran, DatabaseName);

                SqlTran.Commit();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);

            }
            catch
            {
                SqlTran.Rollback();
                SqlTran = null;
                DorsanexConnectionManager.CloseConnection(SqlCon, SqlTran);
                throw;
            }
        }

        /// <summary>
        /// True only when the scalar parses to 1. Together with SelectByGToInvIDTop it covers both
        /// directions of a transfer.
        /// </summary>
        internal bool SelectByGFromInvIDTop(InvModel tblinvModel, string DatabaseName = "")
        {
            object obj = TransferRequestDAL.SelectByGFromInvIDTop(tblinvModel.GInvID, null, null, DatabaseName);
            if (obj != null)
                if (Int32.Parse(obj.ToString()) == 1)
                    return true;
                else
                    return false;
            return false;
        }

        internal bool SelectByGToInvIDTop(InvModel tblinvModel, string DatabaseName = "")
        {
            object obj = TransferRequestDAL.SelectByGToInvIDTop(tblinvModel.GInvID, null, null, DatabaseName);
            if (obj != null)
                if (Int32.Parse(obj.ToString()) == 1)
                    return true;
                else
                    return false;
            return false;
        }

        /// <summary>
        /// Calls the same TransferRequestDAL.Update as Update does, but without a transaction and
        /// without touching the item list.
        /// </summary>
        public void UpdateForOK(TransferRequestModel TransferRequest, string DatabaseName = "")
        {
            TransferRequestDAL.Update(TransferRequest, null, null, DatabaseName);
        }
    }
}
