/*
 * Saves a TransfersModel header with its LstTransfersDetail in one transaction for each insert or
 * update, committing both or rolling back and rethrowing. Reads go straight to TransfersDAL.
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
    public class TransfersBLL
    {
        /// <summary>
        /// The header goes in first so its returned id can be written into each detail's
        /// GTransfersID before that detail is inserted. Any failure rolls back the header too.
        /// </summary>
        public Guid Insert(TransfersModel Transfers, string DatabaseName = "")
        {
            Guid id = new Guid();
            SqlConnection SqlCon;
            SqlTransaction SqlTran;
            SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTran = SqlCon.BeginTransaction();
            try
            {
                id = TransfersDAL.Insert(Transfers, SqlCon, SqlTran, DatabaseName);

                foreach (TransfersDetailModel TransfersDetail in Transfers.LstTransfersDetail)
                {
                    TransfersDetail.GTransfersID = id;
                    TransfersDetailDAL.Insert(TransfersDetail, SqlCon, SqlTran, DatabaseName);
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
        /// Returns only what TransfersDAL.Select gives; unlike TransferRequestBLL.Select, the
        /// detail list is not loaded here. A null argument throws.
        /// </summary>
        public TransfersModel Select(TransfersModel Transfers, string DatabaseName = "")
        {
            return TransfersDAL.Select(Transfers.GTransfersID, null, null, DatabaseName);
        }

        public List<TransfersModel> SelectAll(string DatabaseName = "")
        {
            return TransfersDAL.SelectAll(null, null, DatabaseName);
        }

        /// <summary>
        /// Details are replaced. After the header update, the old details are deleted by
        /// GTransfersID, and then every detail in the list is inserted again with the header's id.
        /// An empty list leaves no details.
        /// </summary>
        public void Update(TransfersModel Transfers, string DatabaseName = "")
        {
            SqlConnection SqlCon;
            SqlTransaction SqlTran;
            SqlCon = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTran = SqlCon.BeginTransaction();

            try
            {
                TransfersDAL.Update(Transfers, SqlCon, SqlTran, DatabaseName);

                TransfersDetailDAL.Delete(Transfers.GTransfersID, SqlCon, SqlTran, DatabaseName);

                foreach (TransfersDetailModel TransfersDetail in Transfers.LstTransfersDetail)
                {
                    TransfersDetail.GTransfersID = Transfers.GTransfersID;
                    TransfersDetailDAL.Insert(TransfersDetail, SqlCon, SqlTran, DatabaseName);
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
    }
}
