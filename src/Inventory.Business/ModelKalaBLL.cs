/*
 * Forwards ModelKala records to ModelKalaDAL, with the database name passed on unchanged. Insert,
 * Update and Delete share one pattern. Each takes a connection from DorsanexConnectionManager,
 * begins a transaction, and calls ModelKalaDAL inside it. It then commits, or on error rolls back
 * and rethrows, and in both cases closes the connection with a null transaction. Select, SelectAll
 * and SelectAllByDataSet call ModelKalaDAL with null connection and transaction. Delete runs
 * CanDelete first; when KalaDAL reports a match on GModelKalaId it returns false and nothing is
 * opened or changed.
 */
using System;
using System.Collections.Generic;
using Inventory.Entity;
using Inventory.Data;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Business
{
    /// <summary>
    /// DataObject exposes the class to design-time data binding such as ObjectDataSource.
    /// </summary>
    [System.ComponentModel.DataObject]
    public class ModelKalaBLL
    {
        #region Constructor
        public ModelKalaBLL()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// This function handles insertion of ModelKala
        /// </summary>
        /// <returns>Id of the inserted ModelKala.</returns>
        public Guid Insert(ModelKalaModel ModelKala, string DatabaseName = "")
        {
            // Guid.Empty is the starting value; the caller sees an id only after the insert has
            // committed.
            Guid Id = new Guid();

            SqlConnection MySqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            // BeginTransaction throws unless the connection from GetConnection is already open.
            SqlTransaction MySqlTransaction = MySqlConnection.BeginTransaction();
            try
            {
                Id = ModelKalaDAL.Insert(ModelKala,MySqlConnection,MySqlTransaction,DatabaseName);
                MySqlTransaction.Commit();
                // Clearing the reference after commit means CloseConnection is given null rather
                // than the finished transaction.
                MySqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(MySqlConnection,MySqlTransaction);
            }
            catch
            {
                MySqlTransaction.Rollback();
                MySqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(MySqlConnection,MySqlTransaction);
                // Rethrowing with a bare throw keeps the original stack trace for the caller.
                throw;
            }
            return Id;
        }

        /// <summary>
        /// This function handles selection of a ModelKala
        /// </summary>
        /// <returns>ModelKala.</returns>
        public ModelKalaModel Select(ModelKalaModel ModelKala, string DatabaseName = "")
        {
            // The lookup uses only GModelKalaId from the argument; a fresh model carrying just
            // that id is enough.
            return ModelKalaDAL.Select(ModelKala.GModelKalaId, null, null, DatabaseName);
        }

        /// <summary>
        /// This function handles selection of all ModelKala
        /// </summary>
        /// <returns>List of ModelKala.</returns>
        public List<ModelKalaModel> SelectAll(string DatabaseName = "")
        {
            return ModelKalaDAL.SelectAll( null, null,DatabaseName);
        }
        public DataSet SelectAllByDataSet(string DatabaseName = "")
        {
            // Returns the full set as a DataSet rather than a list of ModelKalaModel.
            return ModelKalaDAL.SelectAllByDataSet(null, null, DatabaseName);
        }
        /// <summary>
        /// This function handles updation of ModelKala
        /// </summary>
        /// <returns>Nothing.</returns>
        public void Update(ModelKalaModel ModelKala, string DatabaseName = "")
        {
            SqlConnection MySqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction MySqlTransaction = MySqlConnection.BeginTransaction();
            try
            {
                // A failure here sends control to the catch, which rolls back every change the
                // update made.
                ModelKalaDAL.Update(ModelKala,MySqlConnection,MySqlTransaction,DatabaseName);
                MySqlTransaction.Commit();
                MySqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(MySqlConnection,MySqlTransaction);
            }
            catch
            {
                MySqlTransaction.Rollback();
                MySqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(MySqlConnection,MySqlTransaction);
                throw;
            }
        }

		private bool CanDelete(ModelKalaModel ModelKala, string DatabaseName = "")
		{
			// KalaDAL.CanDelete is queried by the column name GModelKalaId and the id; a true
			// result makes this method return false.
			if(KalaDAL.CanDelete("GModelKalaId",ModelKala.GModelKalaId, null, null, DatabaseName))
				return false;

            return true;
		}
       
        /// <summary>
        /// This function handles deletion of ModelKala
        /// </summary>
        /// <returns>True if delete is successful otherwise false.</returns>
        public bool Delete(ModelKalaModel ModelKala, string DatabaseName = "")
        {
			// A refused check returns false before any connection or transaction exists; database
			// errors during the delete are thrown, not turned into false.
			if(!CanDelete(ModelKala, DatabaseName))
				return false;
            SqlConnection MySqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction MySqlTransaction = MySqlConnection.BeginTransaction();
            try
            {
                ModelKalaDAL.Delete(ModelKala.GModelKalaId,MySqlConnection,MySqlTransaction,DatabaseName);
                MySqlTransaction.Commit();
                MySqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(MySqlConnection,MySqlTransaction);
            }
            catch
            {
                MySqlTransaction.Rollback();
                MySqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(MySqlConnection,MySqlTransaction);
                throw;
            }
            // Only reached once the delete has committed.
            return true;
        }
        #endregion
    }
}
