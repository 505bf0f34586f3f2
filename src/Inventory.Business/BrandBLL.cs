/*
 * Forwards brand records to BrandDAL, passing through a database name that every call forwards
 * unchanged. Insert, Update and Delete each take a connection from DorsanexConnectionManager,
 * begin a transaction on it, and hand both to the BrandDAL call. They then commit or roll back,
 * and return the connection through CloseConnection with a null transaction. Select, SelectAll and
 * SelectAllByDataSet pass null for connection and transaction, so reads open no transaction here.
 * Delete first asks CanDelete, which consults KalaDAL, and returns false before any connection is
 * taken when that check refuses. No state is kept between calls.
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
    /// The DataObject attribute marks the class for design-time data source tools such as
    /// ObjectDataSource.
    /// </summary>
    [System.ComponentModel.DataObject]
    public class BrandBLL
    {
        #region Constructor
        public BrandBLL()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// This function handles insertion of Brand
        /// </summary>
        /// <returns>Id of the inserted Brand.</returns>
        public Guid Insert(BrandModel Brand, string DatabaseName = "")
        {
            // Starts as Guid.Empty and is returned only after the insert commits, because any
            // failure is rethrown.
            Guid Id = new Guid();

            SqlConnection MySqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            // BeginTransaction requires an open connection, so GetConnection must return one
            // already opened.
            SqlTransaction MySqlTransaction = MySqlConnection.BeginTransaction();
            try
            {
                Id = BrandDAL.Insert(Brand,MySqlConnection,MySqlTransaction,DatabaseName);
                MySqlTransaction.Commit();
                // The committed transaction is dropped so that CloseConnection receives null for
                // it.
                MySqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(MySqlConnection,MySqlTransaction);
            }
            catch
            {
                MySqlTransaction.Rollback();
                MySqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(MySqlConnection,MySqlTransaction);
                // The bare throw rethrows the original exception, with its stack trace, after the
                // rollback and close.
                throw;
            }
            return Id;
        }

        /// <summary>
        /// This function handles selection of a Brand
        /// </summary>
        /// <returns>Brand.</returns>
        public BrandModel Select(BrandModel Brand, string DatabaseName = "")
        {
            // Only GBrandId of the passed model is used as the lookup key; its other fields are
            // ignored.
            return BrandDAL.Select(Brand.GBrandId, null, null, DatabaseName);
        }

        /// <summary>
        /// This function handles selection of all Brand
        /// </summary>
        /// <returns>List of Brand.</returns>
        public List<BrandModel> SelectAll(string DatabaseName = "")
        {
            return BrandDAL.SelectAll( null, null,DatabaseName);
        }
        public DataSet SelectAllByDataSet(string DatabaseName = "")
        {
            return BrandDAL.SelectAllByDataSet(null, null, DatabaseName);
        }
        /// <summary>
        /// This function handles updation of Brand
        /// </summary>
        /// <returns>Nothing.</returns>
        public void Update(BrandModel Brand, string DatabaseName = "")
        {
            SqlConnection MySqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction MySqlTransaction = MySqlConnection.BeginTransaction();
            try
            {
                BrandDAL.Update(Brand,MySqlConnection,MySqlTransaction,DatabaseName);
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
        private bool CanDelete(BrandModel Brand, string DatabaseName = "")
		{
			// A true result from KalaDAL.CanDelete for the GBrandId column blocks the delete.
			if(KalaDAL.CanDelete("GBrandId",Brand.GBrandId, null, null, DatabaseName))
				return false;

            return true;
		}
       

        /// <summary>
        /// This function handles deletion of Brand
        /// </summary>
        /// <returns>True if delete is successful otherwise false.</returns>
        public bool Delete(BrandModel Brand, string DatabaseName = "")
        {
			// Returns false without touching a connection when the check refuses; errors in the
			// delete itself surface as exceptions, not as false.
			if(!CanDelete(Brand, DatabaseName))
				return false;
            SqlConnection MySqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction MySqlTransaction = MySqlConnection.BeginTransaction();
            try
            {
                BrandDAL.Delete(Brand.GBrandId,MySqlConnection,MySqlTransaction,DatabaseName);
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
            return true;
        }
        #endregion
    }
}
