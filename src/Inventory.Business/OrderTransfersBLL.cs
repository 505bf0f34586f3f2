/*
 * Saves and reads order transfers, each a master row with a list of detail rows. Insert and Update
 * write the master and its details on one connection and transaction. Any failure rolls back the
 * whole set and rethrows. Select and SelectAll read through OrderTransfersDAL with null connection
 * and transaction arguments.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Collections.Generic;
using DORSANEX.CommonLibrary;
using Inventory.Data;
using Inventory.Entity;

namespace Inventory.Business
{
    [DataObject(true)]
    public class OrderTransfersBLL
    {
        public OrderTransfersBLL()
        {

        }

        /// <summary>
        /// Returns the ID that OrderTransfersDAL.Insert produces for the master row. If an
        /// exception occurs, it is rethrown, so no ID is returned.
        /// </summary>
        public Guid Insert(OrderTransfersModel OrderTransfers, string DatabaseName = "")
        {
            Guid ID;
            ID = default(Guid);
            SqlConnection cnn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction Tran = cnn.BeginTransaction();
            try
            {
                // The master must be inserted first, because its new ID is needed for every detail
                // row.
                ID = OrderTransfersDAL.Insert(OrderTransfers, cnn, Tran, DatabaseName);
                foreach (OrderTransfersDetailModel OrderTransfersDetail in OrderTransfers.LstOrderTransfersDetail)
                {
                    // Each detail is stamped with the new master ID on the caller's object before
                    // it is inserted.
                    OrderTransfersDetail.GOrderTransfersID = ID;
                    OrderTransfersDetailDAL.Insert(OrderTransfersDetail, cnn, Tran, DatabaseName);
                }
                // The commit covers the master and all details together. If any detail insert
                // fails, the catch rolls back the master as well.
                Tran.Commit();
                Tran = null;
                DorsanexConnectionManager.CloseConnection(cnn, Tran);
            }
            catch
            {
                // Rollback, connection release and rethrow, in that order. The transaction is set
                // to null before the release, as on the success path.
                Tran.Rollback();
                Tran = null;
                DorsanexConnectionManager.CloseConnection(cnn, Tran);
                throw;

            }
            return ID;
        }
        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Method for Selecting data.
        /// </summary>
        /// <param name="OrderTransfers">OrderTransfersModel entity class.</param>
        /// <returns>Returning a OrderTransfersModel entity class.</returns>
        /// ------------------------------------------------------------------------------------
        public OrderTransfersModel Select(OrderTransfersModel OrderTransfers, string DatabaseName = "")
        {
            return OrderTransfersDAL.Select(OrderTransfers.GOrderTransfersID , null, null, DatabaseName);
        }


        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Method for Selecting All data.
        /// </summary>
        /// <returns>Returning a list of OrderTransfersModel entity classes.</returns>
        /// ------------------------------------------------------------------------------------
        public List<OrderTransfersModel> SelectAll(string DatabaseName = "")
        {
            return OrderTransfersDAL.SelectAll(null, null, DatabaseName);
        }

        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Method for Updating a data.
        /// </summary>
        /// <param name="OrderTransfers">OrderTransfersModel entity class.</param>
        /// ------------------------------------------------------------------------------------
        public void Update(OrderTransfersModel OrderTransfers, string DatabaseName = "")
        {
            // The master update, the deletion of the details and their reinsertion share one
            // transaction, so a failure leaves the stored rows unchanged.
            SqlConnection cnn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction Tran = cnn.BeginTransaction();
            try
                {
                    OrderTransfersDAL.Update(OrderTransfers,cnn,Tran, DatabaseName);
                    // Every existing detail of this transfer is removed. The list on the model
                    // then becomes the full new set, and an empty list leaves no details.
                    OrderTransfersDetailDAL.Delete(OrderTransfers.GOrderTransfersID , cnn, Tran, DatabaseName);
                    foreach (OrderTransfersDetailModel OrderTransfersDetail in OrderTransfers.LstOrderTransfersDetail)
                    {
                        // Details are re-linked to the master's existing ID, whatever
                        // GOrderTransfersID they carried before.
                        OrderTransfersDetail.GOrderTransfersID = OrderTransfers.GOrderTransfersID;
                        OrderTransfersDetailDAL.Insert(OrderTransfersDetail, cnn, Tran, DatabaseName);
                    }
                    Tran.Commit();
                    Tran = null;
                    DorsanexConnectionManager.CloseConnection(cnn, Tran);
                }
                catch
                {
                    Tran.Rollback();
                    Tran = null;
                    DorsanexConnectionManager.CloseConnection(cnn, Tran);
                    throw;

                }
        }

    }
}
