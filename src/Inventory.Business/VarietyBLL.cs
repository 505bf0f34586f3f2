/*
 * Wraps VarietyDAL calls for variety records, giving each write its own connection and transaction
 * while reads run without one. Insert, Update and Delete each get a connection from
 * DorsanexConnectionManager, begin a transaction, call the DAL, then commit or roll back and close
 * the connection. Delete first runs a KalaDAL check on the variety's GVarietyId and stops when
 * that check returns true.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;
using Inventory.Business;
using Inventory.Data;
using System.Collections.Generic;



namespace Inventory.Business
{
	[DataObject]
	public class VarietyBLL
	{

		public VarietyBLL()
		{
		}

		public Guid Insert(VarietyModel Variety, 
            string DatabaseName = "")
		{
			Guid _VarietyId;
			// new Guid() is Guid.Empty, and it is never returned as is: either the DAL's id
			// replaces it or the catch rethrows.
			_VarietyId = new Guid();

            SqlConnection Conn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction Trans = Conn.BeginTransaction();
            try 
            {
				_VarietyId = VarietyDAL.Insert(Variety, Conn, Trans, DatabaseName);

				Trans.Commit();
				Trans = null;
				DorsanexConnectionManager.CloseConnection(Conn, Trans);
			}
            catch
            {
                Trans.Rollback();
				Trans = null;
				DorsanexConnectionManager.CloseConnection(Conn, Trans);
				// A bare throw passes the original exception on with its stack trace, after the
				// rollback and close.
				throw;
			}
			
			return _VarietyId;
			
		}

		public VarietyModel Select(VarietyModel Variety, 
            string DatabaseName = "")
		{
			// Only GVarietyId is read from the argument, and null connection and transaction let
			// the DAL manage its own.
			return VarietyDAL.Select(Variety.GVarietyId, null, null, DatabaseName);
		}
		public List<VarietyModel> SelectAll(string DatabaseName = "")
		{
			return VarietyDAL.SelectAll(null, null, DatabaseName);
		}
		public DataSet SelectAllByDataSet(string DatabaseName = "")
		{
			return VarietyDAL.SelectAllByDataSet(null, null, DatabaseName);
		}

		public void Update(VarietyModel Variety, 
            string DatabaseName = "")
		{
            SqlConnection Conn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction Trans = Conn.BeginTransaction();
            try {
				VarietyDAL.Update(Variety, Conn, Trans, DatabaseName);

				Trans.Commit();
				Trans = null;
				DorsanexConnectionManager.CloseConnection(Conn, Trans);

			}
            catch
            {
                Trans.Rollback();
				Trans = null;
				DorsanexConnectionManager.CloseConnection(Conn, Trans);
				throw;
			}

		}
		private bool CanDelete(VarietyModel Variety, 
            string DatabaseName = "")
		{
			bool RetVal;
			// The result is inverted, so a true from KalaDAL.CanDelete means this variety may not
			// be deleted.
			RetVal= KalaDAL.CanDelete("GVarietyId", Variety.GVarietyId, null, null, DatabaseName);

			if (RetVal == true)
			    return false;
			else
				return true;
		}
		public bool Delete(VarietyModel Variety, 
            string DatabaseName = "")
		{
			// A refused delete returns false before any connection is opened, instead of throwing.
			if (CanDelete(Variety, DatabaseName) == false)
			    return false;
			
			SqlConnection Conn = DorsanexConnectionManager.GetConnection(DatabaseName);
            SqlTransaction Trans = Conn.BeginTransaction();
            try {
			    VarietyDAL.Delete(Variety.GVarietyId, Conn, Trans, DatabaseName);

				Trans.Commit();
				Trans = null;
				DorsanexConnectionManager.CloseConnection(Conn, Trans);
			}
            catch
            {
                Trans.Rollback();
				Trans = null;
				DorsanexConnectionManager.CloseConnection(Conn, Trans);
				throw;
			}
			// True is reached only after the commit succeeds.
			return true;
		}
		
	}
}
