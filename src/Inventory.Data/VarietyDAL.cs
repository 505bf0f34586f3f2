/*
 * Stores varieties in the Variety table with insert, read, update and delete calls through
 * SqlHelper; Insert writes a key and a name. Both list reads sort by VarietyName: one returns
 * models, the other a DataSet of the same rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Inventory.Entity;

namespace Inventory.Data
{
    public static class VarietyDAL
    {
        public static Guid Insert(VarietyModel Variety, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // A key set by the caller is kept; an empty one gets a new Guid, which Insert then
            // returns.
            if (Variety.GVarietyId == Guid.Empty)
                Variety.GVarietyId = Guid.NewGuid();
            SqlHelper.Execute("INSERT INTO [Variety] (GVarietyId, VarietyName) VALUES (@GVarietyId, @VarietyName)", Variety, SqlCon, SqlTran, DatabaseName);
            return Variety.GVarietyId;
        }

        public static VarietyModel Select(Guid GVarietyId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectOne<VarietyModel>("SELECT * FROM [Variety] WHERE GVarietyId = @GVarietyId", new { GVarietyId }, SqlCon, SqlTran, DatabaseName);
        }

        public static List<VarietyModel> SelectAll(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectList<VarietyModel>("SELECT * FROM [Variety] ORDER BY VarietyName", null, SqlCon, SqlTran, DatabaseName);
        }

        /// <summary>
        /// Runs the same query as SelectAll, for callers that work with a DataSet instead of a
        /// model list.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            return SqlHelper.SelectDataSet("SELECT * FROM [Variety] ORDER BY VarietyName", null, SqlCon, SqlTran, DatabaseName);
        }

        public static void Update(VarietyModel Variety, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            SqlHelper.Execute("UPDATE [Variety] SET VarietyName = @VarietyName WHERE GVarietyId = @GVarietyId", Variety, SqlCon, SqlTran, DatabaseName);
        }

        public static void Delete(Guid GVarietyId, SqlConnection SqlCon = null, SqlTransaction SqlTran = null, string DatabaseName = "")
        {
            // Deletes by key only; a key with no row deletes nothing.
            SqlHelper.Execute("DELETE FROM [Variety] WHERE GVarietyId = @GVarietyId", new { GVarietyId }, SqlCon, SqlTran, DatabaseName);
        }
    }
}
