/*
 * Forwards country records to CountryDAL, with the database name handed on unchanged to each
 * data-layer call. Writes follow one sequence: get a connection from DorsanexConnectionManager,
 * begin a transaction, run the CountryDAL call inside it, and commit. On any exception, rollback
 * replaces the commit, then the connection is closed with a null transaction and the exception is
 * rethrown. Reads pass null in place of connection and transaction. Delete is guarded by
 * CanDelete, which checks KalaDAL against GCountryId before any write starts.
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
    /// Marked as a data object so design-time tools can bind to its public methods.
    /// </summary>
    [System.ComponentModel.DataObject]
    public class CountryBLL
    {
        #region Constructor
        public CountryBLL()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// This function handles insertion of Country
        /// </summary>
        /// <returns>Id of the inserted Country.</returns>
        public Guid Insert(CountryModel Country, string DatabaseName = "")
        {
            // Holds Guid.Empty until CountryDAL.Insert returns the new id inside the transaction.
            Guid Id = new Guid();

            SqlConnection MySqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            // The transaction belongs to this method: it is committed or rolled back here and
            // never escapes to the caller.
            SqlTransaction MySqlTransaction = MySqlConnection.BeginTransaction();
            try
            {
                Id = CountryDAL.Insert(Country,MySqlConnection,MySqlTransaction,DatabaseName);
                MySqlTransaction.Commit();
                MySqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(MySqlConnection,MySqlTransaction);
            }
            catch
            {
                // Undoes whatever CountryDAL.Insert wrote before the exception, so a failed insert
                // leaves nothing behind.
                MySqlTransaction.Rollback();
                MySqlTransaction = null;
                DorsanexConnectionManager.CloseConnection(MySqlConnection,MySqlTransaction);
                throw;
            }
            return Id;
        }

        /// <summary>
        /// This function handles selection of a Country
        /// </summary>
        /// <returns>Country.</returns>
        public CountryModel Select(CountryModel Country, string DatabaseName = "")
        {
            // Only GCountryId is read from the argument, so a model holding just the id is enough.
            return CountryDAL.Select(Country.GCountryId, null, null, DatabaseName);
        }

        /// <summary>
        /// This function handles selection of all Country
        /// </summary>
        /// <returns>List of Country.</returns>
        public List<CountryModel> SelectAll(string DatabaseName = "")
        {
            return CountryDAL.SelectAll( null, null,DatabaseName);
        }
        public DataSet SelectAllByDataSet(string DatabaseName = "")
        {
            // Same query path as SelectAll, but the rows come back as a DataSet instead of a list
            // of models.
            return CountryDAL.SelectAllByDataSet(null, null, DatabaseName);
        }
        /// <summary>
        /// This function handles updation of Country
        /// </summary>
        /// <returns>Nothing.</returns>
        public void Update(CountryModel Country, string DatabaseName = "")
        {
            SqlConnection MySqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction MySqlTransaction = MySqlConnection.BeginTransaction();
            try
            {
                // Runs inside the transaction, so a failure rolls back every change
                // CountryDAL.Update made in this call.
                CountryDAL.Update(Country,MySqlConnection,MySqlTransaction,DatabaseName);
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

		private bool CanDelete(CountryModel Country, string DatabaseName = "")
		{
			// When KalaDAL.CanDelete returns true for the GCountryId column, this method answers
			// false and the country is kept.
			if(KalaDAL.CanDelete("GCountryId",Country.GCountryId, null, null, DatabaseName))
				return false;

            return true;
		}
       
        /// <summary>
        /// This function handles deletion of Country
        /// </summary>
        /// <returns>True if delete is successful otherwise false.</returns>
        public bool Delete(CountryModel Country, string DatabaseName = "")
        {
			if(!CanDelete(Country, DatabaseName))
				return false;
            SqlConnection MySqlConnection = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction MySqlTransaction = MySqlConnection.BeginTransaction();
            try
            {
                CountryDAL.Delete(Country.GCountryId,MySqlConnection,MySqlTransaction,DatabaseName);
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
            // Reached only after the commit succeeds; a refused check has already returned false.
            return true;
        }
        #endregion
    }
}
