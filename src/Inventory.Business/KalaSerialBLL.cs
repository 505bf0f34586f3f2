/*
 * Manages item serial records as two linked sets of rows, written by KalaSerialDAL and SerialDAL.
 * Insert and Update give each serial a fresh Guid and write both sets inside one SQL transaction.
 * Update first removes every serial of the given operation, so the list replaces what was stored.
 * Both delete methods remove the SerialDAL rows before the KalaSerialDAL rows in one transaction.
 * Each write path commits, then releases the connection with a null transaction. On failure it
 * rolls back, releases the connection and rethrows. SelectSerialWithoutMojodi turns the serials
 * the data layer reports into a warning table.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Collections.Generic;
using Inventory.Entity;
using Inventory.Data;
using DORSANEX.CommonLibrary;

namespace Inventory.Business
{
    [DataObject(true)]
    public class KalaSerialBLL
    {
        #region Constructors
        public KalaSerialBLL()
        {  }
        #endregion

        #region Methods
        /// <summary>
        /// The opened connection and transaction are shared by both DAL calls, so either both sets
        /// of rows are written or neither is.
        /// </summary>
        public void Insert(List<KalaSerialModel> LstKalaSerial, byte OperKind, Guid GOperID, string DatabaseName = "")
        {
            SqlConnection cnn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction Tran = cnn.BeginTransaction();
            try
            {
                // New IDs are assigned to the caller's own objects before any write. The caller
                // therefore sees the generated GKalaSerialID values, even if the transaction later
                // rolls back.
                foreach (KalaSerialModel KalaSerial in LstKalaSerial)                
                    KalaSerial.GKalaSerialID = Guid.NewGuid();

                // KalaSerial rows are written first, then the Serial rows derived from the same
                // list and IDs.
                KalaSerialDAL.Insert(LstKalaSerial, OperKind, GOperID, cnn, Tran, DatabaseName);
                SerialDAL.InsertByKalaSerial(LstKalaSerial, OperKind, GOperID, cnn, Tran, DatabaseName);
                Tran.Commit();
                // The transaction is set to null after commit, so CloseConnection gets only the
                // connection to release.
                Tran = null;
                DorsanexConnectionManager.CloseConnection(cnn, Tran);
            }
            catch
            {
                // The rollback undoes every DAL call made on this transaction, and the exception
                // is then rethrown to the caller.
                Tran.Rollback();
                Tran = null;
                DorsanexConnectionManager.CloseConnection(cnn, Tran);
                throw;
            }
        }
        
        /// <summary>
        /// Delete-then-insert within one transaction. An empty list removes all serials of this
        /// operation and adds none.
        /// </summary>
        public void Update(List<KalaSerialModel> LstKalaSerial, byte OperKind, Guid GOperID, string DatabaseName = "")
        {
            SqlConnection cnn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction Tran = cnn.BeginTransaction();
            try
            {
                // Deletes in the reverse order of the insert: Serial rows first, then KalaSerial
                // rows.
                SerialDAL.DeleteByOperation(GOperID, OperKind, cnn, Tran, DatabaseName);
                KalaSerialDAL.DeleteByOperation(GOperID, OperKind, cnn, Tran, DatabaseName);
                
                foreach (KalaSerialModel KalaSerial in LstKalaSerial)                
                    KalaSerial.GKalaSerialID = Guid.NewGuid();

                KalaSerialDAL.Insert(LstKalaSerial, OperKind, GOperID, cnn, Tran, DatabaseName);
                SerialDAL.InsertByKalaSerial(LstKalaSerial, OperKind, GOperID, cnn, Tran, DatabaseName);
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
        
        public KalaSerialModel Select(KalaSerialModel KalaSerial, string DatabaseName = "")
        {
            return KalaSerialDAL.Select(KalaSerial.GKalaSerialID, null, null, DatabaseName);
        }

        public List<KalaSerialModel> SelectAll(string DatabaseName = "")
        {
            return KalaSerialDAL.SelectAll(null, null, DatabaseName);
        }

        /// <summary>
        /// Deletion is allowed only when SerialDAL finds no row for this GKalaSerialID.
        /// </summary>
        private bool CanDelete(Guid GKalaSerialID, string DatabaseName = "")
        {
            return SerialDAL.SelectByGKalaSerialIDTop(GKalaSerialID, null, null, DatabaseName) == null;
        }

        /// <summary>
        /// Always returns true, so DeleteByGKalaID always goes on to delete.
        /// </summary>
        private bool CanDeleteByGKalaID(Guid GKalaID, string DatabaseName = "")
        {
            return true;
        }

        public bool Delete(Guid GKalaSerialID, string DatabaseName = "")
        {
            // Returns false without opening a connection when a linked Serial row exists.
            if (CanDelete(GKalaSerialID, DatabaseName))
            {
                bool deleted = true;
                SqlConnection cnn = DorsanexConnectionManager.GetConnection(DatabaseName);
                SqlTransaction Tran = cnn.BeginTransaction();
                try
                {
                    // Serial rows go before the KalaSerial row, under the same transaction.
                    SerialDAL.DeleteByGKalaSerialID(GKalaSerialID, cnn, Tran, DatabaseName);
                    KalaSerialDAL.Delete(GKalaSerialID, cnn, Tran, DatabaseName);
                    Tran.Commit();
                    Tran = null;
                    DorsanexConnectionManager.CloseConnection(cnn, Tran);
                }
                catch
                {
                    deleted = false;
                    Tran.Rollback();
                    Tran = null;
                    DorsanexConnectionManager.CloseConnection(cnn, Tran);
                    throw;
                }

                return deleted;
            }
            else
                return false;
        }

        /// <summary>
        /// Removes every serial row for one item, both Serial and KalaSerial, in one transaction.
        /// Failures are rolled back and rethrown.
        /// </summary>
        public bool DeleteByGKalaID(Guid GKalaID, string DatabaseName = "")
        {
            if (CanDeleteByGKalaID(GKalaID, DatabaseName))
            {
                bool deleted = true;
                SqlConnection cnn = DorsanexConnectionManager.GetConnection(DatabaseName);
                SqlTransaction Tran = cnn.BeginTransaction();
                try
                {
                    SerialDAL.DeleteByGKalaID(GKalaID, cnn, Tran, DatabaseName);
                    KalaSerialDAL.DeleteByGKalaID(GKalaID, cnn, Tran, DatabaseName);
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

                return deleted;
            }
            else
                return false;
        }

        /// <summary>
        /// When the data layer reports no serials, the result is an empty list with no header.
        /// </summary>
        public List<ErrorEntity> SelectSerialWithoutMojodi(List<KalaSerialModel> LstSerial, string DatabaseName = "")
        {
            List<KalaSerialModel> LstKalaSerial = KalaSerialDAL.SelectZeroSerials(LstSerial, null, null, DatabaseName);
            List<ErrorEntity> LstError = new List<ErrorEntity>();

            if (LstKalaSerial.Count > 0)
            {
                // The first entry is a header row of column titles, so two reported serials give
                // three entries.
                ErrorEntity Ent = new ErrorEntity();
                Ent.ECode = "کد کالا";
                Ent.ECode1 = "سریال کالا";
                Ent.EName = "نام کالا";
                Ent.EDesc = "شرح اخطار";
                LstError.Add(Ent);

                // Each reported serial adds one entry with the item number, serial number, name
                // and a fixed warning text.
                foreach (KalaSerialModel KalaSerial in LstKalaSerial)
                {
                    ErrorEntity Ent1 = new ErrorEntity();
                    Ent1.ECode = KalaSerial.KalaNo;
                    Ent1.ECode1 = KalaSerial.SerialNo;
                    Ent1.EName = KalaSerial.KalaName;
                    Ent1.EDesc = "سریال استفاده شده است.";
                    LstError.Add(Ent1);
                }
            }
            return LstError;
        }
        #endregion
    }
}
