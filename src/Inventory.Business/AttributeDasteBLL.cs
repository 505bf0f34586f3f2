/*
 * Manages an AttributeDaste header and its LstAttributeDasteDetail rows as one unit. Insert,
 * Update and Delete each run inside a single connection and transaction. They write the header
 * through AttributeDasteDAL and the details through AttributeDasteDetailDAL, then commit, or roll
 * back and rethrow on any error. The connection is closed on both paths. Select and SelectAll read
 * only the header table.
 */
namespace Inventory.Business
{
    using Inventory.Data;
    using Inventory.Entity;
    using System.Collections.Generic;
    using System;
    using System.Data;
    using System.Data.SqlClient;

    [System.ComponentModel.DataObject]
    public class AttributeDasteBLL
    { 
        #region -Z-  Properties
        #endregion -Z-  Properties

        #region  -C-  Functions
        public Guid Insert(AttributeDasteModel AttributeDaste, string DatabaseName = "")  
        { 
            // new Guid() is Guid.Empty. It is replaced by the DAL result before the method can
            // return.
            Guid Guid = new Guid();

            SqlConnection _sqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction _sqlTransaction = _sqlConnection.BeginTransaction();
            try
            {
                Guid = AttributeDasteDAL.Insert(AttributeDaste, _sqlConnection, _sqlTransaction, DatabaseName);
                foreach (AttributeDasteDetailModel item in AttributeDaste.LstAttributeDasteDetail)
                {
                    // Each detail receives the header's new ID before its insert, so the header
                    // has to be written first.
                    item.GAttributeDasteID = Guid;
                    AttributeDasteDetailDAL.Insert(item, _sqlConnection, _sqlTransaction, DatabaseName);
                }
                _sqlTransaction.Commit();
                _sqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(_sqlConnection, _sqlTransaction);
            }
            catch
            {
                _sqlTransaction.Rollback();
                _sqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(_sqlConnection, _sqlTransaction);
                throw;
            }

            return Guid;
        }
        
        public AttributeDasteModel Select(AttributeDasteModel AttributeDaste, string DatabaseName = "")  
        {
            // A null argument returns null without a database call.
            if (AttributeDaste != null)
                return AttributeDasteDAL.Select(AttributeDaste.GAttributeDasteID, null, null, DatabaseName);
            else
                return null;
        }
        
        public List<AttributeDasteModel> SelectAll(string DatabaseName = "")  
        { 
            return AttributeDasteDAL.SelectAll(null, null, DatabaseName) ;  
        }

        /// <summary>
        /// Always passes an empty database name, unlike the other methods, which take the name as
        /// an argument.
        /// </summary>
        public DataSet SelectAllByDataSet()
        {
            return AttributeDasteDAL.SelectAllByDataSet(null, null, "");
        }

        public void Update(AttributeDasteModel AttributeDaste, string DatabaseName = "")  
        {

            SqlConnection _sqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction _sqlTransaction = _sqlConnection.BeginTransaction();
            try
            {
                AttributeDasteDAL.Update(AttributeDaste, _sqlConnection, _sqlTransaction, DatabaseName);
                // Replaces the details wholesale: all detail rows of the header are deleted and
                // every item in the list is inserted again. The stored set therefore matches the
                // list, and an empty list leaves no details. Unlike AttributeBLL.Update, items are
                // not split into inserts and updates.
                AttributeDasteDetailDAL.DeleteByGAttributeDasteID(AttributeDaste.GAttributeDasteID, _sqlConnection, _sqlTransaction, DatabaseName);
                foreach (AttributeDasteDetailModel item in AttributeDaste.LstAttributeDasteDetail)
                {
                    item.GAttributeDasteID = AttributeDaste.GAttributeDasteID;
                    AttributeDasteDetailDAL.Insert(item, _sqlConnection, _sqlTransaction, DatabaseName);
                }
                _sqlTransaction.Commit();
                _sqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(_sqlConnection, _sqlTransaction);
            }
            catch
            {
                _sqlTransaction.Rollback();
                _sqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(_sqlConnection, _sqlTransaction);
                throw;
            }
        }
        
        /// <summary>
        /// Has no CanDelete step. The header and its details are removed unconditionally, details
        /// first, in one transaction.
        /// </summary>
        public void Delete(AttributeDasteModel AttributeDaste, string DatabaseName = "") 
        {

            SqlConnection _sqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction _sqlTransaction = _sqlConnection.BeginTransaction();
            try
            {
                AttributeDasteDetailDAL.DeleteByGAttributeDasteID(AttributeDaste.GAttributeDasteID, _sqlConnection, _sqlTransaction, DatabaseName);
                AttributeDasteDAL.Delete(AttributeDaste.GAttributeDasteID, _sqlConnection, _sqlTransaction, DatabaseName);
                _sqlTransaction.Commit();
                _sqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(_sqlConnection, _sqlTransaction);
            }
            catch
            {
                // The rollback undoes whatever part of the delete already ran, and then the
                // exception is rethrown.
                _sqlTransaction.Rollback();
                _sqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(_sqlConnection, _sqlTransaction);
                throw;
            }
        } 
        #endregion -C-  Functions

    }
}
