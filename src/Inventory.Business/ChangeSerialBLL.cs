/*
 * Saves, reads and removes a ChangeSerial header together with its detail rows from LstSerials,
 * calling KalaSerialDAL.ChangeKala around each write. Insert, Update and Delete each open their
 * own connection and transaction and run every DAL call on that pair. They then either commit all
 * steps together, or roll all of them back and rethrow. Update rebuilds a record by deleting it
 * and inserting it again under the same ID, rather than changing rows in place. Select and
 * SelectAll pass null for connection and transaction and read directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inventory.Entity;
using Inventory.Data;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Inventory.Business
{
    [System.ComponentModel.DataObject]
    public class ChangeSerialBLL
    {
        /// <summary>
        /// Inserts an item in the database and returns the insert Item primary key.
        /// </summary>
        public Guid Insert(ChangeSerialModel ChangeSerial, string DatabaseName = "")
        {
            // No initial value is needed: every path that reaches the return assigns rowGuid
            // inside the try, and the catch always rethrows.
            Guid rowGuid;

            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            // The transaction begins before the try, so a failure in GetConnection or
            // BeginTransaction leaves nothing to roll back and propagates directly.
            SqlTransaction transaction = connection.BeginTransaction();
            try
            {
                // The key returned for the header is copied onto each detail so the details refer
                // to it. An empty LstSerials inserts only the header; a null one throws inside the
                // try and is rolled back.
                rowGuid = ChangeSerialDAL.Insert(ChangeSerial, connection, transaction, DatabaseName);

                foreach (ChangeSerialDetailModel Item in ChangeSerial.LstSerials)
                {
                    Item.GChangeSerialID = rowGuid;
                    ChangeSerialDetailDAL.Insert(Item, connection, transaction, DatabaseName);
                }
                // ChangeKala runs with false only after every detail row exists, inside the same
                // transaction, so it is called with the new rows already in place.
                KalaSerialDAL.ChangeKala(rowGuid, false, connection, transaction, DatabaseName);

                transaction.Commit();
                // After the commit the variable is set to null, so CloseConnection is handed no
                // transaction.
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
            }
            catch
            {
                // Rollback undoes the header, the details and the ChangeKala work together; throw;
                // then rethrows the original exception with its stack trace.
                transaction.Rollback();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
                throw;
            }
            return rowGuid;
        }

        public ChangeSerialModel Select(ChangeSerialModel ChangeSerial, string DatabaseName = "")
        {
            return ChangeSerialDAL.Select(ChangeSerial.GChangeSerialID, null, null, DatabaseName);
        }

        public List<ChangeSerialModel> SelectAll(Guid GuCdoe, string FromDate, string ToDate, string DatabaseName = "")
        {
            return ChangeSerialDAL.SelectAll(FromDate, ToDate, null, null, DatabaseName);
        }

        public void Update(ChangeSerialModel SIB, string DatabaseName = "")
        {
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction transaction = connection.BeginTransaction();
            try
            {
                // ChangeKala with true runs first, while the old detail rows still exist; moving
                // it after the deletes would call it once they are gone.
                KalaSerialDAL.ChangeKala(SIB.GChangeSerialID, true, connection, transaction, DatabaseName);
                ChangeSerialDetailDAL.DeleteByGChangeSerialID(SIB.GChangeSerialID, connection, transaction, DatabaseName);
                // Details are removed before the header, children first.
                ChangeSerialDAL.Delete(SIB.GChangeSerialID, connection, transaction, DatabaseName);

                // The details below are keyed with SIB.GChangeSerialID, the ID the model already
                // carries, not with a value returned by this insert.
                ChangeSerialDAL.Insert(SIB, connection, transaction, DatabaseName);
                foreach (ChangeSerialDetailModel Item in SIB.LstSerials)
                {
                    Item.GChangeSerialID = SIB.GChangeSerialID;
                    ChangeSerialDetailDAL.Insert(Item, connection, transaction, DatabaseName);
                }
                KalaSerialDAL.ChangeKala(SIB.GChangeSerialID, false, connection, transaction, DatabaseName);

                transaction.Commit();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
            }
            catch
            {
                transaction.Rollback();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
                throw;
            }
        }

        public void Delete(ChangeSerialModel ChangeSerial, string DatabaseName = "")
        {
            SqlConnection connection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction transaction = connection.BeginTransaction();
            try
            {
                // Teardown follows the same order as Update: ChangeKala with true, then the
                // details, then the header. Any failure undoes all three together.
                KalaSerialDAL.ChangeKala(ChangeSerial.GChangeSerialID, true, connection, transaction, DatabaseName);
                ChangeSerialDetailDAL.DeleteByGChangeSerialID(ChangeSerial.GChangeSerialID, connection, transaction, DatabaseName);
                ChangeSerialDAL.Delete(ChangeSerial.GChangeSerialID, connection, transaction, DatabaseName);
                transaction.Commit();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
            }
            catch
            {
                transaction.Rollback();
                transaction = null;
                DorsanexConnectionManager.CloseConnection(connection, transaction);
                throw;
            }
        }
    }
}
